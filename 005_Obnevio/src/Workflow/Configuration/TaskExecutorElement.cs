using System.Configuration;

namespace Obnevio.Workflow.Configuration
{
    /// <summary>
    /// The entry of the workflow server's configuration that registers a task executor.
    /// </summary>
    public class TaskExecutorElement : ConfigurationElement
    {
    }
}
