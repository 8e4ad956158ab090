using System.Windows.Forms;

using Obnevio.UI;
using Obnevio.Workflow;

namespace Obnevio.Workflow.UI
{
    partial class WorkflowProfileManager
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button uxAdd;
        private System.Windows.Forms.Button uxRemove;
        private System.Windows.Forms.Label uxCopyFromLabel;
        private Obnevio.UI.LfLinkLabel uxManage;
        private System.Windows.Forms.Label uxDialogCaption;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Designer generated code")]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkflowProfileManager));
            this.uxAdd = new System.Windows.Forms.Button();
            this.uxRemove = new System.Windows.Forms.Button();
            this.uxCopyFromLabel = new System.Windows.Forms.Label();
            this.uxCopyFrom = new WorkflowProfileManager.ProfileDropDown();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxDialogCaption = new System.Windows.Forms.Label();
            this.uxManage = new Obnevio.UI.LfLinkLabel();
            this.uxProfileDetailsLabel = new System.Windows.Forms.Label();
            this.uxProfileNameLabel = new System.Windows.Forms.Label();
            this.uxProfileName = new Obnevio.UI.LfTextBox();
            this.uxDlgIcon = new System.Windows.Forms.PictureBox();
            this.uxDetailsFlowPanelWithLabels = new Obnevio.UI.FlowPanelWithLabels();
            this.uxCopyFromFlowPanelWithLabels = new Obnevio.UI.FlowPanelWithLabels();
            this.uxRepositoryInfo = new RepositoryInfoControl();
            this.uxProfiles = new System.Windows.Forms.ListView();
            this.uxColumn = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            ((System.ComponentModel.ISupportInitialize)(this.uxDlgIcon)).BeginInit();
            this.uxDetailsFlowPanelWithLabels.SuspendLayout();
            this.uxCopyFromFlowPanelWithLabels.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxAdd
            // 
            resources.ApplyResources(this.uxAdd, "uxAdd");
            this.uxAdd.AutoEllipsis = true;
            this.uxAdd.Name = "uxAdd";
            this.uxAdd.UseVisualStyleBackColor = true;
            this.uxAdd.Click += new System.EventHandler(this.HandleAdd_Clicked);
            // 
            // uxRemove
            // 
            resources.ApplyResources(this.uxRemove, "uxRemove");
            this.uxRemove.AutoEllipsis = true;
            this.uxRemove.Name = "uxRemove";
            this.uxRemove.UseVisualStyleBackColor = true;
            this.uxRemove.Click += new System.EventHandler(this.HandleRemove_Clicked);
            // 
            // uxCopyFromLabel
            // 
            resources.ApplyResources(this.uxCopyFromLabel, "uxCopyFromLabel");
            this.uxCopyFromLabel.Name = "uxCopyFromLabel";
            // 
            // uxCopyFrom
            // 
            resources.ApplyResources(this.uxCopyFrom, "uxCopyFrom");
            this.uxCopyFrom.ChangeWasFromMouseWheel = false;
            this.uxCopyFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxCopyFrom.DropDownWidth = 308;
            this.uxCopyFrom.FormattingEnabled = true;
            this.uxCopyFrom.InstructionText = TrackingResources.String1;
            this.uxCopyFrom.InstructionTextColor = System.Drawing.SystemColors.GrayText;
            this.uxCopyFrom.IsDataLoaded = false;
            this.uxCopyFrom.Name = "uxCopyFrom";
            this.uxCopyFrom.UserDelayLoadData = null;
            this.uxCopyFrom.SelectedIndexChanged += new System.EventHandler(this.HandleCopyFrom_SelectedIndexChanged);
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.AutoEllipsis = true;
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.AutoEllipsis = true;
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.AutoEllipsis = true;
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            // 
            // uxDialogCaption
            // 
            resources.ApplyResources(this.uxDialogCaption, "uxDialogCaption");
            this.uxDialogCaption.Name = "uxDialogCaption";
            // 
            // uxManage
            // 
            resources.ApplyResources(this.uxManage, "uxManage");
            this.uxManage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxManage.LookStupidLikeStandardLinkLabel = true;
            this.uxManage.Name = "uxManage";
            this.uxManage.SpaceClicksLink = false;
            this.uxManage.TabStop = true;
            this.uxManage.UseSystemPainting = true;
            this.uxManage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleManage_LinkClicked);
            // 
            // uxProfileDetailsLabel
            // 
            resources.ApplyResources(this.uxProfileDetailsLabel, "uxProfileDetailsLabel");
            this.uxProfileDetailsLabel.Name = "uxProfileDetailsLabel";
            // 
            // uxProfileNameLabel
            // 
            resources.ApplyResources(this.uxProfileNameLabel, "uxProfileNameLabel");
            this.uxProfileNameLabel.Name = "uxProfileNameLabel";
            // 
            // uxProfileName
            // 
            resources.ApplyResources(this.uxProfileName, "uxProfileName");
            this.uxProfileName.Name = "uxProfileName";
            this.uxProfileName.UseInternalContextMenu = true;
            this.uxProfileName.TextChanged += new System.EventHandler(this.HandleProfileName_TextChanged);
            // 
            // uxDlgIcon
            // 
            resources.ApplyResources(this.uxDlgIcon, "uxDlgIcon");
            this.uxDlgIcon.Name = "uxDlgIcon";
            this.uxDlgIcon.TabStop = false;
            // 
            // uxDetailsFlowPanelWithLabels
            // 
            resources.ApplyResources(this.uxDetailsFlowPanelWithLabels, "uxDetailsFlowPanelWithLabels");
            this.uxDetailsFlowPanelWithLabels.Control1 = this.uxProfileName;
            this.uxDetailsFlowPanelWithLabels.Controls.Add(this.uxProfileName);
            this.uxDetailsFlowPanelWithLabels.Controls.Add(this.uxProfileNameLabel);
            this.uxDetailsFlowPanelWithLabels.Label1 = this.uxProfileNameLabel;
            this.uxDetailsFlowPanelWithLabels.MinimumControlWidth = 0;
            this.uxDetailsFlowPanelWithLabels.Name = "uxDetailsFlowPanelWithLabels";
            // 
            // uxCopyFromFlowPanelWithLabels
            // 
            resources.ApplyResources(this.uxCopyFromFlowPanelWithLabels, "uxCopyFromFlowPanelWithLabels");
            this.uxCopyFromFlowPanelWithLabels.Control1 = this.uxCopyFrom;
            this.uxCopyFromFlowPanelWithLabels.Controls.Add(this.uxCopyFrom);
            this.uxCopyFromFlowPanelWithLabels.Controls.Add(this.uxCopyFromLabel);
            this.uxCopyFromFlowPanelWithLabels.Label1 = this.uxCopyFromLabel;
            this.uxCopyFromFlowPanelWithLabels.MinimumControlWidth = 0;
            this.uxCopyFromFlowPanelWithLabels.Name = "uxCopyFromFlowPanelWithLabels";
            // 
            // uxRepositoryInfo
            // 
            this.uxRepositoryInfo.AllowWindowsAuthentication = false;
            resources.ApplyResources(this.uxRepositoryInfo, "uxRepositoryInfo");
            this.uxRepositoryInfo.BackColor = System.Drawing.Color.Transparent;
            this.uxRepositoryInfo.Container = null;
            this.uxRepositoryInfo.MinimumSize = new System.Drawing.Size(198, 141);
            this.uxRepositoryInfo.Name = "uxRepositoryInfo";
            this.uxRepositoryInfo.ReadOnly = false;
            this.uxRepositoryInfo.RightToLeftLayout = false;
            this.uxRepositoryInfo.ValueChanged += new System.EventHandler(this.HandleRepositoryInfo_ValueChanged);
            // 
            // uxProfiles
            // 
            resources.ApplyResources(this.uxProfiles, "uxProfiles");
            this.uxProfiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.uxColumn});
            this.uxProfiles.FullRowSelect = true;
            this.uxProfiles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.uxProfiles.HideSelection = false;
            this.uxProfiles.MultiSelect = false;
            this.uxProfiles.Name = "uxProfiles";
            this.uxProfiles.ShowGroups = false;
            this.uxProfiles.ShowItemToolTips = true;
            this.uxProfiles.UseCompatibleStateImageBehavior = false;
            this.uxProfiles.View = System.Windows.Forms.View.Details;
            this.uxProfiles.SelectedIndexChanged += new System.EventHandler(this.HandleProfiles_SelectedIndexChanged);
            // 
            // uxColumn
            // 
            resources.ApplyResources(this.uxColumn, "uxColumn");
            // 
            // WorkflowProfileManager
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxDlgIcon);
            this.Controls.Add(this.uxProfileDetailsLabel);
            this.Controls.Add(this.uxRepositoryInfo);
            this.Controls.Add(this.uxManage);
            this.Controls.Add(this.uxDialogCaption);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxRemove);
            this.Controls.Add(this.uxAdd);
            this.Controls.Add(this.uxDetailsFlowPanelWithLabels);
            this.Controls.Add(this.uxCopyFromFlowPanelWithLabels);
            this.Controls.Add(this.uxProfiles);
            this.HelpButton = this.uxHelp;
            this.Name = "WorkflowProfileManager";
            this.ResizeEnd += new System.EventHandler(this.WorkflowProfileManager_ResizeEnd);
            this.SizeChanged += new System.EventHandler(this.WorkflowProfileManager_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.uxDlgIcon)).EndInit();
            this.uxDetailsFlowPanelWithLabels.ResumeLayout(false);
            this.uxDetailsFlowPanelWithLabels.PerformLayout();
            this.uxCopyFromFlowPanelWithLabels.ResumeLayout(false);
            this.uxCopyFromFlowPanelWithLabels.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private Label uxProfileDetailsLabel;
        private Label uxProfileNameLabel;
        private LfTextBox uxProfileName;
        private PictureBox uxDlgIcon;
        private FlowPanelWithLabels uxDetailsFlowPanelWithLabels;
        private FlowPanelWithLabels uxCopyFromFlowPanelWithLabels;
        private ProfileDropDown uxCopyFrom;
        private RepositoryInfoControl uxRepositoryInfo;
        private ListView uxProfiles;
        private ColumnHeader uxColumn;
    }
}
