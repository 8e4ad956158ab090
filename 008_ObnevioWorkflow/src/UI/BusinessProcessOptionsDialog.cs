/*
 * A modal WinForms dialog that edits a WorkflowBusinessProcessOptions value. Setting Options
 * copies its instance name, three milestone texts and flags into four token text boxes and a group
 * of check boxes and radio buttons; reading Options builds a fresh object from whatever the
 * controls hold at that moment. The private Flags property translates between the flag enum and
 * the controls, with the two "do not record" boxes stored inverted. Setting ContextActivity
 * supplies the token lists or proxy the text boxes offer for insertion. OnReadOnlyChanged and the
 * CheckedChanged handlers decide which controls can be edited.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.BusinessProcess;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Provides modal dialog that allows the customization of business process options.
    /// </summary>
    public class BusinessProcessOptionsDialog : Obnevio.UI.AbstractDialogForm
    {
        /// <summary>
        /// Calls the base class constructor and initializes any components on this form.
        /// </summary>
        public BusinessProcessOptionsDialog()
        {
            // Must run first, because every later line in the constructor uses controls that
            // InitializeComponent creates.
            InitializeComponent();
            
            // The icon is disposed when the using block ends, but the bitmap made from it stays on
            // uxPicture and is released in Dispose.
            using( System.Drawing.Icon f = new System.Drawing.Icon( CommonWorkflowIcons.BusinessProcessIcon, 32, 32 ) )
            {
                this.uxPicture.Image = f.ToBitmap();
            }

            // The instance-name and started-milestone boxes send token dialog requests to
            // ShowTokenDialog, which marks each request handled.
            this.uxInstanceName.ShowTokenDialogEvent += new System.ComponentModel.HandledEventHandler( ShowTokenDialog );
            this.uxStartedMilestone.ShowTokenDialogEvent += new System.ComponentModel.HandledEventHandler( ShowTokenDialog );            
            // The completed and cancelled boxes instead ask CustomizeTokens for their token set.
            // These two lines turn on child-activity tokens for them, overriding the false value
            // that InitializeComponent assigns.
            this.uxCompletedMilestone.CustomizeTokens += new EventHandler<Obnevio.RequestEventArgs<TokenCollection>>(CustomizeTokens);
            this.uxCancelledMilestone.CustomizeTokens += new EventHandler<Obnevio.RequestEventArgs<TokenCollection>>(CustomizeTokens);
            this.uxCompletedMilestone.LoadChildrentActivityTokens = true;
            this.uxCancelledMilestone.LoadChildrentActivityTokens = true;
        }

        /// <summary>
        /// Backing field for ContextActivity; null means no activity, and the token boxes are then
        /// cleared.
        /// </summary>
        private IActivityProxyEx m_contextActivity;

        /// <summary>
        /// The ContextActivity is used to resolve the tokens available to the dialog.
        /// </summary>
        public IActivityProxyEx ContextActivity
        {
            get
            {
                return m_contextActivity;
            }
            set
            {
                // Work happens only on a real change, so assigning the same activity again does
                // not rebuild the menus or reparse the text.
                if (m_contextActivity != value)
                {
                    m_contextActivity = value;

                    if (m_contextActivity != null)
                    {
                        // The cast below requires the activity to also implement
                        // ICompositeActivityProxyEx; otherwise it throws InvalidCastException.
                        IProxyTokenService tokenService = this.ContextActivity.GetTokenService();

                        TokenCollection contextMenu = tokenService.GetRootTokens( (ICompositeActivityProxyEx)this.ContextActivity, RootTokenTypes.BusinessProcess );

                        // One builder turns the business-process root tokens into a menu list and
                        // a flat list of all tokens. Both text boxes get read-only wrappers over
                        // those same two lists.
                        TokenMenuBuilder menuBuilder = new TokenMenuBuilder();
                        menuBuilder.BuildList( contextMenu );

                        this.uxInstanceName.Tokens = new ReadOnlyCollection<Obnevio.UI.ControlWithTokens.TokenListMenuItem>( menuBuilder.MenuList );
                        this.uxInstanceName.AllTokens = new ReadOnlyCollection<Obnevio.UI.ControlWithTokens.TokenListMenuItem>( menuBuilder.AllTokens );

                        this.uxStartedMilestone.Tokens = new ReadOnlyCollection<Obnevio.UI.ControlWithTokens.TokenListMenuItem>( menuBuilder.MenuList );
                        this.uxStartedMilestone.AllTokens = new ReadOnlyCollection<Obnevio.UI.ControlWithTokens.TokenListMenuItem>( menuBuilder.AllTokens );

                        // These two boxes get the proxy itself instead of prebuilt lists and
                        // request their tokens through CustomizeTokens.
                        this.uxCancelledMilestone.Proxy = m_contextActivity;
                        this.uxCompletedMilestone.Proxy = m_contextActivity;
                    }
                    else
                    {
                        this.uxInstanceName.ClearProxyTokens();
                        this.uxStartedMilestone.ClearProxyTokens();
                        this.uxCompletedMilestone.ClearProxyTokens();
                        this.uxCancelledMilestone.ClearProxyTokens();
                    }

                    // Reparse runs after either branch, so existing text in all four boxes is
                    // re-read against the new token set, or against none.
                    this.uxInstanceName.TextBox.ReparseTokens();
                    this.uxStartedMilestone.TextBox.ReparseTokens();
                    this.uxCompletedMilestone.TextBox.ReparseTokens();
                    this.uxCancelledMilestone.TextBox.ReparseTokens();
                }
            }
        }

        /// <summary>
        /// Last object assigned to Options, kept only so the setter can skip a repeated assignment.
        /// The getter never returns it.
        /// </summary>
        private WorkflowBusinessProcessOptions originalOptions;

        /// <summary>
        /// Gets or sets the value of the business process options initially
        /// used to populate the fields in this dialog.
        /// </summary>
        public WorkflowBusinessProcessOptions Options
        {
            get
            {
                // A new object is built on every read, so editing the returned instance does not
                // change the dialog. Milestone text is read even from boxes disabled by an
                // unchecked record box.
                return new WorkflowBusinessProcessOptions
                {
                    CustomInstanceName = this.uxInstanceName.Value,
                    StartingMilestone = this.uxStartedMilestone.Value,
                    CompletedMilestone = this.uxCompletedMilestone.Value,
                    CanceledMilestone = this.uxCancelledMilestone.Value,
                    Flags = this.Flags
                };
            }
            set
            {
                if ( this.originalOptions != value )
                {
                    this.originalOptions = value;

                    // A null value is remembered, but the controls keep whatever they showed
                    // before.
                    if ( value != null )
                    {
                        this.uxInstanceName.Value = value.CustomInstanceName;
                        this.uxStartedMilestone.Value = value.StartingMilestone;
                        this.uxCompletedMilestone.Value = value.CompletedMilestone;
                        this.uxCancelledMilestone.Value = value.CanceledMilestone;
                        // Flags must be applied last. Its setter reads Options.CustomInstanceName,
                        // which reads uxInstanceName, so the new name has to be in place already.
                        this.Flags = value.Flags;
                    }
                }
            }
        }

        private WorkflowBusinessProcessFlags Flags
        {
            get
            {
                // Starts at no flags, and each control state ORs in one flag. Example: custom name
                // radio chosen with non-empty text, both "do not record" boxes unchecked, the
                // three record boxes unchecked and delete history checked gives
                // SetCustomInstanceName | RecordStepEvents | RecordMilestoneEvents |
                // DeleteHistory.
                WorkflowBusinessProcessFlags unused = 0;

                // overrides the default instance name if the flag isn't set
                // but allow the instance name to get set to null/empty to avoid introducing new logic
                if (this.uxUseInstanceName.Checked && !string.IsNullOrEmpty(this.uxInstanceName.Value))
                    unused |= WorkflowBusinessProcessFlags.SetCustomInstanceName;

                // If the "don't record" flags are set to false, then set the corresponding flag
                if (!this.uxDoNotRecordStepEvents.Checked)
                    unused |= WorkflowBusinessProcessFlags.RecordStepEvents;
                
                if (!this.uxDoNotRecordMilestoneEvents.Checked)
                    unused |= WorkflowBusinessProcessFlags.RecordMilestoneEvents;

                // If the check boxes corresponding to these are set to checked, then set the flag...
                if (this.uxRecordStartedMilestone.Checked)
                    unused |= WorkflowBusinessProcessFlags.RecordStartedMilestoneEvents;

                if (this.uxRecordCompletedMilestone.Checked)
                    unused |= WorkflowBusinessProcessFlags.RecordCompletedMilestoneEvents;

                if (this.uxRecordCancelledMilestone.Checked)
                    unused |= WorkflowBusinessProcessFlags.RecordCanceledMilestoneEvents;

                if (this.uxDeleteHistory.Checked)
                    unused |= WorkflowBusinessProcessFlags.DeleteHistory;

                return unused;
            }
            set
            {
                //set the value of the checkbox 
                bool customName = value.HasFlag( WorkflowBusinessProcessFlags.SetCustomInstanceName ) && !string.IsNullOrEmpty(this.Options.CustomInstanceName);
                // The custom radio is chosen only when the flag is set and the text box already
                // holds a name. A flag with an empty name falls back to the default radio,
                // matching the getter, which drops the flag for an empty name.
                this.uxUseDefaultInstanceName.Checked = !customName;
                this.uxUseInstanceName.Checked = customName;
                
                // If the flag is set then check the do not record checkbox
                this.uxDoNotRecordStepEvents.Checked = !( value.HasFlag( WorkflowBusinessProcessFlags.RecordStepEvents ) );
                // Inverted mapping: a missing record flag shows as a checked "do not record" box.
                this.uxDoNotRecordMilestoneEvents.Checked = !( value.HasFlag( WorkflowBusinessProcessFlags.RecordMilestoneEvents ) );

                // If the flag is set then check the check boxes corresponding to these
                this.uxRecordStartedMilestone.Checked = value.HasFlag( WorkflowBusinessProcessFlags.RecordStartedMilestoneEvents );
                this.uxRecordCompletedMilestone.Checked = value.HasFlag( WorkflowBusinessProcessFlags.RecordCompletedMilestoneEvents );
                this.uxRecordCancelledMilestone.Checked = value.HasFlag( WorkflowBusinessProcessFlags.RecordCanceledMilestoneEvents );

                this.uxDeleteHistory.Checked = value.HasFlag( WorkflowBusinessProcessFlags.DeleteHistory );
            }
        }

        /// <summary>
        /// Initializes the enabled state based on read-only property
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            // Base runs first so ReadOnly already reflects the new state when the controls below
            // read it.
            base.OnReadOnlyChanged();

            this.uxUseDefaultInstanceName.Enabled = !this.ReadOnly;
            this.uxUseInstanceName.Enabled = !this.ReadOnly;
            this.uxInstanceName.ReadOnly = this.ReadOnly;

            this.uxDoNotRecordStepEvents.Enabled = !this.ReadOnly;
            this.uxDoNotRecordMilestoneEvents.Enabled = !this.ReadOnly;

            // These three boxes are enabled only while uxDoNotRecordMilestoneEvents is unchecked,
            // and only at the moment ReadOnly changes; toggling that box later does not
            // re-evaluate them.
            this.uxRecordStartedMilestone.Enabled = !this.ReadOnly && !this.uxDoNotRecordMilestoneEvents.Checked;
            this.uxStartedMilestone.ReadOnly = this.ReadOnly;
            this.uxRecordCompletedMilestone.Enabled = !this.ReadOnly && !this.uxDoNotRecordMilestoneEvents.Checked;
            this.uxCompletedMilestone.ReadOnly = this.ReadOnly;
            this.uxRecordCancelledMilestone.Enabled = !this.ReadOnly && !this.uxDoNotRecordMilestoneEvents.Checked;
            this.uxCancelledMilestone.ReadOnly = this.ReadOnly;

            this.uxDeleteHistory.Enabled = !this.ReadOnly;

            // In read-only mode there is nothing to confirm, so OK is hidden and the cancel button
            // is relabelled Close.
            this.uxOK.Visible = !this.ReadOnly;
            this.uxCancel.Text = this.ReadOnly ? Obnevio.Workflow.Resources.Button_Close : Obnevio.Workflow.Resources.Button_Cancel;
        }

        private void uxUseInstanceName_CheckedChanged( object sender, EventArgs e )
        {
            // The name box is editable only while the custom radio is checked. Choosing the
            // default radio unchecks this one and disables the box without clearing its text.
            this.uxInstanceName.Enabled = this.uxUseInstanceName.Checked;
        }

        private void uxRecordMilestoneEvents_CheckedChanged( object sender, EventArgs e )
        {
            
        }

        private void uxRecordStartedMilestone_CheckedChanged( object sender, EventArgs e )
        {
            // Only Enabled changes; the text is kept and still ends up in Options.
            this.uxStartedMilestone.Enabled = this.uxRecordStartedMilestone.Checked;
        }

        private void uxRecordCompletedMilestone_CheckedChanged( object sender, EventArgs e )
        {
            this.uxCompletedMilestone.Enabled = this.uxRecordCompletedMilestone.Checked;
        }

        private void uxRecordCancelledMilestone_CheckedChanged( object sender, EventArgs e )
        {
            this.uxCancelledMilestone.Enabled = this.uxRecordCancelledMilestone.Checked;
        }

        private void ShowTokenDialog( object sender, System.ComponentModel.HandledEventArgs e )
        {
            try
            {
                // The finally block restores the default cursor even if fetching tokens or showing
                // the dialog throws.
                Cursor.Current = Cursors.WaitCursor;

                // With no activity or no token service, no dialog appears, but the request is
                // still marked handled below.
                IProxyTokenService tokenService = this.ContextActivity != null ? this.ContextActivity.GetTokenService() : null;
                if ( ( ContextActivity != null ) && ( tokenService != null ) )
                {
                    TokenCollection contextMenu = tokenService.GetRootTokens( (ICompositeActivityProxyEx)this.ContextActivity, RootTokenTypes.BusinessProcess );
                    ControlWithTokensMenu.ShowTokenDialog( (Obnevio.UI.ControlWithTokens)sender, this.ContextActivity, contextMenu );
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            // Set after the finally block, so it is skipped if an exception leaves the try block.
            e.Handled = true;
        }

        private void CustomizeTokens(object sender, RequestEventArgs<TokenCollection> e)
        {
            // Requires ContextActivity to be set; there is no null check here, unlike
            // ShowTokenDialog.
            IProxyTokenService tokenService = this.ContextActivity.GetTokenService();
            // Root tokens of type None are fetched, e.Value (the set the control offered) is
            // passed to Add on that collection, and the combined collection replaces e.Value for
            // the control to use.
            TokenCollection tokenCollection = tokenService.GetRootTokens((ICompositeActivityProxyEx)this.ContextActivity, RootTokenTypes.None);

            tokenCollection.Add(e.Value);

            e.Value = tokenCollection;
        }

        private void uxUseInstanceName_Resize( object sender, EventArgs e )
        {
            // Left-to-right places the name box at the radio's right edge; right-to-left uses a
            // fixed x of 12.
            int right = this.RightToLeft == System.Windows.Forms.RightToLeft.No ? this.uxUseInstanceName.Right : 12;
            // Example: client width 400, radio width 120, radio margins 6 and box margins 6 give
            // 400 - 120 - 6 - 6 - 18 = 250 pixels of width.
            int width = ( this.ClientSize.Width - this.uxUseInstanceName.Width - this.uxUseInstanceName.Margin.Horizontal ) - this.uxInstanceName.Margin.Horizontal - 18;
            this.uxInstanceName.Bounds = new System.Drawing.Rectangle( 
                right,
                this.uxInstanceName.Top, width, this.uxInstanceName.Height );
        }

        #region Windows generated code
        /// <summary>
        /// Releases designer components, then the bitmap the constructor placed on uxPicture,
        /// before the base form is disposed.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
            {
                components.Dispose();
            }

            // Note that DCM doesn't properly clean up the system icon here. The likely
            // cause is that we are lazy loading it and DCM doesn't know to clean it
            // up if we never used it!
            if ( uxPicture.Image != null )
            {
                uxPicture.Image.Dispose();
            }

            base.Dispose( disposing );
        }

        System.ComponentModel.IContainer components;
		private Obnevio.Workflow.UI.TokenTextboxWithMenu uxCancelledMilestone;
		private Obnevio.Workflow.UI.TokenTextboxWithMenu uxCompletedMilestone;
		private Obnevio.Workflow.UI.TokenTextboxWithMenu uxStartedMilestone;
		private Obnevio.Workflow.UI.TokenTextboxWithMenu uxInstanceName;
        private System.Windows.Forms.CheckBox uxDoNotRecordStepEvents;
        private System.Windows.Forms.CheckBox uxDoNotRecordMilestoneEvents;
        private System.Windows.Forms.CheckBox uxRecordStartedMilestone;
        private System.Windows.Forms.CheckBox uxRecordCompletedMilestone;
        private System.Windows.Forms.CheckBox uxRecordCancelledMilestone;
        private System.Windows.Forms.CheckBox uxDeleteHistory;
        private System.Windows.Forms.PictureBox uxPicture;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Label uxDialogCaption;
        private System.Windows.Forms.RadioButton uxUseInstanceName;
        private System.Windows.Forms.RadioButton uxUseDefaultInstanceName;
		private System.Windows.Forms.Label uxPerformanceOptions;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;

        /// <summary>
        /// Designer-built layout with text and positions taken from resources. The three record
        /// boxes and the default name radio start checked, and OK and Cancel are the accept and
        /// cancel buttons with matching DialogResult values.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BusinessProcessOptionsDialog));
            this.uxDoNotRecordStepEvents = new System.Windows.Forms.CheckBox();
            this.uxDoNotRecordMilestoneEvents = new System.Windows.Forms.CheckBox();
            this.uxRecordStartedMilestone = new System.Windows.Forms.CheckBox();
            this.uxRecordCompletedMilestone = new System.Windows.Forms.CheckBox();
            this.uxRecordCancelledMilestone = new System.Windows.Forms.CheckBox();
            this.uxDeleteHistory = new System.Windows.Forms.CheckBox();
            this.uxPicture = new System.Windows.Forms.PictureBox();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxDialogCaption = new System.Windows.Forms.Label();
            this.uxUseInstanceName = new System.Windows.Forms.RadioButton();
            this.uxUseDefaultInstanceName = new System.Windows.Forms.RadioButton();
            this.uxCancelledMilestone = new Obnevio.Workflow.UI.TokenTextboxWithMenu();
            this.uxCompletedMilestone = new Obnevio.Workflow.UI.TokenTextboxWithMenu();
            this.uxStartedMilestone = new Obnevio.Workflow.UI.TokenTextboxWithMenu();
            this.uxInstanceName = new Obnevio.Workflow.UI.TokenTextboxWithMenu();
            this.uxPerformanceOptions = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.uxPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // uxDoNotRecordStepEvents
            // 
            resources.ApplyResources(this.uxDoNotRecordStepEvents, "uxDoNotRecordStepEvents");
            this.uxDoNotRecordStepEvents.AutoEllipsis = true;
            this.uxDoNotRecordStepEvents.Name = "uxDoNotRecordStepEvents";
            this.uxDoNotRecordStepEvents.UseVisualStyleBackColor = true;
            // 
            // uxDoNotRecordMilestoneEvents
            // 
            resources.ApplyResources(this.uxDoNotRecordMilestoneEvents, "uxDoNotRecordMilestoneEvents");
            this.uxDoNotRecordMilestoneEvents.AutoEllipsis = true;
            this.uxDoNotRecordMilestoneEvents.Name = "uxDoNotRecordMilestoneEvents";
            this.uxDoNotRecordMilestoneEvents.UseVisualStyleBackColor = true;
            this.uxDoNotRecordMilestoneEvents.CheckedChanged += new System.EventHandler(this.uxRecordMilestoneEvents_CheckedChanged);
            // 
            // uxRecordStartedMilestone
            // 
            resources.ApplyResources(this.uxRecordStartedMilestone, "uxRecordStartedMilestone");
            this.uxRecordStartedMilestone.AutoEllipsis = true;
            this.uxRecordStartedMilestone.Checked = true;
            this.uxRecordStartedMilestone.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxRecordStartedMilestone.Name = "uxRecordStartedMilestone";
            this.uxRecordStartedMilestone.UseVisualStyleBackColor = true;
            this.uxRecordStartedMilestone.CheckedChanged += new System.EventHandler(this.uxRecordStartedMilestone_CheckedChanged);
            // 
            // uxRecordCompletedMilestone
            // 
            resources.ApplyResources(this.uxRecordCompletedMilestone, "uxRecordCompletedMilestone");
            this.uxRecordCompletedMilestone.AutoEllipsis = true;
            this.uxRecordCompletedMilestone.Checked = true;
            this.uxRecordCompletedMilestone.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxRecordCompletedMilestone.Name = "uxRecordCompletedMilestone";
            this.uxRecordCompletedMilestone.UseVisualStyleBackColor = true;
            this.uxRecordCompletedMilestone.CheckedChanged += new System.EventHandler(this.uxRecordCompletedMilestone_CheckedChanged);
            // 
            // uxRecordCancelledMilestone
            // 
            resources.ApplyResources(this.uxRecordCancelledMilestone, "uxRecordCancelledMilestone");
            this.uxRecordCancelledMilestone.AutoEllipsis = true;
            this.uxRecordCancelledMilestone.Checked = true;
            this.uxRecordCancelledMilestone.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxRecordCancelledMilestone.Name = "uxRecordCancelledMilestone";
            this.uxRecordCancelledMilestone.UseVisualStyleBackColor = true;
            this.uxRecordCancelledMilestone.CheckedChanged += new System.EventHandler(this.uxRecordCancelledMilestone_CheckedChanged);
            // 
            // uxDeleteHistory
            // 
            resources.ApplyResources(this.uxDeleteHistory, "uxDeleteHistory");
            this.uxDeleteHistory.Name = "uxDeleteHistory";
            this.uxDeleteHistory.UseVisualStyleBackColor = true;
            // 
            // uxPicture
            // 
            resources.ApplyResources(this.uxPicture, "uxPicture");
            this.uxPicture.Name = "uxPicture";
            this.uxPicture.TabStop = false;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.AutoEllipsis = true;
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.AutoEllipsis = true;
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.AutoEllipsis = true;
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxDialogCaption
            // 
            resources.ApplyResources(this.uxDialogCaption, "uxDialogCaption");
            this.uxDialogCaption.Name = "uxDialogCaption";
            // 
            // uxUseInstanceName
            // 
            resources.ApplyResources(this.uxUseInstanceName, "uxUseInstanceName");
            this.uxUseInstanceName.Name = "uxUseInstanceName";
            this.uxUseInstanceName.UseVisualStyleBackColor = true;
            this.uxUseInstanceName.CheckedChanged += new System.EventHandler(this.uxUseInstanceName_CheckedChanged);
            this.uxUseInstanceName.Resize += new System.EventHandler(this.uxUseInstanceName_Resize);
            // 
            // uxUseDefaultInstanceName
            // 
            resources.ApplyResources(this.uxUseDefaultInstanceName, "uxUseDefaultInstanceName");
            this.uxUseDefaultInstanceName.Checked = true;
            this.uxUseDefaultInstanceName.Name = "uxUseDefaultInstanceName";
            this.uxUseDefaultInstanceName.TabStop = true;
            this.uxUseDefaultInstanceName.UseVisualStyleBackColor = true;
            // 
            // uxCancelledMilestone
            // 
            resources.ApplyResources(this.uxCancelledMilestone, "uxCancelledMilestone");
            this.uxCancelledMilestone.BackColor = System.Drawing.Color.Transparent;
            this.uxCancelledMilestone.CacheTokensForTextBox = false;
            this.uxCancelledMilestone.LoadChildrentActivityTokens = false;
            this.uxCancelledMilestone.Name = "uxCancelledMilestone";
            this.uxCancelledMilestone.RightToLeftLayout = false;
            this.uxCancelledMilestone.ShowTokenDialogItem = true;
            this.uxCancelledMilestone.SupportsGoToDefinition = false;
            this.uxCancelledMilestone.SupportsTokenEditor = true;
            // 
            // uxCompletedMilestone
            // 
            resources.ApplyResources(this.uxCompletedMilestone, "uxCompletedMilestone");
            this.uxCompletedMilestone.BackColor = System.Drawing.Color.Transparent;
            this.uxCompletedMilestone.CacheTokensForTextBox = false;
            this.uxCompletedMilestone.LoadChildrentActivityTokens = false;
            this.uxCompletedMilestone.Name = "uxCompletedMilestone";
            this.uxCompletedMilestone.RightToLeftLayout = false;
            this.uxCompletedMilestone.ShowTokenDialogItem = true;
            this.uxCompletedMilestone.SupportsGoToDefinition = false;
            this.uxCompletedMilestone.SupportsTokenEditor = true;
            // 
            // uxStartedMilestone
            // 
            resources.ApplyResources(this.uxStartedMilestone, "uxStartedMilestone");
            this.uxStartedMilestone.BackColor = System.Drawing.Color.Transparent;
            this.uxStartedMilestone.CacheTokensForTextBox = false;
            this.uxStartedMilestone.LoadChildrentActivityTokens = false;
            this.uxStartedMilestone.Name = "uxStartedMilestone";
            this.uxStartedMilestone.RightToLeftLayout = false;
            this.uxStartedMilestone.ShowTokenDialogItem = true;
            this.uxStartedMilestone.SupportsGoToDefinition = false;
            this.uxStartedMilestone.SupportsTokenEditor = true;
            // 
            // uxInstanceName
            // 
            resources.ApplyResources(this.uxInstanceName, "uxInstanceName");
            this.uxInstanceName.BackColor = System.Drawing.Color.Transparent;
            this.uxInstanceName.CacheTokensForTextBox = false;
            this.uxInstanceName.LoadChildrentActivityTokens = false;
            this.uxInstanceName.Name = "uxInstanceName";
            this.uxInstanceName.RightToLeftLayout = false;
            this.uxInstanceName.ShowTokenDialogItem = true;
            this.uxInstanceName.SupportsGoToDefinition = false;
            this.uxInstanceName.SupportsTokenEditor = true;
            // 
            // uxPerformanceOptions
            // 
            resources.ApplyResources(this.uxPerformanceOptions, "uxPerformanceOptions");
            this.uxPerformanceOptions.AutoEllipsis = true;
            this.uxPerformanceOptions.Name = "uxPerformanceOptions";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.AutoEllipsis = true;
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.AutoEllipsis = true;
            this.label2.Name = "label2";
            // 
            // BusinessProcessOptionsDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxPerformanceOptions);
            this.Controls.Add(this.uxUseDefaultInstanceName);
            this.Controls.Add(this.uxUseInstanceName);
            this.Controls.Add(this.uxDialogCaption);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxPicture);
            this.Controls.Add(this.uxDeleteHistory);
            this.Controls.Add(this.uxRecordCancelledMilestone);
            this.Controls.Add(this.uxRecordCompletedMilestone);
            this.Controls.Add(this.uxRecordStartedMilestone);
            this.Controls.Add(this.uxDoNotRecordMilestoneEvents);
            this.Controls.Add(this.uxDoNotRecordStepEvents);
            this.Controls.Add(this.uxCancelledMilestone);
            this.Controls.Add(this.uxCompletedMilestone);
            this.Controls.Add(this.uxStartedMilestone);
            this.Controls.Add(this.uxInstanceName);
            this.HelpButton = this.uxHelp;
            this.HelpTopic = "Business Process Options";
            this.Name = "BusinessProcessOptionsDialog";
            ((System.ComponentModel.ISupportInitialize)(this.uxPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
