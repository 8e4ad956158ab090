using System;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.Project.Data;
using Obnevio.Project.Script;
using Obnevio.UI;
using static Obnevio.UI.ControlWithTokens;
using System.ComponentModel;
using System.Drawing;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Wraps a TokenComboBoxControl, adding a token menu, and raises ValueChanged only when the
    /// text differs from the last value it reported or set.
    /// </summary>
    public class TokenComboBoxWithMenu : ControlWithTokensMenu, ISupportEditMenu, IValued<string>
    {
        private bool disableFeatures;
        #region Private Fields

        /// <summary>
        /// This is the baseline for ValueChanged. Each change check compares it with Value, raises
        /// the event, and only then stores the new text. If a handler throws, the baseline stays
        /// old and the next check raises the event again.
        /// </summary>
        private string prevValue = string.Empty;

        #endregion

        #region Public Events

        /// <summary>
        /// Occurs when the Text property value changes.
        /// </summary>
        public event EventHandler<ChangedEventArgs<string>> ValueChanged;

        /// <summary>
        /// Occurs when the Text property value changes but before the control is validated.
        /// </summary>
        public event EventHandler<TokenTextBoxBase.ValidateTokenEventArgs> ValidateToken;

        /// <summary>
        /// Occurs before the token editor is shown.
        /// </summary>
        public event CancelEventHandler BeforeShowTokenEditor;

        /// <summary>
        /// Occurs after the token editor is shown.
        /// </summary>
        public event EventHandler AfterShowTokenEditor;

        #endregion

        #region Public Properties

        [Browsable(false)]
        public TokenComboBoxControl ComboBox
        {
            get { return uxComboBox; }
        }

        /// <summary>
        /// Gets or sets the text associated with this control. 
        /// </summary>
        /// <returns>
        /// The text associated with this control.
        /// </returns>
        [DefaultValue("")]
        [Category("TokenTextBox")]
        [System.ComponentModel.Localizable(true)]
        public string Value
        {
            set
            {
                // Assigning the same text is a no-op, so the inner combo sees no redundant write.
                if (uxComboBox.Text != value)
                {
                    uxComboBox.Text = value;
                    // A value set from code becomes the new baseline, so it never raises
                    // ValueChanged, even on a later focus loss.
                    prevValue = value;
                }
            }

            get
            {
                return uxComboBox.Text;
            }

        }

        /// <summary>
        /// Gets or sets the contained Windows TextBox.
        /// </summary>
        /// <value>
        /// <para><see cref="ControlWithTokens.InputControl"/> defines the TextBox that
        /// is retrieved when <see cref="TokenTextBoxWithMenu.InputControl"/> is called.</para>
        /// </value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override Control InputControl
        {
            get { return base.InputControl; }
            set { base.InputControl = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether token resolution is to occur 
        /// once.
        /// </summary>
        /// <value>
        /// <para>true to resolve the tokens once and cache the resolved token value; false to resolve and
        /// validate tokens every time.</para>
        /// </value>
        /// <remarks>
        /// <para>
        /// If this property is set to true, the tokens are resolved once and 
        /// cached. If this setting is set to false, each token is validated and
        /// resolved every time the text changes.
        /// </para>
        /// </remarks>

        [Category("TokenTextBox")]
        [DisplayName("CacheTokens")]
        [DefaultValue(true)]
        public bool CacheTokensForTextBox
        {
            get
            {
                return uxComboBox.CacheTokens;
            }

            set
            {
                uxComboBox.CacheTokens = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the token could be resolved.
        /// </summary>
        /// <value>
        /// true to indicate that the tokens are resolvable; false to indicate that
        /// the tokens are not resolvable.
        /// </value>
        /// <remarks>
        /// <para>If this setting is set to true, the tokens aren't necessarily
        /// resolved. Otherwise, the token is resolved each time the text
        /// changes. If the text has changed but not validated, the validation
        /// process occurs when this property is read.
        /// </para>
        /// </remarks>

        [DefaultValue(false)]
        [Category("ControlWithTokens")]
        public override bool CacheTokens
        {
            set
            {
                base.CacheTokens = value;
            }

            get
            {
                return base.CacheTokens;
            }

        }

        /// <summary>
        /// Gets or sets whether to have the token editor available.
        /// </summary>
        /// <value>
        /// <para>true to have the token available or false to not; otherwise, false.</para>
        /// </value>
        /// <remarks>
        /// <para>If this setting is set to true, the token editor is
        /// available. The default setting is false.</para>
        /// </remarks>
        [Category("TokenTextBox")]
        [DefaultValue(false)]
        public bool SupportsTokenEditor
        {
            get
            {
                return uxComboBox.SupportsTokenEditor;
            }
            set
            {
                uxComboBox.SupportsTokenEditor = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to have the go to definition available.
        /// </summary>
        /// <value>
        /// <para>true to have the go to definition available or false to not.</para>
        /// </value>
        /// <remarks>
        /// <para>If this setting is set to true, the go to definition is
        /// available. The default setting is false.</para>
        /// </remarks>
        [Category("TokenTextBox")]
        [DefaultValue(false)]
        public bool SupportsGoToDefinition
        {
            set
            {
                uxComboBox.SupportsGoToDefinition = value;
            }
            get
            {
                return uxComboBox.SupportsGoToDefinition;
            }
        }

        /// <summary>
        /// Gets or sets the Show Token Editor text.
        /// </summary>
        /// <value>
        /// <para>The Show Token Editor's text.</para>
        /// </value>
        [Category("TokenTextBox")]
        [System.ComponentModel.Localizable(true)]
        [SRDefaultValue("ShowTokenEditor")]
        public string ShowTokenEditorText
        {
            set
            {
                uxComboBox.TextBox.ShowTokenEditorText = value;
            }
            get
            {
                return uxComboBox.TextBox.ShowTokenEditorText;
            }
        }

        /// <summary>
        /// Gets or sets whether the features of the inner combo box are disabled.
        /// </summary>
        /// <value><para>true to disable the features; otherwise, false.</para></value>
        [Category("TokenTextBox")]
        [DefaultValue(false)]
        public virtual bool DisableFeatures
        {
            set
            {
                if (disableFeatures != value)
                {
                    disableFeatures = value;
                    // ReadOnly also disables the inner features, so the inner flag is the OR of
                    // both. The inner combo is only updated when this flag actually flips.
                    // OnReadOnlyChanged recomputes the same OR when ReadOnly changes.
                    uxComboBox.DisableFeatures = value || ReadOnly;
                }
            }
            get
            {
                return disableFeatures;
            }
        }

        /// <summary>
        /// The color with which the inner TokenTextBoxBase will
        /// highlight valid tokens.
        /// </summary>
        [DefaultValue(typeof(Color), "Green")]
        [Category("TokenTextBox")]
        public Color ValidTokenColor
        {
            get { return uxComboBox.TextBox.ValidTokenColor; }
            set { uxComboBox.TextBox.ValidTokenColor = value; }
        }

        /// <summary>
        /// The color with which the inner TokenTextBoxBase will 
        /// highlight tokens for which warnings are being suppressed
        /// by the user.
        /// </summary>
        [DefaultValue(typeof(Color), "Orange")]
        [Category("TokenTextBox")]
        public Color WarningTokenColor
        {
            get { return uxComboBox.TextBox.WarningTokenColor; }
            set { uxComboBox.TextBox.WarningTokenColor = value; }
        }

        /// <summary>
        /// The color with which the inner TokenTextBoxBase will
        /// highlight tokens that were not found.
        /// </summary>
        [DefaultValue(typeof(Color), "225, 0, 40")]
        [Category("TokenTextBox")]
        public Color InvalidTokenColor
        {
            get { return uxComboBox.TextBox.InvalidTokenColor; }
            set { uxComboBox.TextBox.InvalidTokenColor = value; }
        }

        [DefaultValue(AutoCompleteMode.None)]
        public AutoCompleteMode AutoCompleteMode
        {
            get { return uxComboBox.TextBox.AutoCompleteMode; }
            set { uxComboBox.TextBox.AutoCompleteMode = value; }
        }

        [DefaultValue(AutoCompleteSource.None)]
        public AutoCompleteSource AutoCompleteSource
        {
            get { return uxComboBox.TextBox.AutoCompleteSource; }
            set { uxComboBox.TextBox.AutoCompleteSource = value; }
        }

        public AutoCompleteStringCollection AutoCompleteCustomSource
        {
            get { return uxComboBox.TextBox.AutoCompleteCustomSource; }
            set { uxComboBox.TextBox.AutoCompleteCustomSource = value; }
        }
        #endregion

        #region Protected Properties

        /// <summary>
        /// Gets the token resolver object.
        /// </summary>
        /// <value>
        /// <para>The token resolver object.</para>
        /// </value>
        /// <remarks>
        /// <para>It is expected that the derived class will return a valid token resolver object.</para>
        /// </remarks>
        protected override TokenResolver TokenResolver
        {
            // The resolver is the inner text box's, so resolution here and in the inner control
            // use one source.
            get { return uxComboBox.TextBox.TokenResolver; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Each handler wired here has a matching unhook in Dispose. Keep the two lists identical
        /// so no inner control keeps a reference to this instance.
        /// </summary>
        public TokenComboBoxWithMenu()
        {
            InitializeComponent();
            // With caching off, the inner combo asks for tokens through ResolveTokens on each
            // resolution, and HandleResolveTokens answers with AllTokens.
            uxComboBox.CacheTokens = false;
            // All value-change paths (focus loss, token correction, token update) funnel into the
            // same compare-and-raise step.
            uxComboBox.ResolveTokens += this.HandleResolveTokens;
            uxComboBox.LostFocus += Textbox_LostFocus;
            uxComboBox.TextBox.TokenCorrected += Textbox_TokenCorrected;
            uxComboBox.TextBox.TokenUpdated += Textbox_TokenUpdated;
            uxComboBox.ValidateToken += this.OnValidateToken;
            uxComboBox.TextBox.ShowTokenEditor += OnBeforeTokenEditorShows;
            uxComboBox.TextBox.BeforeShowTokenEditor += this.OnBeforeShowTokenEditor;
            uxComboBox.TextBox.AfterShowTokenEditor += this.OnAfterShowTokenEditor;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Performs additional custom processes after a token that is part of the 
        /// value is updated (when the value of the KeyValue of the TokenListMenuItem 
        /// that is selected has been replaced).
        /// </summary>
        /// <remarks>
        /// <para>
        /// When used on a field for which fixed tokens are defined, the OnTokensChanged()
        /// function is called when the value changes. Normally only one token is in a
        /// control with fixed tokens at a time, but the control is not responsible for
        /// verifying this behavior.
        /// </para>
        /// </remarks>
        protected override void OnTokensChanged()
        {
            // Drops the inner resolved-token cache so the next resolution sees the changed token
            // set.
            uxComboBox.ResetTokenCache();
        }

        /// <summary>
        /// Updates child controls when the ReadOnly property is changed. 
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();
            // Kept as an OR so DisableFeatures stays in force after ReadOnly turns off again.
            uxComboBox.DisableFeatures = disableFeatures || ReadOnly;
            // The token editor is offered only for an editable field that is not a token selector.
            // This overwrites any value set earlier through SupportsTokenEditor.
            uxComboBox.SupportsTokenEditor = !UseAsTokenSelector && !ReadOnly;
        }

        /// <summary>
        /// Updates child controls when the UseAsTokenSelector property is changed.
        /// </summary>
        protected override void OnUseAsTokenSelectorChanged()
        {
            base.OnUseAsTokenSelectorChanged();
            // Same rule as in OnReadOnlyChanged; both triggers must compute it identically.
            uxComboBox.SupportsTokenEditor = !UseAsTokenSelector && !ReadOnly;
        }

        protected override void OnTokenSelected(TokenListMenuItem token)
        {
            // The base call applies the selection first, so Value already holds the new text when
            // compared with the baseline.
            base.OnTokenSelected(token);
            if (prevValue != Value)
            {
                this.OnValueChanged(prevValue, Value);
                prevValue = Value;
            }
        }
        #endregion
        #region Protected Methods

        /// <summary>
        /// Raises the ValueChanged event.
        /// </summary>
        /// <param name="e">The EventArgs that contains the event data.</param>
        protected virtual void OnValueChanged(ChangedEventArgs<string> e)
        {
            // Copying the delegate isn't needed here because handlers are only added and removed
            // on the UI thread.
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        /// <summary>
        /// Raises the ValidateToken event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The EventArgs that contains the event data.</param>
        protected virtual void OnValidateToken(object sender, TokenTextBoxBase.ValidateTokenEventArgs e)
        {
            if (ValidateToken != null)
            {
                // Re-raised with this control as sender, so subscribers see the wrapper rather
                // than the inner combo.
                ValidateToken(this, e);
            }
        }

        #endregion

        #region Private Methods

        private void HandleResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            // Supplies the complete token set on every request. Nothing is filtered here.
            e.Tokens = this.AllTokens;
        }

        private void Textbox_LostFocus(object sender, EventArgs e)
        {
            // Reports edits typed since the last report, once focus leaves the inner combo.
            if (prevValue != Value)
            {
                this.OnValueChanged(prevValue, Value);
                prevValue = Value;
            }
        }

        private void Textbox_TokenCorrected(object sender, TokenTextBox.TokenCorrectedEventArgs e)
        {
            if (prevValue != Value)
            {
                this.OnValueChanged(prevValue, Value);
                prevValue = Value;
            }
        }

        private void Textbox_TokenUpdated(object sender, TokenTextBox.TokenUpdatedEventArgs e)
        {
            if (prevValue != Value)
            {
                this.OnValueChanged(prevValue, Value);
                prevValue = Value;
            }
        }

        private void OnValueChanged(String oldValue, string newValue)
        {
            OnValueChanged(new ChangedEventArgs<string>(oldValue, newValue));
        }

        private void OnBeforeTokenEditorShows(object sender, TokenTextBox.OnShowTokenEditorEventArgs e)
        {
            // Only the second level (children of each top-level item) is searched; the top-level
            // items themselves are never matched. The first child whose Value equals the token
            // name wins. Example: if two children both have the Value of e.TokenName, only the
            // earlier one's IsMultivalued is used.
            foreach (TokenListMenuItem parent in AllTokens)
            {
                foreach (TokenListMenuItem child in parent.SubMenu)
                {
                    // A child whose Value is null compares as not equal. A non-string Value makes
                    // the cast throw.
                    if ((string)child.Value == e.TokenName)
                    {
                        e.IsMultivalued = child.IsMultivalued;
                        return;
                    }
                }
            }
            // Dynamic tokens are automatically considered multivalued
            e.IsMultivalued = true;
        }

        private void OnBeforeShowTokenEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Lets subscribers set Cancel on the same CancelEventArgs that the inner text box then
            // inspects.
            if (BeforeShowTokenEditor != null)
                BeforeShowTokenEditor(this, e);
        }

        private void OnAfterShowTokenEditor(object sender, EventArgs e)
        {
            if (AfterShowTokenEditor != null)
                AfterShowTokenEditor(this, e);
        }


        #endregion

        #region Display Components

        #region Disposal

        /// <summary>
        /// Unhooks before disposing components and the base, while uxComboBox and its TextBox still
        /// exist.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Guards against disposal when InitializeComponent never created the combo.
                if (uxComboBox != null)
                {
                    uxComboBox.ResolveTokens -= this.HandleResolveTokens;
                    uxComboBox.LostFocus -= Textbox_LostFocus;
                    uxComboBox.TextBox.TokenCorrected -= Textbox_TokenCorrected;
                    uxComboBox.TextBox.TokenUpdated -= Textbox_TokenUpdated;
                    uxComboBox.ValidateToken -= this.OnValidateToken;
                    uxComboBox.TextBox.ShowTokenEditor -= OnBeforeTokenEditorShows;
                    uxComboBox.TextBox.BeforeShowTokenEditor -= this.OnBeforeShowTokenEditor;
                    uxComboBox.TextBox.AfterShowTokenEditor -= this.OnAfterShowTokenEditor;
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base call runs for both disposing and finalizer paths.
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer
#pragma warning disable 169, 414
        System.ComponentModel.IContainer components;
        TokenComboBoxControl uxComboBox;

        /// <summary>
        /// InputControl is pointed at the combo so the base class routes input and edit commands to
        /// it.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TokenComboBoxWithMenu));
            this.uxComboBox = new Obnevio.UI.TokenComboBoxControl();
            this.SuspendLayout();
            // 
            // uxComboBox
            // 
            this.uxComboBox.AllowDrop = true;
            resources.ApplyResources(this.uxComboBox, "uxComboBox");
            this.uxComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxComboBox.IsDataLoaded = false;
            this.uxComboBox.Name = "uxComboBox";
            this.uxComboBox.ReadOnly = false;
            this.uxComboBox.RightToLeftLayout = false;
            this.uxComboBox.SelectedIndex = -1;
            this.uxComboBox.SelectedItem = null;
            this.uxComboBox.SelectionLength = 0;
            this.uxComboBox.SelectionStart = 0;
            this.uxComboBox.ShouldDelayLoad = true;
            this.uxComboBox.SupportsGoToDefinition = false;
            this.uxComboBox.SupportsTokenEditor = true;
            this.uxComboBox.Value = "";
            // 
            // this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeHeight = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.uxComboBox);
            this.InputControl = this.uxComboBox;
            this.Name = "TokenComboBoxWithMenu";
            this.Controls.SetChildIndex(this.uxComboBox, 0);
            this.ResumeLayout(false);

        }

#pragma warning restore 169, 414
        #endregion

        #endregion

        #region ISupportEditMenu Members

        /// <summary>
        /// These explicit members route the edit menu to the base-class edit operations for the
        /// inner input control.
        /// </summary>
        bool ISupportEditMenu.CanUndo()
        {
            return base.CanUndo();
        }

        bool ISupportEditMenu.CanRedo()
        {
            return base.CanRedo();
        }

        bool ISupportEditMenu.CanCut()
        {
            return base.CanCut();
        }

        bool ISupportEditMenu.CanCopy()
        {
            return base.CanCopy();
        }

        bool ISupportEditMenu.CanPaste()
        {
            return base.CanPaste();
        }

        bool ISupportEditMenu.CanDelete()
        {
            return base.CanDelete();
        }

        bool ISupportEditMenu.CanSelectAll()
        {
            return base.CanSelectAll();
        }

        void ISupportEditMenu.Undo()
        {
            base.Undo();
        }

        void ISupportEditMenu.Redo()
        {
            base.Redo();
        }

        void ISupportEditMenu.Cut()
        {
            base.Cut();
        }

        void ISupportEditMenu.Copy()
        {
            base.Copy();
        }

        void ISupportEditMenu.Paste()
        {
            base.Paste();
        }

        void ISupportEditMenu.Delete()
        {
            base.Delete();
        }

        void ISupportEditMenu.SelectAll()
        {
            base.SelectAll();
        }

        #endregion

    }
}
