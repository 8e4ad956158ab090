namespace Obnevio.Workflow.ComponentModel
{
    using System.Workflow.Runtime;

    /// <summary>
    /// Contains extension methods for <see cref="WorkflowRuntime"/>.
    /// </summary>
    public static class WorkflowRuntimeExtensions
    {
        /// <summary>
        /// Retrieves the runtime's display name, if available.
        /// </summary>
        /// <param name="runtime">This runtime instance.</param>
        /// <returns>The runtime display name.</returns>
        public static string GetDisplayName(this WorkflowRuntime runtime)
        {
            // Runtimes that implement IWorkflowRuntimeInfo supply their own display name; any
            // other runtime falls back to its Name.
            IWorkflowRuntimeInfo info = runtime as IWorkflowRuntimeInfo;
            if (info != null)
            {
                return info.DisplayName;
            }

            return runtime.Name;
        }

        /// <summary>
        /// Retrieves the runtime's safe name, if available.
        /// </summary>
        /// <param name="runtime">This runtime instance.</param>
        /// <returns>The runtime safe name.</returns>
        public static string GetSafeName(this WorkflowRuntime runtime)
        {
            IWorkflowRuntimeInfo info = runtime as IWorkflowRuntimeInfo;
            if (info != null)
            {
                return info.SafeName;
            }

            return runtime.Name;
        }

        /// <summary>
        /// Retrieves the runtime's workflow ID, if available.
        /// </summary>
        /// <param name="runtime">This runtime instance.</param>
        /// <returns>The runtime workflow ID.</returns>
        public static int GetWorkflowId(this WorkflowRuntime runtime)
        {
            IWorkflowRuntimeInfo info = runtime as IWorkflowRuntimeInfo;
            if (info != null)
            {
                return info.WorkflowId;
            }

            int workflowId;
            // Without runtime info, the workflow id is parsed from the runtime Name; a non-numeric
            // Name yields -1.
            if (int.TryParse(runtime.Name, out workflowId))
            {
                return workflowId;
            }

            return -1;
        }
    }
}
