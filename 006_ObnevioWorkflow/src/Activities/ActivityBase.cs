using Obnevio.Workflow.ComponentModel;
using System;
using System.Reflection;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;

namespace Obnevio.Workflow.Activities
{
    /// <summary>
    /// Base class for steps; the Track methods skip reporting in the designer, where no tracking
    /// runtime exists.
    /// </summary>
    public class ActivityBase : Activity
    {
        protected void TrackInformation(object information)
        {
            if (!DesignMode)
            {
                // track information does not use the standard TrackData with a format string because we don't want literal { } chars in the string to be replaced
                TrackData(TrackSpecialItem.InformationTrackingId, information);
            }
        }

        protected void TrackWarning(object warning)
        {
            if (!DesignMode)
            {
                // track warning does not use the standard TrackData with a format string because we don't want literal { } chars in the string to be replaced
                TrackData(TrackSpecialItem.WarningTrackingId, warning);
            }
        }

        protected void TrackError(object error)
        {
            if (!DesignMode)
            {
                // track error does not use the standard TrackData with a format string because we don't want literal { } chars in the string to be replaced
                TrackData(TrackSpecialItem.ErrorTrackingId, error);
            }
        }

        /// <summary>
        /// Activities that do not derive from ActivityBase are silently ignored, so callers can
        /// pass any Activity without checking its type.
        /// </summary>
        public static void NotifyOfError(Activity activity, object error)
        {
            // NotifyOfError allows the caller to assume that the "activity" parameter is a Obnevio activity.
            if (activity is ActivityBase)
            {
                ((ActivityBase)activity).TrackError(error);
            }
        }

        public static ActivityExecutionStatus TestExecute(ActivityBase activity)
        {
            // ActivityExecutionContext has no public constructor, so reflection builds one around
            // the activity to run Execute outside a workflow runtime.
            ActivityExecutionContext context = (ActivityExecutionContext)Activator.CreateInstance(typeof(ActivityExecutionContext), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { activity }, null);
            return activity.Execute(context);
        }

        public static void WriteStandardDiagnosticData(Exception error, Activity activity, ActivityExecutionContext context)
        {
            // Diagnostic enrichment must never replace the error being reported, so any failure
            // here is traced and swallowed.
            try
            {
                // A null error has nothing to write into, so it returns before touching
                // WorkflowEnvironment.
                if (error == null) { return; }

                // A null activity falls back to the context's activity, so callers may pass only
                // the context.
                if (activity == null && context != null) { activity = context.Activity; }
                error.Data["InstanceId"] = WorkflowEnvironment.WorkflowInstanceId.ToString();

                if (activity != null)
                {
                    error.Data["ActivityName"] = activity.QualifiedName;

                    Activity rootWorkflow = ActivityUtils.GetRootActivity(activity);
                    error.Data["Workflow"] = rootWorkflow.Name;
                }

                if (context != null) { error.Data["ContextGuid"] = context.ContextGuid.ToString(); }
            }
            catch (Exception ex)
            {
                WfLog.Trace(ex);
            }
        }

        protected virtual void WriteDiagnosticDataToException(object error, ActivityExecutionContext context)
        {
            if (error is Exception)
            {
                WriteDiagnosticDataToException((Exception)error, context);
            }
        }

        /// <summary>
        /// The diagnostic data is attributed to the context's activity, not necessarily to this
        /// instance.
        /// </summary>
        protected virtual void WriteDiagnosticDataToException(Exception error, ActivityExecutionContext context)
        {
            WriteStandardDiagnosticData(error, context.Activity, context);
        }

        #region // base overrides

        /// <summary>
        /// Performs activity specific cancelation logic.
        /// </summary>
        /// <param name="executionContext">The activity execution context.</param>
        /// <returns>The new activity execution status</returns>
        protected override ActivityExecutionStatus Cancel(ActivityExecutionContext executionContext)
        {
            return base.Cancel(executionContext);
        }

        #endregion
    }
}
