/*
 * Edit-panel control that stores a property binding rather than a literal value, using a single
 * BindingControl. LoadBinding copies the binding held by the IActivityProxyEx behind Context into
 * the inner control. Edits flow back through the control's ValueChanged event to SaveBinding,
 * which writes to the activity only when the binding differs. The loading flag keeps these two
 * paths from feeding each other. The control's height follows the inner control's preferred height
 * at the current width.
 */
using System;
using System.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using Obnevio.Workflow.ComponentModel;
using Obnevio.UI;
using Obnevio.Workflow.UI;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Workflow;

namespace Obnevio.Custom.Activities.UI
{
    //Allow bindings to be used within the workflow designer
    class PropertyBindingEditControl : EditPanelControlBase, IHeightDependsOnWidth
    {
        /// <summary>
        /// True only while LoadBinding runs. SaveBinding returns early during that time, so values
        /// written into uxBinding during a load are not written back to the activity.
        /// </summary>
        bool loading = false;

        private System.ComponentModel.IContainer components = null;
        private Obnevio.Workflow.UI.BindingControl uxBinding;

        public PropertyBindingEditControl()
            : this(null, null, null, null)
        {
        }

        /// <summary>
        /// Null or empty texts leave the inner control's own defaults in place. The parameterless
        /// constructor passes nulls for all texts and an empty allowed-types array.
        /// </summary>
        public PropertyBindingEditControl(string propertyName, string propertyNotSelectedText, string browseDialogTitle, string noBindingsText, params Type[] allowedBindingTypes)
        {
            InitializeComponent();

            uxBinding.HeightChanged += new EventHandler<ChangedEventArgs<int>>(Binding_HeightChanged);

            uxBinding.AllowedBindingTypes = allowedBindingTypes;
            if (!string.IsNullOrEmpty(propertyName))
            {
                uxBinding.EntryText = propertyName;                
            }

            if (!string.IsNullOrEmpty(propertyNotSelectedText))
            {
                uxBinding.NoPropertiesSelected = propertyNotSelectedText;
            }

            if (!string.IsNullOrEmpty(browseDialogTitle))
            {
                uxBinding.BrowseDialogTitle = browseDialogTitle;
            }

            if (!string.IsNullOrEmpty(noBindingsText))
            {
                uxBinding.NoBindingsText = noBindingsText;
            }
        }

        public bool HandleNullBindingAsStartingEntry
        {
            get { return uxBinding.HandleNullBindingAsStartingEntry; }
            set { uxBinding.HandleNullBindingAsStartingEntry = value; }
        }

        public override System.ComponentModel.ITypeDescriptorContext Context
        {
            get
            {
                return base.Context;
            }
            set
            {
                // Reloads only when a different context is assigned, so assigning the same one
                // again does not reset the shown binding.
                if (base.Context != value)
                {
                    base.Context = value;
                    this.LoadBinding();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override object Value
        {
            get
            {
                return uxBinding.Binding;
            }
            // The assigned value is not stored; base.Value is cleared and the binding is read
            // again from the activity in Context.
            set
            {
                base.Value = null;
                this.LoadBinding();
            }
        }

        /// <summary>
        /// The first call moves focus into the binding control; a call made while it already holds
        /// focus moves on to the next property.
        /// </summary>
        public override void EditValue()
        {
            if (uxBinding.ContainsFocus)
            {
                this.SelectNextProperty();
            }
            else
            {
                uxBinding.Focus();
            }
        }

        public override void EditProperty()
        {
            uxBinding.EditBinding();
        }

        public override void RefreshValue()
        {
            base.RefreshValue();
            this.LoadBinding();
        }

        /// <summary>
        /// Measures with the given width and an unbounded height, so the result is the inner
        /// control's preferred height at that width.
        /// </summary>
        public override int GetHeight(int proposedWidth)
        {
            return uxBinding.GetPreferredSize(new Size(proposedWidth, int.MaxValue)).Height;
        }

        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();

            uxBinding.ReadOnly = this.ReadOnly;
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();

            // Any Context instance that is not an IActivityProxyEx leaves the inner control with a
            // null context.
            uxBinding.Context = this.Context != null ? this.Context.Instance as IActivityProxyEx : null;
        }

        private void LoadBinding()
        {
            loading = true;
            IActivityProxyEx activity = this.Context != null ? this.Context.Instance as IActivityProxyEx : null;

            // Without an activity proxy, uxBinding keeps whatever binding it had.
            if (activity != null)
            {
                if (activity.IsBound(this.Context.PropertyDescriptor.Name))
                {
                    uxBinding.Binding = activity.GetBinding(this.Context.PropertyDescriptor.Name);
                }
                else
                {
                    uxBinding.Binding = null;
                }
            }

            loading = false;
        }

        /// <summary>
        /// When the property is not yet bound, isEqual stays false and SetBinding runs even if the
        /// inner binding is null. When it is bound, the write is skipped if
        /// ActivityBindingProxy.Equals reports the stored and shown bindings as equal.
        /// </summary>
        private void SaveBinding()
        {
            if (loading)
                return;

            if ((this.Context != null) && (this.Context.Instance is IActivityProxyEx))
            {
                IActivityProxyEx activity = this.Context.Instance as IActivityProxyEx;
                string propertyName = this.Context.PropertyDescriptor.Name;
                bool isBound = activity.IsBound(propertyName);
                bool isEqual = false;
                if (isBound)
                {
                    ActivityBindingProxy existing = activity.GetBinding(this.Context.PropertyDescriptor.Name);
                    ActivityBindingProxy current = uxBinding.Binding;
                    isEqual = ActivityBindingProxy.Equals(existing, current);
                }

                if (!isEqual)
                    activity.SetBinding(propertyName, uxBinding.Binding);
            }
        }

        void HandleBindingValueChanged(object sender, EventArgs e)
        {
            this.SaveBinding();
        }

        /// <summary>
        /// Keeps this control's height in step with the inner control whenever the inner control's
        /// height changes.
        /// </summary>
        private void Binding_HeightChanged(object sender, ChangedEventArgs<int> e)
        {
            this.Height = GetHeight(this.Width);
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
        /// Hooks uxBinding.ValueChanged to HandleBindingValueChanged, which is the only path by
        /// which edits reach SaveBinding.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyBindingEditControl));
            this.uxBinding = new Obnevio.Workflow.UI.BindingControl();
            this.SuspendLayout();
            // 
            // uxBinding
            // 
            resources.ApplyResources(this.uxBinding, "uxBinding");
            this.uxBinding.Context = null;
            this.uxBinding.HandleNullBindingAsStartingEntry = false;
            this.uxBinding.Name = "uxBinding";
            this.uxBinding.ReadOnly = false;
            this.uxBinding.ValueChanged += new System.EventHandler(this.HandleBindingValueChanged);
            // 
            // PropertyBindingEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxBinding);
            this.Name = "BindingEditControl";
            this.ResumeLayout(false);
        }
    }
}
