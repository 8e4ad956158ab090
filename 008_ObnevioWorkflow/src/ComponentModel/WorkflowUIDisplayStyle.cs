/*
 * Display styles for the workflow UI: None is 0, then Canvas 1, Tree 2 and Code 3.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public enum WorkflowUIDisplayStyle
    {
        None = 0,
        Canvas,
        Tree,
        Code
    }
}
