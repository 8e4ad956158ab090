using System;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.UI.EditPanel;

namespace Obnevio.Custom.Activities.UI
{
    /// <summary>
    /// Control to edit Boolean property.
    /// </summary>
    internal class RadioBooleanEditControl : EditPanelControlBase
    {
        /// <summary>
        /// Used when the parameterless constructor runs or a null or empty text is given.
        /// </summary>
        private string trueText = Resources.TrueText_Yes;
        private string falseText = Resources.FalseText_No;
        private IContainer components;
        private AutoSizingRadioButton uxTrueValue;
        private AutoSizingRadioButton uxFalseValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="RadioBooleanEditControl"/> class.
        /// </summary>
        public RadioBooleanEditControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RadioBooleanEditControl"/> class.
        /// </summary>
        /// <param name="trueText">Text for the True readio button.</param>
        /// <param name="falseText">Text for the False readio button.</param>
        public RadioBooleanEditControl(string trueText, string falseText)
            : this()
        {
            // Each text falls back to its default separately, so a null or empty argument keeps
            // Yes or No.
            if (!string.IsNullOrEmpty(trueText))
            {
                this.trueText = trueText;
            }

            if (!string.IsNullOrEmpty(falseText))
            {
                this.falseText = falseText;
            }
        }

        /// <summary>
        /// Gets the type of object that is expected as the edit value.
        /// </summary>
        public override Type ExpectedValueType
        {
            get { return typeof(bool); }
        }

        /// <summary>
        /// Loads the <see cref="EditPanelControlBase.Value"/> into the control.
        /// </summary>
        public override void Load()
        {
            // Value must be a bool; a null Value throws when unboxed.
            this.uxTrueValue.Checked = (bool)this.Value;
            // Each assignment raises CheckedChanged. The handlers save only for the button that
            // became checked, so Load writes back the value it just read.
            this.uxFalseValue.Checked = !(bool)this.Value;
        }

        /// <summary>
        /// Saves the <see cref="EditPanelControlBase.Value"/> from the control.
        /// </summary>
        public override void Save()
        {
            // Only the true button is read, so a state with neither button checked saves false.
            this.Value = this.uxTrueValue.Checked;
        }

        /// <summary>
        /// Retrieves the calculated height of the control given the proposed width.
        /// </summary>
        /// <param name="proposedWidth">The width that the container can hold this control.</param>
        /// <returns>The height of the control.</returns>
        public override int GetHeight(int proposedWidth)
        {
            int height = this.uxTrueValue.GetHeight(proposedWidth);
            // The gap equals the two margins, the same spacing RefreshContext and OnWidthChanged
            // use to place the false button; keep all three in step.
            height += this.uxTrueValue.Margin.Bottom + this.uxFalseValue.Margin.Top;
            height += this.uxFalseValue.GetHeight(proposedWidth);
            return height;
        }

        /// <summary>
        /// Focuses the control on the label if the user presses F2.
        /// </summary>
        public override void EditProperty()
        {
            this.uxTrueValue.Focus();
        }

        /// <summary>
        /// Focuses the control on the edit box if the user presses Enter.
        /// </summary>
        public override void EditValue()
        {
            // Enter on a focused button moves on to the next property; otherwise focus goes to the
            // selected button.
            if (this.uxTrueValue.Focused || this.uxFalseValue.Focused)
            {
                this.SelectNextProperty();
            }
            else if (this.uxTrueValue.Checked)
            {
                this.uxTrueValue.Focus();
            }
            else
            {
                this.uxFalseValue.Focus();
            }
        }

        public override void RefreshContext()
        {
            // The texts are applied when the context changes rather than in the constructor. Until
            // then the buttons show the texts from resources.
            this.uxTrueValue.Text = this.trueText;
            this.uxFalseValue.Text = this.falseText;

            // Reposition "No" because the text of "Yes" has changed.
            this.uxFalseValue.Top = this.uxTrueValue.Bottom + this.uxTrueValue.Margin.Bottom + this.uxFalseValue.Margin.Top;
        }

        /// <summary>
        /// Handles the screen refresh based on <see cref="EditPanelControlBase.ValueChanged"/>.
        /// </summary>
        /// <param name="e">The <see cref="Obnevio.ComponentModel.PropertyValueChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            this.Load();
        }

        protected override void OnWidthChanged(ChangedEventArgs<int> e)
        {
            base.OnWidthChanged(e);
            // The buttons may not exist yet when a width change is raised before
            // InitializeComponent has created them.
            if (this.uxFalseValue != null)
            {
                // Reposition "No" because the height of the control has changed.
                this.uxFalseValue.Top = this.uxTrueValue.Bottom + this.uxTrueValue.Margin.Bottom + this.uxFalseValue.Margin.Top;
            }
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            this.RefreshContext();
        }

        protected override void OnReadOnlyChanged()
        {
            this.uxTrueValue.Enabled = !this.ReadOnly;
            this.uxFalseValue.Enabled = !this.ReadOnly;
        }

        private void HandleTrueValueChecked(object sender, EventArgs e)
        {
            // Radio buttons trigger two checked changed events.
            if (this.uxTrueValue.Checked)
            {
                // The unchecking event of the other button is skipped, so each user change writes
                // Value once.
                this.Save();
            }
        }

        private void HandleFalseValueChecked(object sender, EventArgs e)
        {
            // Radio buttons trigger two checked changed events.
            if (this.uxFalseValue.Checked)
            {
                this.Save();
            }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RadioBooleanEditControl));
            this.uxTrueValue = new AutoSizingRadioButton();
            this.uxFalseValue = new AutoSizingRadioButton();
            this.SuspendLayout();
            // 
            // uxTrueValue
            // 
            resources.ApplyResources(this.uxTrueValue, "uxTrueValue");
            this.uxTrueValue.Name = "uxTrueValue";
            this.uxTrueValue.TabStop = true;
            this.uxTrueValue.UseVisualStyleBackColor = true;
            this.uxTrueValue.CheckedChanged += new System.EventHandler(this.HandleTrueValueChecked);
            // 
            // uxFalseValue
            // 
            resources.ApplyResources(this.uxFalseValue, "uxFalseValue");
            this.uxFalseValue.Name = "uxFalseValue";
            this.uxFalseValue.TabStop = true;
            this.uxFalseValue.UseVisualStyleBackColor = true;
            this.uxFalseValue.CheckedChanged += new System.EventHandler(this.HandleFalseValueChecked);
            // 
            // RadioBooleanEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxFalseValue);
            this.Controls.Add(this.uxTrueValue);
            this.Name = "EditRadioBooleanControl";
            this.ResumeLayout(false);
        }
    }
}
