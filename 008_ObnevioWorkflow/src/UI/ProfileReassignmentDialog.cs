#region Namespaces

using System.Collections.Generic;
using System.ComponentModel;
using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Project;
using Obnevio.Workflow.ComponentModel.AttachedProperties;

#endregion Namespaces

namespace Obnevio.Workflow.UI
{
  #region ProfileReassignmentDialog

  /// <summary>
  /// Dialog that gets displayed when deleting an unused profile with activities still trying to use it.
  /// </summary>
  public class ProfileReassignmentDialog : Form
  {
    #region Construction

    /// <summary>
    /// constructor for the class.
    /// </summary>
    public ProfileReassignmentDialog()
    {
      InitializeComponent();

      // Requesting 32x32 picks the closest size in the icon resource. ToBitmap makes a separate
      // bitmap, so the icon can be disposed here; Dispose releases the bitmap.
      using ( Icon icon = new Icon( Resources.server1, 32, 32 ) )
        uxDlgIcon.Image = icon.ToBitmap();
    }

    #endregion Construction

    #region Public Properties

    /// <summary>
    /// stores the old profile name to use in the Description label.
    /// </summary>
    public string OldProfile
    {
      get { return uxOldProfile.Text; }
      set { uxOldProfile.Text = value; }
    }

    /// <summary>
    /// gets the new profile.
    /// </summary>
    public WorkflowConnectionProfile SelectedProfile
    {
      // Null when nothing is selected. The list is DropDownList, so no typed text can stand in for
      // a profile.
      get { return uxNewProfiles.SelectedItem as WorkflowConnectionProfile; }
    }

    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// sets the profiles that are available to reassign the activity.
    /// </summary>
    /// <param name="Profiles"></param>
    public void SetProfiles( List<WorkflowConnectionProfile> Profiles )
    {
      // Clearing first makes a repeated call replace the list rather than append to it.
      uxNewProfiles.Items.Clear();
      uxNewProfiles.Items.AddRange( Profiles.ToArray() );
      // Profiles must hold at least one entry, because index 0 on an empty list throws.
      // Preselecting it gives SelectedProfile a value even if the user accepts at once.
      uxNewProfiles.SelectedIndex = 0;
    }

    #endregion Public Methods

    #region Protected Methods

    /// <summary>
    /// click event for the help button.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void uxHelp_Click( object sender, EventArgs e )
    {
      ShowHelp( true );
    }

    /// <summary>
    /// handles a help request and shows the dialog's help topic.
    /// </summary>
    /// <param name="hevent"></param>
    protected override void OnHelpRequested( HelpEventArgs hevent )
    {
      // Marking the request handled before calling base keeps it from passing on to the parent.
      // HelpRequested subscribers are still raised.
      hevent.Handled = true;
      ShowHelp( false );
      base.OnHelpRequested( hevent );
    }

    #endregion Protected Methods

    #region Private Fields

    /// <summary>
    /// the help topic name.
    /// </summary>
    private string helpTopic = "Custom Connection Info";

    #endregion Private Fields

    #region Private Methods

