/*
 * A view that supports a minimap: a viewable region within a scrollable area that can be moved to
 * a point, with change and redraw events.
 */
using System;
using System.Drawing;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ISupportMinimap : ISupportMinimapComponent
    {
        event EventHandler ViewableRegionChanged;

        event EventHandler ScrollableAreaChanged;

        event EventHandler RequestRedraw;

        bool SupportsMinimap { get; }

        Rectangle ViewableRegion { get; }

        Size ScrollableArea { get; }

        void MoveViewableRegion(Point location);

        /// <summary>
        /// Paired with ResumeMinimapDrawing; minimap drawing is held between the two calls.
        /// </summary>
        void SuspendMinimapDrawing();

        void ResumeMinimapDrawing();
    }
}
