namespace Obnevio.Workflow.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Obnevio.ComponentModel;
    using Available=Obnevio.Workflow.Activities;

    /// <summary>
    /// This control provides a text box into which a user can type plain text or tokens.
    /// </summary>
    public class TokenTextboxWithMenu : ControlWithTokensMenu, ISupportEditMenu, IValued<string>
    {
        private const char CustomPasswordChar = '*';

        private bool disableFeatures;

        private bool handlesPasswordWithTokens;

        private System.ComponentModel.IContainer components;

        private Obnevio.UI.TokenTextBox uxTextbox;

        private int multilineCount = 1;

        private string prevValue = string.Empty;

        public TokenTextboxWithMenu()
        {
            this.InitializeComponent();
            // Caching is turned off right after the designer code runs, so by default token lists
            // are resolved fresh from AllTokens each time.
            this.uxTextbox.CacheTokens = false;
            this.uxTextbox.ResolveTokens += this.HandleResolveTokens;
            this.uxTextbox.LostFocus += this.Textbox_LostFocus;
            this.uxTextbox.TokenCorrected += this.Textbox_TokenCorrected;
            this.uxTextbox.TokenUpdated += this.Textbox_TokenUpdated;
            this.uxTextbox.ValidateToken += this.OnValidateToken;
            this.uxTextbox.ShowTokenEditor += this.OnBeforeTokenEditorShows;
            this.uxTextbox.BeforeShowTokenEditor += this.OnBeforeShowTokenEditor;
            this.uxTextbox.AfterShowTokenEditor += this.OnAfterShowTokenEditor;
            
        }

        /// <summary>
        /// Occurs when the child form of the text will show.
        /// </summary>
        public event EventHandler AfterShowTokenEditor;

        /// <summary>
        /// Occurs before the child form of the text box will show.
        /// </summary>
        public event CancelEventHandler BeforeShowTokenEditor;

        /// <summary>
        /// Occurs when a token is validated by the text box.
        /// </summary>
        public event System.EventHandler<Obnevio.UI.TokenTextBoxBase.ValidateTokenEventArgs> ValidateToken;

        /// <summary>
        /// Occurs when the value of the text box changes.
        /// </summary>
        public event System.EventHandler<Obnevio.ChangedEventArgs<string>> ValueChanged;

        /// <summary>
        /// <inheritDoc />
        /// </summary>
        [Category("ControlWithTokens")]
        [DefaultValue(false)]
        public override bool CacheTokens
        {
            get
            {
                return base.CacheTokens;
            }
            set
            {
                base.CacheTokens = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the passwords in the textbox a handled by using regular expressions instead of
        /// the default token processing 
        /// </summary>
        /// <value><c>true</c> to enable a more reliable password parser where tokens will be recoginized as tokens with no space between them; otherwise, <c>false</c>.</value>
        [DisplayName("HandlePasswordWithTokens")]
        [DefaultValue(false)]
        [Category("TokenTextBox")]
        public bool HandlesPasswordWithTokens
        {
            get
            {
                return this.handlesPasswordWithTokens;
            }

            set
            {
                this.handlesPasswordWithTokens = value;
                if (value)
                {
                    // The handler is attached every time true is assigned and never detached, so
                    // each extra assignment of true adds another subscription. Setting false
                    // leaves the handler attached, but HandleTextChangedForPassword then does
                    // nothing.
                    this.TextBox.TextChanged += this.HandleTextChangedForPassword;
                    // The system password character takes precedence over PasswordChar, so it must
                    // be off for the custom character and the (char)0 switch in
                    // UpdatePasswordValueDisplay to have any effect.
                    this.TextBox.UseSystemPasswordChar = false;
                    this.TextBox.PasswordChar = CustomPasswordChar;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether tokens should cached between resolves.
        /// </summary>
        /// <value><c>true</c> if tokens should be cached between resolves otherwise, <c>false</c>.</value>
        [DefaultValue(true)]
        [DisplayName("CacheTokens")]
        [Category("TokenTextBox")]
        public bool CacheTokensForTextBox
        {
            get
            {
                return this.uxTextbox.CacheTokens;
            }

            set
            {
                this.uxTextbox.CacheTokens = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether tokens or other features should be disabled.
        /// </summary>
        [DefaultValue(false)]
        [Category("TokenTextBox")]
        public virtual bool DisableFeatures
        {
            get { return this.disableFeatures; }
            set
            {
                if (this.disableFeatures != value)
                {
                    this.disableFeatures = value;
                    // ReadOnly also disables features, so clearing DisableFeatures on a read-only
                    // control keeps the inner features off.
                    this.uxTextbox.DisableFeatures = value || this.ReadOnly;
                }
            }
        }

        /// <summary>
        /// <inheritDoc />
        /// </summary>
        /// <exclude />
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override System.Windows.Forms.Control InputControl
        {
            get
            {
                return base.InputControl;
            }
            set
            {
                base.InputControl = value;
            }
        }

        /// <summary>
        /// Gets or sets the text color to use for invalid tokens.
        /// </summary>
        [Category("TokenTextBox")]
        [DefaultValue(typeof(Color), "225, 0, 40")]
        public Color InvalidTokenColor
        {
            get
            {
                return this.uxTextbox.InvalidTokenColor;
            }
            set
            {
                this.uxTextbox.InvalidTokenColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of lines.
        /// </summary>
        [DefaultValue(1)]
        [Category("TokenTextBox")]
        public int MultilineCount
        {
            get
            {
                return this.multilineCount;
            }
            set
            {
                // Assigning the current count does nothing, so a repeated set does not reset a
                // height that was changed by other means.
                if (multilineCount != value)
                {
                    this.multilineCount = value;
                    // Any value of 1 or less, including zero or a negative count, leaves the box
                    // single-line, but the height below still follows the raw count.
                    this.uxTextbox.Multiline = multilineCount > 1;
                    this.uxTextbox.ScrollBars = multilineCount == 1 ? ScrollBars.None : ScrollBars.Vertical;
                    // For a multiline control anchored top and bottom, let the text box stretch vertically as well
                    if (multilineCount > 1 && (Anchor & AnchorStyles.Top) == AnchorStyles.Top && (Anchor & AnchorStyles.Bottom) == AnchorStyles.Bottom)
                    {
                        // The inner text box is only ever given the extra anchors here and never
                        // loses them; setting MultilineCount back to 1 does not undo this or
                        // restore AutoSizeHeight.
                        this.uxTextbox.Anchor |= AnchorStyles.Top | AnchorStyles.Bottom;
                        this.AutoSizeHeight = false;
                    }
                    // The height is sized to the requested line count plus 7 pixels for border and
                    // padding. For example, a 13-pixel font with 3 lines gives 13 * 3 + 7 = 46.
                    int headerHeight = this.uxTextbox.Font.Height * multilineCount + 7;
                    this.Height = headerHeight;
                    this.uxTextbox.Height = headerHeight;                   
                }
            }
        }

        /// <summary>
        /// Gets or sets the show token editor text. This text description will appear on token editor when tokens are inserted as controls.
        /// </summary>
        [Localizable(true)]
        [SRDefaultValue("ShowTokenEditor")]
        [Category("TokenTextBox")]
        public string ShowTokenEditorText
        {
            get
            {
                return uxTextbox.ShowTokenEditorText;
            }
            set
            {
                uxTextbox.ShowTokenEditorText = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the textbox will process the enter key as a new line or close the field.
        /// </summary>
        /// <value><see langword="true" /> if the text box controll will process the enter key as a new line otherwise, <see langword="false" />.</value>
        [Category("TokenTextBox")]
        [DefaultValue(false)]
        public bool SupportsAcceptsReturn
        {
            get
            {
                return this.TextBox.AcceptsReturn;
            }

            set
            {
                this.TextBox.AcceptsReturn = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the user has the option to go to a token definition if clicks on the token inside the textbox.
        /// </summary>
        /// <value><c>true</c> if the textbox supports the option to go to a token definition otherwise, <c>false</c>.</value>
        [Category("TokenTextBox")]
        [DefaultValue(false)]
        public bool SupportsGoToDefinition
        {
            get
            {
                return this.uxTextbox.SupportsGoToDefinition;
            }

            set
            {
                this.uxTextbox.SupportsGoToDefinition = value;
            }
        }
        
        [DefaultValue(false)]
        [Category("TokenTextBox")]
        public bool SupportsTokenEditor
        {
            get
            {
                return this.uxTextbox.SupportsTokenEditor;
            }

            set
            {
                this.uxTextbox.SupportsTokenEditor = value;
            }
        }

        /// <summary>
        /// Gets the text box.  Used for styling purposes.
        /// </summary>
        [Browsable(false)]
        public Obnevio.UI.TokenTextBox TextBox
        {
            get
            {
                return this.uxTextbox;
            }
        }

        /// <summary>
        /// Gets or sets the text color to use for valid tokens.
        /// </summary>
        [Category("TokenTextBox")]
        [DefaultValue(typeof(Color), "Green")]
        public Color ValidTokenColor
        {
            get
            {
                return this.uxTextbox.ValidTokenColor;
            }
            set
            {
                this.uxTextbox.ValidTokenColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the control, including expanded tokens.
        /// </summary>
        [Localizable(true)]
        [DefaultValue("")]
        [Category("TokenTextBox")]
        public string Value
        {
            get
            {
                return this.uxTextbox.Text;
            }

            set
            {
                // Assigning an equal string is ignored, which keeps prevValue and the change
                // tracking unchanged.
                if (this.uxTextbox.Text != value)
                {
                    this.uxTextbox.Text = value;
                    // prevValue is updated along with the text, so a programmatic assignment never
                    // raises ValueChanged later on lost focus; only user edits are reported.
                    this.prevValue = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the text color to use for warning tokens.
        /// </summary>
        [DefaultValue(typeof(Color), "Orange")]
        [Category("TokenTextBox")]
        public Color WarningTokenColor
        {
            get
            {
                return this.uxTextbox.WarningTokenColor;
            }
            set
            {
                this.uxTextbox.WarningTokenColor = value;
            }
        }

        protected override Obnevio.TokenResolver TokenResolver
        {
            get
            {
                return this.uxTextbox.TokenResolver;
            }
        }
        
        /// <summary>
        /// Gets all of the tokens in the value, each paired with the meta type of the token.
        /// </summary>
        /// <returns>A list of the token matches paired with their meta types</returns>
        public IEnumerable<System.Tuple<Obnevio.TokenParserMatch, Available.TokenMetaTypes>> GetParsedTokens()
        {
            List<System.Tuple<Obnevio.TokenParserMatch, Available.TokenMetaTypes>> metaTokens = new List<Tuple<Obnevio.TokenParserMatch, Available.TokenMetaTypes>>();
            // Tokens are parsed from the current text on every call, so the result is never cached
            // and reflects the latest edits.
            var parsedTokens = Obnevio.TokenParser.RetrieveTokens(Value);
            foreach (Obnevio.TokenParserMatch match in parsedTokens)
            {
                // Tokens are matched by name against the second-level menu items. A token with no
                // matching item gets the default TokenMetaTypes value rather than being skipped,
                // so the result has one entry per parsed token.
                Available.TokenMetaTypes metaType = this.AllTokens.SelectMany(menuItem => menuItem.SubMenu)
                                                                  .Where(x => x.Value != null && x.Value.ToString() == match.TokenName)
                                                                  .Select(x => (Available.TokenMetaTypes)x.ProgramTokenType)
                                                                  .FirstOrDefault();
                metaTokens.Add(new Tuple<Obnevio.TokenParserMatch, Obnevio.Workflow.Activities.TokenMetaTypes>(match, metaType));
            }
            return metaTokens;
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();
            // This mirrors the DisableFeatures setter so that the two flags are always combined
            // with OR, whichever of them changes.
            this.uxTextbox.DisableFeatures = this.disableFeatures || this.ReadOnly;
            // The token editor is available only when the control is neither a token selector nor
            // read-only. OnUseAsTokenSelectorChanged uses the same rule, so both places must stay
            // in step.
            this.uxTextbox.SupportsTokenEditor = !this.UseAsTokenSelector && !this.ReadOnly;
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        protected override void OnTokensChanged()
        {
            // When the token menu changes, the cached resolution is discarded so validation and
            // colouring reflect the new token set.
            this.uxTextbox.ResetTokenCache();
        }

        protected override void OnTokenSelected(Obnevio.UI.ControlWithTokens.TokenListMenuItem token)
        {
            base.OnTokenSelected(token);
            // Inserting a token from the menu does not move focus away, so the change is reported
            // here instead of waiting for lost focus.
            if (this.prevValue != this.Value)
            {
                this.OnValueChanged(this.prevValue, this.Value);
                this.prevValue = this.Value;
            }
        }

        protected override void OnUseAsTokenSelectorChanged()
        {
            base.OnUseAsTokenSelectorChanged();
            this.uxTextbox.SupportsTokenEditor = !this.UseAsTokenSelector && !this.ReadOnly;
        }

        protected virtual void OnValidateToken(object sender, Obnevio.UI.TokenTextBoxBase.ValidateTokenEventArgs e)
        {
            if (this.ValidateToken != null)
            {
                this.ValidateToken(this, e);
            }
        }

        protected virtual void OnValueChanged(ChangedEventArgs<string> e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        private void HandleResolveTokens(object sender, Obnevio.UI.TokenTextBox.ResolveTokensEventArgs e)
        {
            // The resolver always receives the full token tree from the base control, including
            // the second-level items that GetParsedTokens searches.
            e.Tokens = this.AllTokens;
        }

        private void OnAfterShowTokenEditor(object sender, System.EventArgs e)
        {
            if (this.AfterShowTokenEditor != null)
            {
                AfterShowTokenEditor(this, e);
            }
        }

        private void OnBeforeShowTokenEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.BeforeShowTokenEditor != null)
            {
                this.BeforeShowTokenEditor(this, e);
            }
        }

        private void OnBeforeTokenEditorShows(object sender, Obnevio.UI.TokenTextBox.OnShowTokenEditorEventArgs e)
        {
            foreach (var menuItem in this.AllTokens)
            {
                foreach (var childMenuItem in menuItem.SubMenu)
                {
                    // The cast requires Value to be a string or null; a null Value never matches
                    // the token name.
                    if ((string)childMenuItem.Value == e.TokenName)
                    {
                        e.IsMultivalued = childMenuItem.IsMultivalued;
                        return;
                    }
                }
            }

            // Unknown tokens are treated as multivalued by default; only the first matching menu
            // item decides the flag for known tokens.
            e.IsMultivalued = true;
        }

        private void OnValueChanged(string oldValue, string newValue)
        {
            this.OnValueChanged(new Obnevio.ChangedEventArgs<string>(oldValue, newValue));
        }

        /// <summary>
        /// Typed edits are reported once, when focus leaves, rather than on every keystroke. The
        /// old value is the one recorded at the last report or the last Value assignment.
        /// </summary>
        private void Textbox_LostFocus(object sender, System.EventArgs e)
        {
            if (this.prevValue != this.Value)
            {
                this.OnValueChanged(this.prevValue, this.Value);
                this.prevValue = this.Value;
            }
        }

        private void Textbox_TokenCorrected(object sender, Obnevio.UI.TokenTextBox.TokenCorrectedEventArgs e)
        {
            if (this.prevValue != this.Value)
            {
                this.OnValueChanged(this.prevValue, this.Value);
                this.prevValue = this.Value;
            }
        }

        private void Textbox_TokenUpdated(object sender, Obnevio.UI.TokenTextBox.TokenUpdatedEventArgs e)
        {
            if (this.prevValue != this.Value)
            {
                this.OnValueChanged(this.prevValue, this.Value);
                this.prevValue = this.Value;
            }
        }

        private void HandleTextChangedForPassword(object sender, System.EventArgs e)
        {
            if (this.HandlesPasswordWithTokens)
            {
                this.UpdatePasswordValueDisplay();
            }
        }

        private void UpdatePasswordValueDisplay()
        {
            string processPassword = this.TextBox.Text;
            
            // The display is treated as token-bearing only when the text opens with the token
            // start delimiter, or is exactly the first delimiter character typed so far. A token
            // placed after plain text does not count, so such a value stays masked.
            var containsToken = !string.IsNullOrEmpty(processPassword) 
                && (processPassword.StartsWith(Obnevio.TokenParser.TokenDelimiterStart) 
                    || ((processPassword[0] == Obnevio.TokenParser.TokenDelimiterStart[0] && processPassword.Length == 1)));
            
            // A PasswordChar of (char)0 turns masking off, so a leading token is shown in clear
            // text and can be colour-coded; any other text is masked with the custom character.
            this.TextBox.PasswordChar = containsToken ? (char)0 : CustomPasswordChar;
        }

        #region IDisposable

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Handlers are detached before the components are disposed, so the inner box holds
                // no references back to this control.
                if (null != this.uxTextbox)
                {
                    this.uxTextbox.ResolveTokens -= this.HandleResolveTokens;
                    this.uxTextbox.LostFocus -= this.Textbox_LostFocus;
                    this.uxTextbox.TokenCorrected -= this.Textbox_TokenCorrected;
                    this.uxTextbox.TokenUpdated -= this.Textbox_TokenUpdated;
                    this.uxTextbox.ValidateToken -= this.OnValidateToken;
                    this.uxTextbox.ShowTokenEditor -= this.OnBeforeTokenEditorShows;
                    this.uxTextbox.BeforeShowTokenEditor -= this.OnBeforeShowTokenEditor;
                    this.uxTextbox.AfterShowTokenEditor -= this.OnAfterShowTokenEditor;
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.uxTextbox = new Obnevio.UI.TokenTextBox();
            this.SuspendLayout();
            // 
            // uxTextbox
            // 
            this.uxTextbox.AllowDrop = true;
            this.uxTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uxTextbox.CaptionText = null;
            this.uxTextbox.Location = new System.Drawing.Point(0, 0);
            this.uxTextbox.Margin = new System.Windows.Forms.Padding(0);
            this.uxTextbox.Name = "uxTextbox";
            this.uxTextbox.ShowTokenEditorText = null;
            this.uxTextbox.Size = new System.Drawing.Size(214, 20);
            this.uxTextbox.SupportsGoToDefinition = false;
            this.uxTextbox.SupportsTokenEditor = true;
            this.uxTextbox.TabIndex = 0;
            this.uxTextbox.UseInternalContextMenu = true;
            this.uxTextbox.InvalidTokenColor = System.Drawing.Color.FromArgb(225, 0, 40);
            // 
            // TokenTextboxWithMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.uxTextbox);
            this.InputControl = this.uxTextbox;
            this.Name = "TokenTextboxWithMenu";
            this.Size = new System.Drawing.Size(240, 20);
            this.Controls.SetChildIndex(this.uxTextbox, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region ISupportEditMenu Members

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
