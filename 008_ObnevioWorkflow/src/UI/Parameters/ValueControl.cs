/*
 * Edits one or several string values, shown either in a single token textbox or in a multivalued
 * list depending on AllowMultipleValues, with only one of the two visible. Both editors share
 * handlers: token editor, dialog and menu events toggle IsShowingDialog, token customization is
 * forwarded to CustomizeTokens, and text or item changes rerun validation. Validation raises
 * RequestValidation with the current values, shows the returned message on the error button and
 * enables OK only when that message is empty. The activity proxy is handed to both editors as the
 * source of their tokens.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Obnevio.UI;
using Obnevio.UI.ControlHost;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI.Parameters
{
    public partial class ValueControl : GenericControlBase, IControlHostControl<ValueControl, string[]>
    {
        private IActivityProxyEx activity;
        /// <summary>
        /// The defaults describe a single-value editor with tokens on. The setters below act only
        /// on a change, so assigning the default again does nothing.
        /// </summary>
        private bool allowMultipleValues = false;
        private bool allowTokens = true;

        public ValueControl()
            : base()
        {
            InitializeComponent();

            this.uxValue.BeforeShowTokenEditor += this.HandleBeforeShowTokenEditor;
            this.uxValue.AfterShowTokenEditor += this.HandleAfterShowTokenEditor;
            this.uxValue.BeforeShowTokenDialog += this.HandleBeforeShowTokenDialog;
            this.uxValue.AfterShowTokenDialog += this.HandleAfterShowTokenDialog;
            this.uxValue.ShowingMenu += this.HandleShowingTokenMenu;
            this.uxValue.TokenMenuClosed += this.HandleTokenMenuClosed;
            this.uxValue.TextBox.TextChanged += this.Value_TextChanged;

            this.uxValues.BeforeShowTokenEditor += this.HandleBeforeShowTokenEditor;
            this.uxValues.AfterShowTokenEditor += this.HandleAfterShowTokenEditor;
            this.uxValues.BeforeShowTokenDialog += this.HandleBeforeShowTokenDialog;
            this.uxValues.AfterShowTokenDialog += this.HandleAfterShowTokenDialog;
            this.uxValues.ShowingMenu += this.HandleShowingTokenMenu;
            this.uxValues.TokenMenuClosed += this.HandleTokenMenuClosed;
            // Growth or shrinking of the list resizes the whole control through UpdateHeight.
            this.uxValues.HeightChanged += this.Values_HeightChanged;
            this.uxValues.ItemAdded += this.Values_ItemAdded;
            this.uxValues.ItemRemoved += this.Values_ItemRemoved;
            this.uxValues.ItemTextChanged += this.Values_ItemTextChanged;

            // Caps the list at 600 pixels high, and UpdateHeight uses the list height, so the
            // control's height stays bounded however many items are added.
            this.uxValues.MaximumSize = new Size(10000, 600);

            // Both editors feed one handler, which passes the request on only while tokens are
            // allowed.
            this.uxValue.CustomizeTokens += this.HandleCustomizeTokens;
            this.uxValues.CustomizeTokens += this.HandleCustomizeTokens;

            // Enter triggers OK and Escape triggers Cancel. This must follow InitializeComponent,
            // which creates the buttons.
            this.AcceptButton = this.uxOK;
            this.CancelButton = this.uxCancel;
        }

        public event EventHandler<RequestEventArgs<TokenCollection>> CustomizeTokens;

        /// <summary>
        /// Handlers get an empty request value and the current values, and they set the request
        /// value to an error message. A null or empty message counts as valid.
        /// </summary>
        public event EventHandler<RequestEventArgs<string, string[]>> RequestValidation;

        public string Instructions
        {
            get
            {
                return this.uxInstructions.Text;
            }

            set
            {
                // The width is the label minus 6 with a floor of 200: a 260-pixel label gives 254,
                // and a 150-pixel label gives 200.
                this.uxInstructions.Text = value;

                // Prevent a specific problem with the width after changing the instructions.
                this.Width = Math.Max(this.uxInstructions.Width - 6, 200);
            }
        }

        public string[] Value
        {
            get
            {
                if (this.AllowMultipleValues)
                {
                    return this.uxValues.Values;
                }
                else
                {
                    // In single mode the getter wraps the textbox text in a one-element array, so
                    // it never returns an empty array.
                    return new string[]{ this.uxValue.Value };
                }
            }

            set
            {
                if (this.AllowMultipleValues)
                {
                    this.uxValues.Values = value;
                }
                else
                {
                    // Single mode keeps only the first element, so {"a","b"} shows "a". A null or
                    // empty array clears the textbox.
                    this.uxValue.Value = value != null && value.Length > 0 ? value[0] : string.Empty;
                }

                // Validates after every assignment so that the error and OK state reflect the
                // assigned value.
                this.Validate();
            }
        }

        public bool AllowMultipleValues
        {
            get
            {
                return this.allowMultipleValues;
            }

            set
            {
                if (this.allowMultipleValues != value)
                {
                    // Values are not copied between the two editors, so after a switch Value reads
                    // whichever editor is now visible.
                    this.allowMultipleValues = value;

                    this.uxValue.Visible = !this.allowMultipleValues;
                    this.uxValues.Visible = this.allowMultipleValues;

                    this.UpdateHeight();
                }
            }
        }

        public bool AllowTokens
        {
            get
            {
                return this.allowTokens;
            }

            set
            {
                if (this.allowTokens != value)
                {
                    this.allowTokens = value;

                    // Both editors get the setting, so it still holds after switching modes.
                    this.uxValue.DisableFeatures = !this.allowTokens;
                    this.uxValue.ShowTokenButton = this.allowTokens;

                    this.uxValues.DisableFeatures = !this.allowTokens;
                    this.uxValues.ShowTokenButton = this.allowTokens;
                }
            }
        }

        public IActivityProxyEx Activity
        {
            get
            {
                return this.activity;
            }

            set
            {
                if (this.activity != value)
                {
                    this.activity = value;

                    if (this.activity == null)
                    {
                        // With no activity, the textbox drops its proxy tokens and the list gets a
                        // null activity.
                        this.uxValue.ClearProxyTokens();
                        this.uxValues.Activity = null;
                    }
                    else
                    {
                        this.uxValue.Proxy = this.activity;
                        this.uxValues.Activity = this.activity;
                    }

                    // Reparses so that token text already in the textbox is recognized against the
                    // new proxy, or against none.
                    this.uxValue.TextBox.ReparseTokens();
                }
                else
                {
                    // Assigning the same activity again refreshes the tokens instead of doing
                    // nothing.
                    this.RefreshTokens();
                }
            }
        }

        public bool IsValueValid
        {
            get
            {
                // True when the last validation or ResetValidation left no message.
                return string.IsNullOrEmpty(this.uxError.ErrorMessage);
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            if (this.AllowMultipleValues)
            {
                // In multi mode, the first item's textbox gets focus with its text selected. An
                // empty list takes focus itself.
                MultivaluedItem item = this.uxValues.FirstItem;

                if (item != null)
                {
                    ((TokenTextboxWithMenu)item.ValueControl).SelectAll();
                    ((TokenTextboxWithMenu)item.ValueControl).TextBox.Focus();
                }
                else
                {
                    this.uxValues.Focus();
                }
            }
            else
            {
                this.uxValue.SelectAll();
                this.uxValue.Focus();
            }
        }

        /// <summary>
        /// Refreshes the tokens in the user control.
        /// </summary>
        public void RefreshTokens()
        {
            // Clearing Proxy and setting it back makes the textbox reload its tokens even though
            // the activity is unchanged.
            this.uxValue.Proxy = null;
            this.uxValue.Proxy = this.activity;
            this.uxValue.TextBox.ReparseTokens();

            this.uxValues.RefreshTokens();
        }

        public void ResetValidation()
        {
            // Clears the error and re-enables OK without asking RequestValidation. The next value
            // or text change validates again.
            this.uxError.ErrorMessage = string.Empty;
            this.uxOK.Enabled = true;
        }

        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();

            this.uxValue.ReadOnly = this.ReadOnly;
            this.uxValues.ReadOnly = this.ReadOnly;

            this.uxOK.Text = this.ReadOnly ? Obnevio.Workflow.Resources.Button_Close : Obnevio.Workflow.Resources.Button_OK;
            this.uxCancel.Visible = !this.ReadOnly;
        }

        private void HandleBeforeShowTokenEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A cancelled event sets the flag to false. Otherwise the flag stays true until the
            // matching After handler clears it and takes focus back.
            this.IsShowingDialog = !e.Cancel;
        }

        private void HandleAfterShowTokenEditor(object sender, EventArgs e)
        {
            this.IsShowingDialog = false;

            this.Focus();
        }

        private void HandleBeforeShowTokenDialog(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.IsShowingDialog = !e.Cancel;
        }

        private void HandleAfterShowTokenDialog(object sender, EventArgs e)
        {
            this.IsShowingDialog = false;

            this.Focus();
        }

        private void HandleShowingTokenMenu(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.IsShowingDialog = !e.Cancel;
        }

        private void HandleTokenMenuClosed(object sender, EventArgs e)
        {
            // Unlike the editor and dialog handlers, closing the menu clears the flag but does not
            // refocus the control.
            this.IsShowingDialog = false;
        }

        private void Values_HeightChanged(object sender, ChangedEventArgs<int> e)
        {
            this.UpdateHeight();
        }

        private void UpdateHeight()
        {
            int bottom = this.AllowMultipleValues ? 
                this.uxValues.Top + this.uxValues.Height + this.uxValues.Margin.Bottom :
                this.uxValue.Top + this.uxValue.Height + this.uxValue.Margin.Bottom;

            // Example: a list with top 40, height 100 and bottom margin 3 gives a bottom of 143.
            // With an OK top margin of 3 and OK height 23, Height becomes 169.
            this.Height = bottom + this.uxOK.Margin.Top + this.uxOK.Height;
        }
        private void Validate()
        {
            if (this.RequestValidation != null)
            {
                // Passes Value, which in single mode is always a one-element array.
                var e = new RequestEventArgs<string, string[]>(string.Empty, this.Value);
                this.RequestValidation(this, e);

                this.uxError.ErrorMessage = e.Value;
                // OK stays disabled while the handler returns a non-empty message.
                this.uxOK.Enabled = string.IsNullOrEmpty(e.Value);
            }
            else
            {
                // With no subscribers every value is accepted.
                this.uxError.ErrorMessage = string.Empty;
                this.uxOK.Enabled = true;
            }
        }

        private void HandleCustomizeTokens(object sender, RequestEventArgs<TokenCollection> e)
        {
            // While AllowTokens is false, or nobody subscribes, customization requests are not
            // forwarded.
            if (this.AllowTokens && this.CustomizeTokens != null)
            {
                this.CustomizeTokens(sender, e);
            }
        }

        private void Value_TextChanged(object sender, EventArgs e)
        {
            this.Validate();
        }

        private void Values_ItemAdded(object sender, EventArgs e)
        {
            this.Validate();
        }

        private void Values_ItemRemoved(object sender, EventArgs e)
        {
            this.Validate();
        }

        private void Values_ItemTextChanged(object sender, EventArgs e)
        {
            this.Validate();
        }
    }
}
