/*
 * Two find scopes, each labelled through the resource key in its SRDisplayName attribute.
 */
namespace Obnevio.Workflow.ComponentModel.Find
{
    public enum FindScope
    {
        [SRDisplayName("Find_CurrentWorkflow")]
        CurrentWorkflow,
        [SRDisplayName("Find_OpenWorkflows")]
        OpenWorkflows,
    }
}
