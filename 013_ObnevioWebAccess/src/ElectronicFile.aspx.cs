/*
 * Serves the electronic file of one stored document, chosen by the id and db query values. OnLoad
 * checks the connection and opens the entry. It then picks a route from the user setting and the
 * mode value: a transfer to the check-in, Office plugin or check-out page, or a direct electronic
 * export whose token ExportToken exposes. On the export route it fills the audit reason list or
 * hides the audit panel. When the download dialog is off, it polls the export and transfers to the
 * file page once the export completes.
 */
using System;
using System.Web.UI;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using Brettle.Web.NeatUpload;
using LFSO91Lib;

namespace Obnevio.WebAccess
{
    public partial class ElectronicFile : WebAccessPage
    {
        /// <summary>
        /// ShowDownloadDialog holds the value of the corresponding config setting
        /// </summary>
        public readonly bool ShowDownloadDialog = ConnectionManager.GetConfigurationItem("ShowDownloadDialog", string.Empty, true);

        /// <summary>
        /// Both hDirection and LoginImageLocation are picked from the localized _DIRECTION string
        /// on every load.
        /// </summary>
        protected string hDirection;
        protected string LoginImageLocation;
        /// <summary>
        /// HTML-encoded entry name, set only on the direct export route.
        /// </summary>
        protected string EntryName;
        /// <summary>
        /// True only when the REF event class is audited and at least one file audit reason is
        /// available.
        /// </summary>
        private bool m_bAudit;
        /// <summary>
        /// Set by StartExport; stays 0 when OnLoad returns or transfers before the export is
        /// started.
        /// </summary>
        int m_exportToken;

