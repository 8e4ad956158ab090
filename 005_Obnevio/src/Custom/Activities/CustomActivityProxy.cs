using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Obnevio.ComponentModel;
using Obnevio.Custom.Activities.Design;
using Obnevio.Serialization;
using Obnevio.Workflow.Activities.Proxies;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using BrowsableAttribute = System.ComponentModel.BrowsableAttribute;
using EditorBrowsableAttribute = System.ComponentModel.EditorBrowsableAttribute;
using EditorBrowsableState = System.ComponentModel.EditorBrowsableState;

namespace Obnevio.Custom.Activities
{
    // These classes are used to proxy activity properties and handle Obnevio Workflow designer functionality.

    // The ActivityProxy base class must be decorated with the ActivityType decorator in order to associate the proxy with the real activity.
    [ActivityType(typeof(ObnevioActivity90))]
    
    [SRCategory("CategoryObnevio")]
    [DesignerVisible(false)]
    [Serializable]
    public abstract class ObnevioActivityProxy90 : CustomSingleEntryActivityProxy, IWorkflowProfile
    {
        /// <summary>
        /// Step base that is bound to ObnevioActivity90 through the ActivityType attribute above
        /// the class.
        /// </summary>
        public ObnevioActivityProxy90() : base()
        {
        }

        [Browsable(false)]
        protected bool TryAgain
        {
            // Retrying is always on for steps built on this base.
            get { return true; }
        }

        [Browsable(false)]
        protected List<int> RecoverableErrors
        {
            // Returns a new empty list on every call, so adding codes to the result changes
            // nothing.
            get { return new List<int>(); }
        }

        [Browsable(false)]
        protected int RetryWait
        {
            // Fixed wait between retries; the unit is decided by whatever reads this value.
            get { return 5; }
        }
    }

    [DesignerVisible(false)]
    public abstract class CustomActivityProxy : ActivityProxyEx, ICustomActivityProxy, ITokenRenamedTarget, ITokenRenamedSource, IManageTokens
    {
        /// <summary>
        /// Overridable method called when another activity has had the display name renamed.
        /// </summary>
        /// <param name="oldName">The old name of the activity.</param>
        /// <param name="newName">The new name of the activity.</param>
        /// <param name="source">The activity renamed.</param>
        /// <param name="part">The part renamed. Valid parts include Document, Template, and Field.</param>
        /// <param name="data">Additional data.</param>
        protected virtual void OnTokenRenamed(string oldName, string newName, object source, string part, object data)
        { }

        /// <summary>
        /// Called to see if there are any tokens to be renamed.
        /// </summary>
        /// <param name="value">The value there might be tokens in.</param>
        /// <param name="oldName">The old name of the activity.</param>
        /// <param name="newName">The new name of activity.</param>
        /// <param name="part">The part renamed. Valid parts include Document, Template, and Field.</param>
        /// <param name="data">Additional data.</param>
        /// <param name="newValue">If there were any tokens to rename, the new value with all tokens renamed.</param>
        /// <returns>True if tokens were found that matched oldName, part, and data; otherwise, false.</returns>
        protected bool TryUpdateNameOfTokens(string value, string oldName, string newName, string part, object data, out string newValue)
        {
            // Gives the caller the unchanged input whenever no rename takes place, including when
            // the part name is not recognised.
            newValue = value;
            TokenRenamedPart eType;
            // The parse is case-sensitive. An unknown part name returns false without calling the
            // token utility.
            return Enum.TryParse<TokenRenamedPart>(part, out eType) &&
                ActivityTokenUtil.UpdateNameOfTokens(value, oldName, newName, eType, data, out newValue);
        }

        /// <summary>
        /// Called to refresh the activity summary in the Description pane in the Workflow Designer. This is a convenience method that calls Description.RefreshSummary().
        /// </summary>
        protected void RefreshActivitySummary()
        {
            Description.RefreshSummary();
        }

        /// <summary>
        /// Overridable method that gets the renamed definitions.
        /// </summary>
        /// <param name="propertyName">The property name that contains the value with tokens that can be renamed.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>A list of CustomRenamedTokens that were renamed.</returns>
        protected virtual IEnumerable<CustomRenamedToken> GetRenamedTokens(string propertyName, object oldValue, object newValue)
        {
            return null;
        }
        
