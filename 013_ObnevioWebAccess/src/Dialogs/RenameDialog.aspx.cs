/*
 * Sets up the rename dialog. The current name comes from the "o" query value, or, when that is
 * absent or empty, from opening the entry given by repository and id through the session's open
 * entries. The full old name goes into a hidden field and a shortened form into the title. The
 * text box starts with the suggestion if one is given, otherwise with the old name.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;


namespace Obnevio.WebAccess.Dialogs
{
    public class RenameDialog : Obnevio.WebAccess.DialogPage
    {
        public string RepositoryName;
        public int EntryID;
        public string OldName;

        protected HtmlForm form1;
        protected TextBox TBRename;
        protected HiddenField OldValue;

        protected override void OnLoad(EventArgs e)
        {
            // set section properties
            OKName = Resources.StringTable.GetString( "OK" );
            OKFunc = "OKClick";
            ShowButtons = true;
            ShowCancel = true;

            base.OnLoad(e);

            OldName = Request.QueryString["o"];
            string shortname;
            string suggestedName = Request.QueryString["suggestion"];
            // Repository and entry id are parsed only on this branch; when "o" is supplied,
            // RepositoryName and EntryID keep their default values.
            if (OldName == null || OldName.Length == 0)
            {
                RepositoryName = Request.QueryString["r"];
                EntryID = Int32.Parse(Request.QueryString["i"]);

                ILFEntry entry = WebAccessSession.GetSessionObject().OpenEntries.GetEntry(RepositoryName, EntryID, OpenOption.Default, ShortcutOption.Default);
                OldValue.Value = entry.Name;
                // Names longer than 20 characters are cut to their first 16 plus "...", so a
                // 25-character name shows as 19 characters, while a name of exactly 20 is kept
                // whole.
                shortname = (entry.Name.Length > 20) ? entry.Name.Substring(0, 16) + "..." : entry.Name;
                // The shortened name is HTML-encoded before it is formatted into the title.
                Title = String.Format(global::Obnevio.WebAccess.Resources.StringTable.GetString( "RENAME_FORMATTER" ), HttpUtility.HtmlEncode(shortname));

                // An empty suggestion counts the same as a missing one and leaves the current name
                // in the box.
                TBRename.Text = String.IsNullOrEmpty(suggestedName) ? entry.Name : suggestedName;
            }
            else
            {
                OldValue.Value = OldName;

                shortname = (OldName.Length > 20) ? OldName.Substring(0, 16) + "..." : OldName;
                Title = String.Format( Resources.StringTable.GetString( "RENAME_FORMATTER" ), HttpUtility.HtmlEncode(shortname));
                
                TBRename.Text = String.IsNullOrEmpty(suggestedName) ? OldName : suggestedName;
            }
        }
    }
}
