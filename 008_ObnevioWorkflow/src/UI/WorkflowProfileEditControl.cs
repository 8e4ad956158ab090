using System;
using Obnevio.UI.EditPanel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel;
using Obnevio.ComponentModel;

namespace Obnevio.Workflow.UI
{
	/// <summary>
	/// Custom <see cref="EditPanelControlBase"/> used to edit workflow profiles.
	/// </summary>
	public class WorkflowProfileEditControl : EditPanelControlBase
	{
		private System.ComponentModel.IContainer components = null;
		private ListBox uxProfiles;
		private Obnevio.UI.LfLinkLabel uxManage;

		/// <summary>
		/// Creates a new instance of the <see cref="WorkflowProfileEditControl"/> class.
		/// </summary>
		public WorkflowProfileEditControl()
		{
			InitializeComponent();

			this.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		}

		/// <summary>
		/// Gets the collection of profiles represented by the value.
		/// </summary>
		protected WorkflowConnectionProfileCollection ProfileCollection
		{
			// Direct cast: a Value of any other type throws here; null yields null.
			get { return (WorkflowConnectionProfileCollection)Value; }
		}

		/// <summary>
		/// Gets or sets whether the contol is read only.
		/// </summary>
		public override bool ReadOnly
		{
			get
			{
				return base.ReadOnly;
			}
			set
			{
				base.ReadOnly = value;
				// The link text follows the read-only state, so it is updated every time the flag
				// is set.
				this.uxManage.Text = (this.ReadOnly) ? Obnevio.Workflow.Resources.WorkflowProfiles_View : Obnevio.Workflow.Resources.WorkflowProfiles_Manage;
			}
		}

		/// <summary>
		/// Gets whether to allow the editor to be resized vertically.
		/// </summary>
		public override bool IsResizable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Called to edit the value associated with this control.
		/// </summary>
		public override void EditValue()
		{
			// The list has no in-place editing, so an edit request just moves focus onward.
			SelectNextProperty();
		}

		/// <summary>
		/// Refreshes the context of the control.
		/// </summary>
		public override void RefreshContext()
		{
			base.RefreshContext();
			RefreshList();
		}

		/// <summary>
		/// Called to load the control from the value.
		/// </summary>
		public override void Load()
		{
			this.RefreshList();
		}

		/// <summary>
		/// Called when the value associated with the editor changes.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
		{
			base.OnValueChanged(e);
			Load();
		}

		/// <summary>
		/// Called when the provider changes.
		/// </summary>
		protected override void OnContextChanged()
		{
			base.OnContextChanged();
			RefreshList();
		}

		/// <summary>
		/// Reloads the list from the collection.
		/// </summary>
		private void RefreshList()
		{
			// Never assigned, so the check below never restores a selection and a refresh always
			// clears it.
			WorkflowConnectionProfile selecteditem = null;

			// Clears before the null check, so a null collection leaves an empty list.
			this.uxProfiles.Items.Clear();

			if (ProfileCollection != null)
			{
				foreach (WorkflowConnectionProfile item in ProfileCollection)
				{
					this.uxProfiles.Items.Add(item);
				}

				if (selecteditem != null)
				{
					this.uxProfiles.SelectedItem = selecteditem;
				}
			}
		}

		/// <summary>
		/// Called to handle the link clicked event on the manage link.
		/// </summary>
		private void HandleManageClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ShowManager();
		}

		/// <summary>
		/// Shows the manager for workflow profiles.
		/// </summary>
		private void ShowManager()
		{
			try
			{
				// Without an attached property container the manager silently does nothing.
				IAttachedPropertyContainer container = (IAttachedPropertyContainer)Provider.GetService(typeof(IAttachedPropertyContainer));
				if (container != null)
				{
					// Get the profile collection
					WorkflowConnectionProfileCollection collection = AttachedPropertyUtils.GetProfiles(container);

					AttachedPropertyCollectionDesigner designer = container.CreateDesigner(collection);
					if (designer != null)
					{
						// Set the read only flag
						designer.ReadOnly = this.ReadOnly;

						// Begin an undo transaction
						IWorkflow wf = (IWorkflow)Provider.GetService(typeof(IWorkflow));
						if (wf != null && wf.UndoManager != null)
						{
							// Opened before the designer is shown so that all changes made in it
							// fall into one undo step.
							wf.UndoManager.BeginTransaction();
						}

						try
						{
						PropertyDesignerOptions options = new PropertyDesignerOptions(this.ParentForm);

						// Pass along the selected property, if they have one selected
						options.SelectedProperty = this.uxProfiles.SelectedItem as WorkflowConnectionProfile;
						options.ReadOnly = this.ReadOnly;

						// Value and the list are replaced only when Manage returns true.
						if (designer.Manage(options))
						{
							// Get the current profiles and save them.
							this.Value = AttachedPropertyUtils.GetProfiles(container);
							this.RefreshList();
						}
						}
						finally
						{
						// Ends the transaction whether or not Manage reported changes, and also
						// when an exception is thrown after BeginTransaction.
						if (wf != null && wf.UndoManager != null)
						{
							// The undo title names the root activity.
							IActivityProxyEx context = wf.RootActivity;
							string undotitle = string.Format(Resources.UndoTransaction_PropertyChanged, Resources.WorkflowProfilesDisplayName, context.DisplayName);
							wf.UndoManager.EndTransaction(undotitle);
						}
						}
					}
				}
			}
			catch (Exception ex)
			{
				ShortErrorDialog.ShowDialog(ex, this);
			}
		}

		/// <summary>
		/// Called when the mouse button is pressed
		/// </summary>
		private void uxProfiles_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// Only a left double-click opens the manager.
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				ShowManager();
			}
		}

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkflowProfileEditControl));
			this.uxProfiles = new System.Windows.Forms.ListBox();
			this.uxManage = new Obnevio.UI.LfLinkLabel();
			this.SuspendLayout();
			// 
			// uxProfiles
			// 
			resources.ApplyResources(this.uxProfiles, "uxProfiles");
			this.uxProfiles.FormattingEnabled = true;
			this.uxProfiles.Name = "uxProfiles";
			this.uxProfiles.TabStop = false;
			this.uxProfiles.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.uxProfiles_MouseDoubleClick);
			// 
			// uxManage
			// 
			resources.ApplyResources(this.uxManage, "uxManage");
			this.uxManage.AutoEllipsis = true;
			this.uxManage.Cursor = System.Windows.Forms.Cursors.Default;
			this.uxManage.LookStupidLikeStandardLinkLabel = true;
			this.uxManage.Name = "uxManage";
			this.uxManage.SpaceClicksLink = true;
			this.uxManage.TabStop = true;
			this.uxManage.UseSystemPainting = true;
			this.uxManage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleManageClicked);
			// 
			// WorkflowProfileEditControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.uxManage);
			this.Controls.Add(this.uxProfiles);
			this.MaximumSize = new System.Drawing.Size(400, 350);
			this.MinimumSize = new System.Drawing.Size(152, 0);
			this.Name = "WorkflowProfileEditControl";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
