/*
 * Configures the PDF export dialog: the OK button is relabeled EXPORT and calls the OnExport
 * script. The page's DialogID is then handed to the embedded export form control.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
    /// <summary>
    /// Summary description for PdfExport.
    /// </summary>
    public class PdfExport : DialogPage
    {
        #region HtmlControls
        protected HtmlForm form1;        
        protected Obnevio.WebAccess.PdfExportForm.PdfExportControl PdfForm;
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            OKName = Obnevio.WebAccess.Resources.StringTable.GetString("EXPORT");
            OKFunc = "OnExport";
            ShowButtons = true;
            ShowCancel = true;
            base.OnLoad(e);

            // An empty or null dialog id is passed as the literal text "null" instead of an empty
            // string.
            PdfForm.DialogID = string.IsNullOrEmpty(DialogID) ? "null" : DialogID;
        }
    }
}
