/*
 * Options page that shows the workflow canvas display settings held in WFSettings.Current and
 * writes them back when the user applies. The constructor fills the width drop-down from the
 * choices of the "View.MaxDescriptionWidth" command. The first OnBeforeShow copies the settings
 * into the controls and only then sets valuesLoaded. Every change handler marks the page dirty
 * only once valuesLoaded is set, so loading the values does not count as a user edit. Cancel
 * reloads the stored settings and apply saves the control values.
 */
namespace Obnevio.Workflow.Designer.Options
{
    using Obnevio.Collections;
    using Obnevio.Project;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Obnevio.UI;
    using Obnevio.Workflow;
    using Obnevio.Workflow.UI;

    /// <summary>
    /// Encapsulates the layout options page
    /// </summary>
    [OptionRank(20), SROptionGroup("OptionGroup_Workflows", "Workflow")]
    public class CanvasOptions : OptionsPageBase
    {
        #region Private Data

        /// <summary>
        /// False until the first OnBeforeShow has loaded the settings; change events that fire
        /// before then do not mark the page dirty.
        /// </summary>
        private bool valuesLoaded;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox uxSummaryMaxWidth;
        private System.Windows.Forms.Label uxDescriptionStyleLabel;
        private System.Windows.Forms.CheckBox uxShowPropertiesInFullScreen;
        private System.Windows.Forms.CheckBox uxShowWorkspaceBorder;
        private System.Windows.Forms.CheckBox uxShowExpandCollapseButtons;
        private System.Windows.Forms.Label uxSummaryMaxWidthLabel;
        private System.Windows.Forms.CheckBox uxLimitSummaryLength;
        private System.Windows.Forms.NumericUpDown uxSummaryMaxLength;
        private System.Windows.Forms.Label uxSummaryMaxLengthUnit;
        private Obnevio.UI.FlowPanel uxFlowPanel;
        private System.Windows.Forms.CheckBox uxShowSummaries;
        private System.Windows.Forms.CheckBox uxShowDescriptions;
        private Obnevio.UI.FlowPanel uxDescriptionWidthContainer;
        #endregion

        #region CanvasOptions Implementation

        public CanvasOptions()
            : base()
        {
            InitializeComponent();
            this.HelpTopic = "Appearance Options";
            // The cast assumes this command is a CommandChoice whose choices are Display<int?>
            // items.
            var cmd = (CommandChoice)BaseProject.CommandManager["View.MaxDescriptionWidth"];
            foreach (Display<int?> item in cmd.Choices)
            {
                int? val = item.Value;
                // Null-valued choices are skipped, because the drop-down holds only Display<int>
                // items and the saved width is a plain int.
                if (val != null)
                {
                    uxSummaryMaxWidth.Items.Add(new Display<int>((int)item.Value, item.DisplayValue));
                }
            }
            // ToBitmap makes a separate bitmap, so the 16x16 icon can be disposed as soon as it is
            // converted.
            using (Icon icon = new Icon(Resources.ParametersEditor, 16, 16))
            {
                this.Image = icon.ToBitmap();
            }

        }

        #endregion

        #region OptionsPageBase Implementation

        protected override void OnBeforeShow()
        {
            if (!valuesLoaded)
            {
                // Values are loaded before valuesLoaded is set, so the change events raised while
                // loading leave the page clean.
                SetValuesToUI();
                valuesLoaded = true;
                // Lets the two flow panels lay out again now that their controls hold the loaded
                // values.
                this.uxFlowPanel.ResumeLayout();
                this.uxDescriptionWidthContainer.ResumeLayout();
            }

            base.OnBeforeShow();
        }

        protected override void OnCancelChanges()
        {
            // Restores the controls from the stored settings, dropping any unapplied edits.
            SetValuesToUI();
            base.OnCancelChanges();
        }

        protected override void OnApplyChanges()
        {
            GetValuesFromUI();
            base.OnApplyChanges();
        }



        #endregion

        #region Private Methods

