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
    /// Represents out-of-the-box profile activity for the custom activity SDK.
    /// Note that functionalities are still subject to changes and are not backward compatible.
    /// </summary>
    public abstract class CustomProfileActivity : CustomActivity, IProfileActivityInternal, IConnectionProfileId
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

        static CustomProfileActivity()
        {
            // Registered once for this type before any instance is used. Being metadata, ProfileId
            // is fixed at design time and cannot be set while the workflow runs.
            ProfileIdProperty = DependencyProperty.Register(
                ProfileIdPropertyName, typeof(Guid), typeof(CustomProfileActivity),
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
        /// Gets authentication information to use when connecting with Obnevio repository.
        /// </summary>
        /// <param name="executionContext">Execution context of the activity.</param>
        /// <returns>The authentication information to use when connecting with Obnevio repository.</returns>
        public virtual AuthenticationInfo GetProfile(ActivityExecutionContext executionContext)
        {
            // The profile comes from the execution context, not from ProfileId. The cast lets null
            // through but throws for a profile of any other ConnectionProfile type.
            return (AuthenticationInfo)ActivityUtils.GetConnectionProfile(executionContext);
        }
        #endregion

        #region Private methods

        ConnectionProfile IProfileActivityInternal.GetProfile(ActivityExecutionContext executionContext)
        {
            // The internal interface gets the uncast profile, so internal callers accept any
            // ConnectionProfile subtype.
            return ActivityUtils.GetConnectionProfile(executionContext);
        }

        #endregion 
    }
}
