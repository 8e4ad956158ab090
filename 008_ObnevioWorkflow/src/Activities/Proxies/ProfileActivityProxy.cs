using Obnevio.Workflow.ComponentModel.AttachedProperties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI;
using System.Xml;
using Obnevio.Serialization;
using Obnevio.Connection;
using Obnevio.ComponentModel;
using PropertyChangedEventArgs = Obnevio.Workflow.ComponentModel.PropertyChangedEventArgs;

namespace Obnevio.Workflow.Activities.Proxies
{
    /// <summary>
    /// This is the designerless proxy class of <see cref="Obnevio.Workflow.Activities.ProfileActivity" />.
    /// </summary>
    [DesignerVisible(false)]
    public class ProfileActivityProxy : ActivityProxyEx, IWorkflowProfile, IConnectionProfile, IConnectionProfileId, IAttachedPropertyActivity<WorkflowConnectionProfile>
    {
        public ProfileActivityProxy() { }

        #region IAttachedPropertyActivity

        /// <summary>
        /// The attached-property layer refers to this activity by the profile GUID as a string. A
        /// string that does not parse leaves ProfileId unchanged.
        /// </summary>
        [Browsable(false)]
        string IAttachedPropertyActivity<WorkflowConnectionProfile>.AttachedPropertyId
        {
            get
            {
                return this.ProfileId.ToString();
            }
            set
            {
                Guid guid;
                if (Obnevio.ComponentModel.GuidConverter.TryParseGuid(value, out guid))
                {
                    this.ProfileId = guid;
                }
            }
        }
        #endregion

        /// <summary>
        /// This property is set to the ID of an existing Obnevio Server profile. This specifies the Obnevio Server that will be used.
        /// </summary>
        /// <seealso cref="Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowConnectionProfile"/>
        [ProfileSummary]
        [Obnevio.ComponentModel.DefaultVisibleAttribute(false)]
        [Obnevio.Workflow.SRDisplayName("ObnevioActivity_ConnectionProfile_Name")]
        [Sortable(10)]
        [Obnevio.ComponentModel.EditControlAttribute(typeof(ActivityConnEditControl), false, ShowInstructions = false)]
        public virtual Guid ProfileId
        {
            get { return this.profileId; }
            set
            {
                // Setting the same value raises no change event, but it still re-runs validation.
                // This lets a reassignment pick up profile edits.
                if (this.profileId != value)
                {
                    Guid oldValue = this.profileId;
                    this.profileId = value;
                    OnPropertyChanged(ProfileIdPropertyName, oldValue, value);
                }
                else
                {
                    RefreshPropertyValidationErrors(ProfileIdPropertyName);
                }
            }
        }

        /// <summary>
        /// This is the Obnevio Server connection that will be used to communicate with Obnevio Server. If the connection is configured without user credentials, it will use workflow service credentials to connect to Obnevio Server at run time.
        /// </summary>
        [Browsable(false)]
        public virtual ConnectionProfile ConnectionProfile
        {
            get
            {
                // Returns null when the root is not an attached-property container or no profile
                // has this GUID.
                if (this.RootActivity is IAttachedPropertyContainer)
                {
                    IAttachedPropertyContainer container = (IAttachedPropertyContainer)this.RootActivity;
                    WorkflowConnectionProfile connectionProfileprofile = AttachedPropertyUtils.GetProfiles(container, true).GetProfile(this.ProfileId);
                    if (connectionProfileprofile != null)
                        return connectionProfileprofile.GetProfile(null, null);
                }
                return null;
            }
        }

        /// <summary>
        /// Same lookup as ConnectionProfile, but it returns the workflow-level wrapper instead of
        /// the resolved connection.
        /// </summary>
        [Browsable(false)]
        protected virtual WorkflowConnectionProfile WorkflowProfile
        {
            get
            {
                if (this.RootActivity is IAttachedPropertyContainer)
                {
                    IAttachedPropertyContainer container = (IAttachedPropertyContainer)this.RootActivity;
                    return AttachedPropertyUtils.GetProfiles(container, true).GetProfile(this.ProfileId);
                }
                return null;
            }
        }

        /// <summary>
        /// Flag for determining whether the error encountered by ValidateProfile() should
        /// be visualized as an error or a warning 
        /// </summary>
        protected virtual bool TreatProfileErrorAsWarning { get { return false; } }

        public override ReadOnlyCollection<string> GetPropertyNames()
        {
            List<string> propertyNames = new List<string>(base.GetPropertyNames());
            propertyNames.Add(ProfileIdPropertyName);
            return propertyNames.AsReadOnly();
        }

        public override object GetProperty(string propertyName)
        {
            if (propertyName == ProfileIdPropertyName)
            {
                return this.ProfileId;
            }
            else
            {
                return base.GetProperty(propertyName);
            }
        }

