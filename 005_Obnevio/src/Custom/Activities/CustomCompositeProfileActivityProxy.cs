using Obnevio.ComponentModel;
using Obnevio.Connection;
using Obnevio.Custom.Activities.Design;
using Obnevio.Serialization;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.Activities.Proxies;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.Workflow.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// Represents out-of-the-box profile activity for the custom activity SDK.
    /// Note that functionalities are still subject to changes and are not backward compatible.
    /// </summary>
    /// <remarks>
    /// The activity proxy intentionally also extends <see cref="CompositeActivityProxy"/> to support composite functionality.
    /// Additionally, the <see cref="ProfileId"/> will only work for <see cref="CompositeActivityProxy"/> and will not automatically
    /// work for sub-activities.
    /// </remarks>
    [DesignerVisibleAttribute(false)]
    public abstract class CustomCompositeProfileActivityProxy : CustomCompositeActivityProxy, IWorkflowProfile, IConnectionProfile, IConnectionProfileId, IAttachedPropertyActivity<WorkflowConnectionProfile>
    {
        #region Public Constants

        /// <summary>
        /// Represents the name of the <see cref="ProfileId"/> property.
        /// This field is constant.
        /// </summary>
        public const string ProfileIdPropertyName = "ProfileId";
        
        #endregion

        #region Private Fields

        /// <summary>
        /// A plain field, not a dependency property. Initialize writes it directly so that applying
        /// the default raises no change event.
        /// </summary>
        private Guid profileId;

        #endregion

        #region Public properties

        [Sortable(10)]
        [EditControlAttribute(typeof(ActivityConnEditControl), false, ShowInstructions = false)]
        [SRCategory("Advanced")]
        [SRDisplayName("ObnevioActivity_ConnectionProfile_Name")]
        public virtual Guid ProfileId
        {
            get
            {
                return this.profileId;
            }
            set
            {
                // Assigning the same id raises no change but still re-runs validation of
                // ProfileId.
                if (this.profileId != value)
                {
                    Guid oldValue = this.profileId;
                    this.profileId = value;
                    // The OnPropertyChanged override re-validates ProfileId, so a real change is
                    // validated there.
                    this.OnPropertyChanged(ProfileIdPropertyName, oldValue, value);
                }
                else
                {
                    this.RefreshPropertyValidationErrors(ProfileIdPropertyName);
                }
            }
        }

        #endregion

        #region Public Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomCompositeProfileActivityProxy"/> class.
        /// </summary> 
        public CustomCompositeProfileActivityProxy()
        {  
        }
        #endregion

        #region IAttachedPropertyActivity Implementation

        [System.ComponentModel.Browsable(false)]
        string IAttachedPropertyActivity<WorkflowConnectionProfile>.AttachedPropertyId
        {
            get
            {
                return this.ProfileId.ToString();
            }
            set
            {
                Guid connProfileId;
                // A value that does not parse as a Guid is ignored without an exception, keeping
                // the current ProfileId.
                if (Obnevio.ComponentModel.GuidConverter.TryParseGuid(value, out connProfileId))
                {
                    this.ProfileId = connProfileId;
                }
            }
        }

        #endregion

        #region IWorkflowProfile Implementation

        [System.ComponentModel.Browsable(false)]
        public virtual ConnectionProfile ConnectionProfile
        {
            get
            {
                // Profiles live on the root activity. Without a root that is an attached-property
                // container, there is no profile.
                var attachedPropertyContainer = this.RootActivity as IAttachedPropertyContainer;
                if (attachedPropertyContainer != null)
                {
                    var wfconnprofile = attachedPropertyContainer.GetProfiles(true).GetProfile(this.ProfileId);
                    // Null when the id matches no profile in the root's collection, for example
                    // after that profile was removed.
                    if (wfconnprofile != null)
                    {
                        return wfconnprofile.GetProfile(null, null);
                    }
                }

                return null;
            }
        }

        [System.ComponentModel.Browsable(false)]
        protected virtual WorkflowConnectionProfile WorkflowProfile
        {
            get
            {
                var attachedPropertyContainer = this.RootActivity as IAttachedPropertyContainer;
                if (attachedPropertyContainer != null)
                {
                    return attachedPropertyContainer.GetProfiles(true).GetProfile(this.ProfileId);
                }

                return null;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Retrieves a list of all available property names on the object.
        /// </summary>
        /// <returns>Returns a list of all available property names on the object.</returns>
        public override ReadOnlyCollection<string> GetPropertyNames()
        {
            // ProfileId is appended after the base names and is served by the GetProperty and
            // SetProperty overrides below.
            List<string> propertyNames = new List<string>(base.GetPropertyNames());
            propertyNames.Add(CustomCompositeProfileActivityProxy.ProfileIdPropertyName);
            return propertyNames.AsReadOnly();
        }

        /// <summary>
        /// Returns the value of the specified property.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns> Returns the value of the specified property.</returns>
        public override object GetProperty(string propertyName)
        {
            if (propertyName == CustomCompositeProfileActivityProxy.ProfileIdPropertyName)
            {
                return this.ProfileId;
            }
            else
            {
                return base.GetProperty(propertyName);
            }
        }


        /// <summary>
        /// Sets the value of a specific property in the activity proxy.
        /// </summary>
        /// <param name="propertyName">Name of the property to set.</param>
        /// <param name="value">Value to set in the specific property.</param>
        /// <returns>
        /// True when the property name is set; otherwise false.
        /// </returns>
        public override bool SetProperty(string propertyName, object value)
        {
            if (propertyName == CustomCompositeProfileActivityProxy.ProfileIdPropertyName)
            {
                // Unboxing throws if value is null or anything other than a boxed Guid, such as a
                // string form of one.
                this.ProfileId = (Guid)value;
                return true;
            }
            else
            {
                return base.SetProperty(propertyName, value);
            }
        }


        /// <summary>
        /// Called when the workflow is first initialized by the server.
        /// </summary>
        /// <param name="workflow">The workflow object that represents the proxy.</param>
        public override void Initialize(IWorkflow workflow)
        {
            base.Initialize(workflow);

            if (workflow != null)
            {
                // Written to the field rather than the setter, so initialization raises no
                // PropertyChanged and no validation refresh. The current id is passed in as the
                // fallback.
                this.profileId = ObnevioActivityProxyUtil.GetDefaultProfileId(workflow.RootActivity as IAttachedPropertyContainer, this.profileId);

                // Must stay paired with the removal in Uninitialize. Otherwise the root keeps this
                // proxy alive and keeps calling it.
                workflow.RootActivity.PropertyChanged += RootActivity_PropertyChanged;
            }
        }

        /// <summary>
        /// Called when the workflow is uninitialized by the server.
        /// </summary>
        /// <param name="workflow">The workflow object that represents the proxy.</param>
        public override void Uninitialize(IWorkflow workflow)
        {
            base.Uninitialize(workflow);

            if (workflow != null)
            {
                workflow.RootActivity.PropertyChanged -= RootActivity_PropertyChanged;
            }
        }


        /// <summary>
        /// Publishes the activity and the root document element is added to the workflow XML DOM
        /// using the WorkflowProxyPublisher class.
        /// </summary>
        /// <param name="publisher">A <see cref="IWorkflowProxyPublisher"/> object that represents the proxy.</param>
        public override void Publish(IWorkflowProxyPublisher publisher)
        {
            base.Publish(publisher);
            // Derived classes can override PublishProfileId to change how the id is assigned
            // during publishing.
            this.PublishProfileId(publisher);
        }


        /// <summary>
        /// Reads the property element for the activity.
        /// </summary>
        /// <param name="reader">An <see cref="XmlReader"/> that represents the proxy.</param>
        /// <exception cref="ArgumentNullException">reader is null.</exception>
        /// <exception cref="ArgumentException"><para>Element associated with an activity property could not be found.</para> <para>-or-</para> <para>One of the child elements of &lt;proxy&gt; was not recognized.</para></exception>
        protected override void ReadProperties(XmlReader reader)
        {
            base.ReadProperties(reader);

            // The element order must mirror WriteProperties: base elements first, then ProfileId.
            // This goes through the setter, so a changed value raises PropertyChanged. A missing
            // value takes the fallback passed here.
            this.ProfileId = XmlUtility.ReadElementContentAsGuid(reader, Guid.Empty);
        }


        /// <summary>
        /// Writes the element associated with an activity property to an XML stream.
        /// </summary>
        /// <param name="writer">An <see cref="XmlWriter"/> that represents the proxy.</param>
        protected override void WriteProperties(XmlWriter writer)
        {
            base.WriteProperties(writer);

            // Written last, matching the read order in ReadProperties.
            XmlUtility.WriteElementString(writer, CustomCompositeProfileActivityProxy.ProfileIdPropertyName, this.ProfileId);
        }


        /// <summary>
        /// Raises the <see cref="ActivityProxy.PropertyChanged"/> event.
        /// </summary>
        /// <param name="property">Name of the property that is changed.</param>
        /// <param name="oldValue">Old property value.</param>
        /// <param name="newValue">New property value.</param>
        protected override void OnPropertyChanged(string property, object oldValue, object newValue)
        {
            base.OnPropertyChanged(property, oldValue, newValue);

            if (property == CustomCompositeProfileActivityProxy.ProfileIdPropertyName)
            {
                this.RefreshPropertyValidationErrors(ProfileIdPropertyName);
            }
        }


        /// <summary>
        /// Validates the value of a property.
        /// </summary>
        /// <param name="propertyName">Name of the property to validate.</param>
        /// <param name="collection">Collection of errors found during validation.</param>
        protected override void ValidateProperty(string propertyName, IValidationErrorCollection collection)
        {
            base.ValidateProperty(propertyName, collection);

            if (propertyName == CustomCompositeProfileActivityProxy.ProfileIdPropertyName)
            {
                string errorMessage;
                // Validates the resolved profile, which is null when the id is unknown or the root
                // holds no profiles. The utility decides whether that is an error and supplies the
                // message.
                if (!ObnevioActivityProxyUtil.ValidateConnectionProfile(this.ConnectionProfile, Resources.ObnevioActivity_ConnectionProfile_Name, out errorMessage))
                {
                    collection.AddError(errorMessage);
                }
            }
        }


        /// <summary>
        /// Publishes the profile ID property for the activity.
        /// </summary>
        /// <param name="publisher">The publisher.</param>
        protected virtual void PublishProfileId(IWorkflowProxyPublisher publisher)
        {
            publisher.AssignToProperty(this, ProfileIdPropertyName, this.ProfileId);
        }

        #endregion

        #region Private Methods

        private void RootActivity_PropertyChanged(object sender, Obnevio.Workflow.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes to the root's profile collection matter here. The string must match the
            // property name the root raises.
            if (e.PropertyName == "ProfileCollection")
            {
                // Re-validate first in every case, since the referenced profile may have been
                // added or removed.
                this.RefreshPropertyValidationErrors(ProfileIdPropertyName);
                if (ObnevioActivityProxyUtil.HasConnectionProfileChanged(this.ProfileId, e.OldValue, e.NewValue))
                {
                    // Old and new values are the same id. This raises a change so listeners
                    // refresh for the edited profile even though ProfileId itself did not change.
                    this.OnPropertyChanged(ProfileIdPropertyName, this.ProfileId, this.ProfileId);
                }
                else
                {
                    // When the referenced profile is unaffected, only the summary text is redrawn.
                    this.Description.RefreshSummary();
                }
            }
        }
        #endregion
    }
}
