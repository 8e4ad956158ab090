/*
 * Holds the tree of activity proxies that makes up one editable workflow and routes its add, move,
 * copy, remove and enable edits through transactions on an UndoSystem. After recording undo data,
 * each edit runs a shared follow-up chain: name uniquifying, event subscription, fan-out to
 * registered IWorkflowNotifyTarget objects, a token-service refresh, validation, reachability
 * marking and binding revalidation. Property changes raised by subscribed activities come back
 * through Activity_PropertyChanged, which records undo entries and spreads name and token renames
 * across the tree. Batch edits hold reachability marking back with a counter so it runs once at
 * the end. XML load and save, code publishing and a modified flag derived from the undo state all
 * work on the same tree.
 */
namespace Obnevio.Workflow.ComponentModel
{
    using Obnevio.Collections;
    using Obnevio.ComponentModel;
    using Obnevio.Project;
    using Obnevio.Workflow.Activities.Proxies;
    using Obnevio.Workflow.Publishing;
    using Obnevio.Workflow.UI;
    using System;
    using System.CodeDom;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Compiler;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// Combines the workflow document with its edit processor. The undo handlers registered in the
    /// constructor call back into the public edit methods (RemoveActivity, MoveActivity,
    /// AddActivity), so reversing an edit is itself carried out as an ordinary edit through the
    /// same notification chain. A root can be passed in, or ReadXml can build one from XML when
    /// none exists.
    /// </summary>
    [WorkflowUI("Obnevio.Workflow.UI.SequentialWorkflowCanvasUI, Obnevio.Workflow.Designer", WorkflowUIDisplayStyle.Canvas)]
    public class WorkflowBase : IWorkflow, IWorkflowProcessor, IXmlSerializable, IDisposable, IServiceProvider
    {
        /// <summary>
        /// Reason string passed to UpdateActivity when a property change affects the tokens an
        /// activity provides. Notify targets can tell this case apart from the plain property-name
        /// reasons sent by Activity_PropertyChanged.
        /// </summary>
        public const string ProvidedTokensChanged = "ProvidedTokensChanged";
        /// <summary>
        /// Undo store shared by all edit methods. The constructor registers one handler for each of
        /// the four UndoOperation values used here. Dispose unregisters them and sets this field to
        /// null, after which UndoManager returns null.
        /// </summary>
        private UndoSystem<UndoOperation> undoManager = new UndoSystem<UndoOperation>(true);
        /// <summary>
        /// Root of the activity tree. Every traversal in this class (GetAllActivitiesInternal,
        /// FindActivity, the token-service lookups) starts here, and it stays null until a root is
        /// passed in or ReadXml creates one.
        /// </summary>
        private ICompositeActivityProxyEx root;
        /// <summary>
        /// Objects told about adds, removes, moves, copies and updates, kept in registration order.
        /// Activities that implement IWorkflowNotifyTarget are added here by SubscribeActivity and
        /// removed again by UnsubscribeActivity.
        /// </summary>
        private List<IWorkflowNotifyTarget> notificationTargets = new List<IWorkflowNotifyTarget>();
        /// <summary>
        /// Explicit modified flag written through the Modified setter; the getter combines it with
        /// the undo state rather than letting it replace that state.
        /// </summary>
        private bool modified;
        /// <summary>
        /// Last Modified value that the undo event handlers announced through PropertyChanged, kept
        /// so they raise the event only when the derived value actually flips.
        /// </summary>
        private bool wasModifiedLastTimeContentsChanged;
        /// <summary>
        /// Cached answer of HasActivityProxyStubs, valid only while hasStubsIsDirty is false.
        /// </summary>
        private bool hasStubs;
        /// <summary>
        ///If it's dirty we need to recalculate the HasStubs object
        /// </summary>
        private bool hasStubsIsDirty = true;
        /// <summary>
        /// Nesting depth of batch operations. While it is above zero, ValidateReachability only
        /// sets reachabilityValidationIsDirty, and ResumeReachabilityValidation runs the pending
        /// pass once the count is back at zero.
        /// </summary>
        private int suspendReachabilityValidation;
        /// <summary>
        /// Set when at least one reachability pass was skipped during suspension, so the pass is
        /// run once on resume and is not lost.
        /// </summary>
        private bool reachabilityValidationIsDirty;

        public WorkflowBase()
            : this(null)
        {
        }

        /// <summary>
        /// Subscribes the given root and its whole subtree before the undo handlers are registered.
        /// With a null root the tree stays empty until ReadXml creates one; FindActivity, Publish
        /// and WriteXml dereference the root, so they need one first.
        /// </summary>
        public WorkflowBase(ICompositeActivityProxyEx root)
        {
            if (root != null)
            {
                this.root = root;
                this.SubscribeActivity(this.root);
            }
            // Each handler reverses one kind of recorded entry by calling a public edit method: an
            // Added entry becomes a removal, a Removed entry becomes a re-add, and Moved and
            // PropertyChanged entries restore the saved index or value.
            this.undoManager.Register<UndoDataForAdded>(UndoOperation.ActivityAdded, new UndoHandler<UndoDataForAdded>(this.UndoActivityAdded));
            this.undoManager.Register<UndoDataForMoved>(UndoOperation.ActivityMoved, new UndoHandler<UndoDataForMoved>(this.UndoActivityMoved));
            this.undoManager.Register<UndoDataForRemoved>(UndoOperation.ActivityRemoved, new UndoHandler<UndoDataForRemoved>(this.UndoActivityRemoved));
            this.undoManager.Register<UndoDataForPropertyChanged>(UndoOperation.PropertyChanged, new UndoHandler<UndoDataForPropertyChanged>(this.UndoActivityPropertyChanged));
            // Both events feed the Modified change notification, because Modified depends on
            // whether the undo store is back in its original state.
            this.undoManager.ContentsChanged += this.UndoManager_ContentsChanged;
            this.undoManager.StateWasReset += this.UndoManager_StateWasReset;
        }

        public event EventHandler<PropertyChangedEventArgs> PropertyChanged;

        public event EventHandler<ChangedEventArgs<string>> ActivityDisplayNameChanged;

        public event EventHandler<ChangedEventArgs<string>> ActivitySafeNameChanged;

        public event EventHandler<PropertyChangedEventArgs> ActivityPropertyChanged;

        [DefaultValue(false)]
        public bool Modified
        {
            // True when either the explicit flag is set or the undo system reports a state
            // different from the original one. Clearing the flag alone therefore does not make an
            // edited workflow unmodified.
            get { return this.modified || !((IUndo)this.UndoManager).InOriginalState(); }
            set
            {
                // The event is raised only when the combined value changes. With undo entries
                // pending, setting the flag from false to true leaves Modified true before and
                // after, so nothing is raised. The reported old value is simply the negation of
                // the new one.
                if (this.modified != value)
                {
                    bool oldValue = this.Modified;
                    this.modified = value;
                    if (oldValue != this.Modified)
                    {
                        this.OnPropertyChanged("Modified", !this.Modified, this.Modified);
                    }
                }
            }
        }

        public IUndo<UndoOperation> UndoManager
        {
            get { return this.undoManager; }
        }

        [Browsable(false)]
        public ICompositeActivityProxyEx RootActivity
        {
            get { return this.root; }
        }

        public string FileExtension
        {
            get { return ".wfx"; }
        }

        public bool HasActivityProxyStubs
        {
            get
            {
                // The value is computed lazily and reused until OnActivityAdded, OnActivityRemoved
                // or OnActivityCopied marks it dirty again. The scan stops at the first
                // ActivityProxyStub it finds.
                if (this.hasStubsIsDirty)
                {
                    this.hasStubsIsDirty = false;
                    this.hasStubs = false;

                    foreach (IActivityProxyEx proxy in this.GetAllActivitiesInternal())
                    {
                        if (proxy is ActivityProxyStub)
                        {
                            this.hasStubs = true;
                            break;
                        }
                    }
                }

                return this.hasStubs;
            }
        }

        public ReadOnlyCollection<IActivityProxyEx> GetAllActivities()
        {
            // Wraps a freshly built list, so the caller gets a read-only snapshot in
            // GetAllActivitiesInternal order that later edits to the tree do not change.
            return this.GetAllActivitiesInternal().AsReadOnly();
        }

        public IActivityProxyEx GetActivity(string key)
        {
            // All three lookups search the whole tree from the root with FindActivity and return
            // the first match by exact, case-sensitive comparison, or null. They throw when there
            // is no root yet.
            return this.FindActivity(this.RootActivity, key, FindType.Key);
        }

        public virtual IActivityProxyEx GetActivityByName(string name)
        {
            return this.FindActivity(this.RootActivity, name, FindType.DisplayName);
        }

        public IActivityProxyEx GetActivityBySafeName(string safename)
        {
            return this.FindActivity(this.RootActivity, safename, FindType.SafeName);
        }

        public virtual void Publish(TextWriter codeText, string assemblyVersion)
        {
            // The publisher is built from the root's SafeName and Key. This overload passes true
            // as the last constructor argument and writes to a TextWriter; the file-based overload
            // passes false.
            using (WorkflowPublisher publisher = new WorkflowPublisher(this.RootActivity, this.RootActivity.SafeName, this.RootActivity.Key, true))
            {
                // The publisher is used through its IDesignerSerializationManager interface so
                // that an ExpressionContext for the generated class's this-reference sits on the
                // context stack while the root generates code. It is popped before the code is
                // written. If RootActivity.Publish throws, the pop is skipped, but the using block
                // still disposes the publisher.
                IDesignerSerializationManager serializationManager = publisher;

                // Push context. Although it's generically defined, the expression MUST 
                // be CodeThisReferenceExpression.
                serializationManager.Context.Push(new ExpressionContext(new CodeThisReferenceExpression(), typeof(CodeThisReferenceExpression), this));

                // Generate code
                this.RootActivity.Publish(publisher);

                // Pop context
                serializationManager.Context.Pop();

                // Write code
                publisher.Publish(codeText, assemblyVersion);
            }
        }

        /// <summary>
        /// Publish if there are no unrepaired errors in activities
        /// </summary>
        public bool CanPublish()
        {
            // Activities that are disabled, or that sit under a disabled ancestor, are skipped, so
            // errors inside switched-off branches do not block publishing. A workflow with no root
            // has no activities and yields true.
            ReadOnlyCollection<IActivityProxyEx> activities = this.GetAllActivities();

            foreach (IActivityProxyEx activity in activities)
            {
                if (activity.Enabled && !activity.IsAncestorDisabled && activity.HasErrors)
                {
                    return false;
                }
            }

            return true;
        }

