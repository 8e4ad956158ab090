using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// The tool window of the designer's log: warnings, validation issues and informational
    /// messages, newest first, with the time they were added. Double-clicking an entry that came
    /// from an exception shows its details.
    /// </summary>
    public class ErrorLogView : BackendUserControl
    {
        public const string ItemKey = "ErrorLog";

        /// <summary>
        /// The entries kept; older ones are dropped.
        /// </summary>
        public const int MaximumEntries = 500;

        private readonly ListView uxEntries = new ListView();
        private readonly ContextMenuStrip uxMenu = new ContextMenuStrip();

        public ErrorLogView()
        {
            this.SuspendLayout();
            this.uxEntries.Name = "uxEntries";
            this.uxEntries.Dock = DockStyle.Fill;
            this.uxEntries.View = View.Details;
            this.uxEntries.FullRowSelect = true;
            this.uxEntries.HideSelection = false;
            this.uxEntries.BorderStyle = BorderStyle.None;
            this.uxEntries.Columns.Add(DesignerStrings.GetString("ErrorLog_Time"), 120);
            this.uxEntries.Columns.Add(DesignerStrings.GetString("ErrorLog_Level"), 80);
            this.uxEntries.Columns.Add(DesignerStrings.GetString("ErrorLog_Message"), 400);
            this.uxEntries.ItemActivate += this.HandleItemActivate;
            this.uxMenu.Items.Add(DesignerStrings.GetString("ErrorLog_Copy"), null, delegate { this.CopySelected(); });
            this.uxMenu.Items.Add(DesignerStrings.GetString("ErrorLog_Clear"), null, delegate { this.Clear(); });
            this.uxEntries.ContextMenuStrip = this.uxMenu;
            this.Controls.Add(this.uxEntries);
            this.Name = "ErrorLogView";
            this.Key = ItemKey;
            this.Title = DesignerStrings.GetString("ErrorLog_Title");
            this.Size = new Size(600, 150);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Gets the number of entries.
        /// </summary>
        public int Count
        {
            get { return this.uxEntries.Items.Count; }
        }

        public void AddMessage(ErrorLevel level, string message)
        {
            this.AddEntry(level, message, null);
        }

        /// <summary>
        /// Adds an error (a warning when asked) with the exception's message.
        /// </summary>
        public void AddException(Exception error, bool isWarning)
        {
            if (error != null)
            {
                this.AddEntry(isWarning ? ErrorLevel.Warning : ErrorLevel.Error, error.Message, error);
            }
        }

        public void Clear()
        {
            this.uxEntries.Items.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The menu is not in Controls, so the base Dispose would not dispose it; the list
                // view is disposed with Controls.
                this.uxMenu.Dispose();
            }
            base.Dispose(disposing);
        }

        private static string GetLevelText(ErrorLevel level)
        {
            // The resource key comes from the enum member name, as in "ErrorLog_Level_Warning", so
            // renaming a member needs a matching string.
            return DesignerStrings.GetString("ErrorLog_Level_" + level.ToString());
        }

        private void AddEntry(ErrorLevel level, string message, Exception error)
        {
            if (this.InvokeRequired)
            {
                // From another thread the entry is queued for the UI thread and this call returns
                // at once, so Count may not include it yet.
                this.BeginInvoke(new Action<ErrorLevel, string, Exception>(this.AddEntry), level, message, error);
                return;
            }
            // The time is taken when the UI thread runs this, so a queued entry gets a slightly
            // later time than its call.
            ListViewItem item = new ListViewItem(DateTime.Now.ToString("G", CultureInfo.CurrentCulture));
            item.SubItems.Add(GetLevelText(level));
            // Rows show one line; only Environment.NewLine sequences are joined, so a lone line
            // feed is left as is.
            item.SubItems.Add((message ?? string.Empty).Replace(Environment.NewLine, " "));
            // Only AddException sets an exception here; plain messages have a null Tag and do
            // nothing on activation.
            item.Tag = error;
            if (level == ErrorLevel.Error)
            {
                item.ForeColor = Color.DarkRed;
            }
            // Inserting at index 0 keeps the newest entry on top, so trimming from the end drops
            // the oldest ones.
            this.uxEntries.Items.Insert(0, item);
            while (this.uxEntries.Items.Count > MaximumEntries)
            {
                this.uxEntries.Items.RemoveAt(this.uxEntries.Items.Count - 1);
            }
        }

        private void CopySelected()
        {
            List<string> lines = new List<string>();
            foreach (ListViewItem item in this.uxEntries.SelectedItems)
            {
                lines.Add(string.Join("\t", item.SubItems[0].Text, item.SubItems[1].Text, item.SubItems[2].Text));
            }
            // Clipboard.SetText rejects an empty string, so nothing is copied when no row is
            // selected.
            if (lines.Count > 0)
            {
                Clipboard.SetText(string.Join(Environment.NewLine, lines));
            }
        }

        private void HandleItemActivate(object sender, EventArgs e)
        {
            // Activating several selected rows shows nothing.
            if (this.uxEntries.SelectedItems.Count == 1)
            {
                Exception error = this.uxEntries.SelectedItems[0].Tag as Exception;
                if (error != null)
                {
                    ShortErrorDialog.ShowDialog(error, this);
                }
            }
        }
    }
}
