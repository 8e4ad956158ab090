/*
 * Builds a stamp form like the plain create dialog, adding a choice between creating a stamp and
 * importing one from a file, a hidden image token and an error literal. Its first-load path
 * follows the same steps: localized labels, blank fields filled with defaults, installed fonts
 * listed with Arial preselected, and repository and document read from the request. The
 * default-name probe lives in GetAvailableStampName, which checks public or personal stamps
 * depending on which type radio is checked. IsSafeFunctionName provides a test that a name is
 * alphanumeric only.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Web.Security;
using System.Text.RegularExpressions;

using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common;

using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
    public class CreateStampDialog2 : DialogPage
    {
        static readonly string DEFAULT_FONT = "Arial";

        protected string RepositoryName = "";
        protected int DocumentID = 1;
        protected static readonly string ERR_SEP = "\\n-- ";

        protected HtmlForm form1;
        protected TextBox StampName;
        protected RadioButton StampPublicType;
        protected RadioButton StampPrivateType;
        protected RadioButton ImportStampRadio;
        protected HtmlInputHidden CurrentImageToken;
        protected RadioButton CreateStampRadio;
        protected TextBox StampText;
        protected TextBox TextSize;
        protected DropDownList FontDD;
        protected CheckBox cbBold;
        protected CheckBox cbItalics;
        protected CheckBox cbUnderline;
        protected CheckBox cbStrikeThrough;
        protected TextBox BorderWidth;
        protected TextBox HorizontalPadding;
        protected TextBox VerticalPadding;
        protected Literal errorLiteral;

        protected override void OnLoad(EventArgs e)
        {
            ShowButtons = true;
            ShowCancel = true;
            // Unlike the plain create dialog, this dialog takes its OK caption from the string
            // table.
            OKName = StringTable.GetString("CREATE");
            CloseFunc = "CloseFunc";
            CancelFunc = "CloseFunc";
            OKFunc = "OKFunc";
            
            base.OnLoad(e);

            if (!IsCallback && !IsPostBack)
            {
               Localize();
               SetDefaultValues();
               System.Drawing.FontFamily[] fonts = System.Drawing.FontFamily.Families;
               foreach (System.Drawing.FontFamily fontfamily in fonts)
               {
                  FontDD.Items.Add(fontfamily.Name);
                  if (fontfamily.Name == DEFAULT_FONT)
                  {
                     FontDD.SelectedValue = fontfamily.Name;
                  }
               }

               // Holds the HTML-encoded db value. A documentId that is missing or non-numeric
               // leaves DocumentID at 0 through TryParse.
               RepositoryName = HttpUtility.HtmlEncode(Request["db"]);
               DocumentID = 1;
               int.TryParse(Request["documentId"], out DocumentID);
            }
            
        }

        private void Localize()
        {
           cbBold.Text = StringTable.GetString("BOLD");
           cbItalics.Text = StringTable.GetString("ITALICS");
           cbUnderline.Text = StringTable.GetString("UNDERLINE");
           cbStrikeThrough.Text = StringTable.GetString("STRIKETHROUGH");
           StampPrivateType.Text = StringTable.GetString("PRIVATE_TYPE");
           StampPublicType.Text = StringTable.GetString("PUBLIC_TYPE");
           CreateStampRadio.Text = StringTable.GetString("CREATE_NEW_STAMP");
           ImportStampRadio.Text = StringTable.GetString("IMPORT_FROM_EXISTING_FILE");
        }

        private void SetDefaultValues()
        {
            //set default values:
            if (String.IsNullOrEmpty(StampName.Text))
            {
                // Only an empty name box triggers the repository probe, and the base name is
                // passed as the first candidate to try.
                ConnectionManager connMgr = ConnectionManager.GetConnectionManager(Page.Session);
                LFDatabase db = connMgr.GetLoggedInRepository();

                string myDefaultStampNameBase = StringTable.GetString("DEFAULT_CREATE_STAMP_NAME");
                string myDefaultStampText = myDefaultStampNameBase;

                myDefaultStampText = GetAvailableStampName(db, myDefaultStampNameBase, myDefaultStampText);

                StampName.Text = myDefaultStampText;
            }

            if (String.IsNullOrEmpty(StampText.Text))
            {
                StampText.Text = StringTable.GetString("DEFAULT_CREATE_STAMP_TEXT");
            }

            if (String.IsNullOrEmpty(TextSize.Text))
            {
                // Blank fields get fixed defaults: text size 64, border 3 and both paddings 0.
                TextSize.Text = "64";
            }

            if (String.IsNullOrEmpty(BorderWidth.Text))
            {
                BorderWidth.Text = "3";
            }

            if (String.IsNullOrEmpty(HorizontalPadding.Text))
            {
                HorizontalPadding.Text = "0";
            }

            if (String.IsNullOrEmpty(VerticalPadding.Text))
            {
                VerticalPadding.Text = "0";
            }
        }

        /// <summary>
        /// Returns the first free name, trying myDefaultStampText first and then "base (2)", "base
        /// (3)" and so on. A name counts as free as soon as the lookup throws any exception. For
        /// example, if the base and "base (2)" both exist, the third lookup throws and "base (3)"
        /// is returned.
        /// </summary>
        private string GetAvailableStampName(LFSO91Lib.LFDatabase db, string myDefaultStampNameBase, string myDefaultStampText)
        {
            bool foundStamp = true;
            int stampNumber = 2;

            do
            {
                // The choice between public and personal reads the radio's state at the time of
                // the call, so during first-load SetDefaultValues it reflects the state the
                // control starts with.
                try
                {
                   // If we are creating a public stamp, make sure it isn't already taken.
                     if(this.StampPublicType.Checked)
                        db.GetPublicStampByName(myDefaultStampText);
                     else
                      db.GetPersonalStampByName(myDefaultStampText);
                }
                catch (System.Exception ex)
                {
                    foundStamp = false;
                }
                if (foundStamp)
                {
                    myDefaultStampText = myDefaultStampNameBase + " (" + stampNumber + ")";
                    stampNumber++;
                }
            } while (foundStamp);
            return myDefaultStampText;
        }

        /// <summary>
        /// Returns true only when testname has no character outside ASCII letters and digits, so an
        /// empty string passes and "ab_1" fails.
        /// </summary>
        protected bool IsSafeFunctionName(string testname)
        {
            Regex rx = new Regex("[^a-zA-Z0-9]"); // alphanumerics
            return !rx.IsMatch(testname);
        }

    }
}
