using Obnevio.Project;
using Obnevio.UI.EditPanel;
using Obnevio.ComponentModel;
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Obnevio.Custom.Activities.UI
{
    /// <summary>
    /// An EditPanelControlBase to display a checkbox.
    /// </summary>
    public class CheckboxEditControl : EditPanelControlBase
    {
        /// <summary>
        /// Stays true while Load writes the checkbox, so the CheckedChanged it raises is not saved
        /// back into Value.
        /// </summary>
        private bool loading;
        private bool textHasBeenSet;

        private Obnevio.UI.AutoSizingCheckBox uxCheckbox;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Instantiate a new CheckboxEditControl.
        /// </summary>
        public CheckboxEditControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Instantiate a new CheckboxEditControl with the provided checkbox text.
        /// </summary>
        /// <param name="checkboxText"></param>
        public CheckboxEditControl(string checkboxText) : this()
        {
            this.uxCheckbox.Text = checkboxText;
            // Tells OnLoad to keep this text instead of replacing it with the property's
            // InstructionsAttribute text.
            this.textHasBeenSet = true;
        }

        /// <summary>
        /// The type of value of the control, in this case boolean.
        /// </summary>
        public override Type ExpectedValueType
        {
            get { return typeof(bool); }
        }

        /// <summary>
        /// Returns the height of the control.
        /// </summary>
        /// <param name="proposedWidth">The proposed width of the control.</param>
        /// <returns>The proposed height of the control.</returns>
        public override int GetHeight(int proposedWidth)
        {
            return uxCheckbox.GetHeight(proposedWidth);
        }

        /// <summary>
        /// Selects the next property if the checkbox has focus; sets focus to the checkbox if otherwise.
        /// </summary>
        public override void EditValue()
        {
            // Calling EditValue again while the checkbox already has focus moves on to the next
            // property rather than refocusing.
            if (this.uxCheckbox.ContainsFocus)
            {
                SelectNextProperty();
                return;
            }
            else
            {
                this.EditProperty();
            }
        }

        /// <summary>
        /// Sets focus to the checkbox.
        /// </summary>
        public override void EditProperty()
        {
            this.uxCheckbox.Focus();
        }

        /// <summary>
        /// Updates the Value property if the control is not in the process of loading data.
        /// </summary>
        public override void Save()
        {
            if (!this.loading)
            {
                // Skipped while loading, so showing a value never writes it back into Value.
                this.Value = this.uxCheckbox.Checked;
            }
        }

        /// <summary>
        /// Updates the control with data from the Value property.
        /// </summary>
        public override void Load()
        {
            // Setting Checked raises CheckedChanged, which calls Save. Without this flag, every
            // load would write the value straight back into Value.
            this.loading = true;

            try
            {
                // Throws if Value is null or not a boolean. ExpectedValueType promises bool.
                this.uxCheckbox.Checked = (bool)this.Value;
            }
            finally
            {
                // Cleared in finally so that a failed cast does not leave Save blocked for good.
                this.loading = false;
            }
        }

        /// <summary>
        /// Enables or disbales the checkbox if Read Only has changed.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            // Disables the whole control, so the checkbox follows the read-only state as well.
            this.Enabled = !ReadOnly;
        }

        /// <summary>
        /// Loads the control with updated data when the value changes.
        /// </summary>
        /// <param name="e">Ignored.</param>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            Load();
        }

        /// <summary>
        /// Called when the control has been loaded.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnLoad(EventArgs e)
        {
            // Text given to the constructor takes priority. Otherwise the first
            // InstructionsAttribute found on the property supplies the label, and later ones are
            // ignored.
            if (this.Context != null && !this.textHasBeenSet)
            {
                foreach (Attribute attribute in Context.PropertyDescriptor.Attributes)
                {
                    InstructionsAttribute instructions = attribute as InstructionsAttribute;
                    if (instructions != null)
                    {
                        this.uxCheckbox.Text = instructions.Instructions;
                        break;
                    }
                }
            }

            // Runs after the label is set, so anything base.OnLoad does already sees the final
            // text.
            base.OnLoad(e);
        }

        /// <summary>
        /// Saves the new value of the Value property when the user toggles the check.
        /// </summary>
        /// <param name="sender">Ignored.</param>
        /// <param name="e">Ignored.</param>
        private void HandleCheckChanged(object sender, EventArgs e)
        {
            Save();
        }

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

        /// <summary>
        /// Initializes the component and its dependencies.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckboxEditControl));
            this.uxCheckbox = new Obnevio.UI.AutoSizingCheckBox();
            this.SuspendLayout();
            // 
            // uxCheckbox
            // 
            this.uxCheckbox.AutoEllipsis = true;
            resources.ApplyResources(this.uxCheckbox, "uxCheckbox");
            this.uxCheckbox.Name = "uxCheckbox";
            this.uxCheckbox.UseVisualStyleBackColor = true;
            this.uxCheckbox.CheckedChanged += new System.EventHandler(this.HandleCheckChanged);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxCheckbox);
            this.Name = "CheckboxEditControl";
            this.ResumeLayout(false);
        }
    }
}
