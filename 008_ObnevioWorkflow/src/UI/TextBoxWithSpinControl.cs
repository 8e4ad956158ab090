using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// A token text box with up and down buttons: the buttons (and the mouse wheel) step a
    /// number in the box by <see cref="Increment"/> between <see cref="Minimum"/> and
    /// <see cref="Maximum"/>; a value that is not a number (a token, for instance) is left alone.
    /// </summary>
    public class TextBoxWithSpinControl : RtlUserControl
    {
        private const int SpinWidth = 18;

        private readonly TokenTextBox uxTextBox = new TokenTextBox();
        private readonly LfNumericUpDown uxSpin = new LfNumericUpDown();
        private string displayFormat;
        private bool replaceBlank = true;
        private bool supportMouseWheel = true;
        private bool spinning;

        public TextBoxWithSpinControl()
        {
            this.SuspendLayout();
            this.uxTextBox.Name = "uxTextBox";
            this.uxTextBox.Dock = DockStyle.Fill;
            this.uxTextBox.BorderStyle = BorderStyle.None;
            this.uxTextBox.MouseWheel += this.HandleMouseWheel;
            this.uxTextBox.KeyDown += this.HandleTextBoxKeyDown;
            // A box left blank is filled with the formatted minimum when it loses the focus,
            // unless ReplaceBlank is off or the box is read-only.
            this.uxTextBox.Leave += delegate { this.ApplyReplaceBlank(); };
            // Raises this control's TextChanged for every edit in the inner box, because Text
            // reads and writes that box.
            this.uxTextBox.TextChanged += delegate { this.OnTextChanged(EventArgs.Empty); };
            this.uxSpin.Name = "uxSpin";
            this.uxSpin.Dock = DockStyle.Right;
            this.uxSpin.Width = SpinWidth;
            this.uxSpin.TabStop = false;
            // The spin control's own range is left wide so it never clamps or blocks a click. Its
            // value only carries the direction of a click, and Step applies this control's Minimum
            // and Maximum.
            this.uxSpin.Minimum = decimal.MinValue;
            this.uxSpin.Maximum = decimal.MaxValue;
            this.uxSpin.ValueChanged += this.HandleSpinValueChanged;
            this.Controls.Add(this.uxTextBox);
            this.Controls.Add(this.uxSpin);
            this.BackColor = SystemColors.Window;
            this.Padding = new Padding(2);
            this.Size = new Size(120, 20);
            this.Name = "TextBoxWithSpinControl";
            this.ResumeLayout(false);
            // These are set after layout and apply to Step; the spin control keeps its own wide
            // range.
            this.Minimum = 0;
            this.Maximum = 100;
            this.Increment = 1;
        }

        /// <summary>
        /// Occurs when an up or down button (or the wheel, or an arrow key) stepped the value.
        /// </summary>
        public event EventHandler UpDownButtonClicked;

        [Browsable(false)]
        public TokenTextBox TextBox
        {
            get { return this.uxTextBox; }
        }

        [Browsable(false)]
        public LfNumericUpDown SpinControl
        {
            get { return this.uxSpin; }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return this.uxTextBox.Text; }
            set { this.uxTextBox.Text = value; }
        }

        /// <summary>
        /// Gets or sets whether an empty box becomes the minimum when it loses the focus.
        /// </summary>
        [DefaultValue(true)]
        public bool ReplaceBlank
        {
            get { return replaceBlank; }
            set { replaceBlank = value; }
        }

        [DefaultValue(true)]
        public bool SupportMouseWheel
        {
            get { return supportMouseWheel; }
            set { supportMouseWheel = value; }
        }

        /// <summary>
        /// Gets or sets the format of a stepped number (null: as many decimals as the increment
        /// or <see cref="DecimalPlaces"/> need).
        /// </summary>
        [DefaultValue(null)]
        public string DisplayFormat
        {
            get { return displayFormat; }
            set { displayFormat = value; }
        }

        public decimal Increment { get; set; }

        public decimal Maximum { get; set; }

        public decimal Minimum { get; set; }

        [DefaultValue(0)]
        public int DecimalPlaces { get; set; }

        [DefaultValue(false)]
        public bool CacheTokens
        {
            get { return this.uxTextBox.CacheTokens; }
            set { this.uxTextBox.CacheTokens = value; }
        }

        [DefaultValue(true)]
        public bool SupportsTokenEditor
        {
            get { return this.uxTextBox.SupportsTokenEditor; }
            set { this.uxTextBox.SupportsTokenEditor = value; }
        }

        [DefaultValue(false)]
        public bool SupportsGoToDefinition
        {
            get { return this.uxTextBox.SupportsGoToDefinition; }
            set { this.uxTextBox.SupportsGoToDefinition = value; }
        }

        [DefaultValue(null)]
        public string ShowTokenEditorText
        {
            get { return this.uxTextBox.ShowTokenEditorText; }
            set { this.uxTextBox.ShowTokenEditorText = value; }
        }

        [DefaultValue(false)]
        public bool DisableFeatures
        {
            get { return this.uxTextBox.DisableFeatures; }
            set { this.uxTextBox.DisableFeatures = value; }
        }

        public Color ValidTokenColor
        {
            get { return this.uxTextBox.ValidTokenColor; }
            set { this.uxTextBox.ValidTokenColor = value; }
        }

        public Color WarningTokenColor
        {
            get { return this.uxTextBox.WarningTokenColor; }
            set { this.uxTextBox.WarningTokenColor = value; }
        }

        public Color InvalidTokenColor
        {
            get { return this.uxTextBox.InvalidTokenColor; }
            set { this.uxTextBox.InvalidTokenColor = value; }
        }

        /// <summary>
        /// Steps the number in the box (by <see cref="Increment"/> times the steps, negative
        /// downwards), kept between the minimum and the maximum. Returns whether it changed.
        /// </summary>
        public bool Step(int steps)
        {
            // A read-only or disabled box is never stepped. It returns false, so the arrow keys
            // keep their usual meaning there.
            if (this.uxTextBox.ReadOnly || !this.Enabled)
            {
                return false;
            }
            string text = this.uxTextBox.Text.Trim();
            decimal value;
            // An empty box takes the minimum as it is, without adding the increment, whichever
            // direction was asked for.
            if (text.Length == 0)
            {
                value = this.Minimum;
            }
            else if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out value))
            {
                // Text that is not a number, such as a token, is left untouched.
                return false;
            }
            else
            {
                value += this.Increment * steps;
            }
            // Clamps the result, for example 99.5 stepped up by 1 with a maximum of 100 gives 100.
            // If Minimum exceeds Maximum, the result is always Minimum.
            value = Math.Max(this.Minimum, Math.Min(this.Maximum, value));
            string newText = this.Format(value);
            // A step at a bound gives the same text again. It then reports no change and raises no
            // event.
            if (newText == this.uxTextBox.Text)
            {
                return false;
            }
            this.uxTextBox.Text = newText;
            // Puts the caret after the new text.
            this.uxTextBox.SelectionStart = newText.Length;
            if (UpDownButtonClicked != null)
            {
                UpDownButtonClicked(this, EventArgs.Empty);
            }
            return true;
        }

        /// <summary>
        /// The focus is passed on to the inner box, where typing and arrow keys are handled.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.uxTextBox.Focus();
        }

        private string Format(decimal value)
        {
            if (!string.IsNullOrEmpty(this.displayFormat))
            {
                return value.ToString(this.displayFormat, CultureInfo.CurrentCulture);
            }
            int decimals = this.DecimalPlaces;
            if (decimals == 0)
            {
                // This takes the scale byte of the increment: 0.25 has scale 2, so a value of 3
                // shows as "3.00". Note that 1.0 has scale 1, not 0. A DecimalPlaces other than
                // zero wins over this.
                decimals = BitConverter.GetBytes(decimal.GetBits(this.Increment)[3])[2];
            }
            return value.ToString("F" + decimals.ToString(CultureInfo.InvariantCulture), CultureInfo.CurrentCulture);
        }

        private void ApplyReplaceBlank()
        {
            if (this.replaceBlank && this.uxTextBox.Text.Trim().Length == 0 && !this.uxTextBox.ReadOnly)
            {
                this.uxTextBox.Text = this.Format(this.Minimum);
            }
        }

        /// <summary>
        /// The spin control only catches the button clicks: its value goes back to zero and the
        /// difference steps the box.
        /// </summary>
        private void HandleSpinValueChanged(object sender, EventArgs e)
        {
            // Resetting the spin value to zero raises ValueChanged again. This flag swallows that
            // nested call, so one click makes one step.
            if (this.spinning)
            {
                return;
            }
            this.spinning = true;
            try
            {
                // Only the direction counts, so the spin control's own increment has no effect on
                // the size of a step.
                int steps = Math.Sign(this.uxSpin.Value);
                this.uxSpin.Value = 0;
                if (steps != 0)
                {
                    this.Step(steps);
                }
            }
            finally
            {
                this.spinning = false;
            }
        }

        private void HandleMouseWheel(object sender, MouseEventArgs e)
        {
            // Only the sign of Delta is used, so each wheel event is one step whatever the notch
            // size.
            if (this.supportMouseWheel && e.Delta != 0)
            {
                this.Step(Math.Sign(e.Delta));
            }
        }

        private void HandleTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up && !e.Alt && !e.Control)
            {
                // The key is marked handled only when the value actually changed.
                e.Handled = this.Step(1);
            }
            else if (e.KeyCode == Keys.Down && !e.Alt && !e.Control)
            {
                e.Handled = this.Step(-1);
            }
        }
    }
}