        public override bool SetProperty(string propertyName, object value)
        {
            if (propertyName == ProfileIdPropertyName)
            {
                // The direct cast throws if a value that is not a Guid is passed in.
                this.ProfileId = (Guid)value;
                return true;
            }
            else
            {
                return base.SetProperty(propertyName, value);
            }
        }

        /// <summary>
        /// Assigns the field directly, so taking the root's default raises no PropertyChanged.
        /// </summary>
        public override void Initialize(IWorkflow workflow)
        {
            base.Initialize(workflow);

            // If workflow is null, this has been dragged onto the workflow designer but not  yet added to a workflow.
            // When the actual activity infrastructure is accessed, it will re-initialize.
            if (workflow != null)
            {
                // We need to update the ProfileId to be the RootActivity's default ProfileId, and monitor for changes
                this.profileId = ObnevioActivityProxyUtil.GetDefaultProfileId(workflow.RootActivity as IAttachedPropertyContainer, this.profileId);
                // Must be balanced by Uninitialize with the same workflow, or the root keeps this
                // proxy subscribed.
                workflow.RootActivity.PropertyChanged += new EventHandler<PropertyChangedEventArgs>(this.RootActivity_PropertyChanged);
            }
        }

        public override void Uninitialize(IWorkflow workflow)
        {
            base.Uninitialize(workflow);

            if (workflow != null)
            {
                //no longer refresh profileId from root activity
                workflow.RootActivity.PropertyChanged -= new EventHandler<PropertyChangedEventArgs>(this.RootActivity_PropertyChanged);
            }
        }

        /// <summary>
        /// Allow the activity to publish itself to the underlying activity class.
        /// </summary>
        /// <param name="publisher">
        /// The publisher object to be passed down by a workflow.
        /// </param>
        public override void Publish(Obnevio.Workflow.ComponentModel.IWorkflowProxyPublisher publisher)
        {
            // The base publishes first, and ProfileId is assigned after it.
            base.Publish(publisher);

            PublishProfileId(publisher);
        }

        /// <summary>
        /// Publish <see cref="ProfileId"/>.
        /// </summary>
        /// <param name="publisher">The publisher to use to publish the property.</param>
        protected virtual void PublishProfileId(Obnevio.Workflow.ComponentModel.IWorkflowProxyPublisher publisher)
        {
            publisher.AssignToProperty(this, ProfileIdPropertyName, this.ProfileId);
        }

        /// <summary>
        /// Read metadata activity properties.
        /// </summary>
        /// <param name="reader">Xml reader.</param>
        protected override void ReadProperties(XmlReader reader)
        {
            base.ReadProperties(reader);
            // A missing or unreadable element gives Guid.Empty.
            this.ProfileId = XmlUtility.ReadElementContentAsGuid(reader, Guid.Empty);
        }

        /// <summary>
        /// Write metadata activity properties.
        /// </summary>
        /// <param name="writer">Xml writer.</param>
        protected override void WriteProperties(XmlWriter writer)
        {
            base.WriteProperties(writer);
            // The element name must match what ReadProperties reads.
            XmlUtility.WriteElementString(writer, ProfileIdPropertyName, this.ProfileId);
        }

        protected override void ValidateProperty(string propertyName, IValidationErrorCollection collection)
        {
            base.ValidateProperty(propertyName, collection);

            if (propertyName == ProfileIdPropertyName)
            {
                ValidateProfile(collection);
            }
        }

        /// <summary>
        /// Subclasses can override this, or TreatProfileErrorAsWarning, to change how a missing or
        /// invalid profile is reported.
        /// </summary>
        protected virtual void ValidateProfile(IValidationErrorCollection collection)
        {
            // Validate ProfileId
            string error;
            if (!ObnevioActivityProxyUtil.ValidateConnectionProfile(this.ConnectionProfile, Resources.ObnevioActivity_ConnectionProfile_Name, out error))
            {
                if (this.TreatProfileErrorAsWarning)
                    collection.AddWarning(error);
                else
                    collection.AddError(error);
            }
        }

        /// <summary>
        /// A profile edit can invalidate an unchanged ProfileId, so errors, the display and the
        /// summary are refreshed. This handler is not virtual, unlike the composite proxy's.
        /// </summary>
        private void RootActivity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // If profiles are being updated, refresh the ProfileId errors.
            if (e.PropertyName == "ProfileCollection")
            {
                this.RefreshPropertyValidationErrors(ProfileIdPropertyName);
                this.NotifyPropertyRefresh(ProfileIdPropertyName, true, false, false);
                this.Description.RefreshSummary();
            }
        }

        /// <summary>
        /// This name is the key for property access, validation, publishing and the XML element.
        /// </summary>
        public const string ProfileIdPropertyName = "ProfileId";
        private Guid profileId;
    }
}
