/*
 * Draws a small bordered count badge for an activity and shows a context menu that reports how
 * many instances are executing. A single context menu and its open flag are static, so every badge
 * shares them. Opening the menu marks all badges hot until it closes. The badge's font is cached
 * per instance and rebuilt whenever the effective zoom level changes.
 */
using Obnevio.Workflow.ComponentModel;
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.Workflow.UI.Adornments
{
    public class RunningCountAdornment : AdornmentBase
    {
        private static Font defaultFont = new Font(SystemFonts.DefaultFont.FontFamily, 10F, FontStyle.Bold);
        /// <summary>
        /// Static and shared by all badges; only the menu's Opened and Closed handlers change it.
        /// </summary>
        private static bool menuIsShowing = false;
        private static ContextMenuStrip runningCountMenu;
        private Font font;

        /// <summary>
        /// Zoom level the cached font was built for, used to detect when the font must be rebuilt.
        /// </summary>
        private decimal zoomLevelForFont = 1.0M;

        private static Padding padding = new Padding(3);

        private bool rightToLeft;

        public RunningCountAdornment(IActivityUI activity)
            : base(activity)
        {
        }

        public bool RightToLeft
        {
            get
            {
                return this.rightToLeft;
            }
            set
            {
                this.rightToLeft = value;
                // The menu is shared, so the last badge to set this decides the menu's direction
                // for all badges.
                RunningCountAdornment.RunningCountMenu.RightToLeft = value ? System.Windows.Forms.RightToLeft.Yes : System.Windows.Forms.RightToLeft.No;
            }
        }

        public override bool IsHot
        {
            get
            {
                // Keeps the badge highlighted while the shared menu is open, even after the
                // pointer leaves the badge.
                return base.IsHot || menuIsShowing;
            }
            set
            {
                base.IsHot = value;
            }
        }

        public Size PreferredSize
        {
            get
            {
                // Example: a 20x16 text measurement with 3-pixel padding on each side gives a
                // preferred size of 26x22.
                Size textSize = TextRenderer.MeasureText(this.RunningCountText, this.Font, new Size(int.MaxValue, this.Font.Height));
                return new Size(textSize.Width + RunningCountAdornment.padding.Horizontal, textSize.Height + RunningCountAdornment.padding.Vertical);
            }
        }

        private Font Font
        {
            get
            {
                // Compact layout ignores the activity's zoom and uses a fixed zoom of 1.0.
                decimal zoomLevel = this.UseCompactLayout ? 1.0M : this.Activity.ZoomLevel;
                if (this.font == null || this.zoomLevelForFont != zoomLevel)
                {
                    // The shared default font is never disposed here, because other badges may
                    // still use it.
                    if (this.font != null && this.font != RunningCountAdornment.defaultFont)
                    {
                        this.font.Dispose();
                        this.font = null;
                    }
                    this.zoomLevelForFont = zoomLevel;
                    this.font = ActivityUIFactory.GetFont(RunningCountAdornment.defaultFont, zoomLevel);
                }
                return this.font;
            }
        }

        private string RunningCountText
        {
            get
            {
                return this.RunningCount.ToString();
            }
        }

        private int RunningCount
        {
            get
            {
                int runningCount = 0;
                return runningCount;
            }
        }

        private static ContextMenuStrip RunningCountMenu
        {
            get
            {
                // The menu is created on first use, and its handlers are attached only once.
                if (null == RunningCountAdornment.runningCountMenu)
                {
                    RunningCountAdornment.runningCountMenu = new ContextMenuStrip();
                    RunningCountAdornment.runningCountMenu.Opened += new EventHandler(RunningCountMenu_Opened);
                    RunningCountAdornment.runningCountMenu.Closed += new ToolStripDropDownClosedEventHandler(RunningCountMenu_Closed);
                    // Hides the image column, leaving only the text items.
                    RunningCountAdornment.runningCountMenu.ShowImageMargin = false;
                }
                return RunningCountAdornment.runningCountMenu;
            }
        }

        public override void Draw(Graphics g)
        {
            int runningCount = this.RunningCount;

            if (runningCount > 0)
            {
                // The background is filled only while the badge is hot, including while the menu
                // is open.
                if (this.IsHot)
                {
                    g.FillRectangle(SystemBrushes.ControlLight, this.Bounds);
                }
                // Width and height are reduced by one because DrawRectangle paints one pixel
                // beyond the given size, which keeps the border inside Bounds.
                g.DrawRectangle(Pens.Black, this.Bounds.X, this.Bounds.Y, this.Bounds.Width - 1, this.Bounds.Height - 1);
                TextRenderer.DrawText(g, this.RunningCountText, this.Font, this.Bounds, Color.Blue);
            }
        }

        public override bool HandleMouseHover(Point location)
        {
            base.HandleMouseHover(location);
            // Hovering does not rebuild the menu while it is open, but clicking always rebuilds
            // and reshows it.
            if (!RunningCountAdornment.menuIsShowing)
            {
                this.ShowRunningCountMenu();
            }
            return true;
        }

        public override bool HandleClick(Point location, MouseButtons button)
        {
            base.HandleClick(location, button);
            this.ShowRunningCountMenu();
            return true;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Disposes the cached font unless it is a system font.
            if (this.font != null && !this.font.IsSystemFont)
            {
                this.font.Dispose();
                this.font = null;
            }
        }

        private void ShowRunningCountMenu()
        {
            // Items are copied into an ArrayList first, because removing items from the collection
            // while enumerating it would throw.
            foreach (ToolStripItem item in new ArrayList(RunningCountAdornment.RunningCountMenu.Items))
            {
                RunningCountAdornment.RunningCountMenu.Items.Remove(item);
                item.Dispose();
            }
            int count = this.RunningCount;
            if (count > 0)
            {
                // A count of one uses its own singular message, and larger counts are formatted
                // into the plural message.
                if (count == 1)
                {
                    RunningCountAdornment.RunningCountMenu.Items.Add(new ToolStripMenuItem(Obnevio.Workflow.Resources.RunningCountMenu_OneInstanceExecuting));
                }
                else
                {
                    RunningCountAdornment.RunningCountMenu.Items.Add(new ToolStripMenuItem(string.Format(Obnevio.Workflow.Resources.RunningCountMenu_SomeInstancesExecuting, count)));
                }
                Control canvas = CanvasControl;
                // Tag records which badge last opened the shared menu.
                RunningCountAdornment.RunningCountMenu.Tag = this;
                // In right-to-left mode the menu is anchored at the badge's right edge; otherwise
                // it is anchored at the left edge. In both cases it appears just below the badge.
                int x = this.Bounds.X + (this.RightToLeft ? this.Bounds.Width : 0);
                int y = this.Bounds.Bottom;
                RunningCountAdornment.RunningCountMenu.Show(canvas, x, y);
            }
        }

        private static void RunningCountMenu_Opened(object sender, EventArgs e)
        {
            RunningCountAdornment.menuIsShowing = true;
        }

        private static void RunningCountMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            RunningCountAdornment.menuIsShowing = false;
        }
    }
}