    /// <summary>
    /// respond to a help event.
    /// </summary>
    /// <param name="fromButton"></param>
    private void ShowHelp( bool fromButton )
    {
      LfHelpProvider.ShowHelp( this, HelpNavigator.Topic, helpTopic, true, fromButton ? HelpEventSource.Button : HelpEventSource.F1Key, null );
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if should dispose</param>
    protected override void Dispose( bool disposing )
    {
      // This runs on both the disposing and finalizer paths.
      LfHelpProvider.UnregisterControl( this );
      if ( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      // The bitmap made in the constructor is not owned by components, so it is released here.
      if ( disposing && ( uxDlgIcon != null ) )
      {
        uxDlgIcon.Image.Dispose();
      }
      base.Dispose( disposing );
    }

    #endregion Private Methods

    #region Private Designer created Fields

    /// <summary>
    /// Required Designer Variable.
    /// </summary>
    private IContainer components = null;
    /// <summary>
    /// The image for the dialog
    /// </summary>
    private PictureBox uxDlgIcon;
    /// <summary>
    /// The OK Button
    /// </summary>
    private Button uxOk;
    /// <summary>
    /// The cancel button
    /// </summary>
    private Button uxCancel;
    /// <summary>
    /// The help button.
    /// </summary>
    private Button uxHelp;
    /// <summary>
    /// The list of profiles to choose from.
    /// </summary>
    private ComboBox uxNewProfiles;
    /// <summary>
    /// descriptive text.
    /// </summary>
    private Label label1;
    /// <summary>
    /// descriptive text.
    /// </summary>
    private Label label2;
    /// <summary>
    /// the old profile name.
    /// </summary>
    private Label uxOldProfile;
    private Label label3;

    #endregion Private Designer created Fields

    #region Designer Code

    /// <summary>
    /// required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager( typeof( ProfileReassignmentDialog ) );
      this.uxDlgIcon = new PictureBox();
      this.uxOk = new Button();
      this.uxCancel = new Button();
      this.uxHelp = new Button();
      this.uxNewProfiles = new ComboBox();
      this.label1 = new Label();
      this.label2 = new Label();
      this.uxOldProfile = new Label();
      this.label3 = new Label();
      ( (ISupportInitialize)( this.uxDlgIcon ) ).BeginInit();
      this.SuspendLayout();
      // 
      // uxDlgIcon
      // 
      resources.ApplyResources( this.uxDlgIcon, "uxDlgIcon" );
      this.uxDlgIcon.Name = "uxDlgIcon";
      this.uxDlgIcon.TabStop = false;
      // 
      // uxOk
      // 
      resources.ApplyResources( this.uxOk, "uxOk" );
      this.uxOk.DialogResult = DialogResult.OK;
      this.uxOk.Name = "uxOk";
      this.uxOk.UseVisualStyleBackColor = true;
      // 
      // uxCancel
      // 
      resources.ApplyResources( this.uxCancel, "uxCancel" );
      this.uxCancel.DialogResult = DialogResult.Cancel;
      this.uxCancel.Name = "uxCancel";
      this.uxCancel.UseVisualStyleBackColor = true;
      // 
      // uxHelp
      // 
      resources.ApplyResources( this.uxHelp, "uxHelp" );
      this.uxHelp.Name = "uxHelp";
      this.uxHelp.UseVisualStyleBackColor = true;
      this.uxHelp.Click += new EventHandler( this.uxHelp_Click );
      // 
      // uxNewProfiles
      // 
      resources.ApplyResources( this.uxNewProfiles, "uxNewProfiles" );
      this.uxNewProfiles.DropDownStyle = ComboBoxStyle.DropDownList;
      this.uxNewProfiles.FormattingEnabled = true;
      this.uxNewProfiles.Name = "uxNewProfiles";
      // 
      // label1
      // 
      resources.ApplyResources( this.label1, "label1" );
      this.label1.Name = "label1";
      // 
      // label2
      // 
      resources.ApplyResources( this.label2, "label2" );
      this.label2.Name = "label2";
      // 
      // uxOldProfile
      // 
      resources.ApplyResources( this.uxOldProfile, "uxOldProfile" );
      this.uxOldProfile.AutoEllipsis = true;
      this.uxOldProfile.Name = "uxOldProfile";
      // 
      // label3
      // 
      resources.ApplyResources( this.label3, "label3" );
      this.label3.Name = "label3";
      // 
      // ProfileReassignmentDialog
      // 
      this.AcceptButton = this.uxOk;
      resources.ApplyResources( this, "$this" );
      this.AutoScaleMode = AutoScaleMode.Font;
      this.CancelButton = this.uxCancel;
      this.Controls.Add( this.label3 );
      this.Controls.Add( this.uxOldProfile );
      this.Controls.Add( this.label2 );
      this.Controls.Add( this.label1 );
      this.Controls.Add( this.uxNewProfiles );
      this.Controls.Add( this.uxHelp );
      this.Controls.Add( this.uxCancel );
      this.Controls.Add( this.uxOk );
      this.Controls.Add( this.uxDlgIcon );
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ProfileReassignmentDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      ( (ISupportInitialize)( this.uxDlgIcon ) ).EndInit();
      this.ResumeLayout( false );
      this.PerformLayout();

    } // InitializeComponent

    #endregion // Designer Code
  } // ProfileReassignmentDialog

  #endregion ProfileReassignmentDialog
} // namespace Obnevio.Workflow.UI
