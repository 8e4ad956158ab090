/*
 * Builds per-workflow debugging flags from the workflow's start parameters and attaches them to
 * the root activity through an attached dependency property. ProcessWorkflowParameters reads three
 * keys, each taken as a bool or as a string that parses to one. It stores a new
 * WorkflowDebuggingInformation only when at least one flag came out true. The
 * missing-documentation warning 1591 is silenced for the whole file.
 */
#pragma warning disable 1591

namespace Obnevio.Workflow.ComponentModel {
    using System;
    using System.Workflow.Activities;
    using System.Workflow.ComponentModel;
    using Obnevio.Workflow.Activities;

    [Serializable]
    public class WorkflowDebuggingInformation {
        public const string WorkflowDebuggingPropertyName = "WorkflowDebugging";
        /// <summary>
        /// Registered as attached, so it can be set on an activity of any type;
        /// ProcessWorkflowParameters sets it on the root activity passed in.
        /// </summary>
        public static DependencyProperty WorkflowDebuggingProperty = DependencyProperty.RegisterAttached(WorkflowDebuggingPropertyName, typeof(WorkflowDebuggingInformation), typeof(WorkflowDebuggingInformation));

        private bool enabled;
        public bool Enabled {
            get { return enabled; }
            set { enabled = value; }
        }

        private bool regressionChecksActive;
        internal bool RegressionChecksActive {
            get { return regressionChecksActive; }
            set { regressionChecksActive = value; }
        }


        private bool showSystemParameters;
        public bool ShowSystemParameters {
            get { return showSystemParameters; }
            set { showSystemParameters = value; }
        }

        internal static void ProcessWorkflowParameters(ActivityExecutionContext context, Activity rootActivity, WorkflowParameters parameters) {
            WorkflowDebuggingInformation debugging = new WorkflowDebuggingInformation();
            object parameterDebug;
            bool changed = false;
            // A string value is parsed first, so "true" or "TRUE" counts the same as the bool
            // true. Any other type, or a string that does not parse, leaves the flag false.
            if (parameters.Parameters.TryGetValue("$DebuggingEnabled", out parameterDebug)) {
                bool result;
                if (parameterDebug is string && bool.TryParse((string)parameterDebug, out result)) {
                    parameterDebug = result;
                }

                if (parameterDebug is bool && (bool)parameterDebug) {
                    debugging.Enabled = true;
                    changed = true;
                }
            }

            if (parameters.Parameters.TryGetValue("$RegressionChecks", out parameterDebug)) {
                bool result;
                if (parameterDebug is string && bool.TryParse((string)parameterDebug, out result)) {
                    parameterDebug = result;
                }

                if (parameterDebug is bool && (bool)parameterDebug) {
                    debugging.RegressionChecksActive = true;
                    changed = true;
                }
            }

            if (parameters.Parameters.TryGetValue("$ShowSysParameters", out parameterDebug)) {
                // Unlike the other two keys, this one may arrive as a string array. Only an array
                // of exactly one element is unwrapped: {"true"} becomes "true" and then true.
                // Empty or longer arrays leave the flag false.
                if (parameterDebug is string[] && ((string[])parameterDebug).Length == 1) {
                    parameterDebug = ((string[])parameterDebug)[0];
                }

                bool result;
                if (parameterDebug is string && bool.TryParse((string)parameterDebug, out result)) {
                    parameterDebug = result;
                }

                if (parameterDebug is bool && (bool)parameterDebug) {
                    debugging.ShowSystemParameters = true;
                    changed = true;
                }
            }

            // The property is written only when a flag turned on. With no flag true, the root
            // activity keeps whatever value it already had, and the fresh instance is discarded.
            if (changed) {
                rootActivity.SetValue(WorkflowDebuggingProperty, debugging);
            }
        }

    }
}
#pragma warning restore 1591
