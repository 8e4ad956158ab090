/*
 * Options for opening a downloaded workflow; GenerateNewKey is the only non-zero value.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public enum OpenDownloadedWorkflowFlags
    {
        None = 0,
        GenerateNewKey = 1,
    }
}
