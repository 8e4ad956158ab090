/*
 * Builds the form for defining a new stamp: its text, font, size, style flags, border, padding and
 * public, private or neither type. On the first request that is neither a callback nor a postback,
 * it labels the checkboxes and radios from the string table, fills blank fields with defaults,
 * lists the installed font families and reads the target repository and document from the request.
 * The default stamp name is found by probing the logged-in repository for personal stamps until a
 * lookup fails. Later postbacks and callbacks skip all of this and keep the posted values.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
    public class CreateStampDialog : DialogPage
    {
        /// <summary>
        /// This font is preselected only if a family with exactly this name is installed; otherwise
        /// the drop-down shows its first item.
        /// </summary>
        static readonly string DEFAULT_FONT = "Arial";

        protected string RepositoryName = "";
        protected int DocumentID = 1;
        /// <summary>
        /// Holds a backslash followed by n, not a newline character, so it becomes a line break
        /// only inside a JavaScript string literal.
        /// </summary>
        protected static readonly string ERR_SEP = "\\n-- ";

        protected HtmlForm form1;
        protected TextBox StampName;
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
        protected RadioButton StampPublicType;
        protected RadioButton StampPrivateType;
        protected RadioButton StampNeitherType;

        protected override void OnLoad(EventArgs e)
        {
            ShowButtons = true;
            ShowCancel = true;
            OKName = "Create";
            CloseFunc = "CloseFunc";
            CancelFunc = "CloseFunc";
            OKFunc = "OKFunc";
            
            base.OnLoad(e);

            if (!IsCallback && !IsPostBack)
            {
               Localize();
               SetDefaultValues();
               // FontFamily.Families lists the fonts installed on the machine running the page, so
               // the list can differ between servers.
               System.Drawing.FontFamily[] fonts = System.Drawing.FontFamily.Families;
               foreach (System.Drawing.FontFamily fontfamily in fonts)
               {
                  FontDD.Items.Add(fontfamily.Name);
                  if (fontfamily.Name == DEFAULT_FONT)
                  {
                     FontDD.SelectedValue = fontfamily.Name;
                  }
               }

               // Stores the HTML-encoded form of the db request value, not the raw name.
               RepositoryName = HttpUtility.HtmlEncode(Request["db"]);
               DocumentID = 1;
               // When documentId is missing or is not an integer, TryParse writes 0 into
               // DocumentID.
               int.TryParse(Request["documentId"], out DocumentID);
            }
            
        }
        private void Localize()
        {
           cbBold.Text = StringTable.GetString("BOLD");
           cbItalics.Text = StringTable.GetString("ITALICS");
           cbUnderline.Text = StringTable.GetString("UNDERLINE");
           cbStrikeThrough.Text = StringTable.GetString("STRIKETHROUGH");
           StampNeitherType.Text = StringTable.GetString("NEITHER_TYPE");
           StampPrivateType.Text = StringTable.GetString("PRIVATE_TYPE");
           StampPublicType.Text = StringTable.GetString("PUBLIC_TYPE");
        }

        private void SetDefaultValues()
        {
            //set default values:
            if (String.IsNullOrEmpty(StampName.Text))
            {
                // The repository probe runs only when the name box is empty, so a name already in
                // the box is kept.
                ConnectionManager connMgr = ConnectionManager.GetConnectionManager(Page.Session);
                LFDatabase db = connMgr.GetLoggedInRepository();

                string DefaultStampNameBase = StringTable.GetString("DEFAULT_CREATE_STAMP_NAME");
                string DefaultStampName = DefaultStampNameBase;

                // Any exception from the lookup counts as "no such stamp" and ends the loop. Each
                // successful lookup moves on to the next numbered name: with base B, if B and "B
                // (2)" both exist, the result is "B (3)".
                bool foundStamp = true;
                int stampNumber = 2;

                do
                {
                    try
                    {
                        db.GetPersonalStampByName(DefaultStampName);
                    }
                    catch (Exception ex)
                    {
                        foundStamp = false;
                    }
                    if (foundStamp)
                    {
                        DefaultStampName = DefaultStampNameBase + " (" + stampNumber + ")";
                        stampNumber++;
                    }
                } while (foundStamp);
                StampName.Text = DefaultStampName;
            }

            if (String.IsNullOrEmpty(StampText.Text))
            {
                StampText.Text = StringTable.GetString("DEFAULT_CREATE_STAMP_TEXT");
            }

            if (String.IsNullOrEmpty(TextSize.Text))
            {
                // The other fields get fixed defaults only when blank: text size 45, border 3 and
                // both paddings 0.
                TextSize.Text = "45";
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
    }
}
