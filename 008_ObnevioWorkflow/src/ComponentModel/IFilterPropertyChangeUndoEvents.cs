/*
 * Answers with a nullable bool, so an implementer can say yes, no or neither.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public interface IFilterPropertyChangeUndoEvents
    {
        bool? ShouldAddPropertyChangeToUndo(string propertyName);
    }
}
