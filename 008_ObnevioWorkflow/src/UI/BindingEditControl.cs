/*
 * Shows and edits the binding of one activity property through an inner BindingControl. The
 * property is taken from Context: its instance must be an IActivityProxyEx and its
 * PropertyDescriptor names the property. LoadBinding runs when Context changes, when Value is set,
 * or when RefreshValue runs. It copies the current binding and the display settings from the
 * property's BindingPropertiesAttribute into the inner control. A change in the inner control
 * raises ValueChanged, and SaveBinding then writes the binding back to the activity. The control's
 * height follows the inner control's height.
 */
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using Obnevio.Workflow.ComponentModel;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// An edit panel control for editing the binding of an activity property.
    /// </summary>
    public partial class BindingEditControl : EditPanelControlBase, IHeightDependsOnWidth
    {
        /// <summary>
        /// Set only while LoadBinding runs, so that ValueChanged raised by loading a binding does
        /// not write it straight back.
        /// </summary>
        private bool loading;

        /// <summary>
        /// Passes an empty array, so no binding types are given to the inner control.
        /// </summary>
        public BindingEditControl()
            : this(new Type[0])
        {
        }

        /// <summary>
        /// InitializeComponent must run first, since it creates uxBinding, which the following
        /// lines use.
        /// </summary>
        public BindingEditControl(params Type[] allowedBindingTypes)
        {
            InitializeComponent();

            uxBinding.AllowedBindingTypes = allowedBindingTypes;

            uxBinding.HeightChanged += new EventHandler<Obnevio.ChangedEventArgs<int>>(uxBinding_HeightChanged);
        }

        /// <summary>
        /// Gets or sets a flag indicating whether to handle null binding as starting entry or not.
        /// </summary>
        public bool HandleNullBindingAsStartingEntry
        {
            get
            {
                return uxBinding.HandleNullBindingAsStartingEntry;
            }
            set
            {
                uxBinding.HandleNullBindingAsStartingEntry = value;
            }
        }

        public string EntryLabelText
        {
            get
            {
                return uxBinding.EntryText;
            }
            set
            {
                // The value must not be null, since it is trimmed. A colon is appended when it is
                // missing: " Source " becomes "Source:", and "Source:" is left unchanged.
                string text = value.Trim();
                if (!text.EndsWith(":"))
                {
                    text = string.Format("{0}:", text);
                }
                uxBinding.EntryText = text;
            }
        }

        public override ITypeDescriptorContext Context
        {
            get
            {
                return base.Context;
            }
            // Reloads only when the context reference actually changes.
            set
            {
                if (Context != value)
                {
                    base.Context = value;
                    LoadBinding();
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object Value
        {
            get
            {
                return uxBinding.Binding;
            }
            // The assigned value is ignored; the shown binding is always re-read from the
            // activity.
            set
            {
                // Clear the cached base Value so that RefreshValue works properly.
                base.Value = null;
                LoadBinding();
            }
        }

        /// <summary>
        /// A second edit request, made while focus is already inside the binding control, moves on
        /// to the next property.
        /// </summary>
        public override void EditValue()
        {
            if (uxBinding.ContainsFocus)
            {
                SelectNextProperty();
            }
            else
            {
                uxBinding.Focus();
            }
        }

        public override void EditProperty()
        {
            if (!ReadOnly)
            {
                uxBinding.EditBinding();
            }
        }

        public override void RefreshValue()
        {
            // Set the base UI Value
            base.RefreshValue();

            // Load the new binding
            LoadBinding();
        }

        /// <summary>
        /// Asks the inner control for its preferred size at the given width with unlimited height,
        /// and uses that height.
        /// </summary>
        public override int GetHeight(int proposedWidth)
        {
            Size uxPreferredSize = uxBinding.GetPreferredSize(new Size(proposedWidth, Int32.MaxValue));
            return uxPreferredSize.Height;
        }

        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();

            uxBinding.ReadOnly = ReadOnly;
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();

            // The inner control gets null when there is no context or its instance is not an
            // activity proxy.
            IActivityProxyEx activityProxy = (Context != null) ? Context.Instance as IActivityProxyEx : null;
            uxBinding.Context = activityProxy;
        }

        #region Helper methods

        /// <summary>
        /// Grab the current binding from the target object.
        /// </summary>
        private void LoadBinding()
        {
            loading = true;

            IActivityProxyEx activityProxy = (Context != null) ? Context.Instance as IActivityProxyEx : null;

            // With no activity proxy, the inner control keeps whatever binding it already had.
            if (activityProxy != null)
            {
                if (activityProxy.IsBound(Context.PropertyDescriptor.Name))
                {
                    uxBinding.Binding = activityProxy.GetBinding(Context.PropertyDescriptor.Name);
                }
                else
                {
                    uxBinding.Binding = null;
                }
            }

            // Only the first BindingPropertiesAttribute is used. Empty strings in it leave the
            // current texts in place, while HelpTopic, Clearable and WarningPromptForBindingChange
            // are always copied.
            BindingPropertiesAttribute bindingAttribute = null;

            if (Context != null && Context.PropertyDescriptor != null)
            {
                foreach (Attribute attribute in Context.PropertyDescriptor.Attributes)
                {
                    if (attribute is BindingPropertiesAttribute)
                    {
                        bindingAttribute = (BindingPropertiesAttribute)attribute;
                        break;
                    }
                }
            }

            if (bindingAttribute != null)
            {
                if (!string.IsNullOrEmpty(bindingAttribute.PropertyName))
                {
                    EntryLabelText = bindingAttribute.PropertyName;
                }
                if (!string.IsNullOrEmpty(bindingAttribute.PropertyNotSelectedText))
                {
                    uxBinding.NoPropertiesSelected = bindingAttribute.PropertyNotSelectedText;
                }
                if (!string.IsNullOrEmpty(bindingAttribute.BrowseDialogTitle))
                {
                    uxBinding.BrowseDialogTitle = bindingAttribute.BrowseDialogTitle;
                }
                uxBinding.HelpTopic = bindingAttribute.HelpTopic;
                if (!string.IsNullOrEmpty(bindingAttribute.NoBindingsText))
                {
                    uxBinding.NoBindingsText = bindingAttribute.NoBindingsText;
                }

                uxBinding.Clearable = bindingAttribute.Clearable;

                if (!string.IsNullOrEmpty(bindingAttribute.BindingTargetPropertyNameOverride))
                {
                    uxBinding.BindingTargetPropertyNameOverride = bindingAttribute.BindingTargetPropertyNameOverride;
                }

                uxBinding.WarningPromptForBindingChange = bindingAttribute.WarningPromptForBindingChange;
            }

            loading = false;
        }

        /// <summary>
        /// The binding has changed, so update the target object.
        /// </summary>
        private void SaveBinding()
        {
            // Never save the binding while we are loading,
            // since it could cause the old value to be reapplied
            // to the object.
            if (loading)
            {
                return;
            }

            // Writes back only when the context instance is an activity proxy.
            if (Context != null && Context.Instance is IActivityProxyEx)
            {
                IActivityProxyEx activityProxy = Context.Instance as IActivityProxyEx;
                string propertyName = Context.PropertyDescriptor.Name;

                // Check if this is really a change from the current
                // stored binding
                bool isBound = activityProxy.IsBound(propertyName);
                // An unbound property counts as changed, so any value, including null, is written.
                bool isChanged = true;

                if (isBound)
                {
                    ActivityBindingProxy currBinding = activityProxy.GetBinding(Context.PropertyDescriptor.Name);
                    ActivityBindingProxy tmpBinding = uxBinding.Binding;

                    // If the new binding is null, Equals is false and the reference check below is
                    // skipped.
                    isChanged = !ActivityBindingProxy.Equals(currBinding, tmpBinding);

                    // Also compare the actual BoundActivity in the object
                    // in case the same binding is used since it may have
                    // been recreated
                    if (isChanged == false && tmpBinding.BoundActivityProxy != currBinding.BoundActivityProxy)
                    {
                        isChanged = true;
                    }
                }

                // Set binding
                if (isChanged)
                {
                    activityProxy.SetBinding(propertyName, uxBinding.Binding);
                }
            }
        }

        private void uxBinding_ValueChanged(object sender, EventArgs e)
        {
            SaveBinding();
        }

        private void uxBinding_HeightChanged(object sender, Obnevio.ChangedEventArgs<int> e)
        {
            // Keeps this control as tall as the inner control whenever the inner control's height
            // changes.
            Height = uxBinding.Height;
        }

        #endregion Helper methods
    }
}