        public bool HasWarnings()
        {
            // Uses the same filter as CanPublish, so warnings on disabled activities or on
            // activities under a disabled ancestor are ignored; the method returns at the first
            // warning it finds.
            ReadOnlyCollection<IActivityProxyEx> activities = this.GetAllActivities();

            foreach (IActivityProxyEx activity in activities)
            {
                if (activity.Enabled && !activity.IsAncestorDisabled && activity.HasWarnings)
                {
                    return true;
                }
            }
            return false;
        }

        public virtual void Publish(string codefile)
        {
            // Runs the same generation sequence as the TextWriter overload, but the publisher
            // receives false for its last constructor argument and writes to the named code file.
            using (WorkflowPublisher publisher = new WorkflowPublisher(this.RootActivity, this.RootActivity.SafeName, this.RootActivity.Key, false))
            {
                IDesignerSerializationManager serializationManager = publisher;

                // Push context. Although it's generically defined, the expression MUST 
                // be CodeThisReferenceExpression.
                serializationManager.Context.Push(new ExpressionContext(new CodeThisReferenceExpression(), typeof(CodeThisReferenceExpression), this));

                // Generate code
                this.RootActivity.Publish(publisher);

                // Pop context
                serializationManager.Context.Pop();

                // Write code
                publisher.Publish(codefile);
            }
        }

        public void SubscribeToNotifications(IWorkflowNotifyTarget target)
        {
            // Duplicate registrations are ignored, so each target is listed once and receives each
            // notification once, in registration order.
            if (!this.notificationTargets.Contains(target))
            {
                this.notificationTargets.Add(target);
            }
        }

        public void UnsubscribeFromNotifications(IWorkflowNotifyTarget target)
        {
            // Removing a target that was never registered does nothing. The notification loops
            // enumerate this list directly, so a target must not subscribe or unsubscribe from
            // inside a callback, because List<T> enumeration throws when the list is modified.
            this.notificationTargets.Remove(target);
        }

        public void RefreshValidation()
        {
            // refresh property validation errors

            foreach (IActivityProxyEx activity in this.GetAllActivitiesInternal())
            {
                // Recomputes every validation result in the tree: each property's errors and the
                // other errors for each activity, followed by one reachability pass. That pass is
                // only marked as pending if a batch has suspended reachability validation.
                foreach (string propertyName in activity.GetPropertyNames())
                {
                    activity.RefreshPropertyValidationErrors(propertyName);
                }

                activity.RefreshOtherValidationErrors();
            }

            this.ValidateReachability();
        }

        /// <summary>
        /// Can use to determine if an activity type is allowed to be created in this workflow.
        /// </summary>
        public virtual bool IsActivityTypeAllowed(Type type)
        {
            if (type != null)
            {
                // Flowchart proxy types are rejected before the general check. Any other type is
                // allowed only if it implements IActivityProxyEx, and a null type is rejected.
                // Interfaces are matched by full name through Type.GetInterface.
                if (type.GetInterface(typeof(IFlowchartActivityProxy).FullName) != null)
                {
                    return false;
                }

                return type.GetInterface(typeof(IActivityProxyEx).FullName) != null;
            }

            return false;
        }

        public IActivityProxyEx CreateActivity(Type type)
        {
            IActivityProxyEx activity = null;

            // Returns null when the type is not allowed or when its parameterless construction
            // throws; the exception is shown to the user, not rethrown. The new activity is not
            // yet in the tree, not subscribed and has no undo entry. Those come when it is passed
            // to AddActivity or a similar method.
            if (this.IsActivityTypeAllowed(type))
            {
                try
                {
                    activity = (IActivityProxyEx)Activator.CreateInstance(type);
                }
                catch (Exception e)
                {
                    Exception workflowException = WER.NewException(WER.Code.CannotCreateInstance, e, type.FullName);
                    BaseProject.ShowErrorMessage(workflowException);
                }
            }

            // A composite that starts empty receives its InitialChildActivities, each pair giving
            // a child type and a count. Children are built by recursive CreateActivity calls, so
            // their own initial children are filled in too.
            if (activity is ICompositeActivityProxyEx)
            {
                // initialize the default set of children
                ICompositeActivityProxyEx compositeActivity = (ICompositeActivityProxyEx)activity;
                if (compositeActivity.Children.Count == 0 && compositeActivity.InitialChildActivities.Count > 0)
                {
                    foreach (Pair<Type, int> childType in compositeActivity.InitialChildActivities)
                    {
                        string name = AttributeHelper.GetDisplayName(childType.First);

                        for (int i = 0; i < childType.Second; i++)
                        {
                            IActivityProxyEx child = this.CreateActivity(childType.First);
                            if (child == null)
                            {
                                continue;
                            }

                            // Names count up from the type's display name. A pair of a branch type
                            // whose display name is Branch with count 3 produces Branch, Branch 2
                            // and Branch 3. A child whose creation fails is skipped but still uses
                            // up its number.
                            child.DisplayName = i == 0 ? name : string.Format("{0} {1}", name, i + 1);
                            compositeActivity.AddChild(child);
                        }
                    }
                }
            }

            return activity;
        }

        public IActivityProxyEx CreateActivityCopy(IActivityProxyEx source)
        {
            IActivityProxyEx copy = null;
            try
            {
                // A throwing Clone is reported to the user and null is returned; callers take null
                // to mean there is nothing to insert.
                copy = source.Clone();
            }
            catch (Exception e)
            {
                Exception workflowException = WER.NewException(WER.Code.CannotCopyActivity, e, source.DisplayName);
                BaseProject.ShowErrorMessage(workflowException);
                copy = null;
            }
            return copy;
        }

        /// <summary>
        /// Sets the activity's enabled state and registers an undo command
        /// to reverse the enabled state.
        /// </summary>
        public void EnableDisableActivity(IActivityProxyEx activity, bool enable)
        {
            // The Enabled setter can raise PropertyChanged, which Activity_PropertyChanged turns
            // into its own Begin, Add and End sequence. Opening this transaction first means that
            // sequence happens while it is open, and the description built here names the enable
            // or disable step.
            this.UndoManager.BeginTransaction();

            activity.Enabled = enable;

            string description = string.Format(enable ? Workflow.Resources.UndoTransaction_ActivityEnabled : Workflow.Resources.UndoTransaction_ActivityDisabled, activity.DisplayName);
            this.UndoManager.EndTransaction(description);
        }

        /// <summary>
        /// Sets a group of activities' enabled state and registers an undo command
        /// to reverse their enabled state's.  This should be quicker than calling
        /// EnableDisableActivity multiple times because all the enabled/disabled
        /// operations are performed within a single undo transaction.
        /// </summary>
        public void EnableDisableActivities(ReadOnlyCollection<IActivityProxyEx> activities, bool enable)
        {
            // A single activity goes through EnableDisableActivity so the singular undo
            // description is used. Larger groups share one transaction whose description lists all
            // of them.
            if (activities.Count == 1)
            {
                this.EnableDisableActivity(activities[0], enable);
                return;
            }

            this.UndoManager.BeginTransaction();

            foreach (IActivityProxyEx activity in activities)
            {
                activity.Enabled = enable;
            }

            string description = string.Format(enable ? Workflow.Resources.UndoTransaction_ActivitiesEnabled : Workflow.Resources.UndoTransaction_ActivitiesDisabled, WorkflowUIUtil.ActivitiesToString(activities));
            this.UndoManager.EndTransaction(description);
        }

        public bool AddActivity(ICompositeActivityProxyEx parent, IActivityProxyEx activity, int index, WorkflowProcessorOptions options = WorkflowProcessorOptions.None)
        {
            // The options choose between two placement rules. With
            // AddNewBranchWhenDefaultChildIsRequired, CanAddChild only reports whether a wrapping
            // child is needed, and GetDefaultChild supplies it. Without the option, CanAddChild
            // names an existing child, by index, that should take the activity.
            this.UndoManager.BeginTransaction();

            bool implicitActivity;
            if ((options & WorkflowProcessorOptions.AddNewBranchWhenDefaultChildIsRequired) == WorkflowProcessorOptions.AddNewBranchWhenDefaultChildIsRequired)
            {
                if (parent.CanAddChild(activity, index, false, out implicitActivity))
                {
                    if (implicitActivity)
                    {
                        // The wrapper comes from GetDefaultChild and is recorded as an addition of
                        // its own. If none can be made, the transaction is cancelled, so nothing
                        // from this call stays in the undo store, and false is returned.
                        ICompositeActivityProxyEx smartActivity = this.GetDefaultChild(parent, index, options);
                        if (smartActivity == null)
                        {
                            this.UndoManager.CancelTransaction();
                            return false;
                        }

                        smartActivity.AddChild(activity);
                        // OnActivityAdded records the undo entry and runs the follow-up chain. It
                        // is called after the child is attached, so validation and reachability
                        // see the new position.
                        this.OnActivityAdded(activity);
                    }
                    else
                    {
                        parent.AddChild(activity, index);
                        this.OnActivityAdded(activity);
                    }
                }
            }
            else
            {
                int? implicitChildIndex;
                if (parent.CanAddChild(activity, index, false, out implicitChildIndex))
                {
                    if (implicitChildIndex != null)
                    {
                        // The non-null index points at an existing child of parent that should
                        // hold the activity. That child is cast to a composite and the activity is
                        // appended to it instead of being placed at index.
                        ICompositeActivityProxyEx smartActivity = (ICompositeActivityProxyEx)parent.Children[implicitChildIndex.Value];
                        smartActivity.AddChild(activity);
                        this.OnActivityAdded(activity);
                    }
                    else
                    {
                        parent.AddChild(activity, index);
                        this.OnActivityAdded(activity);
                    }
                }
            }

            // The description reads the display name after OnActivityAdded, so it shows the
            // uniquified name.
            string description = string.Format(Workflow.Resources.UndoTransaction_ActivityAdded, activity.DisplayName);
            this.UndoManager.EndTransaction(description);

            return true;
        }

