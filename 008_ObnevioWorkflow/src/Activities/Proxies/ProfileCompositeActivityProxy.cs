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
    /// This is the designerless proxy class of <see cref="Obnevio.Workflow.Activities.ProfileCompositeActivity" />.
    /// See the base activity for information about what this activity does.
    /// </summary>
    [Browsable(false)]
    [DesignerVisible(false)]
    public abstract class ProfileCompositeActivityProxy : Obnevio.Workflow.ComponentModel.CompositeActivityProxyEx, IWorkflowProfile, IConnectionProfile, IConnectionProfileId, Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedPropertyActivity<WorkflowConnectionProfile>
    {
        /// <summary>
        /// This name is the key used in GetProperty, SetProperty, validation, publishing and the
        /// XML element, so renaming it affects all of them.
        /// </summary>
        public const string ProfileIdPropertyName = "ProfileId";
        private Guid profileId;

        public ProfileCompositeActivityProxy() { }
        #region Activity Properties

        /// <summary>
        /// This is the Unique ID corresponding to Obnevio Server Connection. 
        /// </summary>
        /// <seealso cref="Obnevio.Workflow.ComponentModel.IConnectionProfileId.ProfileId" />
        /// <seealso cref="Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowConnectionProfile" />
        [Obnevio.Workflow.SRDescription("ObnevioActivity_ConnectionProfile_Desc")]
        [Sortable(10)]
        [Obnevio.ComponentModel.EditControlAttribute(typeof(ActivityConnEditControl), false, ShowInstructions = false)]
        [DefaultVisible(false)]
        [ProfileSummary]
        [Obnevio.Workflow.SRDisplayName("ObnevioActivity_ConnectionProfile_Name")]
        public virtual Guid ProfileId
        {
            get { return this.profileId; }
            set
            {
                // Setting the same value raises no change event, but it still refreshes the
                // validation errors. This lets a reassignment re-check a profile whose definition
                // changed.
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
        /// The attached-property layer refers to this activity by the profile GUID as a string.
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
                // A string that does not parse is ignored and the current ProfileId stays
                // unchanged.
                if (Obnevio.ComponentModel.GuidConverter.TryParseGuid(value, out guid))
                    this.ProfileId = guid;
            }
        }

        /// <summary>
        /// This is the Obnevio Server connection that will be used to perform the specified action in Obnevio Server. 
        /// </summary>
        [Browsable(false)]
        public virtual Obnevio.Connection.ConnectionProfile ConnectionProfile
        {
            get
            {
                // Returns null when the root is not an attached-property container or the GUID
                // matches no profile. Validation then reports that as a missing profile.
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
        /// Same lookup as ConnectionProfile, but it returns the workflow-level profile wrapper
        /// instead of the resolved connection.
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
        #endregion

        #region methods
        public override ReadOnlyCollection<string> GetPropertyNames()
        {
            List<string> propertyNames = new List<string>(base.GetPropertyNames());
            // ProfileId is appended after the base names so generic property access can find it.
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
        /// Assigns the field directly, so no PropertyChanged is raised while the root's default is
        /// taken.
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
                // Every Initialize must be matched by an Uninitialize with the same workflow.
                // Otherwise the root keeps this proxy alive and repeats refreshes.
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
            // A missing or unreadable element gives Guid.Empty, and the setter then raises a
            // change or refreshes validation.
            this.ProfileId = XmlUtility.ReadElementContentAsGuid(reader, Guid.Empty);
        }

        /// <summary>
        /// Write metadata activity properties.
        /// </summary>
        /// <param name="writer">Xml writer.</param>
        protected override void WriteProperties(XmlWriter writer)
        {
            base.WriteProperties(writer);
            // The element name must match what ReadProperties expects when the XML is read back.
            XmlUtility.WriteElementString(writer, ProfileIdPropertyName, this.ProfileId);
        }

        /// <summary>
        /// Validate the proxy.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="collection">Collection to store the result.</param>
        protected override void ValidateProperty(string propertyName, IValidationErrorCollection collection)
        {
            base.ValidateProperty(propertyName, collection);

            // Validate ProfileId
            string error;
            // ConnectionProfile may be null here, and ValidateConnectionProfile then decides what
            // error to report.
            if (propertyName == ProfileIdPropertyName && 
                !ObnevioActivityProxyUtil.ValidateConnectionProfile(this.ConnectionProfile, Resources.ObnevioActivity_ConnectionProfile_Name, out error))
            {
                collection.AddError(error);
            }
        }

        /// <summary>
        /// Subclasses can override this to react to other root changes, but they should call base
        /// to keep the profile refresh.
        /// </summary>
        protected virtual void OnRootActivityPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // If profiles are being updated, refresh the ProfileId errors.
            if (e.PropertyName == "ProfileCollection")
            {
                this.RefreshPropertyValidationErrors(ProfileIdPropertyName);
                this.NotifyPropertyRefresh(ProfileIdPropertyName, true, false, false);
                this.Description.RefreshSummary();
            }
        }
        #endregion
        #region EventHandler

        /// <summary>
        /// A private handler gives a stable delegate target, so the -= in Uninitialize matches the
        /// += in Initialize.
        /// </summary>
        private void RootActivity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnRootActivityPropertyChanged(sender, e);
        }
        #endregion
    }
}
