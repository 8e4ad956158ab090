using System;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using Obnevio.Project;
using Obnevio.UI.Printing;
using Obnevio.Workflow.ComponentModel;
using System.Collections.Generic;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// An implementation of <see cref="PrintDocument"/> for printing a WorkflowUI object.
    /// </summary>
    public class CanvasPrintDocument : LfPrintDocument
    {
        ICanvasUI printableCanvas;
        #region Constructors

        /// <summary>
        /// Initializes an instance of the <see cref="CanvasPrintDocument"/> class with the specified
        /// <see cref="ICanvasUI"/> and flow direction.
        /// </summary>
        /// <param name="canvas">The <see cref="ICanvasUI"/> object to print.</param>
        /// <param name="rightToLeft">Whether the layout of the document is right to left.</param>
        public CanvasPrintDocument(ICanvasUI canvas, bool rightToLeft)
            : this(canvas, -1, rightToLeft)
        {

        }

        /// <summary>
        /// Initializes an instance of the <see cref="CanvasPrintDocument"/> class with the specified
        /// <see cref="ICanvasUI"/>, specific page to print, and flow direction.
        /// </summary>
        /// <param name="canvas">The <see cref="ICanvasUI"/> object to print.</param>
        /// <param name="printRangeCurrentPage">The current pages value to print.</param>
        /// <param name="rightToLeft">Whether the layout of the document is right to left.</param>
        public CanvasPrintDocument(ICanvasUI canvas, int printRangeCurrentPage, bool rightToLeft)
            : base(canvas, printRangeCurrentPage, rightToLeft)
        {
            DocumentName = string.Format(Resources.PrintDocumentNameFormat, canvas.Workflow.RootActivity.DisplayName + canvas.Workflow.FileExtension);
        }

        #endregion Constructors

        #region Methods

        protected override void OnInitializePrinting(PrintPageEventArgs e, out int rowCount, out int columnCount)
        {
            // The printable copy is built at the printer's resolution on the first page and kept
            // in a field until printing ends.
            printableCanvas = this.CreatePrintableCanvas((ICanvasUI)this.ObjectToPrint, e);
            if (printableCanvas == null)
            {
                // When the copy cannot be built, printing is cancelled and the page counts are set
                // to 1x1 because the out parameters must be assigned.
                e.Cancel = true;
                columnCount = 1;
                rowCount = 1;
                return;
            }

            // Integer division plus one always adds a page. For example, a 2000-wide canvas on
            // 800-wide margins gives 2 + 1 = 3 columns, and an exact 1600 still gives 3.
            columnCount = (printableCanvas.Width / e.MarginBounds.Width) + 1;
            rowCount = (printableCanvas.Height / e.MarginBounds.Height) + 1;
        }

        protected override void OnDrawPage(PrintPageEventArgs e, int currentPage, int currentColumn, int currentRow)
        {
            // Column and row are 1-based, so page (1,1) starts at offset 0 and page (2,1) starts
            // one margin width to the right.
            int x = e.MarginBounds.Width * (currentColumn - 1);
            int y = e.MarginBounds.Height * (currentRow - 1);
            // Centres the canvas across the combined width of all columns. For example, 3 columns
            // of 800 with a 2000 canvas leave (2400 - 2000) / 2 = 200 of padding on the left.
            Point paddingLeftOffset = new Point(e.MarginBounds.X + ((this.ColumnCount * e.MarginBounds.Width) - printableCanvas.Width) / 2, e.MarginBounds.Y);
            // The whole canvas is shifted left and up so that only this page's slice falls inside
            // the margins.
            printableCanvas.Left = paddingLeftOffset.X + (-x);
            printableCanvas.Top = paddingLeftOffset.Y + (-y);
            
            printableCanvas.Draw(e.Graphics);
        }

        /// <summary>
        /// The printable canvas is disposed after the base end-print handling and is cleared so the
        /// next print job builds a new one.
        /// </summary>
        protected override void OnEndPrint(PrintEventArgs e)
        {
            base.OnEndPrint(e);
            if (this.printableCanvas != null)
            {
                this.printableCanvas.Dispose();
                this.printableCanvas = null;
            }
        }

        protected virtual ICanvasUI CreatePrintableCanvas(ICanvasUI sourceCanvas, PrintPageEventArgs e)
        {
            return CreatePrintableCanvas(sourceCanvas, e.Graphics.DpiX, e.Graphics.DpiY, e);
        }

        /// <summary>
        /// The printable type comes from the source canvas's PrintableActivityUI attribute and is
        /// constructed with the workflow, dpiX and dpiY in that order. Any failure shows an error,
        /// cancels the page if page arguments were given, and returns null.
        /// </summary>
        public static ICanvasUI CreatePrintableCanvas(ICanvasUI sourceCanvas, float dpiX, float dpiY, PrintPageEventArgs e = null)
        {
            try
            {
                // Use reflection to instantiate the appropriate printable canvas object.
                PrintableActivityUIAttribute attributeInfo = AttributeHelper.GetAttribute<PrintableActivityUIAttribute>(sourceCanvas.GetType());

                List<Object> parameters = new List<Object>();
                parameters.Add(sourceCanvas.Workflow);
                parameters.Add(dpiX);
                parameters.Add(dpiY);
                var printableCanvas = (ICanvasUI)Activator.CreateInstance(attributeInfo.PrintableUIType, parameters.ToArray());

                // Assume all layout, Caused by the SetStateInfo call below, will be
                // unaffected by the amount of space available.
                printableCanvas.SuspendLayout(true);

                // Expanded and collapsed state is copied from the on-screen tree so the printout
                // matches what the user sees.
                IDictionary<IActivityProxyEx, ActivityUIStateInfo> stateInfo = WorkflowUIUtil.GetStateInfo(sourceCanvas.RootActivityUI);
                WorkflowUIUtil.SetStateInfo(printableCanvas.RootActivityUI, stateInfo, SetStateInfoReason.CopyingCanvas);
                printableCanvas.RightToLeft = sourceCanvas.RightToLeft;
                printableCanvas.UseCompactLayout = sourceCanvas.UseCompactLayout;

                printableCanvas.ZoomLevel = sourceCanvas.ZoomLevel;
                printableCanvas.ShowActivityDescriptionsByDefault = sourceCanvas.ShowActivityDescriptionsByDefault;
                printableCanvas.ShowActivitySummariesByDefault = sourceCanvas.ShowActivitySummariesByDefault;
                printableCanvas.MaxDescriptionWidth = sourceCanvas.MaxDescriptionWidth;
                // Layout is resumed only after every display setting has been copied, so it runs
                // once with the final values.
                printableCanvas.ResumeLayout(true, true);

                return printableCanvas;
            }
            catch (Exception ex)
            {
                Exception myException = WER.NewException(355, ex, sourceCanvas.Workflow.RootActivity.DisplayName);

                BaseProject.ShowErrorMessage(myException, false);
                if (e != null)
                    e.Cancel = true;
            }
            return null;
        }
        #endregion Methods
    }
}
