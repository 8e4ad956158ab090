using System.Drawing;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// This class is the same as CompositeActivityUI except that its lines are displayed
    /// as dashed lines.
    /// </summary>
    [PrintableActivityUI(typeof(PrintableConditionalActivityUI))]
    public class ConditionalActivityUI : HorizontalCompositeActivityUI
    {
        #region Constructors

        /// <summary>
        /// Initializes an instance of the <see cref="ConditionalActivityUI"/> class with the
        /// specified <see cref="ICompositeActivityProxyEx"/>.
        /// </summary>
        /// <param name="activity">The <see cref="ICompositeActivityProxyEx"/> proxy.</param>
        public ConditionalActivityUI(ICompositeActivityProxyEx activity)
            : base(activity)
        {
            DrawConnectingLinesDashed = true;
        }

        #endregion Constructors
        /// <summary>
        /// Adds a decision diamond where the branches split, but only at full scale, with children
        /// present, expanded, no collapsed ancestor and not compact.
        /// </summary>
        protected override void DrawConnectingLines(Graphics g, decimal scale, Point origin)
        {
            base.DrawConnectingLines(g, scale, origin);

            if (this.Children.Count > 0 && 
                this.IsExpanded &&
                !IsAncestorCollapsed &&
                !UseCompactLayout)
            {
                // Only draw the diamond at full scale.
                if (scale != 1.0m)
                {
                    return;
                }

                // Determine if the drawing is at full scale.
                bool antiAlias = (scale == 1.0m);

                // Determine if should draw the diamond.
                bool drawArrowhead = !this.UseCompactLayout &&
                                     antiAlias &&
                                     this.ZoomLevel >= 0.5m;

                int topY = this.Top + ComponentBounds["Contents"].Top + LayoutConstants["HeaderToLinesGap"];
                // The diamond is centred halfway through the space above the children, on the
                // centre line.
                int middleY = topY + (int)System.Math.Ceiling(LayoutConstants["SpaceAboveChildren"] / 2d);

                int diamondMiddle = this.Left + (int)System.Math.Ceiling(this.Width / 2d) - 1;

                if (drawArrowhead)
                {
                    // The diamond is square and scales with zoom. For example, 10 pixels at zoom 1
                    // and 5 pixels at zoom 0.5.
                    int diamondHeight = (int)(10 * this.ZoomLevel);
                    int diamondWidth = diamondHeight;

                    DrawingUtil.DrawDiamond(g,
                            ConnectingLineBrush,
                            diamondMiddle, middleY,
                            diamondWidth, diamondHeight);
                }
            }
        }
    }
}
