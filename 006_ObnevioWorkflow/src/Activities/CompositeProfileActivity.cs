using System;

using System.Workflow.ComponentModel;

using Obnevio.Connection;

namespace Obnevio.Workflow.Activities
{
    /// <summary>
    /// Represents a composite activity that uses repository information.
    /// </summary>
    public abstract class CompositeProfileActivity : CompositeActivityBase
    {
        #region XML Constants

        /// <summary>
        /// Name of the dependency property that stores the value of <see cref="ProfileId"/>.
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
            typeof(CompositeProfileActivity),
            new PropertyMetadata(DependencyPropertyOptions.Metadata));

        #endregion

        /// <summary>
        /// Gets or sets the connection profile Id.
        /// </summary>
        public virtual Guid ProfileId
        {
            // Registered with DependencyPropertyOptions.Metadata, so the value is part of the
            // workflow definition and cannot be bound or changed while running.
            get { return (Guid)this.GetValue(ProfileIdProperty); }
            set { this.SetValue(ProfileIdProperty, value); }
        }

        /// <summary>
        /// Gets the connection profile of the current execution context.
        /// </summary>
        /// <returns>The connection profile.</returns>
        public virtual ConnectionProfile GetProfile(ActivityExecutionContext executionContext)
        {
            // Does not read ProfileId. The profile is resolved from the execution context, and
            // subclasses override this to use ProfileId instead.
            return ActivityUtils.GetConnectionProfile(executionContext);
        }
    }
}
