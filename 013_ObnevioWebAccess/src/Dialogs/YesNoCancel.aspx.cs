/*
 * Runs a generic confirmation dialog driven entirely by query values. The confirm type "c" is
 * looked up by index in parallel arrays. The match chooses the user attribute key and whether the
 * dialog offers Yes/No/Cancel or a single OK. GetSettingsKey maps the same type to a client
 * settings key. The message comes from the string-table key "d", or from the literal format "fm",
 * optionally with {0} filled by the name of the entry given in "resolveIdForMessage". Any
 * non-empty confirm type shows a do-not-show-again checkbox, which is visually hidden for the
 * types in hideDoNotShowAgainKeys.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.UserSettings;
using LFSO91Lib;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
    /// <summary>
    /// Confirmation dialog with Yes/No or OK/Cancel buttons.
    /// </summary>
    public class YesNoCancel : DialogPage
    {
        protected HtmlForm form1;
        protected HtmlGenericControl DESCRIPTION;
        protected CheckBox cbDoNotDisplayAgain;

        /// <summary>
        /// Index i here selects entry i in supportedClientSettingsKeys, supportedUserAttributeKeys
        /// and isYesNoCancel; all four arrays hold 28 entries. Example:
        /// CONFIRM_WARN_VERSION_NO_SAVE at index 11 maps to ConfirmWarnVersionNoSave,
        /// WarnVersionNoSave and false.
        /// </summary>
        public readonly string[] supportedConfirmTypes =
            {
                "CONFIRM_ANN_DELETE", 
                "CONFIRM_MOVE_COPY", 
                "CONFIRM_PAGE_DELETE", 
                "CONFIRM_SAVE_DOC", 
                "CONFIRM_SCAN_MODE", 
                "CONFIRM_EXIT_LF",
                "CONFIRM_INSERT_BEFORE_PAGE", 
                "CONFIRM_DELETE_EMPTY_DOC", 
                "CONFIRM_RECYCLE_ENTRIES",
                "CONFIRM_CREATE_NEW_FOLDER",
                "CONFIRM_NO_LOC_FOR_RANGE",
                "CONFIRM_WARN_VERSION_NO_SAVE",
                "CONFIRM_NO_LOCATIONS_FOR_RANGE",
                "CONFIRM_DELETE_SIGNATURE",
                "CONFIRM_BAD_ATTACH_CHECKSUM",
                "CONFIRM_BAD_IMAGE_EXPORT_CHECKSUM",
                "CONFIRM_BAD_IMAGE_DISPLAY_CHECKSUM",
                "CONFIRM_BAD_EDOC_EXPORT_CHECKSUM",
                "CONFIRM_BAD_FOLDER_EXPORT_CHECKSUM",
                "CONFIRM_BAD_EMAIL_CHECKSUM",
                "DELETE_COUNTER_SIGNED_SIGNATURE",
                "CONFIRM_DELETE_VERSION",
                "CONFIRM_REVERT_TO_VERSION",
                "CONFIRM_START_TRACKING",
                "CONFIRM_START_BUSINESS_PROCESS",
                "CONFIRM_REVERT_ABANDON_FIELDS",
                "CONFIRM_CHECKOUT_FROM_URL",
                "CONFIRM_CANCEL_MULTI_COLUMN_SORT"
                //Add new ConfirmTypes here.
                // The array index should be the same as the index of supportedUserAttributeKeys.
            };

        /// <summary>
        /// Read only by GetSettingsKey. Indexes 10 and 12 both hold ConfirmNoLocationsForRange, so
        /// the two no-locations types share one setting.
        /// </summary>
        public readonly string[] supportedClientSettingsKeys =
            {
                "ConfirmAnnDelete", 
                "ConfirmMoveCopy", 
                "ConfirmPageDelete", 
                "ConfirmSaveDoc", 
                "ConfirmScanMode", 
                "ConfirmExitLF", 
                "ConfirmInsertBeforePage", 
                "ConfirmDeleteEmptyDoc", 
                "ConfirmRecycleEntries", 
                "ConfirmAskToCreateFolderOnImport",
                "ConfirmNoLocationsForRange",
                "ConfirmWarnVersionNoSave",
                "ConfirmNoLocationsForRange",
                "ConfirmDeleteSignature",
                "ConfirmBadAttachChecksum",
                "ConfirmBadImageExportChecksum",
                "ConfirmBadImageDisplayChecksum",
                "ConfirmBadEdocExportChecksum",
                "ConfirmBadFolderExportChecksum",
                "ConfirmBadEmailChecksum",
                "DeleteCounterSignedSignature",
                "WarnVersionDeleteNoSave",
                "WarnVersionRevertNoSave",
                "WarnVersionStartTracking",
                "ConfirmStartBusinessProcess",
                "RevertAbandonFields",
                "CheckoutFromUrl",
                "ConfirmCancelMultiColumnSort"

                //Add new client setting keys here.
                // The array index should be the same as the index of supportedUserAttributeKeys.
            };

        public readonly string[] supportedUserAttributeKeys =
            {
                "ConfirmAnnotDelete", 
                "ConfirmMoveCopy", 
                "ConfirmPageDelete", 
                "ConfirmSaveDocument", 
                "ConfirmScanMode", 
                "ConfirmExitLF", 
                "InsertBeforePage", 
                "DeleteEmptyDoc", 
                "RecycleEntries", 
                "AskToCreateFolderOnImport",
                "NoLocationsForRange",
                "WarnVersionNoSave",
                "NoLocationsForRange",
                "DeleteSignature",
                "IgnoreBadAttachChecksum",
                "IgnoreBadImageExportChecksum",
                "IgnoreBadImageDisplayChecksum",
                "IgnoreBadEdocExportChecksum",
                "IgnoreBadFolderExportChecksum",
                "IgnoreBadEmailChecksum",
                "DeleteCounterSignedSignature",
                "WarnVersionDeleteNoSave",
                "WarnVersionRevertNoSave",
                "WarnVersionStartTracking",
                "ConfirmStartBusinessProcess",
                "RevertAbandonFields",
                "CheckoutFromUrl",
                "ConfirmCancelMultiColumnSort"
                //Add new user attribute keys here.
                // The array index should be the same as the index of supportedConfirmTypes.
            };

        /// <summary>
        /// Only indexes 10 to 12 are false; those types show a single OK button instead of Yes/No.
        /// </summary>
        public readonly bool[] isYesNoCancel =
            {
                true, 
                true, 
                true, 
                true, 
                true, 
                true,
                true, 
                true, 
                true,
                true,
                false,
                false,
                false, // CONFIRM_NO_LOCATIONS_FOR_RANGE is not a real confirm, but a notfound that acts like one.
                true, 
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true, 
                true, 
                true, 
                true,
                true
                //Add new entries here
                // The array index should be the same as the index of supportedConfirmTypes.
            };

        // Confirm types that don't display the "Do not show again" dialog
        public readonly string[] hideDoNotShowAgainKeys =
            {
                "CONFIRM_BAD_ATTACH_CHECKSUM",
                "CONFIRM_BAD_IMAGE_EXPORT_CHECKSUM",
                "CONFIRM_BAD_IMAGE_DISPLAY_CHECKSUM",
                "CONFIRM_BAD_EDOC_EXPORT_CHECKSUM",
                "CONFIRM_BAD_FOLDER_EXPORT_CHECKSUM",
                "CONFIRM_BAD_EMAIL_CHECKSUM",
                "CONFIRM_CHECKOUT_FROM_URL"
            };

        /// <summary>
        /// Stays empty unless "c" matches a supported confirm type.
        /// </summary>
        public string SupportedUserAttributeKey
        {
            get { return m_supportedUserAttributeKey; }
        }
        private string m_supportedUserAttributeKey = String.Empty;

        public string Repository
        {
            get { return m_repository; }
        }
        private string m_repository = String.Empty;

        public string ConfirmType
        {
            get { return m_confirmType; }
        }
        private string m_confirmType = String.Empty;

        protected override void OnLoad(EventArgs e)
        {
            YesFunc = "YesClick";
            NoFunc = "NoClick";
            OKFunc = "YesClick";
            ShowButtons = true;
            // Any non-empty "hc" value hides Cancel.
            if (!string.IsNullOrEmpty(Request.QueryString["hc"])) ShowCancel = false;
            
            // Stored HTML-encoded. The supported type names contain only letters and underscores,
            // so encoding does not change a valid match.
            m_confirmType = Server.HtmlEncode(Request.QueryString["c"]);
            m_repository = Server.HtmlEncode(Request.QueryString["r"]);

            // Default for unmatched or missing types. The loop does not break, but the type names
            // are unique, so at most one index matches.
            IsYesNoCancel = true;
            for (int i=0; i < supportedConfirmTypes.Length; i++)
            {
                if (string.Equals(m_confirmType, supportedConfirmTypes[i]))
                {
                    m_supportedUserAttributeKey = supportedUserAttributeKeys[i];

                    if (!isYesNoCancel[i])
                    {
                        IsYesNoCancel = false;
                        ShowOK = true;
                        ShowCancel = false;
                        ShowButtons = true;
                    }
                }
            }

            if (hideDoNotShowAgainKeys.Contains(m_confirmType))
            {
                // Hidden through style, not Visible, so the checkbox is still rendered; setting
                // Visible below does not undo this.
                cbDoNotDisplayAgain.Style[HtmlTextWriterStyle.Display] = "none";
                cbDoNotDisplayAgain.Style[HtmlTextWriterStyle.Visibility] = "hidden";
            }

            // Three message sources are checked in order: the string-table key "d" when "fm" is
            // absent, then "fm" as literal text, then "fm" as a format filled with an entry name.
            if (string.IsNullOrEmpty(Request.QueryString["fm"]))
            {
                DESCRIPTION.InnerHtml = Server.HtmlEncode(StringTable.GetString(Request.QueryString["d"]));
            }
            else if (string.IsNullOrEmpty(Request.QueryString["resolveIdForMessage"]))
            {
                DESCRIPTION.InnerHtml = Server.HtmlEncode(Request.QueryString["fm"]);
            }
            else
            {
                // if there's an ID to resolve, we need to get this entry's name and replace the placeholder in the message string:
                int idForMessage = Int32.Parse(Request.QueryString["resolveIdForMessage"]);
                WebAccessSession session = WebAccessSession.GetSessionObject();
                LFDatabase repo = session.ConnectionManager.GetRepositoryByName(Request.QueryString["r"]);
                ILFEntry entry = repo.GetEntryByID(idForMessage);
                // For a document shortcut, the name of the referenced entry is used.
                if (entry.EntryType == Entry_Type.ET_DOCSHORTCUT)
                {
                    entry = (entry as LFShortcut).EntryReferenced;
                }
                // "fm" is the format string, with {0} replaced by the entry name; encoding happens
                // after formatting, so both the format text and the name are encoded.
                DESCRIPTION.InnerHtml = Server.HtmlEncode(String.Format(Request.QueryString["fm"], entry.Name));
            }

            Title = Server.HtmlEncode(StringTable.GetString(Request.QueryString["t"]));
            // The checkbox only appears when a confirm type was given, matched or not.
            if (!String.IsNullOrEmpty(m_confirmType))
            {
                cbDoNotDisplayAgain.Visible = true;
                cbDoNotDisplayAgain.Text = StringTable.GetString("DO_NOT_SHOW_DIALOG_AGAIN");
                // A help URL already set is kept; only an empty one gets the prompt-settings page.
                if (string.IsNullOrEmpty(HelpFile))
                {
                    HelpFile = Configuration.GetHelpUrl("#Settings%20Prompts%20General.htm"); // This is more of a prompt thing right now.
                }
            }

            // Called last so the base page sees the final button and title settings.
            base.OnLoad(e);
        }

        /// <summary>
        /// Match the confirm message to a clientsettings key.
        /// </summary>
        public string GetSettingsKey()
        {
            // Reads the raw query value, unlike OnLoad, which compares the HTML-encoded one.
            string confirmType = Request.QueryString["c"];
            for (int i=0; i < supportedConfirmTypes.Length; i++)
            {
                if (string.Equals(confirmType, supportedConfirmTypes[i]))
                {
                    return supportedClientSettingsKeys[i];
                }
            }
            // Fallback for missing or unknown confirm types.
            return "DummySetting";
        }
    }
}
