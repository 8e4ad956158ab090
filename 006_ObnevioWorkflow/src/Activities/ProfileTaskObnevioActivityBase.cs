/*
 * Runs an Obnevio task through the task service taken from the execution context, using a
 * connection profile and entry data held in dependency properties. ProfileTaskObnevioActivityBase
 * implements TaskActivityBase.ExecuteTask. A subclass supplies the task options. The service then
 * either reports the task as pending, so the token is stored and the result arrives later on the
 * workflow queue, or returns results at once, which are processed straight away.
 * SingleEntryTaskObnevioActivityBase adds a lookup of the entry the task works on, falling back to
 * the root activity's entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Workflow.Activities;
using System.Workflow.Runtime;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel.Compiler;

using Obnevio;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.Activities
{
    #region ProfileTaskObnevioActivityBase

    /// <summary>
    /// Implements an EventDrivenActivity that completes a task against a task service
    /// </summary>
    public abstract class ProfileTaskObnevioActivityBase : TaskActivityBase, IConnectionProfileId
    {
        #region Constants

        /// <summary>
        /// Names used to register the dependency properties below.
        /// </summary>
        public const string ProfileIdPropertyName = "ProfileId";
        public const string OptionsPropertyName = "Options";
        public const string RuntimeDataPropertyName = "RuntimeData";
        public const string PerformanceOptionsPropertyName = "PerformanceOptions";

        #endregion

        #region Dependency Properties

        /// <summary>
        /// ProfileId, Options and PerformanceOptions are registered as metadata properties.
        /// RuntimeData is an ordinary instance property that OnClosed removes again.
        /// </summary>
        public static DependencyProperty ProfileIdProperty = DependencyProperty.Register(ProfileIdPropertyName, typeof(Guid), typeof(ProfileTaskObnevioActivityBase), new PropertyMetadata(DependencyPropertyOptions.Metadata));
        public static DependencyProperty OptionsProperty = DependencyProperty.Register(OptionsPropertyName, typeof(object), typeof(ProfileTaskObnevioActivityBase), new PropertyMetadata(DependencyPropertyOptions.Metadata));
        public static DependencyProperty PerformanceOptionsProperty = DependencyProperty.Register(PerformanceOptionsPropertyName, typeof(object), typeof(ProfileTaskObnevioActivityBase), new PropertyMetadata(DependencyPropertyOptions.Metadata));
        public static DependencyProperty RuntimeDataProperty = DependencyProperty.Register(RuntimeDataPropertyName, typeof(object), typeof(ProfileTaskObnevioActivityBase));

        #endregion

        #region Methods

        /// <summary>
        /// Not part of the public API, do not use.
        /// </summary>
        /// <param name="activity"></param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static IObnevioTaskOptions InvokeTaskOptions(ProfileTaskObnevioActivityBase activity)
        {
            // Builds an ActivityExecutionContext around the activity through the type's non-public
            // instance constructor, because GetTaskOptions needs a context and callers of this
            // helper have none to pass.
            return activity.GetTaskOptions((ActivityExecutionContext) Activator.CreateInstance
                (
                     typeof (ActivityExecutionContext),
                     System.Reflection.BindingFlags.NonPublic
                     | System.Reflection.BindingFlags.Instance, null, new object[] { activity }, null
                )
            );
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool InvokeProcessResults(ProfileTaskObnevioActivityBase activity, List<object> results, List<Exception> errors)
        {
            // Wraps the given result objects in a fresh TaskResults and passes them to
            // ProcessResults with a null context, so an override must accept a null context here.
            // The method always returns true.
            TaskResults taskResults = new TaskResults();
            taskResults.ResultObjects.AddRange(results);
            activity.ProcessResults(null, taskResults);
            return true;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool InvokeProcessResults(ProfileTaskObnevioActivityBase activity, ActivityExecutionContext context, List<object> results, List<Exception> errors)
        {
            TaskResults taskResults = new TaskResults();
            taskResults.ResultObjects.AddRange(results);
            activity.ProcessResults(context, taskResults);
            return true;
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// Each subclass supplies this. Returning null makes OnExecuteTask close the activity
        /// without calling the task service.
        /// </summary>
        protected abstract IObnevioTaskOptions GetTaskOptions(ActivityExecutionContext context);

        /// <summary>
        /// Sealed so that subclasses customize execution through OnExecuteTask.
        /// TaskActivityBase.Execute calls this after its own pre-check and queue subscription.
        /// </summary>
        protected sealed override ActivityExecutionStatus ExecuteTask(ActivityExecutionContext executionContext)
        {
            return OnExecuteTask(executionContext);
        }

        protected virtual ActivityExecutionStatus OnExecuteTask(ActivityExecutionContext executionContext)
        {
            ActivityExecutionStatus result = ActivityExecutionStatus.Executing;
            IObnevioTaskService taskService = ActivityUtils.GetTaskService<IObnevioTaskService>(executionContext);
            IObnevioTaskOptions options = this.GetTaskOptions(executionContext);
            // The service, the options and the options-based pre-check must all be present and
            // pass. If any is missing or fails, the activity closes at once and no task is
            // started.
            if (options != null && taskService != null && OnBeforeExecuteTask(options))
            {
                var executeOptions = CreateExecuteOptions(executionContext);

                ExecuteTaskResult executeResult = taskService.ExecuteTask(executeOptions, options);
                // Pending means the result will arrive later on the workflow queue. The saved
                // token is what CancelTask uses to cancel the task.
                if (executeResult.Status == ExecuteTaskStatus.PendingExecute)
                {
                    TaskToken = executeResult.TaskToken;
                    result = ActivityExecutionStatus.Executing;
                }
                else
                {
                    // Any other status carries its results inline. They are processed now, and the
                    // Closed or Executing status that results is returned directly.
                    return ProcessTaskDirectlyExecutedEvent(executionContext, executeResult.DirectExecuteResults);
                }
            }
            else
            {
                result = ActivityExecutionStatus.Closed;
            }

            return result;
        }

        /// <summary>
        /// This hook is separate from TaskActivityBase's context-based OnBeforeExecuteTask and runs
        /// later, after the options are built.
        /// </summary>
        protected virtual bool OnBeforeExecuteTask(IObnevioTaskOptions options) { return true; }

        protected virtual ObnevioTaskProfile GetProfile(ActivityExecutionContext context)
        {
            return GetProfile(context, ProfileId);
        }

        protected virtual ObnevioTaskProfile GetProfile(ActivityExecutionContext context, Guid profileId)
        {
            // Pairs the given id with the connection profile looked up through the context.
            ObnevioTaskProfile profile = new ObnevioTaskProfile();
            profile.ProfileId = profileId;
            profile.Profile = ActivityUtils.GetConnectionProfile(context, profileId);

            return profile;
        }


        #endregion

        #region Public Members

        /// <summary>
        /// Returning false leaves NeverExecuteDirectly false in CreateExecuteOptions, so the
        /// service may run the task directly. It also makes TaskActivityBase.Cancel skip
        /// CancelTask.
        /// </summary>
        protected override bool IsLongRunning { get { return false; } }
        #endregion

        protected virtual void TrackEntry(EntryInformation82 entry)
        {
            // Tracking data is recorded only at run time, not in the designer.
            if (!DesignMode)
                TrackData(TrackSpecialItem.EntryTrackingId, entry);
        }

        protected override ITaskServiceBase GetTaskService(ActivityExecutionContext context)
        {
            // TaskActivityBase.CancelTask uses this service to cancel a pending task.
            return ActivityUtils.GetService<IObnevioTaskService>(context);
        }
        #region Activity Overrides

        protected override void OnClosed(IServiceProvider provider)
        {
            // Runtime data is removed first, then the base class removes TaskRuntimeData.
            RemoveProperty(ProfileTaskObnevioActivityBase.RuntimeDataProperty);
            base.OnClosed(provider);
        }

        #endregion

        #region IConnectionProfileId Members

        /// <summary>
        /// Implements IConnectionProfileId. GetProfile(context) reads this value to resolve the
        /// connection profile.
        /// </summary>
        public virtual Guid ProfileId
        {
            get { return (Guid)GetValue(ProfileIdProperty); }
            set { SetValue(ProfileIdProperty, value); }
        }

        #endregion

        /// <summary>
        /// Untyped accessors over the Options and PerformanceOptions properties; nothing here
        /// interprets their values.
        /// </summary>
        public object OptionsBase
        {
            set { SetValue(ProfileTaskObnevioActivityBase.OptionsProperty, value); }
            get { return GetValue(ProfileTaskObnevioActivityBase.OptionsProperty); }
        }

        public object PerformanceOptionsBase
        {
            set { SetValue(ProfileTaskObnevioActivityBase.PerformanceOptionsProperty, value); }
            get { return GetValue(ProfileTaskObnevioActivityBase.PerformanceOptionsProperty); }
        }

        protected object RuntimeDataBase
        {
            set { SetValue(ProfileTaskObnevioActivityBase.RuntimeDataProperty, value); }
            get { return GetValue(ProfileTaskObnevioActivityBase.RuntimeDataProperty); }
        }

    }

    #endregion

    #region SingleEntryTaskObnevioActivityBase

    /// Implements an EventDrivenActivity that completes a single task against a single entry
    public abstract class SingleEntryTaskObnevioActivityBase : ProfileTaskObnevioActivityBase
    {
        #region Public Members

        /// <summary>
        /// Reads the entry from this activity's own property. GetEntryInformation falls back to the
        /// root activity when this is null.
        /// </summary>
        public virtual EntryInformation82 EntryInformation { get { return (EntryInformation82)GetValue(EntryInformation82.EntryInformationProperty); } }

        #endregion

        #region Protected Methods

        protected virtual ObnevioTaskEntry ConvertEntryInformationToTaskEntry(EntryInformation82 information)
        {
            return ActivityUtils.ConvertEntryInformationToTaskEntry(information);
        }

        protected virtual EntryInformation82 ConvertTaskEntryToEntryInformation(ObnevioTaskEntry entry)
        {
            return ActivityUtils.ConvertTaskEntryToEntryInformation(entry);
        }

        /// <summary>
        /// Requires an entry by default, so a missing entry, or one whose id is not positive,
        /// throws instead of returning null.
        /// </summary>
        protected virtual EntryInformation82 GetEntryInformation(ActivityExecutionContext context)
        {
            return GetEntryInformation(context, true);
        }

        protected virtual EntryInformation82 GetEntryInformation(ActivityExecutionContext context, bool mustBeSpecified)
        {
            EntryInformation82 information = EntryInformation;
            if (information == null)
            {
                // If the property is bound but resolved to null, an exception is thrown whatever
                // mustBeSpecified says, and there is no fallback to the root.
                if (this.IsBindingSet(EntryInformation82.EntryInformationProperty))
                    throw WER.NewInvalidOperationException(472);
                // With no binding, the entry set on the root activity is used. If no root activity
                // is found, null is returned even when mustBeSpecified is true.
                Activity rootActivity = ActivityUtils.GetRootActivity(context.Activity);
                if (rootActivity != null)
                {
                    information = (EntryInformation82)rootActivity.GetValue(EntryInformation82.EntryInformationProperty);
                    if (information == null)
                    {
                        if (mustBeSpecified)
                            throw WER.NewInvalidOperationException(263);
                    }
                }
            }

            // An entry whose Id is zero or negative counts as unspecified. It throws when an entry
            // is required and returns null otherwise.
            if (information != null && information.Id <= 0)
            {
                if (mustBeSpecified)
                    throw WER.NewInvalidOperationException(576);
                return null;
            }

            return information;
        }

        #endregion
    }

    #endregion
}
