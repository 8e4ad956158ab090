namespace Obnevio.Workflow.UI
{
  partial class BusinessProcessEditControl
  {
    private System.ComponentModel.IContainer components;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BusinessProcessEditControl));
      this.uxIsABusinessProcess = new Obnevio.UI.AutoSizingCheckBox();
      this.uxAllowLabel = new Obnevio.UI.AutoSizingLabel();
      this.uxAllowStartBPs = new Obnevio.UI.AutoSizingCheckBox();
      this.uxAllowViewBPHistory = new Obnevio.UI.AutoSizingCheckBox();
      this.uxShowOptions = new Obnevio.UI.LfLinkLabel();
      this.uxConnectionLabel = new Obnevio.UI.AutoSizingLabel();
      this.uxRepository = new Obnevio.UI.AutoSizingLinkLabel();
      this.uxImages = new System.Windows.Forms.ImageList(this.components);
      this.SuspendLayout();
      // 
      // uxIsABusinessProcess
      // 
      resources.ApplyResources(this.uxIsABusinessProcess, "uxIsABusinessProcess");
      this.uxIsABusinessProcess.Checked = true;
      this.uxIsABusinessProcess.CheckState = System.Windows.Forms.CheckState.Checked;
      this.uxIsABusinessProcess.Name = "uxIsABusinessProcess";
      this.uxIsABusinessProcess.UseVisualStyleBackColor = true;
      this.uxIsABusinessProcess.CheckedChanged += new System.EventHandler(this.uxIsABusinessProcess_CheckedChanged);
      // 
      // uxAllowLabel
      // 
      resources.ApplyResources(this.uxAllowLabel, "uxAllowLabel");
      this.uxAllowLabel.AutoEllipsis = true;
      this.uxAllowLabel.MaximumHeight = 0;
      this.uxAllowLabel.Name = "uxAllowLabel";
      this.uxAllowLabel.Move += new System.EventHandler(this.uxAllowLabel_Move);
      // 
      // uxAllowStartBPs
      // 
      resources.ApplyResources(this.uxAllowStartBPs, "uxAllowStartBPs");
      this.uxAllowStartBPs.AutoEllipsis = true;
      this.uxAllowStartBPs.Name = "uxAllowStartBPs";
      this.uxAllowStartBPs.UseVisualStyleBackColor = true;
      this.uxAllowStartBPs.CheckedChanged += new System.EventHandler(this.uxAllowStartBPs_CheckedChanged);
      this.uxAllowStartBPs.Move += new System.EventHandler(this.uxAllowStartBPs_Move);
      // 
      // uxAllowViewBPHistory
      // 
      resources.ApplyResources(this.uxAllowViewBPHistory, "uxAllowViewBPHistory");
      this.uxAllowViewBPHistory.AutoEllipsis = true;
      this.uxAllowViewBPHistory.Name = "uxAllowViewBPHistory";
      this.uxAllowViewBPHistory.UseVisualStyleBackColor = true;
      this.uxAllowViewBPHistory.CheckedChanged += new System.EventHandler(this.uxAllowViewBPHistory_CheckedChanged);
      this.uxAllowViewBPHistory.Move += new System.EventHandler(this.uxAllowViewBPHistory_Move);
      // 
      // uxShowOptions
      // 
      this.uxShowOptions.ActiveLinkColor = System.Drawing.Color.Red;
      resources.ApplyResources(this.uxShowOptions, "uxShowOptions");
      this.uxShowOptions.AutoEllipsis = true;
      this.uxShowOptions.Cursor = System.Windows.Forms.Cursors.Default;
      this.uxShowOptions.LinkColor = System.Drawing.Color.FromArgb(0, 0, 255);
      this.uxShowOptions.LookStupidLikeStandardLinkLabel = true;
      this.uxShowOptions.Name = "uxShowOptions";
      this.uxShowOptions.SpaceClicksLink = true;
      this.uxShowOptions.TabStop = true;
      this.uxShowOptions.UseSystemPainting = true;
      this.uxShowOptions.VisitedLinkColor = System.Drawing.Color.FromArgb(128, 0, 128);
      this.uxShowOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxShowOptions_LinkClicked);
      this.uxShowOptions.Move += new System.EventHandler(this.uxShowOptions_Move);
      // 
      // uxConnectionLabel
      // 
      resources.ApplyResources(this.uxConnectionLabel, "uxConnectionLabel");
      this.uxConnectionLabel.AutoEllipsis = true;
      this.uxConnectionLabel.MaximumHeight = 0;
      this.uxConnectionLabel.Name = "uxConnectionLabel";
      this.uxConnectionLabel.Move += new System.EventHandler(this.uxConnectionLabel_Move);
      // 
      // uxRepository
      // 
      this.uxRepository.ActiveLinkColor = System.Drawing.Color.Red;
      resources.ApplyResources(this.uxRepository, "uxRepository");
      this.uxRepository.AutoEllipsis = true;
      this.uxRepository.Cursor = System.Windows.Forms.Cursors.Default;
      this.uxRepository.LinkColor = System.Drawing.Color.FromArgb(0, 0, 255);
      this.uxRepository.LookStupidLikeStandardLinkLabel = true;
      this.uxRepository.Name = "uxRepository";
      this.uxRepository.SpaceClicksLink = true;
      this.uxRepository.TabStop = true;
      this.uxRepository.UseSystemPainting = true;
      this.uxRepository.VisitedLinkColor = System.Drawing.Color.FromArgb(128, 0, 128);
      this.uxRepository.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxRepository_LinkClicked);
      this.uxRepository.Move += new System.EventHandler(this.uxRepository_Move);
      // 
      // uxImages
      // 
      this.uxImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("uxImages.ImageStream")));
      this.uxImages.TransparentColor = System.Drawing.Color.Transparent;
      this.uxImages.Images.SetKeyName(0, "checkmark.gif");
      // 
      // BusinessProcessEditControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.uxAllowLabel);
      this.Controls.Add(this.uxShowOptions);
      this.Controls.Add(this.uxIsABusinessProcess);
      this.Controls.Add(this.uxAllowStartBPs);
      this.Controls.Add(this.uxAllowViewBPHistory);
      this.Controls.Add(this.uxRepository);
      this.Controls.Add(this.uxConnectionLabel);
      this.Name = "BusinessProcessEditControl";
      this.ResumeLayout(false);
    }

    #endregion

    private Obnevio.UI.AutoSizingCheckBox uxIsABusinessProcess;
    private Obnevio.UI.AutoSizingLabel uxAllowLabel;
    private Obnevio.UI.AutoSizingCheckBox uxAllowStartBPs;
    private Obnevio.UI.AutoSizingCheckBox uxAllowViewBPHistory;
    private Obnevio.UI.LfLinkLabel uxShowOptions;
    private System.Windows.Forms.ImageList uxImages;
    private Obnevio.UI.AutoSizingLabel uxConnectionLabel;
    private Obnevio.UI.AutoSizingLinkLabel uxRepository;
  }
}
