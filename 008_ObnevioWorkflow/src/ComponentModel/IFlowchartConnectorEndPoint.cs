/*
 * One connector end: its target item UI, anchor index, center point and lock flag.
 */
using System.Drawing;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IFlowchartConnectorEndPoint
    {
        IFlowchartActivityUI AnchorTarget { get; set; }

        int AnchorIndex { get; set; }

        Point Center { get; set; }

        bool IsLocked { get; set; }
    }
}
