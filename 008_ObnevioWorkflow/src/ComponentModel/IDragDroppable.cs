/*
 * Lets a component say whether a drag-drop may start at a given point.
 */
using System.Drawing;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IDragDroppable
    {
        bool CanStartDragDropFromLocation(Point location);
    }
}
