using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Printing;
using Obnevio.UI.Printing;
using Obnevio.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// A specialization of PrintDocument used for printing the summary of activities in a workflow.
    /// </summary>
    public class WorkflowSummaryTablePrintDocument : DataGridViewPrintDocument
    {
        #region Initialization

        /// <summary>
        /// Initializes a new instance of <see cref="WorkflowSummaryTablePrintDocument"/> configured
        /// to be a full multi-page job. This overload indicates that the current values of the
        /// objects passed to it will be used at print time.
        /// </summary>
        /// <param name="subject">Data provider.</param>
        /// <param name="dataGridView">Current <see cref="DataGridView"/> to use for a live view of the data.</param>
        /// <param name="rightToLeft">Whether the data grid view has right to left layout.</param>
        public WorkflowSummaryTablePrintDocument(
            ISupportPrinting subject, DataGridView dataGridView, bool rightToLeft)
            : this(subject, dataGridView, -1, rightToLeft)
        {
        }

        // This "originalActivityNames" stores the original values for the activity names in the DataGridViewCellCollection
        // so that after the custom document is disposed,  all the values restore to the original values
        private Dictionary<DataGridViewRow, string> originalActivityNames = new Dictionary<DataGridViewRow, string>();
        /// <summary>
        /// Initializes a new instance of <see cref="WorkflowSummaryTablePrintDocument"/>.
        /// 
        /// This overload sets the destination of the "Current Page" print range option.
        /// </summary>
        /// <param name="subject">Data provider.</param>
        /// <param name="dataGridView">Current <see cref="DataGridView"/> to use for a live view of the data.</param>
        /// <param name="printRangeCurrentPage">A zero-based index of the page to set for the "Current Page" print range.</param>
        /// <param name="rightToLeft">Whether the data grid view has right to left layout.</param>
        public WorkflowSummaryTablePrintDocument(
            ISupportPrinting subject, DataGridView dataGridView, int printRangeCurrentPage, bool rightToLeft) 
            : base (subject, dataGridView, printRangeCurrentPage, rightToLeft)
        {
            //The maximum column of pages is capped at 1. 
            base.MaxColumnsOfPages = 1;

            //Add single-line frames around the column headers
            dataGridView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;

            //Wrap the text in the activity names.           
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                //Row cell value of position 1 is the activity name
                string activityName = (string)row.Cells[1].Value;

                //Only need to wrap the string if its length is larger than a certain amount of characters.
                if (activityName.Length > 25)
                {
                    //Store the original value in the "originalActivityNames" dictionary;
                    originalActivityNames.Add(row, activityName);

                    //Insert new lines (the SplitString method breaks a given string using the environment's new line value) 
                    //where the sum of the characters previous to the "new line" string is to be broken. In this case, the name is broken
                    //in sets of 25 characters, being these sets S such that:
                    //S[0] = [char0, char1, ...., char24], S[1] = [char 25, char26, ..., char49], S[2] = [.........]
                    row.Cells[1].Value = string.Join(Environment.NewLine, activityName.Split(25));
                }
            }
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="PrintDocument"/> and optionally releases
        /// the managed resources.
        /// 
        /// OVerriden here but the original behavior is called 
        /// </summary>
        /// <param name="disposing">
        /// True to release both managed and unmanaged resources; false to
        /// release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            //Reset the DataGridView borders
            base.DataGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;

            //Reset the stored values in the dictionary
            foreach (KeyValuePair<DataGridViewRow, string> originalValue in originalActivityNames)
            {
                // Puts back the unwrapped activity names. For example, a 60-character name was
                // printed as lines of 25, 25 and 10 characters. Only names longer than 25
                // characters were stored, so these are the only rows touched here.
                originalValue.Key.Cells[1].Value = originalValue.Value;
            }
            // Names and borders are restored before the base class releases its resources.
            base.Dispose(disposing);
        }
        #endregion

    }
}
