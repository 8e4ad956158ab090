namespace Obnevio.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A text box that finds the tokens in its text and underlines each in the color of its
    /// state: known (valid), questionable (warning) or unknown or malformed (invalid).
    /// </summary>
    public class TokenTextBoxBase : LfTextBox
    {
        private readonly List<TokenState> tokens = new List<TokenState>();
        private Color validTokenColor = Color.Green;
        private Color warningTokenColor = Color.Orange;
        private Color invalidTokenColor = Color.FromArgb(225, 0, 40);
        private bool disableFeatures;
        private bool cacheTokens = true;
        private ICollection<string> knownTokens;

        public TokenTextBoxBase()
        {
            UseInternalContextMenu = true;
        }

        /// <summary>
        /// Occurs for each token found, so that the owner can judge it.
        /// </summary>
        public event EventHandler<ValidateTokenEventArgs> ValidateToken;

        [DefaultValue(typeof(Color), "Green")]
        public Color ValidTokenColor
        {
            get { return validTokenColor; }
            set
            {
                validTokenColor = value;
                Invalidate();
            }
        }

        [DefaultValue(typeof(Color), "Orange")]
        public Color WarningTokenColor
        {
            get { return warningTokenColor; }
            set
            {
                warningTokenColor = value;
                Invalidate();
            }
        }

        [DefaultValue(typeof(Color), "225, 0, 40")]
        public Color InvalidTokenColor
        {
            get { return invalidTokenColor; }
            set
            {
                invalidTokenColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets whether the tokens are left alone (no underlining, no token commands).
        /// </summary>
        [DefaultValue(false)]
        public bool DisableFeatures
        {
            get { return disableFeatures; }
            set
            {
                disableFeatures = value;
                ReparseTokens();
            }
        }

        /// <summary>
        /// Gets or sets whether the names of the known tokens are asked for once (until
        /// <see cref="ResetTokenCache"/>) rather than at each parse.
        /// </summary>
        [DefaultValue(true)]
        public bool CacheTokens
        {
            get { return cacheTokens; }
            set
            {
                cacheTokens = value;
                knownTokens = null;
            }
        }

        /// <summary>
        /// The tokens of the text, in order.
        /// </summary>
        [Browsable(false)]
        public IList<TokenState> Tokens
        {
            get { return tokens.AsReadOnly(); }
        }

        /// <summary>
        /// Forgets the known tokens, so that the next parse asks for them again.
        /// </summary>
        public void ResetTokenCache()
        {
            knownTokens = null;
            ReparseTokens();
        }

        /// <summary>
        /// Finds and judges the tokens of the text again.
        /// </summary>
        public void ReparseTokens()
        {
            tokens.Clear();
            if (!disableFeatures && !string.IsNullOrEmpty(Text))
            {
                ICollection<string> known = KnownTokens;
                foreach (TokenParserMatch match in TokenParser.RetrieveTokens(Text, true))
                {
                    ValidateTokenEventArgs args = new ValidateTokenEventArgs(match, Judge(match, known));
                    OnValidateToken(args);
                    tokens.Add(new TokenState(match, args.State));
                }
            }
            Invalidate();
        }

        /// <summary>
        /// The token the character index falls in; null when there is none.
        /// </summary>
        public TokenState GetTokenAt(int index)
        {
            foreach (TokenState token in tokens)
            {
                if (index >= token.Match.StartIndex && index <= token.Match.EndIndex + 1)
                {
                    return token;
                }
            }
            return null;
        }

        /// <summary>
        /// The names of the tokens known; null when any well-formed token is taken as known.
        /// </summary>
        protected virtual ICollection<string> GetKnownTokens()
        {
            return null;
        }

        protected virtual void OnValidateToken(ValidateTokenEventArgs e)
        {
            if (ValidateToken != null)
            {
                ValidateToken(this, e);
            }
        }

        protected ICollection<string> KnownTokens
        {
            get
            {
                if (knownTokens == null || !cacheTokens)
                {
                    knownTokens = GetKnownTokens();
                }
                return knownTokens;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ReparseTokens();
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // WM_PAINT: the underlines are drawn over the text once it is painted.
            if (m.Msg == 0x000F && tokens.Count > 0 && IsHandleCreated)
            {
                using (Graphics g = CreateGraphics())
                {
                    DrawUnderlines(g);
                }
            }
        }

        private static TokenValidity Judge(TokenParserMatch match, ICollection<string> known)
        {
            if (match.HasError)
            {
                return TokenValidity.Invalid;
            }
            if (known != null && !known.Contains(match.TokenName))
            {
                foreach (string name in known)
                {
                    if (string.Equals(name, match.TokenName, StringComparison.OrdinalIgnoreCase))
                    {
                        return TokenValidity.Warning;
                    }
                }
                return TokenValidity.Invalid;
            }
            return match.HasWarning ? TokenValidity.Warning : TokenValidity.Valid;
        }

        private void DrawUnderlines(Graphics g)
        {
            int baseline = Font.Height;
            foreach (TokenState token in tokens)
            {
                Color color = token.State == TokenValidity.Valid ? validTokenColor : token.State == TokenValidity.Warning ? warningTokenColor : invalidTokenColor;
                int start = token.Match.StartIndex, end = Math.Min(token.Match.EndIndex, TextLength - 1);
                if (end < start)
                {
                    continue;
                }
                Point first = GetPositionFromCharIndex(start);
                Point last = GetPositionFromCharIndex(end);
                int lastWidth = TextRenderer.MeasureText(Text.Substring(end, 1), Font, Size.Empty, TextFormatFlags.NoPadding).Width;
                using (Pen pen = new Pen(color))
                {
                    if (first.Y == last.Y)
                    {
                        int left = Math.Min(first.X, last.X), right = Math.Max(first.X, last.X + lastWidth);
                        DrawWave(g, pen, left, right, first.Y + baseline - 1, token.State == TokenValidity.Invalid);
                    }
                    else
                    {
                        DrawWave(g, pen, first.X, ClientSize.Width, first.Y + baseline - 1, token.State == TokenValidity.Invalid);
                        DrawWave(g, pen, 0, last.X + lastWidth, last.Y + baseline - 1, token.State == TokenValidity.Invalid);
                    }
                }
            }
        }

        private static void DrawWave(Graphics g, Pen pen, int left, int right, int y, bool wavy)
        {
            if (!wavy || right - left < 4)
            {
                g.DrawLine(pen, left, y, right, y);
                return;
            }
            List<Point> points = new List<Point>();
            for (int x = left, i = 0; x <= right; x += 2, i++)
            {
                points.Add(new Point(x, y + (i % 2 == 0 ? 0 : -2)));
            }
            g.DrawLines(pen, points.ToArray());
        }

        /// <summary>
        /// How a token was judged.
        /// </summary>
        public enum TokenValidity
        {
            Valid,
            Warning,
            Invalid
        }

        /// <summary>
        /// A token of the text and how it was judged.
        /// </summary>
        public class TokenState
        {
            public TokenState(TokenParserMatch match, TokenValidity state)
            {
                this.Match = match;
                this.State = state;
            }

            public TokenParserMatch Match { get; private set; }

            public TokenValidity State { get; private set; }
        }

        /// <summary>
        /// A token found and how it is judged; the handler may judge it otherwise.
        /// </summary>
        public class ValidateTokenEventArgs : EventArgs
        {
            public ValidateTokenEventArgs(TokenParserMatch match, TokenValidity state)
            {
                this.Match = match;
                this.State = state;
            }

            public TokenParserMatch Match { get; private set; }

            public string TokenName
            {
                get { return Match.TokenName; }
            }

            public TokenValidity State { get; set; }
        }
    }

    /// <summary>
    /// A token text box that asks its owner for the tokens it knows, corrects the case of token
    /// names when the user leaves it, and edits the token at the caret in the token editor.
    /// </summary>
    public class TokenTextBox : TokenTextBoxBase
    {
        private readonly ToolStripMenuItem editTokenItem = new ToolStripMenuItem();
        private readonly ToolStripSeparator editTokenSeparator = new ToolStripSeparator();
        private bool supportsTokenEditor = true;
        private string showTokenEditorText;
        private TokenResolver tokenResolver;

        public TokenTextBox()
        {
            editTokenItem.Click += delegate { ShowTokenEditorDialog(); };
            if (ContextMenuStrip != null)
            {
                ContextMenuStrip.Items.Add(editTokenSeparator);
                ContextMenuStrip.Items.Add(editTokenItem);
                ContextMenuStrip.Opening += HandleMenuOpening;
            }
        }

        /// <summary>
        /// Occurs when the known tokens are needed: the handler gives them.
        /// </summary>
        public event EventHandler<ResolveTokensEventArgs> ResolveTokens;

        /// <summary>
        /// Occurs before the token editor shows; it can be cancelled.
        /// </summary>
        public event CancelEventHandler BeforeShowTokenEditor;

        /// <summary>
        /// Occurs as the token editor shows, so that the owner says whether the token is
        /// multivalued.
        /// </summary>
        public event EventHandler<OnShowTokenEditorEventArgs> ShowTokenEditor;

        public event EventHandler AfterShowTokenEditor;

        /// <summary>
        /// Occurs when the case of token names was corrected to that of the known tokens.
        /// </summary>
        public event EventHandler<TokenCorrectedEventArgs> TokenCorrected;

        /// <summary>
        /// Occurs when the token editor changed a token.
        /// </summary>
        public event EventHandler<TokenUpdatedEventArgs> TokenUpdated;

        [DefaultValue(true)]
        public bool SupportsTokenEditor
        {
            get { return supportsTokenEditor; }
            set { supportsTokenEditor = value; }
        }

        /// <summary>
        /// Gets or sets whether the token's definition can be gone to.
        /// </summary>
        [DefaultValue(false)]
        public bool SupportsGoToDefinition { get; set; }

        /// <summary>
        /// Gets or sets the text of the menu command that edits the token at the caret.
        /// </summary>
        [Localizable(true)]
        public string ShowTokenEditorText
        {
            get { return showTokenEditorText; }
            set
            {
                showTokenEditorText = value;
                editTokenItem.Text = string.IsNullOrEmpty(value) ? UIStrings.Token_Edit : value;
            }
        }

        /// <summary>
        /// Gets the resolver used to try tokens with sample values.
        /// </summary>
        [Browsable(false)]
        public TokenResolver TokenResolver
        {
            get { return tokenResolver ?? (tokenResolver = new TokenResolver()); }
        }

        /// <summary>
        /// Edits the token at the caret in the token editor.
        /// </summary>
        public void ShowTokenEditorDialog()
        {
            TokenState token = GetTokenAt(SelectionStart);
            if (token == null || !supportsTokenEditor || DisableFeatures || ReadOnly)
            {
                return;
            }
            CancelEventArgs before = new CancelEventArgs();
            if (BeforeShowTokenEditor != null)
            {
                BeforeShowTokenEditor(this, before);
            }
            if (before.Cancel)
            {
                return;
            }
            OnShowTokenEditorEventArgs show = new OnShowTokenEditorEventArgs(token.Match.TokenName);
            if (ShowTokenEditor != null)
            {
                ShowTokenEditor(this, show);
            }
            string oldText = Text.Substring(token.Match.StartIndex, token.Match.EndIndex - token.Match.StartIndex + 1);
            using (Form form = new Form())
            using (TokenEditorControl editor = new TokenEditorControl())
            {
                form.Text = string.IsNullOrEmpty(CaptionText) ? UIStrings.Token_EditorTitle : CaptionText;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.StartPosition = FormStartPosition.CenterParent;
                editor.TokenStartedAsMultivalued = show.IsMultivalued;
                editor.TokenIsMultivalued = show.IsMultivalued;
                editor.TokenValue = oldText;
                editor.Location = new Point(8, 8);
                Button ok = new Button { Text = UIStrings.Button_OK, DialogResult = DialogResult.OK, Size = new Size(75, 23) };
                Button cancel = new Button { Text = UIStrings.Button_Cancel, DialogResult = DialogResult.Cancel, Size = new Size(75, 23) };
                form.ClientSize = new Size(editor.Width + 16, editor.Height + 47);
                ok.Location = new Point(form.ClientSize.Width - 166, editor.Bottom + 8);
                cancel.Location = new Point(form.ClientSize.Width - 83, editor.Bottom + 8);
                form.Controls.AddRange(new Control[] { editor, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialogRtl(this) == DialogResult.OK && editor.TokenValue != oldText)
                {
                    Select(token.Match.StartIndex, oldText.Length);
                    SelectedText = editor.TokenValue;
                    if (TokenUpdated != null)
                    {
                        TokenUpdated(this, new TokenUpdatedEventArgs(oldText, editor.TokenValue));
                    }
                }
            }
            if (AfterShowTokenEditor != null)
            {
                AfterShowTokenEditor(this, EventArgs.Empty);
            }
        }

        protected override ICollection<string> GetKnownTokens()
        {
            if (ResolveTokens == null)
            {
                return null;
            }
            ResolveTokensEventArgs args = new ResolveTokensEventArgs();
            ResolveTokens(this, args);
            if (args.Tokens == null)
            {
                return null;
            }
            HashSet<string> names = new HashSet<string>(StringComparer.Ordinal);
            AddNames(args.Tokens, names);
            return names;
        }

        protected override void OnLostFocus(EventArgs e)
        {
            CorrectTokens();
            base.OnLostFocus(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && tokenResolver != null)
            {
                tokenResolver.Dispose();
                tokenResolver = null;
            }
            base.Dispose(disposing);
        }

        private static void AddNames(IEnumerable<ControlWithTokens.TokenListMenuItem> items, HashSet<string> names)
        {
            foreach (ControlWithTokens.TokenListMenuItem item in items)
            {
                if (item.Value is string)
                {
                    names.Add((string)item.Value);
                }
                if (item.SubMenu != null)
                {
                    AddNames(item.SubMenu, names);
                }
            }
        }

        private void CorrectTokens()
        {
            ICollection<string> known = KnownTokens;
            if (known == null || ReadOnly || DisableFeatures)
            {
                return;
            }
            string text = Text;
            List<TokenState> found = new List<TokenState>(Tokens);
            for (int i = found.Count - 1; i >= 0; i--)
            {
                TokenParserMatch match = found[i].Match;
                if (match.TokenName == null || known.Contains(match.TokenName))
                {
                    continue;
                }
                foreach (string name in known)
                {
                    if (string.Equals(name, match.TokenName, StringComparison.OrdinalIgnoreCase))
                    {
                        int at = text.IndexOf(match.TokenName, match.StartIndex, StringComparison.Ordinal);
                        if (at >= 0 && at <= match.EndIndex)
                        {
                            text = text.Substring(0, at) + name + text.Substring(at + name.Length);
                        }
                        break;
                    }
                }
            }
            if (text != Text)
            {
                string old = Text;
                Text = text;
                if (TokenCorrected != null)
                {
                    TokenCorrected(this, new TokenCorrectedEventArgs(old, text));
                }
            }
        }

        private void HandleMenuOpening(object sender, CancelEventArgs e)
        {
            bool show = supportsTokenEditor && !DisableFeatures && !ReadOnly && GetTokenAt(SelectionStart) != null;
            editTokenItem.Text = string.IsNullOrEmpty(showTokenEditorText) ? UIStrings.Token_Edit : showTokenEditorText;
            editTokenItem.Visible = editTokenSeparator.Visible = show;
        }

        /// <summary>
        /// The tokens the text box knows, given by the handler.
        /// </summary>
        public class ResolveTokensEventArgs : EventArgs
        {
            public IList<ControlWithTokens.TokenListMenuItem> Tokens { get; set; }
        }

        /// <summary>
        /// The token about to be edited; the handler says whether it is multivalued.
        /// </summary>
        public class OnShowTokenEditorEventArgs : EventArgs
        {
            public OnShowTokenEditorEventArgs(string tokenName)
            {
                this.TokenName = tokenName;
            }

            public string TokenName { get; private set; }

            public bool IsMultivalued { get; set; }
        }

        /// <summary>
        /// The text before and after token names were corrected.
        /// </summary>
        public class TokenCorrectedEventArgs : EventArgs
        {
            public TokenCorrectedEventArgs(string oldText, string newText)
            {
                this.OldText = oldText;
                this.NewText = newText;
            }

            public string OldText { get; private set; }

            public string NewText { get; private set; }
        }

        /// <summary>
        /// The token before and after the token editor changed it.
        /// </summary>
        public class TokenUpdatedEventArgs : EventArgs
        {
            public TokenUpdatedEventArgs(string oldToken, string newToken)
            {
                this.OldToken = oldToken;
                this.NewToken = newToken;
            }

            public string OldToken { get; private set; }

            public string NewToken { get; private set; }
        }
    }
}