        public bool AddActivities(ICompositeActivityProxyEx parent, ReadOnlyCollection<IActivityProxyEx> activities, int index, WorkflowProcessorOptions options = WorkflowProcessorOptions.None)
        {
            // One activity is delegated to AddActivity so it gets the singular description. An
            // empty collection returns false without opening a transaction. Larger groups hold
            // reachability marking back until ResumeReachabilityValidation at the end.
            if (activities.Count == 1)
            {
                return this.AddActivity(parent, activities[0], index, options);
            }

            if (activities.Count > 1)
            {
                this.SuspendReachabilityValidation();
                this.UndoManager.BeginTransaction();

                bool implicitActivity;
                if ((options & WorkflowProcessorOptions.AddNewBranchWhenDefaultChildIsRequired) == WorkflowProcessorOptions.AddNewBranchWhenDefaultChildIsRequired)
                {
                    // The group is checked as a whole with CanAddChildren, with true as the third
                    // argument, so all activities share one placement decision.
                    if (parent.CanAddChildren(activities, index, true, out implicitActivity))
                    {
                        if (implicitActivity)
                        {
                            ICompositeActivityProxyEx smartActivity = this.GetDefaultChild(parent, index, options);
                            if (smartActivity == null)
                            {
                                // Validation is resumed before returning, so the suspend counter
                                // stays balanced.
                                this.UndoManager.CancelTransaction();
                                this.ResumeReachabilityValidation();
                                return false;
                            }
                            foreach (IActivityProxyEx activity in activities)
                            {
                                // Every activity goes into the same wrapper, appended in the given
                                // order.
                                smartActivity.AddChild(activity);
                                this.OnActivityAdded(activity);
                            }
                        }
                        else
                        {
                            foreach (IActivityProxyEx activity in activities)
                            {
                                // Incrementing index keeps the group in order: starting at 2,
                                // three activities land at 2, 3 and 4.
                                parent.AddChild(activity, index++);
                                this.OnActivityAdded(activity);
                            }
                        }
                    }
                }
                else
                {
                    int? implicitChildIndex;
                    if (parent.CanAddChildren(activities, index, true, out implicitChildIndex))
                    {
                        if (implicitChildIndex != null)
                        {
                            ICompositeActivityProxyEx smartActivity = (ICompositeActivityProxyEx)parent.Children[implicitChildIndex.Value];
                            foreach (IActivityProxyEx activity in activities)
                            {
                                smartActivity.AddChild(activity);
                                this.OnActivityAdded(activity);
                            }
                        }
                        else
                        {
                            foreach (IActivityProxyEx activity in activities)
                            {
                                parent.AddChild(activity, index++);
                                this.OnActivityAdded(activity);
                            }
                        }
                    }
                }

                string description = string.Format(Workflow.Resources.UndoTransaction_ActivitiesAdded, WorkflowUIUtil.ActivitiesToString(activities));
                this.UndoManager.EndTransaction(description);
                // Resume comes after EndTransaction. If any OnActivityAdded call asked for
                // reachability while it was suspended, the single pending pass runs here.
                this.ResumeReachabilityValidation();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Move a proxy from one parent to another (insert or add to "activity" sub-collections). 
        /// Registers undo command.
        /// </summary>
        public bool MoveActivity(IActivityProxyEx activity, ICompositeActivityProxyEx newParent, int newIndex, WorkflowProcessorOptions options = WorkflowProcessorOptions.None)
        {
            // Parent and index are read before anything moves, because DoActivityMove needs them
            // for the undo entry. The activity must already have a parent.
            ICompositeActivityProxyEx previousParent = activity.Parent;
            int previousIndex = previousParent.Children.IndexOf(activity);

            this.UndoManager.BeginTransaction();

            // A move within the same parent skips the CanAddChild check and reorders directly
            // through DoActivityMove and MoveChild.
            if (activity.Parent == newParent)
            {
                this.DoActivityMove(activity, previousParent, previousIndex, newParent, newIndex);
            }
            else if ((options & WorkflowProcessorOptions.AddNewBranchWhenDefaultChildIsRequired) == WorkflowProcessorOptions.AddNewBranchWhenDefaultChildIsRequired)
            {
                bool implicitActivity;
                if (newParent.CanAddChild(activity, newIndex, false, out implicitActivity))
                {
                    if (implicitActivity)
                    {
                        ICompositeActivityProxyEx smartActivity = this.GetDefaultChild(newParent, newIndex, options);
                        if (smartActivity == null)
                        {
                            this.UndoManager.CancelTransaction();
                            return false;
                        }

                        // When moving into a wrapper, -1 is passed as the target index, and
                        // DoActivityMove forwards it unchanged to the wrapper's AddChild.
                        this.DoActivityMove(activity, previousParent, previousIndex, smartActivity, -1);
                    }
                    else
                    {
                        this.DoActivityMove(activity, previousParent, previousIndex, newParent, newIndex);
                    }
                }
            }
            else
            {
                int? implicitChildIndex;
                if (newParent.CanAddChild(activity, newIndex, false, out implicitChildIndex))
                {
                    if (implicitChildIndex != null)
                    {
                        ICompositeActivityProxyEx smartActivity = (ICompositeActivityProxyEx)newParent.Children[implicitChildIndex.Value];
                        this.DoActivityMove(activity, previousParent, previousIndex, smartActivity, -1);
                    }
                    else
                    {
                        this.DoActivityMove(activity, previousParent, previousIndex, newParent, newIndex);
                    }
                }
            }

            string description = string.Format(Workflow.Resources.UndoTransaction_ActivityMoved, activity.DisplayName);
            this.UndoManager.EndTransaction(description);

            // These follow-ups run after the transaction ends: a reachability pass (only marked as
            // pending if suspended), binding validation for the moved activity, and a
            // tokens-changed notice when the root has a token service.
            this.ValidateReachability();
            this.UpdateBindingsDueToActivityMoved(activity);

            // Don't have to worry about duplicates - existing tokens are checked for uniqueness and renamed accordingly when you drag-and-drop.
            IProxyTokenService tokenService = this.RootActivity.GetTokenService();
            if (tokenService != null)
            {
                tokenService.NotifyTokensChanged();
            }

            return true;
        }

        /// <summary>
        /// Move proxies to a new parent.
        /// Registers undo command.
        /// </summary>
        public bool MoveActivities(ReadOnlyCollection<IActivityProxyEx> activities, ICompositeActivityProxyEx newParent, int newIndex, WorkflowProcessorOptions options = WorkflowProcessorOptions.None)
        {
            // Splits single, empty and group input the same way AddActivities does. For a group,
            // each activity's own previous parent and index are read just before it moves, because
            // earlier moves in the loop shift positions.
            if (activities.Count == 1)
            {
                return this.MoveActivity(activities[0], newParent, newIndex, options);
            }

            if (activities.Count > 1)
            {
                this.SuspendReachabilityValidation();
                this.UndoManager.BeginTransaction();

                bool implicitActivity;
                if ((options & WorkflowProcessorOptions.AddNewBranchWhenDefaultChildIsRequired) == WorkflowProcessorOptions.AddNewBranchWhenDefaultChildIsRequired)
                {
                    if (newParent.CanAddChildren(activities, newIndex, true, out implicitActivity))
                    {
                        if (implicitActivity)
                        {
                            ICompositeActivityProxyEx smartActivity = this.GetDefaultChild(newParent, newIndex, options);
                            if (smartActivity == null)
                            {
                                this.UndoManager.CancelTransaction();
                                this.ResumeReachabilityValidation();
                                return false;
                            }
                            foreach (IActivityProxyEx activity in activities)
                            {
                                ICompositeActivityProxyEx previousParent = activity.Parent;
                                int previousIndex = previousParent.Children.IndexOf(activity);
                                // Every activity is appended to the same wrapper in the given
                                // order. Their old parents and indexes are recorded one by one, so
                                // undo can put each one back.
                                this.DoActivityMove(activity, previousParent, previousIndex, smartActivity, -1);
                            }
                        }
                        else
                        {
                            foreach (IActivityProxyEx activity in activities)
                            {
                                ICompositeActivityProxyEx previousParent = activity.Parent;
                                int previousIndex = previousParent.Children.IndexOf(activity);
                                this.DoActivityMove(activity, previousParent, previousIndex, newParent, newIndex++);
                                // After each move within the same parent, the insertion point is
                                // pulled back by one when the activity came from before it. Trace:
                                // children A, B, C, D, moving A then B with newIndex 3. A is at 0
                                // and goes to 3; newIndex becomes 4, then 3 because 0 < 4. B is
                                // now at 0 and likewise goes to 3.
                                if (previousParent == newParent && previousIndex < newIndex)
                                {
                                    newIndex--;
                                }
                            }
                        }
                    }
                }
                else
                {
                    int? implicitChildIndex;
                    if (newParent.CanAddChildren(activities, newIndex, true, out implicitChildIndex))
                    {
                        if (implicitChildIndex != null)
                        {
                            ICompositeActivityProxyEx smartActivity = (ICompositeActivityProxyEx)newParent.Children[implicitChildIndex.Value];
                            foreach (IActivityProxyEx activity in activities)
                            {
                                ICompositeActivityProxyEx previousParent = activity.Parent;
                                int previousIndex = previousParent.Children.IndexOf(activity);
                                this.DoActivityMove(activity, previousParent, previousIndex, smartActivity, -1);
                            }
                        }
                        else
                        {
                            foreach (IActivityProxyEx activity in activities)
                            {
                                ICompositeActivityProxyEx previousParent = activity.Parent;
                                int previousIndex = previousParent.Children.IndexOf(activity);
                                this.DoActivityMove(activity, previousParent, previousIndex, newParent, newIndex++);
                                if (previousParent == newParent && previousIndex < newIndex)
                                {
                                    newIndex--;
                                }
                            }
                        }
                    }
                }

                string description = string.Format(Workflow.Resources.UndoTransaction_ActivitiesMoved, WorkflowUIUtil.ActivitiesToString(activities));
                this.UndoManager.EndTransaction(description);
                this.ResumeReachabilityValidation();

                // Binding validation runs for each moved activity only after the transaction has
                // ended and reachability marking has resumed.
                foreach (IActivityProxyEx activity in activities)
                {
                    this.UpdateBindingsDueToActivityMoved(activity);
                }

                // Don't have to worry about duplicates - existing tokens are checked for uniqueness and renamed accordingly when you drag-and-drop.
                IProxyTokenService tokenService = this.RootActivity.GetTokenService();
                if (tokenService != null)
                {
                    tokenService.NotifyTokensChanged();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Remove a proxy from its parent (removing from "activity" sub-collections).
        /// Registers undo command.
        /// </summary>
        public bool RemoveActivity(IActivityProxyEx activity)
        {
            // The activity must be non-null and attached to a parent. Its index is read before
            // RemoveChild so the undo entry can restore it to the same parent and position. The
            // method either returns true or throws.
            this.UndoManager.BeginTransaction();

            if (activity == null)
            {
                throw WER.NewArgumentNullException("activity");
            }

            if (activity.Parent == null)
            {
                throw WER.NewArgumentNullException("activity.Parent");
            }

            ICompositeActivityProxyEx parent = activity.Parent;
            int index = parent.Children.IndexOf(activity);
            parent.RemoveChild(activity);
            // OnActivityRemoved unsubscribes the activity and its subtree, so later property
            // changes on the detached activity no longer reach this workflow.
            this.OnActivityRemoved(activity, parent, index);

            string description = string.Format(Workflow.Resources.UndoTransaction_ActivityDeleted, activity.DisplayName);
            this.UndoManager.EndTransaction(description);
            return true;
        }

        public bool RemoveActivities(ReadOnlyCollection<IActivityProxyEx> activities)
        {
            bool success = true;

            // Each RemoveActivity call opens its own transaction while this one is open. Because
            // RemoveActivity returns true or throws, the combined result is true whenever this
            // method returns normally. Reachability marking is held back until the end.
            this.SuspendReachabilityValidation();
            this.UndoManager.BeginTransaction();

            foreach (IActivityProxyEx activity in activities)
            {
                success &= this.RemoveActivity(activity);
            }

            string description = string.Format(Workflow.Resources.UndoTransaction_ActivitiesDeleted, WorkflowUIUtil.ActivitiesToString(activities));
            this.UndoManager.EndTransaction(description);

            this.ResumeReachabilityValidation();
            return success;
        }

        public IActivityProxyEx CopyActivity(IActivityProxyEx source, ICompositeActivityProxyEx parent, int index, WorkflowProcessorOptions options = WorkflowProcessorOptions.None)
        {
            // The copy is made before any transaction opens, so a failing Clone returns null with
            // nothing recorded. CanAddChild is asked with true as its third argument, and
            // placement then follows the same two rules as AddActivity.
            IActivityProxyEx copy = this.CreateActivityCopy(source);

            if (copy != null)
            {
                this.UndoManager.BeginTransaction();

                bool implicitActivity;
                if ((options & WorkflowProcessorOptions.AddNewBranchWhenDefaultChildIsRequired) == WorkflowProcessorOptions.AddNewBranchWhenDefaultChildIsRequired)
                {
                    if (parent.CanAddChild(copy, index, true, out implicitActivity))
                    {
                        if (implicitActivity)
                        {
                            ICompositeActivityProxyEx smartActivity = this.GetDefaultChild(parent, index, options);
                            if (smartActivity == null)
                            {
                                this.UndoManager.CancelTransaction();
                                return null;
                            }

                            smartActivity.AddChild(copy);
                            // OnActivityCopied records the copy as an addition, so undoing it
                            // removes the copy and leaves the source untouched.
                            this.OnActivityCopied(source, copy);
                        }
                        else
                        {
                            parent.AddChild(copy, index);
                            this.OnActivityCopied(source, copy);
                        }
                    }
                }
                else
                {
                    int? implicitChildIndex;
                    if (parent.CanAddChild(copy, index, true, out implicitChildIndex))
                    {
                        if (implicitChildIndex != null)
                        {
                            ICompositeActivityProxyEx smartActivity = (ICompositeActivityProxyEx)parent.Children[implicitChildIndex.Value];
                            smartActivity.AddChild(copy);
                            this.OnActivityCopied(source, copy);
                        }
                        else
                        {
                            parent.AddChild(copy, index);
                            this.OnActivityCopied(source, copy);
                        }
                    }
                }

                string description = string.Format(Workflow.Resources.UndoTransaction_ActivityAdded, copy.DisplayName);
                this.UndoManager.EndTransaction(description);
            }

            return copy;
        }

        public ReadOnlyCollection<IActivityProxyEx> CopyActivities(ReadOnlyCollection<IActivityProxyEx> activities, ICompositeActivityProxyEx parent, int index, WorkflowProcessorOptions options = WorkflowProcessorOptions.None)
        {
            // Returns the copies that were created, or null when a required wrapper child cannot
            // be made. A single activity is delegated to CopyActivity.
            List<IActivityProxyEx> copies = new List<IActivityProxyEx>();

            if (activities.Count == 1)
            {
                IActivityProxyEx copy = this.CopyActivity(activities[0], parent, index, options);
                if (copy != null)
                {
                    copies.Add(copy);
                }
            }
            else if (activities.Count > 1)
            {
                // ahead of time create the activity copies to avoid catching intermediate states caused by exceptions
                List<IActivityProxyEx> sources = new List<IActivityProxyEx>();
                foreach (IActivityProxyEx activity in activities)
                {
                    // Sources whose clone failed are dropped so sources and copies stay
                    // index-aligned. Copying A, B and C when B's Clone throws gives sources A, C
                    // and copies A', C', and the loops below pair them by i.
                    IActivityProxyEx copy = this.CreateActivityCopy(activity);
                    if (copy != null)
                    {
                        copies.Add(copy);
                        sources.Add(activity);
                    }
                }

                // From here on, activities holds only the successfully cloned sources; this is
                // what CanAddChildren checks and what OnActivityCopied reports as the source.
                activities = sources.AsReadOnly();

                // now make adjustments to add the created activity copies
                this.SuspendReachabilityValidation();
                this.UndoManager.BeginTransaction();

                bool implicitActivity;
                if ((options & WorkflowProcessorOptions.AddNewBranchWhenDefaultChildIsRequired) == WorkflowProcessorOptions.AddNewBranchWhenDefaultChildIsRequired)
                {
                    if (parent.CanAddChildren(activities, index, true, out implicitActivity))
                    {
                        if (implicitActivity)
                        {
                            ICompositeActivityProxyEx smartActivity = this.GetDefaultChild(parent, index, options);
                            if (smartActivity == null)
                            {
                                this.UndoManager.CancelTransaction();
                                this.ResumeReachabilityValidation();
                                return null;
                            }

                            for (int i = 0; i < activities.Count; i++)
                            {
                                smartActivity.AddChild(copies[i]);
                                this.OnActivityCopied(activities[i], copies[i]);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < activities.Count; i++)
                            {
                                // Incrementing index keeps the copies in source order; the copies
                                // are what gets inserted, while CanAddChildren was asked about
                                // their sources.
                                parent.AddChild(copies[i], index++);
                                this.OnActivityCopied(activities[i], copies[i]);
                            }
                        }
                    }
                }
                else
                {
                    int? implicitChildIndex;
                    if (parent.CanAddChildren(activities, index, true, out implicitChildIndex))
                    {
                        if (implicitChildIndex != null)
                        {
                            ICompositeActivityProxyEx smartActivity = (ICompositeActivityProxyEx)parent.Children[implicitChildIndex.Value];
                            for (int i = 0; i < activities.Count; i++)
                            {
                                smartActivity.AddChild(copies[i]);
                                this.OnActivityCopied(activities[i], copies[i]);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < activities.Count; i++)
                            {
                                parent.AddChild(copies[i], index++);
                                this.OnActivityCopied(activities[i], copies[i]);
                            }
                        }
                    }
                }

                // The description lists the copies, which by now carry their uniquified names.
                string description = string.Format(Workflow.Resources.UndoTransaction_ActivitiesAdded, WorkflowUIUtil.ActivitiesToString(copies.AsReadOnly()));
                this.UndoManager.EndTransaction(description);
                this.ResumeReachabilityValidation();
            }

            return copies.AsReadOnly();
        }

        public void UpdateActivity(IActivityProxyEx activity, string reason)
        {
            // Forwards a change reason to every registered target in registration order. Reasons
            // sent from this class include property names, ShowDescriptionChanged,
            // ShowSummaryChanged and ProvidedTokensChanged.
            foreach (IWorkflowNotifyTarget notifyTarget in this.notificationTargets)
            {
                notifyTarget.OnActivityUpdated(this, activity, reason);
            }
        }

        public XmlSchema GetSchema()
        {
            // No XML schema is offered; only ReadXml and WriteXml take part in serialization.
            throw new NotSupportedException();
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // When no root exists, its type comes from the Type attribute of the current element,
            // and CreateActivity builds it, possibly adding initial children. An unresolved type
            // is thrown and caught only so the error can be shown; root stays null and nothing is
            // read.
            if (this.root == null)
            {
                string activityType = reader.GetAttribute("Type");
                Type type = TypeGetter.GetType(activityType);

                if (type != null)
                {
                    this.root = (ICompositeActivityProxyEx)this.CreateActivity(type);
                }
                else
                {
                    try
                    {
                        throw WER.NewException(WER.Code.CannotReadActivityXml, activityType);
                    }
                    catch (Exception e)
                    {
                        BaseProject.ShowErrorMessage(e);
                    }
                }
            }

            // The before-read notice goes to the activities present before loading, that is the
            // root and any initial children. The after-read notice goes to the tree as loaded, so
            // newly read activities only receive OnAfterReadXml.
            if (this.root != null)
            {
                // notify that everything is about to be loaded
                foreach (IActivityProxyEx activity in this.GetAllActivitiesInternal())
                {
                    if (activity is IWorkflowSerializationNotifyTarget)
                    {
                        ((IWorkflowSerializationNotifyTarget)activity).OnBeforeReadXml(this, reader);
                    }
                }

                // load classes
                this.root.ReadXml(reader);

                // notify that loading is complete
                foreach (IActivityProxyEx activity in this.GetAllActivitiesInternal())
                {
                    // Subscription comes last, after the after-read notices. For a root created in
                    // this method, changes made while loading therefore do not pass through
                    // Activity_PropertyChanged and create undo entries.
                    if (activity is IWorkflowSerializationNotifyTarget)
                    {
                        ((IWorkflowSerializationNotifyTarget)activity).OnAfterReadXml(this, reader);
                    }
                }

                // subscribe to notifications
                this.SubscribeActivity(this.root);
            }
        }

        /// <summary>
        /// Requires a root. IWorkflowSerializationNotifyTarget activities are notified before and
        /// after the root writes itself, both times over the same tree.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            // notifying that everything is about to be saved
            foreach (IActivityProxyEx activity in this.GetAllActivitiesInternal())
            {
                if (activity is IWorkflowSerializationNotifyTarget)
                {
                    ((IWorkflowSerializationNotifyTarget)activity).OnBeforeWriteXml(this, writer);
                }
            }

            // save actual information
            this.root.WriteXml(writer);

            // notifying that everything is complete
            foreach (IActivityProxyEx activity in this.GetAllActivitiesInternal())
            {
                if (activity is IWorkflowSerializationNotifyTarget)
                {
                    ((IWorkflowSerializationNotifyTarget)activity).OnAfterWriteXml(this, writer);
                }
            }
        }

        /// <summary>
        /// This method should be overwritten if a workflow type requires IWorkflow service to be registered within the service container
        /// At a minimum this method will clean out information within the workflow
        /// </summary>
        public virtual void Dispose()
        {
            // dispose of undo information
            if (this.undoManager != null)
            {
                // Teardown order: the undo handlers and event hooks go first and the store is
                // reset and released, then notify targets are dropped, then the tree is
                // unsubscribed so each activity is uninitialized. After this, UndoManager is null,
                // and members that use it, Modified included, must not be called.
                this.undoManager.Unregister(UndoOperation.ActivityAdded);
                this.undoManager.Unregister(UndoOperation.ActivityMoved);
                this.undoManager.Unregister(UndoOperation.ActivityRemoved);
                this.undoManager.Unregister(UndoOperation.PropertyChanged);
                this.undoManager.ContentsChanged -= this.UndoManager_ContentsChanged;
                this.undoManager.StateWasReset -= this.UndoManager_StateWasReset;
                this.undoManager.Reset();
                this.undoManager = null;
            }

            // dispose of notifications
            this.notificationTargets.Clear();

            // dispose of the activity tree
            if (this.root != null)
            {
                this.UnsubscribeActivity(this.root);
                this.root = null;
            }
        }

        public virtual object GetService(Type serviceType)
        {
            // Offers only the workflow itself, as IWorkflow; a request for any other service type
            // yields null.
            return serviceType == typeof(IWorkflow) ? this : null;
        }

        /// <summary>
        /// Create a default child if adding an item without one already present.
        /// </summary>
        protected virtual ICompositeActivityProxyEx CreateDefaultChild(ICompositeActivityProxyEx parent, int index)
        {
            // Builds an activity of the parent's DefaultChildType and inserts it at index; a null
            // result means creation failed. The explicit cast expects that type to be composite
            // and throws InvalidCastException otherwise. No undo entry or notice is made here;
            // GetDefaultChild calls OnActivityAdded for that.
            IActivityProxyEx child = this.CreateActivity(parent.DefaultChildType);
            if (child != null)
            {
                parent.AddChild(child, index);
            }

            return (ICompositeActivityProxyEx)child;
        }

        protected virtual void UndoActivityAdded(UndoDataForAdded data)
        {
            // Undoing an addition removes the activity through the normal removal path, which
            // itself records a Removed entry and runs the removal follow-ups.
            this.RemoveActivity(data.Activity);
        }

        protected virtual void UndoActivityMoved(UndoDataForMoved data)
        {
            // Moved entries come only from same-parent moves in DoActivityMove, so the activity's
            // current parent is the right target. The saved index already includes the adjustment
            // made there.
            this.MoveActivity(data.Activity, data.Activity.Parent, data.Index);
        }

        protected virtual void UndoActivityRemoved(UndoDataForRemoved data)
        {
            // Reinserts the removed activity at its saved parent and index with default options,
            // so the existing-child placement rule applies rather than wrapper creation.
            this.AddActivity(data.Parent, data.Activity, data.Index);
        }

        protected virtual void UndoActivityPropertyChanged(UndoDataForPropertyChanged data)
        {
            // Binding changes are recorded under a name with the BindingChanged: prefix, and their
            // old value is stored as a pair of binding name and binding proxy, which SetBinding
            // restores. Any other name is restored with SetProperty.
            if (data.Property.StartsWith("BindingChanged:"))
            {
                Pair<string, ActivityBindingProxy> oldValue = (Pair<string, ActivityBindingProxy>)data.Value;
                data.Activity.SetBinding(oldValue.First, oldValue.Second);
            }
            else
            {
                data.Activity.SetProperty(data.Property, data.Value);
            }
        }

        protected virtual void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            // The sender here is the workflow itself, whereas the activity-level events below pass
            // the activity as sender.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName, oldValue, newValue));
            }
        }

        protected virtual void OnActivityDisplayNameChanged(IActivityProxyEx activity, string oldName, string newName)
        {
            // Names are revalidated before the event is raised, so handlers already see updated
            // duplicate-name errors.
            this.RevalidateDisplayNames(activity);

            if (this.ActivityDisplayNameChanged != null)
            {
                this.ActivityDisplayNameChanged(activity, new ChangedEventArgs<string>(oldName, newName));
            }
        }

        protected virtual void OnActivitySafeNameChanged(IActivityProxyEx activity, string oldName, string newName)
        {
            // Tells every ITokenRenamedTarget in the tree, the renamed activity included, about
            // the new activity name along with the renamed activity's affected token names. That
            // set is built once, when the first target is found, and shared by all later calls; it
            // compares names case-insensitively under the current culture.
            HashSet<string> revisedTokenNames = null;

            // Notify all activities of the change in ActivitySafeName.
            foreach (IActivityProxyEx otherActivity in this.GetAllActivitiesInternal())
            {
                if (otherActivity is ITokenRenamedTarget)
                {
                    // Because the set is built lazily, a tree without any ITokenRenamedTarget
                    // never queries the token service or changes token names.
                    if (revisedTokenNames == null)
                    {
                        // Update all the tokens from this activity and easily parse through them.
                        // A root without a token service has no tokens to rename.
                        IProxyTokenService tokenService = activity.GetTokenService();
                        if (tokenService == null)
                        {
                            break;
                        }
                        TokenCollection revisedActivityTokenCollection = tokenService.RetrieveActivityTokens(activity);
                        revisedTokenNames = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
                        foreach (Token token in revisedActivityTokenCollection.GetAllTokens())
                        {
                            if (!token.HasMetaFlag(TokenMetaFlags.NoActivityName))
                            {
                                // Each token that carries an activity name gets oldName as its
                                // ActivityName, and its FullName is read only after that. Tokens
                                // flagged NoActivityName are left out of the set.
                                token.ActivityName = oldName;
                                revisedTokenNames.Add(token.FullName);
                            }
                        }

                        // This should never happen. There should always be some tokens in an activity.
                        if (revisedTokenNames.Count == 0)
                        {
                            break;
                        }
                    }
                    // Send a token rename notification to everyone else.
                    ((ITokenRenamedTarget)otherActivity).OnTokenRenamed(oldName, newName, activity, TokenRenamedPart.ActivityName, revisedTokenNames);
                }
            }

            // The event is raised even when the loop above stopped early because there was no
            // token service or no tokens.
            if (this.ActivitySafeNameChanged != null)
            {
                this.ActivitySafeNameChanged(activity, new ChangedEventArgs<string>(oldName, newName));
            }
        }

        protected virtual void OnActivityPropertyChanged(IActivityProxyEx activity, string propertyName, object oldValue, object newValue)
        {
            // DisplayName and SafeName changes made while the activity reports IsLoading are not
            // propagated, so loading does not cause renames across the tree. The token and event
            // steps below still run.
            if (propertyName == "DisplayName")
            {
                bool isLoading = activity is ILoading && ((ILoading)activity).IsLoading;
                if (!isLoading)
                {
                    this.OnActivityDisplayNameChanged(activity, (string)oldValue, (string)newValue);
                }
            }
            if (propertyName == "SafeName")
            {
                bool isLoading = activity is ILoading && ((ILoading)activity).IsLoading;
                if (!isLoading)
                {
                    this.OnActivitySafeNameChanged(activity, (string)oldValue, (string)newValue);
                }
            }
            if (activity is ITokenRenamedSource)
            {
                // For an activity that renames tokens, each renamed token is offered to every
                // activity in the tree, so the cost grows with the number of tokens times the
                // number of activities.
                IEnumerable<RenamedToken> renamedTokens = ((ITokenRenamedSource)activity).GetRenamedTokens(propertyName, oldValue, newValue);
                if (renamedTokens != null)
                {
                    // check out whether we should send out notices for each token renamed
                    foreach (RenamedToken renamedToken in renamedTokens)
                    {
                        foreach (IActivityProxyEx otherActivity in this.GetAllActivitiesInternal())
                        {
                            bool shouldSendRedefined = true;
                            bool shouldSendRenamed = true;

                            // When the new token name starts with the sender's SafeName, both
                            // flags stay true and every activity is told. Otherwise a notice goes
                            // out only if both hold: when the name actually changed, the old name
                            // is unique among the other activity's existing tokens; and the other
                            // activity already lists the new name, or is the sender itself.
                            if (!renamedToken.NewName.StartsWith(activity.SafeName))
                            {
                                // never get to the ActivitySafeName match:
                                otherActivity.GetTokenService();
                                List<string> otherActivityTokens = ActivityTokenUtil.GetExistingTokenNames(otherActivity);
                                if (renamedToken.NewName != renamedToken.OldName)
                                {
                                    // not calling isTokenUnique because senderActivity conflicts with itself anyway.
                                    // if there is a conflictingname, that's good.
                                    string uniquifiedToken;
                                    shouldSendRedefined = ActivityTokenUtil.IsTokenUnique(null, renamedToken.OldName, otherActivityTokens, out uniquifiedToken);
                                }
                                shouldSendRenamed = otherActivityTokens.Contains(renamedToken.NewName) || otherActivity == activity;
                            }

                            if (shouldSendRedefined)
                            {
                                if (shouldSendRenamed)
                                {
                                    // A target that implements ITokenRedefinedTarget gets the full
                                    // RenamedToken through OnTokenRedefined and is not also sent
                                    // OnTokenRenamed.
                                    if (otherActivity is ITokenRedefinedTarget)
                                    {
                                        ((ITokenRedefinedTarget)otherActivity).OnTokenRedefined(renamedToken, activity);
                                    }
                                    else if (otherActivity is ITokenRenamedTarget)
                                    {
                                        ((ITokenRenamedTarget)otherActivity).OnTokenRenamed(renamedToken.OldName, renamedToken.NewName, activity, TokenRenamedPart.TokenName, renamedToken);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // See if the provided tokens changed due to this change:
            if (propertyName == "SafeName" ||
                (propertyName != "DisplayName" && propertyName != "Description" && activity.GetPropertyNames().Contains(propertyName)))
            {
                // As with the other callers, a root without a token service is skipped here.
                IProxyTokenService tokenService = this.RootActivity.GetTokenService();

                // Check that either this activity provides tokens, or tokens referencing
                // the old property value or the new property value.
                bool providesDynamicTokens = tokenService != null && tokenService.ProvidesDynamicTokens(activity);
                // This check covers SafeName and any other property listed by GetPropertyNames
                // except DisplayName and Description. The service is asked about the activity,
                // then the old value, then the new value, and stops at the first yes. A root
                // without a token service skips all three.
                if (tokenService != null && !providesDynamicTokens)
                {
                    providesDynamicTokens |= tokenService.ProvidesDynamicTokens(oldValue);
                }

                if (tokenService != null && !providesDynamicTokens)
                {
                    providesDynamicTokens |= tokenService.ProvidesDynamicTokens(newValue);
                }

                // When provided tokens are affected, the service is told first and notify targets
                // then receive ProvidedTokensChanged as the reason.
                if (providesDynamicTokens)
                {
                    tokenService.NotifyTokensChanged();
                    this.UpdateActivity(activity, ProvidedTokensChanged);
                }
            }

            // ActivityPropertyChanged is raised last, after rename and token propagation, with the
            // activity as sender.
            if (this.ActivityPropertyChanged != null)
            {
                this.ActivityPropertyChanged(activity, new PropertyChangedEventArgs(propertyName, oldValue, newValue));
            }
        }

        protected virtual void OnActivityAdded(IActivityProxyEx activity)
        {
            // Order matters. The undo entry is recorded first, and names are uniquified before
            // SubscribeActivity hooks PropertyChanged, so for a newly attached activity the
            // renaming does not reach Activity_PropertyChanged as a separate undoable edit.
            // Targets, the token service, validation of the whole subtree, reachability and
            // bindings follow, and the stub cache is marked dirty last.
            this.UndoManager.Add<UndoDataForAdded>(UndoOperation.ActivityAdded, new UndoDataForAdded(activity));

            this.UniquifyNameAndDescendentsNames(activity);
            this.SubscribeActivity(activity);

            foreach (IWorkflowNotifyTarget notifyTarget in this.notificationTargets)
            {
                notifyTarget.OnActivityAdded(this, activity);
            }

            IProxyTokenService tokenService = this.RootActivity.GetTokenService();
            if (tokenService != null)
            {
                tokenService.NotifyTokensChanged();
            }
            this.ValidateActivityAndDescendents(activity);
            this.ValidateReachability();
            this.UpdateBindingsDueToActivityAdded(activity);
            this.hasStubsIsDirty = true;
        }

        protected virtual void OnActivityRemoved(IActivityProxyEx activity, ICompositeActivityProxyEx previousParent, int previousIndex)
        {
            // Unsubscribing comes first, so the workflow stops listening before targets and
            // validation run. Display names of the remaining activities are revalidated near the
            // end, so a duplicate-name error caused by the removed activity can clear.
            this.UnsubscribeActivity(activity);

            this.UndoManager.Add<UndoDataForRemoved>(UndoOperation.ActivityRemoved, new UndoDataForRemoved(activity, previousParent, previousIndex));

            foreach (IWorkflowNotifyTarget notifyTarget in this.notificationTargets)
            {
                notifyTarget.OnActivityRemoved(this, activity, previousParent, previousIndex);
            }

            IProxyTokenService tokenService = this.RootActivity.GetTokenService();
            if (tokenService != null)
            {
                tokenService.NotifyTokensChanged();
            }
            this.ValidateReachability();
            this.UpdateBindingsDueToActivityRemoved(activity);
            this.RevalidateDisplayNames(activity);
            this.hasStubsIsDirty = true;
        }

        protected virtual void OnActivityCopied(IActivityProxyEx source, IActivityProxyEx copy)
        {
            // Runs the same sequence as OnActivityAdded for the copy, except that targets receive
            // OnActivityCopied with both source and copy.
            this.UndoManager.Add<UndoDataForAdded>(UndoOperation.ActivityAdded, new UndoDataForAdded(copy));

            this.UniquifyNameAndDescendentsNames(copy);
            this.SubscribeActivity(copy);

            foreach (IWorkflowNotifyTarget notifyTarget in this.notificationTargets)
            {
                notifyTarget.OnActivityCopied(this, source, copy);
            }

            IProxyTokenService tokenService = this.RootActivity.GetTokenService();
            if (tokenService != null)
            {
                tokenService.NotifyTokensChanged();
            }
            this.ValidateActivityAndDescendents(copy);
            this.ValidateReachability();
            this.UpdateBindingsDueToActivityAdded(copy);
            this.hasStubsIsDirty = true;
        }

        protected virtual void DoActivityMove(IActivityProxyEx activity, ICompositeActivityProxyEx previousParent, int previousIndex, ICompositeActivityProxyEx newParent, int newIndex)
        {
            // Records undo data without running the add or remove follow-up chain, so a moved
            // activity keeps its subscription and its name. Within one parent it uses MoveChild
            // and a Moved entry; across parents it records a Removed and then an Added entry
            // around RemoveChild and AddChild.
            if (previousParent == newParent)
            {
                previousParent.MoveChild(activity, newIndex);
                // The saved index is raised by one when the activity moves toward the front: a
                // move from 4 to 1 stores 5, and a move from 1 to 4 stores 1. UndoActivityMoved
                // later passes that value back to MoveActivity in the same parent.
                this.UndoManager.Add<UndoDataForMoved>(UndoOperation.ActivityMoved, new UndoDataForMoved(activity, previousIndex + ((previousIndex > newIndex) ? 1 : 0)));
            }
            else
            {
                previousParent.RemoveChild(activity);
                this.UndoManager.Add<UndoDataForRemoved>(UndoOperation.ActivityRemoved, new UndoDataForRemoved(activity, previousParent, previousIndex));

                newParent.AddChild(activity, newIndex);
                this.UndoManager.Add<UndoDataForAdded>(UndoOperation.ActivityAdded, new UndoDataForAdded(activity));
            }

            // Targets receive OnActivityMoved with the old parent and index whichever branch ran,
            // since this loop follows both.
            foreach (IWorkflowNotifyTarget notifyTarget in this.notificationTargets)
            {
                notifyTarget.OnActivityMoved(this, activity, previousParent, previousIndex);
            }
        }

        protected virtual void SubscribeActivity(IActivityProxyEx activity)
        {
            // Initializes the activity against this workflow, registers it as a notify target if
            // it is one, hooks its change events, and then recurses into its children, parent
            // before children.
            activity.Initialize(this);

            if (activity is IWorkflowNotifyTarget)
            {
                this.SubscribeToNotifications((IWorkflowNotifyTarget)activity);
            }

            activity.PropertyChanged += this.Activity_PropertyChanged;
            activity.IsGuaranteedToRunChanged += this.Activity_IsGuaranteedToRunChanged;

            if (activity is ICanEndWorkflowExecution)
            {
                ((ICanEndWorkflowExecution)activity).WillEndWorkflowExecutionChanged += this.ICanEndWorkflowExecution_WillEndWorkflowExecutionChanged;
            }

            if (activity is ICompositeActivityProxyEx)
            {
                foreach (IActivityProxyEx childActivity in ((ICompositeActivityProxyEx)activity).Children)
                {
                    this.SubscribeActivity(childActivity);
                }
            }
        }

        protected virtual void UnsubscribeActivity(IActivityProxyEx activity)
        {
            // Mirrors SubscribeActivity in reverse: children first, then event unhooking and
            // notify-target removal, with Uninitialize as the final step for each activity.
            if (activity is ICompositeActivityProxyEx)
            {
                foreach (IActivityProxyEx childActivity in ((ICompositeActivityProxyEx)activity).Children)
                {
                    this.UnsubscribeActivity(childActivity);
                }
            }

            if (activity is ICanEndWorkflowExecution)
            {
                ((ICanEndWorkflowExecution)activity).WillEndWorkflowExecutionChanged -= this.ICanEndWorkflowExecution_WillEndWorkflowExecutionChanged;
            }

            activity.IsGuaranteedToRunChanged -= this.Activity_IsGuaranteedToRunChanged;
            activity.PropertyChanged -= this.Activity_PropertyChanged;

            if (activity is IWorkflowNotifyTarget)
            {
                this.UnsubscribeFromNotifications((IWorkflowNotifyTarget)activity);
            }

            activity.Uninitialize(this);
        }

        /// <summary>
        /// Checks the parent itself, then walks its children in order, descending into each
        /// composite child before moving on to the next sibling. The first match wins, so with
        /// duplicate display names the earliest one in that order is returned.
        /// </summary>
        protected IActivityProxyEx FindActivity(ICompositeActivityProxyEx parent, string value, FindType findType)
        {
            // check parent
            if (((findType == FindType.DisplayName) && (parent.DisplayName == value)) ||
                ((findType == FindType.SafeName) && (parent.SafeName == value)) ||
                ((findType == FindType.Key) && (parent.Key == value)))
            {
                return parent;
            }

            // check each child
            foreach (IActivityProxyEx child in parent.Children)
            {
                if (((findType == FindType.DisplayName) && (child.DisplayName == value)) ||
                    ((findType == FindType.SafeName) && (child.SafeName == value)) ||
                    ((findType == FindType.Key) && (child.Key == value)))
                {
                    return child;
                }

                if (child is ICompositeActivityProxyEx)
                {
                    IActivityProxyEx found = this.FindActivity((ICompositeActivityProxyEx)child, value, findType);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces each display name in the subtree with the result of UniquifyName, handling the
        /// activity first and then its children in order.
        /// </summary>
        protected void UniquifyNameAndDescendentsNames(IActivityProxyEx activity)
        {
            // activity name
            activity.DisplayName = activity.UniquifyName(activity.DisplayName);

            if (activity is ICompositeActivityProxyEx)
            {
                foreach (IActivityProxyEx child in ((ICompositeActivityProxyEx)activity).Children)
                {
                    this.UniquifyNameAndDescendentsNames(child);
                }
            }
        }

        protected virtual bool ShouldAddPropertyChangeToUndo(IActivityProxyEx activity, string propertyName)
        {
            // An activity implementing IFilterPropertyChangeUndoEvents decides first, and a null
            // answer falls through. SummaryRefreshed is never recorded. A BindingChanged: name is
            // reduced to its property name, so BindingChanged: Timeout is recorded only if the
            // activity has a Timeout property. Any other name is recorded only if the activity
            // contains that property.
            if (activity is IFilterPropertyChangeUndoEvents)
            {
                bool? shouldAdd = ((IFilterPropertyChangeUndoEvents)activity).ShouldAddPropertyChangeToUndo(propertyName);
                if (shouldAdd != null)
                {
                    return shouldAdd.Value;
                }
            }

            if (propertyName == "SummaryRefreshed")
            {
                return false;
            }

            if (propertyName.StartsWith("BindingChanged:"))
            {
                string propertyWithChangedBinding = propertyName.Substring("BindingChanged:".Length).Trim();
                return this.ContainsProperty(activity, propertyWithChangedBinding);
            }

            return ContainsProperty(activity, propertyName);
        }

        /// <summary>
        /// Uses to determine if an IActivityProxyEx contains a property.  Not using IActivityProxyEx because some
        /// activities may implement IActivityProxy and not IActivityProxyEx, which is suppose to be derived from.
        /// if you only override this method and not ShouldAddPropertyChangeToUndo, then all derived classes can get this behavior
        /// that way without having to override ShouldAddPropertyChangeToUndo as well.
        /// </summary>
        protected virtual bool ContainsProperty(IActivityProxyEx proxy, string property)
        {
            // ActivityProxyBase answers directly; any other proxy is checked against the names
            // returned by GetPropertyNames.
            if (proxy is ActivityProxyBase)
            {
                return ((ActivityProxyBase)proxy).ContainsProperty(property);
            }

            return proxy.GetPropertyNames().Contains(property);
        }

        protected virtual string GetPropertyDisplayName(IActivityProxyEx activity, string propertyName)
        {
            // Used for undo descriptions. It strips a BindingChanged: prefix, looks up the public
            // property by reflection on the runtime type, and returns its DisplayNameAttribute
            // text, or the plain property name when there is no such property or attribute.
            if (propertyName.StartsWith("BindingChanged:"))
            {
                //"BindingChanged:<PropertyName>"
                propertyName = propertyName.Substring("BindingChanged:".Length).Trim();
            }

            PropertyInfo property = activity.GetType().GetProperty(propertyName);
            if (property != null)
            {
                DisplayNameAttribute displayNameAttribute = AttributeHelper.GetAttribute<DisplayNameAttribute>(property);
                if (displayNameAttribute != null)
                {
                    return displayNameAttribute.DisplayName;
                }
            }

            return propertyName;
        }

        /// <summary>
        /// Mark all activities that may receive an "unreachable/never executed" validation warning.
        /// </summary>
        protected virtual void PerformReachabilityValidation()
        {
            // Both caches are rebuilt on every pass and shared across all activities, so each
            // activity's reachability and termination are worked out at most once per pass. Only
            // IActivityProxyExInternal activities get their Unreachable flag set, though ancestors
            // of any kind are evaluated.
            Dictionary<IActivityProxyEx, bool> activityReachability = new Dictionary<IActivityProxyEx, bool>();
            Dictionary<IActivityProxyEx, bool> guaranteedToTerminateWorkflow = new Dictionary<IActivityProxyEx, bool>();

            foreach (IActivityProxyEx activity in this.GetAllActivitiesInternal())
            {
                if (activity is IActivityProxyExInternal)
                {
                    bool unreachable = this.IsUnreachable(activity, activityReachability, guaranteedToTerminateWorkflow);
                    ((IActivityProxyExInternal)activity).Unreachable = unreachable;
                }
            }
        }

        private ICompositeActivityProxyEx GetDefaultChild(ICompositeActivityProxyEx parent, int index, WorkflowProcessorOptions options)
        {
            // Without AddNewBranchWhenDefaultChildIsRequired, the first existing composite child
            // that supports children and whose type is DefaultChildType, or derives from it, is
            // reused. With the option, or when no child fits, CreateDefaultChild makes a new one
            // and OnActivityAdded records it, so undo removes the wrapper too. Returns null when
            // creation fails.
            ReadOnlyCollection<IActivityProxyEx> children = parent.Children;

            // Select a child of the parent which already meets criteria.
            if ((options & WorkflowProcessorOptions.AddNewBranchWhenDefaultChildIsRequired) != WorkflowProcessorOptions.AddNewBranchWhenDefaultChildIsRequired && children.Count > 0)
            {
                foreach (IActivityProxyEx child in children)
                {
                    Type childType = child.GetType();

                    if (child is ICompositeActivityProxyEx && ((ICompositeActivityProxyEx)child).SupportsChildren)
                    {
                        if (childType == parent.DefaultChildType || childType.IsSubclassOf(parent.DefaultChildType))
                        {
                            return (ICompositeActivityProxyEx)child;
                        }
                    }
                }
            }

            // Create a child which meets criteria.
            ICompositeActivityProxyEx newChild = this.CreateDefaultChild(parent, index);
            if (newChild != null)
            {
                this.OnActivityAdded(newChild);
            }

            return newChild;
        }

        private void Activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every change from a subscribed activity arrives here. A change that passes
            // ShouldAddPropertyChangeToUndo gets a one-entry transaction holding the old value,
            // described as a rename for DisplayName and as a property change otherwise. Targets
            // are then told, with the property name as reason, before the rename, token, binding
            // and reachability steps.
            IActivityProxyEx activity = (IActivityProxyEx)sender;

            if (this.ShouldAddPropertyChangeToUndo(activity, e.PropertyName))
            {
                string description = string.Empty;
                if (e.PropertyName == "DisplayName")
                {
                    description = string.Format(Obnevio.Workflow.Resources.UndoTransaction_ActivityRenamed, (string)e.OldValue, activity.DisplayName);
                }
                else
                {
                    string propertyDisplayName = this.GetPropertyDisplayName(activity, e.PropertyName);
                    description = string.Format(Obnevio.Workflow.Resources.UndoTransaction_PropertyChanged, propertyDisplayName, activity.DisplayName);
                }

                this.UndoManager.BeginTransaction();
                this.UndoManager.Add<UndoDataForPropertyChanged>(UndoOperation.PropertyChanged, new UndoDataForPropertyChanged(activity, e.PropertyName, e.OldValue));
                this.UndoManager.EndTransaction(description);
            }

            this.UpdateActivity(activity, e.PropertyName);

            if (e.PropertyName == "Description")
            {
                ActivityDescription oldValue = (ActivityDescription)e.OldValue;
                ActivityDescription newValue = (ActivityDescription)e.NewValue;

                // The extra reasons are sent only when both the old and new descriptions exist and
                // their ShowDescription or ShowSummary flag differs. A description that changes to
                // or from null sends only the Description reason.
                if (oldValue != null && newValue != null && oldValue.ShowDescription != newValue.ShowDescription)
                {
                    this.UpdateActivity(activity, "ShowDescriptionChanged");
                }

                if (oldValue != null && newValue != null && oldValue.ShowSummary != newValue.ShowSummary)
                {
                    this.UpdateActivity(activity, "ShowSummaryChanged");
                }
            }

            this.OnActivityPropertyChanged(activity, e.PropertyName, e.OldValue, e.NewValue);

            // A rename is treated like an addition for binding validation. Enabled changes also
            // revalidate reachability. Other properties revalidate bindings only when they are
            // among the activity's dependent properties.
            if (e.PropertyName == "DisplayName")
            {
                this.UpdateBindingsDueToActivityAdded(activity);
            }
            else if (e.PropertyName == "Enabled")
            {
                this.UpdateBindingsDueToActivityEnabledChanged(activity);
                this.ValidateReachability();
            }
            else if ((activity is ActivityBindingUtil.IManageBindingSources) && ((ActivityBindingUtil.IManageBindingSources)activity).GetDependentProperties().Contains(e.PropertyName))
            {
                this.UpdateBindingsDueToActivityBindingsChanged(activity);
            }
        }

        private void Activity_IsGuaranteedToRunChanged(object sender, EventArgs e)
        {
            // Changing whether an activity is guaranteed to run can change which of its later
            // siblings are reachable, so the whole tree is re-marked.
            this.ValidateReachability();
        }

        private void ICanEndWorkflowExecution_WillEndWorkflowExecutionChanged(object sender, EventArgs e)
        {
            // Whether a sibling ends execution feeds IsGuaranteedToTerminateWorkflow, and through
            // it the reachability of later siblings in a sequence.
            this.ValidateReachability();
        }

        private void UndoManager_ContentsChanged(object sender, EventArgs e)
        {
            // Raises Modified only when the derived value differs from the last one announced.
            // After the first undoable edit, the stored false meets a true value and the event
            // reports false to true; further edits leave it true and raise nothing.
            if (this.wasModifiedLastTimeContentsChanged != this.Modified)
            {
                this.OnPropertyChanged("Modified", !this.Modified, this.Modified);
            }
            this.wasModifiedLastTimeContentsChanged = this.Modified;
        }

        private void UndoManager_StateWasReset(object sender, EventArgs e)
        {
            // Uses the same comparison as the ContentsChanged handler, so a reset that changes the
            // derived value is announced once and a reset that does not is silent.
            if (this.wasModifiedLastTimeContentsChanged != this.Modified)
            {
                this.OnPropertyChanged("Modified", !this.Modified, this.Modified);
            }
            this.wasModifiedLastTimeContentsChanged = this.Modified;
        }

        private void UpdateBindingsDueToActivityAdded(IActivityProxyEx activityAdded)
        {
            // Revalidates bindings across the whole tree for the addition. A second pass with
            // SchedulableChanged runs when the activity sets the starting entry of a schedulable
            // root. The removed, moved and enabled variants below follow the same two-pass
            // pattern.
            ActivityBindingUtil.RefreshValidationOfBindings(this.GetAllActivitiesInternal(), activityAdded, WorkflowChange.Added);
            if (this.ActivitySetsStartingEntry(activityAdded))
            {
                ActivityBindingUtil.RefreshValidationOfBindings(this.GetAllActivitiesInternal(), activityAdded, WorkflowChange.SchedulableChanged);
            }
        }

        private void UpdateBindingsDueToActivityRemoved(IActivityProxyEx activityRemoved)
        {
            ActivityBindingUtil.RefreshValidationOfBindings(this.GetAllActivitiesInternal(), activityRemoved, WorkflowChange.Removed);
            if (this.ActivitySetsStartingEntry(activityRemoved))
            {
                ActivityBindingUtil.RefreshValidationOfBindings(this.GetAllActivitiesInternal(), activityRemoved, WorkflowChange.SchedulableChanged);
            }
        }

        private void UpdateBindingsDueToActivityMoved(IActivityProxyEx activityMoved)
        {
            ActivityBindingUtil.RefreshValidationOfBindings(this.GetAllActivitiesInternal(), activityMoved, WorkflowChange.Moved);
            if (this.ActivitySetsStartingEntry(activityMoved))
            {
                ActivityBindingUtil.RefreshValidationOfBindings(this.GetAllActivitiesInternal(), activityMoved, WorkflowChange.SchedulableChanged);
            }
        }

        private void UpdateBindingsDueToActivityEnabledChanged(IActivityProxyEx activityEnabledOrDisabled)
        {
            ActivityBindingUtil.RefreshValidationOfBindings(this.GetAllActivitiesInternal(), activityEnabledOrDisabled, WorkflowChange.EnabledChanged);
            if (this.ActivitySetsStartingEntry(activityEnabledOrDisabled))
            {
                ActivityBindingUtil.RefreshValidationOfBindings(this.GetAllActivitiesInternal(), activityEnabledOrDisabled, WorkflowChange.SchedulableChanged);
            }
        }

        private void UpdateBindingsDueToActivityBindingsChanged(IActivityProxyEx activityWithDynamicBindings)
        {
            // Used when one of the activity's dependent properties changes the bindings it offers.
            // Only the AvailableBindingsChanged pass runs; no SchedulableChanged pass follows.
            ActivityBindingUtil.RefreshValidationOfBindings(this.GetAllActivitiesInternal(), activityWithDynamicBindings, WorkflowChange.AvailableBindingsChanged);
        }

        private bool ActivitySetsStartingEntry(IActivityProxyEx activity)
        {
            // True only when the root implements ISchedulable, is currently schedulable, and the
            // activity's FlowModificationAttribute includes SetsStartingEntry. An activity without
            // the attribute gives false.
            ICompositeActivityProxyEx rootActivity = this.RootActivity;
            if ((rootActivity is ISchedulable) && ((ISchedulable)rootActivity).IsSchedulable)
            {
                FlowModificationAttribute attribute = AttributeHelper.GetAttribute<FlowModificationAttribute>(activity);
                if ((attribute != null) && ((attribute.Style & FlowModificationStyle.SetsStartingEntry) == FlowModificationStyle.SetsStartingEntry))
                {
                    return true;
                }
            }

            return false;
        }

        private void RevalidateDisplayNames(IActivityProxyEx activityThatChanged)
        {
            // Refreshes DisplayName errors on other activities that may be affected. Invalid
            // activities are refreshed only when one of their errors is on DisplayName, and valid
            // ones only when their name equals the changed activity's current name. The changed
            // activity itself is skipped.
            foreach (IActivityProxyEx activity in this.GetAllActivitiesInternal())
            {
                bool needsRevalidation = false;
                if (activity != activityThatChanged && !activity.IsValid)
                {
                    foreach (ValidationError error in activity.ValidationErrors)
                    {
                        if (error.PropertyName == "DisplayName")
                        {
                            needsRevalidation = true;
                            break;
                        }
                    }
                }
                else if (activity != activityThatChanged && activity.DisplayName == activityThatChanged.DisplayName)
                {
                    needsRevalidation = true;
                }

                if (needsRevalidation)
                {
                    activity.RefreshPropertyValidationErrors("DisplayName");
                }
            }
        }

        private void ValidateActivityAndDescendents(IActivityProxyEx activity)
        {
            // Validate provided activity and all its descendents
            List<IActivityProxyEx> validateActivities = new List<IActivityProxyEx>();
            // Gathers the activity and all its descendants with an explicit stack instead of
            // recursion, then refreshes every property's errors and the other errors on each.
            // Descendants are listed per parent in the order the stack pops them.
            validateActivities.Add(activity);

            if (activity is ICompositeActivityProxyEx)
            {
                Stack<ICompositeActivityProxyEx> parentsInDfsSearch = new Stack<ICompositeActivityProxyEx>();
                parentsInDfsSearch.Push((ICompositeActivityProxyEx)activity);

                while (parentsInDfsSearch.Count > 0)
                {
                    ICompositeActivityProxyEx parent = parentsInDfsSearch.Pop();

                    foreach (IActivityProxyEx childActivity in parent.Children)
                    {
                        validateActivities.Add(childActivity);
                        if (childActivity is ICompositeActivityProxyEx)
                        {
                            parentsInDfsSearch.Push((ICompositeActivityProxyEx)childActivity);
                        }
                    }
                }
            }

            foreach (IActivityProxyEx validatee in validateActivities)
            {
                // refresh property validation errors
                foreach (string propertyName in validatee.GetPropertyNames())
                {
                    validatee.RefreshPropertyValidationErrors(propertyName);
                }

                // refresh other validation errors
                validatee.RefreshOtherValidationErrors();
            }
        }

        private void ValidateReachability()
        {
            // Every reachability request comes through here. While a batch is suspended, this only
            // marks the pass as pending; otherwise it clears the mark and runs the pass at once.
            if (this.suspendReachabilityValidation > 0)
            {
                this.reachabilityValidationIsDirty = true;
                return;
            }

            this.reachabilityValidationIsDirty = false;
            this.PerformReachabilityValidation();
        }

        private bool IsUnreachable(IActivityProxyEx activity, IDictionary<IActivityProxyEx, bool> cacheOfActivityReachability, IDictionary<IActivityProxyEx, bool> cacheOfGuaranteedToTerminateWorkflow)
        {
            // An activity is unreachable when its parent is; when the parent runs its children in
            // sequence and an earlier enabled sibling is guaranteed to end the workflow; or when
            // the parent picks one child conditionally and an earlier enabled sibling is
            // guaranteed to run. The root has no parent and is reachable. Results are memoized,
            // and each parent is resolved first by recursion.
            if (!cacheOfActivityReachability.ContainsKey(activity))
            {
                bool unreachable = false;

                if (activity.Parent != null)
                {
                    if (this.IsUnreachable(activity.Parent, cacheOfActivityReachability, cacheOfGuaranteedToTerminateWorkflow))
                    {
                        unreachable = true;
                    }
                    else
                    {
                        // For a sequence Log, Terminate, Notify in which Terminate is enabled,
                        // guaranteed to run and reports WillEndWorkflowExecution, Notify is
                        // unreachable while Log and Terminate stay reachable.
                        if (activity.Parent.ExecutionStyle == ChildrenExecutionStyle.Sequential)
                        {
                            ReadOnlyCollection<IActivityProxyEx> siblings = activity.Parent.Children;
                            int myIndex = siblings.IndexOf(activity);
                            for (int i = 0; i < myIndex; i++)
                            {
                                if (siblings[i].Enabled && !siblings[i].IsAncestorDisabled && this.IsGuaranteedToTerminateWorkflow(siblings[i], cacheOfGuaranteedToTerminateWorkflow))
                                {
                                    unreachable = true;
                                    break;
                                }
                            }
                        }
                        else if (activity.Parent.ExecutionStyle == ChildrenExecutionStyle.Conditional)
                        {
                            // For a conditional parent with branches Always and Else, if Always is
                            // enabled and guaranteed to run, Else is unreachable.
                            ReadOnlyCollection<IActivityProxyEx> siblings = activity.Parent.Children;
                            int myIndex = siblings.IndexOf(activity);
                            for (int i = 0; i < myIndex; i++)
                            {
                                if (siblings[i].Enabled && !siblings[i].IsAncestorDisabled && siblings[i].IsGuaranteedToRun)
                                {
                                    unreachable = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                cacheOfActivityReachability[activity] = unreachable;
            }

            return cacheOfActivityReachability[activity];
        }

        private bool IsGuaranteedToTerminateWorkflow(IActivityProxyEx target, IDictionary<IActivityProxyEx, bool> cacheOfGuaranteedToTerminateWorkflow)
        {
            // An activity that is not guaranteed to run never counts. One that runs and reports
            // WillEndWorkflowExecution counts. A composite counts if some child both terminates
            // and is guaranteed to run, or if every child terminates and AtLeastOneChildWillRun
            // holds. A childless activity without the end flag does not count.
            if (!cacheOfGuaranteedToTerminateWorkflow.ContainsKey(target))
            {
                if (target.IsGuaranteedToRun)
                {
                    // when an activity is runnable, check if it will safely terminate the workflow
                    if (target is ICanEndWorkflowExecution && ((ICanEndWorkflowExecution)target).WillEndWorkflowExecution)
                    {
                        cacheOfGuaranteedToTerminateWorkflow[target] = true;
                    }
                    else
                    {
                        bool shouldCheckChildren = false;
                        bool guaranteedToTerminate = false;
                        if (target is ICompositeActivityProxyEx && ((ICompositeActivityProxyEx)target).Children.Count > 0)
                        {
                            shouldCheckChildren = true;

                            bool childResult;
                            foreach (IActivityProxyEx child in ((ICompositeActivityProxyEx)target).Children)
                            {
                                // A child that is not guaranteed to run is cached as false by the
                                // check above, so a child contributes only when it both runs and
                                // terminates. Every child is evaluated and cached, even after the
                                // result is settled.
                                childResult = this.IsGuaranteedToTerminateWorkflow(child, cacheOfGuaranteedToTerminateWorkflow);
                                guaranteedToTerminate = guaranteedToTerminate || (childResult && child.IsGuaranteedToRun);
                                shouldCheckChildren = shouldCheckChildren && childResult;
                            }

                            shouldCheckChildren = shouldCheckChildren && ((ICompositeActivityProxyEx)target).AtLeastOneChildWillRun;
                        }

                        cacheOfGuaranteedToTerminateWorkflow[target] = guaranteedToTerminate || shouldCheckChildren;
                    }
                }
                else
                {
                    cacheOfGuaranteedToTerminateWorkflow[target] = false;
                }
            }

            return cacheOfGuaranteedToTerminateWorkflow[target];
        }

        private void SuspendReachabilityValidation()
        {
            // Suspend and resume calls must be paired. Each batch method that suspends resumes on
            // each of its return paths, including the early returns when a wrapper cannot be made,
            // so the count returns to zero and any pending pass runs once.
            this.suspendReachabilityValidation++;
        }

        private void ResumeReachabilityValidation()
        {
            this.suspendReachabilityValidation--;
            if (this.suspendReachabilityValidation == 0 && this.reachabilityValidationIsDirty)
            {
                this.ValidateReachability();
            }
        }

        private List<IActivityProxyEx> GetAllActivitiesInternal()
        {
            // Collects every activity with a stack. A composite is added when it is popped, while
            // leaves are added as soon as their parent's children are listed. For root R with
            // children L1, C, L2 and C holding L3, the order is R, L1, L2, C, L3. With no root,
            // the list is empty.
            List<IActivityProxyEx> activities = new List<IActivityProxyEx>();

            Stack<ICompositeActivityProxyEx> parents = new Stack<ICompositeActivityProxyEx>();
            ICompositeActivityProxyEx root = this.RootActivity;

            if (root != null)
            {
                parents.Push(root);

                while (parents.Count > 0)
                {
                    ICompositeActivityProxyEx parent = parents.Pop();
                    activities.Add(parent);

                    foreach (IActivityProxyEx activity in parent.Children)
                    {
                        if (activity is ICompositeActivityProxyEx)
                        {
                            parents.Push((ICompositeActivityProxyEx)activity);
                        }
                        else
                        {
                            activities.Add(activity);
                        }
                    }
                }
            }

            return activities;
        }

        /// <summary>
        /// Selects which name FindActivity compares: the display name, the safe name or the key.
        /// </summary>
        protected enum FindType
        {
            DisplayName,
            SafeName,
            Key
        }
    }
}