        /// <summary>
        /// needsAudit presents a string represetation of m_bAudit or false if there are no available audit reasons.
        /// </summary>
        public string needsAudit
        {
            get
            {
                // Yields lowercase "true" or "false" text rather than bool.ToString().
                return m_bAudit ? "true" : "false";
            }
        }
        /// <summary>
        /// Token used to get Export Status, NOT Export ID. 
        /// </summary>
        public int ExportToken
        {
            get
            {
                return m_exportToken;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (WebAccess.Resources.StringTable.GetString("_DIRECTION") == "rtl")
            {
                LoginImageLocation = "Assets/images/LoginStrip_rtl.gif";
                hDirection = "right";
            }
            else
            {
                LoginImageLocation = "Assets/images/LoginStrip.gif";
                hDirection = "left";
            }

            Title = StringTable.GetString("EF_PAGE_TITLE");
            ReturnLink.InnerText = StringTable.GetString("RETURN_TO_WEB_ACCESS");
            BttnOK.Value = StringTable.GetString("OK");

            // Without both id and db, only the localized labels and direction values are set and
            // nothing is opened.
            if (!string.IsNullOrEmpty(Request.QueryString["id"]) && !string.IsNullOrEmpty(Request.QueryString["db"]))
            {
                string id = Request.QueryString["id"];
                string db = Request.QueryString["db"];
                string mode = Request.QueryString["mode"];

                string[] ids = { id };
                string profile = Request.QueryString["profile"];
                string byPass = Request.QueryString["byPass"];

                bool export = false;
                bool checkout = false;
                bool checkin = false;

                // The return URL carries db, id, mode and byPass, so after logging in the user
                // comes back to this same request.
                string redirect = String.Format("Login.aspx?destURL={0}", Server.UrlEncode(String.Format(
                    "ElectronicFile.aspx?db={0}&id={1}&mode={2}&byPass={3}", db, id, mode, byPass)));

                // When CheckConnected reports false, the page stops here without opening the
                // document.
                if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, db, redirect, profile))
                    return;

                #region Open Document

                ConnectionManager cm = ConnectionManager.GetConnectionManager(Page.Session);
                Repository rep = cm.GetRepositoryByNameEx(db);

                LFDatabase lfdb = rep.DB;
                WebAccessSession session = WebAccessSession.GetSessionObject();

                //Set csrf token in order to prevent csrf attack
                __RequestVerificationToken.Value = session.RequestVerificationToken;

                // int.Parse throws FormatException for a non-numeric id; the cast assumes the
                // entry is a document.
                LFDocument lfd = (LFDocument)session.OpenEntries.GetEntry(db, int.Parse(id), OpenOption.ReadOnly, ShortcutOption.Semantic);
                string extension = ((ILFElectFile)((ILFDocument)lfd).ElectFile).Extension;
                // The file extension decides later whether the Office plugin route is allowed at
                // all.
                bool isOfficeFile = FileTypeUtil.IsOfficeFile(extension);

                Common.UserSettings.UserSettings us = session.ConnectionManager.GetUserSettings(lfdb);

                string forceOpen = us.GetAttribute("[WEBACCESS]ForceEDocOpenAsExport");

                // The user setting turns on the Office plugin route by default unless byPass is
                // present; a matching mode below can still change the flags.
                if (StringUtil.IsNoFalseOrZero(forceOpen) && String.IsNullOrEmpty(byPass))
                    export = true;
                else
                    export = false;

                // The switch and the range check below use the positions in this array, so
                // reordering entries changes behaviour.
                string[] modes =  
                    {
                        "export",                   // 0
                        "export-checkout",          // 1
                        "checkout-export",          // 2
                        "officeplugin",             // 3
                        "officeplugin-checkout",    // 4
                        "checkout-officeplugin",    // 5
                        "checkout",                 // 6
                        "checkin",                  // 7
                        "checkin-newversion",       // 8
                        "checkin-newlink",          // 9
                        "checkin-newdocument",      // 10
                        "checkin-overwrite",        // 11
                        "checkin-officeplugin"      // 12
                    };

                if (!string.IsNullOrEmpty(mode))
                {
                    mode = mode.ToLowerInvariant();

                    // Only an exact match after lowercasing counts; an unknown mode leaves the
                    // flags as the user setting left them.
                    for (int i = 0; i < modes.Length; i++)
                    {
                        if (modes[i] == mode)
                        {
                            switch (i)
                            {
                                // Example: mode "export-checkout" gives i = 1, which clears export
                                // and sets checkout, so the request ends on the check-out page.
                                case 0:
                                    export = false;
                                    break;
                                case 1:
                                case 2:
                                    export = false;

                                    if (i > 0)
                                        checkout = true;

                                    break;
                                case 3:
                                    export = true;
                                    break;
                                case 4:
                                case 5:
                                    export = true;

                                    if (i != 3)
                                        checkout = true;

                                    break;
                                case 6:
                                    checkout = true;
                                    break;
                            }

                            // Indices 7 to 12 are all check-in modes; this break, like the one
                            // below, stops the search at the first match.
                            if (i >= 7 && i <= 12)
                            {
                                checkin = true;
                                break;
                            }

                            break;
                        }
                    }
                }

                // Check-in wins over every other flag, and the lowercased mode is passed on to the
                // check-in page unchanged.
                if (checkin)
                {
                    string url = String.Format("ElectronicFileCheckIn.aspx?db={0}&id={1}&mode={2}", db, id, mode);
                    Server.Transfer(url);
                    return;
                }

                // Files that IsOfficeFile rejects never take the plugin route, even when the user
                // setting forced it.
                if (!isOfficeFile)
                    export = false;

                if (export)
                {
                    string url = String.Format("ElectronicFileOfficePlugin.aspx?db={0}&id={1}&co={2}", db, id, checkout);

                    Server.Transfer(url);
                    return;
                }

                // Only reached when the plugin route was not taken; the checked value tells the
                // check-out page whether the document is already locked.
                if (checkout)
                {
                    LFPLockData data = lfd.PLockData;

                    bool alreadyLocked = false;
                    if (data.IsLocked)
                        alreadyLocked = true;

                    string url = String.Format("ElectronicFileCheckOut.aspx?db={0}&id={1}&checked={2}", db, id, alreadyLocked);

                    Server.Transfer(url);
                    return;
                }

                // The direct download route starts an electronic export of just this one id; the
                // returned token is what status polling uses.
                m_exportToken = ExportServiceManager.Instance.StartExport(db, ExportType.Electronic, ids, null, null, "", null, 
                    -1, true);            

                ILFEntry lfe = (ILFEntry)lfdb.GetEntryByID(Int32.Parse(id));
                EntryName = Server.HtmlEncode(lfe.Name);
                // If the parent folder lookup throws, the return link keeps its original href.
                try
                {
                    ReturnLink.HRef += "#" + Server.UrlEncode("id=" + lfe.ParentFolder.ID + ";view=browse");
                }
                catch (Exception) { }
                #endregion

                #region Audit Stuff
                LFConnection lfc = rep.Conn;
                m_bAudit = lfc.get_IsEventClassAudited(Audit_Event_Class.AEC_REF);
                ILFCollection reasons = null;
                if (m_bAudit)
                {
                    reasons = ((ILFConnection)lfc).GetAvailableAuditReasons(Audit_Event.AE_FILE);
                    // Audited with no available reasons counts as not audited, so the reason
                    // dropdown is never shown empty.
                    m_bAudit &= reasons.Count > 0;
                }
                if (m_bAudit)
                {
                    // With auditing on, the status panel is hidden and the dropdown is filled with
                    // each reason's text and ID.
                    Status.Style.Add(HtmlTextWriterStyle.Display, "none");
                    foreach (LFAuditReason reason in reasons)
                        ReasonDD.Items.Add(new System.Web.UI.WebControls.ListItem(((ILFAuditReason)reason).ReasonText,
                            ((ILFAuditReason)reason).ID.ToString(), true));
                }
                else
                {
                    // Without auditing, the reason panel and the button panel are hidden instead.
                    AuditReason.Style.Add(HtmlTextWriterStyle.Display, "none");
                    DialogButtonPanel.Style.Add(HtmlTextWriterStyle.Display, "none");
                }
                #endregion
                if (!ShowDownloadDialog)
                {
                    // The Electronic File Export will only start polling for elec file if the show download dialog option is selected. 
                    // We will need to start a loop until we get a complete, failure, or cancellation.
                    int loopNum = 10;
                    // The post-decrement runs the body exactly 10 times with a one-second sleep
                    // each, so about ten seconds. If no state ends the loop, the page renders
                    // normally.
                    while(loopNum-- > 0)
                    {
                        ExportStatus es = ExportServiceManager.Instance.GetStatus(m_exportToken);
                        switch (es.State)
                        {
                            // These states mean the export is still in progress, so polling goes
                            // on.
                            case ExportState.None:
                            case ExportState.WaitingForWebAccess:
                                {
                                    // Continue long polling
                                    break;
                                }                           
                            case ExportState.Completed:
                                {
                                    // Export is done and we can output all of its content.
                                    Server.Transfer("Dialogs/Export/GetExportFile.aspx?token=" + m_exportToken);
                                    return;
                                }
                            // Any of these states ends OnLoad without transferring to the file
                            // page.
                            case ExportState.Failed:
                            case ExportState.CancelSuccessful:
                            case ExportState.Cancelled:
                            case ExportState.Cancelling:
                            case ExportState.CommitSuccessful:
                                {
                                    return;
                                }
                        }
                        System.Threading.Thread.Sleep(1000);
                    }
                }
            }
        }

        protected string GetExpirationDate()
        {
            try
            {
                // An empty string comes back when there is no expiration date or the license
                // lookup throws; "{0:d}" formats with the current culture's short date pattern.
                return License.GetLicense().ExpirationDate == null ? "" : string.Format("{0:d}", License.GetLicense().ExpirationDate.Value);
            }
            catch (Exception)
            {
                return "";
            }
        }

        protected string GetRegisteredCompany()
        {
            try
            {
                // Any exception from the license lookup is replaced by a fixed placeholder text.
                return License.GetLicense().RegisteredOrganization;
            }
            catch (Exception)
            {
                return "UNREGISTERED VERSION";
            }
        }
    }
}
