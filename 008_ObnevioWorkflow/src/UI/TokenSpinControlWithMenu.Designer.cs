using Obnevio.ComponentModel;
using Obnevio.UI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Token input control with menu support.
    /// </summary>
    public class TokenSpinControlWithMenu : ControlWithTokensMenu, ISupportEditMenu
    {
        private static readonly decimal DefaultMinimum = decimal.Zero;

        private static readonly decimal DefaultMaximum = new decimal(int.MaxValue);

        private static readonly decimal DefaultIncrement = 1M;

        private bool fireValueChangedOnUpDownButtonClick;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private TextBoxWithSpinControl uxTextbox;

        /// <summary>
        /// Previous value.
        /// </summary>
        private string prevValue = string.Empty;

        /// <summary>
        /// Occurs after <see cref="Value"/> is changed successfully.
        /// </summary>
        public event EventHandler<ChangedEventArgs<string>> ValueChanged;

        #region Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="TokenSpinControlWithMenu"/> class.
        /// </summary>
        public TokenSpinControlWithMenu()
        {
            InitializeComponent();

            this.Minimum = TokenSpinControlWithMenu.DefaultMinimum;
            this.Maximum = TokenSpinControlWithMenu.DefaultMaximum;
            this.Increment = TokenSpinControlWithMenu.DefaultIncrement;

            this.uxTextbox.TextBox.CacheTokens = true;
            this.uxTextbox.TextBox.ResolveTokens += this.HandleResolveTokens;
            this.uxTextbox.TextBox.LostFocus += this.Textbox_LostFocus;
            this.uxTextbox.TextBox.TokenCorrected += this.TextBox_TokenCorrected;
            this.uxTextbox.TextBox.TokenUpdated += this.TextBox_TokenUpdated;
            this.uxTextbox.UpDownButtonClicked += this.Textbox_UpDownButtonClicked;
        }

        #endregion

        #region Properties

        [Browsable(false)]
        public TokenTextBox TextBox
        {
            get { return this.uxTextbox.TextBox; }
        }

        [Browsable(false)]
        public TextBoxWithSpinControl TextBoxWithSpinControl
        {
            get { return this.uxTextbox; }
        }

        [Browsable(false)]
        public LfNumericUpDown SpinControl
        {
            get { return this.uxTextbox.SpinControl; }
        }

        [Localizable(true)]
        [Category("TokenTextBox")]
        [DefaultValue("")]
        public string Value
        {
            get
            {
                return this.uxTextbox.Text;
            }
            set
            {
                this.uxTextbox.Text = value;
                this.prevValue = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a value of 0 should be used if the value is null or an empty string.
        /// </summary>
        [DefaultValue(false)]
        [Category("TextBoxWithSpinControl")]
        public bool ReplaceBlankWithMinimum
        {
            get { return this.uxTextbox.ReplaceBlank; }
            set { this.uxTextbox.ReplaceBlank = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Mouse Wheel is supported.
        /// </summary>
        [Category("TextBoxWithSpinControl")]
        [DefaultValue(true)]
        public bool SupportMouseWheel
        {
            get { return this.uxTextbox.SupportMouseWheel; }
            set { this.uxTextbox.SupportMouseWheel = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the display format string to use when formatting the value displayed in the TextBox.
        /// When when value is null, the <see cref="Increment"/> is used to determine the display value.
        /// </summary>
        [Category("TextBoxWithSpinControl")]
        [DefaultValue("")]
        public string DisplayFormat
        {
            get { return this.uxTextbox.DisplayFormat; }
            set { this.uxTextbox.DisplayFormat = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the amount to increment when spinning up or down.
        /// </summary>
        [Category("SpinControl")]
        public decimal Increment
        {
            get { return this.uxTextbox.Increment; }
            set { this.uxTextbox.Increment = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the maximum value of the <see cref="SpinControl"/>.
        /// </summary>
        [Category("SpinControl")]
        public decimal Maximum
        {
            get { return this.uxTextbox.Maximum; }
            set { this.uxTextbox.Maximum = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the minimum value of the <see cref="SpinControl"/>
        /// </summary>
        [Category("SpinControl")]
        public decimal Minimum
        {
            get { return this.uxTextbox.Minimum; }
            set { this.uxTextbox.Minimum = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the number of decimal places to display.
        /// </summary>
        [Category("SpinControl")]
        [DefaultValue(0)]
        public int DecimalPlaces
        {
            get { return this.uxTextbox.DecimalPlaces; }
            set { this.uxTextbox.DecimalPlaces = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether token values should be cached.
        /// </summary>
        [DefaultValue(true)]
        [Category("TokenTextBox")]
        [DisplayName("CacheTokens")]
        public bool CacheTokensForTextBox
        {
            get { return this.uxTextbox.CacheTokens; }
            set { this.uxTextbox.CacheTokens = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether all token values should be cached.
        /// </summary>
        [Category("ControlWithTokens")]
        [DefaultValue(false)]
        public override bool CacheTokens
        {
            get { return base.CacheTokens; }
            set { base.CacheTokens = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control supports the token editor.
        /// </summary>
        [DefaultValue(false)]
        [Category("TokenTextBox")]
        public bool SupportsTokenEditor
        {
            get { return this.uxTextbox.SupportsTokenEditor; }
            set { this.uxTextbox.SupportsTokenEditor = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the text is a token that can resolve to 'Go to Definition'.
        /// </summary>
        [DefaultValue(false)]
        [Category("TokenTextBox")]
        public bool SupportsGoToDefinition
        {
            get { return this.uxTextbox.SupportsGoToDefinition; }
            set { this.uxTextbox.SupportsGoToDefinition = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the text used on the context menu to invoke the token editor.
        /// </summary>
        [Localizable(true)]
        [SRDefaultValue("ShowTokenEditor")]
        [Category("TokenTextBox")]
        public string ShowTokenEditorText
        {
            get { return this.uxTextbox.ShowTokenEditorText; }
            set { this.uxTextbox.ShowTokenEditorText = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the extended features of this control should be disabled.
        /// </summary>
        [DefaultValue(false)]
        [Category("TokenTextBox")]
        public virtual bool DisableFeatures
        {
            get { return this.uxTextbox.DisableFeatures; }
            set { this.uxTextbox.DisableFeatures = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the color of a valid token.
        /// </summary>
        [Category("TokenTextBox")]
        [DefaultValue(typeof(Color), "Green")]
        public Color ValidTokenColor
        {
            get { return this.uxTextbox.ValidTokenColor; }
            set { this.uxTextbox.ValidTokenColor = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the color of a token that is not currently resolvable.
        /// </summary>
        [DefaultValue(typeof(Color), "Orange")]
        [Category("TokenTextBox")]
        public Color WarningTokenColor
        {
            get { return this.uxTextbox.WarningTokenColor; }
            set { this.uxTextbox.WarningTokenColor = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the color of an invalid token.
        /// </summary>
        [Category("TokenTextBox")]
        [DefaultValue(typeof(Color), "225, 0, 40")]
        public Color InvalidTokenColor
        {
            get { return this.uxTextbox.InvalidTokenColor; }
            set { this.uxTextbox.InvalidTokenColor = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to fire <see cref="ValueChanged"/> on click of the up and down spin buttons.
        /// </summary>
        [DefaultValue(false)]
        [Category("TokenSpinControlWithMenu")]
        public bool FireValueChangedOnUpDownButtonClick
        {
            get
            {
                return this.fireValueChangedOnUpDownButtonClick;
            }

            set
            {
                this.fireValueChangedOnUpDownButtonClick = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Control InputControl
        {
            get { return base.InputControl; }
            set { base.InputControl = value; }
        }

        /// <summary>
        /// Gets the token resolver.
        /// </summary>
        protected override TokenResolver TokenResolver
        {
            get { return this.TextBox.TokenResolver; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Override <see cref="ControlWithTokensMenu.OnTokensChanged"/> to update the <see cref="TextBox"/>.
        /// </summary>
        protected override void OnTokensChanged()
        {
            this.uxTextbox.TextBox.ResetTokenCache();
        }

        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();

            this.uxTextbox.TextBox.DisableFeatures = this.ReadOnly;
            this.uxTextbox.TextBox.SupportsTokenEditor = !this.UseAsTokenSelector && !this.ReadOnly;
        }

        /// <summary>
        /// When <see cref="ControlWithTokensMenu.UseAsTokenSelector"/> is changed, set the <see cref="TokenTextBoxBase.SupportsTokenEditor"/> property accordingly.
        /// </summary>
        protected override void OnUseAsTokenSelectorChanged()
        {
            base.OnUseAsTokenSelectorChanged();

            this.uxTextbox.TextBox.SupportsTokenEditor = !this.UseAsTokenSelector && !this.ReadOnly;
        }

        protected override void OnTokenSelected(ControlWithTokens.TokenListMenuItem token)
        {
            base.OnTokenSelected(token);

            if (this.prevValue != this.Value)
            {
                this.OnValueChanged(prevValue, this.Value);
                this.prevValue = this.Value;
            }
        }

        /// <summary>
        /// Handler for when the value is changed.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        protected virtual void OnValueChanged(string oldValue, string newValue)
        {
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, new ChangedEventArgs<string>(oldValue, newValue));
            }
        }

        /// <summary>
        /// Handler for resolving tokens.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        private void HandleResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            e.Tokens = this.AllTokens;
        }

        /// <summary>
        /// Handler for when the textbox loses focus.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        private void Textbox_LostFocus(object sender, EventArgs e)
        {
            if (!this.uxTextbox.ContainsFocus && this.prevValue != this.Value)
            {
                this.OnValueChanged(this.prevValue, this.Value);
                this.prevValue = this.Value;
            }
        }

        /// <summary>
        /// Handler for when a token is updated.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        private void TextBox_TokenUpdated(object sender, TokenTextBox.TokenUpdatedEventArgs e)
        {
            if (this.prevValue != this.Value)
            {
                this.OnValueChanged(this.prevValue, this.Value);
                this.prevValue = this.Value;
            }
        }

        /// <summary>
        /// Handler for when a token is corrected.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        private void TextBox_TokenCorrected(object sender, TokenTextBox.TokenCorrectedEventArgs e)
        {
            if (this.prevValue != this.Value)
            {
                this.OnValueChanged(this.prevValue, this.Value);
                this.prevValue = this.Value;
            }
        }

        /// <summary>
        /// Handler for when the up and down buttons are clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        private void Textbox_UpDownButtonClicked(object sender, EventArgs e)
        {
            if (this.fireValueChangedOnUpDownButtonClick && this.prevValue != this.Value)
            {
                this.OnValueChanged(this.prevValue, this.Value);
                this.prevValue = this.Value;
            }
        }

        private void ResetIncrement()
        {
            this.Increment = TokenSpinControlWithMenu.DefaultIncrement;
        }

        private void ResetMinimum()
        {
            this.Minimum = TokenSpinControlWithMenu.DefaultMinimum;
        }

        private void ResetMaximum()
        {
            this.Maximum = TokenSpinControlWithMenu.DefaultMaximum;
        }

        private bool ShouldSerializeIncrement()
        {
            return !this.Increment.Equals(TokenSpinControlWithMenu.DefaultIncrement);
        }

        private bool ShouldSerializeMinimum()
        {
            return !this.Minimum.Equals(TokenSpinControlWithMenu.DefaultMinimum);
        }

        private bool ShouldSerializeMaximum()
        {
            return !this.Maximum.Equals(TokenSpinControlWithMenu.DefaultMaximum);
        }

        bool ISupportEditMenu.CanUndo()
        {
            return this.CanUndo();
        }

        bool ISupportEditMenu.CanRedo()
        {
            return this.CanRedo();
        }

        bool ISupportEditMenu.CanCut()
        {
            return this.CanCut();
        }

        bool ISupportEditMenu.CanCopy()
        {
            return this.CanCopy();
        }

        bool ISupportEditMenu.CanPaste()
        {
            return this.CanPaste();
        }

        bool ISupportEditMenu.CanDelete()
        {
            return this.CanDelete();
        }

        bool ISupportEditMenu.CanSelectAll()
        {
            return this.CanSelectAll();
        }

        void ISupportEditMenu.Undo()
        {
            this.Undo();
        }

        void ISupportEditMenu.Redo()
        {
            this.Redo();
        }

        void ISupportEditMenu.Cut()
        {
            this.Cut();
        }

        void ISupportEditMenu.Copy()
        {
            this.Copy();
        }

        void ISupportEditMenu.Paste()
        {
            this.Paste();
        }

        void ISupportEditMenu.Delete()
        {
            this.Delete();
        }

        void ISupportEditMenu.SelectAll()
        {
            this.SelectAll();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.uxTextbox = new TextBoxWithSpinControl();
            this.SuspendLayout();
            //
            // uxTextbox
            //
            this.uxTextbox.AllowDrop = true;
            this.uxTextbox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.uxTextbox.BackColor = SystemColors.Window;
            this.uxTextbox.DisplayFormat = null;
            this.uxTextbox.Location = new Point(0, 0);
            this.uxTextbox.Margin = new Padding(0);
            this.uxTextbox.MinimumSize = new Size(30, 20);
            this.uxTextbox.Name = "uxTextbox";
            this.uxTextbox.ReplaceBlank = false;
            this.uxTextbox.RightToLeftLayout = false;
            this.uxTextbox.ShowTokenEditorText = null;
            this.uxTextbox.Size = new Size(214, 20);
            this.uxTextbox.SupportsGoToDefinition = false;
            this.uxTextbox.SupportsTokenEditor = true;
            this.uxTextbox.TabIndex = 0;
            this.uxTextbox.Text = "0";
            this.uxTextbox.WarningTokenColor = Color.FromArgb(255, 100, 0);
            //
            // TokenSpinControlWithMenu
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxTextbox);
            this.InputControl = this.uxTextbox;
            this.Name = "TokenSpinControlWithMenu";
            this.ReplaceNonTokenValues = true;
            this.Size = new Size(240, 20);
            this.Controls.SetChildIndex(this.uxTextbox, 0);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
