/*
 * An edit-panel control for a CanvasMetadataStore value that shows two links. The first opens a
 * properties dialog on a clone of the store and, on OK, writes the edited copy back as the
 * control's value. The second finds the published workflow by the root activity's display name and
 * opens a dialog with that workflow's termination and performance options. The read-only state
 * hides the second link and resizes the control so it ends below the last visible link. Both
 * handlers get the workflow activity through ContextActivity, which reads it from the edit
 * context.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.UI.EditPanel;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.Objects;
using Obnevio.UI;
using Resources = Obnevio.Workflow.Resources;

namespace Obnevio.Workflow.UI
{
    public class MetadataStoreEditControl : EditPanelControlBase
    {
        private System.ComponentModel.IContainer components;
        private LfLinkLabel uxViewProperties;
        private LfLinkLabel uxViewTerminatedEmailProps;

        public MetadataStoreEditControl()
        {
            InitializeComponent();
        }

        private IActivityProxyEx ContextActivity
        {
            get
            {
                // Returns null when there is no context or when its instance is not an
                // IActivityProxyEx.
                if (this.Context != null && this.Context.Instance is IActivityProxyEx)
                    return (IActivityProxyEx)this.Context.Instance;
                return null;
            }
        }

        ///<summary>
        /// Handles the ValueChanged event of the object.
        /// Useful for updating a control when property values change.
        ///</summary>
        protected override void OnValueChanged(global::Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            Load();
        }

        public override void Load()
        {
        }

        public override void Save()
        {
        }

        protected override void OnReadOnlyChanged()
        {
            this.uxViewTerminatedEmailProps.Visible = !this.ReadOnly;
            if (this.ReadOnly)
            {
                // The height stops at the properties link, so the hidden link leaves no blank
                // strip. For example, a bottom of 20, a margin of 3 and padding of 2 give a height
                // of 25.
                this.Height = uxViewProperties.Bottom + uxViewProperties.Margin.Bottom + this.Padding.Bottom;
            }
            else
            {
                // When editable, the control grows to include the terminated-workflow link below
                // the properties link.
                this.Height = uxViewTerminatedEmailProps.Bottom + uxViewTerminatedEmailProps.Margin.Bottom + this.Padding.Bottom;
            }

            base.OnReadOnlyChanged();
        }

        private void HandleViewWorkflowProperties(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (WorkflowMetadataProperties dialog = new WorkflowMetadataProperties())
            {
                CanvasMetadataStore metadataStore = (CanvasMetadataStore)this.Value;
                // The dialog edits a clone, so cancelling leaves the current store untouched. Only
                // OK replaces the value.
                dialog.MetadataStore = metadataStore.Clone();
                dialog.ContextActivity = this.ContextActivity;

                //Dialog controls will handle read only
                dialog.ReadOnly = this.ReadOnly;
                if (dialog.ShowDialogRtl(this) == DialogResult.OK)
                {
                    // This is true only when the original store had the ReadOnly flag and the
                    // edited copy no longer has it. It is computed before Value is replaced, while
                    // metadataStore still holds the original.
                    this.IgnoreContainerReadOnly = metadataStore.HasAttribute(CanvasAttributeFlag.ReadOnly) && !dialog.MetadataStore.HasAttribute(CanvasAttributeFlag.ReadOnly);
                    this.Value = dialog.MetadataStore;
                }
            }
        }

        private void uxViewTerminatedEmailProps_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                try
                {
                    //Figure out workflow name of the metadata store
                    ICompositeActivityProxyEx rootContextActivity = this.ContextActivity.RootActivity;
                    using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
                    {
                        // The workflow is looked up by the root activity's display name, not by
                        // the metadata store itself.
                        PublishedWorkflow workflow = connection.Database.GetPublishedWorkflow(rootContextActivity.DisplayName, false);
                        if (workflow == null)
                        {
                            // A null result is reported as an unpublished workflow, and no options
                            // dialog is shown.
                            RtlMessageBox.ShowError(this, string.Format(CommonWorkflowStrings.WorkflowHasNotBeenPublished, rootContextActivity.DisplayName), Resources.ErrorText);
                        }
                        else
                        {
                            // The dialog is built from the published workflow's current
                            // termination and performance options.
                            using (ConfigureTerminatedWorkflowOptionsDialog dialog = new ConfigureTerminatedWorkflowOptionsDialog(workflow.GetTerminationOptions(), workflow.GetPerformanceOptions()))
                            {
                                dialog.ShowDialog(this);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures in the lookup or the dialog are shown in a short error dialog
                    // instead of escaping the click handler.
                    ShortErrorDialog.ShowDialog(ex, this);
                }
            }
            catch (Exception ex)
            {
                ShortErrorDialog.ShowDialog(ex, this);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The links get their text and layout from resources, and their LinkClicked events are
        /// wired to the two handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MetadataStoreEditControl));
            this.uxViewProperties = new LfLinkLabel();
            this.uxViewTerminatedEmailProps = new LfLinkLabel();
            this.SuspendLayout();
            // 
            // uxViewProperties
            // 
            resources.ApplyResources(this.uxViewProperties, "uxViewProperties");
            this.uxViewProperties.AutoEllipsis = true;
            this.uxViewProperties.LookStupidLikeStandardLinkLabel = true;
            this.uxViewProperties.Name = "uxViewProperties";
            this.uxViewProperties.TabStop = true;
            this.uxViewProperties.UseSystemPainting = true;
            this.uxViewProperties.LinkClicked += new LinkLabelLinkClickedEventHandler(this.HandleViewWorkflowProperties);
            // 
            // uxViewTerminatedEmailProps
            // 
            resources.ApplyResources(this.uxViewTerminatedEmailProps, "uxViewTerminatedEmailProps");
            this.uxViewTerminatedEmailProps.AutoEllipsis = true;
            this.uxViewTerminatedEmailProps.LookStupidLikeStandardLinkLabel = true;
            this.uxViewTerminatedEmailProps.Name = "uxViewTerminatedEmailProps";
            this.uxViewTerminatedEmailProps.TabStop = true;
            this.uxViewTerminatedEmailProps.UseSystemPainting = true;
            this.uxViewTerminatedEmailProps.LinkClicked += new LinkLabelLinkClickedEventHandler(this.uxViewTerminatedEmailProps_LinkClicked);
            // 
            // MetadataStoreEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxViewTerminatedEmailProps);
            this.Controls.Add(this.uxViewProperties);
            this.Name = "MetadataStoreEditControl";
            this.ResumeLayout(false);
        }
    }
}
