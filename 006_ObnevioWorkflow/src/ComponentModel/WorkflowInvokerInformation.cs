/*
 * Carries details about the workflow that started the current one (invoking instance ID, workflow
 * and activity names, management address and nesting depth) and attaches them to a root activity
 * as an attached dependency property. ProcessWorkflowParameters builds this record from the start
 * parameters, but only when the invoke ID key is present. GetParameterAsString converts each raw
 * value to a string and, when given a context, tracks a message for a value that is missing or
 * blank.
 */
using System;
using System.Workflow.ComponentModel;
using System.Globalization;
using Obnevio.Workflow.Activities;

namespace Obnevio.Workflow.ComponentModel
{
    [Serializable]
    public class WorkflowInvokerInformation
    {
        public const string InvokerInformationPropertyName = "InvokerInformation";
        public static DependencyProperty InvokerInformationProperty;

        /// <summary>
        /// Registers the attached property before any member of the class is used, so
        /// ProcessWorkflowParameters can pass it to SetValue.
        /// </summary>
        static WorkflowInvokerInformation()
        {
            WorkflowInvokerInformation.InvokerInformationProperty = System.Workflow.ComponentModel.DependencyProperty.RegisterAttached(InvokerInformationPropertyName, typeof(WorkflowInvokerInformation), typeof(WorkflowInvokerInformation));
        }

        public int InvokeStackDepth
        {
            // Clamps any stored depth below 1, including the field default of 0, to 1 and writes
            // it back, so a new instance reports depth 1.
            get
            {
                if (invokeStackDepth < 1)
                {
                    invokeStackDepth = 1;
                }

                return invokeStackDepth;
            }
            set
            {
                invokeStackDepth = value;
            }
        }

        public string ManagementAddress
        {
            get
            {
                return managementAddress;
            }
            set
            {
                managementAddress = value;
            }
        }

        public Guid InvokingInstanceId
        {
            get
            {
                return invokingInstanceId;
            }
            set
            {
                invokingInstanceId = value;
            }
        }

        public string ActivityName
        {
            get
            {
                return invokingActivityName;
            }
            set
            {
                invokingActivityName = value;
            }
        }

        public string InvokingWorkflowName
        {
            get
            {
                return invokingWorkflowName;
            }
            set
            {
                invokingWorkflowName = value;
            }
        }
        
        internal static void ProcessWorkflowParameters(ActivityExecutionContext context, Activity rootActivity, WorkflowParameters parameters)
        {
            WorkflowInvokerInformation info = new WorkflowInvokerInformation();
            object id;
            // Nothing is attached unless the parameters contain the invoke ID key; the stored
            // value is read again below as a string.
            if (parameters.Parameters.TryGetValue("InvokeWorkflowID", out id))
            {
                string operationID = GetParameterAsString("InvokeWorkflowID", parameters, context);
                // Parses straight into the field. On failure TryParse leaves Guid.Empty there, and
                // the problem is only tracked, so processing continues.
                if (!Guid.TryParse(operationID, out info.invokingInstanceId))
                {
                    context.TrackData("{21}", string.Format("Invalid guid {0} for property: {1} is required and missing", operationID, "InvokeWorkflowID"));
                }

                // A null context makes these lookups silent, so a missing address, workflow name
                // or depth is allowed without tracking.
                info.managementAddress = GetParameterAsString("$InvokerManagementAddress", parameters, null);

                info.invokingWorkflowName = GetParameterAsString("InvokeWorkflowName", parameters, null);

                string operationDepth = GetParameterAsString("$InvokeDepth", parameters, null);

                info.invokingActivityName = GetParameterAsString("$SyncActivityDisplayName", parameters, context);

                // Depth falls back to 1 when it is absent, unparsable or below 1. For example, "3"
                // gives 3, while "0", "-2" or "abc" give 1. Parsing uses the invariant culture
                // with NumberStyles.Any.
                if (string.IsNullOrEmpty(operationDepth) || !int.TryParse(operationDepth, NumberStyles.Any, CultureInfo.InvariantCulture, out info.invokeStackDepth) || info.invokeStackDepth < 1)
                {
                    info.invokeStackDepth = 1;
                }

                // Stores the record on the root activity, so later code reads it through
                // InvokerInformationProperty rather than from the parameters.
                rootActivity.SetValue(InvokerInformationProperty, info);
            }
        }
        
        /// <summary>
        /// Returns the converted value, or null when the key is absent. With a context, a blank or
        /// whitespace-only string is tracked as missing but is still returned as is.
        /// </summary>
        private static string GetParameterAsString(string name, WorkflowParameters parameters, ActivityExecutionContext context)
        {
            object p;
            string parameter = null;

            if (parameters.Parameters.TryGetValue(name, out p))
            {
                // A null stored value becomes an empty string here and so counts as missing below.
                parameter = Convert.ToString(p);
            }

            if (string.IsNullOrWhiteSpace(parameter) && context != null)
            {
                context.TrackData("{21}", string.Format("Synchronization property: {0} is required and missing", name));
            }

            return parameter;
        }

        private string managementAddress;
        private Guid invokingInstanceId;
        private string invokingWorkflowName;
        private string invokingActivityName;
        private int invokeStackDepth;
    }
}