        /// <summary>
        /// Discovers the renamed tokens from a set of values.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>A list of renamed tokens.</returns>
        protected IEnumerable<CustomRenamedToken> DiscoverRenamedTokens(
            IEnumerable<TokenDefinitionBase> oldValue,
            IEnumerable<TokenDefinitionBase> newValue)
        {
            // A null list on either side becomes an empty list before the comparison.
            List<TokenDefinitionBase.TokenDefinitionBridge> bridgesOld = this.ConvertTokenDefinitionValues(oldValue);
            List<TokenDefinitionBase.TokenDefinitionBridge> bridgesNew = this.ConvertTokenDefinitionValues(newValue);
            List<RenamedToken> renamedTokens = ActivityTokenUtil.GetRenamedTokens(
                this,
                bridgesOld,
                bridgesNew);

            // A null result from the utility is passed on as null, not as an empty list.
            if (renamedTokens != null)
            {
                // Capacity, not Count, only sizes the new list and does not limit how many items
                // are copied.
                List<CustomRenamedToken> results = new List<CustomRenamedToken>(renamedTokens.Capacity);
                foreach (RenamedToken i in renamedTokens)
                {
                    results.Add(new CustomRenamedToken(i));
                }

                return results;
            }

            return null;
        }


        /// <summary>
        /// Overridable method that gets the tokens associated with this activity.
        /// </summary>
        /// <param name="culture">The culture associated with this activity.</param>
        /// <returns>A list of CustomProxyTokens in this activity.</returns>
        protected virtual IEnumerable<CustomActivityToken> GetActivityTokens(CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Converts a list of custom token definitions into a list of the bridge definitions defined in ComponentModel.
        /// </summary>
        /// <param name="value">The values to convert.</param>
        /// <returns>A list of converted values.</returns>
        private List<TokenDefinitionBase.TokenDefinitionBridge> ConvertTokenDefinitionValues(IEnumerable<TokenDefinitionBase> value)
        {
            List<TokenDefinitionBase.TokenDefinitionBridge> results = new List<TokenDefinitionBase.TokenDefinitionBridge>();
            // With null input the result is an empty list, never null.
            if (value != null)
            {
                foreach (TokenDefinitionBase h in value)
                {
                    results.Add(new TokenDefinitionBase.TokenDefinitionBridge(h));
                }
            }

            return results;
        }


        #region ITokenRenamedSource Members

        void ITokenRenamedTarget.OnTokenRenamed(string oldName, string newName, IActivityProxyEx source, TokenRenamedPart part, object data)
        {
            // Turns the enum part into its name, the same name TryUpdateNameOfTokens parses back.
            this.OnTokenRenamed(oldName, newName, source, part.ToString(), data);
        }
        
        IEnumerable<RenamedToken> ITokenRenamedSource.GetRenamedTokens(string propertyName, object oldValue, object newValue)
        {
            IEnumerable<CustomRenamedToken> tokens = this.GetRenamedTokens(propertyName, oldValue, newValue);
            // Null from the override means "nothing renamed" and is passed on as null.
            if (tokens != null)
            {
                List<RenamedToken> listOfTokens = new List<RenamedToken>();
                foreach (CustomRenamedToken value in tokens)
                {
                    listOfTokens.Add(value.RealObject);
                }

                return listOfTokens;
            }

            return null;
        }

        #endregion

        #region IManageTokens Members

        IEnumerable<Token> IManageTokens.GetManagedTokens(CultureInfo culture)
        {
            IEnumerable<CustomActivityToken> tokens = this.GetActivityTokens(culture);
            // Always returns a list, empty when the override returns null.
            List<Token> listOfTokens = new List<Token>();
            if (tokens != null)
            {
                foreach (CustomActivityToken value in tokens)
                {
                    listOfTokens.Add(value.RealObject);
                }
            }

            return listOfTokens;
        }

        #endregion
    }

    /// <summary>
    /// The ActivityProxy base class that plugin developers use that has added abstraction for dealing with connection profiles.
    /// </summary>
    [DesignerVisible(false)]
    public abstract class CustomProfileActivityProxy : CustomActivityProxy, IWorkflowProfile, IConnectionProfile, IConnectionProfileId, IAttachedPropertyActivity<WorkflowConnectionProfile>
    {
        /// <summary>
        /// The representation of ProfileId in the activity XML. This field is constant.
        /// </summary>
        public const string ProfileIdPropertyName = "ProfileId";
        /// <summary>
        /// Holds the chosen profile's id; Guid.Empty until a default or a stored value is assigned.
        /// </summary>
        private Guid profileId;

