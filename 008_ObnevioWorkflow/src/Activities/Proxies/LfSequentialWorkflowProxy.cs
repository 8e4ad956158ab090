/*
 * Stands in for a SequentialWorkflow at design time. It keeps two flags, whether a starting entry
 * is expected and whether the workflow is started through forms, as attributes in the
 * MetadataStore rather than in fields. From those flags GetManagedTokens decides which tokens the
 * workflow root offers, and ISchedulable exposes the inverse of the starting-entry flag. The flags
 * can also be read and written by name through GetPropertyNames, GetProperty and SetProperty. Any
 * real change to HasStartingEntry goes through OnPropertyChanged, which revalidates the bindings
 * of every activity in the workflow.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml.Serialization;

using Obnevio.Workflow.ComponentModel;

#endregion
namespace Obnevio.Workflow.Activities.Proxies
{
    /// <summary>
    /// ProxyFor ties this proxy to SequentialWorkflow, and XmlRoot sets the element name
    /// XmlSerializer uses. The last two attributes hide the class from the designer and from
    /// IntelliSense.
    /// </summary>
    [ProxyFor(typeof(SequentialWorkflow)), XmlRoot("SequentialWorkflowActivityProxy")]
    [SRDisplayName("LfSequentialWorkflowProxy_DisplayName")]
    [Obnevio.ComponentModel.DesignerVisible(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class LfSequentialWorkflowProxy : LfSequentialWorkflowProxyBase, ISchedulable
    {
        public const string StartingEntryPropertyName = "StartingEntry";
        /// <summary>
        /// These two names are what GetPropertyNames adds and what GetProperty, SetProperty and
        /// OnPropertyChanged compare against, so renaming one changes the key that outside callers
        /// must use.
        /// </summary>
        public const string HasStartingEntryPropertyName = "HasStartingEntry";
        public const string ExpectsFormsInitiationPropertyName = "ExpectsFormsInitiation";

        public LfSequentialWorkflowProxy()
            : base()
        {
        }

        /// <summary>
        /// Builds the token list in a fixed order: the base tokens, then the five tokens that are
        /// always added, then the entry tokens, then the forms tokens, and finally whatever
        /// SetAdditionalRootTokens appends. Every token is scoped to this.SafeName. The list
        /// depends on the flags at the moment of the call, so a caller must ask again after a flag
        /// changes.
        /// </summary>
        public override IEnumerable<Token> GetManagedTokens(CultureInfo cultureInfo)
        {
            // Copies the base tokens into a new list so the additions below never touch the base's
            // enumerable.
            List<Token> tokens = new List<Token>(base.GetManagedTokens(cultureInfo));

            // The date, time and date-time tokens share the DateTime type and differ only by meta
            // type. They, the Token_HasStartingEntry boolean and the instance URL token are added
            // whatever the flags hold.
            tokens.Add(new Token(this.SafeName, Resources.ResourceManager.GetString("DateToken", cultureInfo), typeof(DateTime), null, true, TokenMetaTypes.Date));
            tokens.Add(new Token(this.SafeName, Resources.ResourceManager.GetString("TimeToken", cultureInfo), typeof(DateTime), null, true, TokenMetaTypes.Time));
            tokens.Add(new Token(this.SafeName, Resources.ResourceManager.GetString("DateTimeToken", cultureInfo), typeof(DateTime), null, true, TokenMetaTypes.DateTime));
            tokens.Add(new Token(this.SafeName, Resources.ResourceManager.GetString("Token_HasStartingEntry", cultureInfo), typeof(bool), null, true, TokenMetaTypes.Boolean));
            // Token for reporting: instance URL
            tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("InstanceURL", cultureInfo), typeof(string), null, true, TokenMetaTypes.Uri));

            // Entry tokens exist only when a starting entry is expected. For example, with both
            // flags false the result is the base tokens, the five unconditional tokens and any
            // additional root tokens, and nothing else.
            if (this.HasStartingEntry)
            {
                tokens.Add(new Token(this.SafeName, Resources.ResourceManager.GetString("EntryIdToken", cultureInfo), typeof(int), null, true, TokenMetaTypes.Integer));
                tokens.Add(new Token(this.SafeName, Resources.ResourceManager.GetString("EntryNameToken", cultureInfo), typeof(string), null, true, TokenMetaTypes.String));
                tokens.Add(new Token(this.SafeName, Resources.ResourceManager.GetString("EntryPathToken", cultureInfo), typeof(string), null, true, TokenMetaTypes.FolderPath));
                tokens.Add(new Token(this.SafeName, Resources.ResourceManager.GetString("EntryUserToken", cultureInfo), typeof(string), null, true, TokenMetaTypes.User));
                // Reporting tokens: entry repository and server
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("EntryRepositoryToken", cultureInfo), typeof(string), null, true, TokenMetaTypes.Multivalued | TokenMetaTypes.String));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("EntryServerToken", cultureInfo), typeof(string), null, true, TokenMetaTypes.Multivalued | TokenMetaTypes.String));
            }

            // Every forms token carries the InputParameter flag and is declared as string, even
            // when its meta type is Numeric, DateTime, User or Email.
            if (this.ExpectsFormsInitiation)
            {
                // These GetString calls do not pass cultureInfo, so ResourceManager resolves the
                // names against the current UI culture rather than the requested one.
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmissionComment"), typeof(string), null, true, TokenMetaTypes.String, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmissionAction"), typeof(string), null, true, TokenMetaTypes.String, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmissionID"), typeof(string), null, true, TokenMetaTypes.Numeric, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmitterDisplayName"), typeof(string), null, true, TokenMetaTypes.User, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmitterName"), typeof(string), null, true, TokenMetaTypes.String, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmitterEmail"), typeof(string), null, true, TokenMetaTypes.Email, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmitterSID"), typeof(string), null, true, TokenMetaTypes.String, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsFormName"), typeof(string), null, true, TokenMetaTypes.String, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsFormId"), typeof(string), null, true, TokenMetaTypes.Numeric, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsBPInstanceID"), typeof(string), null, true, TokenMetaTypes.Numeric, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsBPInstanceName"), typeof(string), null, true, TokenMetaTypes.String, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsBPName"), typeof(string), null, true, TokenMetaTypes.String, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsBPStartDateUTC"), typeof(string), null, true, TokenMetaTypes.Multivalued | TokenMetaTypes.DateTime, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsBPStartDate"), typeof(string), null, true, TokenMetaTypes.DateTime, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsInitiatorDisplayName"), typeof(string), null, true, TokenMetaTypes.String, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsInitiatorName"), typeof(string), null, true, TokenMetaTypes.User, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsInitiatorEmail"), typeof(string), null, true, TokenMetaTypes.Email, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsInitiatorSID"), typeof(string), null, true, TokenMetaTypes.String, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsHost"), typeof(string), null, true, TokenMetaTypes.Uri, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsProcessId"), typeof(string), null, true, TokenMetaTypes.Multivalued | TokenMetaTypes.Numeric, TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsBPId"), typeof(string), null, true, TokenMetaTypes.Numeric, TokenMetaFlags.InputParameter));

                // The tokens from here on describe the list of submissions and set Multivalued in
                // TokenMetaFlags. Some of them also combine Multivalued into the TokenMetaTypes
                // value, and the two settings are chosen independently for each token.
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmissionsFormsName"), typeof(string), null, true, TokenMetaTypes.String, TokenMetaFlags.Multivalued | TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmissionsStepId"), typeof(string), null, true, TokenMetaTypes.Multivalued | TokenMetaTypes.Numeric, TokenMetaFlags.Multivalued | TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmissionsStepName"), typeof(string), null, true, TokenMetaTypes.String, TokenMetaFlags.Multivalued | TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmissionsSubmissionId"), typeof(string), null, true, TokenMetaTypes.Numeric, TokenMetaFlags.Multivalued | TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmissionsAction"), typeof(string), null, true, TokenMetaTypes.String, TokenMetaFlags.Multivalued | TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmissionsComment"), typeof(string), null, true, TokenMetaTypes.String, TokenMetaFlags.Multivalued | TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmissionsTimeStamp"), typeof(string), null, true, TokenMetaTypes.Multivalued | TokenMetaTypes.DateTime, TokenMetaFlags.Multivalued | TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmissionsTimeStampLocal"), typeof(string), null, true, TokenMetaTypes.DateTime, TokenMetaFlags.Multivalued | TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmissionsSubmitterName"), typeof(string), null, true, TokenMetaTypes.User, TokenMetaFlags.Multivalued | TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmissionsSubmitterSID"), typeof(string), null, true, TokenMetaTypes.String, TokenMetaFlags.Multivalued | TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmissionsSubmitterDisplayName"), typeof(string), null, true, TokenMetaTypes.String, TokenMetaFlags.Multivalued | TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmissionsFormsId"), typeof(string), null, true, TokenMetaTypes.Multivalued | TokenMetaTypes.Numeric, TokenMetaFlags.Multivalued | TokenMetaFlags.InputParameter));
                tokens.Add(new Token(this.SafeName, CommonWorkflowTokens.ResourceManager.GetString("FormsSubmissionsSubmitterEmail"), typeof(string), null, true, TokenMetaTypes.Email, TokenMetaFlags.Multivalued | TokenMetaFlags.InputParameter));
            }

            // Give derived classes/consumers a chance to add additional tokens
            this.SetAdditionalRootTokens(tokens, cultureInfo);

            // Returns the mutable List<Token> typed as IEnumerable<Token>. Any additions made by
            // SetAdditionalRootTokens are included.
            return tokens;
        }

        /// <summary>
        /// The getter returns null. The attributes mark the property as a binding source and hide
        /// it from property grids. PublishBinding publishes an unbound reference to it under the
        /// name "EntryInformation".
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [BindingSourceAttribute(true)]
        [SRDisplayName("StartingEntryDisplayName")]
        public EntryInformation82 StartingEntry
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the workflow expects a starting entry. 
        /// </summary>
        [Obnevio.ComponentModel.EditControl(typeof(Obnevio.UI.EditPanel.EditCheckboxControl), false, ShowInstructions = false), System.ComponentModel.Browsable(false), SRDisplayName("SchedulableDisplayName")]
        [SRInstructions("SchedulableInstructions")]
        public bool HasStartingEntry
        {
            // Reads the ExpectsStartingEntry attribute from the current MetadataStore, so swapping
            // in a different store changes the answer without the setter running.
            get
            {
                return this.MetadataStore.HasAttribute(CanvasAttributeFlag.ExpectsStartingEntry);
            }
            set
            {
                // Comparing with the old value first means that setting the same value writes
                // nothing, raises no change and triggers no binding revalidation.
                bool oldValue = this.HasStartingEntry;

                if (oldValue != value)
                {
                    // The store is written before the notification is raised, so handlers that
                    // read HasStartingEntry already see the new value.
                    this.MetadataStore.SetAttribute(CanvasAttributeFlag.ExpectsStartingEntry, value);
                    this.OnPropertyChanged(HasStartingEntryPropertyName, oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets/sets a value indicating whether this is expected to be submitted through Obnevio Forms. 
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool ExpectsFormsInitiation
        {
            get
            {
                // Backed by the ExpectsFormsInitiation attribute in the same way. A change here
                // raises a property change but, unlike HasStartingEntry, does not revalidate
                // bindings.
                return this.MetadataStore.HasAttribute(CanvasAttributeFlag.ExpectsFormsInitiation);
            }
            set
            {
                bool oldValue = this.ExpectsFormsInitiation;

                if (oldValue != value)
                {
                    this.MetadataStore.SetAttribute(CanvasAttributeFlag.ExpectsFormsInitiation, value);
                    this.OnPropertyChanged(ExpectsFormsInitiationPropertyName, oldValue, value);
                }
            }
        }

        /// <summary>
        /// Schedulable is defined as the inverse of HasStartingEntry. For example, setting
        /// IsSchedulable to true sets HasStartingEntry to false, which drops the entry tokens and
        /// revalidates the bindings. As an explicit implementation, it is reachable only through an
        /// ISchedulable reference.
        /// </summary>
        bool ISchedulable.IsSchedulable
        {
            get { return !HasStartingEntry; }
            set { HasStartingEntry = !value; }
        }

        /// <summary>
        /// When no binding object is supplied, it publishes a binding from the given proxy and
        /// property to this workflow's SafeName under "EntryInformation". Any supplied binding is
        /// handed to the base unchanged. publisher is used without a null check.
        /// </summary>
        public override void PublishBinding(IWorkflowProxyPublisher publisher, ActivityBindingProxy binding, Type type, string proxy, string property)
        {
            if (binding == null)
            {
                publisher.AddBinding(proxy, property, type, this.SafeName, "EntryInformation");
            }
            else
            {
                base.PublishBinding(publisher, binding, type, proxy, property);
            }
        }

        public override System.Collections.ObjectModel.ReadOnlyCollection<string> GetPropertyNames()
        {
            // Appends the two flag names after the base names and returns a read-only wrapper, so
            // callers cannot add names through the result.
            List<string> result = new List<string>(base.GetPropertyNames());
            result.Add(HasStartingEntryPropertyName);
            result.Add(ExpectsFormsInitiationPropertyName);
            return result.AsReadOnly();
        }
        /// <summary>
        /// Matches names with string ==, which is ordinal and case-sensitive. A name that differs
        /// only in case falls through to the base. The flag values are returned as boxed bools.
        /// </summary>
        public override object GetProperty(string propertyName)
        {
            if (propertyName == HasStartingEntryPropertyName)
            {
                return this.HasStartingEntry;
            }
            else if (propertyName == ExpectsFormsInitiationPropertyName)
            {
                return this.ExpectsFormsInitiation;
            }
            else
            {
                return base.GetProperty(propertyName);
            }
        }
        /// <summary>
        /// Goes through the property setters so that the change check, the notification and the
        /// revalidation all apply. The unboxing cast throws InvalidCastException for a non-bool
        /// value and NullReferenceException for null. The method returns true only for the two
        /// names handled here; any other name is left to the base to decide.
        /// </summary>
        public override bool SetProperty(string propertyName, object value)
        {
            if (propertyName == HasStartingEntryPropertyName)
            {
                this.HasStartingEntry = (bool)value;
                return true;
            }
            else if (propertyName == ExpectsFormsInitiationPropertyName)
            {
                this.ExpectsFormsInitiation = (bool)value;
                return true;
            }
            return base.SetProperty(propertyName, value);
        }

        /// <summary>
        /// The base handlers run first. Binding revalidation then runs only for the
        /// HasStartingEntry name, whether the change came from the property setter, SetProperty,
        /// IsSchedulable or UpdateMetadataStore.
        /// </summary>
        protected override void OnPropertyChanged(string property, object oldValue, object newValue)
        {
            base.OnPropertyChanged(property, oldValue, newValue);

            if (property == HasStartingEntryPropertyName)
            {
                // Refresh binding validation outside of the propertyChangeGroup callback
                ActivityBindingUtil.RefreshValidationOfBindings(GetAllActivities(), this, WorkflowChange.SchedulableChanged);
            }
        }

        /// <summary>
        /// Copies the starting-entry flag before passing the store to the base. The setter compares
        /// against, and writes to, whatever store MetadataStore holds at that moment. For example,
        /// if that store lacks the attribute and the new store has it, the setter sees false versus
        /// true, sets the attribute, raises the change and revalidates bindings.
        /// ExpectsFormsInitiation is not copied this way here, so no notification is raised for it.
        /// </summary>
        protected override void UpdateMetadataStore(CanvasMetadataStore newMetadataStore)
        {
            this.HasStartingEntry = newMetadataStore.HasAttribute(CanvasAttributeFlag.ExpectsStartingEntry);
            base.UpdateMetadataStore(newMetadataStore);
        }
    }
}
