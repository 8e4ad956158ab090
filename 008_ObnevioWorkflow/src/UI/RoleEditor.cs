/*
 * Edits a role's name, description and three pending-work notification flags through pass-through
 * properties bound directly to the form's controls. Each change to the name text raises
 * ValidateRoleName so that a subscriber can check the name, then recomputes whether OK is enabled.
 * The OK button is enabled only while the name is non-empty and the validation button is hidden.
 * When the validation button appears or disappears, the name box is resized to make room for it
 * and the OK state is recomputed. Setting ReadOnly locks every input, hides OK and relabels Cancel
 * as Close.
 */
using Obnevio.Workflow;
using Obnevio.UI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// This dialog is used to create/edit a role object.
    /// </summary>
    public class RoleEditor : Obnevio.UI.AbstractDialogForm
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RoleEditor"/> dialog.
        /// </summary>
        public RoleEditor()
        {
            this.InitializeComponent();

            // The Icon is only needed long enough to produce a bitmap, so it is disposed here. The
            // bitmap stays owned by the picture box and is released in Dispose.
            using (Icon dialogIcon = new Icon(CommonWorkflowIcons.RoleIcon, 32, 32))
            {
                uxDialogIcon.Image = dialogIcon.ToBitmap();
            }
        }


        /// <summary>
        /// Event raised when there's a need to ensure that the new/edited role's name is valid.
        /// </summary>
        public event EventHandler ValidateRoleName;


        /// <summary>
        /// The error message for the role name validation error.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string NameValidationError
        {
            get
            {
                return this.uxNameValidation.ErrorMessage;
            }
            set
            {
                // Only forwards the text to the validation button; whether OK is enabled depends
                // on the button's visibility, not on this message.
                this.uxNameValidation.ErrorMessage = value;
            }
        }

        /// <summary>
        /// The name of the role.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RoleName
        {
            get
            {
                return this.uxRoleName.Text;
            }
            set
            {
                // Assigning the name raises TextChanged, so ValidateRoleName fires and the OK
                // state is recomputed, even while the dialog is being filled in before it is
                // shown.
                this.uxRoleName.Text = value;
            }
        }

        /// <summary>
        /// Whether the role name is read-only before opening.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool RoleNameIsReadOnly
        {
            get
            {
                // Returns the text box's actual state, which may be true because of ReadOnly and
                // not because this property was set.
                return this.uxRoleName.ReadOnly;
            }
            set
            {
                // The value is ORed with ReadOnly, so this property cannot unlock the name while
                // the dialog is read-only. OnReadOnlyChanged later overwrites this flag, so set
                // ReadOnly before this property.
                this.uxRoleName.ReadOnly = value || ReadOnly;
            }
        }

        /// <summary>
        /// The description of the role.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RoleDescription
        {
            get
            {
                return this.uxDescription.Text;
            }
            set
            {
                this.uxDescription.Text = value;
            }
        }

        /// <summary>
        /// Whether the last mapped repository user to this role is notified when work is waiting at this role.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool NotifyOfPendingWork
        {
            get
            {
                return this.uxNotifyThisRoleOfPendingWork.Checked;
            }
            set
            {
                this.uxNotifyThisRoleOfPendingWork.Checked = value;
            }
        }

        /// <summary>
        /// Whether the last mapped repository user to this role is notified when at-risk work is waiting at this role.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool NotifyOfAtRiskWork
        {
            get
            {
                return this.uxNotifyOfAtRiskWork.Checked;
            }
            set
            {
                this.uxNotifyOfAtRiskWork.Checked = value;
            }
        }

        /// <summary>
        /// Whether the last mapped repository user to this role is notified when work that is past-due is waiting at this role.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool NotifyOfWorkThatIsPastDue
        {
            get
            {
                return this.uxNotifyOfOverdueWork.Checked;
            }
            set
            {
                this.uxNotifyOfOverdueWork.Checked = value;
            }
        }

        /// <summary>
        /// Notifies this <see cref="AbstractDialogForm"/> that the value of <see cref="AbstractDialogForm.ReadOnly"/> has been set.
        /// </summary>
        /// <remarks>
        /// This will allow the dialog to take action based upon the value of the <see cref="AbstractDialogForm.ReadOnly"/> property.
        /// </remarks>
        protected override void OnReadOnlyChanged()
        {
            // Overwrites any earlier RoleNameIsReadOnly setting with the dialog-wide value.
            this.uxRoleName.ReadOnly = this.ReadOnly;
            this.uxDescription.ReadOnly = this.ReadOnly;

            this.uxNotifyOfAtRiskWork.Enabled = !this.ReadOnly;
            this.uxNotifyOfOverdueWork.Enabled = !this.ReadOnly;
            this.uxNotifyThisRoleOfPendingWork.Enabled = !this.ReadOnly;
            // A read-only dialog has nothing to commit, so the only way out is the relabelled
            // Cancel button, which still returns DialogResult.Cancel.
            this.uxOK.Visible = !this.ReadOnly;
            this.uxCancel.Text = this.ReadOnly ? CommonWorkflowSR.Buttons.CloseButton : CommonWorkflowSR.Buttons.CancelButton;

            base.OnReadOnlyChanged();
        }

        private void HandleNameValidationVisibleChanged(object sender, EventArgs e)
        {
            // Adjust the location of the Name text box
            // based on the visibility of the Validation button.

            if (this.uxNameValidation.Visible == true)
            {
                // Narrows the name box so that it ends where the validation button begins. For
                // example, a description width of 300, a button width of 20, a button left margin
                // of 3 and a name right margin of 3 give 300 - 20 - 3 - 3 = 274.
                this.uxRoleName.Width =
                this.uxDescription.Width - this.uxNameValidation.Width - this.uxNameValidation.Margin.Left - this.uxRoleName.Margin.Right;
            }
            else
            {
                this.uxRoleName.Width =
                this.uxDescription.Width;
            }

            // Visibility of the validation button is one of the two conditions for OK, so every
            // show or hide must refresh it.
            this.UpdateOKButton();
        }
        

        private void HandleRoleNameTextChanged(object sender, EventArgs e)
        {
            this.FireValidateRoleName(sender);
        }


        private void FireValidateRoleName(object sender)
        {
            if (this.ValidateRoleName != null)
            {
                // Handlers run before the OK state is recomputed, so any change they make to the
                // validation button's visibility is already reflected in the check below.
                this.ValidateRoleName(this, EventArgs.Empty);
            }

            this.UpdateOKButton();
        }


        /// <summary>
        /// Toggles the [OK] button based on the validity of the new/edited role's name.
        /// </summary>
        private void UpdateOKButton()
        {
            // For example, an empty name leaves OK disabled even with no validation error, and a
            // name of "Reviewer" with the validation button visible also leaves it disabled.
            this.uxOK.Enabled = !String.IsNullOrEmpty(RoleName) && !this.uxNameValidation.Visible;
        }

        #region Cleanup

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // The bitmap created in the constructor is released whether or not disposing is true.
            // The Image is then cleared so the picture box holds no reference to the disposed
            // bitmap.
            if (this.uxDialogIcon.Image != null)
            {
                this.uxDialogIcon.Image.Dispose();
                this.uxDialogIcon.Image = null;
            }
            
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer Generated Code
        private System.ComponentModel.IContainer components;
        private Button uxOK;
        private Button uxCancel;
        private Button uxHelp;
        private CheckBox uxNotifyThisRoleOfPendingWork;
        private Label uxDialogLabel;
        private PictureBox uxDialogIcon;
        private Label uxRoleNameLabel;
        private Label uxDescriptionLabel;
        private LfTextBox uxRoleName;
        private LfTextBox uxDescription;
        private CheckBox uxNotifyOfOverdueWork;
        private CheckBox uxNotifyOfAtRiskWork;
        private Label uxNotificationLabel;
        private Obnevio.UI.ValidationButton uxNameValidation;

        /// <summary>
        /// Wires the name box's TextChanged and the validation button's VisibleChanged events to
        /// the handlers above. It also makes OK the Enter key and Cancel the Escape key, and gives
        /// the base dialog its help button and help topic.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RoleEditor));
            this.uxOK = new Button();
            this.uxCancel = new Button();
            this.uxHelp = new Button();
            this.uxNotifyThisRoleOfPendingWork = new CheckBox();
            this.uxDialogLabel = new Label();
            this.uxDialogIcon = new PictureBox();
            this.uxRoleNameLabel = new Label();
            this.uxRoleName = new LfTextBox();
            this.uxDescriptionLabel = new Label();
            this.uxDescription = new LfTextBox();
            this.uxNotifyOfOverdueWork = new CheckBox();
            this.uxNotifyOfAtRiskWork = new CheckBox();
            this.uxNotificationLabel = new Label();
            this.uxNameValidation = new Obnevio.UI.ValidationButton();
            ((ISupportInitialize)(this.uxDialogIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            // 
            // uxNotifyThisRoleOfPendingWork
            // 
            resources.ApplyResources(this.uxNotifyThisRoleOfPendingWork, "uxNotifyThisRoleOfPendingWork");
            this.uxNotifyThisRoleOfPendingWork.AutoEllipsis = true;
            this.uxNotifyThisRoleOfPendingWork.Name = "uxNotifyThisRoleOfPendingWork";
            this.uxNotifyThisRoleOfPendingWork.UseVisualStyleBackColor = true;
            // 
            // uxDialogLabel
            // 
            resources.ApplyResources(this.uxDialogLabel, "uxDialogLabel");
            this.uxDialogLabel.Name = "uxDialogLabel";
            // 
            // uxDialogIcon
            // 
            resources.ApplyResources(this.uxDialogIcon, "uxDialogIcon");
            this.uxDialogIcon.Name = "uxDialogIcon";
            this.uxDialogIcon.TabStop = false;
            // 
            // uxRoleNameLabel
            // 
            resources.ApplyResources(this.uxRoleNameLabel, "uxRoleNameLabel");
            this.uxRoleNameLabel.Name = "uxRoleNameLabel";
            // 
            // uxRoleName
            // 
            resources.ApplyResources(this.uxRoleName, "uxRoleName");
            this.uxRoleName.Name = "uxRoleName";
            this.uxRoleName.UseInternalContextMenu = true;
            this.uxRoleName.TextChanged += new System.EventHandler(this.HandleRoleNameTextChanged);
            // 
            // uxDescriptionLabel
            // 
            resources.ApplyResources(this.uxDescriptionLabel, "uxDescriptionLabel");
            this.uxDescriptionLabel.Name = "uxDescriptionLabel";
            // 
            // uxDescription
            // 
            this.uxDescription.AcceptsReturn = true;
            resources.ApplyResources(this.uxDescription, "uxDescription");
            this.uxDescription.Name = "uxDescription";
            this.uxDescription.UseInternalContextMenu = true;
            // 
            // uxNotifyOfOverdueWork
            // 
            resources.ApplyResources(this.uxNotifyOfOverdueWork, "uxNotifyOfOverdueWork");
            this.uxNotifyOfOverdueWork.AutoEllipsis = true;
            this.uxNotifyOfOverdueWork.Name = "uxNotifyOfOverdueWork";
            this.uxNotifyOfOverdueWork.UseVisualStyleBackColor = true;
            // 
            // uxNotifyOfAtRiskWork
            // 
            resources.ApplyResources(this.uxNotifyOfAtRiskWork, "uxNotifyOfAtRiskWork");
            this.uxNotifyOfAtRiskWork.AutoEllipsis = true;
            this.uxNotifyOfAtRiskWork.Name = "uxNotifyOfAtRiskWork";
            this.uxNotifyOfAtRiskWork.UseVisualStyleBackColor = true;
            // 
            // uxNotificationLabel
            // 
            resources.ApplyResources(this.uxNotificationLabel, "uxNotificationLabel");
            this.uxNotificationLabel.AutoEllipsis = true;
            this.uxNotificationLabel.Name = "uxNotificationLabel";
            // 
            // uxNameValidation
            // 
            resources.ApplyResources(this.uxNameValidation, "uxNameValidation");
            this.uxNameValidation.BorderColor = System.Drawing.Color.Black;
            this.uxNameValidation.DisabledAlpha = ((byte)(200));
            this.uxNameValidation.DisabledImage = null;
            this.uxNameValidation.DisabledStyle = Obnevio.UI.FlatButton.DisabledDrawStyle.AlphaBlended;
            this.uxNameValidation.DrawBorder = true;
            this.uxNameValidation.HotColor = System.Drawing.SystemColors.ControlDark;
            this.uxNameValidation.Image = ((System.Drawing.Image)(resources.GetObject("uxNameValidation.Image")));
            this.uxNameValidation.Name = "uxNameValidation";
            this.uxNameValidation.PressedColor = System.Drawing.SystemColors.ControlDarkDark;
            this.uxNameValidation.RightToLeftLayout = false;
            this.uxNameValidation.StretchImage = false;
            this.uxNameValidation.TreatDoubleClicksAsTwoSingleClicks = true;
            this.uxNameValidation.VisibleChanged += HandleNameValidationVisibleChanged;
            // 
            // RoleEditor
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxNameValidation);
            this.Controls.Add(this.uxNotifyOfOverdueWork);
            this.Controls.Add(this.uxNotificationLabel);
            this.Controls.Add(this.uxNotifyOfAtRiskWork);
            this.Controls.Add(this.uxNotifyThisRoleOfPendingWork);
            this.Controls.Add(this.uxDescription);
            this.Controls.Add(this.uxDescriptionLabel);
            this.Controls.Add(this.uxRoleName);
            this.Controls.Add(this.uxRoleNameLabel);
            this.Controls.Add(this.uxDialogIcon);
            this.Controls.Add(this.uxDialogLabel);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.HelpButton = this.uxHelp;
            this.HelpTopic = "Role Editor";
            this.Name = "RoleEditor";
            ((ISupportInitialize)(this.uxDialogIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
