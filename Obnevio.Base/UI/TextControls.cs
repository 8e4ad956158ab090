namespace Obnevio.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The edit menu (undo, cut, copy, paste, delete, select all) of a text box.
    /// </summary>
    public class EditContextMenu : ContextMenuStrip
    {
        private readonly Func<TextBoxBase> target;
        private readonly ToolStripItem undo, cut, copy, paste, delete, selectAll;

        public EditContextMenu(Func<TextBoxBase> target)
        {
            this.target = target;
            // The target is asked for anew each time, so the box may be created after the menu or
            // change later.
            undo = Items.Add(UIStrings.Edit_Undo, null, delegate { Target.Undo(); });
            Items.Add(new ToolStripSeparator());
            cut = Items.Add(UIStrings.Edit_Cut, null, delegate { Target.Cut(); });
            copy = Items.Add(UIStrings.Edit_Copy, null, delegate { Target.Copy(); });
            paste = Items.Add(UIStrings.Edit_Paste, null, delegate { Target.Paste(); });
            delete = Items.Add(UIStrings.Edit_Delete, null, delegate { Target.SelectedText = string.Empty; });
            Items.Add(new ToolStripSeparator());
            selectAll = Items.Add(UIStrings.Edit_SelectAll, null, delegate { Target.SelectAll(); });
        }

        private TextBoxBase Target
        {
            get { return target(); }
        }

        protected override void OnOpening(CancelEventArgs e)
        {
            TextBoxBase box = Target;
            // No text box to act on: the menu does not open.
            if (box == null)
            {
                e.Cancel = true;
                return;
            }
            bool editable = !box.ReadOnly && box.Enabled;
            bool selected = box.SelectionLength > 0;
            // The menu follows the reading direction of the box each time it opens.
            this.RightToLeft = box.RightToLeft == RightToLeft.Yes ? RightToLeft.Yes : RightToLeft.No;
            undo.Enabled = editable && box.CanUndo;
            cut.Enabled = editable && selected;
            copy.Enabled = selected;
            paste.Enabled = editable && Clipboard.ContainsText();
            delete.Enabled = editable && selected;
            // Select all is offered only when some text is not yet selected.
            selectAll.Enabled = box.TextLength > 0 && box.SelectionLength < box.TextLength;
            base.OnOpening(e);
        }
    }

    /// <summary>
    /// A text box with its own edit menu and a tooltip that shows text too long to fit.
    /// </summary>
    public class LfTextBox : TextBox
    {
        private static bool enableToolTipsForLongText;
        private bool useInternalContextMenu;
        private ToolTip longTextToolTip;

        /// <summary>
        /// Gets or sets whether the text box shows its own edit menu.
        /// </summary>
        [DefaultValue(false)]
        public bool UseInternalContextMenu
        {
            get { return useInternalContextMenu; }
            set
            {
                useInternalContextMenu = value;
                // Only fills an empty menu slot; a menu set by someone else is kept.
                if (value && ContextMenuStrip == null)
                {
                    ContextMenuStrip = new EditContextMenu(() => this);
                }
                else if (!value && ContextMenuStrip is EditContextMenu)
                {
                    ContextMenuStrip.Dispose();
                    ContextMenuStrip = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the text boxes show their whole text in a tooltip when it is wider
        /// than they are (a setting of the program).
        /// </summary>
        public static bool EnableToolTipsForLongText
        {
            get { return enableToolTipsForLongText; }
            set { enableToolTipsForLongText = value; }
        }

        /// <summary>
        /// Gets or sets the name of the field, as the caption of the dialogs that edit it.
        /// </summary>
        [Localizable(true)]
        [DefaultValue(null)]
        public string CaptionText { get; set; }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            UpdateLongTextToolTip();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            UpdateLongTextToolTip();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateLongTextToolTip();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (longTextToolTip != null)
                {
                    longTextToolTip.Dispose();
                    longTextToolTip = null;
                }
                // Disposes only its own edit menu; a menu set from outside belongs to whoever set
                // it.
                if (ContextMenuStrip is EditContextMenu)
                {
                    ContextMenuStrip.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void UpdateLongTextToolTip()
        {
            // Single-line boxes only; the static setting takes effect on each box at its next
            // mouse enter, text change or resize.
            bool tooLong = enableToolTipsForLongText && !Multiline
                && TextRenderer.MeasureText(Text, Font).Width > ClientSize.Width;
            if (tooLong && longTextToolTip == null)
            {
                // The tooltip is made the first time the text is too long and kept after; later
                // the tip text is set to null to hide it.
                longTextToolTip = new ToolTip();
            }
            if (longTextToolTip != null)
            {
                longTextToolTip.SetToolTip(this, tooLong ? Text : null);
            }
        }
    }

    /// <summary>
    /// A rich text box with the edit menu of <see cref="LfTextBox"/>.
    /// </summary>
    public class LfRichTextBox : RichTextBox
    {
        private bool useInternalContextMenu;

        [DefaultValue(false)]
        public bool UseInternalContextMenu
        {
            get { return useInternalContextMenu; }
            set
            {
                useInternalContextMenu = value;
                if (value && ContextMenuStrip == null)
                {
                    ContextMenuStrip = new EditContextMenu(() => this);
                }
            }
        }
    }

    /// <summary>
    /// A numeric up-down box with the edit menu of <see cref="LfTextBox"/>.
    /// </summary>
    public class LfNumericUpDown : NumericUpDown
    {
        private bool useCustomContextMenu;

        [DefaultValue(false)]
        public bool UseCustomContextMenu
        {
            get { return useCustomContextMenu; }
            set
            {
                useCustomContextMenu = value;
                if (value && ContextMenuStrip == null)
                {
                    // The edit box is looked up when the menu opens; if there is none the menu
                    // does not open.
                    ContextMenuStrip = new EditContextMenu(() => EditBox);
                }
            }
        }

        /// <summary>
        /// Selects the whole number.
        /// </summary>
        public void SelectAll()
        {
            Select(0, Text.Length);
        }

        private TextBoxBase EditBox
        {
            get
            {
                // The first text box among the children is used as the edit box.
                foreach (Control child in Controls)
                {
                    if (child is TextBoxBase)
                    {
                        return (TextBoxBase)child;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>
    /// A masked text box that knows the text it shows while empty.
    /// </summary>
    public class LfMaskedField : MaskedTextBox
    {
        /// <summary>
        /// The text of the empty field: the mask with prompts in place of the characters.
        /// </summary>
        public string MaskAsString
        {
            get
            {
                MaskedTextProvider provider = MaskedTextProvider;
                // A new provider with the same mask and settings holds no input, so its display
                // text shows the prompts only.
                return provider == null ? string.Empty : new MaskedTextProvider(provider.Mask, provider.Culture, provider.AllowPromptAsInput, provider.PromptChar, provider.PasswordChar, provider.AsciiOnly).ToDisplayString();
            }
        }
    }

    /// <summary>
    /// A text box that takes text dropped on it, at the place it is dropped, and answers the
    /// edit menu of the program.
    /// </summary>
    public class DragDropTextBox : LfTextBox, Obnevio.ComponentModel.ISupportEditMenu
    {
        public DragDropTextBox()
        {
            AllowDrop = true;
        }

        /// <summary>
        /// Hides the base CanUndo property with a method and reports false while the box is
        /// read-only.
        /// </summary>
        public new bool CanUndo()
        {
            return !ReadOnly && base.CanUndo;
        }

        public bool CanRedo()
        {
            return false;
        }

        public bool CanCut()
        {
            return !ReadOnly && SelectionLength > 0;
        }

        public bool CanCopy()
        {
            return SelectionLength > 0;
        }

        public bool CanPaste()
        {
            return !ReadOnly && Clipboard.ContainsText();
        }

        public bool CanDelete()
        {
            return !ReadOnly && SelectionLength > 0;
        }

        public bool CanSelectAll()
        {
            return TextLength > 0;
        }

        public void Redo()
        {
        }

        /// <summary>
        /// Removes the selected text.
        /// </summary>
        public void Delete()
        {
            if (!ReadOnly)
            {
                SelectedText = string.Empty;
            }
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            // Offers a copy only of text and only into an editable box.
            e.Effect = !ReadOnly && e.Data.GetDataPresent(DataFormats.Text) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            if (e.Effect != DragDropEffects.None)
            {
                Point client = PointToClient(new Point(e.X, e.Y));
                // Moves the caret to the character under the pointer, so the drop lands there; a
                // negative index becomes 0.
                Select(Math.Max(0, GetCharIndexFromPosition(client)), 0);
            }
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            string text = e.Data.GetData(DataFormats.Text) as string;
            if (!ReadOnly && text != null)
            {
                // Focus first, so the box that takes the text is the one the user sees it in.
                Focus();
                // Replaces the empty selection at the caret set while dragging.
                SelectedText = text;
            }
        }
    }

    /// <summary>
    /// A text box for search text: it shows instructions while empty and tells of a new search
    /// text when the user stops typing or presses Enter.
    /// </summary>
    public class SearchTextBox : UserControl
    {
        private readonly TextBox textBox = new TextBox();
        private readonly Label instructionsLabel = new Label();
        private readonly Timer delay = new Timer();
        private bool onlySearchWhenCompleted = true;
        private bool rightToLeftLayout;
        private string searched = string.Empty;

        public SearchTextBox()
        {
            textBox.BorderStyle = BorderStyle.None;
            textBox.Dock = DockStyle.Fill;
            textBox.TextChanged += HandleTextChanged;
            textBox.KeyDown += HandleKeyDown;
            textBox.GotFocus += delegate { UpdateInstructions(); };
            textBox.LostFocus += delegate { UpdateInstructions(); };
            instructionsLabel.Dock = DockStyle.Fill;
            instructionsLabel.AutoEllipsis = true;
            instructionsLabel.UseMnemonic = false;
            instructionsLabel.ForeColor = SystemColors.GrayText;
            instructionsLabel.Click += delegate { textBox.Focus(); };
            // The label is added first and both fill the control; BringToFront puts it over the
            // text box while the box is empty.
            Controls.Add(instructionsLabel);
            Controls.Add(textBox);
            BorderStyle = BorderStyle.Fixed3D;
            BackColor = SystemColors.Window;
            // Four pixels more than the text box for the Fixed3D border.
            Height = textBox.PreferredHeight + 4;
            // Each change restarts the 400 ms wait, so the search follows only after 400 ms
            // without typing.
            delay.Interval = 400;
            delay.Tick += HandleDelayTick;
            UpdateInstructions();
        }

        /// <summary>
        /// Occurs when the text to search for has changed.
        /// </summary>
        public event EventHandler SearchTextChanged;

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        /// <summary>
        /// Gets or sets the text shown in gray while the box is empty.
        /// </summary>
        [Localizable(true)]
        public string Instructions
        {
            get { return instructionsLabel.Text; }
            set
            {
                instructionsLabel.Text = value;
                UpdateInstructions();
            }
        }

        public Color InstructionsColor
        {
            get { return instructionsLabel.ForeColor; }
            set { instructionsLabel.ForeColor = value; }
        }

        /// <summary>
        /// Gets or sets whether the search waits for Enter (true) or follows the typing.
        /// </summary>
        [DefaultValue(true)]
        public bool OnlySearchWhenCompleted
        {
            get { return onlySearchWhenCompleted; }
            set { onlySearchWhenCompleted = value; }
        }

        [DefaultValue(false)]
        public bool RightToLeftLayout
        {
            get { return rightToLeftLayout; }
            set
            {
                rightToLeftLayout = value;
                // Right-aligned only when the layout flag and RightToLeft.Yes are both set.
                textBox.TextAlign = value && RightToLeft == RightToLeft.Yes ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            }
        }

        public AutoCompleteMode AutoCompleteMode
        {
            get { return textBox.AutoCompleteMode; }
            set { textBox.AutoCompleteMode = value; }
        }

        public AutoCompleteSource AutoCompleteSource
        {
            get { return textBox.AutoCompleteSource; }
            set { textBox.AutoCompleteSource = value; }
        }

        public AutoCompleteStringCollection AutoCompleteCustomSource
        {
            get { return textBox.AutoCompleteCustomSource; }
            set { textBox.AutoCompleteCustomSource = value; }
        }

        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                textBox.BackColor = value;
                instructionsLabel.BackColor = value;
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Focus given to this control is passed to the inner box.
            textBox.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                delay.Dispose();
            }
            base.Dispose(disposing);
        }

        private void UpdateInstructions()
        {
            instructionsLabel.Visible = textBox.TextLength == 0 && !textBox.Focused && !string.IsNullOrEmpty(instructionsLabel.Text);
            if (instructionsLabel.Visible)
            {
                instructionsLabel.BringToFront();
            }
        }

        private void HandleTextChanged(object sender, EventArgs e)
        {
            // Raises TextChanged of this control, whose Text is that of the inner box.
            OnTextChanged(e);
            UpdateInstructions();
            delay.Stop();
            if (!onlySearchWhenCompleted)
            {
                delay.Start();
            }
        }

        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // The key press is dropped so Enter reaches no default button.
                e.SuppressKeyPress = true;
                delay.Stop();
                RaiseSearch();
            }
            else if (e.KeyCode == Keys.Escape && textBox.TextLength > 0)
            {
                e.SuppressKeyPress = true;
                textBox.Clear();
                // Searches at once for the cleared text; a tick started by the clearing finds it
                // already searched.
                RaiseSearch();
            }
        }

        private void HandleDelayTick(object sender, EventArgs e)
        {
            // One search per pause; the next change starts the timer again.
            delay.Stop();
            RaiseSearch();
        }

        private void RaiseSearch()
        {
            // The same text twice raises no event, e.g. Enter pressed twice or a tick after Enter.
            if (textBox.Text == searched)
            {
                return;
            }
            searched = textBox.Text;
            if (SearchTextChanged != null)
            {
                SearchTextChanged(this, EventArgs.Empty);
            }
        }
    }
}
