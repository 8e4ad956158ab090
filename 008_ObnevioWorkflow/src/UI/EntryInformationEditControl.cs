using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Workflow.ComponentModel;
using System.Reflection;

using Obnevio;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow;

using Resources = Obnevio.Workflow.Resources;
using TypeDescriptor = System.ComponentModel.TypeDescriptor;
using PropertyDescriptor = System.ComponentModel.PropertyDescriptor;

namespace Obnevio.Workflow.UI
{
    public class EntryInformationEditControl : EditPanelControlBase, IHeightDependsOnWidth
    {
        bool loading;

        bool schedulable;

        ActivityBindingProxy binding = new ActivityBindingProxy();

        public EntryInformationEditControl() : this(Resources.StartingEntryDisplayName)
        {
        }

        public EntryInformationEditControl(string startingEntryText)
        {
            InitializeComponent();

            uxActivity.Text = Resources.NoActivitySelected;
            uxEntry.Text = Resources.NoPropertySelected;

            uxStartingEntry.Text = startingEntryText;

            uxOtherEntryContainer.HeightChanged += new EventHandler<ChangedEventArgs<int>>(HandleOtherEntryContainerHeightChanged);
            uxEntry.LocationChanged += new EventHandler(uxEntry_LocationChanged);
        }

        public override ITypeDescriptorContext Context
        {
            get
            {
                return base.Context;
            }
            set
            {
                if (base.Context != value)
                {
                    // unhook
                    if (base.Context != null)
                    {
                        IWorkflow workflow = (IWorkflow)base.Context.GetService(typeof(IWorkflow));
                        if (workflow != null)
                        {
                            workflow.ActivityDisplayNameChanged -= new EventHandler<Obnevio.ChangedEventArgs<string>>(Workflow_ActivityDisplayNameChanged);
                        }
                    }

                    base.Context = value;

                    if (base.Context != null && base.Context.Instance is ISchedulable)
                    {
                        ISchedulable schedulableActivity = (ISchedulable)base.Context.Instance;
                        schedulable = schedulableActivity.IsSchedulable;
                    }

                    // hook up
                    if (base.Context != null)
                    {
                        IWorkflow workflow = (IWorkflow)base.Context.GetService(typeof(IWorkflow));
                        if (workflow != null)
                        {
                            workflow.ActivityDisplayNameChanged += new EventHandler<Obnevio.ChangedEventArgs<string>>(Workflow_ActivityDisplayNameChanged);
                        }
                    }
                }

                uxStartingEntry.Enabled = !schedulable && !ReadOnly;
            }
        }

        public override void EditValue()
        {
            if (uxStartingEntry.Focused)
            {
                // do not edit, activity binding is changed by clicking
                SelectNextProperty();
            }
            else if (uxBinding.Focused)
            {
                if (uxBinding.Checked)
                {
                    EditBinding();
                }
                SelectNextProperty();
            }
            else if (uxEditBinding.Focused)
            {
                EditBinding();
                SelectNextProperty();
            }
        }

        public override void EditProperty()
        {
            if (uxStartingEntry.Checked)
            {
                uxStartingEntry.Focus();
            }
            else
            {
                uxBinding.Focus();
            }
        }

        public override int GetHeight(int proposedWidth)
        {
            return uxOtherEntryContainer.Top +
                uxOtherEntryContainer.GetHeight(proposedWidth - uxOtherEntryContainer.Margin.Left);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object Value
        {
            get
            {
                return this.binding;
            }
            set
            {
                this.loading = true;
                base.Value = null;

                IActivityProxyEx tokenableActivity = base.Context != null ? base.Context.Instance as IActivityProxyEx : null;
                if (tokenableActivity != null)
                {
                    if (tokenableActivity.IsBound(Context.PropertyDescriptor.Name))
                    {
                        this.binding = tokenableActivity.GetBinding(Context.PropertyDescriptor.Name);

                        string propertyDisplayName = GetDisplayName(tokenableActivity, binding.BoundProperty);

                        this.uxBinding.Checked = true;
                        this.uxActivity.Text = String.IsNullOrEmpty(binding.BoundActivity) ? Resources.NoActivitySelected : binding.BoundActivity;
                        this.uxEntry.Text = String.IsNullOrEmpty(binding.BoundProperty) ? Resources.NoPropertySelected : propertyDisplayName;
                        Height = GetHeight(Width);
                    }
                    else
                    {
                        this.binding = new ActivityBindingProxy();
                        this.uxActivity.Text = Resources.NoActivitySelected;
                        this.uxEntry.Text = Resources.NoPropertySelected;
                        this.uxStartingEntry.Checked = true;
                        Height = GetHeight(Width);
                    }
                }

                this.loading = false;
                UpdateButtons();
            }
        }

        private void UpdateButtons()
        {
            this.uxActivity.Enabled = uxBinding.Checked;
            this.uxEntry.Enabled = uxBinding.Checked;
        }

        private void UpdateBinding()
        {
            if (loading)
            {
                return;
            }

            if (Context.Instance is IActivityProxyEx)
            {
                ((IActivityProxyEx)Context.Instance).SetBinding(Context.PropertyDescriptor.Name, uxBinding.Checked ? binding : null);
            }
        }

        void uxEditBinding_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            EditBinding();
        }

