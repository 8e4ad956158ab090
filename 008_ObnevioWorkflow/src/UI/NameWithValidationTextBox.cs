/*
 * A drag-and-drop text box that checks its trimmed text with an optional INameValidation whenever
 * the text or the validator changes. When a name is rejected, it underlines the text in red
 * through an underlining component that paints after each WM_PAINT, and it shows the validator's
 * message in a lazily created tooltip below the box. The underline is painted only when the text's
 * direction matches the control's RightToLeft setting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;

namespace Obnevio.Workflow.UI
{
    public class NameWithValidationTextBox : Obnevio.UI.DragDropTextBox
    {
        /// <summary>
        /// Holds the red underline ranges; ValidateText rebuilds them, and WndProc paints them.
        /// </summary>
        Obnevio.UI.TextboxUnderliningComponent underliningComponent;
        Obnevio.ComponentModel.INameValidation validator;
        bool isValid = true;
        Obnevio.UI.ToolTip uxToolTip = null;
        /// <summary>
        /// Computed from the text and the control direction whenever either one changes; when
        /// false, the underline is not painted.
        /// </summary>
        bool hasCorrectRightToLeftness = true;

        public Obnevio.ComponentModel.INameValidation Validator
        {
            // Assigning a different validator revalidates the current text straight away;
            // assigning null makes the text valid.
            get { return validator; }
            set
            {
                if (validator != value)
                {
                    validator = value;
                    ValidateText();
                }
            }
        }

        public bool IsValid
        {
            get { return isValid; }
        }

        public Obnevio.UI.ToolTip ToolTip
        {
            get
            {
                if (uxToolTip == null)
                {
                    // Created on first use with the control's current direction and with every
                    // delay set to zero; its maximum width is the box width at the moment it is
                    // created.
                    uxToolTip = new Obnevio.UI.ToolTip(this.RightToLeft == RightToLeft.Yes);
                    uxToolTip.AutomaticDelay = 0;
                    uxToolTip.InitialDelay = 0;
                    uxToolTip.ReshowDelay = 0;
                    uxToolTip.MaxWidth = this.Width;
                }
                return uxToolTip;
            }
        }

        public NameWithValidationTextBox()
        {
            underliningComponent = new Obnevio.UI.TextboxUnderliningComponent(this);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (uxToolTip != null)
            {
                uxToolTip.Dispose();
                uxToolTip = null;
            }
        }


        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // The underline is shown only while the box is both enabled and editable.
            underliningComponent.Enabled = this.Enabled && !this.ReadOnly;
        }

        protected override void OnReadOnlyChanged(EventArgs e)
        {
            base.OnReadOnlyChanged(e);
            underliningComponent.Enabled = this.Enabled && !this.ReadOnly;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            hasCorrectRightToLeftness = this.Text.HasCorrectRightToLeftness(this.RightToLeft == RightToLeft.Yes);
            ValidateText();
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            hasCorrectRightToLeftness = this.Text.HasCorrectRightToLeftness(this.RightToLeft == RightToLeft.Yes);
            if (uxToolTip != null)
            {
                // The tooltip's direction is fixed when it is created, so it is dropped and the
                // ToolTip getter recreates it with the new direction.
                uxToolTip.Dispose();
                uxToolTip = null;
            }
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case UnsafeNativeMethods.WM_PAINT:
                    this.Invalidate();   // Force a WM_PAINT. This fixes the underlining from reappearing, but there might be other issues related to this...
                    base.WndProc(ref m);

                    // The underline is drawn after the base paint so that it sits on top of the
                    // text.
                    if (this.hasCorrectRightToLeftness && underliningComponent.InterceptPaintMessage)
                    {
                        underliningComponent.HandlePaintMessage();
                    }
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        void ValidateText()
        {
            // Earlier results are cleared first, so a now-valid name leaves no underline or
            // message behind.
            underliningComponent.UnderlineRanges.Clear();
            if (uxToolTip != null)
            {
                uxToolTip.Hide(this);
                uxToolTip.RemoveAll();
            }

            isValid = true;
            if (validator != null)
            {
                // Leading and trailing spaces are ignored by validation, but the underline still
                // covers the untrimmed text.
                string name = this.Text.Trim();

                string invalidNameMessage;
                if (!validator.ValidateName(name, out invalidNameMessage))
                {
                    isValid = false;

                    // An empty box can be invalid, yet it gets only the message because there is
                    // no text to underline.
                    if (!string.IsNullOrEmpty(Text))
                    {
                        Color color = Color.FromArgb(225, 0, 40);
                        underliningComponent.UnderlineRanges.Add(new Obnevio.ComponentModel.TextboxUnderliningRange(0,
                            Text.Length - 1, color));
                    }

                    ToolTip.SetToolTip(this, invalidNameMessage);
                    // The message appears just below the box, at y = Height, and stays for 5000
                    // milliseconds.
                    ToolTip.Show(invalidNameMessage, this, 0, Height, 5000);
                }
            }

            // Repaints so that the underline changes take effect immediately.
            this.Invalidate();
        }
    }
}
