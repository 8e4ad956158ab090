using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.Workflow
{
    /// <summary>
    /// Shows an error's message, with its full details (inner errors and stack) behind a Details
    /// button.
    /// </summary>
    public class ShortErrorDialog : Form
    {
        private TextBox uxDetails;

        /// <summary>
        /// A null error gives an empty message and empty details. An empty caption falls back to
        /// the application name.
        /// </summary>
        private ShortErrorDialog(Exception error, string caption)
        {
            this.Text = string.IsNullOrEmpty(caption) ? SR.ApplicationName : caption;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            // At 130 pixels high the dialog shows only the icon, the message and the buttons. The
            // details box starts at y 130, so it stays outside the client area until Details grows
            // the dialog.
            this.ClientSize = new Size(440, 130);

            PictureBox uxIcon = new PictureBox { Image = SystemIcons.Error.ToBitmap(), Location = new Point(12, 12), Size = new Size(32, 32) };
            Label uxMessage = new Label { Text = error != null ? error.Message : string.Empty, Location = new Point(56, 12), Size = new Size(370, 70), AutoEllipsis = true };
            this.uxDetails = new TextBox { Text = error != null ? error.ToString() : string.Empty, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Location = new Point(12, 130), Size = new Size(416, 150), Visible = false };
            Button uxShowDetails = new Button { Text = "Details", Location = new Point(272, 96), Size = new Size(75, 23) };
            Button uxOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(353, 96), Size = new Size(75, 23) };
            uxShowDetails.Click += delegate
            {
                this.uxDetails.Visible = !this.uxDetails.Visible;
                // 292 is 130 plus the box's 150 plus a 12 pixel bottom margin.
                this.ClientSize = new Size(440, this.uxDetails.Visible ? 292 : 130);
            };

            this.Controls.AddRange(new Control[] { uxIcon, uxMessage, this.uxDetails, uxShowDetails, uxOK });
            this.AcceptButton = uxOK;
            // OK is both the accept and the cancel button, so Enter and Esc both close with
            // DialogResult.OK.
            this.CancelButton = uxOK;
        }

        public static DialogResult ShowDialog(Exception error)
        {
            return ShowDialog(error, null, null);
        }

        public static DialogResult ShowDialog(Exception error, IWin32Window owner)
        {
            return ShowDialog(error, null, owner);
        }

        public static DialogResult ShowDialog(Exception error, string caption, IWin32Window owner)
        {
            // A form shown with ShowDialog is not disposed when it closes, so the using block
            // disposes it.
            using (ShortErrorDialog dialog = new ShortErrorDialog(error, caption))
            {
                return owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();
            }
        }
    }
}
