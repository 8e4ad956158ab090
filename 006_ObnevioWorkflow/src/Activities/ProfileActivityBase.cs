using System;

using System.Workflow.ComponentModel;

using Obnevio.Connection;
using Obnevio.Workflow.ComponentModel;


namespace Obnevio.Workflow.Activities
{
    /// <summary>
    /// Represents a locked activity that uses <see cref="ConnectionProfile"/> information.
    /// </summary>
    public abstract class ProfileActivityBase : ActivityBase, IConnectionProfileId
    {

        #region XML Constants

        /// <summary>
        /// Name of the dependency property that stores the value of <see cref="ProfileId"/>
        /// </summary>
        public const string ProfileIdPropertyName = "ProfileId";

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Declares the dependency proeprty of the <see cref="ProfileIdProperty"/> property.
        /// </summary>
        public static DependencyProperty ProfileIdProperty = DependencyProperty.Register(
            ProfileIdPropertyName,
            typeof(Guid),
            typeof(ProfileActivityBase),
            new PropertyMetadata(DependencyPropertyOptions.Metadata));

        #endregion

        /// <summary>
        /// Gets or sets the Id of the profile to be used by the activity.
        /// </summary>
        public virtual Guid ProfileId
        {
            // Registered as Metadata, so the profile id is fixed in the workflow definition and
            // cannot be bound.
            get { return (Guid)base.GetValue(ProfileIdProperty); }
            set { base.SetValue(ProfileIdProperty, value); }
        }

        /// <summary>
        /// Gets the profile to be used by the activity.
        /// </summary>
        /// <param name="executionContext">Information about execution context.</param>
        /// <returns>The profile to be used by the activity.</returns>
        public virtual ConnectionProfile GetProfile(ActivityExecutionContext executionContext)
        {
            // Does not use ProfileId. The profile comes from the execution context, and subclasses
            // override this to honour ProfileId.
            return ActivityUtils.GetConnectionProfile(executionContext);
        }
    }
}