        private void SetValuesToUI()
        {
            this.uxShowPropertiesInFullScreen.Checked = WFSettings.Current.ShowPropertiesInFullScreen;
            this.uxShowExpandCollapseButtons.Checked = WFSettings.Current.ShowExpandCollapseButtons;
            this.uxShowWorkspaceBorder.Checked = WFSettings.Current.ShowCanvasBorder;
            this.uxLimitSummaryLength.Checked = WFSettings.Current.EnforceMaxDescriptionLineCount;
            // The setting must lie within the control's Minimum of 2 and Maximum of 999;
            // NumericUpDown throws on a value outside that range.
            this.uxSummaryMaxLength.Value = WFSettings.Current.MaxDescriptionLineCount;
            this.uxShowDescriptions.Checked = WFSettings.Current.ShowActivityDescriptionsByDefault;
            this.uxShowSummaries.Checked = WFSettings.Current.ShowActivitySummariesByDefault;
            bool match = false;
            Display<int> defaultCommand = null;
            // Looks for the item equal to the stored width, and remembers the item with value 200
            // as a fallback in case nothing matches.
            foreach (Display<int> item in uxSummaryMaxWidth.Items)
            {
                if (item.Value == WFSettings.Current.DefaultMaxDescriptionSummaryWidth)
                {
                    uxSummaryMaxWidth.SelectedItem = item;
                    match = true;
                    break;
                }

                if (item.Value == 200)
                {
                    defaultCommand = item;
                }
            }

            // For example, if the stored width is 350 and no item has 350, the 200 item is
            // selected. The page is then marked dirty, so the fallback is written back on apply.
            // If there is also no 200 item, nothing is selected.
            if (!match)
            {
                this.uxSummaryMaxWidth.SelectedItem = defaultCommand;
                this.SetDirty();
            }
            
        }

        private void GetValuesFromUI()
        {
            WFSettings.Current.ShowPropertiesInFullScreen = this.uxShowPropertiesInFullScreen.Checked;
            WFSettings.Current.ShowExpandCollapseButtons = this.uxShowExpandCollapseButtons.Checked;
            WFSettings.Current.ShowCanvasBorder = this.uxShowWorkspaceBorder.Checked;
            WFSettings.Current.EnforceMaxDescriptionLineCount = this.uxLimitSummaryLength.Checked;
            WFSettings.Current.MaxDescriptionLineCount = (int)this.uxSummaryMaxLength.Value;
            WFSettings.Current.ShowActivityDescriptionsByDefault = this.uxShowDescriptions.Checked;
            WFSettings.Current.ShowActivitySummariesByDefault = this.uxShowSummaries.Checked;
            // No item is selected only when neither the stored width nor 200 was in the list; 200
            // is then saved as the default width.
            if (uxSummaryMaxWidth.SelectedItem != null)
            {
                WFSettings.Current.DefaultMaxDescriptionSummaryWidth = ((Obnevio.Collections.Display<int>)this.uxSummaryMaxWidth.SelectedItem).Value;
            }
            else
            {
                WFSettings.Current.DefaultMaxDescriptionSummaryWidth = 200;
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the check boxes and the width drop-down's SelectedValueChanged event.
        /// </summary>
        internal void HandleItemChanged(object sender, EventArgs e)
        {
            if (this.valuesLoaded)
            {
                base.SetDirty();
            }
        }

        private void LimitSummaryLength_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the line-count box enabled only while limiting is checked. This runs during
            // loading too, so the enabled state always follows the loaded value.
            this.uxSummaryMaxLength.Enabled = this.uxLimitSummaryLength.Checked;
            if (this.valuesLoaded)
            {
                base.SetDirty();
            }
        }

        private void SummaryMaxLength_ValueChanged(object sender, EventArgs e)
        {
            if (this.valuesLoaded)
            {
                base.SetDirty();
            }
        }

        private void SummaryMaxWidth_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.valuesLoaded)
            {
                base.SetDirty();
            }
        }

