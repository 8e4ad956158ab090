// Stands in for the options of the workflow server process that runs the activities (the server
// itself is not part of the project): each option is read from the host program's appSettings key
// "WorkflowServer.<option name>", else its default.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow
{
    /// <summary>
    /// The workflow server the activities run in.
    /// </summary>
    public static class ServerApplication
    {
        private static readonly WorkflowServerOptions options = new WorkflowServerOptions();

        public static WorkflowServerOptions GetOptions()
        {
            return options;
        }
    }

    /// <summary>
    /// The server options activities read.
    /// </summary>
    public class WorkflowServerOptions
    {
        private static readonly Dictionary<WorkflowServerOptionType, object> defaults = new Dictionary<WorkflowServerOptionType, object>
        {
            { WorkflowServerOptionType.RetrieveConnectionErrorMessage, true },
            { WorkflowServerOptionType.ReportConnectionErrors, true },
            { WorkflowServerOptionType.RetryableErrorDelayDefaultMinutes, 5 },
            { WorkflowServerOptionType.RetryableErrorCodes, "790;9067" },
        };

        /// <summary>
        /// The option's value, of the type of its default.
        /// </summary>
        public object GetServerOption(WorkflowServerOptionType option)
        {
            object value = defaults[option];
            string setting = ConfigurationManager.AppSettings["WorkflowServer." + option];
            return setting == null ? value : Convert.ChangeType(setting, value.GetType(), CultureInfo.InvariantCulture);
        }
    }
}

namespace Obnevio.Workflow.ComponentModel
{
    public enum WorkflowServerOptionType
    {
        /// <summary>Whether task modules report the messages the server gave when they connected (bool).</summary>
        RetrieveConnectionErrorMessage,
        /// <summary>Whether activities track the messages the server gave when they connected (bool).</summary>
        ReportConnectionErrors,
        /// <summary>Minutes before an activity retries after a retryable repository error (int).</summary>
        RetryableErrorDelayDefaultMinutes,
        /// <summary>The repository error codes that are retried, separated by ';' (string).</summary>
        RetryableErrorCodes,
    }
}
