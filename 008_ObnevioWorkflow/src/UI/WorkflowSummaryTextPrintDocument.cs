using System.Windows.Forms;
using Obnevio.UI.Printing;
using Obnevio.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// A specialization of PrintDocument used for printing text for the Workflow Summary.
    /// </summary>
    public class WorkflowSummaryTextPrintDocument : TextPrintDocument
    {
        #region Initialization

        /// <summary>
        /// Initializes a new instance of <see cref="WorkflowSummaryTextPrintDocument"/>.
        /// </summary>
        /// <param name="subject">Data provider.</param>
        /// <param name="text">Initial text.</param>
        /// <param name="options">The text print options.</param>
        /// <param name="rightToLeft">Whether the text is in right to left layout.</param>
        public WorkflowSummaryTextPrintDocument(
            ISupportPrinting subject, string text, TextPrintOptions options, bool rightToLeft)
            : this(subject, text, options, -1, rightToLeft)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="WorkflowSummaryTextPrintDocument"/>.
        /// </summary>
        /// <param name="subject">Data provider.</param>
        /// <param name="text">Initial text.</param>
        /// <param name="options">The text print options.</param>
        /// <param name="printRangeCurrentPage">A zero-based index of the page to set for the "Current Page" print range.</param>
        /// <param name="rightToLeft">Whether the text is in right to left layout.</param>
        public WorkflowSummaryTextPrintDocument(
            ISupportPrinting subject, string text, TextPrintOptions options, int printRangeCurrentPage, bool rightToLeft)
            : base(subject, text, options, printRangeCurrentPage, rightToLeft)
        {
        }

        #endregion
    }
}
