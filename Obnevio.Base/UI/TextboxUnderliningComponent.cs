namespace Obnevio.UI
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Obnevio.ComponentModel;

    /// <summary>
    /// Draws wavy underlines under ranges of a text box's text (such as an invalid name); the text
    /// box hands it its paint messages.
    /// </summary>
    public class TextboxUnderliningComponent
    {
        private readonly TextBoxBase textBox;
        private readonly List<TextboxUnderliningRange> underlineRanges = new List<TextboxUnderliningRange>();

        public TextboxUnderliningComponent(TextBoxBase textBox)
        {
            this.textBox = textBox;
            this.Enabled = true;
        }

        /// <summary>
        /// Gets or sets whether the underlines are drawn.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets the ranges underlined, each in its color.
        /// </summary>
        public List<TextboxUnderliningRange> UnderlineRanges
        {
            get { return underlineRanges; }
        }

        /// <summary>
        /// Gets whether the text box should hand its paint messages to <see cref="HandlePaintMessage"/>.
        /// </summary>
        public bool InterceptPaintMessage
        {
            get { return Enabled && underlineRanges.Count > 0; }
        }

        /// <summary>
        /// Draws the underlines over the text box once it has painted.
        /// </summary>
        public void HandlePaintMessage()
        {
            if (!textBox.IsHandleCreated || textBox.TextLength == 0)
            {
                return;
            }
            using (Graphics g = textBox.CreateGraphics())
            {
                int baseline = textBox.Font.Height - 1;
                foreach (TextboxUnderliningRange range in underlineRanges)
                {
                    int start = Math.Max(0, range.Start), end = Math.Min(textBox.TextLength - 1, range.End);
                    if (end < start)
                    {
                        continue;
                    }
                    Point first = textBox.GetPositionFromCharIndex(start);
                    Point last = textBox.GetPositionFromCharIndex(end);
                    int lastWidth = TextRenderer.MeasureText(textBox.Text.Substring(end, 1), textBox.Font, Size.Empty, TextFormatFlags.NoPadding).Width;
                    int left = Math.Min(first.X, last.X), right = Math.Max(first.X, last.X + lastWidth);
                    using (Pen pen = new Pen(range.Color))
                    {
                        List<Point> points = new List<Point>();
                        for (int x = left, i = 0; x <= right; x += 2, i++)
                        {
                            points.Add(new Point(x, first.Y + baseline - (i % 2 == 0 ? 0 : 2)));
                        }
                        if (points.Count > 1)
                        {
                            g.DrawLines(pen, points.ToArray());
                        }
                    }
                }
            }
        }
    }
}
