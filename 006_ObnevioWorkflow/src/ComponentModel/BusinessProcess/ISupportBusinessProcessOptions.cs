/*
 * Declares access to WorkflowBusinessProcessOptions and the name of its property.
 */
namespace Obnevio.Workflow.ComponentModel.BusinessProcess
{
    public interface ISupportBusinessProcessOptions
    {
        WorkflowBusinessProcessOptions Options { get; }

        string OptionsPropertyName { get; }
    }
}
