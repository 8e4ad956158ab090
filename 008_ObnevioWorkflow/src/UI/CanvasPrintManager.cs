/*
 * Adapts the generic print manager to workflow canvases. Each ISupportPrinting argument is cast to
 * ICanvasUI, so passing any other object throws InvalidCastException. The canvas supplies the
 * print document, the text direction, the owner window and the job name. When the print dialog or
 * the page setup dialog closes with OK, the workflow is flagged as modified. After a confirmed
 * print dialog, the print time is also stored in the root activity's metadata if the root supports
 * it.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;

using Obnevio.ComponentModel;
using Obnevio.UI.Printing;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    public class CanvasPrintManager : LfPrintManager
    {
        public override PageSettings CreateDefaultPageSettings()
        {
            // Builds fresh settings for the default printer with collation on and the whole range
            // selected. It then clones the default page settings so that setting margins here
            // leaves the printer's own defaults untouched.
            PrinterSettings printerSettings = new PrinterSettings();
            printerSettings.Collate = true;
            printerSettings.PrintRange = PrintRange.AllPages;

            PageSettings pageSettings = (PageSettings)printerSettings.DefaultPageSettings.Clone();
            pageSettings.PrinterSettings = printerSettings;
            // Margins are in hundredths of an inch, so 50 gives half an inch on every side.
            pageSettings.Margins = new Margins(50, 50, 50, 50);

            return pageSettings;
        }

        protected override LfPrintDocument CreatePrintDocument(ISupportPrinting objectToPrint, int currentPage, bool rightToLeft)
        {
            return new CanvasPrintDocument((ICanvasUI)objectToPrint, currentPage, rightToLeft);
        }

        protected override bool IsRightToLeft(ISupportPrinting objectToPrint)
        {
            return ((ICanvasUI)objectToPrint).RightToLeft;
        }

        protected override IWin32Window GetOwnerWindow(ISupportPrinting objectToPrint)
        {
            ICanvasUI canvasUI = (ICanvasUI)objectToPrint;

            // Prefers the enclosing form as the dialog owner and falls back to the container
            // control when it sits on no form. Returns null when the container is not a Control.
            if (canvasUI.Container is Control controlContainer)
            {
                Form parentForm = controlContainer.FindForm();
                if (parentForm != null)
                {
                    return parentForm;
                }
                else
                {
                    return controlContainer;
                }
            }
            else
            {
                return null;
            }
        }

        protected override string GetDisplayName(ISupportPrinting objectToPrint)
        {
            ICanvasUI canvasUI = (ICanvasUI)objectToPrint;
            return canvasUI.Workflow.RootActivity.DisplayName;
        }

        protected override void OnAfterShowingPrintDialog(PrintDialog dialog, ISupportPrinting objectToPrint, int currentPage, DialogResult result)
        {
            base.OnAfterShowingPrintDialog(dialog, objectToPrint, currentPage, result);

            if (result == DialogResult.OK)
            {
                ICanvasUI canvasUI = (ICanvasUI)objectToPrint;

                if (canvasUI.Workflow.RootActivity is ISupportCanvasMetadata supportCanvasMetadata)
                {
                    // Stored in UTC. A root activity without canvas metadata gets no timestamp but
                    // still gets the modified flag below.
                    supportCanvasMetadata.MetadataStore.SetMetadataItem(CanvasMetadataItem.PrintedDate, DateTime.UtcNow);
                }

                // Need to store this information.
                canvasUI.Workflow.Modified = true;
            }
        }

        protected override void OnAfterShowingPageSetupDialog(PageSetupDialog dialog, ISupportPrinting objectToPrint, DialogResult result)
        {
            base.OnAfterShowingPageSetupDialog(dialog, objectToPrint, result);

            if (result == DialogResult.OK)
            {
                // Need to store this information.
                ((ICanvasUI)objectToPrint).Workflow.Modified = true;
            }
        }
    }
}
