/*
 * Collects a password in one or two token-aware text boxes inside a modal dialog. The constructor
 * decides whether the confirmation row is shown. If it is hidden, the constructor shrinks the form
 * by the gap between the two boxes. Text changes in either box rerun UpdateUI, which keeps OK
 * enabled only while the two texts match and confirmation is shown. Enter moves from the first box
 * to the confirmation box, or clicks OK; this is handled both in ProcessDialogKey and in KeyUp
 * handlers that wait for a prior KeyDown in a box.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Project;
using Obnevio.Workflow;

namespace Obnevio.Workflow.UI
{
    public partial class PasswordDialogWithTokens : Form
    {
        /// <summary>
        /// Set once in the constructor; it drives the layout, the OK enable rule and where Enter
        /// goes.
        /// </summary>
        private bool confirmStepVisible;
        /// <summary>
        /// Set by KeyDown in either box and never cleared here; until then, a Return KeyUp reaching
        /// the boxes is ignored.
        /// </summary>
        private bool keyHasBeenPressed = false;
        private string helpKeyword = string.Empty;

        #region Constructor
        /// <summary>
        /// Creates an instance of a form for gathering a sensitive password.
        /// </summary>
        public PasswordDialogWithTokens(bool showConfirmStep)
        {
            InitializeComponent();

            confirmStepVisible = showConfirmStep;

            if (!confirmStepVisible)
            {
                //  Collapse the dialog down to one line, and hide the confirmation controls.
                uxConfirmLabel.Visible = false;
                uxConfirmPassword.Visible = false;

                // Example: form height 200, confirm bottom 120, password bottom 90 gives 170.
                // MinimumSize is lowered before Height so the new height is allowed, then
                // MaximumSize is pinned to it so the form cannot be resized vertically.
                int collapsedHeight = this.Height - (uxConfirmPassword.Bottom - uxPassword.Bottom);
                this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, collapsedHeight);
                this.Height = collapsedHeight;
                this.MaximumSize = new System.Drawing.Size(this.MaximumSize.Width, collapsedHeight);
            }

            // Both boxes share one handler, so editing either one re-checks the match.
            this.uxPassword.TextBox.TextChanged += new EventHandler(uxPassword_TextChanged);
            this.uxConfirmPassword.TextBox.TextChanged += new EventHandler(uxPassword_TextChanged);
        }
        #endregion

        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string PasswordLabel
        {
            get { return uxEnterPasswordLabel.Text; }
            set { uxEnterPasswordLabel.Text = value; }
        }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            // Sets the first OK state; with both boxes empty the texts match, so OK starts
            // enabled.
            UpdateUI();

            base.OnLoad(e);
        }

        public void SetProxyTokens(Obnevio.Workflow.ComponentModel.IActivityProxyEx activityProxy)
        {
            uxPassword.SetProxyTokens(activityProxy);
            uxConfirmPassword.SetProxyTokens(activityProxy);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            //  Hit OK when Enter is pressed.
            if (keyData == Keys.Return)
            {
                // Returning true consumes Enter here. From the confirmation box, the click happens
                // and the key still goes on to base processing.
                if (uxPassword.Focused)
                {
                    if (confirmStepVisible)
                    {
                        uxConfirmPassword.SelectAll();
                        uxConfirmPassword.Focus();
                        return true;
                    }
                    else
                    {
                        uxOK.PerformClick();
                        return true;
                    }
                }
                else if (uxConfirmPassword.Focused)
                {
                    uxOK.PerformClick();
                }
            }
            return base.ProcessDialogKey(keyData);
        }

        private void UpdateUI()
        {
            //  Disable the OK button if the password and confirmation fields do not match.
            if (confirmStepVisible)
            {
                // Uses plain ordinal string equality on the raw texts.
                uxOK.Enabled = (uxPassword.TextBox.Text == uxConfirmPassword.TextBox.Text);
            }
        }

        void uxPassword_TextChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        #region Properties

        public Obnevio.SecureString Password
        {
            // Builds a new SecureString from the first box's plain text on every read; the
            // confirmation box is not used.
            get { return new Obnevio.SecureString(uxPassword.TextBox.Text); }
        }

        #endregion

        public string HelpKeyword
        {
            get
            {
                return helpKeyword;
            }
            set
            {
                helpKeyword = value;
            }
        }

        private void uxHelp_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.HelpKeyword))
            {
                LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, this.HelpKeyword);
            }
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // A non-empty keyword shows the topic and marks the event handled; otherwise the
            // default F1 handling goes on.
            if (this.helpKeyword != string.Empty)
            {
                LfHelpProvider.ShowHelp(this, System.Windows.Forms.HelpNavigator.Topic, this.helpKeyword);
                hevent.Handled = true;
            }
        }

        private void uxPassword_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Mirrors the first-box branch of ProcessDialogKey for Enter that arrives as a KeyUp.
            if (keyHasBeenPressed && e.KeyData == Keys.Return)
            {
                if (confirmStepVisible)
                {
                    uxConfirmPassword.SelectAll();
                    uxConfirmPassword.Focus();
                }
                else
                {
                    uxOK.PerformClick();
                }

                e.Handled = true;
            }
        }

        private void uxConfirmPassword_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (keyHasBeenPressed && e.KeyData == Keys.Return)
            {
                // No match check happens here; PerformClick has no effect while OK is disabled.
                uxOK.PerformClick();
                e.Handled = true;
            }
        }

        private void uxPassword_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            keyHasBeenPressed = true;
        }

        private void uxConfirmPassword_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            keyHasBeenPressed = true;
        }
    }
}
