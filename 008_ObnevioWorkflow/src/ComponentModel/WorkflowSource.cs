/*
 * Where a workflow comes from, valued implicitly from 0 for New to 4 for Unknown.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public enum WorkflowSource
    {
        New,
        Server,
        File,
        ServerAndFile,
        Unknown
    }
}