        public void EditBinding()
        {
            IActivityProxyEx currentActivity = base.Context.Instance as IActivityProxyEx;

            using (ActivityBindingDialog dlg = new ActivityBindingDialog(currentActivity, new Type[] { typeof(EntryInformation82) }))
            {
                dlg.NoBindingsText = Resources.NoBindingsForEntries;
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.SetBinding(this.binding);
                
                if (dlg.ShowDialogRtl(this) == DialogResult.OK)
                {
                    if (dlg.BindingProxy != null && !String.IsNullOrEmpty(dlg.Property))
                    {
                        if (!uxBinding.Checked || binding.BoundActivityProxy != dlg.BindingProxy || binding.BoundProperty != dlg.Property)
                        {
                            this.binding = new ActivityBindingProxy();
                            this.binding.BoundActivityProxy = dlg.BindingProxy;
                            this.binding.BoundProperty = dlg.Property;

                            uxActivity.Text = binding.BoundActivity;
                            uxEntry.Text = GetDisplayName(dlg.BindingProxy, dlg.Property);
                            uxBinding.Checked = true;

                            UpdateBinding();
                            Height = GetHeight(Width);
                        }
                    }
                    else
                    {
                        if (!uxStartingEntry.Checked)
                        {
                            this.binding = new ActivityBindingProxy();
                            uxStartingEntry.Checked = true;
                            UpdateBinding();
                        }
                    }
                }
            }
            UpdateButtons();
        }

        private string GetDisplayName(IActivityProxyEx proxy, string propertyName)
        {
            if (binding != null && binding.BoundActivityProxy != null)
            {
                Type type = binding.BoundActivityProxy.GetType();
                PropertyInfo info = type.GetProperty(propertyName);
                if (info != null)
                {
                    DisplayNameAttribute[] attributes = (DisplayNameAttribute[])info.GetCustomAttributes(typeof(DisplayNameAttribute), true);
                    if (attributes != null && attributes.Length > 0)
                    {
                        DisplayNameAttribute attribute = attributes[0];
                        return attribute.DisplayName;
                    }
                }
            }

            return propertyName;
        }

        void HandleCheckChanged(object sender, EventArgs e)
        {
            // Need to ensure that the binding activityproxy references the same activityproxy object
            // that exists in the startingActivity branch.  There are bugs where this wasn't happening.
            // This method should resolve the binding activity with proper instance.
            if (Context != null && Context.Instance is IActivityProxyEx && this.binding != null)
            {
                ICompositeActivityProxyEx root = ((IActivityProxyEx)Context.Instance).RootActivity;
                IActivityProxyEx boundActivity = root.GetActivityByName(this.binding.BoundActivity);

                if (this.binding.BoundActivityProxy == null || this.binding.BoundActivityProxy != boundActivity)
                {
                    this.binding.BoundActivityProxy = boundActivity;
                }
            }

            UpdateBinding();
            UpdateButtons();
        }

        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();
            this.uxStartingEntry.Enabled = !ReadOnly;
            this.uxBinding.Enabled = !ReadOnly;
            this.uxEditBinding.Enabled = !ReadOnly;
        }

        void Workflow_ActivityDisplayNameChanged(object sender, Obnevio.ChangedEventArgs<string> e)
        {
            IActivityProxyEx proxy = (IActivityProxyEx)sender;

            if (binding != null)
            {
                if (binding.BoundActivityProxy == proxy
                    || binding.BoundActivity == proxy.DisplayName)
                {
                    uxActivity.Text = binding.BoundActivity;
                }
            }
        }

        void uxBinding_Resize(object sender, EventArgs e)
        {
            if (this.RightToLeft == RightToLeft.No)
            {
                uxEditBinding.Left = uxBinding.Right + uxBinding.Margin.Right + uxEditBinding.Margin.Left;
            }
            else
            {
                uxEditBinding.Left = uxBinding.Left - uxBinding.Margin.Right - uxEditBinding.Margin.Left - uxEditBinding.Width;
            }
        }

        void HandleOtherEntryContainerHeightChanged(object sender, ChangedEventArgs<int> e)
        {
            Height = uxOtherEntryContainer.Bottom;
        }