        /// <summary>
        /// Constructs a proxy activity.
        /// </summary>
        public CustomProfileActivityProxy()
            : base()
        {
        }

        /// <summary>
        /// Specifies the ObnevioTaskProfile for connecting to a Obnevio Server. The user can select the ObnevioTaskProfile from the Workflow Properties profile list.
        /// </summary>
        [Sortable(10)]
        [SRCategory("Advanced")]
        [SRDisplayName("ObnevioActivity_ConnectionProfile_Name")]
        [EditControl(typeof(Obnevio.Workflow.UI.ActivityConnEditControl), false, ShowInstructions = false)]
        public virtual Guid ProfileId
        {
            get
            {
                return this.profileId;
            }
            set
            {
                // Only a real change raises the change notification and marks the step as edited.
                if (this.profileId != value)
                {
                    Guid oldValue = this.profileId;
                    this.profileId = value;
                    OnPropertyChanged(ProfileIdPropertyName, oldValue, value);
                }
                else
                {
                    // When setting the ProfileId property, environments call SetProperty, which calls the associateed
                    // property set method; moving the normal code inside the if statement from the environments.
                    RefreshPropertyValidationErrors(ProfileIdPropertyName);
                }
            }
        }

        #region IAttachedPropertyActivity Members

        /// <summary>
        /// Hidden from the property grid; the designer reaches the profile id through this string
        /// form.
        /// </summary>
        [Browsable(false)]
        string IAttachedPropertyActivity<WorkflowConnectionProfile>.AttachedPropertyId
        {
            get { return this.ProfileId.ToString(); }
            set
            {
                Guid profileId;
                // A value that is not a valid Guid is ignored and keeps the current id.
                if (GuidConverter.TryParseGuid(value, out profileId))
                {
                    this.ProfileId = profileId;
                }
            }
        }

        #endregion

        [Browsable(false)]
        public virtual Connection.ConnectionProfile ConnectionProfile
        {
            get
            {
                // With no attached-property container as root, or no profile matching the id,
                // there is no connection profile and the result is null.
                if (this.RootActivity is IAttachedPropertyContainer)
                {
                    IAttachedPropertyContainer container = (IAttachedPropertyContainer)this.RootActivity;
                    WorkflowConnectionProfile profile =
                        AttachedPropertyUtils.GetProfiles(container, true).GetProfile(this.ProfileId);
                    if (profile != null)
                        return profile.GetProfile(null, null);
                }

                return null;
            }
        }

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

        #region IActivity Members

        /// <summary>
        /// ProfileId is added after the base names, so callers that list properties also see the
        /// profile id.
        /// </summary>
        public override ReadOnlyCollection<string> GetPropertyNames()
        {
            List<string> names = new List<string>(base.GetPropertyNames());
            names.Add(CustomProfileActivityProxy.ProfileIdPropertyName);
            return names.AsReadOnly();
        }

        public override object GetProperty(string propertyName)
        {
            if (propertyName == CustomProfileActivityProxy.ProfileIdPropertyName)
                return this.ProfileId;

            return base.GetProperty(propertyName);
        }

        public override bool SetProperty(string propertyName, object value)
        {
            if (propertyName == CustomProfileActivityProxy.ProfileIdPropertyName)
            {
                // The value must be a boxed Guid: any other type throws InvalidCastException, and
                // null throws NullReferenceException.
                this.ProfileId = (Guid)value;
                return true;
            }

            return base.SetProperty(propertyName, value);
        }

        #endregion

        #region IActivityProxy Members

        public override void Initialize(IWorkflow workflow)
        {
            base.Initialize(workflow);
            
            if(workflow != null)
            {
                // Writes the field directly, bypassing the setter, so picking the default does not
                // raise a change or mark the step as edited. The cast throws InvalidCastException
                // if the root is not an attached-property container.
                this.profileId = ObnevioActivityProxyUtil.GetDefaultProfileId((IAttachedPropertyContainer)workflow.RootActivity, this.profileId);
                // Must be paired with the unsubscribe in Uninitialize, or the root keeps this
                // proxy alive and keeps sending it events.
                workflow.RootActivity.PropertyChanged += RootActivity_PropertyChanged;
            }
        }

