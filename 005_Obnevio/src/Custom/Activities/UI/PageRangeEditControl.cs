using System;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.Custom.Activities.Design;
using Obnevio.UI;
using Obnevio.UI.EditPanel;

namespace Obnevio.Custom.Activities.UI
{
    /// <summary>
    /// Control to edit <see cref="LimitPageRangeAttribute"/> property.
    /// </summary>
    internal class PageRangeEditControl : EditPanelControlBase
    {
        /// <summary>
        /// This is used to workaround the case when we desire a blank value. Any pages
        /// option that does not have an expression is equivalent to All Pages so we use a
        /// string with empty space since a page range expression is never empty space.
        /// </summary>
        public const string BlankPageRange = " ";
        private IContainer components;
        private RadioButton uxAllPages;
        private RadioButton uxPages;
        private AutoSizingLabel uxPageRangeDescription;
        private TextboxWithTokens uxExpressionTokenBox;
        /// <summary>
        /// Guards Save during Load. Setting Checked and Text in Load raises CheckedChanged and
        /// ValueChanged, both of which call Save. Without the flag, a half-applied state would be
        /// written back to Value.
        /// </summary>
        private bool isLoading;

        /// <summary>
        /// Initializes a new instance of the <see cref="PageRangeEditControl"/> class.
        /// </summary>
        public PageRangeEditControl()
        {
            this.InitializeComponent();

            // Show tokens both from here and have the Insert Token Dialog item.
            this.uxExpressionTokenBox.TokenControl.ShowSpecialTokensAtTop = true;
            this.uxExpressionTokenBox.TokenControl.ShowTokenDialogItem = true;

            // Subscribe to the value changed event so we save the value of the token box.
            this.uxExpressionTokenBox.ValueChanged += new System.EventHandler<ChangedEventArgs<string>>(this.HandleExpressionTokenBoxValueChanged);
        }

        /// <summary>
        /// Gets the type of object that is expected as the edit value.
        /// </summary>
        public override Type ExpectedValueType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// Loads the <see cref="EditPanelControlBase.Value"/> into the control.
        /// </summary>
        public override void Load()
        {
            // Must be set before any control is changed.
            this.isLoading = true;
            string value = (string)this.Value;
            // Null and empty both mean All Pages.
            if (string.IsNullOrEmpty(value))
            {
                this.uxAllPages.Checked = true;
                this.uxExpressionTokenBox.Text = string.Empty;
            }
            else
            {
                this.uxPages.Checked = true;
                // The blank marker means Pages was chosen with no expression, so the box is shown
                // empty rather than containing a space.
                if (value == BlankPageRange)
                {
                    this.uxExpressionTokenBox.Text = string.Empty;
                }
                else
                {
                    this.uxExpressionTokenBox.Text = value;
                }
            }

            this.isLoading = false;
        }

