using System;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Edits the description text of an activity (the <see cref="ActivityDescription"/> of its
    /// Description property) in a multiline text box. The text is saved when the box loses the
    /// focus; whether the description and the summary are shown is kept as it was.
    /// </summary>
    public class DescriptionEditControl : ActivityEditPanelControl
    {
        private const int VisibleLines = 4;

        private readonly LfTextBox uxDescription;

        public DescriptionEditControl()
        {
            this.uxDescription = new LfTextBox();
            this.uxDescription.Multiline = true;
            this.uxDescription.AcceptsReturn = true;
            this.uxDescription.ScrollBars = ScrollBars.Vertical;
            this.uxDescription.WordWrap = true;
            this.uxDescription.Dock = DockStyle.Fill;
            this.uxDescription.Name = "uxDescription";
            this.uxDescription.Validated += this.HandleDescriptionValidated;
            this.SuspendLayout();
            this.Controls.Add(this.uxDescription);
            this.Name = "DescriptionEditControl";
            this.Height = (this.uxDescription.Font.Height * VisibleLines) + 8;
            this.ResumeLayout(false);
        }

        protected ActivityDescription Data
        {
            get { return Value as ActivityDescription; }
        }

        public override int GetHeight(int proposedWidth)
        {
            return (this.uxDescription.Font.Height * VisibleLines) + 8;
        }

        public override void EditValue()
        {
            this.uxDescription.Focus();
            this.uxDescription.SelectAll();
        }

        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();
            this.uxDescription.ReadOnly = ReadOnly;
        }

        protected override void OnLoadValue()
        {
            ActivityDescription data = Data;
            this.uxDescription.Text = data != null ? (data.Description ?? string.Empty) : string.Empty;
        }

        /// <summary>
        /// A copy with the new text becomes the value, so the activity notices the change (and
        /// the undo records it); an unchanged text saves nothing.
        /// </summary>
        protected override void OnSaveValue()
        {
            ActivityDescription data = Data;
            if (data == null || ReadOnly)
            {
                return;
            }
            string text = this.uxDescription.Text;
            if (string.Equals(text, data.Description ?? string.Empty, StringComparison.Ordinal))
            {
                return;
            }
            ActivityDescription changed = data.Clone(data.ActivityProxy);
            changed.Description = text;
            Value = changed;
        }

        private void HandleDescriptionValidated(object sender, EventArgs e)
        {
            Save();
        }
    }
}
