/*
 * Describes a disposable drop slot inside a composite activity UI, with an Index, settable Bounds
 * and a snap point, drawn in an inactive or an active state.
 */
using System;
using System.Drawing;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IDropZone : IDisposable
    {
        ICompositeActivityUI Target { get; }

        int Index { get; }

        Rectangle Bounds { get; set; }

        Rectangle InvalidateBounds { get; }

        Point SnapToLocation { get; }

        void DrawInactive(Graphics g, bool dragOperationInProgress);

        void DrawActive(Graphics g, bool currentlySnappedTo);
    }
}
