/*
 * Draws a component into a minimap at a decimal scale, and fills tooltips for it using an origin
 * offset.
 */
using System.Drawing;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ISupportMinimapComponent
    {
        void DrawMinimap(Graphics g, decimal scale, Rectangle bounds);

        void GetToolTip(Obnevio.UI.ToolTipEx.ShowingToolTipEventArgs e, decimal scale, Point originOffset);
    }
}