        /// <summary>
        /// Saves the <see cref="EditPanelControlBase.Value"/> from the control.
        /// </summary>
        public override void Save()
        {
            if (!this.isLoading)
            {
                if (this.uxAllPages.Checked)
                {
                    // All Pages is stored as an empty string, which Load reads back as All Pages.
                    this.Value = string.Empty;
                }
                else
                {
                    if (string.IsNullOrEmpty(this.uxExpressionTokenBox.Text))
                    {
                        // Pages selected with an empty expression is stored as a single space so
                        // it doesn't collapse to All Pages. Round trip: Pages plus "" saves " ",
                        // and Load then selects Pages with an empty box.
                        this.Value = BlankPageRange;
                    }
                    else
                    {
                        this.Value = this.uxExpressionTokenBox.Text;
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves the calculated height of the control given the proposed width.
        /// </summary>
        /// <param name="proposedWidth">The width that the container can hold this control.</param>
        /// <returns>The height of the control.</returns>
        public override int GetHeight(int proposedWidth)
        {
            // The description label is the bottom-most element, so its bottom sets the height. Its
            // left margin is subtracted so the wrapping width matches the layout.
            return this.uxPageRangeDescription.Top + this.uxPageRangeDescription.GetHeight(proposedWidth - this.uxPageRangeDescription.Margin.Left);
        }

        /// <inheritdoc />
        public override void RefreshContext()
        {
            base.RefreshContext();
            // Cleared first so that a context without a proxy keeps no tokens from the previous
            // instance.
            this.uxExpressionTokenBox.ClearTokens();

            var proxy = this.Context != null
                && this.Context.Instance is ICustomActivityProxy
                ? (ICustomActivityProxy)this.Context.Instance
                : null;

            if (proxy != null)
            {
                // Only number-related tokens are offered, since the expression describes pages.
                this.uxExpressionTokenBox.SetTokens(proxy, CustomTokenType.StandardNumberFilter, CustomTokenType.Integer | CustomTokenType.PageNumber);
            }

            // Re-evaluates the existing text against the new token set.
            this.uxExpressionTokenBox.ReparseTokens();
        }

        /// <summary>
        /// Handles the screen refresh based on <see cref="EditPanelControlBase.ValueChanged"/>.
        /// </summary>
        /// <param name="e">The <see cref="Obnevio.ComponentModel.PropertyValueChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Reloads after external changes. When Save itself sets Value, this Load runs again,
            // but its control events are ignored through isLoading.
            this.Load();
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            this.RefreshContext();
        }

        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();
            this.uxAllPages.Enabled = !this.ReadOnly;
            this.uxPages.Enabled = !this.ReadOnly;
            this.uxExpressionTokenBox.ReadOnly = this.ReadOnly;
        }

        private void HandleAllPagesCheckChanged(object sender, EventArgs e)
        {
            // Only uxAllPages has a CheckedChanged handler. Sibling radio buttons uncheck each
            // other, so selecting either one raises it here.
            this.uxExpressionTokenBox.Enabled = this.uxPages.Checked;
            this.uxPageRangeDescription.Enabled = this.uxPages.Checked;
            this.Save();
        }

        private void HandleExpressionTokenBoxValueChanged(object sender, ChangedEventArgs<string> e)
        {
            this.Save();
        }

        /// <summary>
        /// Disposes this control.
        /// </summary>
        /// <param name="disposing">Whether this is explicitly called. Resources are being free.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Constructs the UI for this control.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageRangeEditControl));
            this.uxAllPages = new System.Windows.Forms.RadioButton();
            this.uxPages = new System.Windows.Forms.RadioButton();
            this.uxPageRangeDescription = new AutoSizingLabel();
            this.uxExpressionTokenBox = new Obnevio.Custom.Activities.UI.TextboxWithTokens();
            this.SuspendLayout();
            //
            // uxAllPages
            //
            resources.ApplyResources(this.uxAllPages, "uxAllPages");
            this.uxAllPages.Checked = true;
            this.uxAllPages.Name = "uxAllPages";
            this.uxAllPages.TabStop = true;
            this.uxAllPages.UseVisualStyleBackColor = true;
            this.uxAllPages.CheckedChanged += new System.EventHandler(this.HandleAllPagesCheckChanged);
            //
            // uxPages
            //
            resources.ApplyResources(this.uxPages, "uxPages");
            this.uxPages.Name = "uxPages";
            this.uxPages.UseVisualStyleBackColor = true;
            //
            // uxPageRangeDescription
            //
            resources.ApplyResources(this.uxPageRangeDescription, "uxPageRangeDescription");
            this.uxPageRangeDescription.Name = "uxPageRangeDescription";
            //
            // uxExpressionTokenBox
            //
            resources.ApplyResources(this.uxExpressionTokenBox, "uxExpressionTokenBox");
            this.uxExpressionTokenBox.BackColor = System.Drawing.Color.Transparent;
            this.uxExpressionTokenBox.Name = "uxExpressionTokenBox";
            this.uxExpressionTokenBox.MultilineCount = 1;
            this.uxExpressionTokenBox.RightToLeftLayout = false;
            //
            // PageRangeEditControl
            //
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.uxExpressionTokenBox);
            this.Controls.Add(this.uxPageRangeDescription);
            this.Controls.Add(this.uxPages);
            this.Controls.Add(this.uxAllPages);
            this.Name = "PageRangeEditControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
