using Obnevio.ComponentModel;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Represents an EditPanelControl which edits a value in the context of an activity.
    /// </summary>
    public class ActivityEditPanelControl : Obnevio.UI.EditPanel.EditPanelControlBase
    {
        #region private variables
        private bool isLoading;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        #endregion

        #region public ActivityEditPanelControl()

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivityEditPanelControl"/> class.
        /// </summary>
        public ActivityEditPanelControl() : base()
        {
            InitializeComponent();
        }
        #endregion

        #region public methods

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public override object Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                base.Value = value;
            }
        }
        #endregion

        #region protected members

        /// <summary>
        /// Gets the activity container.
        /// </summary>
        /// <value>The activity container.</value>
        protected IAttachedPropertyContainer PropertyContainer
        {
            get
            {
                // This is the root of the context activity, and only if that root implements
                // IAttachedPropertyContainer. Otherwise it is null, as it is when there is no
                // context activity.
                IActivityProxyEx contextActivity = ContextActivity;
                if (contextActivity != null)
                    return contextActivity.RootActivity as IAttachedPropertyContainer;

                return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is loading.
        /// </summary>
        /// <value><c>true</c> if this instance is loading; otherwise, <c>false</c>.</value>
        protected virtual bool IsLoading
        {
            get
            {
                return this.isLoading;
            }
        }

        /// <summary>
        /// Gets the context activity.
        /// </summary>
        /// <value>The context activity.</value>
        protected IActivityProxyEx ContextActivity
        {
            get
            {
                // It is null when there is no context or when the context instance is not an
                // activity.
                if ((this.Context != null)
                    && (this.Context.Instance is IActivityProxyEx))
                    return this.Context.Instance as IActivityProxyEx;

                return null;
            }
        }

        #endregion

        #region public members

        /// <summary>
        /// Loads the EditPanel using the Value property
        /// </summary>
        public sealed override void Load()
        {
            // Saves are suppressed while OnLoadValue runs. Otherwise controls being filled from
            // Value could write partial state straight back through Save.
            this.isLoading = true;
            try
            {
                this.OnLoadValue();
            }
            finally
            {
                // The flag is reset in finally, so a throwing OnLoadValue cannot leave Save
                // blocked for good.
                this.isLoading = false;
            }
        }

        /// <summary>
        /// Saves the EditPanel to the Value property
        /// </summary>
        public sealed override void Save()
        {
            // This reads the virtual IsLoading rather than the field, so a subclass can suppress
            // saves in more situations.
            if (!this.IsLoading)
                this.OnSaveValue();
        }

        /// <summary>
        /// Called when [value changed].
        /// </summary>
        /// <param name="e">The <see cref="Obnevio.ComponentModel.PropertyValueChangedEventArgs"/> instance containing the event data.</param>
        protected sealed override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Every change to Value reloads the panel. Load is sealed, so the reload always goes
            // through the save guard.
            this.Load();
        }
        #endregion

        /// <summary>
        /// Called when [load value].
        /// </summary>
        protected virtual void OnLoadValue()
        {
        }

        /// <summary>
        /// Called when [save value].
        /// </summary>
        protected virtual void OnSaveValue()
        {
        }

        /// <summary>
        /// Refreshes the context.
        /// </summary>
        public override void RefreshContext()
        {
            base.RefreshContext();
            // Tokens are updated after the base refresh so overrides see the refreshed context.
            this.UpdateControlTokens();
        }

        /// <summary>
        /// Raises the <see cref="E:ContextChanged" /> event.
        /// </summary>
        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            // This runs after the base handler, for the same reason as in RefreshContext.
            this.UpdateControlTokens();
        }

        /// <summary>
        /// Updates the control tokens.
        /// </summary>
        protected virtual void UpdateControlTokens()
        {
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
