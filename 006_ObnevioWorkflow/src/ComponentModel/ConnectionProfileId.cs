using System;
using System.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Representation of profile identifier for profile-aware activities.
    /// </summary>
    public class ConnectionProfileId
    {
        /// <summary>
        /// Represents the name of the profile identifier.
        /// </summary>
        public const string ConnectionProfileIdPropertyName = "ConnectionProfileId";

        /// <summary>
        /// Represents the name of the profile <see cref="DependencyProperty">dependency property</see>.
        /// </summary>
        public const string ConnectionProfilePropertyName = "ConnectionProfile";

        /// <summary>
        /// The <see cref="ConnectionProfileIdProperty">ConnectionProfileIdProperty</see> is a <see cref="DependencyProperty">dependency property</see> with
        /// the identifier of "ConnectionProfileId" that represents the identifier of the <see cref="WorkflowConnectionProfile">workflow 
        /// connection profile</see>.
        /// </summary>
        public static DependencyProperty ConnectionProfileIdProperty =
            DependencyProperty.RegisterAttached(
                ConnectionProfileId.ConnectionProfileIdPropertyName,
                typeof(Guid),
                typeof(ConnectionProfileId),
                new PropertyMetadata(DependencyPropertyOptions.Metadata));

        /// <summary>
        /// The <see cref="ConnectionProfileProperty">ConnectionProfileProperty</see> is a <see cref="DependencyProperty">dependency property</see>
        /// with the identifier of "ConnectionProfile" that represents the value of the <see cref="WorkflowConnectionProfile">
        /// Connection Profile</see> of the profile identifier.
        /// </summary>
        public static DependencyProperty ConnectionProfileProperty =
            DependencyProperty.RegisterAttached(
                ConnectionProfileId.ConnectionProfilePropertyName,
                typeof(WorkflowConnectionProfile),
                typeof(ConnectionProfileId),
                new PropertyMetadata(
                    DependencyPropertyOptions.NonSerialized | DependencyPropertyOptions.Optional));
    }
}
