namespace Obnevio.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Pictures of controls, to lay over them while they change underneath.
    /// </summary>
    public static class HideyScreenForm
    {
        /// <summary>
        /// A picture of the control as it shows now.
        /// </summary>
        public static Bitmap ControlToBitmap(Control control)
        {
            Bitmap bitmap = new Bitmap(Math.Max(1, control.Width), Math.Max(1, control.Height));
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            return bitmap;
        }
    }

    /// <summary>
    /// A group box whose title is a button that folds it to its title line and unfolds it.
    /// </summary>
    public class CollapsibleGroupBox2 : RtlGroupBox
    {
        private const int TitleHeight = 20;
        private readonly CheckBox toggle = new CheckBox();
        private int expandedHeight;

        public CollapsibleGroupBox2()
        {
            toggle.Appearance = Appearance.Normal;
            toggle.AutoSize = true;
            toggle.Checked = true;
            toggle.Location = new Point(6, 0);
            toggle.CheckedChanged += HandleToggle;
            Controls.Add(toggle);
        }

        /// <summary>
        /// Occurs when the box was folded or unfolded.
        /// </summary>
        public event EventHandler ExpandedChanged;

        [DefaultValue(true)]
        public bool Expanded
        {
            get { return toggle.Checked; }
            set { toggle.Checked = value; }
        }

        /// <summary>
        /// Gets the height of the unfolded box.
        /// </summary>
        [Browsable(false)]
        public int ExpandedHeight
        {
            get { return Expanded ? Height : expandedHeight; }
        }

        /// <summary>
        /// Gets the height of the folded box: its title line.
        /// </summary>
        [Browsable(false)]
        public int CollapsedHeight
        {
            get { return TitleHeight; }
        }

        public override string Text
        {
            get { return toggle != null ? toggle.Text : base.Text; }
            set
            {
                if (toggle != null)
                {
                    toggle.Text = value;
                }
            }
        }

        private void HandleToggle(object sender, EventArgs e)
        {
            SuspendLayout();
            foreach (Control child in Controls)
            {
                if (child != toggle)
                {
                    child.Visible = toggle.Checked;
                }
            }
            if (toggle.Checked)
            {
                Height = Math.Max(expandedHeight, CollapsedHeight);
            }
            else
            {
                expandedHeight = Height;
                Height = CollapsedHeight;
            }
            ResumeLayout();
            if (ExpandedChanged != null)
            {
                ExpandedChanged(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// The progress of a task, shown by a <see cref="DataGridViewBackgroundProgressColumn"/>.
    /// </summary>
    public class DataGridViewProgressInformation
    {
        /// <summary>
        /// Gets or sets the part done, in percent (0-100).
        /// </summary>
        public float Progress { get; set; }

        /// <summary>
        /// Gets or sets the text shown over the progress.
        /// </summary>
        public string Status { get; set; }

        public override string ToString()
        {
            return Status ?? string.Empty;
        }
    }

    /// <summary>
    /// A grid column whose cells show a status text over a bar of its progress.
    /// </summary>
    public class DataGridViewBackgroundProgressColumn : DataGridViewColumn
    {
        public DataGridViewBackgroundProgressColumn()
            : base(new DataGridViewBackgroundProgressCell())
        {
        }

        /// <summary>
        /// A cell of the column: its value is a <see cref="DataGridViewProgressInformation"/>.
        /// </summary>
        public class DataGridViewBackgroundProgressCell : DataGridViewTextBoxCell
        {
            public override Type ValueType
            {
                get { return typeof(DataGridViewProgressInformation); }
            }

            protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
            {
                return value != null ? value.ToString() : string.Empty;
            }

            protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
                DataGridViewProgressInformation progress = value as DataGridViewProgressInformation;
                if (progress == null)
                {
                    return;
                }
                Rectangle bar = new Rectangle(cellBounds.X + 2, cellBounds.Y + 2, cellBounds.Width - 5, cellBounds.Height - 5);
                int done = (int)(bar.Width * Math.Max(0f, Math.Min(100f, progress.Progress)) / 100f);
                if (done > 0)
                {
                    Rectangle filled = new Rectangle(DataGridView != null && DataGridView.RightToLeft == RightToLeft.Yes ? bar.Right - done : bar.X, bar.Y, done, bar.Height);
                    using (SolidBrush brush = new SolidBrush(Color.FromArgb(96, SystemColors.Highlight)))
                    {
                        graphics.FillRectangle(brush, filled);
                    }
                }
                bool selected = (cellState & DataGridViewElementStates.Selected) != 0;
                TextRenderer.DrawText(graphics, progress.Status, cellStyle.Font, bar, selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
        }
    }
}

namespace Obnevio.UI.Controls.DataGridView
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    /// <summary>
    /// A cell value that shows an image of an image list.
    /// </summary>
    public class AnimatedImageValue
    {
        public AnimatedImageValue(string imageKey, ImageList imageList)
        {
            this.ImageKey = imageKey;
            this.ImageList = imageList;
        }

        public string ImageKey { get; private set; }

        public ImageList ImageList { get; private set; }

        public Image Image
        {
            get { return ImageList != null && ImageList.Images.ContainsKey(ImageKey) ? ImageList.Images[ImageKey] : null; }
        }

        public override string ToString()
        {
            return ImageKey;
        }
    }

    /// <summary>
    /// A grid column of images that plays animated images (GIF) in its cells.
    /// </summary>
    public class DataGridViewAnimatedGifColumn : DataGridViewImageColumn
    {
        private readonly Timer timer = new Timer();
        private readonly Dictionary<Image, int> frameCounts = new Dictionary<Image, int>();
        private int frame;
        private int sharedFrameCount;

        public DataGridViewAnimatedGifColumn()
        {
            CellTemplate = new DataGridViewAnimatedGifCell();
            CalculateFrameInfoOnTheFly = true;
            timer.Interval = 100;
            timer.Tick += HandleTick;
            timer.Start();
        }

        /// <summary>
        /// Gets or sets whether the frames of each image are counted when it is drawn, rather than
        /// taken from <see cref="SetFrameInformation"/>.
        /// </summary>
        [DefaultValue(true)]
        public bool CalculateFrameInfoOnTheFly { get; set; }

        /// <summary>
        /// Takes the frame count and speed of the animated images from this one.
        /// </summary>
        public void SetFrameInformation(Image image)
        {
            sharedFrameCount = FrameCount(image);
            PropertyItem delays = GetDelays(image);
            if (delays != null && delays.Value.Length >= 4)
            {
                // GIF delays are in hundredths of a second.
                timer.Interval = Math.Max(20, BitConverter.ToInt32(delays.Value, 0) * 10);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }

        internal Image CurrentFrame(Image image)
        {
            // the shared frame information is that of the animated images; a still one keeps its frame
            int count = CalculateFrameInfoOnTheFly || sharedFrameCount == 0 || FrameCount(image) <= 1 ? FrameCount(image) : sharedFrameCount;
            if (count > 1)
            {
                lock (image)
                {
                    image.SelectActiveFrame(FrameDimension.Time, frame % count);
                }
            }
            return image;
        }

        private int FrameCount(Image image)
        {
            int count;
            if (image == null)
            {
                return 0;
            }
            if (!frameCounts.TryGetValue(image, out count))
            {
                count = Array.IndexOf(image.FrameDimensionsList, FrameDimension.Time.Guid) >= 0 ? image.GetFrameCount(FrameDimension.Time) : 1;
                frameCounts[image] = count;
            }
            return count;
        }

        private static PropertyItem GetDelays(Image image)
        {
            const int FrameDelay = 0x5100;
            return image != null && Array.IndexOf(image.PropertyIdList, FrameDelay) >= 0 ? image.GetPropertyItem(FrameDelay) : null;
        }

        private void HandleTick(object sender, EventArgs e)
        {
            if (DataGridView == null || !DataGridView.Visible)
            {
                return;
            }
            // Only a column that has drawn an animated image is redrawn for the next frame.
            foreach (int count in frameCounts.Values)
            {
                if (count > 1)
                {
                    frame++;
                    DataGridView.InvalidateColumn(Index);
                    return;
                }
            }
        }

        /// <summary>
        /// A cell of the column: its value is an image, or an <see cref="AnimatedImageValue"/>.
        /// </summary>
        public class DataGridViewAnimatedGifCell : DataGridViewImageCell
        {
            protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
            {
                AnimatedImageValue named = value as AnimatedImageValue;
                Image image = named != null ? named.Image : value as Image;
                DataGridViewAnimatedGifColumn column = OwningColumn as DataGridViewAnimatedGifColumn;
                return image != null && column != null ? column.CurrentFrame(image) : image;
            }
        }
    }
}

namespace Obnevio.UI.EditPanel
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Edits a true-or-false property with a check box.
    /// </summary>
    public class EditCheckboxControl : EditPanelControlBase
    {
        private readonly AutoSizingCheckBox check = new AutoSizingCheckBox();
        private bool loading;

        public EditCheckboxControl()
        {
            check.Dock = DockStyle.Top;
            check.CheckedChanged += delegate
            {
                if (!loading)
                {
                    Save();
                }
            };
            check.HeightChanged += delegate { Height = check.Height; };
            Controls.Add(check);
            Height = check.Height;
        }

        public override Type ExpectedValueType
        {
            get { return typeof(bool); }
        }

        public override void Load()
        {
            loading = true;
            try
            {
                check.Checked = Value is bool && (bool)Value;
            }
            finally
            {
                loading = false;
            }
        }

        public override void Save()
        {
            Value = check.Checked;
        }

        public override void EditValue()
        {
            if (!ReadOnly)
            {
                check.Checked = !check.Checked;
            }
        }

        public override void EditProperty()
        {
            check.Focus();
        }

        public override int GetHeight(int proposedWidth)
        {
            return check.GetHeight(proposedWidth);
        }

        protected override void OnContextChanged()
        {
            check.Text = Context != null && Context.PropertyDescriptor != null ? Context.PropertyDescriptor.DisplayName : string.Empty;
        }

        protected override void OnReadOnlyChanged()
        {
            check.Enabled = !ReadOnly;
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            Load();
        }
    }

    /// <summary>
    /// Edits a value as text, in a text box: the text its type converter writes, read back by the
    /// converter when the box loses the focus or Enter is pressed. A value the converter can't
    /// read back from text is shown read-only.
    /// </summary>
    public class EditTextboxControl : EditPanelControlBase, Obnevio.ComponentModel.ISupportEditMenu
    {
        private readonly DragDropTextBox box = new DragDropTextBox();
        private bool loading;

        public EditTextboxControl()
        {
            box.Dock = DockStyle.Top;
            box.Validated += delegate { Save(); };
            box.KeyDown += HandleBoxKeyDown;
            Controls.Add(box);
            Height = box.Height;
        }

        /// <summary>
        /// Gets the text box the value is typed in.
        /// </summary>
        public TextBox TextBox
        {
            get { return box; }
        }

        private System.ComponentModel.TypeConverter Converter
        {
            get
            {
                return Context != null && Context.PropertyDescriptor != null ? Context.PropertyDescriptor.Converter
                    : System.ComponentModel.TypeDescriptor.GetConverter(ExpectedValueType);
            }
        }

        private bool CanConvertFromText
        {
            get { return ExpectedValueType == typeof(string) || Converter.CanConvertFrom(Context, typeof(string)); }
        }

        private string ValueText
        {
            get { return Value is string ? (string)Value : Value != null ? Converter.ConvertToString(Context, System.Globalization.CultureInfo.CurrentCulture, Value) : string.Empty; }
        }

        public override void Load()
        {
            loading = true;
            try
            {
                box.Text = ValueText;
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>
        /// Sets the value read from the text; text the converter rejects is reported and the value
        /// shown again.
        /// </summary>
        public override void Save()
        {
            if (loading || box.ReadOnly || box.Text == ValueText)
            {
                return;
            }
            try
            {
                Value = ExpectedValueType == typeof(string) ? box.Text : Converter.ConvertFromString(Context, System.Globalization.CultureInfo.CurrentCulture, box.Text);
            }
            catch (Exception ex)
            {
                Obnevio.Project.BaseProject.ShowErrorMessage(ex.InnerException != null ? ex.InnerException.Message : ex.Message, ex);
                Load();
            }
        }

        public override void EditValue()
        {
            box.SelectAll();
            box.Focus();
        }

        public override int GetHeight(int proposedWidth)
        {
            return box.Height;
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            box.ReadOnly = ReadOnly || !CanConvertFromText;
        }

        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();
            box.ReadOnly = ReadOnly || !CanConvertFromText;
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            Load();
        }

        private void HandleBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                Save();
                SelectNextProperty();
            }
        }

        #region ISupportEditMenu

        public bool CanUndo() { return box.CanUndo(); }

        public bool CanRedo() { return box.CanRedo(); }

        public bool CanCut() { return box.CanCut(); }

        public bool CanCopy() { return box.CanCopy(); }

        public bool CanPaste() { return box.CanPaste(); }

        public bool CanDelete() { return box.CanDelete(); }

        public bool CanSelectAll() { return box.CanSelectAll(); }

        public void Undo() { box.Undo(); }

        public void Redo() { box.Redo(); }

        public void Cut() { box.Cut(); }

        public void Copy() { box.Copy(); }

        public void Paste() { box.Paste(); }

        public void Delete() { box.Delete(); }

        public void SelectAll() { box.SelectAll(); }

        #endregion
    }
}
