namespace Obnevio.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// An entry of a <see cref="SuggestBox"/>: the text shown and the text put in when chosen.
    /// </summary>
    public class SuggestBoxItem
    {
        public SuggestBoxItem(string text)
        {
            this.Text = text;
            this.InsertionText = text;
        }

        public string Text { get; private set; }

        public string InsertionText { get; set; }

        /// <summary>
        /// Gets or sets the key of the entry's image in <see cref="SuggestBox.ImageList"/>.
        /// </summary>
        public string ImageKey { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// A list of suggestions shown under the caret of a text box while a token is being typed
    /// (after its "%("): it narrows to the entries that start with what was typed; Enter or Tab
    /// puts the chosen one in place of the partial token, Escape closes it. One serves each form.
    /// </summary>
    public class SuggestBox : ListBox
    {
        private readonly List<SuggestBoxItem> items = new List<SuggestBoxItem>();
        private readonly ImageList imageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
        private TextBoxBase target;
        private int tokenStart = -1;

        public SuggestBox()
        {
            Visible = false;
            DrawMode = DrawMode.OwnerDrawFixed;
            ItemHeight = Math.Max(18, Font.Height + 2);
            IntegralHeight = true;
            TabStop = false;
            Size = new Size(260, ItemHeight * 8 + 4);
        }

        /// <summary>
        /// Occurs when the suggestions are needed; the handler fills <see cref="Items"/>.
        /// </summary>
        public event CancelEventHandler PopulateList;

        /// <summary>
        /// Gets all the suggestions (those shown are the ones that match the typing).
        /// </summary>
        public new List<SuggestBoxItem> Items
        {
            get { return items; }
        }

        /// <summary>
        /// Gets the images of the suggestions.
        /// </summary>
        public ImageList ImageList
        {
            get { return imageList; }
        }

        /// <summary>
        /// The suggest box of the control's form, made when first asked for; null when the
        /// control is on no form.
        /// </summary>
        public static SuggestBox FindSuggestBox(Control control)
        {
            Form form = control != null ? control.FindForm() : null;
            if (form == null)
            {
                return null;
            }
            foreach (Control child in form.Controls)
            {
                if (child is SuggestBox)
                {
                    return (SuggestBox)child;
                }
            }
            SuggestBox box = new SuggestBox();
            form.Controls.Add(box);
            return box;
        }

        /// <summary>
        /// Lets the shown suggest box take the navigation keys of the text box; true when it took
        /// the key.
        /// </summary>
        public static bool ProcessDialogKey(TextBoxBase textBox, SuggestBox box, Keys keyData)
        {
            if (box == null || !box.Visible || box.target != textBox)
            {
                return false;
            }
            switch (keyData)
            {
                case Keys.Up:
                    box.MoveSelection(-1);
                    return true;
                case Keys.Down:
                    box.MoveSelection(1);
                    return true;
                case Keys.Enter:
                case Keys.Tab:
                    box.Commit();
                    return true;
                case Keys.Escape:
                    box.Close();
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Follows a key pressed in the text box: once the key is in, the box shows the
        /// suggestions for the token being typed, or closes when there is none.
        /// </summary>
        public static void ProcessKeyEvent(TextBoxBase textBox, SuggestBox box, KeyEventArgs e)
        {
            if (box == null || textBox == null || !textBox.IsHandleCreated || e.KeyCode == Keys.Escape)
            {
                return;
            }
            if (box.Visible && box.target == textBox && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab))
            {
                e.Handled = e.SuppressKeyPress = ProcessDialogKey(textBox, box, e.KeyCode);
                return;
            }
            textBox.BeginInvoke(new MethodInvoker(() => box.Update(textBox)));
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0 || e.Index >= base.Items.Count)
            {
                return;
            }
            SuggestBoxItem item = (SuggestBoxItem)base.Items[e.Index];
            Rectangle text = e.Bounds;
            if (item.ImageKey != null && imageList.Images.ContainsKey(item.ImageKey))
            {
                e.Graphics.DrawImage(imageList.Images[item.ImageKey], e.Bounds.Left + 1, e.Bounds.Top + (e.Bounds.Height - 16) / 2, 16, 16);
            }
            text.X += 19;
            text.Width -= 19;
            TextRenderer.DrawText(e.Graphics, item.Text, e.Font, text, e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            Commit();
        }

        private void Update(TextBoxBase textBox)
        {
            int caret = textBox.SelectionStart;
            string text = textBox.Text;
            int start = caret >= 2 ? text.LastIndexOf(TokenParser.TokenDelimiterStart, caret - 1, StringComparison.Ordinal) : -1;
            if (start < 0 || text.IndexOf(TokenParser.TokenDelimiterEnd, start, caret - start, StringComparison.Ordinal) >= 0 || !textBox.Focused)
            {
                Close();
                return;
            }
            if (items.Count == 0 && PopulateList != null)
            {
                PopulateList(this, new CancelEventArgs());
            }
            string typed = text.Substring(start + TokenParser.TokenDelimiterStart.Length, caret - start - TokenParser.TokenDelimiterStart.Length);
            BeginUpdate();
            base.Items.Clear();
            foreach (SuggestBoxItem item in items)
            {
                if (item.Text.StartsWith(typed, StringComparison.CurrentCultureIgnoreCase))
                {
                    base.Items.Add(item);
                }
            }
            EndUpdate();
            if (base.Items.Count == 0)
            {
                Close();
                return;
            }
            target = textBox;
            tokenStart = start;
            SelectedIndex = 0;
            Point caretPoint = textBox.GetPositionFromCharIndex(Math.Max(0, caret - 1));
            Point location = Parent.PointToClient(textBox.PointToScreen(new Point(caretPoint.X, caretPoint.Y + textBox.Font.Height + 2)));
            location.X = Math.Max(0, Math.Min(location.X, Parent.ClientSize.Width - Width));
            if (location.Y + Height > Parent.ClientSize.Height)
            {
                location.Y = Math.Max(0, location.Y - Height - textBox.Font.Height - 4);
            }
            Location = location;
            Visible = true;
            BringToFront();
        }

        private void MoveSelection(int step)
        {
            int index = SelectedIndex + step;
            if (index >= 0 && index < base.Items.Count)
            {
                SelectedIndex = index;
            }
        }

        private void Commit()
        {
            SuggestBoxItem item = SelectedItem as SuggestBoxItem;
            TextBoxBase textBox = target;
            if (item != null && textBox != null && tokenStart >= 0)
            {
                int caret = textBox.SelectionStart;
                int end = caret;
                string text = textBox.Text;
                // A closing parenthesis right after the caret belongs to the token being replaced.
                if (end < text.Length && text.Substring(end).StartsWith(TokenParser.TokenDelimiterEnd, StringComparison.Ordinal))
                {
                    end += TokenParser.TokenDelimiterEnd.Length;
                }
                textBox.Select(tokenStart, end - tokenStart);
                textBox.SelectedText = item.InsertionText;
                textBox.Focus();
            }
            Close();
        }

        private void Close()
        {
            Visible = false;
            target = null;
            tokenStart = -1;
        }
    }
}
