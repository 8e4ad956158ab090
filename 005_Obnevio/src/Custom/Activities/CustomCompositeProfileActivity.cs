using System;
using System.Workflow.ComponentModel;
using Obnevio.Connection;
using Obnevio.ComponentModel;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.Activities.Proxies;
using Obnevio.Serialization;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// Represents out-of-the-box composite profile activity for the custom activity SDK.
    /// Note that functionalities are still subject to changes and are not backward compatible.
    /// </summary>
    public abstract class CustomCompositeProfileActivity : CustomCompositeActivity, IProfileActivityInternal, IConnectionProfileId
    {
        #region Public Constants

        /// <summary>
        /// Represents the name of the <see cref="ProfileId"/> property.
        /// This field is constant.
        /// </summary>
        public const string ProfileIdPropertyName = "ProfileId";

        #endregion

        #region Public Fields

        /// <summary>
        /// Represents the <see cref="DependencyProperty"/> that backs the <see cref="ProfileId"/> property.
        /// This field is read-only.
        /// </summary>
        public static DependencyProperty ProfileIdProperty;

        #endregion
        #region Static Constructor

        /// <summary>
        /// Registered once per type before any instance touches ProfileId. As a metadata property,
        /// its value cannot be changed while the workflow runs.
        /// </summary>
        static CustomCompositeProfileActivity()
        {
            ProfileIdProperty = DependencyProperty.Register(
                ProfileIdPropertyName, typeof(Guid), typeof(CustomCompositeProfileActivity),
                new PropertyMetadata(DependencyPropertyOptions.Metadata));
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the profile for creating a connection with the repository.
        /// </summary>
        public virtual Guid ProfileId
        {
            get
            {
                return (Guid)GetValue(ProfileIdProperty);
            }
            set
            {
                SetValue(ProfileIdProperty, value);
            }
        }
        #endregion

        #region Public Methods 


        /// <summary>
        /// Get authentication information to use when connecting with Obnevio repository.
        /// </summary>
        /// <param name="executionContext">Execution context of the activity.</param>
        /// <returns>
        /// Authentication information to use when connecting with Obnevio repository.
        /// </returns>
        public virtual AuthenticationInfo GetProfile(ActivityExecutionContext executionContext)
        {
            // ProfileId is not read here; the profile comes from the execution context. The cast
            // passes null through but throws if the profile found is not an AuthenticationInfo.
            return (AuthenticationInfo)ActivityUtils.GetConnectionProfile(executionContext);
        }
        #endregion

        #region Private methods

        ConnectionProfile IProfileActivityInternal.GetProfile(ActivityExecutionContext executionContext)
        {
            // The internal path returns the profile uncast, so it works for any ConnectionProfile
            // subtype.
            return ActivityUtils.GetConnectionProfile(executionContext);
        }

        #endregion 
    }
}
