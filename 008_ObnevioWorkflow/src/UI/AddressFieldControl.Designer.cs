namespace Obnevio.Workflow.UI
{
    [global::System.Reflection.ObfuscationAttribute(Feature = "renaming", ApplyToMembers = false)]
    partial class AddressFieldControl
    {
        
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.uxStreet = new Obnevio.Workflow.UI.TokenTextboxWithMenu();
            this.uxFlowPanel = new Obnevio.UI.FlowPanelWithLabels();
            this.uxCity = new Obnevio.Workflow.UI.TokenTextboxWithMenu();
            this.uxState = new Obnevio.Workflow.UI.TokenTextboxWithMenu();
            this.uxZip = new Obnevio.Workflow.UI.TokenTextboxWithMenu();
            this.uxCountry = new Obnevio.Workflow.UI.TokenTextboxWithMenu();
            this.uxStreetLabel = new System.Windows.Forms.Label();
            this.uxCityLabel = new System.Windows.Forms.Label();
            this.uxStateLabel = new System.Windows.Forms.Label();
            this.uxZipLabel = new System.Windows.Forms.Label();
            this.uxCountryLabel = new System.Windows.Forms.Label();
            this.uxScrollingPanel = new System.Windows.Forms.Panel();
            this.uxFlowPanel.SuspendLayout();
            this.uxScrollingPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxFlowPanel
            // 
            this.uxFlowPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uxFlowPanel.AutoSizeHeight = true;
            this.uxFlowPanel.Control1 = this.uxStreet;
            this.uxFlowPanel.Control2 = this.uxCity;
            this.uxFlowPanel.Control3 = this.uxState;
            this.uxFlowPanel.Control4 = this.uxZip;
            this.uxFlowPanel.Control5 = this.uxCountry;
            this.uxFlowPanel.Controls.Add(this.uxStreet);
            this.uxFlowPanel.Controls.Add(this.uxCity);
            this.uxFlowPanel.Controls.Add(this.uxState);
            this.uxFlowPanel.Controls.Add(this.uxZip);
            this.uxFlowPanel.Controls.Add(this.uxCountry);
            this.uxFlowPanel.Controls.Add(this.uxStreetLabel);
            this.uxFlowPanel.Controls.Add(this.uxCityLabel);
            this.uxFlowPanel.Controls.Add(this.uxStateLabel);
            this.uxFlowPanel.Controls.Add(this.uxZipLabel);
            this.uxFlowPanel.Controls.Add(this.uxCountryLabel);
            this.uxFlowPanel.Label1 = this.uxStreetLabel;
            this.uxFlowPanel.Label2 = this.uxCityLabel;
            this.uxFlowPanel.Label3 = this.uxStateLabel;
            this.uxFlowPanel.Label4 = this.uxZipLabel;
            this.uxFlowPanel.Label5 = this.uxCountryLabel;
            this.uxFlowPanel.Location = new System.Drawing.Point(3, 3);
            this.uxFlowPanel.MinimumControlWidth = 0;
            this.uxFlowPanel.Name = "uxFlowPanel";
            this.uxFlowPanel.Size = new System.Drawing.Size(300, 115);
            this.uxFlowPanel.TabIndex = 3;
            // 
            // uxStreet
            // 
            this.uxStreet.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uxStreet.ArrangeByTabOrder = true;
            this.uxStreet.BackColor = System.Drawing.Color.Transparent;
            this.uxStreet.CacheTokensForTextBox = false;
            this.uxStreet.IsValidationWarning = false;
            this.uxStreet.LoadChildrentActivityTokens = false;
            this.uxStreet.Location = new System.Drawing.Point(52, 0);
            this.uxStreet.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.uxStreet.Name = "uxStreet";
            this.uxStreet.NoTokensAvailableMessage = "There are no relevant tokens available.";
            this.uxStreet.ResizeControlsToFitHorizontally = Obnevio.UI.FlowPanel.AutoResize.Wrap;
            this.uxStreet.ShowTokenDialogItem = true;
            this.uxStreet.ShowTokenEditorText = null;
            this.uxStreet.Size = new System.Drawing.Size(245, 20);
            this.uxStreet.SupportsGoToDefinition = false;
            this.uxStreet.SupportsTokenEditor = true;
            this.uxStreet.TabIndex = 0;
            this.uxStreet.TokenMenuModifier = null;
            this.uxStreet.ValidationError = "";
            this.uxStreet.ValidationErrors = null;
            // 
            // uxCity
            // 
            this.uxCity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uxCity.ArrangeByTabOrder = true;
            this.uxCity.BackColor = System.Drawing.Color.Transparent;
            this.uxCity.CacheTokensForTextBox = false;
            this.uxCity.IsValidationWarning = false;
            this.uxCity.LoadChildrentActivityTokens = false;
            this.uxCity.Location = new System.Drawing.Point(52, 23);
            this.uxCity.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.uxCity.Name = "uxCity";
            this.uxCity.NoTokensAvailableMessage = "There are no relevant tokens available.";
            this.uxCity.ResizeControlsToFitHorizontally = Obnevio.UI.FlowPanel.AutoResize.Wrap;
            this.uxCity.ShowTokenDialogItem = true;
            this.uxCity.ShowTokenEditorText = null;
            this.uxCity.Size = new System.Drawing.Size(245, 20);
            this.uxCity.SupportsGoToDefinition = false;
            this.uxCity.SupportsTokenEditor = true;
            this.uxCity.TabIndex = 5;
            this.uxCity.TokenMenuModifier = null;
            this.uxCity.ValidationError = "";
            this.uxCity.ValidationErrors = null;
            // 
            // uxState
            // 
            this.uxState.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uxState.ArrangeByTabOrder = true;
            this.uxState.BackColor = System.Drawing.Color.Transparent;
            this.uxState.CacheTokensForTextBox = false;
            this.uxState.IsValidationWarning = false;
            this.uxState.LoadChildrentActivityTokens = false;
            this.uxState.Location = new System.Drawing.Point(52, 46);
            this.uxState.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.uxState.Name = "uxState";
            this.uxState.NoTokensAvailableMessage = "There are no relevant tokens available.";
            this.uxState.ResizeControlsToFitHorizontally = Obnevio.UI.FlowPanel.AutoResize.Wrap;
            this.uxState.ShowTokenDialogItem = true;
            this.uxState.ShowTokenEditorText = null;
            this.uxState.Size = new System.Drawing.Size(245, 20);
            this.uxState.SupportsGoToDefinition = false;
            this.uxState.SupportsTokenEditor = true;
            this.uxState.TabIndex = 5;
            this.uxState.TokenMenuModifier = null;
            this.uxState.ValidationError = "";
            this.uxState.ValidationErrors = null;
            // 
            // uxZip
            // 
            this.uxZip.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uxZip.ArrangeByTabOrder = true;
            this.uxZip.BackColor = System.Drawing.Color.Transparent;
            this.uxZip.CacheTokensForTextBox = false;
            this.uxZip.IsValidationWarning = false;
            this.uxZip.LoadChildrentActivityTokens = false;
            this.uxZip.Location = new System.Drawing.Point(52, 69);
            this.uxZip.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.uxZip.Name = "uxZip";
            this.uxZip.NoTokensAvailableMessage = "There are no relevant tokens available.";
            this.uxZip.ResizeControlsToFitHorizontally = Obnevio.UI.FlowPanel.AutoResize.Wrap;
            this.uxZip.ShowTokenDialogItem = true;
            this.uxZip.ShowTokenEditorText = null;
            this.uxZip.Size = new System.Drawing.Size(245, 20);
            this.uxZip.SupportsGoToDefinition = false;
            this.uxZip.SupportsTokenEditor = true;
            this.uxZip.TabIndex = 5;
            this.uxZip.TokenMenuModifier = null;
            this.uxZip.ValidationError = "";
            this.uxZip.ValidationErrors = null;
            // 
            // uxCountry
            // 
            this.uxCountry.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uxCountry.ArrangeByTabOrder = true;
            this.uxCountry.BackColor = System.Drawing.Color.Transparent;
            this.uxCountry.CacheTokensForTextBox = false;
            this.uxCountry.IsValidationWarning = false;
            this.uxCountry.LoadChildrentActivityTokens = false;
            this.uxCountry.Location = new System.Drawing.Point(52, 92);
            this.uxCountry.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.uxCountry.Name = "uxCountry";
            this.uxCountry.NoTokensAvailableMessage = "There are no relevant tokens available.";
            this.uxCountry.ResizeControlsToFitHorizontally = Obnevio.UI.FlowPanel.AutoResize.Wrap;
            this.uxCountry.ShowTokenDialogItem = true;
            this.uxCountry.ShowTokenEditorText = null;
            this.uxCountry.Size = new System.Drawing.Size(245, 20);
            this.uxCountry.SupportsGoToDefinition = false;
            this.uxCountry.SupportsTokenEditor = true;
            this.uxCountry.TabIndex = 5;
            this.uxCountry.TokenMenuModifier = null;
            this.uxCountry.ValidationError = "";
            this.uxCountry.ValidationErrors = null;
            // 
            // uxStreetLabel
            // 
            this.uxStreetLabel.AutoSize = true;
            this.uxStreetLabel.Location = new System.Drawing.Point(0, 3);
            this.uxStreetLabel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            this.uxStreetLabel.Name = "uxStreetLabel";
            this.uxStreetLabel.Size = new System.Drawing.Size(38, 13);
            this.uxStreetLabel.TabIndex = 4;
            this.uxStreetLabel.Text = "Street:";
            // 
            // uxCityLabel
            // 
            this.uxCityLabel.AutoSize = true;
            this.uxCityLabel.Location = new System.Drawing.Point(0, 26);
            this.uxCityLabel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            this.uxCityLabel.Name = "uxCityLabel";
            this.uxCityLabel.Size = new System.Drawing.Size(27, 13);
            this.uxCityLabel.TabIndex = 6;
            this.uxCityLabel.Text = "City:";
            // 
            // uxStateLabel
            // 
            this.uxStateLabel.AutoSize = true;
            this.uxStateLabel.Location = new System.Drawing.Point(0, 49);
            this.uxStateLabel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            this.uxStateLabel.Name = "uxStateLabel";
            this.uxStateLabel.Size = new System.Drawing.Size(35, 13);
            this.uxStateLabel.TabIndex = 6;
            this.uxStateLabel.Text = "State:";
            // 
            // uxZipLabel
            // 
            this.uxZipLabel.AutoSize = true;
            this.uxZipLabel.Location = new System.Drawing.Point(0, 72);
            this.uxZipLabel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            this.uxZipLabel.Name = "uxZipLabel";
            this.uxZipLabel.Size = new System.Drawing.Size(25, 13);
            this.uxZipLabel.TabIndex = 6;
            this.uxZipLabel.Text = "Zip:";
            // 
            // uxCountryLabel
            // 
            this.uxCountryLabel.AutoSize = true;
            this.uxCountryLabel.Location = new System.Drawing.Point(0, 95);
            this.uxCountryLabel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            this.uxCountryLabel.Name = "uxCountryLabel";
            this.uxCountryLabel.Size = new System.Drawing.Size(46, 13);
            this.uxCountryLabel.TabIndex = 6;
            this.uxCountryLabel.Text = "Country:";
            // 
            // uxScrollingPanel
            // 
            this.uxScrollingPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uxScrollingPanel.AutoScroll = true;
            this.uxScrollingPanel.Controls.Add(this.uxFlowPanel);
            this.uxScrollingPanel.Location = new System.Drawing.Point(3, 3);
            this.uxScrollingPanel.Name = "uxScrollingPanel";
            this.uxScrollingPanel.Size = new System.Drawing.Size(306, 118);
            this.uxScrollingPanel.TabIndex = 4;
            // 
            // AddressFieldControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxScrollingPanel);
            this.Name = "AddressFieldControl";
            this.Size = new System.Drawing.Size(309, 121);
            this.uxFlowPanel.ResumeLayout(false);
            this.uxFlowPanel.PerformLayout();
            this.uxScrollingPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        } 
        #endregion

        private TokenTextboxWithMenu uxStreet;
        private Obnevio.UI.FlowPanelWithLabels uxFlowPanel;
        private TokenTextboxWithMenu uxCity;
        private TokenTextboxWithMenu uxState;
        private TokenTextboxWithMenu uxZip;
        private TokenTextboxWithMenu uxCountry;
        private System.Windows.Forms.Label uxStreetLabel;
        private System.Windows.Forms.Label uxCityLabel;
        private System.Windows.Forms.Label uxStateLabel;
        private System.Windows.Forms.Label uxZipLabel;
        private System.Windows.Forms.Label uxCountryLabel;
        private System.Windows.Forms.Panel uxScrollingPanel;

    }
}
