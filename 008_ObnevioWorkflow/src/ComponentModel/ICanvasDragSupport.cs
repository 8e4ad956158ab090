/*
 * Drag support for a canvas: OnDragOperationIsBeginning and OnDragOperationHasEnded bracket a
 * drag, and for a point GetDragEffect picks the effect while GetDropTarget returns the composite
 * and child index to insert at.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ICanvasDragSupport
    {
        #region Properties

        bool IsDragOperationInProgress { get; }
        #endregion

        #region Methods

        void OnDragOperationIsBeginning(ReadOnlyCollection<IActivityProxyEx> draggedActivities);

        void OnDragOperationHasEnded();

        DragDropEffects GetDragEffect(Point location, ReadOnlyCollection<IActivityProxyEx> draggedActivities);

        void GetDropTarget(Point location, out ICompositeActivityProxyEx target, out int index);


        #endregion
    }
}
