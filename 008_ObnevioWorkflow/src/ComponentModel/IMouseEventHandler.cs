/*
 * Mouse, drag-and-drop and focus callbacks for a workflow surface. Locations arrive as points and
 * drag data arrives as a Windows Forms IDataObject.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IMouseEventHandler
    {
        bool IsDragOperationInProgress { get; }

        /// <summary>
        /// The down, up, click and double-click handlers return bool. OnMouseUp also receives the
        /// mouse-down point, so the whole press can be judged at once.
        /// </summary>
        bool OnMouseDown(Point location, MouseButtons button);

        bool OnMouseUp(Point mouseUpLocation, Point mouseDownLocation, MouseButtons button);

        bool OnMouseClick(Point location, MouseButtons button);

        bool OnMouseDoubleClick(Point location, MouseButtons button);

        void OnMouseMove(Point location);

        void OnMouseEnter();

        void OnMouseLeave();

        void OnMouseHover(Point location);

        void OnDragEnter(Point location, IDataObject data);

        /// <summary>
        /// Follows the Windows Forms DragOver shape: the allowed effects go in and a
        /// DragDropEffects value comes out.
        /// </summary>
        DragDropEffects OnDragOver(Point location, IDataObject data, DragDropEffects allowedEffects);

        void OnDragLeave();

        void OnDragDrop(Point location, IDataObject data, DragDropEffects effect);

        void OnDragHover(Point location, IDataObject data);

        void OnGotFocus();

        void OnLostFocus();
    }
}
