using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// A text box for a value with tokens ("%(Name)"). The tokens are coloured (known ones blue,
    /// unknown ones red) and, in <see cref="LinkMode"/>, underlined: putting the caret on a token
    /// or selecting across tokens makes them the <see cref="SelectedTokens"/>, which a token
    /// editor can then change through <see cref="UpdateTokenValue"/>.
    /// </summary>
    public class TokenRichTextBox : RichTextBox
    {
        /// <summary>
        /// A token of the text.
        /// </summary>
        public class TokenItem
        {
            internal TokenItem(Obnevio.TokenParserMatch match, Token token, string unknownActivity)
            {
                this.Match = match;
                this.Token = token;
                this.StartIndex = match.StartIndex;
                this.Length = match.EndIndex - match.StartIndex + 1;
                this.FullText = match.DelimitedFullTokenName;
                this.Activity = token != null ? token.ActivityName : unknownActivity;
                this.DelimitedName = Obnevio.TokenParser.CreateToken(token != null ? token.Name : match.TokenName);
            }

            public Obnevio.TokenParserMatch Match { get; private set; }

            /// <summary>
            /// Gets the token the text names, or null when no available token has its name.
            /// </summary>
            public Token Token { get; private set; }

            public int StartIndex { get; private set; }

            public int Length { get; private set; }

            /// <summary>
            /// Gets the token as written (delimiters, index and format included).
            /// </summary>
            public string FullText { get; private set; }

            /// <summary>
            /// Gets the activity of the token (the unrecognized-token text for an unknown one).
            /// </summary>
            public string Activity { get; private set; }

            /// <summary>
            /// Gets the token's own name, delimited.
            /// </summary>
            public string DelimitedName { get; private set; }
        }

        private static readonly Color KnownTokenColor = Color.Blue;
        private static readonly Color UnknownTokenColor = Color.Red;

        private readonly List<Token> availableTokens = new List<Token>();
        private List<TokenItem> tokens = new List<TokenItem>();
        private TokenItem[] selectedTokens = new TokenItem[0];
        private bool linkMode = true;
        private bool updating;

        public TokenRichTextBox()
        {
            this.DetectUrls = false;
            this.HideSelection = false;
            this.Multiline = true;
            this.AcceptsTab = false;
        }

        /// <summary>
        /// Occurs when the caret or the selection moved onto other tokens.
        /// </summary>
        public event EventHandler SelectedTokensChanged;

        /// <summary>
        /// Occurs for a token no available token matches; a handler can supply the token.
        /// </summary>
        public event EventHandler<RequestEventArgs<Token, Obnevio.TokenParserMatch>> UnknownToken;

        /// <summary>
        /// Gets the tokens the text can name.
        /// </summary>
        [Browsable(false)]
        public List<Token> AvailableTokens
        {
            get { return availableTokens; }
        }

        /// <summary>
        /// Gets or sets whether tokens act as links (underlined and selected as a whole).
        /// </summary>
        [DefaultValue(true)]
        public bool LinkMode
        {
            get { return linkMode; }
            set
            {
                linkMode = value;
                this.Highlight();
                this.UpdateSelectedTokens();
            }
        }

        /// <summary>
        /// Gets the tokens under the caret or the selection, in text order.
        /// </summary>
        [Browsable(false)]
        public TokenItem[] SelectedTokens
        {
            get { return selectedTokens; }
        }

        /// <summary>
        /// Gets or sets the value (the text with its tokens).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TokenValue
        {
            get { return this.Text; }
            set
            {
                this.Text = value ?? string.Empty;
                this.Highlight();
                this.UpdateSelectedTokens();
            }
        }

        /// <summary>
        /// Gives the tokens the text can name.
        /// </summary>
        public void Initialize(IEnumerable<Token> tokens)
        {
            this.availableTokens.Clear();
            if (tokens != null)
            {
                this.availableTokens.AddRange(tokens);
            }
            this.Highlight();
            this.UpdateSelectedTokens();
        }

        /// <summary>
        /// Puts the token at the caret (in place of the selection) and selects it.
        /// </summary>
        public void InsertToken(Token token)
        {
            if (token == null || this.ReadOnly)
            {
                return;
            }
            string text = Obnevio.TokenParser.CreateToken(token.FullName);
            int start = this.SelectionStart;
            this.SelectedText = text;
            this.Highlight();
            this.Select(start, text.Length);
            this.UpdateSelectedTokens();
        }

        /// <summary>
        /// Replaces the text of a token (as the token editor changed it) and keeps it selected.
        /// </summary>
        public void UpdateTokenValue(TokenItem token, string replacementText)
        {
            if (token == null || this.ReadOnly)
            {
                return;
            }
            replacementText = replacementText ?? string.Empty;
            this.updating = true;
            try
            {
                this.Select(token.StartIndex, token.Length);
                this.SelectedText = replacementText;
            }
            finally
            {
                this.updating = false;
            }
            this.Highlight();
            this.Select(token.StartIndex, replacementText.Length);
            this.UpdateSelectedTokens();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!this.updating)
            {
                this.Highlight();
                this.UpdateSelectedTokens();
            }
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (!this.updating)
            {
                this.UpdateSelectedTokens();
            }
        }

        /// <summary>
        /// In link mode a click inside a token selects the whole token.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);
            if (this.linkMode && this.SelectionLength == 0 && mevent.Button == MouseButtons.Left)
            {
                TokenItem token = this.tokens.FirstOrDefault(t => this.SelectionStart > t.StartIndex && this.SelectionStart < t.StartIndex + t.Length);
                if (token != null)
                {
                    this.Select(token.StartIndex, token.Length);
                }
            }
        }

        private Token FindToken(Obnevio.TokenParserMatch match)
        {
            Token token = this.availableTokens.FirstOrDefault(t => string.Equals(t.FullName, match.TokenName, StringComparison.OrdinalIgnoreCase));
            if (token == null && UnknownToken != null)
            {
                RequestEventArgs<Token, Obnevio.TokenParserMatch> args = new RequestEventArgs<Token, Obnevio.TokenParserMatch>(null, match);
                UnknownToken(this, args);
                token = args.Value;
                if (token != null)
                {
                    this.availableTokens.Add(token);
                }
            }
            return token;
        }

        /// <summary>
        /// Finds the tokens of the text again and colours them; the caret and the selection stay.
        /// </summary>
        private void Highlight()
        {
            if (this.updating)
            {
                return;
            }
            this.updating = true;
            int start = this.SelectionStart;
            int length = this.SelectionLength;
            try
            {
                List<TokenItem> found = new List<TokenItem>();
                foreach (Obnevio.TokenParserMatch match in Obnevio.TokenParser.RetrieveTokens(this.Text, true))
                {
                    found.Add(new TokenItem(match, this.FindToken(match), Resources.TokenDialog_UnrecognizedToken));
                }
                this.tokens = found;

                this.SelectAll();
                this.SelectionColor = this.ForeColor;
                this.SelectionFont = this.Font;
                foreach (TokenItem token in this.tokens)
                {
                    this.Select(token.StartIndex, token.Length);
                    this.SelectionColor = token.Token != null ? KnownTokenColor : UnknownTokenColor;
                    if (this.linkMode)
                    {
                        this.SelectionFont = new Font(this.Font, this.Font.Style | FontStyle.Underline);
                    }
                }
            }
            finally
            {
                this.Select(start, length);
                this.updating = false;
            }
        }

        private void UpdateSelectedTokens()
        {
            int start = this.SelectionStart;
            int end = start + this.SelectionLength;
            TokenItem[] selected;
            if (!this.linkMode)
            {
                selected = new TokenItem[0];
            }
            else if (this.SelectionLength == 0)
            {
                selected = this.tokens.Where(t => start > t.StartIndex && start < t.StartIndex + t.Length).ToArray();
            }
            else
            {
                selected = this.tokens.Where(t => t.StartIndex < end && t.StartIndex + t.Length > start).ToArray();
            }
            bool changed = selected.Length != this.selectedTokens.Length ||
                selected.Where((t, i) => t.StartIndex != this.selectedTokens[i].StartIndex || t.FullText != this.selectedTokens[i].FullText).Any();
            this.selectedTokens = selected;
            if (changed && SelectedTokensChanged != null)
            {
                SelectedTokensChanged(this, EventArgs.Empty);
            }
        }
    }
}
