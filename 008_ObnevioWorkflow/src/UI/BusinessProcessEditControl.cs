/*
 * Edits a WorkflowBusinessProcessOptions value held in the base panel's Value. OnLoadValue copies
 * the options into the checkboxes and a connection profile id, and each checkbox change calls the
 * base class's Save; OnSaveValue builds an updated options object and assigns it back only when it
 * differs. The profile id lives in uxRepository.Tag as a boxed Guid. Layout is manual: any child's
 * height change or move calls UpdateLayout, which restacks the children and sets this control's
 * Height, while GetHeight predicts the same stack for a proposed width. Two link labels open
 * further editors: an advanced options dialog and a connection profile designer wrapped in an undo
 * transaction.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.Workflow.ComponentModel.BusinessProcess;

namespace Obnevio.Workflow.UI
{
  public partial class BusinessProcessEditControl : ActivityEditPanelControl, IHeightDependsOnWidth
  {
    public BusinessProcessEditControl()
    {
      InitializeComponent();

      // ConnectionProfileId unboxes Tag as a Guid, so Tag must hold one before anything reads it;
      // unboxing a null Tag would throw.
      this.uxRepository.Tag = Guid.Empty;

      // Each auto-sizing child reports its height changes here so the stack is rebuilt.
      // uxShowOptions is not an auto-sizing control and is repositioned only through its Move
      // handler.
      uxIsABusinessProcess.HeightChanged += new EventHandler<ChangedEventArgs<int>>(AutoResizingControl_HeightChanged);
      uxAllowLabel.HeightChanged += new EventHandler<ChangedEventArgs<int>>(AutoResizingControl_HeightChanged);
      uxAllowStartBPs.HeightChanged += new EventHandler<ChangedEventArgs<int>>(AutoResizingControl_HeightChanged);
      uxAllowViewBPHistory.HeightChanged += new EventHandler<ChangedEventArgs<int>>(AutoResizingControl_HeightChanged);
      uxConnectionLabel.HeightChanged += new EventHandler<ChangedEventArgs<int>>(AutoResizingControl_HeightChanged);
      this.uxRepository.HeightChanged += new EventHandler<ChangedEventArgs<int>>(AutoResizingControl_HeightChanged);
    }

    #region Properties

    private WorkflowBusinessProcessOptions Options
    {
      get { return (WorkflowBusinessProcessOptions)this.Value; }
    }

    /// <summary>
    /// The setter acts only when the id changes. Assigning the same id does nothing, while a new id
    /// refreshes the link text and then saves.
    /// </summary>
    private Guid ConnectionProfileId
    {
      get { return (Guid)this.uxRepository.Tag; }
      set
      {
        if ((Guid)this.uxRepository.Tag != value)
        {
          this.uxRepository.Tag = value;
          this.UpdateRepositoryLink();
          this.Save();
        }
      }
    }

    #endregion

    #region ActivityEditPanelControl

    /// <summary>
    /// The master checkbox depends only on ReadOnly, but the dependent controls also need it
    /// checked. uxShowOptions is not touched here; only the checkbox handler sets its Enabled
    /// state.
    /// </summary>
    protected override void OnReadOnlyChanged()
    {
      base.OnReadOnlyChanged();

      this.uxIsABusinessProcess.Enabled = !this.ReadOnly;

      this.uxAllowLabel.Enabled = !this.ReadOnly && this.uxIsABusinessProcess.Checked;
      this.uxAllowStartBPs.Enabled = !this.ReadOnly && this.uxIsABusinessProcess.Checked;
      this.uxAllowViewBPHistory.Enabled = !this.ReadOnly && this.uxIsABusinessProcess.Checked;
      this.uxConnectionLabel.Enabled = !this.ReadOnly && this.uxIsABusinessProcess.Checked;
      this.uxRepository.Enabled = !this.ReadOnly && this.uxIsABusinessProcess.Checked;
    }

    protected override void OnContextChanged()
    {
      base.OnContextChanged();

      this.RefreshContext();
    }

    /// <summary>
    /// The link text is recomputed here because the profile lookup goes through ContextActivity,
    /// which changes with the context.
    /// </summary>
    public override void RefreshContext()
    {
      base.RefreshContext();

      this.UpdateRepositoryLink();
    }

    /// <summary>
    /// Moves focus through the fields in order: master checkbox, start, history, repository link,
    /// options link, then out through SelectNextProperty. An unchecked master box leaves the
    /// dependents disabled, so focus skips straight out.
    /// </summary>
    public override void EditValue()
    {
      // Select next property.

      if (this.uxIsABusinessProcess.Focused)
      {
        if (this.uxIsABusinessProcess.Checked)
          this.uxAllowStartBPs.Focus();
        else
          this.SelectNextProperty();
      }
      else if (this.uxAllowStartBPs.Focused)
      {
        this.uxAllowViewBPHistory.Focus();
      }
      else if (this.uxAllowViewBPHistory.Focused)
      {
        this.uxRepository.Focus();
      }
      else if (this.uxRepository.Focused)
      {
        this.uxShowOptions.Focus();
      }
      else
      {
        this.SelectNextProperty();
      }
    }

    public override void EditProperty()
    {
      this.uxIsABusinessProcess.Focus();
    }

    #endregion

    #region IHeightDependsOnWidth

    /// <summary>
    /// Mirrors UpdateLayout but measures each auto-sizing child at the proposed width minus its
    /// horizontal margins, so the height is known before that width is applied. For example,
    /// proposedWidth 300 with a 6-pixel horizontal margin measures the label at 294. The checkbox
    /// is measured at the full width, and uxShowOptions contributes its current Height. Keep this
    /// in step with UpdateLayout.
    /// </summary>
    public override int GetHeight(int proposedWidth)
    {
      int height = uxIsABusinessProcess.Top + uxIsABusinessProcess.GetHeight(proposedWidth);
      height += uxIsABusinessProcess.Margin.Bottom + uxAllowLabel.Margin.Top + uxAllowLabel.GetHeight(proposedWidth - uxAllowLabel.Margin.Horizontal);
      height += uxAllowLabel.Margin.Bottom + uxAllowStartBPs.Margin.Top + uxAllowStartBPs.GetHeight(proposedWidth - uxAllowStartBPs.Margin.Horizontal);
      height += uxAllowStartBPs.Margin.Bottom + uxAllowViewBPHistory.Margin.Top + uxAllowViewBPHistory.GetHeight(proposedWidth - uxAllowViewBPHistory.Margin.Horizontal);
      height += uxAllowViewBPHistory.Margin.Bottom + uxConnectionLabel.Margin.Top + uxConnectionLabel.GetHeight(proposedWidth - uxConnectionLabel.Margin.Horizontal);
      height += uxConnectionLabel.Margin.Bottom + uxRepository.Margin.Top + uxRepository.GetHeight(proposedWidth - uxRepository.Margin.Horizontal);
      height += uxRepository.Margin.Bottom + uxShowOptions.Margin.Top + uxShowOptions.Height;

      return height;
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// The stored id is a string, and text that does not parse becomes Guid.Empty, which the link
    /// shows as no profile. Setting Checked fires the CheckedChanged handlers, and each of them
    /// calls Save.
    /// </summary>
    protected override void OnLoadValue()
    {
      var options = this.Options;

      Guid guid;
      this.ConnectionProfileId = Guid.TryParse(options.ConnectionProfileId, out guid) ? guid : Guid.Empty;
      this.uxIsABusinessProcess.Checked = options.Enabled;
      this.uxAllowStartBPs.Checked = options.Flags.HasFlag(WorkflowBusinessProcessFlags.AllowStartingFromClients);
      this.uxAllowViewBPHistory.Checked = options.Flags.HasFlag(WorkflowBusinessProcessFlags.AllowViewBPHistory);
    }

    /// <summary>
    /// Starts from Options.Clone(), or from a new instance when there is no value. It rewrites only
    /// the id, the enabled state and two flags, so any other flags set by the options dialog carry
    /// over. Value is assigned only when Equals reports a difference.
    /// </summary>
    protected override void OnSaveValue()
    {
      base.OnSaveValue();

      var options = this.Options != null ? this.Options.Clone() : new WorkflowBusinessProcessOptions();

      options.ConnectionProfileId = this.ConnectionProfileId.ToString();
      options.Enabled = this.uxIsABusinessProcess.Checked;

      // Example: Flags holds AllowViewBPHistory and the start box is checked, so |= adds
      // AllowStartingFromClients. When the box is unchecked, &= ~ clears just that bit and leaves
      // the others as they were.
      if (this.uxAllowStartBPs.Checked)
        options.Flags |= WorkflowBusinessProcessFlags.AllowStartingFromClients;
      else
        options.Flags &= ~WorkflowBusinessProcessFlags.AllowStartingFromClients;

      if (this.uxAllowViewBPHistory.Checked)
        options.Flags |= WorkflowBusinessProcessFlags.AllowViewBPHistory;
      else
        options.Flags &= ~WorkflowBusinessProcessFlags.AllowViewBPHistory;

      if (!WorkflowBusinessProcessOptions.Equals(this.Options, options))
        this.Value = options;
    }

    /// <summary>
    /// Hands the current options and the read-only state to the dialog. On OK it keeps the dialog's
    /// result but restores the enabled state and profile id from the panel's value, because this
    /// panel owns those fields.
    /// </summary>
    private void uxShowOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      using (var form = new BusinessProcessOptionsDialog())
      {
        var contextOptions = (WorkflowBusinessProcessOptions)this.Value;

        form.ReadOnly = this.ReadOnly;
        form.Options = contextOptions;
        form.ContextActivity = ContextActivity;
        var result = form.ShowDialogRtl(this);
        if (result == DialogResult.OK)
        {
          var options = form.Options;

          options.Enabled = contextOptions.Enabled;
          options.ConnectionProfileId = contextOptions.ConnectionProfileId;

          // These flags are only ORed in. A flag set in the panel's value survives even if the
          // dialog cleared it, and one the panel lacks stays as the dialog returned it.
          if (contextOptions.Flags.HasFlag(WorkflowBusinessProcessFlags.AllowStartingFromClients))
            options.Flags |= WorkflowBusinessProcessFlags.AllowStartingFromClients;

          if (contextOptions.Flags.HasFlag(WorkflowBusinessProcessFlags.AllowViewBPHistory))
            options.Flags |= WorkflowBusinessProcessFlags.AllowViewBPHistory;

          if (!WorkflowBusinessProcessOptions.Equals(contextOptions, options))
            this.Value = options;
        }
      }
    }

    /// <summary>
    /// Saves first, then enables the dependents. uxShowOptions ignores ReadOnly, so the options
    /// dialog can still be opened in read-only mode, where the dialog receives ReadOnly.
    /// </summary>
    private void uxIsABusinessProcess_CheckedChanged(object sender, EventArgs e)
    {
      this.Save();

      // Disable all controls if they are not marked as a new business process.

      this.uxAllowLabel.Enabled = !this.ReadOnly && this.uxIsABusinessProcess.Checked;
      this.uxAllowStartBPs.Enabled = !this.ReadOnly && this.uxIsABusinessProcess.Checked;
      this.uxAllowViewBPHistory.Enabled = !this.ReadOnly && this.uxIsABusinessProcess.Checked;
      this.uxConnectionLabel.Enabled = !this.ReadOnly && this.uxIsABusinessProcess.Checked;
      this.uxRepository.Enabled = !this.ReadOnly && this.uxIsABusinessProcess.Checked;

      this.uxShowOptions.Enabled = this.uxIsABusinessProcess.Checked;
    }

    private void uxAllowStartBPs_CheckedChanged(object sender, EventArgs e)
    {
      this.Save();
    }

    private void uxAllowViewBPHistory_CheckedChanged(object sender, EventArgs e)
    {
      this.Save();
    }

    private void AutoResizingControl_HeightChanged(object sender, ChangedEventArgs<int> e)
    {
      this.UpdateLayout();
    }

    /// <summary>
    /// Each Top is the previous Top plus its Height, its bottom margin and the next control's top
    /// margin. For example, checkbox Top 3, Height 17, Margin.Bottom 3 and label Margin.Top 3 give
    /// a label Top of 26. The final Height ends at the bottom of uxShowOptions with no trailing
    /// margin, as GetHeight does. Assigning a changed Top raises that child's Move, whose handler
    /// calls this method again.
    /// </summary>
    private void UpdateLayout()
    {
      int top = uxIsABusinessProcess.Top + uxIsABusinessProcess.Height + uxIsABusinessProcess.Margin.Bottom + uxAllowLabel.Margin.Top;
      uxAllowLabel.Top = top;
      top += uxAllowLabel.Height + uxAllowLabel.Margin.Bottom + uxAllowStartBPs.Margin.Top;
      uxAllowStartBPs.Top = top;
      top += uxAllowStartBPs.Height + uxAllowStartBPs.Margin.Bottom + uxAllowViewBPHistory.Margin.Top;
      uxAllowViewBPHistory.Top = top;
      top += uxAllowViewBPHistory.Height + uxAllowViewBPHistory.Margin.Bottom + uxConnectionLabel.Margin.Top;
      uxConnectionLabel.Top = top;
      top += uxConnectionLabel.Height + uxConnectionLabel.Margin.Bottom + uxRepository.Margin.Top;
      this.uxRepository.Top = top;
      top += this.uxRepository.Height + this.uxRepository.Margin.Bottom + this.uxShowOptions.Margin.Top;
      uxShowOptions.Top = top;
      top += uxShowOptions.Height;

      this.Height = top;
    }

    /// <summary>
    /// Runs only when the context instance is an IActivityProxyEx and an attached property
    /// container service exists. Any exception, including one from the designer or the undo
    /// manager, is shown in ShortErrorDialog instead of propagating.
    /// </summary>
    private void uxRepository_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      try
      {
        //Set undo properties for the property designer form.
        if (this.Context != null && this.Context.Instance is IActivityProxyEx)
        {
          var attachedPropContainer = (IAttachedPropertyContainer)this.Provider.GetService(typeof(IAttachedPropertyContainer));
          if (attachedPropContainer != null)
          {
            var profiles = AttachedPropertyUtils.GetProfiles(attachedPropContainer);
            var designer = attachedPropContainer.CreateDesigner(profiles);
            if (designer != null)
            {
              var options = new PropertyDesignerOptions(this.ParentForm);

              // Preselects the current profile, or the first one when no id is set.
              if (this.ConnectionProfileId != Guid.Empty)
              {
                options.SelectedProperty = profiles.GetProfile(this.ConnectionProfileId);
              }
              else if (profiles.Count > 0)
              {
                options.SelectedProperty = profiles[0];
              }

              var container = (IWorkflow)this.Provider.GetService(typeof(Workflow.ComponentModel.IWorkflow));
              if (container != null && container.UndoManager != null)
              {
                // The transaction groups the profile edits made in the designer with the id change
                // below into one undo step.
                container.UndoManager.BeginTransaction();
              }

              try
              {
                designer.Manage(options);

                // Only a WorkflowConnectionProfile selection sets the id; a null or any other
                // selection clears it to Guid.Empty through the setter, which also saves.
                if (options.SelectedProperty != null && options.SelectedProperty is WorkflowConnectionProfile)
                {
                  var selectedProfile = (WorkflowConnectionProfile)options.SelectedProperty;
                  this.ConnectionProfileId = selectedProfile.ProfileId;
                }
                else
                {
                  this.ConnectionProfileId = Guid.Empty;
                }
              }
              finally
              {
                // EndTransaction is reached whether or not anything above throws; on an exception
                // the catch then shows the error.
                if (container != null && container.UndoManager != null)
                {
                  // The undo entry is named after the business process options and the activity's
                  // display name.
                  var undoText = string.Format(Resources.UndoTransaction_PropertyChanged, Resources.BusinessProcessOptionsDisplayName, this.ContextActivity.DisplayName);
                  container.UndoManager.EndTransaction(undoText);
                }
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

    #endregion

    #region Member Methods
    /// <summary>
    /// Resolves the id through the root activity's attached profiles to a connection and shows its
    /// repository and server. An empty id, a missing activity, profile list, profile or connection
    /// each fall through to the no-profiles text.
    /// </summary>
    private void UpdateRepositoryLink()
    {
      if (this.ConnectionProfileId != Guid.Empty)
      {
        var activity = this.ContextActivity;

        if (activity != null)
        {
          var container = (IAttachedPropertyContainer)activity.RootActivity;
          var profiles = AttachedPropertyUtils.GetProfiles(container);
          var profile = profiles != null ? profiles.GetProfile(this.ConnectionProfileId) : null;
          var conn = profile != null ? profile.GetProfile() : null;
          if (conn != null)
          {
            this.uxRepository.Text = string.Format(Resources.BusinessProcessOptions_ConnectionText, conn.Repository, conn.Server);
            return;
          }
        }
      }

      this.uxRepository.Text = Resources.BusinessProcessOptions_NoProfiles;
    }

    /// <summary>
    /// All six Move handlers call UpdateLayout, so dragging or resizing any child restacks the
    /// whole column.
    /// </summary>
    private void uxAllowLabel_Move(object sender, EventArgs e)
    {
      this.UpdateLayout();
    }

    private void uxAllowStartBPs_Move(object sender, EventArgs e)
    {
      this.UpdateLayout();
    }

    private void uxAllowViewBPHistory_Move(object sender, EventArgs e)
    {
      this.UpdateLayout();
    }

    private void uxConnectionLabel_Move(object sender, EventArgs e)
    {
      this.UpdateLayout();
    }

    private void uxRepository_Move(object sender, EventArgs e)
    {
      this.UpdateLayout();
    }

    private void uxShowOptions_Move(object sender, EventArgs e)
    {
      this.UpdateLayout();
    }
    #endregion
  }
}
