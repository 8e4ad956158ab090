/*
 * Provides a multi-value list whose entries are each a token-aware text box with a menu. Its
 * settings (activity, filters, visibility flags) are copied into every value control when it is
 * created and pushed to existing ones when they change. Filter and activity changes go through
 * RefreshTokens and SetProxyTokens, which reload and reparse each entry's tokens. Event handlers
 * attached in CreateValueControl re-raise each entry's editor, dialog, menu and customization
 * events as this control's own, and Delete detaches them. The nested item class adapts the token
 * text box to the multivalued item contract by raising modified, committed and key events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    public class MultivaluedTokenControl : Obnevio.UI.MultivaluedControl
    {
        #region Events

        /// <summary>
        /// Re-raised from whichever entry fired it, with that entry's text box control as sender
        /// rather than this control, so subscribers can tell entries apart.
        /// </summary>
        public event EventHandler<RequestEventArgs<TokenCollection>> CustomizeTokens;
        /// <summary>
        /// The CancelEventArgs instance from the entry is passed through unchanged, so setting
        /// Cancel in a subscriber affects the entry that raised it.
        /// </summary>
        public event CancelEventHandler BeforeShowTokenEditor;
        public event EventHandler AfterShowTokenEditor;
        public event CancelEventHandler BeforeShowTokenDialog;
        public event EventHandler AfterShowTokenDialog;
        public event CancelEventHandler ShowingMenu;
        public event ToolStripDropDownClosedEventHandler TokenMenuClosed;

        #endregion Events

        #region Fields
        /// <summary>
        /// Flags enum; by default both special tokens and default-filtered tokens are excluded, and
        /// the value is handed to each entry's SetProxyTokens call.
        /// </summary>
        private TokenMetaTypes additionalExcludeFilters = TokenMetaTypes.SpecialTokens | TokenMetaTypes.DefaultFiltered;
        /// <summary>
        /// Starts as the enum's default value until a caller sets it.
        /// </summary>
        private TokenMetaTypes alwaysIncludeFilter;
        private bool disableFeatures;
        private bool showTokenDialogItem = true;
        private bool showTokenButton = true;
        private bool includeActivityTokens;
        /// <summary>
        /// Source of proxy tokens for every entry; read through the Activity property when tokens
        /// are loaded.
        /// </summary>
        private IActivityProxyEx activity;

        #endregion Fields

        /// <summary>
        /// Creates a new instance of MultivaluedTokenControl.
        /// </summary>
        public MultivaluedTokenControl()
        {
            InitializeComponent();
        }

        #region Properties

        public IActivityProxyEx Activity
        {
            get
            {
                return this.activity;
            }
            set
            {
                // Reassigning the same instance does not reload tokens, so call RefreshTokens
                // directly if the activity's tokens change in place.
                if (this.activity != value)
                {
                    this.activity = value;
                    RefreshTokens();
                }
            }
        }

        public TokenMetaTypes AdditionalExcludeFilters
        {
            get
            {
                return this.additionalExcludeFilters;
            }
            set
            {
                // Like the other token settings, a change triggers RefreshTokens so every existing
                // entry is reloaded with the new exclusions.
                if (this.additionalExcludeFilters != value)
                {
                    this.additionalExcludeFilters = value;
                    this.RefreshTokens();
                }
            }
        }

        public TokenMetaTypes AlwaysIncludeFilter
        {
            get
            {
                return this.alwaysIncludeFilter;
            }
            set
            {
                if (this.alwaysIncludeFilter != value)
                {
                    this.alwaysIncludeFilter = value;
                    this.RefreshTokens();
                }
            }
        }

        public bool ShowTokenDialogItem
        {
            get
            {
                return this.showTokenDialogItem;
            }
            set
            {
                if (this.showTokenDialogItem != value)
                {
                    this.showTokenDialogItem = value;

                    // Updates existing entries only; entries added later pick up the current value
                    // in CreateValueControl. The cast throws if any value control is not a
                    // TokenTextboxWithMenu.
                    foreach (Obnevio.UI.MultivaluedItem item in Controls)
                    {
                        TokenTextboxWithMenu control = (TokenTextboxWithMenu)item.ValueControl;
                        control.ShowTokenDialogItem = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the proxy should disable special features (insert token, token menu) that require access to proxy.
        /// </summary>
        public virtual bool DisableFeatures
        {
            get
            {
                return this.disableFeatures;
            }
            set
            {
                if (this.disableFeatures != value)
                {
                    this.disableFeatures = value;

                    // Propagated to each entry so the insert-token and token-menu features turn
                    // off or on across the whole list at once.
                    foreach (Obnevio.UI.MultivaluedItem item in Controls)
                    {
                        TokenTextboxWithMenu control = (TokenTextboxWithMenu)item.ValueControl;
                        control.DisableFeatures = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to include activity tokens (e.g. Previous activity output parameter tokens)
        /// in the control's token menu or token dialog.
        /// </summary>
        public bool IncludeActivityTokens
        {
            get
            {
                return this.includeActivityTokens;
            }
            set
            {
                // Changing this reloads every entry's tokens, since whether activity tokens appear
                // is decided when proxy tokens are set.
                if (this.includeActivityTokens != value)
                {
                    this.includeActivityTokens = value;
                    this.RefreshTokens();
                }
            }
        }

        public bool ShowTokenButton
        {
            get
            {
                return this.showTokenButton;
            }
            set
            {
                if (this.showTokenButton != value)
                {
                    this.showTokenButton = value;

                    // Pushes the button visibility to each existing entry; new entries read it at
                    // creation.
                    foreach (Obnevio.UI.MultivaluedItem item in Controls)
                    {
                        TokenTextboxWithMenu control = (TokenTextboxWithMenu)item.ValueControl;
                        control.ShowTokenButton = value;
                    }
                }
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Detaches the same seven handlers CreateValueControl attached before the base removes the
        /// entry, so a deleted entry can no longer raise events through this control.
        /// </summary>
        public override void Delete(Obnevio.UI.MultivaluedItem item)
        {
            TokenTextboxWithMenu control = (TokenTextboxWithMenu)item.ValueControl;
            control.CustomizeTokens -= this.TokenTextBox_CustomizeTokens;
            control.BeforeShowTokenEditor -= this.TokenTextBox_BeforeShowTokenEditor;
            control.AfterShowTokenEditor -= this.TokenTextBox_AfterShowTokenEditor;
            control.BeforeShowTokenDialog -= this.TokenTextBox_BeforeShowTokenDialog;
            control.AfterShowTokenDialog -= this.TokenTextBox_AfterShowTokenDialog;
            control.ShowingMenu -= this.TokenTextBox_ShowingMenu;
            control.TokenMenuClosed -= this.TokenTextBox_TokenMenuClosed;

            base.Delete(item);
        }

        /// <summary>
        /// Walks every current entry and reloads its proxy tokens from the current settings; called
        /// by each token-related property setter after a change.
        /// </summary>
        public virtual void RefreshTokens()
        {
            foreach (Obnevio.UI.MultivaluedItem item in Controls)
            {
                TokenTextboxWithMenu control = (TokenTextboxWithMenu)item.ValueControl;

                this.SetProxyTokens(control, this.activity);
            }
        }

        /// <summary>
        /// Builds one entry for the base list. Special tokens at the top and a hidden fields item
        /// are fixed for every entry, while the other flags are copied from this control.
        /// </summary>
        protected override System.Windows.Forms.Control CreateValueControl()
        {
            MultivaluedTokenItem control = new MultivaluedTokenItem();
            control.ShowTokenDialogItem = this.ShowTokenDialogItem;
            control.ShowSpecialTokensAtTop = true;
            control.ShowFieldsTokenItem = false;
            control.ShowTokenButton = this.ShowTokenButton;
            control.DisableFeatures = this.DisableFeatures;

            // Each subscription here must have a matching removal in Delete.
            control.CustomizeTokens += this.TokenTextBox_CustomizeTokens;
            control.BeforeShowTokenEditor += this.TokenTextBox_BeforeShowTokenEditor;
            control.AfterShowTokenEditor += this.TokenTextBox_AfterShowTokenEditor;
            control.BeforeShowTokenDialog += this.TokenTextBox_BeforeShowTokenDialog;
            control.AfterShowTokenDialog += this.TokenTextBox_AfterShowTokenDialog;
            control.ShowingMenu += this.TokenTextBox_ShowingMenu;
            control.TokenMenuClosed += this.TokenTextBox_TokenMenuClosed;

            // Tokens are loaded before the control is returned, so a new entry already recognises
            // tokens matching the current activity and filters.
            SetProxyTokens(control, this.Activity);

            return control;
        }

        /// <summary>
        /// Clears the entry's existing proxy tokens first so old ones do not linger, then loads new
        /// ones from Activity, IncludeActivityTokens, AdditionalExcludeFilters and
        /// AlwaysIncludeFilter.
        /// </summary>
        protected virtual void SetProxyTokens(TokenTextboxWithMenu control, IActivityProxyEx activity)
        {
            control.ClearProxyTokens();
            control.SetProxyTokens(
                this.Activity,
                this.IncludeActivityTokens,
                this.AdditionalExcludeFilters,
                this.AlwaysIncludeFilter);
            // Reparsing makes text already in the box be matched against the new token set, not
            // only text typed afterwards.
            control.TextBox.ReparseTokens();
        }
        #endregion Public Methods

        #region Event Handlers

        /// <summary>
        /// Forwarding handler; when nobody subscribes to CustomizeTokens the request is simply not
        /// passed on and the RequestEventArgs is left as the entry supplied it.
        /// </summary>
        private void TokenTextBox_CustomizeTokens(object sender, RequestEventArgs<TokenCollection> e)
        {
            if (this.CustomizeTokens != null)
            {
                CustomizeTokens(sender, e);
            }
        }

        private void TokenTextBox_BeforeShowTokenEditor(object sender, CancelEventArgs e)
        {
            if (this.BeforeShowTokenEditor != null)
            {
                BeforeShowTokenEditor(sender, e);
            }
        }

        private void TokenTextBox_AfterShowTokenEditor(object sender, EventArgs e)
        {
            if (this.AfterShowTokenEditor != null)
            {
                AfterShowTokenEditor(sender, e);
            }
        }

        private void TokenTextBox_BeforeShowTokenDialog(object sender, CancelEventArgs e)
        {
            if (this.BeforeShowTokenDialog != null)
            {
                BeforeShowTokenDialog(sender, e);
            }
        }

        private void TokenTextBox_AfterShowTokenDialog(object sender, EventArgs e)
        {
            if (this.AfterShowTokenDialog != null)
            {
                AfterShowTokenDialog(sender, e);
            }
        }

        private void TokenTextBox_ShowingMenu(object sender, CancelEventArgs e)
        {
            if (this.ShowingMenu != null)
            {
                ShowingMenu(sender, e);
            }
        }

        /// <summary>
        /// Forwards the drop-down closed arguments untouched, including the close reason.
        /// </summary>
        private void TokenTextBox_TokenMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (this.TokenMenuClosed != null)
            {
                TokenMenuClosed(sender, e);
            }
        }

        #endregion Event Handlers

        #region Component Designer generated code

        #region IDisposable Members

        /// <summary>
        /// Free other state (managed objects).
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components only on explicit disposal, never from the finalizer
            // path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Call the base method to clean up base resources.            
            base.Dispose(disposing);
        }
        #endregion IDisposable Members

        #region Methods

        /// <summary>
        /// Applies resources and starts the list with an empty Values array, so a new control shows
        /// no entries until values are set.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultivaluedTokenControl));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MultivaluedTokenControl";
            this.Values = new string[0];
            this.ResumeLayout(false);

        }

        #endregion Methods

        #region Member Variables
        private System.ComponentModel.IContainer components;
        #endregion Member Variables

        #endregion Component Designer generated code

        #region Multivalued Token Item

        /// <summary>
        /// Entry control used by the list: a token text box that also satisfies the multivalued
        /// item interface, reporting edits, commits and Enter keys back to the owning list.
        /// </summary>
        class MultivaluedTokenItem : TokenTextboxWithMenu, Obnevio.UI.MultivaluedControl.IValueControl
        {
            #region Events
            public event EventHandler<ChangedEventArgs<string>> ValueCommitted;
            public event EventHandler ValueModified;
            public event KeyEventHandler KeyPressed;
            #endregion Events

            #region Properties

            /// <summary>
            /// Explicit interface implementation backed by the parent field; the owning list sets
            /// it to the MultivaluedItem that hosts this control.
            /// </summary>
            Obnevio.UI.MultivaluedItem Obnevio.UI.MultivaluedControl.IValueControl.Parent
            {
                get
                {
                    return this.parent;
                }

                set
                {
                    this.parent = value;
                }
            }
            #endregion Properties

            #region Member Variables
            private Obnevio.UI.MultivaluedItem parent;
            #endregion Member Variables

            #region methods

            /// <summary>
            /// Creates a new instance.
            /// </summary>
            public MultivaluedTokenItem()
            {
                // Every text change raises ValueModified, whereas ValueCommitted fires only when
                // the base reports a value change.
                this.TextBox.TextChanged += this.TextBox_TextChanged;
            }

            /// <summary>
            /// Handles the KeyDownEvent. If it is enter, then stop the message and treat it as a normal 
            /// key instead of message after firing the keypress.
            /// </summary>
            protected override bool ProcessDialogKey(Keys keyData)
            {
                // Enter and Shift+Enter are first offered to KeyPressed subscribers. If one sets
                // Handled, the key is consumed and base dialog processing is skipped. Otherwise,
                // or with no subscriber, the key goes to the base. Other combinations such as
                // Ctrl+Enter go straight to the base.
                if (keyData == Keys.Return)
                {
                    KeyEventArgs e = new KeyEventArgs(keyData);
                    this.OnKeyPressed(e);
                    if (e.Handled)
                    {
                        return true;
                    }
                }
                else if (keyData == (Keys.Return | Keys.Shift))
                {
                    KeyEventArgs e = new KeyEventArgs(keyData);
                    this.OnKeyPressed(e);
                    if (e.Handled)
                    {
                        return true;
                    }
                }

                return base.ProcessDialogKey(keyData);
            }

            protected override void OnValueChanged(ChangedEventArgs<string> e)
            {
                // The base runs first so its ValueChanged listeners see the change before
                // ValueCommitted is raised with the same arguments.
                base.OnValueChanged(e);

                this.OnValueCommitted(e);
            }
            
            protected virtual void OnValueCommitted(ChangedEventArgs<string> e)
            {
                if (this.ValueCommitted != null)
                {
                    ValueCommitted(this, e);
                }
            }

            protected virtual void OnValueModified()
            {
                if (this.ValueModified != null)
                {
                    ValueModified(this, EventArgs.Empty);
                }
            }

            /// <summary>
            /// Receives a fresh KeyEventArgs from ProcessDialogKey; its Handled flag after this
            /// call decides whether the key is consumed.
            /// </summary>
            protected virtual void OnKeyPressed(KeyEventArgs e)
            {
                if (KeyPressed != null)
                {
                    KeyPressed(this, e);
                }
            }
            #endregion methods

            #region Event Handlers
            /// <summary>
            /// Turns the inner text box's TextChanged into ValueModified, so each keystroke that
            /// alters text is reported.
            /// </summary>
            private void TextBox_TextChanged(object sender, EventArgs e)
            {
                OnValueModified();
            }
            #endregion Event Handlers
        }
        #endregion Controls
    }
}
