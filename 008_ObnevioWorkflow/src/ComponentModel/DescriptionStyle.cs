/*
 * Choices for which activity text to show: description, summary, both, or neither.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public enum DescriptionStyle
    {
        Description,
        Summary,
        Nothing,
        Both,
        None
    }
}
