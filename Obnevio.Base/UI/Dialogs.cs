namespace Obnevio.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;
    using Obnevio.Project;
    using Obnevio.Serialization;

    /// <summary>
    /// The base of the program's dialogs: they can be read-only, show their help topic on F1 or
    /// the help button, and keep their size (and what subclasses add) in the user's layouts.
    /// </summary>
    public class AbstractDialogForm : Form, ILfSerializable
    {
        private bool readOnly;
        private Button helpButton;

        public AbstractDialogForm()
        {
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// Gets or sets whether the dialog only shows its data.
        /// </summary>
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                if (readOnly != value)
                {
                    readOnly = value;
                    OnReadOnlyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the help topic of the dialog.
        /// </summary>
        [DefaultValue(null)]
        public string HelpTopic { get; set; }

        /// <summary>
        /// Gets or sets the dialog's own help button; clicking it shows <see cref="HelpTopic"/>.
        /// </summary>
        [DefaultValue(null)]
        public new Button HelpButton
        {
            get { return helpButton; }
            set
            {
                if (helpButton != null)
                {
                    helpButton.Click -= HandleHelpButtonClick;
                }
                helpButton = value;
                if (helpButton != null)
                {
                    helpButton.Click += HandleHelpButtonClick;
                }
            }
        }

        /// <summary>
        /// Gets the key the dialog's layout is kept under.
        /// </summary>
        protected virtual string LayoutKey
        {
            get { return "Dialog." + GetType().FullName; }
        }

        /// <summary>
        /// Gets whether the dialog keeps its layout in the user's layouts.
        /// </summary>
        protected virtual bool SaveLayout
        {
            get { return true; }
        }

        void ILfSerializable.ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            reader.MoveToContent();
            if (reader.IsStartElement("Size"))
            {
                int width = XmlConvert.ToInt32(reader.GetAttribute("width"));
                int height = XmlConvert.ToInt32(reader.GetAttribute("height"));
                if (FormBorderStyle == FormBorderStyle.Sizable || FormBorderStyle == FormBorderStyle.SizableToolWindow)
                {
                    Size = new Size(Math.Max(width, MinimumSize.Width), Math.Max(height, MinimumSize.Height));
                }
                reader.Skip();
                reader.MoveToContent();
            }
            if (reader.NodeType == XmlNodeType.Element)
            {
                ReadCustomXmlElements(reader);
            }
        }

        void ILfSerializable.WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            Size size = WindowState == FormWindowState.Normal ? Size : RestoreBounds.Size;
            writer.WriteStartElement("Size");
            writer.WriteAttributeString("width", XmlConvert.ToString(size.Width));
            writer.WriteAttributeString("height", XmlConvert.ToString(size.Height));
            writer.WriteEndElement();
            WriteCustomXmlElements(writer);
        }

        /// <summary>
        /// Shows the dialog's help topic.
        /// </summary>
        /// <param name="fromButton">Whether a help button or link asked for it (else a key).</param>
        public void ShowDialogHelp(bool fromButton)
        {
            if (!string.IsNullOrEmpty(HelpTopic))
            {
                LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, HelpTopic, true, fromButton ? HelpEventSource.Button : HelpEventSource.Keyboard);
            }
        }

        protected virtual void OnReadOnlyChanged()
        {
        }

        /// <summary>
        /// Reads the column widths <see cref="SaveListView"/> wrote, when the reader is on the
        /// element; false when it is not.
        /// </summary>
        protected bool ReadListView(XmlReader reader, ListView view, string elementName)
        {
            reader.MoveToContent();
            if (!reader.IsStartElement(elementName))
            {
                return false;
            }
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return true;
            }
            reader.ReadStartElement(elementName);
            int column = 0;
            while (reader.IsStartElement("Column"))
            {
                int width = XmlConvert.ToInt32(reader.GetAttribute("Width"));
                if (column < view.Columns.Count)
                {
                    view.Columns[column].Width = width;
                }
                column++;
                reader.Skip();
                reader.MoveToContent();
            }
            reader.ReadEndElement();
            return true;
        }

        /// <summary>
        /// Writes the column widths of the list view in an element of that name.
        /// </summary>
        protected void SaveListView(XmlWriter writer, ListView view, string elementName)
        {
            writer.WriteStartElement(elementName);
            foreach (ColumnHeader column in view.Columns)
            {
                writer.WriteStartElement("Column");
                writer.WriteAttributeString("Width", XmlConvert.ToString(column.Width));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads what <see cref="WriteCustomXmlElements"/> wrote; the reader is on its first
        /// element.
        /// </summary>
        protected virtual void ReadCustomXmlElements(XmlReader reader)
        {
        }

        /// <summary>
        /// Writes what the dialog keeps in the user's layouts besides its size.
        /// </summary>
        protected virtual void WriteCustomXmlElements(XmlWriter writer)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!DesignMode && SaveLayout)
            {
                try
                {
                    BaseProject.LayoutManager.LoadLayout(LayoutKey, this, LayoutCultureRequirement.None);
                }
                catch (Exception ex) when (ex is XmlException || ex is FormatException || ex is InvalidOperationException || ex is OverflowException)
                {
                    // A layout written by another version is left for the next save to replace.
                }
            }
            base.OnLoad(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (!DesignMode && SaveLayout)
            {
                try
                {
                    BaseProject.LayoutManager.SaveLayout(LayoutKey, this);
                }
                catch (Exception ex) when (ex is System.IO.IOException || ex is UnauthorizedAccessException || ex is XmlException)
                {
                    // The layout is only a convenience: the dialog closes all the same.
                }
            }
            base.OnFormClosed(e);
        }

        private void HandleHelpButtonClick(object sender, EventArgs e)
        {
            ShowDialogHelp(true);
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            if (!hevent.Handled && !string.IsNullOrEmpty(HelpTopic))
            {
                LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, HelpTopic, true, HelpEventSource.F1Key);
                hevent.Handled = true;
            }
        }

        protected override void OnHelpButtonClicked(CancelEventArgs e)
        {
            base.OnHelpButtonClicked(e);
            if (!e.Cancel && !string.IsNullOrEmpty(HelpTopic))
            {
                LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, HelpTopic, true, HelpEventSource.FormHelpButton);
                e.Cancel = true;
            }
        }
    }

    /// <summary>
    /// A message box with a "don't show this again" check box.
    /// </summary>
    public class MessagePromptDialog : Form
    {
        private readonly CheckBox dontShowAgain = new CheckBox();
        private readonly Button cancelButton;

        /// <param name="acceptButton">The button Enter presses.</param>
        /// <param name="cancelButton">The button Escape presses, when <see cref="AllowKeyboardCancel"/> is set.</param>
        public MessagePromptDialog(string message, MessageBoxButtons buttons, MessageBoxDefaultButton acceptButton, MessageBoxIcon icon, MessageBoxDefaultButton cancelButton)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoScaleMode = AutoScaleMode.Font;
            Text = BaseProject.ApplicationName;

            const int margin = 12;
            int left = margin;
            Icon shown = IconOf(icon);
            if (shown != null)
            {
                PictureBox picture = new PictureBox { Image = shown.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize, Location = new Point(margin, margin) };
                Controls.Add(picture);
                left = picture.Right + margin;
            }
            Label text = new Label { Text = message, AutoSize = true, MaximumSize = new Size(420, 0), Location = new Point(left, margin), UseMnemonic = false };
            Controls.Add(text);
            int top = Math.Max(text.PreferredHeight + margin, shown != null ? 32 + margin : 0) + margin;
            dontShowAgain.Text = UIStrings.MessagePrompt_DontShowAgain;
            dontShowAgain.AutoSize = true;
            dontShowAgain.Location = new Point(left, top);
            Controls.Add(dontShowAgain);
            top = dontShowAgain.Top + dontShowAgain.PreferredSize.Height + margin;

            DialogResult[] results = ResultsOf(buttons);
            int width = Math.Max(left + Math.Max(text.PreferredWidth, dontShowAgain.PreferredSize.Width) + margin, results.Length * 87 + margin);
            Button[] created = new Button[results.Length];
            for (int i = 0; i < results.Length; i++)
            {
                Button button = new Button { Text = TextOf(results[i]), DialogResult = results[i], Size = new Size(75, 23) };
                button.Location = new Point(width - (results.Length - i) * 87, top);
                Controls.Add(button);
                created[i] = button;
            }
            AcceptButton = created[Math.Min(ButtonIndex(acceptButton), created.Length - 1)];
            this.cancelButton = created[Math.Min(ButtonIndex(cancelButton), created.Length - 1)];
            ClientSize = new Size(width, top + 23 + margin);
        }

        /// <summary>
        /// Gets or sets whether the message is to be shown again: the check box is checked when
        /// it is not.
        /// </summary>
        public bool ShowAgain
        {
            get { return !dontShowAgain.Checked; }
            set { dontShowAgain.Checked = !value; }
        }

        /// <summary>
        /// Gets or sets whether Escape closes the dialog with the cancel button.
        /// </summary>
        public bool AllowKeyboardCancel
        {
            get { return CancelButton != null; }
            set { CancelButton = value ? cancelButton : null; }
        }

        private static int ButtonIndex(MessageBoxDefaultButton button)
        {
            return button == MessageBoxDefaultButton.Button3 ? 2 : button == MessageBoxDefaultButton.Button2 ? 1 : 0;
        }

        internal static Icon IconOf(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    return SystemIcons.Error;
                case MessageBoxIcon.Warning:
                    return SystemIcons.Warning;
                case MessageBoxIcon.Question:
                    return SystemIcons.Question;
                case MessageBoxIcon.Information:
                    return SystemIcons.Information;
                default:
                    return null;
            }
        }

        private static DialogResult[] ResultsOf(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore:
                    return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                case MessageBoxButtons.YesNoCancel:
                    return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.YesNo:
                    return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.RetryCancel:
                    return new[] { DialogResult.Retry, DialogResult.Cancel };
                default:
                    return new[] { DialogResult.OK };
            }
        }

        private static string TextOf(DialogResult result)
        {
            switch (result)
            {
                case DialogResult.Cancel:
                    return UIStrings.Button_Cancel;
                case DialogResult.Abort:
                    return UIStrings.Button_Abort;
                case DialogResult.Retry:
                    return UIStrings.Button_Retry;
                case DialogResult.Ignore:
                    return UIStrings.Button_Ignore;
                case DialogResult.Yes:
                    return UIStrings.Button_Yes;
                case DialogResult.No:
                    return UIStrings.Button_No;
                default:
                    return UIStrings.Button_OK;
            }
        }
    }

    /// <summary>
    /// A message too long for a message box, in a scrolling read-only text under its title.
    /// </summary>
    public class ScrollableMessageBox : Form
    {
        private readonly Label title = new Label();
        private readonly TextBox message = new TextBox();

        public ScrollableMessageBox()
        {
            Text = BaseProject.ApplicationName;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            ClientSize = new Size(460, 320);
            MinimumSize = new Size(240, 180);
            ScrollToCaret = true;

            title.AutoEllipsis = true;
            title.UseMnemonic = false;
            title.SetBounds(12, 12, 436, 18);
            title.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            message.Multiline = true;
            message.ReadOnly = true;
            message.ScrollBars = ScrollBars.Both;
            message.WordWrap = false;
            message.BackColor = SystemColors.Window;
            message.SetBounds(12, 34, 436, 240);
            message.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Button ok = new Button { Text = UIStrings.Button_OK, DialogResult = DialogResult.OK, Size = new Size(75, 23), Location = new Point(373, 285) };
            ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.Add(title);
            Controls.Add(message);
            Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = ok;
        }

        /// <summary>
        /// Gets or sets the line above the message; empty hides it.
        /// </summary>
        public string Title
        {
            get { return title.Text; }
            set
            {
                title.Text = value;
                title.Visible = !string.IsNullOrEmpty(value);
                message.Top = title.Visible ? 34 : 12;
                message.Height = ClientSize.Height - message.Top - 47;
            }
        }

        public string Message
        {
            get { return message.Text; }
            set { message.Text = value; }
        }

        /// <summary>
        /// Gets or sets whether the message shows its end (true) or its start.
        /// </summary>
        public bool ScrollToCaret { get; set; }

        /// <summary>
        /// Gets or sets the help topic shown by F1 and the help button.
        /// </summary>
        public string HelpTopic { get; set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            message.Select(ScrollToCaret ? message.TextLength : 0, 0);
            message.ScrollToCaret();
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            if (!hevent.Handled && !string.IsNullOrEmpty(HelpTopic))
            {
                LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, HelpTopic, true, HelpEventSource.F1Key);
                hevent.Handled = true;
            }
        }

        protected override void OnHelpButtonClicked(CancelEventArgs e)
        {
            base.OnHelpButtonClicked(e);
            if (!string.IsNullOrEmpty(HelpTopic))
            {
                LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, HelpTopic, true, HelpEventSource.HelpButton);
                e.Cancel = true;
            }
        }
    }
}
