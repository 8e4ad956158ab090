/*
 * Undo operation kinds, valued implicitly from 0 for ActivityAdded to 10 for
 * WorkflowPropertyChanged.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public enum UndoOperation
    {
        ActivityAdded,
        ActivityMoved,
        ActivityRemoved,
        PropertyChanged,
        ExpandedChanged,
        ObjectResized,
        ConnectorLocked,
        ActivityShifted,
        GridSizeChanged,
        SettingChanged,
        WorkflowPropertyChanged
    }
}
