/*
 * Edits a TokenMetaTypes value in a dialog-style control. The value is read from and written
 * straight to the embedded token tags control, not kept in a field. Read-only mode passes through
 * to that control, relabels OK as Close and hides Cancel.
 */
using System;
using System.Windows.Forms;

using Obnevio.UI;
using Obnevio.UI.ControlHost;
using Obnevio.Workflow.Activities;

namespace Obnevio.Workflow.UI.Parameters
{
    public partial class TagsControl : GenericControlBase, IControlHostControl<TagsControl, TokenMetaTypes>
    {
        public TagsControl()
            : base()
        {
            InitializeComponent();

            // Enter triggers OK and Escape triggers Cancel. This needs the buttons created by
            // InitializeComponent, so it must come after that call.
            this.AcceptButton = this.uxOK;
            this.CancelButton = this.uxCancel;

            this.uxTokenTags.AdjustColumnWidths(false);
            this.uxTokenTags.TagsControl.ShowItemToolTips = false;
        }

        public TokenMetaTypes Value
        {
            get
            {
                return this.uxTokenTags.MetaTypes;
            }

            set
            {
                this.uxTokenTags.MetaTypes = value;
            }
        }

        public string Instructions
        {
            get
            {
                return this.uxInstructions.Text;
            }

            set
            {
                // The width follows the label minus 3 with a floor of 365: a 500-pixel label gives
                // 497, and a 300-pixel label gives 365.
                this.uxInstructions.Text = value;

                // Prevent a specific problem with the width after changing the instructions.
                this.Width = Math.Max(this.uxInstructions.Width - 3, 365);
            }
        }

        public Control DefaultFocusTarget
        {
            get
            {
                return this.uxTokenTags;
            }
        }

        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();

            this.uxTokenTags.ReadOnly = this.ReadOnly;

            this.uxOK.Text = this.ReadOnly ? Obnevio.Workflow.Resources.Button_Close : Obnevio.Workflow.Resources.Button_OK;
            this.uxCancel.Visible = !this.ReadOnly;
        }

        public override void Initialize()
        {
            base.Initialize();

            // Focus goes to the tags control after base initialization, the same control
            // DefaultFocusTarget reports.
            this.uxTokenTags.Focus();
        }
    }
}
