using System;
using System.Windows.Forms;
using Obnevio.UI.EditPanel;

namespace CustomActivityExample
{
    /// <summary>
    /// The edit control of the result token: a box with the token's name. A new name keeps the
    /// token (its id), so the designer renames it where it is used.
    /// </summary>
    public class TokenNameEditControl : EditPanelControlBase
    {
        private readonly TextBox uxName = new TextBox();

        public TokenNameEditControl()
        {
            this.uxName.Dock = DockStyle.Top;
            this.uxName.Leave += delegate { this.Save(); };
            this.Controls.Add(this.uxName);
            this.Height = this.uxName.Height;
        }

        /// <summary>
        /// The box where the name is typed.
        /// </summary>
        public TextBox NameBox
        {
            get { return this.uxName; }
        }

        public override object Value
        {
            get { return base.Value; }
            set
            {
                base.Value = value;
                this.Load();
            }
        }

        public override void Load()
        {
            ResultTokenDefinition token = this.Value as ResultTokenDefinition;
            this.uxName.Text = token != null ? token.Name : string.Empty;
        }

        public override void Save()
        {
            ResultTokenDefinition token = this.Value as ResultTokenDefinition;
            if (token != null && token.Name != this.uxName.Text)
            {
                this.Value = token.Rename(this.uxName.Text);
            }
        }

        public override int GetHeight(int proposedWidth)
        {
            return this.uxName.Height;
        }
    }
}
