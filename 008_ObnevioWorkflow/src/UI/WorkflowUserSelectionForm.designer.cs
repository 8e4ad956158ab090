namespace Obnevio.Workflow.UI
{
	partial class WorkflowUserSelectionForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkflowUserSelectionForm));
            this.uxUsers = new Obnevio.UI.LfListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.uxImageList = new System.Windows.Forms.ImageList(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxDlgPicture = new System.Windows.Forms.PictureBox();
            this.uxHelp = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.uxDlgPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // uxUsers
            // 
            resources.ApplyResources(this.uxUsers, "uxUsers");
            this.uxUsers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader1});
            this.uxUsers.FullRowSelect = true;
            this.uxUsers.HideSelection = false;
            this.uxUsers.MultiSelect = false;
            this.uxUsers.Name = "uxUsers";
            this.uxUsers.ReadOnly = false;
            this.uxUsers.SmallImageList = this.uxImageList;
            this.uxUsers.UseCompatibleStateImageBehavior = false;
            this.uxUsers.View = System.Windows.Forms.View.Details;
            this.uxUsers.ItemActivate += new System.EventHandler(this.HandleUserItemActivated);
            this.uxUsers.SelectedIndexChanged += new System.EventHandler(this.HandleSelectedIndexChanged);
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // uxImageList
            // 
            this.uxImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.uxImageList, "uxImageList");
            this.uxImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxDlgPicture
            // 
            resources.ApplyResources(this.uxDlgPicture, "uxDlgPicture");
            this.uxDlgPicture.Name = "uxDlgPicture";
            this.uxDlgPicture.TabStop = false;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            // 
            // WorkflowUserSelectionForm
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxDlgPicture);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxUsers);
            this.HelpButton = this.uxHelp;
            this.HelpTopic = "Configure E-Mail";
            this.Name = "WorkflowUserSelectionForm";
            ((System.ComponentModel.ISupportInitialize)(this.uxDlgPicture)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion
	}
}
