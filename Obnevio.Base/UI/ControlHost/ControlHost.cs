namespace Obnevio.UI.ControlHost
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A control that edits a value and is shown by a <see cref="GenericControlHost{TControl, TValue}"/>.
    /// </summary>
    public interface IControlHostControl<TControl, TValue>
        where TControl : GenericControlBase
    {
        TValue Value { get; set; }
    }

    /// <summary>
    /// The base of controls shown in a drop-down by a host: an accept and a cancel button close
    /// it (Enter and Escape press them), and it stays open while it shows a dialog of its own.
    /// </summary>
    public class GenericControlBase : UserControl
    {
        private bool readOnly;

        /// <summary>
        /// Occurs when the control is done: accepted (true) or cancelled (false).
        /// </summary>
        public event EventHandler<EventArgs<bool>> Closing;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IButtonControl AcceptButton { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IButtonControl CancelButton { get; set; }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                if (readOnly != value)
                {
                    readOnly = value;
                    OnReadOnlyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the control shows a dialog or menu, during which its drop-down
        /// stays open.
        /// </summary>
        [Browsable(false)]
        public bool IsShowingDialog { get; set; }

        /// <summary>
        /// Called each time the control is shown.
        /// </summary>
        public virtual void Initialize()
        {
        }

        protected virtual void OnReadOnlyChanged()
        {
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Enter && AcceptButton != null)
            {
                AcceptButton.PerformClick();
                return true;
            }
            if (keyData == Keys.Escape && CancelButton != null)
            {
                CancelButton.PerformClick();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            e.Control.Click += HandleChildClick;
        }

        private void HandleChildClick(object sender, EventArgs e)
        {
            if (sender == AcceptButton && !readOnly)
            {
                RaiseClosing(true);
            }
            else if (sender == CancelButton || sender == AcceptButton)
            {
                RaiseClosing(false);
            }
        }

        private void RaiseClosing(bool accepted)
        {
            if (Closing != null)
            {
                Closing(this, new EventArgs<bool>(accepted));
            }
        }
    }

    /// <summary>
    /// Shows a control that edits a value in a drop-down under another control; the value is
    /// taken when the control is accepted.
    /// </summary>
    public class GenericControlHost<TControl, TValue> : Component
        where TControl : GenericControlBase, IControlHostControl<TControl, TValue>, new()
    {
        private readonly TControl control = new TControl();
        private readonly ToolStripDropDown dropDown = new ToolStripDropDown();
        private TValue value;

        public GenericControlHost()
        {
            ToolStripControlHost host = new ToolStripControlHost(control) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = control.Size };
            dropDown.Padding = Padding.Empty;
            dropDown.Items.Add(host);
            dropDown.Closing += (sender, e) => e.Cancel = control.IsShowingDialog && e.CloseReason != ToolStripDropDownCloseReason.CloseCalled;
            control.Closing += HandleControlClosing;
            control.SizeChanged += delegate { host.Size = control.Size; };
        }

        /// <summary>
        /// Occurs when the user accepted a new value.
        /// </summary>
        public event EventHandler<ChangedEventArgs<TValue>> ValueAccepted;

        /// <summary>
        /// Gets the control shown.
        /// </summary>
        public TControl Control
        {
            get { return control; }
        }

        public TValue Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public bool ReadOnly
        {
            get { return control.ReadOnly; }
            set { control.ReadOnly = value; }
        }

        /// <summary>
        /// Shows the control, with the value, under the owner.
        /// </summary>
        public void Show(Control owner)
        {
            control.Value = value;
            control.RightToLeft = owner.RightToLeft;
            control.Initialize();
            dropDown.Show(owner, new Point(0, owner.Height));
        }

        public void Close()
        {
            dropDown.Close(ToolStripDropDownCloseReason.CloseCalled);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                dropDown.Dispose();
            }
            base.Dispose(disposing);
        }

        private void HandleControlClosing(object sender, EventArgs<bool> e)
        {
            if (e.Value)
            {
                TValue old = value;
                value = control.Value;
                if (ValueAccepted != null)
                {
                    ValueAccepted(this, new ChangedEventArgs<TValue>(old, value));
                }
            }
            Close();
        }
    }
}
