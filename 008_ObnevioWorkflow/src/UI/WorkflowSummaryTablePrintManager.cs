using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Obnevio.Workflow.UI.Canvas;
using Obnevio.UI.Printing;
using Obnevio.ComponentModel;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// A specialization of <see cref="LfPrintManager"/> for <see cref="WorkflowSummaryPage"/> objects.
    /// </summary>
    public class WorkflowSummaryTablePrintManager : LfPrintManager
    {
        // These are static because the generic print manager does not support having instance fonts.
        private static Font titleFont;

        // The data grid view to print.
        private DataGridView dataGridView;

        #region Initialization

        /// <summary>
        /// Initializes a new instance of <see cref="WorkflowSummaryTablePrintManager"/>.
        /// </summary>
        /// <param name="dataGridView">The data grid view to print.</param>
        public WorkflowSummaryTablePrintManager(DataGridView dataGridView)
        {
            this.dataGridView = dataGridView;
        }

        #endregion

        #region TitleFont

        /// <summary>
        /// The font to use for page titles.
        /// </summary>
        private static Font TitleFont
        {
            get 
            {
                // Created once, shared by every instance of this class, and never disposed.
                if (titleFont == null)
                {
                    // Create the title font lazily.  We can't create the font from static contructors in WinForms.
                    titleFont = new Font(System.Drawing.SystemFonts.CaptionFont.FontFamily, 18, FontStyle.Bold);
                }

                return titleFont;
            }
        }
        #endregion
        #region GetDisplayName

        /// <summary>
        /// Gets the display name for the associated print job.
        /// </summary>
        /// <param name="objectToPrint">The object being printed.</param>
        /// <returns>The display name to use for the print job.</returns>
        protected override string GetDisplayName(ISupportPrinting objectToPrint)
        {
            WorkflowSummaryPage workflowUI = (WorkflowSummaryPage)objectToPrint;

            return workflowUI.RootActivity.DisplayName;
        }
        #endregion
        #region GetOwnerWindow

        /// <summary>
        /// Gets the window that will own any modal dialogs.
        /// </summary>
        /// <param name="objectToPrint">The object being printed.</param>
        /// <returns>The owning window.</returns>
        protected override IWin32Window GetOwnerWindow(ISupportPrinting objectToPrint)
        {
            // The cast throws unless the object being printed is a WorkflowSummaryPage.
            return (WorkflowSummaryPage)objectToPrint;
        }

        #endregion
        #region IsRightToLeft

        /// <summary>
        /// Indicates if the object being printed has right to left layout.
        /// </summary>
        /// <param name="objectToPrint">The object being printed.</param>
        /// <returns>Indicates if the object being printed has right to left layout.</returns>
        protected override bool IsRightToLeft(ISupportPrinting objectToPrint)
        {
            // Layout direction comes from the grid, not from objectToPrint.
            return this.dataGridView.RightToLeft == RightToLeft.Yes;
        }

        #endregion

        #region OnBeforeShowingPrintPreviewDialog

        /// <summary>
        /// Called just before showing the <paramref name="dialog"/>. This method can be extended
        /// to modify the dialog before it is presented.
        /// </summary>
        /// <param name="dialog">The dialog to modify.</param>
        /// <param name="objectToPrint">The workflow summary canvas that is being printed.</param>
        protected override void OnBeforeShowingPrintPreviewDialog(LfPrintPreviewDialog dialog, ISupportPrinting objectToPrint)
        {
            base.OnBeforeShowingPrintPreviewDialog(dialog, objectToPrint);

            Rectangle appBounds = DUIManagerBase.Instance.Form.Bounds;
            // The preview is inset 50 pixels on each side of the main form. For example, a
            // 1200x800 form gives a 1100x700 dialog.
            dialog.Bounds = new Rectangle(appBounds.X + 50,
                                            appBounds.Y + 50,
                                            appBounds.Width - 100,
                                            appBounds.Height - 100);
        }
        #endregion

        #region CreatePrintDocument

        /// <summary>
        /// Creates a new print document for the associated type of print job.
        /// </summary>
        /// <param name="objectToPrint">The object being printed.</param>
        /// <param name="currentPage">A zero-based index of the page currently visible in the previse dialog.</param>
        /// <param name="rightToLeft">If true the page will be adjusted for right to left layout.</param>
        /// <returns>A new print document for the associated type of print job.</returns>
        protected override LfPrintDocument CreatePrintDocument(ISupportPrinting objectToPrint, int currentPage, bool rightToLeft)
        {
            WorkflowSummaryTablePrintDocument document = 
                new WorkflowSummaryTablePrintDocument(objectToPrint, this.dataGridView, currentPage, rightToLeft)
                {
                    Title = string.Format(Resources.PrintSummaryTitleFormat, this.GetDisplayName(objectToPrint)),
                    TitleFont = WorkflowSummaryTablePrintManager.TitleFont
                };

            return document;
        }

        #endregion
        #region CreateDefaultPageSettings

        /// <summary>
        /// Creates a new instance of <see cref="PageSettings"/> using the default printer.
        /// </summary>
        /// <returns>A new instance of <see cref="PageSettings"/>, never null.</returns>
        public override PageSettings CreateDefaultPageSettings()
        {
            PrinterSettings printerSettings = new PrinterSettings();
            printerSettings.Collate = true;
            printerSettings.PrintRange = PrintRange.AllPages;
            // The default page settings are cloned so the changes below do not alter the printer's
            // own defaults. The clone is then linked back to the configured printer settings.
            PageSettings pageSettings = (PageSettings)printerSettings.DefaultPageSettings.Clone();
            pageSettings.PrinterSettings = printerSettings;

            // Default the margins to something slightly larger than the hardware default and much smaller than the "normal"
            // default of 1 inch.
            pageSettings.Margins = new Margins(50, 50, 50, 50);

            // Margins are in hundredths of an inch, so 50 gives half an inch on every side.
            return pageSettings;
        }

        #endregion
    }
}
