/*
 * Asks the user to confirm starting a business process, reading its name, id, repository and entry
 * name from the query string and building the question text the page shows.
 */
using System;
using System.Linq;
using System.Text;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
    public partial class ConfirmStartBusinessProcess : DialogPage
    {
        //customized parameters passed from BusinessProcess page
        public string BPName;
        public string BPId;
        public string repo;
        public string EntryName;
        public string isMultiEntry;

        protected override void OnLoad(EventArgs e)
        {
            OKName = StringTable.GetString("YES");
            OKFunc = "YesClick";
            CancelName = StringTable.GetString("NO");
            CancelFunc = "NoClick";

            Link1.Href = PATH_TO_WA_BASE + "/Assets/Styles.css";

            DoNotDisplayAgain.Text = StringTable.GetString("DO_NOT_SHOW_DIALOG_AGAIN");

            BPName = Server.HtmlEncode(Request.QueryString["n"]);
            BPId = Server.HtmlEncode(Request.QueryString["i"]);
            repo = Server.HtmlEncode(Request.QueryString["r"]);
            EntryName = Server.HtmlEncode(Request.QueryString["e"]);
            isMultiEntry = Request.QueryString["m"];
            
            // E.g. entry "Invoice" gives the FOR_THE_ENTRY text, then Invoice, then the closing
            // quote-and-question-mark text.
            EntryName = StringTable.GetString("FOR_THE_ENTRY") + EntryName + StringTable.GetString("QUOTATION_AND_QUESTION_MARK");
            // Matches both "True", as produced by bool.ToString, and "true"; for several entries
            // the whole entry phrase is replaced.
            if (isMultiEntry == "True" || isMultiEntry == "true")
            {
                EntryName = StringTable.GetString("MULTIPLE_ENTRIES_IS_SELECTED");
            }

            base.OnLoad(e);
        }
    }
}