        public override void Uninitialize(IWorkflow workflow)
        {
            base.Uninitialize(workflow);

            if (workflow != null)
            {
                workflow.RootActivity.PropertyChanged -= RootActivity_PropertyChanged;
            }
        }

        public override void Publish(IWorkflowProxyPublisher publisher)
        {
            base.Publish(publisher);
            // Runs after the base publish, so the profile id is assigned along with the base
            // properties.
            this.PublishProfileId(publisher);
        }

        #endregion

        protected virtual void PublishProfileId(
            IWorkflowProxyPublisher publisher)
        {
            // Overridable so derived steps can publish the id differently or skip it.
            publisher.AssignToProperty(this, CustomProfileActivityProxy.ProfileIdPropertyName, this.ProfileId);
        }

        #region ActivityProxy Overrides
        
        protected override void ReadProperties(XmlReader reader)
        {
            base.ReadProperties(reader);
            // Reads must follow the same order as WriteProperties: base properties first, then
            // ProfileId. A missing or unreadable value falls back to Guid.Empty.
            this.ProfileId = XmlUtility.ReadElementContentAsGuid(reader, Guid.Empty);
        }

        protected override void WriteProperties(XmlWriter writer)
        {
            base.WriteProperties(writer);
            XmlUtility.WriteElementString(writer, CustomProfileActivityProxy.ProfileIdPropertyName, this.ProfileId);
        }

        /// <summary>
        /// Called when a proxy property has changed and an event needs to be raised or validation needs to occur.
        /// </summary>
        /// <param name="property">The name of the property changes.</param>
        /// <param name="oldValue">The old property value.</param>
        /// <param name="newValue">The new property value.</param>
        protected override void OnPropertyChanged(string property, object oldValue, object newValue)
        {
            base.OnPropertyChanged(property, oldValue, newValue);
            if (property == ProfileIdPropertyName)
            {
                // Re-validates on every ProfileId change, so a profile that becomes invalid is
                // reported right away.
                this.RefreshPropertyValidationErrors(ProfileIdPropertyName);
            }
        }

        protected override void ValidateProperty(string propertyName, IValidationErrorCollection collection)
        {
            base.ValidateProperty(propertyName, collection);
            string error;
            // Uses the resolved ConnectionProfile, so an id that matches no profile in the
            // workflow is checked as a null profile.
            if (propertyName == ProfileIdPropertyName &&
                !ObnevioActivityProxyUtil.ValidateConnectionProfile(
                    this.ConnectionProfile, Resources.ObnevioActivity_ConnectionProfile_Name, out error))
            {
                collection.AddError(error);
            }
        }

        #endregion

