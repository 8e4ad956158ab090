/*
 * A minimap view bound to an ISupportMinimap target, with tooltips, a back color, image refresh
 * and invalidation.
 */
using System.Drawing;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IMinimap
    {
        ISupportMinimap Target { get; set; }

        bool ShowToolTips { get; set; }

        Color BackColor { get; set; }

        void RefreshMinimapImage();

        void Invalidate();
    }
}
