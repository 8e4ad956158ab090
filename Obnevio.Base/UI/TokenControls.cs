namespace Obnevio.UI
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Something that can be cancelled before it happens, with what it happens to.
    /// </summary>
    public class CancelEventArgs<T> : CancelEventArgs
    {
        public CancelEventArgs(T value)
        {
            this.Value = value;
        }

        public T Value { get; set; }
    }

    /// <summary>
    /// An event that a handler may mark as handled, with what it is about.
    /// </summary>
    public class HandledEventArgs<T> : HandledEventArgs
    {
        public HandledEventArgs(T value)
        {
            this.Value = value;
        }

        public T Value { get; private set; }
    }

    /// <summary>
    /// Edits the parts of one token: its name (chosen from the tokens given), which of its values
    /// (index), the regular expression applied to it and its format.
    /// </summary>
    public class TokenEditorControl : RtlUserControl
    {
        private readonly ComboBox name = new ComboBox();
        private readonly TextBox index = new TextBox(), regularExpression = new TextBox(), format = new TextBox();
        private readonly CheckBox allValues = new CheckBox();
        private bool loading;
        private bool regularExpressionLicensed;
        private bool tokenIsMultivalued;
        private string functionText;
        private string bindingText;

        public TokenEditorControl()
        {
            string[] labels = { UIStrings.Token_Name, UIStrings.Token_Index, UIStrings.Token_RegularExpression, UIStrings.Token_Format };
            Control[] editors = { name, index, regularExpression, format };
            for (int i = 0; i < editors.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], AutoSize = true, Location = new Point(0, 3 + i * 27) });
                editors[i].SetBounds(110, i * 27, 220, 21);
                editors[i].Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                editors[i].TextChanged += HandlePartChanged;
                Controls.Add(editors[i]);
            }
            allValues.Text = UIStrings.Token_AllValues;
            allValues.AutoSize = true;
            allValues.Location = new Point(110, 4 * 27);
            allValues.CheckedChanged += HandlePartChanged;
            Controls.Add(allValues);
            Size = new Size(330, 5 * 27);
            UpdateEnabled();
        }

        /// <summary>
        /// Occurs when the user changed the token.
        /// </summary>
        public event EventHandler TokenUpdated;

        /// <summary>
        /// Gets or sets the token (its whole text, delimiters included).
        /// </summary>
        [DefaultValue("")]
        public string TokenValue
        {
            get
            {
                if (string.IsNullOrEmpty(name.Text))
                {
                    return string.Empty;
                }
                string indexText = allValues.Checked ? "all" : index.Text.Trim();
                return TokenParser.CreateToken(name.Text, regularExpressionLicensed ? regularExpression.Text : null, indexText,
                    format.Text, bindingText, true, null, false, functionText, true);
            }
            set
            {
                loading = true;
                try
                {
                    List<TokenParserMatch> matches = TokenParser.RetrieveTokens(value ?? string.Empty);
                    TokenParserMatch match = matches.Count > 0 ? matches[0] : null;
                    name.Text = match != null ? match.TokenName : string.Empty;
                    allValues.Checked = match != null && match.IsAllIndex;
                    index.Text = match != null && !match.IsAllIndex ? match.IndexText : string.Empty;
                    regularExpression.Text = match != null ? match.RegExpText : string.Empty;
                    format.Text = match != null && match.IsFormatted ? match.FormatText : string.Empty;
                    functionText = match != null ? match.FunctionText : null;
                    bindingText = match != null ? match.BindingText : null;
                }
                finally
                {
                    loading = false;
                }
                UpdateEnabled();
            }
        }

        /// <summary>
        /// Gets the name of the token edited.
        /// </summary>
        [Browsable(false)]
        public string TokenName
        {
            get { return name.Text; }
        }

        /// <summary>
        /// Gets or sets whether the token has several values (so that one of them can be picked).
        /// </summary>
        [DefaultValue(false)]
        public bool TokenIsMultivalued
        {
            get { return tokenIsMultivalued; }
            set
            {
                tokenIsMultivalued = value;
                UpdateEnabled();
            }
        }

        /// <summary>
        /// Gets or sets whether the token had several values when the editing began (null: not
        /// known).
        /// </summary>
        [DefaultValue(null)]
        public bool? TokenStartedAsMultivalued { get; set; }

        /// <summary>
        /// Gets or sets whether regular expressions may be applied to tokens.
        /// </summary>
        [DefaultValue(false)]
        public bool RegularExpressionLicensed
        {
            get { return regularExpressionLicensed; }
            set
            {
                regularExpressionLicensed = value;
                UpdateEnabled();
            }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return !name.Enabled && index.ReadOnly; }
            set
            {
                foreach (TextBox box in new[] { index, regularExpression, format })
                {
                    box.ReadOnly = value;
                }
                name.Enabled = !value;
                allValues.Enabled = !value;
            }
        }

        /// <summary>
        /// Gives the names the token can be chosen from: those of the token menu and the special
        /// tokens.
        /// </summary>
        public void SetTokens(IList<ControlWithTokens.TokenListMenuItem> tokens, ControlWithTokens.TokenListMenuItem[] specialTokens)
        {
            string current = name.Text;
            loading = true;
            try
            {
                name.Items.Clear();
                AddNames(tokens);
                AddNames(specialTokens);
                name.Text = current;
            }
            finally
            {
                loading = false;
            }
        }

        private void AddNames(IEnumerable<ControlWithTokens.TokenListMenuItem> items)
        {
            if (items == null)
            {
                return;
            }
            foreach (ControlWithTokens.TokenListMenuItem item in items)
            {
                string value = item.Value as string;
                if (!string.IsNullOrEmpty(value) && !name.Items.Contains(value))
                {
                    name.Items.Add(value);
                }
                AddNames(item.SubMenu);
            }
        }

        private void UpdateEnabled()
        {
            index.Enabled = tokenIsMultivalued && !allValues.Checked;
            allValues.Enabled = tokenIsMultivalued;
            regularExpression.Enabled = regularExpressionLicensed;
        }

        private void HandlePartChanged(object sender, EventArgs e)
        {
            UpdateEnabled();
            if (!loading && TokenUpdated != null)
            {
                TokenUpdated(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// An input control with a button that opens a menu of tokens; choosing one puts it into the
    /// input (or, as a token selector, makes it the input). The menu can also open the token
    /// dialog: the owner's, or the control's own when the owner shows none.
    /// </summary>
    public class ControlWithTokens : RtlUserControl
    {
        private readonly Button tokenButton = new Button();
        private readonly ContextMenuStrip menu = new ContextMenuStrip();
        private Control inputControl;
        private ReadOnlyCollection<TokenListMenuItem> tokens = new ReadOnlyCollection<TokenListMenuItem>(new TokenListMenuItem[0]);
        private ReadOnlyCollection<TokenListMenuItem> allTokens = new ReadOnlyCollection<TokenListMenuItem>(new TokenListMenuItem[0]);
        private bool readOnly;
        private bool useAsTokenSelector;
        private bool showTokenButton = true;
        private bool showTokenDialogItem = true;
        private bool autoSizeHeight;
        private bool isValidationWarning;
        private string validationError = string.Empty;
        private IList<string> validationErrors;
        private readonly ToolTip validationToolTip = new ToolTip();

        public ControlWithTokens()
        {
            tokenButton.Text = "%";
            tokenButton.Width = 23;
            tokenButton.Dock = DockStyle.Right;
            tokenButton.TabStop = false;
            tokenButton.Click += delegate { ShowTokenMenu(); };
            Controls.Add(tokenButton);
            menu.Closed += (sender, e) => OnTokenMenuClosed(e);
        }

        /// <summary>
        /// Occurs when the token dialog is asked for; a handler that shows it marks it handled.
        /// </summary>
        public event HandledEventHandler ShowTokenDialog;

        /// <summary>
        /// Occurs before the token menu opens; it can be cancelled.
        /// </summary>
        public event CancelEventHandler ShowingMenu;

        public event ToolStripDropDownClosedEventHandler TokenMenuClosed;

        /// <summary>
        /// Occurs before the token dialog is asked for; it can be cancelled.
        /// </summary>
        public event CancelEventHandler BeforeShowTokenDialog;

        /// <summary>
        /// Occurs after the token dialog was asked for.
        /// </summary>
        public event EventHandler AfterShowTokenDialog;

        /// <summary>
        /// Gets or sets the control the tokens go into.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Control InputControl
        {
            get { return inputControl; }
            set { inputControl = value; }
        }

        /// <summary>
        /// Gets the button that opens the token menu.
        /// </summary>
        [Browsable(false)]
        public Button TokenButton
        {
            get { return tokenButton; }
        }

        /// <summary>
        /// Gets or sets the tokens of the menu.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReadOnlyCollection<TokenListMenuItem> Tokens
        {
            get { return tokens; }
            set
            {
                tokens = value ?? new ReadOnlyCollection<TokenListMenuItem>(new TokenListMenuItem[0]);
                OnTokensChanged();
            }
        }

        /// <summary>
        /// Gets or sets all the tokens known (those the menu leaves out too).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReadOnlyCollection<TokenListMenuItem> AllTokens
        {
            get { return allTokens; }
            set
            {
                allTokens = value ?? new ReadOnlyCollection<TokenListMenuItem>(new TokenListMenuItem[0]);
                OnTokensChanged();
            }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                if (readOnly != value)
                {
                    readOnly = value;
                    tokenButton.Enabled = !value;
                    OnReadOnlyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether a token chosen replaces the input instead of being inserted.
        /// </summary>
        [DefaultValue(false)]
        public bool UseAsTokenSelector
        {
            get { return useAsTokenSelector; }
            set
            {
                if (useAsTokenSelector != value)
                {
                    useAsTokenSelector = value;
                    OnUseAsTokenSelectorChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the known tokens are asked for once rather than at each use.
        /// </summary>
        [DefaultValue(false)]
        public virtual bool CacheTokens { get; set; }

        [DefaultValue(true)]
        public bool ShowTokenButton
        {
            get { return showTokenButton; }
            set
            {
                showTokenButton = value;
                tokenButton.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the menu ends with the command that opens the token dialog.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowTokenDialogItem
        {
            get { return showTokenDialogItem; }
            set { showTokenDialogItem = value; }
        }

        /// <summary>
        /// Gets or sets whether the single tokens of the menu come before its groups.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowSpecialTokensAtTop { get; set; }

        /// <summary>
        /// Gets or sets whether the menu offers the entry that picks a field's token (for the
        /// subclasses that build it).
        /// </summary>
        [DefaultValue(true)]
        public bool ShowFieldsTokenItem { get; set; } = true;

        /// <summary>
        /// Gets or sets the layout hints of the panel the control is laid out like (children in
        /// tab order, which children stretch).
        /// </summary>
        [DefaultValue(false)]
        public bool ArrangeByTabOrder { get; set; }

        [DefaultValue(FlowPanel.AutoResize.None)]
        public FlowPanel.AutoResize ResizeControlsToFitHorizontally { get; set; }

        /// <summary>
        /// Gets or sets whether the height follows the input control's.
        /// </summary>
        [DefaultValue(false)]
        public bool AutoSizeHeight
        {
            get { return autoSizeHeight; }
            set
            {
                autoSizeHeight = value;
                PerformLayout();
            }
        }

        /// <summary>
        /// Gets or sets the validation message of the value (empty: valid); it shows as the
        /// input's tooltip, and the input is marked.
        /// </summary>
        [DefaultValue("")]
        public string ValidationError
        {
            get { return validationError; }
            set
            {
                validationError = value ?? string.Empty;
                UpdateValidationMark();
            }
        }

        /// <summary>
        /// Gets or sets whether the validation message is a warning rather than an error.
        /// </summary>
        [DefaultValue(false)]
        public bool IsValidationWarning
        {
            get { return isValidationWarning; }
            set
            {
                isValidationWarning = value;
                UpdateValidationMark();
            }
        }

        /// <summary>
        /// Gets or sets all the validation messages of the value (the first shows as
        /// <see cref="ValidationError"/>).
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public IList<string> ValidationErrors
        {
            get { return validationErrors; }
            set
            {
                validationErrors = value;
                ValidationError = value != null && value.Count > 0 ? value[0] : string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the text the menu shows when it has no tokens.
        /// </summary>
        public string NoTokensAvailableMessage { get; set; }

        /// <summary>
        /// Gets or sets how many tokens the menu lists at most (0: all).
        /// </summary>
        [DefaultValue(0)]
        public int MaxTokenCount { get; set; }

        /// <summary>
        /// Gets or sets whether a token chosen replaces an input that holds no token (a plain
        /// value) instead of being inserted into it.
        /// </summary>
        [DefaultValue(false)]
        public bool ReplaceNonTokenValues { get; set; }

        /// <summary>
        /// Puts the token at the caret of the text box, in place of its selection.
        /// </summary>
        public static void InsertTokenIntoTextBox(TextBoxBase textbox, string tokenText)
        {
            if (textbox != null && !textbox.ReadOnly)
            {
                textbox.Focus();
                textbox.SelectedText = tokenText ?? string.Empty;
            }
        }

        /// <summary>
        /// Puts the token at the caret of the combo box (its whole text when it is a list only).
        /// </summary>
        public static void InsertTokenIntoComboBox(ComboBox comboBox, string tokenText)
        {
            if (comboBox == null)
            {
                return;
            }
            comboBox.Focus();
            if (comboBox.DropDownStyle == ComboBoxStyle.DropDownList)
            {
                comboBox.Text = tokenText ?? string.Empty;
            }
            else
            {
                comboBox.SelectedText = tokenText ?? string.Empty;
            }
        }

        /// <summary>
        /// Puts the focus in the input, its text selected.
        /// </summary>
        public void SetSelectionFocus(bool fromBack)
        {
            if (inputControl != null)
            {
                inputControl.Focus();
                SelectAll();
            }
        }

        /// <summary>
        /// Opens the token menu under the token button.
        /// </summary>
        public void ShowTokenMenu()
        {
            if (readOnly)
            {
                return;
            }
            CancelEventArgs args = new CancelEventArgs();
            if (ShowingMenu != null)
            {
                ShowingMenu(this, args);
            }
            if (args.Cancel)
            {
                return;
            }
            menu.Items.Clear();
            List<TokenListMenuItem> ordered = new List<TokenListMenuItem>(tokens);
            if (ShowSpecialTokensAtTop)
            {
                ordered.Sort((a, b) => IsGroup(a).CompareTo(IsGroup(b)));
            }
            if (MaxTokenCount > 0 && ordered.Count > MaxTokenCount)
            {
                ordered.RemoveRange(MaxTokenCount, ordered.Count - MaxTokenCount);
            }
            foreach (TokenListMenuItem token in ordered)
            {
                menu.Items.Add(CreateMenuItem(token));
            }
            if (ordered.Count == 0 && !string.IsNullOrEmpty(NoTokensAvailableMessage))
            {
                menu.Items.Add(new ToolStripMenuItem(NoTokensAvailableMessage) { Enabled = false });
            }
            if (showTokenDialogItem)
            {
                if (menu.Items.Count > 0)
                {
                    menu.Items.Add(new ToolStripSeparator());
                }
                menu.Items.Add(UIStrings.Token_Dialog, null, delegate { RequestTokenDialog(); });
            }
            menu.RightToLeft = RightToLeft;
            menu.Show(tokenButton, new Point(0, tokenButton.Height));
        }

        /// <summary>
        /// Shows the token dialog, a tree of all the known tokens (<see cref="AllTokens"/>); the
        /// one chosen there is inserted as if it had been picked from the token menu.
        /// </summary>
        public void HandleShowTokenDialog(object sender, EventArgs e)
        {
            using (Form form = new Form())
            using (TreeView tree = new TreeView())
            {
                form.Text = UIStrings.Token_DialogTitle;
                form.ShowInTaskbar = false;
                form.MinimizeBox = form.MaximizeBox = false;
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new Size(320, 360);
                tree.SetBounds(8, 8, 304, 313);
                tree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                tree.HideSelection = false;
                AddTokenNodes(tree.Nodes, allTokens);
                Button ok = new Button { Text = UIStrings.Button_OK, DialogResult = DialogResult.OK, Size = new Size(75, 23), Location = new Point(154, 329) };
                Button cancel = new Button { Text = UIStrings.Button_Cancel, DialogResult = DialogResult.Cancel, Size = new Size(75, 23), Location = new Point(237, 329) };
                ok.Anchor = cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                tree.NodeMouseDoubleClick += (s, args) =>
                {
                    if (args.Node.Tag != null)
                    {
                        form.DialogResult = DialogResult.OK;
                    }
                };
                form.Controls.AddRange(new Control[] { tree, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialogRtl(this) == DialogResult.OK && tree.SelectedNode != null && tree.SelectedNode.Tag != null)
                {
                    TakeToken((TokenListMenuItem)tree.SelectedNode.Tag);
                }
            }
        }

        public bool CanUndo()
        {
            TextBoxBase box = inputControl as TextBoxBase;
            return box != null && !readOnly && box.CanUndo;
        }

        public bool CanRedo()
        {
            return false;
        }

        public bool CanCut()
        {
            return !readOnly && SelectionLength > 0;
        }

        public bool CanCopy()
        {
            return SelectionLength > 0;
        }

        public bool CanPaste()
        {
            return !readOnly && inputControl != null && Clipboard.ContainsText();
        }

        public bool CanDelete()
        {
            return !readOnly && SelectionLength > 0;
        }

        public bool CanSelectAll()
        {
            return inputControl != null && inputControl.Text.Length > 0;
        }

        public void Undo()
        {
            TextBoxBase box = inputControl as TextBoxBase;
            if (box != null && box.CanUndo)
            {
                box.Undo();
            }
        }

        public void Redo()
        {
        }

        public void Cut()
        {
            Copy();
            Delete();
        }

        public void Copy()
        {
            string selected = SelectedText;
            if (!string.IsNullOrEmpty(selected))
            {
                Clipboard.SetText(selected);
            }
        }

        public void Paste()
        {
            if (Clipboard.ContainsText())
            {
                ReplaceSelection(Clipboard.GetText());
            }
        }

        public void Delete()
        {
            ReplaceSelection(string.Empty);
        }

        public void SelectAll()
        {
            TextBoxBase box = inputControl as TextBoxBase;
            ComboBox combo = inputControl as ComboBox;
            if (box != null)
            {
                box.SelectAll();
            }
            else if (combo != null)
            {
                combo.SelectAll();
            }
        }

        protected virtual void OnReadOnlyChanged()
        {
        }

        protected virtual void OnTokensChanged()
        {
        }

        protected virtual void OnUseAsTokenSelectorChanged()
        {
        }

        /// <summary>
        /// Asks for the token dialog: a handler of <see cref="ShowTokenDialog"/> may show its own,
        /// else the control's is shown (<see cref="HandleShowTokenDialog"/>).
        /// </summary>
        private void RequestTokenDialog()
        {
            CancelEventArgs before = new CancelEventArgs();
            if (BeforeShowTokenDialog != null)
            {
                BeforeShowTokenDialog(this, before);
            }
            if (before.Cancel)
            {
                return;
            }
            HandledEventArgs args = new HandledEventArgs();
            OnShowTokenDialog(args);
            if (!args.Handled)
            {
                HandleShowTokenDialog(this, EventArgs.Empty);
            }
            if (AfterShowTokenDialog != null)
            {
                AfterShowTokenDialog(this, EventArgs.Empty);
            }
        }

        protected virtual void OnShowTokenDialog(HandledEventArgs e)
        {
            if (ShowTokenDialog != null)
            {
                ShowTokenDialog(this, e);
            }
        }

        /// <summary>
        /// Called when a token of the menu was clicked; unless a handler marks it handled, the
        /// token is taken (<see cref="OnTokenSelected"/>).
        /// </summary>
        protected virtual void OnTokenClicked(HandledEventArgs<TokenListMenuItem> args)
        {
        }

        /// <summary>
        /// Puts the token into the input: in place of the selection, or of the whole input when
        /// the control is a token selector.
        /// </summary>
        protected virtual void OnTokenSelected(TokenListMenuItem token)
        {
            string text = TokenParser.CreateToken(Convert.ToString(token.Value));
            if (inputControl == null)
            {
                return;
            }
            inputControl.Focus();
            if (useAsTokenSelector || (ReplaceNonTokenValues && !TokenParser.HasTokens(inputControl.Text)))
            {
                inputControl.Text = text;
            }
            else
            {
                ReplaceSelection(text);
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (autoSizeHeight && inputControl != null)
            {
                int height = inputControl.GetPreferredSize(new Size(inputControl.Width, 0)).Height + Padding.Vertical;
                if (height > 0 && height != Height)
                {
                    Height = height;
                }
            }
        }

        private void UpdateValidationMark()
        {
            if (inputControl == null)
            {
                return;
            }
            validationToolTip.SetToolTip(inputControl, validationError);
            inputControl.BackColor = string.IsNullOrEmpty(validationError) ? SystemColors.Window : isValidationWarning ? Color.LightYellow : Color.MistyRose;
        }

        protected virtual void OnTokenMenuClosed(ToolStripDropDownClosedEventArgs e)
        {
            if (TokenMenuClosed != null)
            {
                TokenMenuClosed(this, e);
            }
        }

        private int SelectionLength
        {
            get
            {
                TextBoxBase box = inputControl as TextBoxBase;
                ComboBox combo = inputControl as ComboBox;
                return box != null ? box.SelectionLength : combo != null && combo.DropDownStyle != ComboBoxStyle.DropDownList ? combo.SelectionLength : 0;
            }
        }

        private string SelectedText
        {
            get
            {
                TextBoxBase box = inputControl as TextBoxBase;
                ComboBox combo = inputControl as ComboBox;
                return box != null ? box.SelectedText : combo != null && combo.DropDownStyle != ComboBoxStyle.DropDownList ? combo.SelectedText : null;
            }
        }

        private void ReplaceSelection(string text)
        {
            TextBoxBase box = inputControl as TextBoxBase;
            ComboBox combo = inputControl as ComboBox;
            if (box != null)
            {
                box.SelectedText = text;
            }
            else if (combo != null && combo.DropDownStyle != ComboBoxStyle.DropDownList)
            {
                combo.SelectedText = text;
            }
            else if (inputControl != null)
            {
                inputControl.Text = text;
            }
        }

        private void TakeToken(TokenListMenuItem token)
        {
            HandledEventArgs<TokenListMenuItem> args = new HandledEventArgs<TokenListMenuItem>(token);
            OnTokenClicked(args);
            if (!args.Handled)
            {
                OnTokenSelected(token);
            }
        }

        private static void AddTokenNodes(TreeNodeCollection nodes, IEnumerable<TokenListMenuItem> tokens)
        {
            foreach (TokenListMenuItem token in tokens)
            {
                TreeNode node = nodes.Add(token.DisplayName);
                if (IsGroup(token))
                {
                    AddTokenNodes(node.Nodes, token.SubMenu);
                }
                else if (token.Value != null)
                {
                    node.Tag = token;
                }
            }
        }

        private static bool IsGroup(TokenListMenuItem token)
        {
            return token.SubMenu != null && token.SubMenu.Count > 0;
        }

        private ToolStripMenuItem CreateMenuItem(TokenListMenuItem token)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(token.DisplayName);
            if (token.SubMenu != null && token.SubMenu.Count > 0)
            {
                foreach (TokenListMenuItem child in token.SubMenu)
                {
                    item.DropDownItems.Add(CreateMenuItem(child));
                }
            }
            else if (token.Value != null)
            {
                item.Click += delegate { TakeToken(token); };
            }
            else
            {
                item.Enabled = false;
            }
            return item;
        }

        /// <summary>
        /// An entry of the token menu: a token (its name to show, its value to insert) or a
        /// group of entries.
        /// </summary>
        public class TokenListMenuItem
        {
            public TokenListMenuItem(string displayName, object value, bool isMultivalued)
                : this(displayName, value, isMultivalued, null)
            {
            }

            /// <param name="programTokenType">The kind of the token's values, for the program.</param>
            public TokenListMenuItem(string displayName, object value, bool isMultivalued, Enum programTokenType)
            {
                this.DisplayName = displayName;
                this.Value = value;
                this.IsMultivalued = isMultivalued;
                this.ProgramTokenType = programTokenType;
            }

            public string DisplayName { get; set; }

            /// <summary>
            /// Gets the token's name; null for a group.
            /// </summary>
            public object Value { get; private set; }

            public bool IsMultivalued { get; private set; }

            public Enum ProgramTokenType { get; private set; }

            /// <summary>
            /// Gets or sets the entries of a group.
            /// </summary>
            public List<TokenListMenuItem> SubMenu { get; set; }

            public override string ToString()
            {
                return DisplayName;
            }
        }
    }

    /// <summary>
    /// A combo box whose text is a token text box: the list offers values, the text can also hold
    /// tokens. The list is filled on demand (delay loading) like <see cref="ComboBoxEx"/>'s.
    /// </summary>
    public class TokenComboBoxControl : RtlUserControl
    {
        private readonly TokenTextBox textBox = new TokenTextBox();
        private readonly Button dropButton = new Button();
        private readonly ContextMenuStrip list = new ContextMenuStrip();
        private readonly List<object> items = new List<object>();
        private ComboBoxStyle dropDownStyle = ComboBoxStyle.DropDown;
        private int selectedIndex = -1;
        private bool readOnly;

        public TokenComboBoxControl()
        {
            textBox.Dock = DockStyle.Fill;
            dropButton.Dock = DockStyle.Right;
            dropButton.Width = 18;
            dropButton.Text = "\u25BE";
            dropButton.TabStop = false;
            dropButton.Click += delegate { ShowList(); };
            textBox.TextChanged += (sender, e) => OnTextChanged(e);
            textBox.LostFocus += (sender, e) => OnLostFocus(e);
            textBox.ResolveTokens += (sender, e) => { if (ResolveTokens != null) ResolveTokens(this, e); };
            textBox.ValidateToken += (sender, e) => { if (ValidateToken != null) ValidateToken(this, e); };
            Controls.Add(textBox);
            Controls.Add(dropButton);
            Height = textBox.PreferredHeight;
        }

        /// <summary>
        /// Occurs when the list is to be filled.
        /// </summary>
        public event EventHandler<ComboBoxEx.DelayLoadEventArgs> DelayLoadData;

        public event EventHandler<TokenTextBox.ResolveTokensEventArgs> ResolveTokens;

        public event EventHandler<TokenTextBoxBase.ValidateTokenEventArgs> ValidateToken;

        public event EventHandler SelectedIndexChanged;

        /// <summary>
        /// Gets the token text box of the control.
        /// </summary>
        [Browsable(false)]
        public TokenTextBox TextBox
        {
            get { return textBox; }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        /// <summary>
        /// Gets or sets the text of the control.
        /// </summary>
        [DefaultValue("")]
        public string Value
        {
            get { return textBox.Text; }
            set { textBox.Text = value ?? string.Empty; }
        }

        [Browsable(false)]
        public List<object> Items
        {
            get { return items; }
        }

        public ComboBoxStyle DropDownStyle
        {
            get { return dropDownStyle; }
            set { dropDownStyle = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value >= 0 && value < items.Count ? value : -1;
                if (selectedIndex >= 0)
                {
                    textBox.Text = Convert.ToString(items[selectedIndex]);
                }
                if (SelectedIndexChanged != null)
                {
                    SelectedIndexChanged(this, EventArgs.Empty);
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SelectedItem
        {
            get { return selectedIndex >= 0 ? items[selectedIndex] : null; }
            set { SelectedIndex = value == null ? -1 : items.IndexOf(value); }
        }

        [Browsable(false)]
        public int SelectionStart
        {
            get { return textBox.SelectionStart; }
            set { textBox.SelectionStart = value; }
        }

        [Browsable(false)]
        public int SelectionLength
        {
            get { return textBox.SelectionLength; }
            set { textBox.SelectionLength = value; }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                textBox.ReadOnly = value;
                dropButton.Enabled = !value;
            }
        }

        [DefaultValue(false)]
        public bool IsDataLoaded { get; set; }

        [DefaultValue(false)]
        public bool ShouldDelayLoad { get; set; }

        public bool SupportsTokenEditor
        {
            get { return textBox.SupportsTokenEditor; }
            set { textBox.SupportsTokenEditor = value; }
        }

        public bool SupportsGoToDefinition
        {
            get { return textBox.SupportsGoToDefinition; }
            set { textBox.SupportsGoToDefinition = value; }
        }

        public bool CacheTokens
        {
            get { return textBox.CacheTokens; }
            set { textBox.CacheTokens = value; }
        }

        public bool DisableFeatures
        {
            get { return textBox.DisableFeatures; }
            set { textBox.DisableFeatures = value; }
        }

        [DefaultValue(false)]
        public bool RightToLeftLayout
        {
            get { return dropButton.Dock == DockStyle.Left; }
            set { dropButton.Dock = value && RightToLeft == RightToLeft.Yes ? DockStyle.Left : DockStyle.Right; }
        }

        public override bool AllowDrop
        {
            get { return textBox.AllowDrop; }
            set { textBox.AllowDrop = value; }
        }

        public void ResetTokenCache()
        {
            textBox.ResetTokenCache();
        }

        /// <summary>
        /// Fills the list now when it is not loaded.
        /// </summary>
        public void UpdateList()
        {
            if (IsDataLoaded || !ShouldDelayLoad && DelayLoadData == null)
            {
                return;
            }
            ComboBoxEx.DelayLoadEventArgs args = new ComboBoxEx.DelayLoadEventArgs(SelectedItem);
            if (DelayLoadData != null)
            {
                DelayLoadData(this, args);
            }
            items.Clear();
            items.AddRange(args.Items);
            selectedIndex = args.SelectedItem == null ? -1 : items.IndexOf(args.SelectedItem);
            IsDataLoaded = true;
        }

        /// <summary>
        /// Called when Enter is pressed in the text.
        /// </summary>
        protected virtual void OnEnterKeyPressed(KeyEventArgs e)
        {
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if ((keyData & Keys.KeyCode) == Keys.Enter && textBox.Focused)
            {
                KeyEventArgs e = new KeyEventArgs(keyData);
                OnEnterKeyPressed(e);
                if (e.Handled)
                {
                    return true;
                }
            }
            if (keyData == (Keys.Alt | Keys.Down) || keyData == Keys.F4)
            {
                ShowList();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void ShowList()
        {
            if (readOnly)
            {
                return;
            }
            UpdateList();
            list.Items.Clear();
            for (int i = 0; i < items.Count; i++)
            {
                int index = i;
                ToolStripMenuItem item = new ToolStripMenuItem(Convert.ToString(items[i])) { Checked = i == selectedIndex };
                item.Click += delegate { SelectedIndex = index; };
                list.Items.Add(item);
            }
            if (list.Items.Count > 0)
            {
                list.MinimumSize = new Size(Width, 0);
                list.RightToLeft = RightToLeft;
                list.Show(this, new Point(0, Height));
            }
        }
    }
}