        #region event handling
        private void RootActivity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to edits of the workflow's profile list; other root property changes are
            // ignored.
            if (e.PropertyName == "ProfileCollection")
            {
                // Validation is refreshed even when the selected profile is unchanged, because the
                // list it is checked against has changed.
                this.RefreshPropertyValidationErrors(ProfileIdPropertyName);
                if (ObnevioActivityProxyUtil.HasConnectionProfileChanged(this.ProfileId, e.OldValue, e.NewValue))
                {
                    // Old and new values are the same id; this re-raises the change so listeners
                    // see that the selected profile's contents changed.
                    this.OnPropertyChanged(ProfileIdPropertyName, ProfileId, ProfileId);
                }
                else
                {
                    // The profile picked hasn't changed so don't dirty the activity.
                    // Refresh the activity description in the designer if needed.
                    this.Description.RefreshSummary();
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// The ActivityProxy base class that plugin developers use that has added abstraction for dealing with single entries.
    /// </summary>
    [DesignerVisible(false)]
    public abstract class CustomSingleEntryActivityProxy : CustomProfileActivityProxy, ISupportBindingValidation
    {
        /// <summary>
        /// Property name used for the entry binding in GetBindings, binding validation and
        /// publishing.
        /// </summary>
        public const string EntryInformationPropertyName = "EntryInformation";

        public CustomSingleEntryActivityProxy()
            : base()
        {
            // Must be on so OnAnyActivityDisplayNameChanged is called when the bound step is
            // renamed.
            this.SubscribeToAnyActivityDisplayNameChanged = true;
        }

        [BindingTarget(true)]
        [Sortable(80)]
        [SRDisplayName("ObnevioActivity_EntryInformation_Name")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [EditControl(typeof(Obnevio.Workflow.UI.EntryInformationEditControl), UseDefaultEditControl = false)]
        public virtual EntryInformation82 EntryInformation
        {
            // The getter always returns null and the setter does nothing; the entry is supplied
            // through the binding for this property name.
            get
            {
                return null;
            }
            set
            {

            }
        }
        
        /// <summary>
        /// Overridable so a derived step can publish its entry binding under another type;
        /// GetBindingTypes still reports EntryInformation82.
        /// </summary>
        protected virtual Type EntryBindingType
        {
            get { return typeof(EntryInformation82); }
        }

        #region IActivityProxy Members

        public override ReadOnlyCollection<string> GetPropertyNames()
        {
            List<string> names = new List<string>(base.GetPropertyNames());
            names.Add(CustomSingleEntryActivityProxy.EntryInformationPropertyName);
            return names.AsReadOnly();
        }

        #endregion

        #region ISupportBindingValidation Members

        public virtual string[] GetPropertiesWithBindingsToValidate()
        {
            return new string[] { CustomSingleEntryActivityProxy.EntryInformationPropertyName };
        }

        #endregion

        #region ISupportActivityBinding Members

        public virtual ActivityBindingProxy[] GetBindings(string property)
        {
            // Only the entry property has bindings here; any other name returns null.
            if (property == CustomSingleEntryActivityProxy.EntryInformationPropertyName)
            {
                ActivityBindingProxy binding = base.GetBinding(property);
                return new ActivityBindingProxy[] { binding };
            }

            return null;
        }

        public virtual Type[] GetBindingTypes(string property)
        {
            if (property == CustomSingleEntryActivityProxy.EntryInformationPropertyName)
            {
                return new Type[] { typeof(EntryInformation82) };
            }

            return null;
        }

        #endregion

        protected override void OnPublishBinding(IWorkflowProxyPublisher publisher, string property, ActivityBindingProxy binding)
        {
            // The entry binding is published by the bound step, using EntryBindingType and this
            // step's SafeName. All other properties go to the base.
            if (property == CustomSingleEntryActivityProxy.EntryInformationPropertyName)
            {
                // A missing binding, or one with no bound step, publishes nothing.
                if (binding != null)
                {
                    if (binding.BoundActivityProxy != null)
                        binding.BoundActivityProxy.PublishBinding(publisher, binding, this.EntryBindingType, this.SafeName, property);
                }
            }
            else
                base.OnPublishBinding(publisher, property, binding);
        }

        /// <summary>
        /// Called when a binding proxy in another activity referenced by any binding proxy in the current activity changed its display name.
        /// </summary>
        /// <param name="activity">The activity that changed its display name.</param>
        /// <param name="e">Event details.</param>
        protected override void OnAnyActivityDisplayNameChanged(IActivityProxyEx activity, ChangedEventArgs<string> e)
        {
            base.OnAnyActivityDisplayNameChanged(activity, e);

            ActivityBindingProxy binding = this.GetBinding(CustomSingleEntryActivityProxy.EntryInformationPropertyName);
            // Refreshes the summary only when the renamed step is the one the entry is bound to.
            if (activity != null && binding != null && activity == binding.BoundActivityProxy)
            {
                this.Description.RefreshSummary();
            }
        }

        /// <summary>
        /// Called when a property needs to be validated.
        /// </summary>
        /// <param name="propertyName">The property that needs validation.</param>
        /// <param name="collection">A collection of validation errors.</param>
        protected override void ValidateProperty(string propertyName, IValidationErrorCollection collection)
        {
            base.ValidateProperty(propertyName, collection);
            if (propertyName == CustomSingleEntryActivityProxy.EntryInformationPropertyName)
            {
                // Checks the entry binding as a single input; the messages returned are added to
                // the step's errors.
                IEnumerable<string> errors = ActivityBindingUtil.ValidateBindings(
                    this, propertyName, ActivityBindingUtil.BindingTypeForValidationMessage.Entry);

                collection.AddErrors(errors);
            }
        }

    }
}
