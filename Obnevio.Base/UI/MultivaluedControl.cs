namespace Obnevio.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Obnevio.ComponentModel;

    /// <summary>
    /// A list of values, one row each, with an empty row at the end to add the next one: typing
    /// into it adds a row, emptying a row and leaving it removes it. Enter moves to the next row,
    /// Shift+Enter to the previous one.
    /// </summary>
    public class MultivaluedControl : RtlUserControl, IHeightDependsOnWidth
    {
        private bool readOnly;
        private bool allowReordering;
        private bool autoSizeHeight;
        /// <summary>
        /// True while Values rebuilds the rows. Layout and the ItemAdded, ItemRemoved,
        /// ItemValueChanged and ItemTextChanged events are held back meanwhile.
        /// </summary>
        private bool updating;

        /// <summary>
        /// The control that edits the value of a row.
        /// </summary>
        public interface IValueControl
        {
            /// <summary>
            /// A committed empty value on a row other than the last removes that row, unless the
            /// focus is still inside it.
            /// </summary>
            event EventHandler<ChangedEventArgs<string>> ValueCommitted;

            /// <summary>
            /// Raised on every edit. When it makes the last row non-empty, the next empty row is
            /// added.
            /// </summary>
            event EventHandler ValueModified;

            /// <summary>
            /// Only Enter is acted on. The handler sets Handled when it moves the focus.
            /// </summary>
            event KeyEventHandler KeyPressed;

            /// <summary>
            /// Handlers find the row through this; while it is null they skip the row logic.
            /// </summary>
            MultivaluedItem Parent { get; set; }

            string Value { get; set; }
        }

        public MultivaluedControl()
        {
            AutoScroll = true;
        }

        public event EventHandler<ChangedEventArgs<int>> HeightChanged;

        public event EventHandler ItemAdded;

        public event EventHandler ItemRemoved;

        /// <summary>
        /// Occurs when the text of a row was changed (before it is committed).
        /// </summary>
        public event EventHandler ItemTextChanged;

        /// <summary>
        /// Occurs when the value of a row was committed.
        /// </summary>
        public event EventHandler<ChangedEventArgs<string>> ItemValueChanged;

        /// <summary>
        /// Gets or sets the values of the rows (the empty last row left out).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string[] Values
        {
            // Default-valued rows are left out wherever they sit, so empty strings given to the
            // setter do not come back.
            get
            {
                List<string> values = new List<string>();
                foreach (MultivaluedItem item in Items)
                {
                    if (!IsItemValueDefault(item))
                    {
                        values.Add(item.Value);
                    }
                }
                return values.ToArray();
            }
            set
            {
                updating = true;
                try
                {
                    // Items is a fresh list, so removing from Controls while looping over it is
                    // allowed.
                    foreach (MultivaluedItem item in Items)
                    {
                        RemoveItem(item);
                    }
                    if (value != null)
                    {
                        foreach (string text in value)
                        {
                            CreateNewItem(text);
                        }
                    }
                    // The empty row goes last, so there is always one to type into.
                    CreateNewItem(null);
                }
                finally
                {
                    updating = false;
                }
                // Layout runs once here, after updating is cleared; the calls made inside the loop
                // returned early.
                UpdateLayout();
            }
        }

        /// <summary>
        /// Gets the first row; null when there is only the empty one.
        /// </summary>
        [Browsable(false)]
        public MultivaluedItem FirstItem
        {
            get
            {
                List<MultivaluedItem> items = Items;
                return items.Count > 0 && !IsItemValueDefault(items[0]) ? items[0] : null;
            }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                foreach (MultivaluedItem item in Items)
                {
                    item.UpdateButtons();
                    // Read-only rows get no buttons (UpdateButtons reads ReadOnly) and a disabled
                    // value control.
                    item.ValueControl.Enabled = !value;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the rows have buttons to move them up and down.
        /// </summary>
        [DefaultValue(false)]
        public bool AllowReordering
        {
            get { return allowReordering; }
            set
            {
                allowReordering = value;
                foreach (MultivaluedItem item in Items)
                {
                    item.UpdateButtons();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the control's height follows its rows (up to its maximum size).
        /// </summary>
        [DefaultValue(false)]
        public bool AutoSizeHeight
        {
            get { return autoSizeHeight; }
            set
            {
                autoSizeHeight = value;
                UpdateLayout();
            }
        }

        /// <summary>
        /// Gets or sets whether Enter on the last row goes to the first one.
        /// </summary>
        [DefaultValue(false)]
        public bool WrapEnterKeyNavigation { get; set; }

        /// <summary>
        /// The rows, from the top.
        /// </summary>
        protected List<MultivaluedItem> Items
        {
            get
            {
                List<MultivaluedItem> items = new List<MultivaluedItem>();
                // The order is that of the Controls collection, which CreateNewItem and MoveItem
                // rearrange with SetChildIndex. Children that are not rows are skipped.
                foreach (Control control in Controls)
                {
                    MultivaluedItem item = control as MultivaluedItem;
                    if (item != null)
                    {
                        items.Add(item);
                    }
                }
                return items;
            }
        }

        /// <summary>
        /// Removes the row.
        /// </summary>
        public virtual void Delete(MultivaluedItem item)
        {
            // A row of another control, or one already removed, is ignored.
            if (item == null || !Controls.Contains(item))
            {
                return;
            }
            // IsLast must be read before the removal. Deleting the empty last row makes a new one,
            // so one always stays at the end.
            bool wasLast = IsLast(item);
            RemoveItem(item);
            if (wasLast)
            {
                CreateNewItem(null);
            }
            UpdateLayout();
            OnItemRemoved();
        }

        /// <summary>
        /// Moves the focus to the row after (or before) the one given; null: the first (or last)
        /// row.
        /// </summary>
        public void SelectNextItem(MultivaluedItem current, bool backwards, bool wrap)
        {
            List<MultivaluedItem> items = Items;
            if (items.Count == 0)
            {
                return;
            }
            // A null current starts one step outside the list, so the step lands on the last row
            // going back and the first going forward. A row not in the list gives -1, so going
            // forward reaches the first row. With three rows and the last current, going forward
            // gives index 3: with wrap it becomes 0, without wrap nothing happens.
            int index = current == null ? (backwards ? items.Count : -1) : items.IndexOf(current);
            index += backwards ? -1 : 1;
            if (index < 0 || index >= items.Count)
            {
                if (!wrap)
                {
                    return;
                }
                index = backwards ? items.Count - 1 : 0;
            }
            items[index].ValueControl.Focus();
        }

        /// <summary>
        /// The height that shows all the rows.
        /// </summary>
        public int GetSuggestedHeight()
        {
            int height = Padding.Vertical;
            foreach (MultivaluedItem item in Items)
            {
                height += item.Height + item.Margin.Vertical;
            }
            // Adds the border as Height minus ClientSize.Height. Two rows 22 high with a bottom
            // margin of 2, no padding and a 2-pixel border on each side give 24 + 24 + 4 = 52.
            return height + (Height - ClientSize.Height);
        }

        /// <summary>
        /// Row heights do not follow the width, so the proposed width is ignored.
        /// </summary>
        public int GetHeight(int proposedWidth)
        {
            return GetSuggestedHeight();
        }

        /// <summary>
        /// Makes the control that edits a row's value: a text box unless overridden. It must
        /// implement <see cref="IValueControl"/>.
        /// </summary>
        protected virtual Control CreateValueControl()
        {
            return new ValueTextBox();
        }

        /// <summary>
        /// Adds a row with the value before the empty last row.
        /// </summary>
        protected virtual MultivaluedItem CreateNewItem(string value)
        {
            Control valueControl = CreateValueControl();
            // The cast throws InvalidCastException when an override returns a control without
            // IValueControl.
            IValueControl valued = (IValueControl)valueControl;
            MultivaluedItem item = new MultivaluedItem(this, valueControl);
            // Parent and Value are set before the handlers are attached, so the initial value
            // raises no ValueModified here and cannot add an extra empty row.
            valued.Parent = item;
            if (value != null)
            {
                valued.Value = value;
            }
            valued.ValueCommitted += HandleValueCommitted;
            valued.ValueModified += HandleValueModified;
            valued.KeyPressed += HandleKeyPressed;
            valueControl.Enabled = !readOnly;
            // Added at the end of Controls, so it is at the bottom of Items.
            Controls.Add(item);
            List<MultivaluedItem> items = Items;
            // After the add, the row before the new one is the previous last row. If that is the
            // empty row, a row with a value takes its index and the empty row shifts below it. A
            // null value (a new empty row) stays last.
            MultivaluedItem empty = items.Count > 1 ? items[items.Count - 2] : null;
            if (value != null && empty != null && IsItemValueDefault(empty))
            {
                Controls.SetChildIndex(item, Controls.GetChildIndex(empty));
            }
            UpdateLayout();
            return item;
        }

        /// <summary>
        /// True when the row holds no value (the empty row).
        /// </summary>
        protected virtual bool IsItemValueDefault(MultivaluedItem item)
        {
            return string.IsNullOrEmpty(item.Value);
        }

        protected virtual void OnItemAdded()
        {
            if (ItemAdded != null && !updating)
            {
                ItemAdded(this, EventArgs.Empty);
            }
        }

        protected virtual void OnItemRemoved()
        {
            if (ItemRemoved != null && !updating)
            {
                ItemRemoved(this, EventArgs.Empty);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // The empty row is made once the subclass is set up to make its value control.
            if (Items.Count == 0)
            {
                CreateNewItem(null);
            }
            base.OnLoad(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The rows take the new width.
            UpdateLayout();
        }

        internal void MoveItem(MultivaluedItem item, int offset)
        {
            List<MultivaluedItem> items = Items;
            int index = items.IndexOf(item) + offset;
            // A row never moves past either end or onto an empty row, so the empty row stays last.
            if (index < 0 || index >= items.Count || IsItemValueDefault(items[index]))
            {
                return;
            }
            Controls.SetChildIndex(item, Controls.GetChildIndex(items[index]));
            UpdateLayout();
            item.ValueControl.Focus();
            // The order changed but the value did not; the event still fires, with the same old
            // and new value.
            OnItemValueChanged(new ChangedEventArgs<string>(item.Value, item.Value));
        }

        internal bool IsLast(MultivaluedItem item)
        {
            List<MultivaluedItem> items = Items;
            return items.Count > 0 && items[items.Count - 1] == item;
        }

        private void RemoveItem(MultivaluedItem item)
        {
            // The handlers come off before disposal, so the row's control holds no references back
            // to this control. No empty row is added and no layout is done here; callers do that.
            IValueControl valued = (IValueControl)item.ValueControl;
            valued.ValueCommitted -= HandleValueCommitted;
            valued.ValueModified -= HandleValueModified;
            valued.KeyPressed -= HandleKeyPressed;
            Controls.Remove(item);
            item.Dispose();
        }

        private void UpdateLayout()
        {
            if (updating)
            {
                return;
            }
            // AutoScrollPosition.Y is negative once scrolled, so the rows are placed at their
            // scrolled positions.
            int top = Padding.Top + AutoScrollPosition.Y;
            int width = ClientSize.Width - Padding.Horizontal;
            SuspendLayout();
            foreach (MultivaluedItem item in Items)
            {
                // The width is clamped at 0 when the margins exceed the client width.
                item.SetBounds(Padding.Left + item.Margin.Left, top + item.Margin.Top, Math.Max(0, width - item.Margin.Horizontal), item.Height);
                item.UpdateButtons();
                top += item.Height + item.Margin.Vertical;
            }
            ResumeLayout();
            if (autoSizeHeight)
            {
                int old = Height;
                int height = GetSuggestedHeight();
                // A MaximumSize.Height of 0 means no limit.
                if (MaximumSize.Height > 0)
                {
                    height = Math.Min(height, MaximumSize.Height);
                }
                // HeightChanged fires only on a real change, with the old and new height.
                if (height != old)
                {
                    Height = height;
                    if (HeightChanged != null)
                    {
                        HeightChanged(this, new ChangedEventArgs<int>(old, height));
                    }
                }
            }
        }

        private void OnItemValueChanged(ChangedEventArgs<string> e)
        {
            if (ItemValueChanged != null && !updating)
            {
                ItemValueChanged(this, e);
            }
        }

        private void HandleValueModified(object sender, EventArgs e)
        {
            MultivaluedItem item = ((IValueControl)sender).Parent;
            // Only the last row adds a row; edits to other rows just raise ItemTextChanged.
            if (item != null && IsLast(item) && !IsItemValueDefault(item))
            {
                // Typing into the empty row makes it a value row and adds the next empty one.
                CreateNewItem(null);
                OnItemAdded();
            }
            if (ItemTextChanged != null && !updating)
            {
                ItemTextChanged(this, EventArgs.Empty);
            }
        }

        private void HandleValueCommitted(object sender, ChangedEventArgs<string> e)
        {
            MultivaluedItem item = ((IValueControl)sender).Parent;
            // A row other than the last that is left empty is deleted, unless the focus is still
            // inside its control. Delete raises ItemRemoved instead of ItemValueChanged. The empty
            // last row is never deleted here.
            if (item != null && !IsLast(item) && IsItemValueDefault(item) && !item.ValueControl.ContainsFocus)
            {
                Delete(item);
                return;
            }
            OnItemValueChanged(e);
        }

        private void HandleKeyPressed(object sender, KeyEventArgs e)
        {
            MultivaluedItem item = ((IValueControl)sender).Parent;
            if (e.KeyCode == Keys.Return)
            {
                // Shift+Enter goes back; wrapping follows WrapEnterKeyNavigation.
                SelectNextItem(item, e.Shift, WrapEnterKeyNavigation);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The text box of a row of the default kind.
        /// </summary>
        private sealed class ValueTextBox : TextBox, IValueControl
        {
            /// <summary>
            /// The last value reported or set. ValueCommitted fires only when the text differs from
            /// it.
            /// </summary>
            private string committed = string.Empty;

            public event EventHandler<ChangedEventArgs<string>> ValueCommitted;

            public event EventHandler ValueModified;

            public event KeyEventHandler KeyPressed;

            MultivaluedItem IValueControl.Parent { get; set; }

            public string Value
            {
                get { return Text; }
                set
                {
                    Text = value;
                    // Text set from code counts as committed, so leaving the box afterwards
                    // reports nothing. Reading Text back keeps committed equal to what the box
                    // actually holds.
                    committed = Text;
                }
            }

            protected override void OnTextChanged(EventArgs e)
            {
                base.OnTextChanged(e);
                if (ValueModified != null)
                {
                    ValueModified(this, e);
                }
            }

            protected override void OnLeave(EventArgs e)
            {
                base.OnLeave(e);
                if (Text != committed)
                {
                    string old = committed;
                    committed = Text;
                    if (ValueCommitted != null)
                    {
                        ValueCommitted(this, new ChangedEventArgs<string>(old, committed));
                    }
                }
            }

            protected override bool ProcessDialogKey(Keys keyData)
            {
                // The key code is masked so that Shift+Enter matches too. A handled key returns
                // true, which keeps Enter out of the form's own dialog key handling.
                if ((keyData & Keys.KeyCode) == Keys.Return && KeyPressed != null)
                {
                    KeyEventArgs args = new KeyEventArgs(keyData);
                    KeyPressed(this, args);
                    if (args.Handled)
                    {
                        return true;
                    }
                }
                return base.ProcessDialogKey(keyData);
            }
        }
    }

    /// <summary>
    /// A row of a <see cref="MultivaluedControl"/>: the value's control and the row's buttons.
    /// </summary>
    public class MultivaluedItem : UserControl
    {
        private const int ButtonWidth = 20;
        private readonly MultivaluedControl owner;
        private readonly Button delete = new Button(), up = new Button(), down = new Button();

        internal MultivaluedItem(MultivaluedControl owner, Control valueControl)
        {
            this.owner = owner;
            this.ValueControl = valueControl;
            // Rows are at least 22 high, and the buttons take the row's height.
            Height = Math.Max(valueControl.Height, 22);
            // The bottom margin of 2 is the gap between rows, which the owner's layout adds.
            Margin = new Padding(0, 0, 0, 2);
            foreach (Button button in new[] { delete, up, down })
            {
                button.FlatStyle = FlatStyle.Flat;
                button.FlatAppearance.BorderSize = 0;
                // The buttons are out of the tab order, so Tab moves between value controls only.
                button.TabStop = false;
                button.Size = new Size(ButtonWidth, Height);
                Controls.Add(button);
            }
            delete.Text = "\u00D7";
            up.Text = "\u25B2";
            down.Text = "\u25BC";
            delete.Click += delegate { owner.Delete(this); };
            up.Click += delegate { owner.MoveItem(this, -1); };
            down.Click += delegate { owner.MoveItem(this, 1); };
            Controls.Add(valueControl);
        }

        /// <summary>
        /// Gets the control that edits the row's value.
        /// </summary>
        public Control ValueControl { get; private set; }

        public string Value
        {
            get { return ((MultivaluedControl.IValueControl)ValueControl).Value; }
            set { ((MultivaluedControl.IValueControl)ValueControl).Value = value; }
        }

        internal void UpdateButtons()
        {
            bool last = owner.IsLast(this);
            // The empty last row and read-only rows show no buttons.
            bool editable = !owner.ReadOnly && !last;
            delete.Visible = editable;
            up.Visible = down.Visible = editable && owner.AllowReordering;
            // Room is reserved for the buttons even when they are hidden, so the value controls
            // line up across rows. At a width of 300 with reordering, 60 goes to the buttons and
            // 240 to the value.
            int buttons = (owner.AllowReordering ? 3 : 1) * ButtonWidth;
            int width = Math.Max(0, ClientSize.Width - buttons);
            // Right to left, the buttons sit at the left edge and the value control after them.
            bool rtl = RightToLeft == RightToLeft.Yes;
            ValueControl.SetBounds(rtl ? buttons : 0, 0, width, Height);
            int x = rtl ? 0 : width;
            foreach (Button button in owner.AllowReordering ? new[] { up, down, delete } : new[] { delete })
            {
                button.SetBounds(x, 0, ButtonWidth, Height);
                x += ButtonWidth;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // owner is null until the constructor body runs, so a resize raised before that is
            // skipped.
            if (owner != null)
            {
                UpdateButtons();
            }
        }
    }
}
