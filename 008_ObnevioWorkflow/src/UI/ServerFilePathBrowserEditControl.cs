/*
 * A Windows Forms edit-panel control that lets the user choose how a workflow file value is given:
 * a server path typed or picked (Windows), an attachment from the root activity's attached
 * properties (Attachment), or a binding to another activity's property (Bound). Load reads the
 * WorkflowFileData in Value, plus any binding on the context activity, to choose the type and fill
 * the text box or attachment combo. Save writes a new WorkflowFileData back only when something
 * differs, and it clears the binding for every type other than Bound. The isLoading flag is shared
 * by Load, RefreshBinding, Save and the event handlers, so that writes made to child controls
 * while loading do not cause saves. Changing the type clears the old value and binding before
 * saving, and UpdateControls then shows or enables the widgets that match the type.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Obnevio.Collections;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio.Workflow;

namespace Obnevio.Workflow.UI
{
    public class ServerFilePathBrowserEditControl : EditPanelControlBase
    {
        /// <summary>
        /// None is skipped when the type combo is filled, so SelectedFilePathType returns it only
        /// when nothing is selected.
        /// </summary>
        public enum FilePathType
        {
            None,
            [SRDisplayName("FilePathType_Windows")]
            Windows,
            [SRDisplayName("FilePathType_Attachment")]
            Attachment,
            [CommonWorkflowDisplayName("Activity")]
            Bound,            
        }

        /// <summary>
        /// True while Load or RefreshBinding write to child controls; Save and the change handlers
        /// check it and then do nothing, except that HandleFilePathTypeSelected still runs
        /// UpdateControls.
        /// </summary>
        private Boolean isLoading = false;
        /// <summary>
        /// Name of the property on the context activity whose binding is read, set and cleared; it
        /// defaults to "FilePath", and a derived class can pass another name through the protected
        /// constructor.
        /// </summary>
        private String boundPropertyName = "FilePath";
        /// <summary>
        /// Type index recorded at the end of Load; it stays -1 until the first Load and is assigned
        /// nowhere else.
        /// </summary>
        private Int32 lastSelectedIndex = -1;

        public ServerFilePathBrowserEditControl()
        {
            InitializeComponent();
            // Typed Windows paths are saved when the inner text box loses focus, not on every
            // keystroke.
            uxTextBox.TextBox.LostFocus += new EventHandler(HandleTextBoxLostFocus);
            
            // Enum.GetValues returns the members ordered by value, so the combo holds Windows,
            // Attachment and Bound at indexes 0, 1 and 2.
            foreach (FilePathType value in Enum.GetValues(typeof(FilePathType)))
            {
                if (value != FilePathType.None)
                    uxFilePathType.Items.Add(new Display<FilePathType>(value, AttributeHelper.GetEnumDisplayName(value)));
            }
        }

        protected ServerFilePathBrowserEditControl(String boundPropertyName)
            : this()
        {
            this.boundPropertyName = boundPropertyName;
        }

        /// <summary>
        /// The getter falls back to None when nothing is selected. The setter scans the items for a
        /// matching value and leaves the selection unchanged if none matches, for example for None.
        /// Setting SelectedIndex raises SelectedIndexChanged, which runs
        /// HandleFilePathTypeSelected.
        /// </summary>
        public FilePathType SelectedFilePathType
        {
            get 
            {
                if (uxFilePathType.SelectedItem != null)
                {
                    Display<FilePathType> selectedType = (Display<FilePathType>)uxFilePathType.SelectedItem;
                    return selectedType.Value;
                }

                return FilePathType.None;
            }
            set 
            {
                for (Int32 i = 0; i < uxFilePathType.Items.Count; ++i)
                {
                    // Note: It is a Display<FilePathType>.
                    Display<FilePathType> item = (Display<FilePathType>)uxFilePathType.Items[i];
                    if (item.Value == value)
                    {
                        uxFilePathType.SelectedIndex = i;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Null when there is no context or when its Instance does not implement IActivityProxyEx;
        /// the handlers and Load treat null as having nothing to bind or look up.
        /// </summary>
        protected IActivityProxyEx ContextActivity
        {
            get
            {
                if (Context != null)
                    return Context.Instance as IActivityProxyEx;
                return null;
            }
        }

        /// <summary>
        /// Points token parsing at the new activity and marks the attachment list as unloaded, so
        /// the next drop-down fills it from the new root activity.
        /// </summary>
        protected override void OnContextChanged()
        {
            IActivityProxyEx contextActivity = ContextActivity;
            uxTextBox.SetProxyTokens(contextActivity);
            uxTextBox.TextBox.ReparseTokens();
            uxAttachments.IsDataLoaded = false; // force reload
            base.OnContextChanged();
        }

        /// <summary>
        /// The binding summary is re-read only while Bound is selected; the other types take
        /// nothing from the activity binding.
        /// </summary>
        public override void RefreshContext()
        {
            base.RefreshContext();

            if (SelectedFilePathType == FilePathType.Bound)
                RefreshBinding();
        }

        /// <summary>
        /// Shows the current binding's summary in the text box and keeps the proxy in Tag. If
        /// isLoading is already true when this is called, the flag is left set for the caller to
        /// clear; otherwise it is set here and cleared in finally.
        /// </summary>
        protected virtual void RefreshBinding()
        {
            IActivityProxyEx contextActivity = this.ContextActivity;

            if (contextActivity != null)
            {
                bool resetIsLoading = false;

                if (!isLoading)
                {
                    isLoading = true;
                    resetIsLoading = true;
                }

                try
                {
                    ActivityBindingProxy containerPath = contextActivity.GetBinding(boundPropertyName);
                    uxTextBox.Tag = containerPath;
                    if (containerPath != null)
                    {
                        uxTextBox.Value = containerPath.GetSummary();
                    }
                    else
                    {
                        // With no binding present, the text box is emptied rather than left
                        // showing a stale summary.
                        uxTextBox.Value = String.Empty;
                    }
                }
                finally
                {
                    if (resetIsLoading)
                        isLoading = false;
                }
            }
        }

        /// <summary>
        /// Any change of Value rebuilds the UI from the new value through Load.
        /// </summary>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            this.Load();
        }

        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();
            this.UpdateControls();
        }

        /// <summary>
        /// Type is chosen in this order: WindowsFile flag, then Attachment flag, then an existing
        /// binding, then Flags equal to None, which means Bound with no binding yet. With no
        /// context activity, or with other flags and no binding, the default Attachment stays. For
        /// example, Flags WindowsFile with path "x" selects Windows and shows "x".
        /// </summary>
        public override void Load()
        {
            try
            {
                isLoading = true;

                IActivityProxyEx contextActivity = ContextActivity;
                FilePathType selectedType = FilePathType.Attachment;
                uxTextBox.Value = String.Empty;
                uxTextBox.Tag = null;

                if (contextActivity != null)
                {
                    WorkflowFileData fileData = (WorkflowFileData)Value;

                    if (fileData.HasFlag(WorkflowFileFlags.WindowsFile))
                    {
                        selectedType = FilePathType.Windows;
                        uxTextBox.Value = fileData.WorkflowPath;
                    }
                    else if (fileData.HasFlag(WorkflowFileFlags.Attachment))
                    {
                        selectedType = FilePathType.Attachment;
                        // The stored WorkflowPath is the attachment's key; if the root is not a
                        // container or the path is empty, the attachment stays null and the combo
                        // gets no selection.
                        IAttachedPropertyContainer container = contextActivity.RootActivity as IAttachedPropertyContainer;
                        uxTextBox.Value = String.Empty;
                        IAttachedProperty attachment = null;
                        if (container != null && !String.IsNullOrEmpty(fileData.WorkflowPath))
                        {
                            IAttachedPropertyCollection attached = AttachedPropertyUtils.GetAttachments(container, false);
                            if (attached != null)
                                attachment = attached.GetProperty(fileData.WorkflowPath);
                        }
                        // The list is marked unloaded before selecting, so it is rebuilt and
                        // contains the attachment being selected.
                        uxAttachments.IsDataLoaded = false; // force reload
                        uxAttachments.SelectItem(attachment, true);
                    }
                    else if (contextActivity.IsBound(boundPropertyName))
                    {
                        selectedType = FilePathType.Bound;
                        ActivityBindingProxy containerPath = contextActivity.GetBinding(boundPropertyName);
                        uxTextBox.Tag = containerPath;
                        uxTextBox.Value = containerPath.GetSummary();
                    }
                    else if (fileData.Flags == WorkflowFileFlags.None)
                    {
                        selectedType = FilePathType.Bound;
                        uxTextBox.Tag = null;
                        uxTextBox.Value = String.Empty;
                    }
                }

                // isLoading is still true here, so the resulting SelectedIndexChanged does not
                // clear anything; recording the index afterwards lets a later user change be told
                // apart from the loaded type.
                SelectedFilePathType = selectedType;
                lastSelectedIndex = uxFilePathType.SelectedIndex;
                UpdateControls();
            }
            finally
            {
                // Cleared in finally so that an exception during loading does not leave saves
                // blocked.
                isLoading = false;
            }
        }

        /// <summary>
        /// Does nothing while loading, so values written to child controls by Load are not saved
        /// back.
        /// </summary>
        public override void Save()
        {
            if (isLoading)
                return;

            // always reset bindings when saving, we should not and will not allow bindings of bindings
            IActivityProxyEx contextActivity = ContextActivity;
            // The binding is cleared for Windows and Attachment, and also for None.
            if (contextActivity != null && SelectedFilePathType != FilePathType.Bound)
                contextActivity.SetBinding(boundPropertyName, null, true);

            switch (SelectedFilePathType)
            {
                case FilePathType.Windows:
                    {
                        WorkflowFileData data = Value as WorkflowFileData;
                        // Value is reassigned only when the path or flag differs; assigning it
                        // runs OnValueChanged and Load. For example, stored "a" with WindowsFile
                        // and text "a" writes nothing, while text "b" writes WorkflowFileData("b",
                        // WindowsFile).
                        if (data == null || !String.Equals(uxTextBox.Value, data.WorkflowPath) || !data.Flags.HasFlag(WorkflowFileFlags.WindowsFile))
                            Value = new WorkflowFileData(uxTextBox.Value, WorkflowFileFlags.WindowsFile);
                        break;
                    }
                case FilePathType.Attachment:
                    {
                        IAttachedProperty item = uxAttachments.SelectedItem as IAttachedProperty;
                        if (item != null)
                        {
                            WorkflowFileData data = Value as WorkflowFileData;
                            // The attachment's InternalId is stored as WorkflowPath; Load uses
                            // that id to look the attachment up again.
                            if (data == null || !String.Equals(item.InternalId, data.WorkflowPath) || !data.Flags.HasFlag(WorkflowFileFlags.Attachment))
                                Value = new WorkflowFileData(item.InternalId, WorkflowFileFlags.Attachment);
                        }
                        else
                        {
                            WorkflowFileData data = Value as WorkflowFileData;
                            // With no attachment chosen, the value becomes an empty path with the
                            // Attachment flag, unless it already is one.
                            if (data == null || !String.IsNullOrEmpty(data.WorkflowPath) || !data.Flags.HasFlag(WorkflowFileFlags.Attachment))
                                Value = new WorkflowFileData(String.Empty, WorkflowFileFlags.Attachment);
                        }
                        break;
                    }
                case FilePathType.Bound:
                    {
                        WorkflowFileData data = Value as WorkflowFileData;
                        // Bound is stored as an empty path with Flags None; the binding itself
                        // lives on the activity, and Load maps Flags None back to Bound.
                        if (data == null || data.Flags != WorkflowFileFlags.None)
                            Value = new WorkflowFileData(String.Empty, WorkflowFileFlags.None);
                        break;
                    }
            }
        }

        /// <summary>
        /// Runs for both user and programmatic selection changes; it acts only when not loading and
        /// when the index differs from the one Load recorded.
        /// </summary>
        private void HandleFilePathTypeSelected(object sender, EventArgs e)
        {
            if (!isLoading && lastSelectedIndex != uxFilePathType.SelectedIndex)
            {
                // clear the value; otherwise it could get really confusing.
                // e.g. a destination file path was specified and bound; 
                // select windows file and it still is bound; without this
                // it looks like both are stored and people expect one to override the other;
                // but it doesn't happen that way!
                uxTextBox.Value = String.Empty;
                uxTextBox.Tag = null;
                uxAttachments.SelectedItem = null;

                IActivityProxyEx contextActivity = ContextActivity;
                if (contextActivity != null)
                {
                    // Switching to Bound binds at once to the most in-scope target for the
                    // property; any other type clears the binding by passing null. Save then
                    // writes the matching value.
                    ActivityBindingProxy newWorkflowContainerPath =
                        SelectedFilePathType == FilePathType.Bound ? ActivityBindingUtil.GetMostInScopeBindingTarget(contextActivity, boundPropertyName) : null;
                    contextActivity.SetBinding(boundPropertyName, newWorkflowContainerPath, true);
                }

                Save();
            }

            // UpdateControls runs even while loading, so the widgets follow the type that Load
            // selects.
            UpdateControls();
        }

        /// <summary>
        /// enableFilePathType is set to ReadOnly and then negated, so the type combo is enabled
        /// exactly when the control is editable. Attachment hides the text box and shows the
        /// attachment combo. Bound shows a read-only summary. None disables the text box, token
        /// button and browse button. Windows keeps the defaults.
        /// </summary>
        private void UpdateControls()
        {
            Boolean enableTextBox = !ReadOnly;
            Boolean showTokenButton = !ReadOnly;
            Boolean enableBrowseButton = !ReadOnly;
            Boolean enableFilePathType = ReadOnly;
            Boolean showAttachments = false;
            Boolean showTextbox = true;

            switch (SelectedFilePathType)
            {
                case FilePathType.Attachment:
                    enableTextBox = false;
                    showAttachments = true;
                    showTextbox = false;
                    break;
                case FilePathType.Bound:
                    enableTextBox = false;
                    break;
                case FilePathType.None:
                    showTokenButton = false;
                    enableBrowseButton = false;
                    enableTextBox = false;
                    break;
                case FilePathType.Windows:
                    break;
            }

            uxFilePathType.Enabled = !enableFilePathType;
            uxAttachments.Enabled = !ReadOnly;
            uxTextBox.ReadOnly = !enableTextBox;
            uxTextBox.ShowTokenButton = showTokenButton;
            uxTextBox.Visible = showTextbox;
            uxAttachments.Visible = showAttachments;
            uxBrowse.Enabled = enableBrowseButton;
        }

        /// <summary>
        /// Does nothing without a context activity; any exception from the dialogs below is
        /// reported in a short error dialog instead of propagating.
        /// </summary>
        private void HandleBrowseClicked(object sender, EventArgs e)
        {
            try
            {
                IActivityProxyEx contextActivity = ContextActivity;

                if (contextActivity != null)
                {
                    switch (SelectedFilePathType)
                    {
                        case FilePathType.None:
                            break;
                        case FilePathType.Attachment:
                            {
                                IAttachedPropertyContainer attachedContainer = (IAttachedPropertyContainer)contextActivity.RootActivity;
                                if (attachedContainer != null)
                                {
                                    var options = new PropertyDesignerOptions(this);
                                    options.ReadOnly = ReadOnly;
                                    options.ContextActivity = contextActivity;
                                    options.SelectedProperty = uxAttachments.SelectedItem;

                                    // Opens the attachment manager on a synchronized attachment
                                    // list, with the current combo item preselected, and returns
                                    // the chosen property.
                                    var selectedProperty = AttachedPropertyUtils.ShowManager(
                                        attachedContainer,
                                        contextActivity,
                                        options,
                                        new GenericManagerOptions(Resources.ChooseAnAttachmentText),
                                        AttachedPropertyUtils.SynchronizeAttachments(attachedContainer, options, false));

                                    // Reloading before selecting ensures that an attachment added
                                    // in the manager appears in the list.
                                    uxAttachments.IsDataLoaded = false; // force reload
                                    uxAttachments.SelectItem(selectedProperty, true);
                                }
                            }
                            break;
                        case FilePathType.Bound:
                            {
                                // The binding dialog is limited to WorkflowFileData and is
                                // preloaded with any existing binding for the property.
                                using (var form = new ActivityBindingDialog(contextActivity, typeof(WorkflowFileData)))
                                {
                                    form.HelpTopic = "Selecting Files to Attach";
                                    form.Text = CommonWorkflowStrings.SelectAnActivityFile;
                                    if (contextActivity.IsBound(boundPropertyName))
                                    {

                                        ActivityBindingProxy path = contextActivity.GetBinding(boundPropertyName);
                                        form.SetBinding(path);
                                    }

                                    form.ReadOnly = ReadOnly;
                                    if (form.ShowDialogRtl(this) == DialogResult.OK)
                                    {
                                        // On OK, a new proxy is built from the chosen activity and
                                        // property, shown as a summary, kept in Tag and set as the
                                        // binding; Save then stores the value with Flags None.
                                        ActivityBindingProxy newContainerPath = new ActivityBindingProxy();
                                        newContainerPath.BoundActivityProxy = form.BindingProxy;
                                        newContainerPath.BoundProperty = form.Property;

                                        uxTextBox.Value = newContainerPath.GetSummary();
                                        uxTextBox.Tag = newContainerPath;
                                        contextActivity.SetBinding(boundPropertyName, newContainerPath);

                                        Save();
                                    }
                                }
                            }
                            break;
                        case FilePathType.Windows:
                            {
                                using (var form = new OpenServerFileDialog())
                                {
                                    // Only the chosen server file's Name goes into the text box
                                    // before saving.
                                    if (form.ShowDialog(this) == DialogResult.OK)
                                    {
                                        uxTextBox.Value = form.SelectedFileItem.Name;
                                        Save();
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                ShortErrorDialog.ShowDialog(ex, this);
            }
        }

        /// <summary>
        /// Only the Windows type saves from the text box; for Bound and Attachment it is read-only
        /// or hidden.
        /// </summary>
        private void HandleTextBoxLostFocus(object sender, EventArgs e)
        {
            if (isLoading)
                return;

            switch (SelectedFilePathType)
            {
                case FilePathType.Windows:
                    Save();
                    break;
            }
        }

        /// <summary>
        /// Each change of attachment selection is saved at once, unless it comes from loading.
        /// </summary>
        private void HandleAttachmentSelectedIndexChanged(object sender, EventArgs e)
        {
            if (isLoading)
                return;

            Save();
        }

        /// <summary>
        /// Fills the attachment combo on demand from the root activity's synchronized attachments.
        /// It reselects the earlier item by matching InternalId rather than by reference.
        /// </summary>
        private void HandleAttachmentsDelayLoaded(object sender, ComboBoxEx.DelayLoadEventArgs e)
        {
            IAttachedProperty selectedProperty = e.SelectedItem as IAttachedProperty;

            IActivityProxyEx contextActivity = ContextActivity;
            if (contextActivity != null)
            {
                IAttachedPropertyContainer root = contextActivity.RootActivity as IAttachedPropertyContainer;
                if (root != null)
                {
                    var options = new PropertyDesignerOptions(this);
                    options.ContextActivity = contextActivity;
                    IAttachedPropertyCollection attached = AttachedPropertyUtils.SynchronizeAttachments(root, options, false);

                    if (attached != null)
                    {
                        foreach (IAttachedProperty property in attached)
                        {
                            e.Add(property);
                            if (selectedProperty != null && property.InternalId == selectedProperty.InternalId)
                                e.SelectedItem = property;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Container of designer components; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TokenTextboxWithMenu uxTextBox;
        private System.Windows.Forms.Button uxBrowse;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox uxFilePathType;
        private ComboBoxEx uxAttachments;
        private FlowPanelWithLabels flowPanelWithLabels1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout loaded from resources. It also wires the delay-load, value-change,
        /// browse-click and type-selection handlers that drive loading and saving above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerFilePathBrowserEditControl));
            this.uxTextBox = new TokenTextboxWithMenu();
            this.uxAttachments = new ComboBoxEx();
            this.uxBrowse = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.uxFilePathType = new System.Windows.Forms.ComboBox();
            this.flowPanelWithLabels1 = new FlowPanelWithLabels();
            this.flowPanelWithLabels1.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxTextBox
            // 
            resources.ApplyResources(this.uxTextBox, "uxTextBox");
            this.uxTextBox.BackColor = System.Drawing.Color.Transparent;
            this.uxTextBox.CacheTokensForTextBox = false;
            this.uxTextBox.Name = "uxTextBox";
            this.uxTextBox.RightToLeftLayout = false;
            this.uxTextBox.ShowTokenDialogItem = true;
            this.uxTextBox.SupportsGoToDefinition = false;
            this.uxTextBox.SupportsTokenEditor = true;
            // 
            // uxAttachments
            // 
            resources.ApplyResources(this.uxAttachments, "uxAttachments");
            this.uxAttachments.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxAttachments.FormattingEnabled = true;
            this.uxAttachments.InstructionTextColor = System.Drawing.SystemColors.GrayText;
            this.uxAttachments.IsDataLoaded = false;
            this.uxAttachments.Name = "uxAttachments";
            this.uxAttachments.ShouldDelayLoad = true;
            this.uxAttachments.ShowMessageBoxOnDelayLoadError = true;
            this.uxAttachments.UserDelayLoadData = null;
            this.uxAttachments.DelayLoadData += new System.EventHandler<ComboBoxEx.DelayLoadEventArgs>(this.HandleAttachmentsDelayLoaded);
            this.uxAttachments.ValueChanged += new System.EventHandler<ComboBoxEx.ValueChangedEventArgs>(this.HandleAttachmentSelectedIndexChanged);
            // 
            // uxBrowse
            // 
            resources.ApplyResources(this.uxBrowse, "uxBrowse");
            this.uxBrowse.Name = "uxBrowse";
            this.uxBrowse.UseVisualStyleBackColor = true;
            this.uxBrowse.Click += new System.EventHandler(this.HandleBrowseClicked);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxFilePathType
            // 
            resources.ApplyResources(this.uxFilePathType, "uxFilePathType");
            this.uxFilePathType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxFilePathType.FormattingEnabled = true;
            this.uxFilePathType.Name = "uxFilePathType";
            this.uxFilePathType.SelectedIndexChanged += new System.EventHandler(this.HandleFilePathTypeSelected);
            // 
            // flowPanelWithLabels1
            // 
            resources.ApplyResources(this.flowPanelWithLabels1, "flowPanelWithLabels1");
            this.flowPanelWithLabels1.Control1 = this.uxFilePathType;
            this.flowPanelWithLabels1.Controls.Add(this.uxFilePathType);
            this.flowPanelWithLabels1.Controls.Add(this.label1);
            this.flowPanelWithLabels1.Label1 = this.label1;
            this.flowPanelWithLabels1.Name = "flowPanelWithLabels1";
            // 
            // ServerFilePathBrowserEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxBrowse);
            this.Controls.Add(this.uxTextBox);
            this.Controls.Add(this.uxAttachments);
            this.Controls.Add(this.flowPanelWithLabels1);
            this.Name = "ServerFilePathBrowserEditControl";
            this.flowPanelWithLabels1.ResumeLayout(false);
            this.flowPanelWithLabels1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
