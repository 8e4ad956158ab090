namespace Obnevio.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A combo box that fills its list only when it is first dropped down (delay loading), shows
    /// an instruction while nothing is chosen, and tells of a new value with old and new item.
    /// </summary>
    public class ComboBoxEx : ComboBox
    {
        private string instructionText;
        private Color instructionTextColor = SystemColors.GrayText;
        private Font instructionTextFont;
        private bool shouldDelayLoad;
        private bool loading;
        private object lastItem;

        /// <summary>
        /// Fills the list on a delay load: handlers add the items and may pick the one selected.
        /// </summary>
        public class DelayLoadEventArgs : EventArgs
        {
            private readonly List<object> items = new List<object>();

            public DelayLoadEventArgs(object selectedItem)
            {
                this.SelectedItem = selectedItem;
            }

            /// <summary>
            /// Gets or sets the item selected once the list is filled; at first the one selected
            /// before.
            /// </summary>
            public object SelectedItem { get; set; }

            public IList<object> Items
            {
                get { return items; }
            }

            public void Add(object item)
            {
                items.Add(item);
            }
        }

        /// <summary>
        /// The selected item before and after a change.
        /// </summary>
        public class ValueChangedEventArgs : ChangedEventArgs<object>
        {
            public ValueChangedEventArgs(object oldValue, object newValue)
                : base(oldValue, newValue)
            {
            }
        }

        /// <summary>
        /// Occurs when the list is to be filled.
        /// </summary>
        public event EventHandler<DelayLoadEventArgs> DelayLoadData;

        /// <summary>
        /// Occurs after the list was filled by a delay load.
        /// </summary>
        public event EventHandler AfterDataDelayLoaded;

        /// <summary>
        /// Occurs when another item was selected.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        /// <summary>
        /// Gets or sets a loader called before the <see cref="DelayLoadData"/> handlers.
        /// </summary>
        [Browsable(false)]
        public EventHandler<DelayLoadEventArgs> UserDelayLoadData { get; set; }

        /// <summary>
        /// Gets or sets whether the list is filled; clearing it makes the next drop-down (or
        /// <see cref="UpdateList"/>) fill it again.
        /// </summary>
        [DefaultValue(false)]
        public bool IsDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the list is filled on demand even without a loader, by
        /// <see cref="OnDelayLoadData"/>.
        /// </summary>
        [DefaultValue(false)]
        public bool ShouldDelayLoad
        {
            get { return shouldDelayLoad || DelayLoadData != null || UserDelayLoadData != null; }
            set { shouldDelayLoad = value; }
        }

        /// <summary>
        /// Gets or sets whether a failed delay load is shown in a message box (else it is thrown).
        /// </summary>
        [DefaultValue(false)]
        public bool ShowMessageBoxOnDelayLoadError { get; set; }

        /// <summary>
        /// Gets or sets how much wider than the box the drop-down may grow to show its items.
        /// </summary>
        [DefaultValue(0)]
        public int DropDownMaxExtraWidth { get; set; }

        /// <summary>
        /// Gets or sets the text shown while no item is selected.
        /// </summary>
        [Localizable(true)]
        public string InstructionText
        {
            get { return instructionText; }
            set
            {
                instructionText = value;
                Invalidate();
            }
        }

        public Color InstructionTextColor
        {
            get { return instructionTextColor; }
            set { instructionTextColor = value; }
        }

        public Font InstructionTextFont
        {
            get { return instructionTextFont ?? Font; }
            set { instructionTextFont = value; }
        }

        /// <summary>
        /// Selects the item equal to the one given. When it is not in the list and
        /// <paramref name="addIfMissing"/> is set, it is added; a list not loaded yet then holds
        /// only that item until it is dropped down.
        /// </summary>
        public void SelectItem(object item, bool addIfMissing)
        {
            int index = item == null ? -1 : IndexOfItem(item);
            if (index < 0 && item != null && addIfMissing)
            {
                if (!IsDataLoaded && ShouldDelayLoad)
                {
                    Items.Clear();
                }
                index = Items.Add(item);
            }
            SelectedIndex = index;
        }

        /// <summary>
        /// Fills the list now when it is not loaded.
        /// </summary>
        public void UpdateList()
        {
            if (!IsDataLoaded && ShouldDelayLoad && !loading)
            {
                LoadData();
            }
        }

        /// <summary>
        /// Raises the delay-load events; override to fill the list in a subclass.
        /// </summary>
        protected virtual void OnDelayLoadData(DelayLoadEventArgs e)
        {
            if (UserDelayLoadData != null)
            {
                UserDelayLoadData(this, e);
            }
            if (DelayLoadData != null)
            {
                DelayLoadData(this, e);
            }
        }

        protected virtual void OnValueChanged(ValueChangedEventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        protected override void OnDropDown(EventArgs e)
        {
            UpdateList();
            if (DropDownMaxExtraWidth > 0)
            {
                int widest = Width;
                foreach (object item in Items)
                {
                    widest = Math.Max(widest, TextRenderer.MeasureText(GetItemText(item), Font).Width + SystemInformation.VerticalScrollBarWidth + 4);
                }
                DropDownWidth = Math.Min(widest, Width + DropDownMaxExtraWidth);
            }
            base.OnDropDown(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (loading)
            {
                return;
            }
            object old = lastItem;
            lastItem = SelectedItem;
            if (!Equals(old, lastItem))
            {
                OnValueChanged(new ValueChangedEventArgs(old, lastItem));
            }
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            UpdateList();
            base.OnMouseWheel(e);
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // WM_PAINT: the instruction is drawn over the empty box.
            if (m.Msg == 0x000F && SelectedIndex < 0 && string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(instructionText))
            {
                using (Graphics g = CreateGraphics())
                {
                    Rectangle bounds = new Rectangle(2, 1, Width - SystemInformation.VerticalScrollBarWidth - 4, Height - 2);
                    TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix
                        | (RightToLeft == RightToLeft.Yes ? TextFormatFlags.Right | TextFormatFlags.RightToLeft : TextFormatFlags.Left);
                    TextRenderer.DrawText(g, instructionText, InstructionTextFont, bounds, instructionTextColor, flags);
                }
            }
        }

        private int IndexOfItem(object item)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Equals(Items[i], item))
                {
                    return i;
                }
            }
            return -1;
        }

        private void LoadData()
        {
            DelayLoadEventArgs args = new DelayLoadEventArgs(SelectedItem);
            loading = true;
            try
            {
                OnDelayLoadData(args);
                BeginUpdate();
                Items.Clear();
                foreach (object item in args.Items)
                {
                    Items.Add(item);
                }
                EndUpdate();
                IsDataLoaded = true;
                SelectedIndex = args.SelectedItem == null ? -1 : IndexOfItem(args.SelectedItem);
            }
            catch (Exception ex)
            {
                if (!ShowMessageBoxOnDelayLoadError)
                {
                    throw;
                }
                RtlMessageBox.ShowError(this, ex.Message, FindForm() != null ? FindForm().Text : string.Empty);
            }
            finally
            {
                loading = false;
            }
            object old = lastItem;
            lastItem = SelectedItem;
            if (!Equals(old, lastItem))
            {
                OnValueChanged(new ValueChangedEventArgs(old, lastItem));
            }
            if (IsDataLoaded && AfterDataDelayLoaded != null)
            {
                AfterDataDelayLoaded(this, EventArgs.Empty);
            }
        }
    }
}
