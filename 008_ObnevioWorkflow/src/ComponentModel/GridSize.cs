/*
 * Grid size choices; each value doubles the one before, and the attribute gives the display name.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public enum GridSize
    {
        [CommonWorkflowDisplayName("Small")]
        Small = 16,
        [CommonWorkflowDisplayName("Medium")]
        Medium = 32,
        [CommonWorkflowDisplayName("Large")]
        Large = 64
    }
}