        void uxEntry_LocationChanged(object sender, EventArgs e)
        {
            uxEntry.Top = uxActivity.Bottom + uxActivity.Margin.Bottom + uxEntry.Margin.Top;
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RadioButton uxStartingEntry;
        private System.Windows.Forms.RadioButton uxBinding;
        private Obnevio.UI.AutoSizingLabel uxEntry;
        private Obnevio.UI.AutoSizingLabel uxActivity;
        private System.Windows.Forms.Label uxActivityLabel;
        private System.Windows.Forms.Label uxEntryLabel;
        private Obnevio.UI.FlowPanelWithLabels uxOtherEntryContainer;
        private Obnevio.UI.LfLinkLabel uxEditBinding;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntryInformationEditControl));
            this.uxActivityLabel = new System.Windows.Forms.Label();
            this.uxEntryLabel = new System.Windows.Forms.Label();
            this.uxStartingEntry = new System.Windows.Forms.RadioButton();
            this.uxBinding = new System.Windows.Forms.RadioButton();
            this.uxEntry = new Obnevio.UI.AutoSizingLabel();
            this.uxActivity = new Obnevio.UI.AutoSizingLabel();
            this.uxOtherEntryContainer = new Obnevio.UI.FlowPanelWithLabels();
            this.uxEditBinding = new Obnevio.UI.LfLinkLabel();
            this.uxOtherEntryContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxActivityLabel
            // 
            resources.ApplyResources(this.uxActivityLabel, "uxActivityLabel");
            this.uxActivityLabel.Name = "uxActivityLabel";
            // 
            // uxEntryLabel
            // 
            resources.ApplyResources(this.uxEntryLabel, "uxEntryLabel");
            this.uxEntryLabel.Name = "uxEntryLabel";
            // 
            // uxStartingEntry
            // 
            resources.ApplyResources(this.uxStartingEntry, "uxStartingEntry");
            this.uxStartingEntry.AutoEllipsis = true;
            this.uxStartingEntry.Name = "uxStartingEntry";
            this.uxStartingEntry.TabStop = true;
            this.uxStartingEntry.UseVisualStyleBackColor = true;
            this.uxStartingEntry.CheckedChanged += new System.EventHandler(this.HandleCheckChanged);
            // 
            // uxBinding
            // 
            resources.ApplyResources(this.uxBinding, "uxBinding");
            this.uxBinding.Name = "uxBinding";
            this.uxBinding.TabStop = true;
            this.uxBinding.UseVisualStyleBackColor = true;
            this.uxBinding.CheckedChanged += new System.EventHandler(this.HandleCheckChanged);
            this.uxBinding.Resize += new System.EventHandler(this.uxBinding_Resize);
            // 
            // uxEntry
            // 
            resources.ApplyResources(this.uxEntry, "uxEntry");
            this.uxEntry.Name = "uxEntry";
            // 
            // uxActivity
            // 
            resources.ApplyResources(this.uxActivity, "uxActivity");
            this.uxActivity.Name = "uxActivity";
            // 
            // uxOtherEntryContainer
            // 
            resources.ApplyResources(this.uxOtherEntryContainer, "uxOtherEntryContainer");
            this.uxOtherEntryContainer.AutoSizeHeight = true;
            this.uxOtherEntryContainer.Control1 = this.uxActivity;
            this.uxOtherEntryContainer.Control2 = this.uxEntry;
            this.uxOtherEntryContainer.Controls.Add(this.uxEntry);
            this.uxOtherEntryContainer.Controls.Add(this.uxActivity);
            this.uxOtherEntryContainer.Controls.Add(this.uxActivityLabel);
            this.uxOtherEntryContainer.Controls.Add(this.uxEntryLabel);
            this.uxOtherEntryContainer.Label1 = this.uxActivityLabel;
            this.uxOtherEntryContainer.Label2 = this.uxEntryLabel;
            this.uxOtherEntryContainer.Name = "uxOtherEntryContainer";
            // 
            // uxEditBinding
            // 
            resources.ApplyResources(this.uxEditBinding, "uxEditBinding");
            this.uxEditBinding.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxEditBinding.LookStupidLikeStandardLinkLabel = true;
            this.uxEditBinding.Name = "uxEditBinding";
            this.uxEditBinding.SpaceClicksLink = false;
            this.uxEditBinding.UseSystemPainting = true;
            this.uxEditBinding.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxEditBinding_LinkClicked);
            // 
            // EntryInformationEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxEditBinding);
            this.Controls.Add(this.uxStartingEntry);
            this.Controls.Add(this.uxBinding);
            this.Controls.Add(this.uxOtherEntryContainer);
            this.MinimumSize = new System.Drawing.Size(130, 69);
            this.Name = "EntryInformationEditControl";
            this.uxOtherEntryContainer.ResumeLayout(false);
            this.uxOtherEntryContainer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
