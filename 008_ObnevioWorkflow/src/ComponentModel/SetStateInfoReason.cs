/*
 * Reasons for setting state info during cut, copy, drag, undo or canvas copying, with explicit
 * values 0 to 8.
 */
using System.Workflow.ComponentModel;

namespace Obnevio.Workflow.ComponentModel
{
    public enum SetStateInfoReason
    {
        CutPaste = 0,
        CopyPaste = 1,
        DragMove = 2,
        DragCopy = 3,
        CutPasteToOtherCanvas = 4,
        CopyPasteToOtherCanvas = 5,
        DragCopyToOtherCanvas = 6,
        UndoRedo = 7,
        CopyingCanvas = 8
    }
}
