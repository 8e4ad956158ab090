/*
 * Edits a ResultSetSize value. Three radio buttons choose first row, all rows or a limited count,
 * and a token-aware spin box holds the count. OnLoadValue copies Data into the controls. Each
 * radio handler and the spin box's ValueChanged call Save, and OnSaveValue builds a fresh
 * ResultSetSize from the controls and assigns it to Value only when it differs. A context change
 * loads numeric tokens from the activity proxy into the spin box, and ReadOnly turns every input
 * on or off. The bool constructor swaps the captions to "result" wording.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Text;
using Obnevio.Workflow;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.Activities.Common;
using Obnevio.Workflow.ComponentModel;


namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Sometimes this control is used for Report formats where the term rows doesn't make sense.
    /// To combat this, result instead of rows can be used.
    /// To change to that behavior, just change the flag. The default is rows.
    /// </summary>
    public partial class ResultSetSizeEditControl : ActivityEditPanelControl
    {
        #region Public Methods
        /// <summary>
        /// Construct a result set size edit control
        /// </summary>
        public ResultSetSizeEditControl()
        {
            InitializeComponent();
            
            // Every change to the count, including token text, triggers Save.
            uxLimit.ValueChanged += new EventHandler<Obnevio.ChangedEventArgs<string>>(HandleLimitValueChanged);

            // Layout TokenSpinControlWithMenu into uxFlowPanel
            uxFlowPanel.ResumeLayout(true);
            this.Refresh();
        }

        /// <summary>
        /// For customizing the term result instead of rows
        /// </summary>
        /// <param name="changeRowsToResult">Whether to change the toggles text to report style.</param>
        public ResultSetSizeEditControl(bool changeRowsToResult)
            : this()
        {
            if (changeRowsToResult)
            {
                // Only these three captions change; the limited-rows radio button keeps its
                // designer text.
                this.uxAllRows.Text = Obnevio.Workflow.Resources.SearchResultReturn_AllResults;
                this.uxReturnFirstRow.Text = Obnevio.Workflow.Resources.SearchResultReturn_FirstResult;
                this.label1.Text = Obnevio.Workflow.Resources.SearchResultReturn_Results;
            }
        }
        #endregion

        #region Protected Properties
        protected ResultSetSize Data
        {
            get
            {
                // The cast is unchecked, so Value must hold a ResultSetSize whenever OnLoadValue
                // reads Data.
                return (ResultSetSize)Value;
            }
        }
        #endregion

        #region Public Methods
        public override void RefreshContext()
        {
            base.RefreshContext();
            if (this.Context != null && this.Context.Instance is IActivityProxyEx)
            {
                // Only Numeric tokens are offered, because the field holds a row count.
                this.uxLimit.SetProxyTokens((IActivityProxyEx)this.Context.Instance, TokenMetaTypes.Numeric);
            }
        }

        public override void RefreshValue()
        {
            base.RefreshValue();
            Load();
        }
        #endregion

        #region Protected Methods
        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            // Fetches the tokens again each time the context is replaced, so the spin box never
            // offers tokens from an earlier activity.
            RefreshContext();
        }

        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();
            this.uxAllRows.Enabled = !ReadOnly;
            this.uxReturnFirstRow.Enabled = !ReadOnly;
            this.uxSomeRows.Enabled = !ReadOnly;
            this.uxLimit.ReadOnly = ReadOnly;
        }

        protected override void OnLoadValue()
        {
            // Any Rows value not listed falls through to all rows.
            switch (Data.Rows)
            {
                case ResultSetSizeType.ReturnFirstRow:
                    uxReturnFirstRow.Checked = true;
                    break;
                case ResultSetSizeType.ReturnLimitedRows:
                    uxSomeRows.Checked = true;
                    break;
                case ResultSetSizeType.ReturnAllRows:
                default:
                    uxAllRows.Checked = true;
                    break;
            }

            uxLimit.Value = Data.CountWithTokens;
            // The count can be edited only in limited-rows mode; its range of 2 to 10000 is set in
            // the designer.
            uxLimit.Enabled = Data.Rows == ResultSetSizeType.ReturnLimitedRows;
        }

        protected override void OnSaveValue()
        {
            ResultSetSize local = new ResultSetSize();
            // If no radio button is checked, Rows keeps whatever default the new ResultSetSize
            // has.
            if (uxReturnFirstRow.Checked)
            {
                local.Rows = ResultSetSizeType.ReturnFirstRow;
            }
            else if (uxAllRows.Checked)
            {
                local.Rows = ResultSetSizeType.ReturnAllRows;
            }
            else if (uxSomeRows.Checked)
            {
                local.Rows = ResultSetSizeType.ReturnLimitedRows;
            }

            // The count is saved in every mode, so a limit entered earlier survives switching to
            // all rows and back.
            local.CountWithTokens = uxLimit.Value;

            // Skipping the assignment when the values are equal raises no value change for a save
            // that changes nothing, such as the one triggered when loading sets Checked.
            if (!local.Equals(Value))
            {
                Value = local;
            }
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// uxSomeRows sits inside uxFlowPanel while the other two radio buttons sit on the control
        /// itself, so WinForms does not group them, and each handler clears the other two by hand.
        /// Clearing them fires their handlers, which do nothing because their Checked is false, so
        /// only the newly checked button's handler calls Save.
        /// </summary>
        private void HandleReturnFirstRowChecked(object sender, EventArgs e)
        {
            if (uxReturnFirstRow.Checked)
            {
                uxSomeRows.Checked = false;
                uxAllRows.Checked = false;
                Save();
            }
        }
        private void HandleReturnSomeRowsChecked(object sender, EventArgs e)
        {
            if (uxSomeRows.Checked)
            {
                uxReturnFirstRow.Checked = false;
                uxAllRows.Checked = false;
                Save();
            }
        }
        private void HandleReturnAllRowsChecked(object sender, EventArgs e)
        {
            if (uxAllRows.Checked)
            {
                uxReturnFirstRow.Checked = false;
                uxSomeRows.Checked = false;
                Save();
            }
        }

        private void HandleLimitValueChanged(object sender, Obnevio.ChangedEventArgs<string> e)
        {
            Save();
        }
        #endregion
    }
}