        private void DescriptionStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.valuesLoaded)
            {
                base.SetDirty();
            }
        }
        #endregion

        #region Disposal
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when disposing is true and the container exists; the
            // base class then releases the page and its controls.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer Code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CanvasOptions));
            this.uxSummaryMaxWidth = new System.Windows.Forms.ComboBox();
            this.uxDescriptionStyleLabel = new System.Windows.Forms.Label();
            this.uxShowPropertiesInFullScreen = new System.Windows.Forms.CheckBox();
            this.uxShowWorkspaceBorder = new System.Windows.Forms.CheckBox();
            this.uxShowExpandCollapseButtons = new System.Windows.Forms.CheckBox();
            this.uxSummaryMaxWidthLabel = new System.Windows.Forms.Label();
            this.uxLimitSummaryLength = new System.Windows.Forms.CheckBox();
            this.uxSummaryMaxLength = new System.Windows.Forms.NumericUpDown();
            this.uxSummaryMaxLengthUnit = new System.Windows.Forms.Label();
            this.uxFlowPanel = new Obnevio.UI.FlowPanel();
            this.uxShowSummaries = new System.Windows.Forms.CheckBox();
            this.uxShowDescriptions = new System.Windows.Forms.CheckBox();
            this.uxDescriptionWidthContainer = new Obnevio.UI.FlowPanel();
            ((System.ComponentModel.ISupportInitialize)(this.uxSummaryMaxLength)).BeginInit();
            this.uxFlowPanel.SuspendLayout();
            this.uxDescriptionWidthContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxSummaryMaxWidth
            // 
            resources.ApplyResources(this.uxSummaryMaxWidth, "uxSummaryMaxWidth");
            this.uxSummaryMaxWidth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxSummaryMaxWidth.FormattingEnabled = true;
            this.uxSummaryMaxWidth.Name = "uxSummaryMaxWidth";
            this.uxSummaryMaxWidth.SelectedIndexChanged += new System.EventHandler(this.SummaryMaxWidth_SelectedIndexChanged);
            this.uxSummaryMaxWidth.SelectedValueChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxDescriptionStyleLabel
            // 
            resources.ApplyResources(this.uxDescriptionStyleLabel, "uxDescriptionStyleLabel");
            this.uxDescriptionStyleLabel.Name = "uxDescriptionStyleLabel";
            // 
            // uxShowPropertiesInFullScreen
            // 
            resources.ApplyResources(this.uxShowPropertiesInFullScreen, "uxShowPropertiesInFullScreen");
            this.uxShowPropertiesInFullScreen.Name = "uxShowPropertiesInFullScreen";
            this.uxShowPropertiesInFullScreen.UseVisualStyleBackColor = true;
            this.uxShowPropertiesInFullScreen.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxShowWorkspaceBorder
            // 
            resources.ApplyResources(this.uxShowWorkspaceBorder, "uxShowWorkspaceBorder");
            this.uxShowWorkspaceBorder.Checked = true;
            this.uxShowWorkspaceBorder.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxShowWorkspaceBorder.Name = "uxShowWorkspaceBorder";
            this.uxShowWorkspaceBorder.UseVisualStyleBackColor = true;
            this.uxShowWorkspaceBorder.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxShowExpandCollapseButtons
            // 
            resources.ApplyResources(this.uxShowExpandCollapseButtons, "uxShowExpandCollapseButtons");
            this.uxShowExpandCollapseButtons.Checked = true;
            this.uxShowExpandCollapseButtons.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxShowExpandCollapseButtons.Name = "uxShowExpandCollapseButtons";
            this.uxShowExpandCollapseButtons.UseVisualStyleBackColor = true;
            this.uxShowExpandCollapseButtons.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxSummaryMaxWidthLabel
            // 
            resources.ApplyResources(this.uxSummaryMaxWidthLabel, "uxSummaryMaxWidthLabel");
            this.uxSummaryMaxWidthLabel.Name = "uxSummaryMaxWidthLabel";
            // 
            // uxLimitSummaryLength
            // 
            resources.ApplyResources(this.uxLimitSummaryLength, "uxLimitSummaryLength");
            this.uxLimitSummaryLength.Checked = true;
            this.uxLimitSummaryLength.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxLimitSummaryLength.Name = "uxLimitSummaryLength";
            this.uxLimitSummaryLength.UseVisualStyleBackColor = true;
            this.uxLimitSummaryLength.CheckedChanged += new System.EventHandler(this.LimitSummaryLength_CheckedChanged);
            // 
            // uxSummaryMaxLength
            // 
            resources.ApplyResources(this.uxSummaryMaxLength, "uxSummaryMaxLength");
            this.uxSummaryMaxLength.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.uxSummaryMaxLength.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.uxSummaryMaxLength.Name = "uxSummaryMaxLength";
            this.uxSummaryMaxLength.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.uxSummaryMaxLength.ValueChanged += new System.EventHandler(this.SummaryMaxLength_ValueChanged);
            // 
            // uxSummaryMaxLengthUnit
            // 
            resources.ApplyResources(this.uxSummaryMaxLengthUnit, "uxSummaryMaxLengthUnit");
            this.uxSummaryMaxLengthUnit.Name = "uxSummaryMaxLengthUnit";
            // 
            // uxFlowPanel
            // 
            resources.ApplyResources(this.uxFlowPanel, "uxFlowPanel");
            this.uxFlowPanel.ArrangeByTabOrder = true;
            this.uxFlowPanel.Controls.Add(this.uxSummaryMaxLengthUnit);
            this.uxFlowPanel.Controls.Add(this.uxLimitSummaryLength);
            this.uxFlowPanel.Controls.Add(this.uxSummaryMaxLength);
            this.uxFlowPanel.Name = "uxFlowPanel";
            // 
            // uxShowSummaries
            // 
            resources.ApplyResources(this.uxShowSummaries, "uxShowSummaries");
            this.uxShowSummaries.Checked = true;
            this.uxShowSummaries.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxShowSummaries.Name = "uxShowSummaries";
            this.uxShowSummaries.UseVisualStyleBackColor = true;
            this.uxShowSummaries.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxShowDescriptions
            // 
            resources.ApplyResources(this.uxShowDescriptions, "uxShowDescriptions");
            this.uxShowDescriptions.Checked = true;
            this.uxShowDescriptions.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxShowDescriptions.Name = "uxShowDescriptions";
            this.uxShowDescriptions.UseVisualStyleBackColor = true;
            this.uxShowDescriptions.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxDescriptionWidthContainer
            // 
            resources.ApplyResources(this.uxDescriptionWidthContainer, "uxDescriptionWidthContainer");
            this.uxDescriptionWidthContainer.ArrangeByTabOrder = true;
            this.uxDescriptionWidthContainer.AutoSizeHeight = true;
            this.uxDescriptionWidthContainer.Controls.Add(this.uxSummaryMaxWidthLabel);
            this.uxDescriptionWidthContainer.Controls.Add(this.uxSummaryMaxWidth);
            this.uxDescriptionWidthContainer.MaximumSize = new System.Drawing.Size(600, 21);
            this.uxDescriptionWidthContainer.MinimumSize = new System.Drawing.Size(351, 21);
            this.uxDescriptionWidthContainer.Name = "uxDescriptionWidthContainer";
            this.uxDescriptionWidthContainer.ResizeControlsToFitHorizontally = ((Obnevio.UI.FlowPanel.AutoResize)(17));
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxDescriptionWidthContainer);
            this.Controls.Add(this.uxShowSummaries);
            this.Controls.Add(this.uxShowDescriptions);
            this.Controls.Add(this.uxDescriptionStyleLabel);
            this.Controls.Add(this.uxShowPropertiesInFullScreen);
            this.Controls.Add(this.uxShowWorkspaceBorder);
            this.Controls.Add(this.uxShowExpandCollapseButtons);
            this.Controls.Add(this.uxFlowPanel);
            this.Name = "CanvasOptions";
            ((System.ComponentModel.ISupportInitialize)(this.uxSummaryMaxLength)).EndInit();
            this.uxFlowPanel.ResumeLayout(false);
            this.uxFlowPanel.PerformLayout();
            this.uxDescriptionWidthContainer.ResumeLayout(false);
            this.uxDescriptionWidthContainer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
