/*
 * Shows the properties of a document version. It always sets localized captions, placeholder
 * values, OK and Cancel buttons and a help link. Only on a first GET that carries both "r" and "i"
 * does it load the document and fill in its name, location, version number, dates and creator,
 * with the text values HTML-encoded. That request also registers a startup script with the version
 * notes, the dialog ID and whether the notes may be edited.
 */
using System;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using LFSO91Lib;
using Obnevio.WebAccess.Resources;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Obnevio.WebAccess.Dialogs
{
    /// <summary>
    /// Shows properties of a document version
    /// </summary>
    public class VersionInfo : DialogPage
    {
        protected HtmlForm form1;
        protected Table Table1;
        protected Label LblDocument;
        protected Label LblDocumentValue;
        protected Label LblLocation;
        protected Label LblLocationValue;
        protected Label LblVersionNum;
        protected Label LblVersionNumValue;
        protected Label LblCreationDate;
        protected Label LblCreationDateValue;
        protected Label LblModifiedDate;
        protected Label LblModifiedDateValue;
        protected Label LblCreatedBy;
        protected Label LblCreatedByValue;
        protected Label LblComments;

        protected override void OnLoad(EventArgs e)
        {
            this.LblDocument.Text = StringTable.GetString("DOCUMENT") + ":";
            this.LblLocation.Text = StringTable.GetString("LOCATION") + ":";
            this.LblVersionNum.Text = StringTable.GetString("LINK_GROUP_NUMBER") + ":";
            this.LblCreationDate.Text = StringTable.GetString("CREATION_DATE") + ":";
            this.LblModifiedDate.Text = StringTable.GetString("MODIFIED_DATE") + ":";
            this.LblCreatedBy.Text = StringTable.GetString("CREATED_BY_PROMPT");
            this.LblComments.Text = StringTable.GetString("COMMENTS_PROMPT");

            // Placeholder text, which is replaced below only when the document is actually loaded.
            this.LblDocumentValue.Text = StringTable.GetString("LABEL");
            this.LblDocumentValue.Text = StringTable.GetString("LABEL");
            this.LblVersionNumValue.Text = StringTable.GetString("LABEL");
            this.LblCreationDateValue.Text = StringTable.GetString("LABEL");
            this.LblModifiedDateValue.Text = StringTable.GetString("LABEL");
            this.LblCreatedByValue.Text = StringTable.GetString("LABEL");

            this.OKFunc = "OKClick";
            this.ShowButtons = true;
            this.ShowCancel = true;

            HelpFile = Configuration.GetHelpUrl("#LinkGroups.htm");

            // Called before the document is loaded, so the button and help settings above are
            // already in place for the base page.
            base.OnLoad (e);

            // Postbacks and callbacks skip the reload, so the labels keep their view-state values
            // and the startup script is not registered again.
            if ((!IsPostBack) && (!IsCallback) && (!string.IsNullOrEmpty(Request.QueryString["r"])) && (!string.IsNullOrEmpty(Request.QueryString["i"])))
            {
                string repo = Request.QueryString["r"];
                // int.Parse throws on a non-numeric ID.
                int entryID = int.Parse(Request.QueryString["i"]);

                LFDatabase database = ConnectionManager.GetConnectionManager(this.Page.Session).GetRepositoryByName(repo);
                LFDocument document = (LFDocument)database.GetEntryByID(entryID);

                this.LblDocumentValue.Text = Server.HtmlEncode(document.Name);

                LFFolder parentFolder = null;
                // A failure while reading ParentFolder is treated the same as having no parent
                // folder, and the location is built without a folder path.
                try
                {
                    parentFolder = document.ParentFolder;
                }
                catch (Exception)
                {
                    // do nothing
                }

                // A parent path of length one or less (the root) is dropped. Example: repository
                // "R" with parent "\A" and document "Doc" gives "R\A\Doc", and a document in the
                // root gives "R\Doc".
                string path = (parentFolder == null) ? "" : ((parentFolder.FullPath.Length>1)? parentFolder.FullPath : "");
                this.LblLocationValue.Text = Server.HtmlEncode(repo + path + "\\" + document.Name);
                this.LblVersionNumValue.Text = document.VersionData.Version.ToString();
                // "G" is the general date with long time in the current culture.
                this.LblCreationDateValue.Text = document.CreateDate.ToString("G");
                this.LblModifiedDateValue.Text = document.LastChanged.ToString("G");
                this.LblCreatedByValue.Text = Server.HtmlEncode(document.CreatorName);

                // The client gets originalValue (the escaped version notes), DialogEl (the dialog
                // ID or the literal null) and hasWriteMetadata. hasWriteMetadata is true only with
                // the write-metadata right when the document is not locked by someone else. Adding
                // ClientID to the key keeps the script registration unique for this control.
                this.Page.ClientScript.RegisterStartupScript(
                    GetType(),
                    "versionInfoPage" + this.ClientID,
                    String.Format("{0} = '{1}';{2} = {3}; {4} = {5};",
                    "originalValue", StringUtil.JsEscape(document.VersionData.VersionNotes),
                    "DialogEl", this.DialogID ?? "null",
                    "hasWriteMetadata", (document.EffectiveRights.get_HasRight(Access_Right.AR_WRITE_METADATA) && !(document.PLockData.IsLocked && !document.PLockData.IsOwnedByMe) ? "true" : "false")),
                    true);
            }
        }
    }
}
