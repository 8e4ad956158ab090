/*
 * The abstract base adds three things to a sequential workflow designer proxy: business-process
 * options, named attached-property collections (including the connection profile collection) and a
 * C# and a VB script project. These are read and written in a fixed element order by
 * ReadProperties and WriteProperties, reached by name through GetProperty, SetProperty and
 * GetPropertyNames, and handed to the publisher in Publish. When the options are enabled, the
 * child container becomes a BusinessProcessRootSequenceProxy, four root tokens are added, and
 * validation requires a connection profile id. Activity add, move, remove, copy and update
 * notifications are passed to a designer built for each attached collection. A weak reference to
 * the workflow's undo manager lives between Initialize and Uninitialize, and lets a profile
 * collection change and its follow-up option change be recorded as one undo transaction.
 */
using Obnevio.Workflow;
using Obnevio.Workflow.Activities.BusinessProcess;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.Workflow.ComponentModel.BusinessProcess;
using Obnevio.Workflow.Designer.Scripting;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml;
using Obnevio.Workflow.UI;
using Obnevio.Workflow.UI.AttachedProperties;
using Obnevio.Project.Script;
using Obnevio.ComponentModel;
using Obnevio.UI.Properties;

namespace Obnevio.Workflow.Activities.Proxies
{
    /// <summary>
    /// This is the base class for sequential workflow proxies.
    /// Extend this class to create new sequential workflow proxy activities through code.
    /// </summary>
    [CombinedPropertiesSummaryAttribute(new string[] { "MetadataStore", "AttachedProperties", BusinessProcessOptionsPropertyName })]
    [global::System.ComponentModel.Designer(typeof(LfSequentialWorkflowProxyBaseValidator), typeof(Obnevio.Workflow.LFValidatorBase))]
    public abstract class LfSequentialWorkflowProxyBase : SequentialWorkflowActivityProxy, IWorkflowNotifyTarget, IAttachedPropertyContainer, ISupportRefreshNotifications<RefreshInfo>,
        IFilterPropertyChangeUndoEvents, IWorkflowProfile, IConnectionProfile, IConnectionProfileId, IAttachedPropertyActivity<WorkflowConnectionProfile>, ISupportBusinessProcessOptions
    {
        #region Members
        // Single key for the options in change events, refreshes, GetProperty/SetProperty lookups
        // and validation; the class attribute also lists it for the combined summary.
        public const String BusinessProcessOptionsPropertyName = "BusinessProcessOptions";

        // Weak so the proxy does not keep the undo manager alive; it is null before Initialize and
        // after Uninitialize, and UndoManager turns a dead target into null as well.
        private WeakReference workflowUndoManager = null;
        // Either language slot may be null until ReadProperties loads it or the ScriptProjects
        // getter builds a default for it.
        private LanguageSet<Obnevio.Project.Script.IScriptProject> scriptProjects = new LanguageSet<Obnevio.Project.Script.IScriptProject>();
        // Keyed by each collection's Name; SetPropertyCollection always stores a collection under
        // collection.Name, and GetProperty, GetPropertyNames and ValidateProperty use those keys
        // as property names.
        private Dictionary<String, IAttachedPropertyCollection> attachedProperties = new Dictionary<String, IAttachedPropertyCollection>();
        // Most code paths replace this instance with a modified clone rather than changing it, so
        // the old value can travel in the change event; the AttachedPropertyId setter is the
        // exception and edits it in place.
        private WorkflowBusinessProcessOptions businessProcessOptions = new WorkflowBusinessProcessOptions();
        #endregion

        #region LfSequentialWorkflowProxyBase()

        /// <summary>
        /// Initializes a new instance of the LfSequentialWorkflowProxyBase class.
        /// </summary>
        public LfSequentialWorkflowProxyBase()
            : base()
        {
            // Validation is held off while the initial profile collection is attached and resumed
            // straight after, so the attach happens with validation suspended.
            SuspendValidation();
            // Every new proxy starts with an empty connection profile collection, which
            // ProfileCollection and the IConnectionProfile lookup later read back through
            // AttachedPropertyUtils.
            AttachedPropertyUtils.SetProfiles(this, new WorkflowConnectionProfileCollection());
            ResumeValidation();
        }
        #endregion

        #region Properties

        [SortableAttribute(51)]
        [BusinessProcessOptionsSummary]
        [SRDisplayName("BusinessProcessOptionsDisplayName")]
        [EditControl(typeof(Obnevio.Workflow.UI.BusinessProcessEditControl), false)]
        public WorkflowBusinessProcessOptions BusinessProcessOptions
        {
            get
            {
                return businessProcessOptions;
            }
            set
            {
                // Reference comparison, so assigning the same instance again raises nothing; a new
                // instance raises a change carrying both the old and the new options.
                if (businessProcessOptions != value)
                {
                    WorkflowBusinessProcessOptions oldValue = businessProcessOptions;
                    businessProcessOptions = value;
                    OnPropertyChanged(BusinessProcessOptionsPropertyName, oldValue, value);
                }
            }
        }

        // Lets shared business-process code find out under which property name these options are
        // raised and refreshed.
        string ISupportBusinessProcessOptions.OptionsPropertyName
        {
            get
            {
                return BusinessProcessOptionsPropertyName;
            }
        }

        /// <summary>
        /// Gets the collection of attached properties.
        /// </summary>
        [SortableAttribute(500)]
        [SRCategory("Advanced")]
        [SRDisplayName("ReferencedObjects_Name")]
        [EditControl(typeof(AttachedPropertiesEditControl))]
        [AttachedPropertyCollectionSummary]
        public object AttachedProperties
        {
            // Returns the live dictionary typed as object; changing it directly does not go
            // through SetPropertyCollection, so no change event or cache reset follows.
            get
            {
                return attachedProperties;
            }
        }

        /// <summary>
        /// Gets or sets the connection profile collection.
        /// </summary>
        [SortableAttribute(50)]
        [Browsable(true)]
        [SRDisplayName("WorkflowProfilesDisplayName")]
        [EditControl(typeof(WorkflowProfileEditControl), false)]
        public virtual WorkflowConnectionProfileCollection ProfileCollection
        {
            get
            {
                return AttachedPropertyUtils.GetProfiles(this, false);
            }
            set
            {
                WorkflowConnectionProfileCollection oldValue = AttachedPropertyUtils.GetProfiles(this, false);
                // Only a different instance is acted on; a non-null collection is stored under its
                // own Name by SetPropertyCollection, which resets the property cache and raises
                // the change under that name.
                if (oldValue != value)
                {
                    if (value != null)
                    {
                        ((IAttachedPropertyContainer)this).SetPropertyCollection(value);
                    }
                    else
                    {
                        ((IAttachedPropertyContainer)this).RemovePropertyCollection(value);
                    }
                }
            }
        }

        #endregion

        #region IAttachedPropertyContainer Implementation

        IEnumerable<IAttachedPropertyCollection> IAttachedPropertyContainer.Collections
        {
            get
            {
                // Exposes the live values of the dictionary, so the sequence reflects later
                // additions and removals.
                return attachedProperties.Values;
            }
        }
        #endregion

        #region Protected Methods
        protected IUndo<UndoOperation> UndoManager
        {
            get
            {
                // Null both before Initialize and once the manager has been collected; callers
                // test for null on every use instead of caching the result.
                if (workflowUndoManager != null && workflowUndoManager.IsAlive)
                {
                    return (IUndo<UndoOperation>)workflowUndoManager.Target;
                }
                return null;
            }
        }
        public override void Initialize(IWorkflow workflow)
        {
            base.Initialize(workflow);
            // Taken after base initialization and kept only weakly, so the proxy reaches the
            // manager only while something else holds it.
            this.workflowUndoManager = new WeakReference(workflow.UndoManager);
        }

        public override void Uninitialize(IWorkflow workflow)
        {
            base.Uninitialize(workflow);
            this.workflowUndoManager = null;
        }

        /// Allows the container to be replaced at publish time
        protected virtual void SetPublishChildContainerProperty()
        {
            // PublishChildContainer is set to true when the options are enabled and to null, not
            // false, otherwise; Publish calls this first so the flag matches the options at that
            // moment.
            if (businessProcessOptions.Enabled)
            {
                PublishChildContainer = true;
            }
            else
            {
                PublishChildContainer = null;
            }
        }

        protected override Boolean PublishChildContainerChildren(ICompositeActivityProxyEx childContainer)
        {
            // With the options enabled, only a BusinessProcessRootSequenceProxy container
            // publishes its children; any other container follows the base rule.
            if (businessProcessOptions.Enabled)
            {
                return childContainer is BusinessProcessRootSequenceProxy;
            }
            else
            {
                return base.PublishChildContainerChildren(childContainer);
            }
        }

        /// <summary>
        /// Allows the container to be replaced by a subclass
        /// </summary>
        protected override CompositeActivityProxyEx CreateChildContainer()
        {
            // With the options enabled the container gets a derived name, e.g. a proxy named
            // "Approve" gets a container named "Approve__BP", so the two never share a display
            // name.
            if (businessProcessOptions.Enabled)
            {
                // Because this child container is only present for business process purposes
                // and not for WFD purposes, we don't want to give it the same name as the proxy.
                return new BusinessProcessRootSequenceProxy()
                {
                    DisplayName = this.DisplayName + "__BP"
                };
            }
            else
            {
                return base.CreateChildContainer();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Publishes the activity to the workflow runtime
        /// </summary>
        /// <param name="publisher">Publisher service, used to enumerate the activity's token information.</param>
        public override void Publish(IWorkflowProxyPublisher publisher)
        {
            // The child-container flag is set before base.Publish runs, and the attached
            // collections are published ahead of the base properties.
            this.SetPublishChildContainerProperty();
            AttachedPropertyContainer.PublishAttachedProperties(this, publisher, attachedProperties);
            base.Publish(publisher);

            // remove settings that don't have meaning on an LFS activity
            var bpConfig = businessProcessOptions.Clone();
            // The stored options are cloned first, so clearing flags here never changes what the
            // designer keeps; e.g. Flags of AllowStartingFromClients, AllowViewBPHistory and one
            // other flag are published with only the other flag when IsEnabledForLFS is false.
            if (!bpConfig.IsEnabledForLFS)
            {
                bpConfig.Flags &= ~(WorkflowBusinessProcessFlags.AllowStartingFromClients | WorkflowBusinessProcessFlags.AllowViewBPHistory);
            }
            // The options are always sent to the publisher, enabled or not, as the value of the
            // options dependency property.
            publisher.SetDependencyProperty(this, WorkflowBusinessProcessOptions.WorkflowBusinessProcessOptionsProperty, bpConfig);
        }
        #endregion

        #region Script Projects

        [global::System.ComponentModel.Browsable(false)]
        public bool HasScriptProjects
        {
            get
            {
                if (scriptProjects != null)
                {
                    // Reads the field directly, so unlike the ScriptProjects getter it never
                    // creates default projects; it is true when at least one language slot is
                    // filled.
                    return scriptProjects.CSharp != null || scriptProjects.VB != null;
                }
                return false;
            }
        }

        [global::System.ComponentModel.Browsable(false)]
        public Obnevio.Workflow.Designer.Scripting.LanguageSet<Obnevio.Project.Script.IScriptProject> ScriptProjects
        {
            get
            {
                // The getter has a side effect: each empty slot is filled with a new default
                // project named after the current DisplayName, so the first read after
                // construction builds both projects.
                if (scriptProjects.CSharp == null)
                {
                    scriptProjects.CSharp = CreateDefaultProject(ScriptLanguage.CSharp);
                }

                if (scriptProjects.VB == null)
                {
                    scriptProjects.VB = CreateDefaultProject(ScriptLanguage.VB);
                }
                return scriptProjects;
            }
            set
            {
                // Null is rejected so the getter and the serializers can always dereference the
                // set itself.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                if (scriptProjects != value)
                {
                    scriptProjects = value;
                }
            }
        }
        #endregion

        #region ISupportBusinessProcessOptions Implementation

        WorkflowBusinessProcessOptions ISupportBusinessProcessOptions.Options
        {
            get
            {
                return businessProcessOptions;
            }
        }

        string IAttachedPropertyActivity<WorkflowConnectionProfile>.AttachedPropertyId
        {
            get
            {
                // Maps the attached-property id onto the options' connection profile id; the
                // setter writes into the current options object without raising a change event.
                return this.businessProcessOptions.ConnectionProfileId;
            }
            set
            {
                this.businessProcessOptions.ConnectionProfileId = value;
            }
        }

        Obnevio.Connection.ConnectionProfile IConnectionProfile.ConnectionProfile
        {
            get
            {
                // Resolves in three steps, from profile collection to profile by the options' id
                // to a concrete connection profile, and gives null as soon as any step finds
                // nothing.
                var profileCollection = AttachedPropertyUtils.GetProfiles(this, false);
                if (profileCollection != null)
                {
                    var profile = profileCollection.GetProfile(businessProcessOptions.ConnectionProfileId);
                    if (profile != null)
                    {
                        return profile.GetProfile(null, null);
                    }
                }
                return null;
            }
        }

        Guid IConnectionProfileId.ProfileId
        {
            get
            {
                // A null or empty id gives Guid.Empty; any other text is parsed by the Guid
                // constructor, which throws FormatException if it is not in GUID form.
                if (!String.IsNullOrEmpty(businessProcessOptions.ConnectionProfileId))
                {
                    return new Guid(businessProcessOptions.ConnectionProfileId);
                }
                else
                {
                    return Guid.Empty;
                }
            }
            set
            {
                // The id is stored as the Guid's string form, so assigning Guid.Empty stores an
                // all-zero GUID string, which validation and OnPropertyChanged still treat as no
                // profile.
                var newValue = businessProcessOptions.Clone();
                newValue.ConnectionProfileId = value.ToString();
                
                // A change event is raised only when the clone differs from the current options by
                // Equals, so setting the same id again is silent.
                if(!WorkflowBusinessProcessOptions.Equals(newValue, businessProcessOptions))
                {
                    WorkflowBusinessProcessOptions oldValue = businessProcessOptions;
                    businessProcessOptions = newValue;
                    OnPropertyChanged(BusinessProcessOptionsPropertyName, oldValue, businessProcessOptions);
                }
            }
        }
        #endregion

        #region Public Methods

        protected override void SetAdditionalRootTokens(IList<Obnevio.Workflow.ComponentModel.Token> tokens, CultureInfo cultureInfo)
        {
            // Adds four tokens only when the options are enabled: three of the
            // BusinessProcessStatus meta type and a process id of the BusinessProcessIdentifier
            // type, all of type String, owned by SafeName and named from resources in the given
            // culture.
            if (businessProcessOptions.Enabled)
            {
                var meta = TokenMetaFlags.Managed | TokenMetaFlags.NoActivityName | TokenMetaFlags.BusinessProcess;

                // Add tokens.
                tokens.Add(new Obnevio.Workflow.ComponentModel.Token(this.SafeName, Obnevio.Workflow.CommonWorkflowTokens.ResourceManager.GetString("StartingStatusToken", cultureInfo), typeof(String), null, true, TokenMetaTypes.BusinessProcessStatus, meta));
                tokens.Add(new Obnevio.Workflow.ComponentModel.Token(this.SafeName, Obnevio.Workflow.CommonWorkflowTokens.ResourceManager.GetString("StartingInstanceNameToken", cultureInfo), typeof(String), null, true, TokenMetaTypes.BusinessProcessStatus, meta));
                tokens.Add(new Obnevio.Workflow.ComponentModel.Token(this.SafeName, Obnevio.Workflow.CommonWorkflowTokens.ResourceManager.GetString("CurrentStatusToken", cultureInfo), typeof(String), null, true, TokenMetaTypes.BusinessProcessStatus, meta));
                tokens.Add(new Obnevio.Workflow.ComponentModel.Token(this.SafeName, Obnevio.Workflow.CommonWorkflowTokens.ResourceManager.GetString("ProcessIdToken", cultureInfo), typeof(String), null, true, TokenMetaTypes.BusinessProcessIdentifier, meta));
            }
            // Base root tokens are added after the business-process ones, and whether or not the
            // options are enabled.
            base.SetAdditionalRootTokens(tokens, cultureInfo);
        }

        protected override void ReadProperties(XmlReader reader)
        {
            // Read order must match WriteProperties: base properties, attached collections, the
            // Projects element and then the options element.
            base.ReadProperties(reader);            
            AttachedPropertyContainer.LoadAttachedProperties(reader, attachedProperties);
            // The Projects element is optional; when it is absent the current projects stay as
            // they are, and empty slots are filled later by the ScriptProjects getter.
            if (reader.IsStartElement("Projects"))
            {
                reader.ReadStartElement("Projects");
                scriptProjects.CSharp = WFScriptSerializer.ReadWorkflowScripts(reader, "CSharpProject");
                scriptProjects.VB = WFScriptSerializer.ReadWorkflowScripts(reader, "VBProject");
                reader.ReadEndElement();
            }
            // When the options element is absent, the current options are kept but Enabled is
            // forced to false, so such a workflow loads with business-process features off.
            if (reader.IsStartElement("WorkflowBusinessProcessOptions"))
            {
                businessProcessOptions.ReadXml(reader, null, null);
            }
            else
            {
                // Fix older versions
                businessProcessOptions.Enabled = false;
            }
            // The summary is refreshed once everything, including the options, has been read.
            this.Description.RefreshSummary();
        }

        protected override void WriteProperties(XmlWriter writer)
        {
            base.WriteProperties(writer);
            AttachedPropertyContainer.SaveAttachedProperties(this, writer, attachedProperties);
            // The Projects element is always written, holding the C# project and then the VB
            // project, in the order ReadProperties expects.
            writer.WriteStartElement("Projects");
            WFScriptSerializer.WriteWorkflowScripts(writer, scriptProjects.CSharp, "CSharpProject");
            WFScriptSerializer.WriteWorkflowScripts(writer, scriptProjects.VB, "VBProject");
            writer.WriteEndElement();

            // The options are written last, after the script projects, matching the read order.
            businessProcessOptions.WriteXml(writer, null);
        }

        protected override void OnPropertyChanged(string property, object oldValue, object newValue)
        {
            // On a rename, both script projects take the new display name, so projects created
            // from the old name follow the activity.
            if (DisplayNamePropertyName == property)
            {
                // keep the script project names in sync with the activity
                if (scriptProjects.CSharp != null)
                {
                    scriptProjects.CSharp.Name = ((string)newValue);
                }
                if (scriptProjects.VB != null)
                {
                    scriptProjects.VB.Name = ((string)newValue);
                }
            }

            // A profile collection change, the default-profile update below and the refreshes are
            // grouped into one undo transaction when an undo manager is available.
            if (property == "ProfileCollection")
            {
                if (UndoManager != null)
                {
                    // Combine event raising between our sets.
                    UndoManager.BeginTransaction();
                }

                // Let base handle the property change.
                base.OnPropertyChanged(property, oldValue, newValue);

                // Skipped during undo or redo so replayed state is not changed again; otherwise an
                // id that is null, empty, not a GUID or Guid.Empty is replaced with the default
                // profile's id, e.g. an empty id becomes the id of the collection's
                // DefaultProfile.
                if (UndoManager == null || !UndoManager.IsDoingUndoRedo)
                {
                    // Update default profile of business process
                    Guid id;
                    if (String.IsNullOrEmpty(this.BusinessProcessOptions.ConnectionProfileId) || !Guid.TryParse(this.BusinessProcessOptions.ConnectionProfileId, out id) || id == Guid.Empty)
                    {
                        var profiles = AttachedPropertyUtils.GetProfiles(this);
                        if (profiles != null && profiles.DefaultProfile != null)
                        {
                            var newValue2 = this.BusinessProcessOptions.Clone();
                            newValue2.ConnectionProfileId = profiles.DefaultProfile.ProfileId.ToString();
                            // Assigned through the BusinessProcessOptions setter, so a nested
                            // options change event is raised inside the open transaction.
                            this.BusinessProcessOptions = newValue2;
                        }
                    }
                }

                // Both the options and the attached properties are refreshed, because the profile
                // collection change can alter what each one shows.
                NotifyPropertyRefresh(BusinessProcessOptionsPropertyName, false, true, false);
                NotifyPropertyRefresh("AttachedProperties", false, true, true);

                // End transaction
                if (UndoManager != null)
                {
                    // The transaction is described with the profiles display name and this
                    // activity's display name in the current culture.
                    String undoOperationDescription = String.Format(CultureInfo.CurrentCulture, Obnevio.Workflow.Resources.UndoTransaction_PropertyChanged, Obnevio.Workflow.Resources.WorkflowProfilesDisplayName, this.DisplayName);
                    UndoManager.EndTransaction(undoOperationDescription);
                }
            }
            else
            {
                base.OnPropertyChanged(property, oldValue, newValue);
            }


        }

        /// <summary>
        /// Gets the property with the given name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        public override object GetProperty(string propertyName)
        {
            // Lookups run in order: the options name, then an attached collection key, then the
            // base, so an attached collection named like a base property hides it.
            if (propertyName == BusinessProcessOptionsPropertyName)
            {
                return BusinessProcessOptions;
            }

            IAttachedPropertyCollection collection;
            if (attachedProperties.TryGetValue(propertyName, out collection))
            {
                return collection;
            }

            return base.GetProperty(propertyName);
        }

        /// <summary>
        /// Sets the property on the proxy with the given property name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The value to set on the property.</param>
        public override bool SetProperty(string propertyName, object value)
        {
            if (propertyName == BusinessProcessOptionsPropertyName)
            {
                BusinessProcessOptions = (WorkflowBusinessProcessOptions)value;
                return true;
            }

            // Any IAttachedPropertyCollection value is stored under its own Name, whatever
            // propertyName was passed, and then the summary is refreshed.
            var collection = value as IAttachedPropertyCollection;
            if (collection != null)
            {
                ((IAttachedPropertyContainer)this).SetPropertyCollection(collection);
                this.Description.RefreshSummary();
                return true;
            }

            return base.SetProperty(propertyName, value);
        }

        /// <summary>
        /// Gets a read-only collection of the names of all the properties on the proxy.
        /// </summary>
        /// <returns>The readonly collection of property names.</returns>
        public override ReadOnlyCollection<string> GetPropertyNames()
        {
            // Names come in the order base properties, the options name, then the keys of each
            // attached collection.
            List<String> list = new List<String>(base.GetPropertyNames());
            list.Add(BusinessProcessOptionsPropertyName);

            if (attachedProperties != null)
            {
                list.AddRange(attachedProperties.Keys);
            }

            return list.AsReadOnly();
        }

        protected override void ValidateProperty(string propertyName, IValidationErrorCollection collection)
        {
            base.ValidateProperty(propertyName, collection);

            IAttachedPropertyCollection attachedCollection;
            // Attached collections are checked by a designer built for them, and only when an
            // error collection is supplied; the options name goes to
            // ValidateBusinessProcessOptions.
            if (attachedProperties.TryGetValue(propertyName, out attachedCollection))
            {
                if (collection != null)
                {
                    AttachedPropertyCollectionDesigner designer = AttachedPropertyCollectionDesigner.Create(attachedCollection, this);
                    collection.AddErrors(designer.Validate());
                }
            }
            else if (propertyName == BusinessProcessOptionsPropertyName)
            {
                ValidateBusinessProcessOptions(collection);
            }
        }

        protected virtual void ValidateBusinessProcessOptions(IValidationErrorCollection collection)
        {
            // Errors arise only when the options are enabled and the profile id is missing, not a
            // GUID or Guid.Empty; each of the two flags adds its own error, so both flags set give
            // two errors.
            if (this.BusinessProcessOptions != null && this.BusinessProcessOptions.Enabled)
            {
                Guid id;
                if (String.IsNullOrEmpty(this.BusinessProcessOptions.ConnectionProfileId) || !Guid.TryParse(this.BusinessProcessOptions.ConnectionProfileId, out id) || id == Guid.Empty)
                {
                    // No selected connection profile. Provide messaging based on primary feature selected.
                    if (this.BusinessProcessOptions.Flags.HasFlag(WorkflowBusinessProcessFlags.AllowStartingFromClients))
                    {
                        collection.AddError(Obnevio.Workflow.Resources.Validation_BusinessProcess_StartButNoProfiles);
                    }
                    if (this.BusinessProcessOptions.Flags.HasFlag(WorkflowBusinessProcessFlags.AllowViewBPHistory))
                    {
                        collection.AddError(Obnevio.Workflow.Resources.Validation_BusinessProcess_ViewButNoProfiles);
                    }
                }
            }
        }
        #endregion

        #region Create Default Script Project
        private Obnevio.Project.Script.IScriptProject CreateDefaultProject(ScriptLanguage language)
        {
            // Both languages name the project after the current DisplayName; all four framework
            // references go to either language, and VB adds a fifth.
            Obnevio.Project.Script.IScriptProject project = null;
            if (language == ScriptLanguage.CSharp)
            {
                project = new WFCSharpScriptProject(this.DisplayName);
            }
            else
            {
                project = new WFVBScriptProject(this.DisplayName);
            }

            Dictionary<string, AssemblyName> references = new Dictionary<string, AssemblyName>();
            references.Add("System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", null);
            references.Add("System.Core, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", null);
            references.Add("System.Data, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", null);
            references.Add("System.Xml, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", null);
            if (language == ScriptLanguage.VB)
            {
                references.Add("Microsoft.VisualBasic, Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", null);
            }

            // see if any plugin references were already loaded
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            // A reference counts as already loaded only when an assembly's FullName matches the
            // key string exactly; a matched entry takes that assembly's name.
            foreach (var assembly in assemblies)
            {
                if (references.ContainsKey(assembly.FullName))
                {
                    references[assembly.FullName] = assembly.GetName();
                }
            }

            // load the plugin references that were not loaded already
            foreach (var reference in references)
            {
                // An unmatched reference gets a name built from the key and a load attempt whose
                // failure is ignored, so the reference is added to the project whether or not
                // loading worked.
                var AssemblyName = reference.Value;
                if (AssemblyName == null)
                {
                    AssemblyName = new AssemblyName(reference.Key);
                    if (AssemblyName != null)
                    {
                        try
                        {
                            Assembly.Load(AssemblyName.FullName);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // add the plugin reference to the script project
                if (AssemblyName != null)
                {
                    Obnevio.Project.Script.ScriptProjectBuilder.AddItem(project.ReferencesFolder, project.ReferencesFolder.CreateReference(AssemblyName), -1);
                }
            }
            // The common folder is added after the references.
            ScriptProjectBuilder.AddItem(project, new WFScriptCommonFolder(), -1);
            return project;
        }
        #endregion

        #region Activity Updated

        public virtual void OnActivityAdded(IWorkflow workflow, IActivityProxyEx activity)
        {
            // Even though this call is simply enumerating the collections, it causes an infinite loop if we don't stop it from doing it while the undo is running.
            if (UndoManager == null || !UndoManager.IsDoingUndoRedo)
            {
                // The values are copied into a list first, so a designer that changes
                // attachedProperties during the call does not break the enumeration.
                foreach (var col in new List<IAttachedPropertyCollection>(this.attachedProperties.Values))
                {

                    AttachedPropertyCollectionDesigner designer = AttachedPropertyCollectionDesigner.Create(col, this);
                    designer.OnActivityAdded(workflow, activity);
                }
            }
            this.Description.RefreshSummary();
        }

        public virtual void OnActivityMoved(IWorkflow workflow, IActivityProxyEx activity, ICompositeActivityProxyEx previousParent, int previousIndex)
        {
            // Every attached collection's designer is told about the move; unlike OnActivityAdded,
            // this loop runs during undo and redo and iterates the live values.
            foreach (var col in this.attachedProperties.Values)
            {
                AttachedPropertyCollectionDesigner designer = AttachedPropertyCollectionDesigner.Create(col, this);
                designer.OnActivityMoved(workflow, activity, previousParent, previousIndex);
            }
            this.Description.RefreshSummary();
        }

        public virtual void OnActivityRemoved(IWorkflow workflow, IActivityProxyEx activity, ICompositeActivityProxyEx previousParent, int previousIndex)
        {
            // Every attached collection's designer is told about the removal, followed by a
            // summary refresh.
            foreach (var col in this.attachedProperties.Values)
            {
                AttachedPropertyCollectionDesigner designer = AttachedPropertyCollectionDesigner.Create(col, this);
                designer.OnActivityRemoved(workflow, activity, previousParent, previousIndex);
            }
            this.Description.RefreshSummary();
        }

        public virtual void OnActivityCopied(IWorkflow workflow, IActivityProxyEx source, IActivityProxyEx copy)
        {
            // The copy is relayed to every attached collection's designer, with no summary refresh
            // afterwards.
            foreach (var col in this.attachedProperties.Values)
            {
                AttachedPropertyCollectionDesigner designer = AttachedPropertyCollectionDesigner.Create(col, this);
                designer.OnActivityCopied(workflow, source, copy);
            }
        }

        public virtual void OnActivityUpdated(IWorkflow workflow, IActivityProxyEx activity, String reason)
        {
            // The update reason is passed unchanged to every attached collection's designer, with
            // no summary refresh afterwards.
            foreach (var col in this.attachedProperties.Values)
            {
                AttachedPropertyCollectionDesigner designer = AttachedPropertyCollectionDesigner.Create(col, this);
                designer.OnActivityUpdated(workflow, activity, reason);
            }
        }
        #endregion

        #region IAttachedPropertyContainer Implementation

        IAttachedPropertyCollection IAttachedPropertyContainer.GetAttachedPropertyContainer(string name)
        {
            IAttachedPropertyCollection collection = null;
            // Gives null when no collection has that name.
            attachedProperties.TryGetValue(name, out collection);
            return collection;
        }

        IAttachedPropertyCollection IAttachedPropertyContainer.GetAttachedPropertyContainer(AttachedPropertyType attachedPropertyType)
        {
            // Returns the first collection of the given type in dictionary order, or null when
            // none matches.
            foreach (IAttachedPropertyCollection col in attachedProperties.Values)
            {
                if (col.Type == attachedPropertyType)
                {
                    return col;
                }
            }
            return null;
        }
        void IAttachedPropertyContainer.SetPropertyCollection(IAttachedPropertyCollection collection)
        {
            if (collection != null)
            {
                // The existing entry under the same Name is replaced; the property cache is reset
                // before the change event, so handlers see the new set of properties.
                IAttachedPropertyCollection oldCollection = ((IAttachedPropertyContainer)this).GetAttachedPropertyContainer(collection.Name);
                if (oldCollection != collection)
                {
                    attachedProperties[collection.Name] = collection;
                    ResetPropertyCache();
                    OnPropertyChanged(collection.Name, oldCollection, collection);
                    this.Description.RefreshSummary();
                }
            }
        }
        void IAttachedPropertyContainer.RemovePropertyCollection(IAttachedPropertyCollection collection)
        {
            if (collection != null)
            {
                // The cache is reset only when an entry was really removed, but the change event
                // and summary refresh happen even when the name was not present.
                if (attachedProperties.Remove(collection.Name))
                {
                    ResetPropertyCache();
                }
                OnPropertyChanged(collection.Name, collection, null);
                this.Description.RefreshSummary();
            }
        }

        AttachedPropertyCollectionDesigner IAttachedPropertyContainer.CreateDesigner(IAttachedPropertyCollection collection)
        {
            return AttachedPropertyContainer.CreateDesigner(collection, this);
        }

        #endregion


        bool? IFilterPropertyChangeUndoEvents.ShouldAddPropertyChangeToUndo(string propertyName)
        {
            // These property names are kept out of the undo history by returning false; null
            // leaves the decision for every other name to other code.
            if (propertyName == "AttachedProperties" ||
                propertyName == "TrusteeDirectoryCollection" ||
                propertyName == "AttachmentCollection" ||
                propertyName == "WorkflowDataSourceCollection" ||
                propertyName == "FolderMapCollection" ||
                propertyName == "X509CertificateReferenceCollection" ||
                propertyName == "WorkflowWebServiceCollection")
            {
                return false;
            }

            return null;
        }

        public override void OnTokenRenamed(string oldName, string newName, Obnevio.Workflow.ComponentModel.IActivityProxyEx source, Obnevio.Workflow.ComponentModel.TokenRenamedPart part, object data)
        {
            base.OnTokenRenamed(oldName, newName, source, part, data);
            if (businessProcessOptions != null)
            {
                // Non-short-circuit |= makes all four fields be processed, even after an earlier
                // one reports a change, so each out value is assigned.
                bool changed = false;
                string customInstance;
                changed |= ActivityTokenUtil.UpdateNameOfTokens(businessProcessOptions.CustomInstanceName, oldName, newName, part, data, out customInstance, null);
                string startMilestone;
                changed |= ActivityTokenUtil.UpdateNameOfTokens(businessProcessOptions.StartingMilestone, oldName, newName, part, data, out startMilestone, null);
                string completedMilestone;
                changed |= ActivityTokenUtil.UpdateNameOfTokens(businessProcessOptions.CompletedMilestone, oldName, newName, part, data, out completedMilestone, null);
                string canceledMilestone;
                changed |= ActivityTokenUtil.UpdateNameOfTokens(businessProcessOptions.CanceledMilestone, oldName, newName, part, data, out canceledMilestone, null);
                if (changed)
                {
                    // The four updated strings go into a new options instance; only a refresh is
                    // raised, not a property change event.
                    var newOptions = businessProcessOptions.Clone();
                    newOptions.CustomInstanceName = customInstance;
                    newOptions.StartingMilestone = startMilestone;
                    newOptions.CompletedMilestone = completedMilestone;
                    newOptions.CanceledMilestone = canceledMilestone;
                    businessProcessOptions = newOptions;
                    NotifyPropertyRefresh(BusinessProcessOptionsPropertyName, false, false, true);
                    this.Description.RefreshSummary();
                }
            }
        }
    }
}
