using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Drawing helpers of the canvas: scaled lines (for the minimap), arrow heads, diamonds,
    /// borders and shadows, and pens kept in step with the theme colors.
    /// </summary>
    public static class DrawingUtil
    {
        /// <summary>
        /// Returns the pen when it still has the color, else a new pen of the color (and width)
        /// after disposing the old one.
        /// </summary>
        public static Pen CheckPen(Pen pen, Color color)
        {
            return CheckPen(pen, color, 1);
        }

        public static Pen CheckPen(Pen pen, Color color, float width)
        {
            if (pen != null && pen.Color == color && pen.Width == width)
            {
                return pen;
            }
            if (pen != null)
            {
                pen.Dispose();
            }
            return new Pen(color, width);
        }

        public static int ScaleValue(decimal scale, int value)
        {
            return (int)Math.Round(value * scale);
        }

        /// <summary>
        /// Scaled widths are kept even so lines through the center fall on a pixel.
        /// </summary>
        public static int ScaleValueAndMakeEven(decimal scale, int value)
        {
            int scaled = ScaleValue(scale, value);
            return (scaled % 2 == 1) ? scaled + 1 : scaled;
        }

        /// <summary>
        /// Draws the line between canvas points, scaled and moved by -origin (for the minimap).
        /// </summary>
        public static void DrawLineScaled(Graphics g, decimal scale, Point origin, Pen pen, int x1, int y1, int x2, int y2)
        {
            g.DrawLine(pen,
                ScaleValue(scale, x1 + origin.X), ScaleValue(scale, y1 + origin.Y),
                ScaleValue(scale, x2 + origin.X), ScaleValue(scale, y2 + origin.Y));
        }

        public static void DrawLinesScaled(Graphics g, decimal scale, Point origin, Pen pen, Point[] points)
        {
            Point[] scaled = new Point[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                scaled[i] = new Point(ScaleValue(scale, points[i].X + origin.X), ScaleValue(scale, points[i].Y + origin.Y));
            }
            g.DrawLines(pen, scaled);
        }

        /// <summary>
        /// Fills a triangle whose tip is at the point, pointing in the direction; height runs
        /// along the direction, width across it. The offset moves the tip back along the direction.
        /// </summary>
        public static void DrawArrowHead(Graphics g, Brush brush, Point tip, ArrowDirection direction, int height, int width, int offset = 0, Pen outline = null)
        {
            int half = width / 2;
            Point[] points;
            switch (direction)
            {
                case ArrowDirection.Up:
                    tip.Y += offset;
                    points = new[] { tip, new Point(tip.X - half, tip.Y + height), new Point(tip.X + half, tip.Y + height) };
                    break;
                case ArrowDirection.Left:
                    tip.X += offset;
                    points = new[] { tip, new Point(tip.X + height, tip.Y - half), new Point(tip.X + height, tip.Y + half) };
                    break;
                case ArrowDirection.Right:
                    tip.X -= offset;
                    points = new[] { tip, new Point(tip.X - height, tip.Y - half), new Point(tip.X - height, tip.Y + half) };
                    break;
                default:
                    tip.Y -= offset;
                    points = new[] { tip, new Point(tip.X - half, tip.Y - height), new Point(tip.X + half, tip.Y - height) };
                    break;
            }

            SmoothingMode mode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.FillPolygon(brush, points);
            if (outline != null)
            {
                g.DrawPolygon(outline, points);
            }
            g.SmoothingMode = mode;
        }

        /// <summary>
        /// Fills a diamond centered on the point.
        /// </summary>
        public static void DrawDiamond(Graphics g, Brush brush, int centerX, int centerY, int width, int height)
        {
            Point[] points =
            {
                new Point(centerX, centerY - height / 2),
                new Point(centerX + width / 2, centerY),
                new Point(centerX, centerY + height / 2),
                new Point(centerX - width / 2, centerY),
            };

            SmoothingMode mode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.FillPolygon(brush, points);
            g.SmoothingMode = mode;
        }

        /// <summary>
        /// Fills a frame of the given thickness inside the bounds.
        /// </summary>
        public static void DrawBorder(Graphics g, Brush brush, int thickness, Rectangle bounds)
        {
            DrawBorder(g, brush, new Padding(thickness), bounds);
        }

        public static void DrawBorder(Graphics g, Brush brush, Padding thickness, Rectangle bounds)
        {
            g.FillRectangle(brush, bounds.Left, bounds.Top, bounds.Width, thickness.Top);
            g.FillRectangle(brush, bounds.Left, bounds.Bottom - thickness.Bottom, bounds.Width, thickness.Bottom);
            g.FillRectangle(brush, bounds.Left, bounds.Top + thickness.Top, thickness.Left, bounds.Height - thickness.Vertical);
            g.FillRectangle(brush, bounds.Right - thickness.Right, bounds.Top + thickness.Top, thickness.Right, bounds.Height - thickness.Vertical);
        }

        /// <summary>
        /// Draws a shadow of the given depth below and beside the bounds (left side when right to
        /// left), fading from the alpha to nothing.
        /// </summary>
        public static void DrawShadow(Graphics g, Rectangle bounds, int depth, int alpha, bool rightToLeft)
        {
            for (int i = 0; i < depth; i++)
            {
                int a = alpha * (depth - i) / depth / depth;
                using (Pen pen = new Pen(Color.FromArgb(a, Color.Black)))
                {
                    int y = bounds.Bottom + i;
                    g.DrawLine(pen, bounds.Left + depth, y, bounds.Right + (rightToLeft ? -depth : i), y);
                    int x = rightToLeft ? bounds.Left - 1 - i : bounds.Right + i;
                    g.DrawLine(pen, x, bounds.Top + depth, x, bounds.Bottom + i);
                }
            }
        }

        /// <summary>
        /// Draws a dotted focus frame in the fore color, over the background color when
        /// fillBackground is true.
        /// </summary>
        public static void DrawFocusRectangle(Graphics g, Rectangle bounds, Color foreColor, Color backColor, bool fillBackground)
        {
            if (fillBackground)
            {
                using (Brush brush = new SolidBrush(backColor))
                {
                    g.FillRectangle(brush, bounds);
                }
            }
            ControlPaint.DrawFocusRectangle(g, bounds, foreColor, backColor);
        }
    }
}
