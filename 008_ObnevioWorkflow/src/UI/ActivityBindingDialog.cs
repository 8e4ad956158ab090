using System;
using Obnevio.Workflow.ComponentModel;
using System.Windows.Forms;
using Obnevio.Project;
using System.ComponentModel;
using Obnevio.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Encapsulates the Activity Binding Control in a separate dialog.  This control lets users
    /// configure activity properties that are bound to non-constant values.  This control should be used when
    /// the activity that is being configured is already on a designer.
    /// </summary>
    [HelpTopic("Selecting Entries for Activities")]
    public partial class ActivityBindingDialog : Obnevio.UI.AbstractDialogForm
    {
        /// <summary>Creates a new instance of the ActivityBindingDialog.  In addition to setting a proxy, you can set which types are allowed for binding.</summary>
        /// <param name="proxy">The activity proxy whose properties will be configured by the user.</param> 
        /// <param name="allowedBindings">The types of binding (e.g. ActivityBindingProxy, CurrentTaskBindingProxy, TaskAttributeBindingProxy, ProcessAttributeBindingProxy, ProposedDecisionBindingProxy) that the user are allowed to make.</param>
        public ActivityBindingDialog(IActivityProxyEx proxy, params Type[] allowedBindings)
            : this(proxy, (string)null, allowedBindings)
        {
        }

        /// <summary>Creates a new instance of the ActivityBindingDialog with the ability to the set the property name override.  In addition to setting a proxy, you can set which types are allowed for binding as well as set the property name override.</summary>
        /// <param name="proxy">The activity proxy whose properties will be configured by the user.</param> 
        /// <param name="bindingTargetPropertyNameOverride">The name override displayed in the title bar of the dialog.  This name is also used in the description of the property to which this activity will be bound.</param>
        /// <param name="allowedBindings">The types of binding (e.g. ActivityBindingProxy, CurrentTaskBindingProxy, TaskAttributeBindingProxy, ProcessAttributeBindingProxy, ProposedDecisionBindingProxy) that the user are allowed to make.</param>
        public ActivityBindingDialog(IActivityProxyEx proxy, string bindingTargetPropertyNameOverride, params Type[] allowedBindings)
            : this()
        {
            // The tree must be built before the OK button's state is read, because
            // IsValidBindingSelected depends on the tree's selection.
            this.uxActivityBindingControl.InitActivitiesTree(proxy, bindingTargetPropertyNameOverride, allowedBindings);            
            this.uxActivityBindingControl.ActivitySelectedChanged += new EventHandler(this.HandleActivitySelected);
            // OK stays enabled only while a valid binding is selected. It is re-evaluated on every
            // selection change and on every SetBinding call.
            this.uxOK.Enabled = this.uxActivityBindingControl.IsValidBindingSelected;
            // A double-click accepts the dialog only when the selected item is a valid binding.
            // Otherwise it is ignored.
            this.uxActivityBindingControl.ItemDoubleClicked += new EventHandler(uxActivityBindingControl_DoubleClick);
        }

        /// <summary>Creates a new instance of the ActivityBindingDialog with the ability to the set the property name override.  In addition to setting a proxy, you can set which types are allowed for binding as well as set the property name override.</summary>
        /// <param name="proxy">The activity proxy whose properties will be configured by the user.</param> 
        /// <param name="bindingTargetPropertyNameOverride">The name override displayed in the title bar of the dialog.  This name is also used in the description of the property to which this activity will be bound.</param>
        /// <param name="allowRootActivityBinding">Denotes whether this activity will be allowed to be bind to the root activity.</param>
        /// <param name="allowedBindings">The types of binding (e.g. ActivityBindingProxy, CurrentTaskBindingProxy, TaskAttributeBindingProxy, ProcessAttributeBindingProxy, ProposedDecisionBindingProxy) that the user are allowed to make.</param>
        public ActivityBindingDialog(IActivityProxyEx proxy, string bindingTargetPropertyNameOverride, bool allowRootActivityBinding, params Type[] allowedBindings)
            : this(proxy, bindingTargetPropertyNameOverride, allowedBindings)
        {
            // This flag is the inverse of the argument. A true allowRootActivityBinding turns off
            // the parent-null check. It is assigned after the chained constructor has already
            // built the tree.
            this.uxActivityBindingControl.CheckActivityParentForNull = !allowRootActivityBinding;
        }

        /// <summary>Creates an instance of the ActivityBindingDialog.  In addition to setting a proxy, you can set which types are allowed for binding.</summary>        
        public ActivityBindingDialog()
        {
            InitializeComponent();
            // The help registration made here is matched by UnregisterControl in Dispose.
            LfHelpProvider.RegisterControl(this);
        }

        /// <summary>Get and sets the string that is displayed if there are no bindings available in the binding dialog.</summary>
        [Localizable(true)]
        public string NoBindingsText
        {
            get
            {
                return this.uxActivityBindingControl.NoBindingsText;
            }
            set
            {
                this.uxActivityBindingControl.NoBindingsText = value;
            }
        }

        /// <summary>Gets the binding proxy that the dialog is initialized with or the proxy that  the user has last selected to bind to.</summary>
        public IActivityProxyEx BindingProxy
        {
            get
            {
                // This returns the proxy the control was initialized with until the user selects
                // another one.
                return this.uxActivityBindingControl.BindingActivity;
            }
        }

        /// <summary>Gets the property that the binding proxy is bound to. </summary>
        public string Property
        {
            get
            {
                return this.uxActivityBindingControl.BindingProperty;
            }
        }


        /// <summary>Sets the activity proxy to include in the binding tree.  The tree will be regenerated to include the newly set activity proxy.</summary>
        /// <param name="binding">The activity proxy to set in the tree.</param>
        public void SetBinding(ActivityBindingProxy binding)
        {
            // Replacing the binding regenerates the tree and can change the selection, so the OK
            // button state is recomputed afterwards.
            this.uxActivityBindingControl.SetBinding(binding);
            this.uxOK.Enabled = this.uxActivityBindingControl.IsValidBindingSelected;
        }

        /// <summary>Updates read only state of the ActivityBindingControl.</summary>
        protected override void OnReadOnlyChanged()
        {
            // The child control is updated before the base raises its own read-only handling.
            this.uxActivityBindingControl.ReadOnly = this.ReadOnly;
            base.OnReadOnlyChanged();
        }


        /// <summary>Used to trigger help when the help button is clicked.</summary>
        private void HandleHelpButtonClicked(object sender, EventArgs e)
        {
            this.ShowHelp(true);
        }

        /// <summary>Used to trigger help when F1 is pressed.</summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            this.ShowHelp(false);
            // Marking the event handled keeps the default F1 processing from showing help a second
            // time.
            hevent.Handled = true;
            base.OnHelpRequested(hevent);
        }

        /// <summary>Used to show help.</summary>
        private void ShowHelp(bool fromButton)
        {
            // Without a help topic, the provider's general help is shown instead of a specific
            // topic.
            if (!string.IsNullOrEmpty(this.HelpTopic))
                LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, this.HelpTopic, true, fromButton ? HelpEventSource.HelpButton : HelpEventSource.PressingF1, null);
            else
                LfHelpProvider.ShowHelp(this, true, fromButton ? HelpEventSource.HelpButton : HelpEventSource.PressingF1, null);
        }

        private void HandleActivitySelected(object sender, EventArgs e)
        {
            this.uxOK.Enabled = this.uxActivityBindingControl.IsValidBindingSelected;
        }

        private void uxActivityBindingControl_DoubleClick(object sender, EventArgs e)
        {
            if (this.uxActivityBindingControl.IsValidBindingSelected)
            {
                // Setting DialogResult and closing gives a double-click the same result as
                // pressing OK.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
    }
}
