using System;
using System.ComponentModel;
using System.Windows.Forms;

using Obnevio.UI;
using static Obnevio.UI.MultivaluedControl;


namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Combobox control that displays the choices available for retrieved choice field values
    /// </summary>
    public class ChoiceFieldControl : TokenComboBoxControl, IValueControl
    {
        #region IValueControl Implementation
        MultivaluedItem parent;
        MultivaluedItem IValueControl.Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public string Value
        {
            get { return Text; }
            set
            {
                Text = value;
                // Setting Text raises OnTextChanged, which already reports the change; resetting
                // here makes the next comparison start from the assigned value.
                preValue = Value;
            }
        }
        #endregion

        #region MultivaluedControl.IValueControl Implementation

        /// <summary>
        /// Event that is raised when the value of the control is committed.
        /// </summary>
        public event EventHandler<ChangedEventArgs<string>> ValueCommitted;

        /// <summary>
        /// Event that is raised when the value is changed in the underlying control.
        /// </summary>
        public event EventHandler ValueModified;

        protected virtual void OnValueCommitted(ChangedEventArgs<string> e)
        {
            // Checked because raising an event with no subscribers would throw.
            if (ValueCommitted != null)
                ValueCommitted(this, e);
        }

        protected virtual void OnValueModified()
        {
            if (ValueModified != null)
                ValueModified(this, EventArgs.Empty);
        }
        #endregion

        #region Keyboard Handling

        /// <summary>
        /// Event that is raised in response to key presses on the control that the <see cref="MultivaluedControl"/> will handle.
        /// </summary>
        public event KeyEventHandler KeyPressed;

        protected virtual void OnKeyPressed(KeyEventArgs e)
        {
            if (KeyPressed != null)
                KeyPressed(this, e);
        }

        protected override void OnEnterKeyPressed(KeyEventArgs e)
        {
            // Base handling runs before the list editor is notified of the key.
            base.OnEnterKeyPressed(e);
            OnKeyPressed(e);
        }

        #endregion

        public ChoiceFieldControl()
            : base()
        {
          
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Raised on every text change; the commit waits until the field is left.
            OnValueModified();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            if (preValue != Value)
            {
                OnValueCommitted(new ChangedEventArgs<string>(preValue, Value));
                // Must run after the event so the next commit reports this text as its old value.
                preValue = Value;
            }
        }
        private string preValue;

        /// <summary>
        /// Enter and Shift+Enter go to the multi-value list editor first; if it marks the key
        /// handled, the base dialog-key processing is skipped entirely.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Process key as the MultivaluedControl expects
            if (keyData == Keys.Enter)
            {
                KeyEventArgs ev = new KeyEventArgs(keyData);
                OnKeyPressed(ev);
                if (ev.Handled)
                    return true;
            }
            else if (keyData == (Keys.Shift | Keys.Enter))
            {
                KeyEventArgs ev = new KeyEventArgs(keyData);
                OnKeyPressed(ev);
                if (ev.Handled)
                    return true;
            }

            // Every other key, and any unhandled Enter, falls through to normal dialog-key
            // handling.
            return base.ProcessDialogKey(keyData);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChoiceFieldControl));
            this.SuspendLayout();
            // 
            // ChoiceFieldControl
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "SharePointChoiceFieldControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
