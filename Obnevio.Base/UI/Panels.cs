namespace Obnevio.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Obnevio.ComponentModel;

    /// <summary>
    /// A panel that places its visible children one after the other, in lines from the reading
    /// side, or one under the other.
    /// </summary>
    public class FlowPanel : UserControl
    {
        private Orientation orientation = Orientation.Horizontal;
        private AutoResize resizeControls = AutoResize.None;
        private bool arrangeByTabOrder;
        private bool autoSizeHeight;
        private bool arranging;

        /// <summary>
        /// Which children stretch to the room left on their line (or to the panel's width when
        /// the panel is vertical), and whether lines wrap.
        /// </summary>
        [Flags]
        public enum AutoResize
        {
            None = 0,
            TextBox = 1,
            ComboBox = 2,
            Label = 4,
            /// <summary>
            /// Covers any ContainerControl, not only UserControl.
            /// </summary>
            UserControl = 8,
            /// <summary>A child that does not fit on the line starts a new one.</summary>
            Wrap = 16
        }

        public FlowPanel()
        {
            // Double buffering and redraw on resize reduce flicker as the children move.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        [DefaultValue(Orientation.Horizontal)]
        public Orientation Orientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
                PerformLayout();
            }
        }

        /// <summary>
        /// Gets or sets whether the children are placed in tab order instead of in the order of
        /// the <see cref="Control.Controls"/> collection.
        /// </summary>
        [DefaultValue(false)]
        public bool ArrangeByTabOrder
        {
            get { return arrangeByTabOrder; }
            set
            {
                arrangeByTabOrder = value;
                PerformLayout();
            }
        }

        [DefaultValue(AutoResize.None)]
        public AutoResize ResizeControlsToFitHorizontally
        {
            get { return resizeControls; }
            set
            {
                resizeControls = value;
                PerformLayout();
            }
        }

        /// <summary>
        /// Gets or sets whether the panel's height follows its children.
        /// </summary>
        [DefaultValue(false)]
        public bool AutoSizeHeight
        {
            get { return autoSizeHeight; }
            set
            {
                autoSizeHeight = value;
                PerformLayout();
            }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // Only measures. A proposed width of 0 measures at the current width; the returned
            // width is the proposed one as given.
            return new Size(proposedSize.Width, Arrange(proposedSize.Width > 0 ? proposedSize.Width : Width, false));
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Setting Height below raises layout again; the flag stops that pass from arranging a
            // second time.
            if (arranging)
            {
                return;
            }
            arranging = true;
            try
            {
                int height = Arrange(ClientSize.Width, true);
                // With AutoScroll on, Height is left alone. The border (Height minus
                // ClientSize.Height) is added back to the content height.
                if (autoSizeHeight && !AutoScroll)
                {
                    Height = height + (Height - ClientSize.Height);
                }
            }
            finally
            {
                arranging = false;
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Showing or hiding a child changes the arrangement. The handler is removed when the
            // child leaves.
            e.Control.VisibleChanged += HandleChildChanged;
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            e.Control.VisibleChanged -= HandleChildChanged;
        }

        private void HandleChildChanged(object sender, EventArgs e)
        {
            PerformLayout();
        }

        private List<Control> ArrangedControls()
        {
            List<Control> controls = new List<Control>();
            foreach (Control control in Controls)
            {
                // Hidden children take no room.
                if (ControlState.IsShown(control))
                {
                    controls.Add(control);
                }
            }
            if (arrangeByTabOrder)
            {
                // A stable sort keeps the collection order between equal tab indexes.
                List<Control> ordered = new List<Control>(controls);
                controls.Sort((a, b) => a.TabIndex != b.TabIndex ? a.TabIndex.CompareTo(b.TabIndex) : ordered.IndexOf(a).CompareTo(ordered.IndexOf(b)));
            }
            return controls;
        }

        private bool Stretches(Control control)
        {
            if (control is TextBoxBase)
            {
                return (resizeControls & AutoResize.TextBox) != 0;
            }
            if (control is ComboBox)
            {
                return (resizeControls & AutoResize.ComboBox) != 0;
            }
            if (control is Label)
            {
                return (resizeControls & AutoResize.Label) != 0;
            }
            return control is ContainerControl && (resizeControls & AutoResize.UserControl) != 0;
        }

        /// <summary>
        /// Places the children in the width (or only measures them) and returns the height taken.
        /// </summary>
        private int Arrange(int width, bool place)
        {
            bool rtl = RightToLeft == RightToLeft.Yes;
            int left = Padding.Left, right = width - Padding.Right;
            int x = left, y = Padding.Top, lineHeight = 0, bottom = Padding.Top;
            List<Control> controls = ArrangedControls();
            for (int i = 0; i < controls.Count; i++)
            {
                Control control = controls[i];
                Padding margin = control.Margin;
                Size size = control.Size;
                // Vertical: one child per line, and stretching children take the full inner width.
                // Wrap has no effect here.
                if (orientation == Orientation.Vertical)
                {
                    if (Stretches(control))
                    {
                        size.Width = Math.Max(0, right - left - margin.Horizontal);
                    }
                    IHeightDependsOnWidth sized = control as IHeightDependsOnWidth;
                    // A child whose height follows its width is asked for the height at the width
                    // it gets. With width 0 it keeps its own height.
                    if (sized != null && size.Width > 0)
                    {
                        size.Height = sized.GetHeight(size.Width);
                    }
                    Place(control, new Rectangle(left + margin.Left, y + margin.Top, size.Width, size.Height), width, rtl, place);
                    y += margin.Vertical + size.Height;
                    bottom = y;
                    continue;
                }
                // A child wraps only when something is already on the line, so a child wider than
                // the line gets a line to itself rather than leaving an empty one. The check uses
                // the child's own width, before any stretching.
                if (x > left && x + margin.Horizontal + size.Width > right && (resizeControls & AutoResize.Wrap) != 0)
                {
                    x = left;
                    y += lineHeight;
                    lineHeight = 0;
                }
                if (Stretches(control))
                {
                    // Stretches over the room the rest of the line leaves it.
                    int rest = 0;
                    // rest counts the fixed-width children up to the next stretching one, even
                    // those that will wrap. At width 400 with no padding, x at 100 and two 75-wide
                    // buttons after it: 400 - 100 - 150 = 150.
                    for (int j = i + 1; j < controls.Count && !Stretches(controls[j]); j++)
                    {
                        rest += controls[j].Width + controls[j].Margin.Horizontal;
                    }
                    // Never narrower than MinimumSize.Width, even if that runs past the right
                    // edge.
                    size.Width = Math.Max(control.MinimumSize.Width, right - x - margin.Horizontal - rest);
                }
                Place(control, new Rectangle(x + margin.Left, y + margin.Top, size.Width, size.Height), width, rtl, place);
                x += margin.Horizontal + size.Width;
                lineHeight = Math.Max(lineHeight, margin.Vertical + size.Height);
                bottom = y + lineHeight;
            }
            // With no shown children this is Padding.Vertical.
            return bottom + Padding.Bottom;
        }

        private static void Place(Control control, Rectangle bounds, int width, bool rtl, bool place)
        {
            if (!place)
            {
                return;
            }
            if (rtl)
            {
                // Mirrors across the width: with width 300, a bounds at X 10 and 80 wide gets X
                // 210.
                bounds.X = width - bounds.Right;
            }
            control.Bounds = bounds;
        }
    }

    /// <summary>
    /// A panel of up to eight labelled controls: the labels in a column on the reading side, each
    /// control beside its label; when the controls would be narrower than
    /// <see cref="MinimumControlWidth"/>, each label goes above its control.
    /// </summary>
    public class FlowPanelWithLabels : UserControl, IHeightDependsOnWidth
    {
        private const int Gap = 6;
        /// <summary>
        /// Slot i of labels goes with slot i of controls; Label1 and Control1 are slot 0.
        /// </summary>
        private readonly Control[] labels = new Control[8];
        private readonly Control[] controls = new Control[8];
        private int minimumControlWidth = 100;
        private bool autoSizeHeight;
        private bool updating;

        public FlowPanelWithLabels()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Occurs when the panel grew or shrank to its content.
        /// </summary>
        public event EventHandler<ChangedEventArgs<int>> HeightChanged;

        [DefaultValue(100)]
        public int MinimumControlWidth
        {
            get { return minimumControlWidth; }
            set
            {
                minimumControlWidth = value;
                PerformLayout();
            }
        }

        [DefaultValue(false)]
        public bool AutoSizeHeight
        {
            get { return autoSizeHeight; }
            set
            {
                autoSizeHeight = value;
                PerformLayout();
            }
        }

        public Control Label1 { get { return labels[0]; } set { SetItem(labels, 0, value); } }

        public Control Label2 { get { return labels[1]; } set { SetItem(labels, 1, value); } }

        public Control Label3 { get { return labels[2]; } set { SetItem(labels, 2, value); } }

        public Control Label4 { get { return labels[3]; } set { SetItem(labels, 3, value); } }

        public Control Label5 { get { return labels[4]; } set { SetItem(labels, 4, value); } }

        public Control Label6 { get { return labels[5]; } set { SetItem(labels, 5, value); } }

        public Control Label7 { get { return labels[6]; } set { SetItem(labels, 6, value); } }

        public Control Label8 { get { return labels[7]; } set { SetItem(labels, 7, value); } }

        public Control Control1 { get { return controls[0]; } set { SetItem(controls, 0, value); } }

        public Control Control2 { get { return controls[1]; } set { SetItem(controls, 1, value); } }

        public Control Control3 { get { return controls[2]; } set { SetItem(controls, 2, value); } }

        public Control Control4 { get { return controls[3]; } set { SetItem(controls, 3, value); } }

        public Control Control5 { get { return controls[4]; } set { SetItem(controls, 4, value); } }

        public Control Control6 { get { return controls[5]; } set { SetItem(controls, 5, value); } }

        public Control Control7 { get { return controls[6]; } set { SetItem(controls, 6, value); } }

        public Control Control8 { get { return controls[7]; } set { SetItem(controls, 7, value); } }

        public int GetHeight(int proposedWidth)
        {
            return Arrange(proposedWidth, false);
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            int width = proposedSize.Width > 0 ? proposedSize.Width : Width;
            return new Size(width, Arrange(width, false));
        }

        /// <summary>
        /// Places the labels and controls in the current width and returns the size they take.
        /// </summary>
        public Size UpdateLayout()
        {
            int height = Arrange(ClientSize.Width, true);
            if (autoSizeHeight)
            {
                SetHeight(height);
            }
            return new Size(ClientSize.Width, height);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // UpdateLayout can set Height and resize children, and both raise layout again; the
            // flag skips those passes.
            if (!updating)
            {
                updating = true;
                try
                {
                    UpdateLayout();
                }
                finally
                {
                    updating = false;
                }
            }
        }

        /// <summary>
        /// Only remembers and watches the control; it is not added to Controls here. The handlers
        /// move from the old control to the new one.
        /// </summary>
        private void SetItem(Control[] items, int index, Control value)
        {
            if (items[index] != null)
            {
                items[index].VisibleChanged -= HandleItemChanged;
                items[index].SizeChanged -= HandleItemChanged;
            }
            items[index] = value;
            if (value != null)
            {
                value.VisibleChanged += HandleItemChanged;
                value.SizeChanged += HandleItemChanged;
            }
            PerformLayout();
        }

        private void HandleItemChanged(object sender, EventArgs e)
        {
            // Size changes made by the arrangement itself are ignored while updating.
            if (!updating)
            {
                PerformLayout();
            }
        }

        private void SetHeight(int height)
        {
            int old = Height;
            // The height given is for the client area; the border is added to it.
            height += Height - ClientSize.Height;
            if (old != height)
            {
                Height = height;
                if (HeightChanged != null)
                {
                    HeightChanged(this, new ChangedEventArgs<int>(old, height));
                }
            }
        }

        private static bool Shown(Control control)
        {
            return control != null && ControlState.IsShown(control);
        }

        private int Arrange(int width, bool place)
        {
            bool rtl = RightToLeft == RightToLeft.Yes;
            int labelWidth = 0;
            for (int i = 0; i < 8; i++)
            {
                // Only labels whose control is shown count toward the column width.
                if (Shown(controls[i]) && labels[i] != null && Shown(labels[i]))
                {
                    labelWidth = Math.Max(labelWidth, labels[i].GetPreferredSize(Size.Empty).Width + labels[i].Margin.Horizontal);
                }
            }
            // The gap of 6 separates labels and controls only when some label is shown. At width
            // 300 with no padding and a widest label of 120, the controls start at 126, leaving
            // 174, so at the default 100 the rows are not stacked. At width 200 only 74 remain and
            // the rows stack.
            int controlLeft = Padding.Left + labelWidth + (labelWidth > 0 ? Gap : 0);
            bool stacked = width - Padding.Right - controlLeft < minimumControlWidth;
            int y = Padding.Top;
            for (int i = 0; i < 8; i++)
            {
                Control control = controls[i], label = labels[i];
                // A hidden control hides its whole row: its label is not placed either and keeps
                // its old bounds.
                if (!Shown(control))
                {
                    continue;
                }
                Rectangle labelBounds = Rectangle.Empty;
                int left = controlLeft;
                if (label != null && Shown(label))
                {
                    Size labelSize = label.GetPreferredSize(Size.Empty);
                    // Stacked labels take the full inner width; otherwise they take the label
                    // column's width.
                    labelBounds = new Rectangle(Padding.Left + label.Margin.Left, y + label.Margin.Top, stacked ? width - Padding.Horizontal - label.Margin.Horizontal : labelWidth - label.Margin.Horizontal, labelSize.Height);
                    if (stacked)
                    {
                        // When stacked, the control goes under its label, starting from the left
                        // padding.
                        y = labelBounds.Bottom + label.Margin.Bottom;
                        left = Padding.Left;
                    }
                }
                else if (stacked)
                {
                    // Without a label, a stacked control still starts at the left padding.
                    left = Padding.Left;
                }
                Padding margin = control.Margin;
                int controlWidth = Math.Max(0, width - Padding.Right - left - margin.Horizontal);
                IHeightDependsOnWidth sized = control as IHeightDependsOnWidth;
                // The height comes from the control when it follows the width; otherwise its
                // current height is used.
                int controlHeight = sized != null ? sized.GetHeight(controlWidth) : control.Height;
                Rectangle controlBounds = new Rectangle(left + margin.Left, y + margin.Top, controlWidth, controlHeight);
                // Centres the label within the first 23 pixels of the control. A 60-high control
                // and a 15-high label give an offset of 4; a label taller than 23 gets 0.
                if (!stacked && !labelBounds.IsEmpty)
                {
                    // The label lines up with the first line of its control.
                    labelBounds.Y = controlBounds.Y + Math.Max(0, (Math.Min(controlBounds.Height, 23) - labelBounds.Height) / 2);
                }
                if (place)
                {
                    if (rtl)
                    {
                        // Mirrors across the given width, as in FlowPanel.
                        labelBounds.X = width - labelBounds.Right;
                        controlBounds.X = width - controlBounds.Right;
                    }
                    if (!labelBounds.IsEmpty)
                    {
                        label.Bounds = labelBounds;
                    }
                    control.Bounds = controlBounds;
                }
                // The next row starts below whichever of control and label reaches lower.
                y = Math.Max(controlBounds.Bottom + margin.Bottom, labelBounds.IsEmpty ? 0 : labelBounds.Bottom + label.Margin.Bottom);
            }
            return y + Padding.Bottom;
        }
    }

    /// <summary>
    /// A panel that keeps its children, taken together, in its middle.
    /// </summary>
    public class AutoCenteringPanel : RtlPanel
    {
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // The bounds of the shown children are united. Hidden children do not count, but they
            // are moved with the rest.
            Rectangle content = Rectangle.Empty;
            foreach (Control control in Controls)
            {
                if (ControlState.IsShown(control))
                {
                    content = content.IsEmpty ? control.Bounds : Rectangle.Union(content, control.Bounds);
                }
            }
            // No shown children: nothing to move.
            if (content.IsEmpty)
            {
                return;
            }
            // Integer division drops a spare pixel. With a client width of 400 and content at X
            // 10, 100 wide: dx = 150 - 10 = 140.
            int dx = (ClientSize.Width - content.Width) / 2 - content.X;
            int dy = (ClientSize.Height - content.Height) / 2 - content.Y;
            // Once centred the offsets are 0, so a repeated layout moves nothing.
            if (dx == 0 && dy == 0)
            {
                return;
            }
            foreach (Control control in Controls)
            {
                control.Location = new Point(control.Left + dx, control.Top + dy);
            }
        }
    }
}
