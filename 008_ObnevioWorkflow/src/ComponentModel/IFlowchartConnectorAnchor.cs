/*
 * A disposable attachment point on a flowchart item UI, identified by Index, with bounds, a
 * settable snap point and its own drawing.
 */
using System;
using System.Drawing;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IFlowchartConnectorAnchor : IDisposable
    {
        IFlowchartActivityUI Target { get; }

        int Index { get; }

        Rectangle Bounds { get; }

        Point SnapToLocation { get; set; }

        void Draw(Graphics g);
    }
}
