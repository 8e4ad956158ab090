/*
 * Builds the dialog that sends repository entries to DocuSign for signature. On the first request
 * only, it reads the repository name and comma-separated entry IDs from the query string, works
 * out whether an audit reason is needed, and reads the user's DocuSign settings. It then gets the
 * DocuSign proxy and templates through CheckErrorConditions, which leaves for the account settings
 * page on configuration or credential errors. Last, it fills the template dropdown, the template
 * info map exposed as JSON by TemplateMap, and the list of documents. CheckErrorConditions must
 * run before BuildTemplateListDropdown because it is what fills m_envDefs.
 */
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using LFSO91Lib;
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.UserSettings;
using System.Web.Script.Serialization;
using DocusignIntegration.DocuSignAPI;
using DocusignIntegration;
using System.Linq;

namespace Obnevio.WebAccess.Dialogs
{
    public class SendDocusignEnvelope : DialogPage
    {
        #region Constants

        public const int MAX_LENGTH = 9000;

        #endregion

        #region Fields

        private string m_RepositoryName;
        /// <summary>
        /// Comma-separated entry IDs from the "i" query value. The first ID decides the parent
        /// folder, and every ID is listed as a document.
        /// </summary>
        private string m_ClientIdList;
        /// <summary>
        /// Template ID stored in user settings, restored as the dropdown selection when it still
        /// matches an item.
        /// </summary>
        private string m_lastSelectedTemplate;
        public string AuditReasonRequired;
        /// <summary>
        /// Set to "left"/"right", swapped when the string table gives an "rtl" direction.
        /// </summary>
        protected string hDirection;
        protected string opposite_hDirection;

        protected string DocuSignUsername;
        protected string DocuSignEmail;
        protected int ParentFolderId;
        protected string ParentFolderPath;



        /// <summary>
        /// Template info keyed by template ID string. Besides real IDs it holds the sentinel keys
        /// "-1" (free form), "-2" (no templates found) and "-3" (no template selected).
        /// </summary>
        Dictionary<string, object> m_templateDict = new Dictionary<string, object>();

        /// <summary>
        /// Filled by CheckErrorConditions and read by BuildTemplateListDropdown.
        /// </summary>
        protected EnvelopeTemplateDefinition[] m_envDefs; //all envs obtained from API

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlGenericControl OuterPanel;
        protected HtmlGenericControl AddDocumentErrorDivParent;
        protected HtmlGenericControl AddDocumentErrorDiv;
        protected Panel DocumentsDiv;
        protected DropDownList DSTemplateList;
        protected HtmlInputText TextBoxSubject;
        protected HtmlTextArea TextArea1;
        protected Literal UserNameList;
        protected Literal EmailList;
        #endregion

        #region Properties

        public string RepositoryName
        {
            get
            {
                return m_RepositoryName;
            }
            set
            {
                m_RepositoryName = value;
            }
        } // GetRepository

        /// <summary>
        /// Serializes m_templateDict to a JSON object on every read, so it reflects only the
        /// entries added during this request's load steps.
        /// </summary>
        public string TemplateMap
        {
            get
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                return serializer.Serialize(m_templateDict);
            }
        } // GetRepository

        #endregion

        #region Event Handlers

        protected override void OnLoad(EventArgs e)
        {
            if (StringTable.GetString("_DIRECTION") == "rtl")
            {
                hDirection = "right";
                opposite_hDirection = "left";
            }
            else
            {

                hDirection = "left";
                opposite_hDirection = "right";
            }

            this.OKFunc = "OKClick";
            this.OKName = StringTable.GetString("REQUEST_SIGNATURE");
            this.HelpFile = Configuration.GetHelpUrl("#Signing%20Documents%20via%20Docusign.htm");

            base.OnLoad(e);

            RepositoryName = Request.QueryString["r"];
            m_ClientIdList = Request.QueryString["i"];


            // The lookup and building work happens only on the initial GET. On postbacks and
            // callbacks, the DocuSign fields and m_templateDict stay unset.
            if (!IsPostBack && !IsCallback)
            {
                WebAccessSession WASession = WebAccessSession.GetSessionObject();
                LFDatabase repo = WASession.ConnectionManager.GetRepositoryByName(RepositoryName, false);

                UserSettings m_userSettings = WASession.ConnectionManager.GetUserSettings(repo);

                //Check if we need to make them sign an audit reason
                if (WASession.NeedAuditExport != null)
                    AuditReasonRequired = WASession.NeedAuditExport;
                else
                {
                    // The result is cached on the session as "True" or "False", so the
                    // repository's audit setup is queried once per session.
                    AuditReasonRequired = NeedsAuditReason(repo, Audit_Event.ADO_WF_EXPORT).ToString();
                    WASession.NeedAuditExport = AuditReasonRequired;

                }

                DocuSignIntegrationUtil.CheckUserAttribute(m_userSettings, WASession);

                SetParentFolderInfo(repo);
                // These must be read before CheckErrorConditions, which transfers away when either
                // one is blank.
                DocuSignUsername = m_userSettings["[Settings]DocuSignUsername"];
                DocuSignEmail = m_userSettings["[Settings]DocuSignEmail"];

                m_lastSelectedTemplate = m_userSettings["[DOCUSIGN]LastSelectedTemplated"];


                // Either ends the request with Server.Transfer or returns the proxy with m_envDefs
                // loaded.
                DSProxy dsProxy = CheckErrorConditions(WASession);

                LocalizeLabels();

                BuildAddressBookDatalistsEmpty();

                BuildTemplateListDropdown(dsProxy);

                AddFreeFormListItem(dsProxy);

                PopulateDocumentList();




            }
        } // OnLoad

        #endregion

        #region Methods

    
        /// <summary>
        /// Uses only the first entry ID. For "12,15", entry 12's parent folder ID and path are
        /// taken. An empty list keeps the root defaults (ID 1, path "\"). The entry object is
        /// disposed once the two values are read.
        /// </summary>
        private void SetParentFolderInfo(LFDatabase repo)
        {
            string[] clientIds = m_ClientIdList.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            ParentFolderId = 1;
            ParentFolderPath = "\\";

            if (clientIds != null && clientIds.Length > 0)
            {
                int id = int.Parse(clientIds[0]);
                LFSO91Lib.ILFEntry ent = (LFSO91Lib.ILFEntry)repo.GetEntryByID(id);
                ParentFolderId = ent.ParentFolder.ID;
                ParentFolderPath = ent.ParentFolder.FullPath;
                ent.Dispose();
            }

        }





        /// <summary>
        /// Free-form template info is always added under "-1", even though no "-1" item goes into
        /// the dropdown here.
        /// </summary>
        private void AddFreeFormListItem(DSProxy dsProxy)
        {
            m_templateDict["-1"] = DocuSignIntegrationUtil.GetDSTemplateInfoById(dsProxy, "-1");

        }




        private void BuildTemplateListDropdown(DSProxy dsProxy)
        {
            // Items are sorted by name using current-culture, case-insensitive comparison. Each
            // item's value is the template ID.
            foreach (EnvelopeTemplateDefinition envDef in m_envDefs.OrderBy(t => t.Name, StringComparer.CurrentCultureIgnoreCase))
            {
                DSTemplateList.Items.Add(new ListItem(envDef.Name, envDef.TemplateID));
            }

            // With no templates, the only item is the "-2" placeholder, and no saved selection is
            // restored.
            if (DSTemplateList.Items.Count == 0)
            {
                DSTemplateList.Items.Add(new ListItem(StringTable.GetString("DS_NO_TEMPLATES_FOUND"), "-2"));
                m_templateDict["-2"] = DocuSignIntegrationUtil.GetDSTemplateInfoById(dsProxy, "-2");
            }
            else
            {

                // The "-3" placeholder goes in at index 0, so it stays selected unless the saved
                // template is restored below.
                TurnToNoTemplateSelected(dsProxy);
                // If the saved ID is null, the dictionary indexer throws. If it is not in the
                // list, setting SelectedValue throws. Either exception is swallowed, leaving "-3"
                // selected, though the info may already have been stored.
                try
                {
                    m_templateDict[m_lastSelectedTemplate] = DocuSignIntegrationUtil.GetDSTemplateInfoById(dsProxy, m_lastSelectedTemplate);
                    DSTemplateList.SelectedValue = m_lastSelectedTemplate;
                }
                catch (Exception)
                {
                }
            }
        }



        private void TurnToNoTemplateSelected(DSProxy dsProxy)
        {
            DSTemplateList.Items.Insert(0, new ListItem(StringTable.GetString("DS_NOT_SELECT_TEMPLATE"), "-3"));
            m_templateDict["-3"] = DocuSignIntegrationUtil.GetDSTemplateInfoById(dsProxy, "-3");
        }

       




        /// <summary>
        /// Runs three checks in order: getting the proxy, checking that the username and email are
        /// set, and loading templates. Each failure path transfers to
        /// OpenSettingDocusignAccount.aspx. Template errors that are not credential related are
        /// only logged, and the proxy is still returned.
        /// </summary>
        private DSProxy CheckErrorConditions(WebAccessSession WASession)
        {
            DSProxy dsProxy = null;
            try
            {

              dsProxy = WASession.DocuSignProxy;

            }
            catch (Exception exp)
            {

                // Known configuration messages keep error type "0", and any other proxy exception
                // becomes "1". Both are passed as "et".
                var errorTypeNumber = "0";
                Logger.LogException(exp);

                
                // Matching is done by substring on the exception message text, so it depends on
                // the exact wording.
                if (!(exp.Message.Contains("The Docusign API user configuration is not valid.")
                    || exp.Message.Contains("Invalid URI: The URI is empty.")
                    || exp.Message.Contains("The API user is not configured correctly.")
                    || exp.Message.Contains("Web Access is not associated with a valid DocuSign API user account.")))
                {

                    errorTypeNumber = "1";
                }

                Server.Transfer(string.Format("OpenSettingDocusignAccount.aspx?r={0}&et={1}&dialog={2}", m_RepositoryName, errorTypeNumber, "myDialog"));

            } 
            if (string.IsNullOrWhiteSpace(DocuSignUsername) || string.IsNullOrWhiteSpace(DocuSignEmail))
            {
                Server.Transfer(string.Format("OpenSettingDocusignAccount.aspx?r={0}&dialog={1}", m_RepositoryName, "myDialog"));
            }

            try
            {
                m_envDefs = dsProxy.GetDocuSignTemplates();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                // Only these three messages, checked after trimming, count as credential failures
                // that send the user to the account settings page.
                bool cred = e.Message.Trim().StartsWith("The UserID does not have a valid membership in this Account.") || e.Message.Trim().StartsWith("This User lacks sufficient permissions. Fail to resolve SendOnBehalfOf user") || e.Message.Trim().StartsWith("The UserID did not identify a User in the system.");
                if (cred)
                {
                    Server.Transfer(string.Format("OpenSettingDocusignAccount.aspx?r={0}&dialog={1}", m_RepositoryName, "myDialog"));
                }

            }

            return dsProxy;
        }

        /// <summary>
        /// Emits empty datalists named "UserNameList" and "EmailList", so those elements exist with
        /// no suggestions.
        /// </summary>
        private void BuildAddressBookDatalistsEmpty()
        {
            UserNameList.Text = DocuSignIntegrationUtil.BuildDataListHTML(new List<string>(),  "UserNameList");
            EmailList.Text = DocuSignIntegrationUtil.BuildDataListHTML(new List<string>(), "EmailList");
        }



        private void LocalizeLabels()
        {
            TextBoxSubject.Value = StringTable.GetString("DS_NO_TEMPLATE_FREE_FORM_DEFAULT_SUBJECT");
            TextArea1.Value = StringTable.GetString("DS_NO_TEMPLATE_FREE_FORM_DEFAULT_TEXT");
        }



        /// <summary>
        /// Adds the ul with ID "DocumentList" even when there are no IDs. Unlike
        /// SetParentFolderInfo, empty pieces are not removed here, so every piece must parse as an
        /// integer.
        /// </summary>
        private void PopulateDocumentList()
        {
            HtmlGenericControl listElement = new HtmlGenericControl("ul");
            listElement.Attributes["class"] = "sortable list";
            listElement.ID = "DocumentList";
            DocumentsDiv.Controls.Add(listElement);

            if (!string.IsNullOrWhiteSpace(m_ClientIdList))
            {
                int[] clientIds = m_ClientIdList.Split(",".ToCharArray()).Select(x => int.Parse(x)).ToArray();
                
                WebAccessSession WASession = WebAccessSession.GetSessionObject();
                
                LFDatabase repo = WASession.ConnectionManager.GetRepositoryByName(RepositoryName, false);

                for(int i=0; i<clientIds.Length; i++)
                {

                    // Lookup failures here are outside the try and propagate out of the page.
                    LFSO91Lib.ILFEntry ent = (LFSO91Lib.ILFEntry)repo.GetEntryByID(clientIds[i]);

                    try
                    {
                        // Entries that fail the DocuSign check are skipped silently.
                        if (DocuSignIntegrationUtil.IsValidForDocuSign(ent, true))
                        {
                            var iconPath = "../../" + EntryHelper.GetIconPathFromEntry(ent.ID, repo, Server);
                            HtmlGenericControl docItem = DocuSignIntegrationUtil.BuildListItemFromEntry(repo, ent, iconPath);
                            listElement.Controls.Add(docItem);
                        }
                        
                    }
                    catch(Exception exep)
                    {
                        // Clearing the inline display value shows the error box. If several
                        // entries fail, the last message is the one left shown, and the loop goes
                        // on.
                        AddDocumentErrorDivParent.Style[HtmlTextWriterStyle.Display] = "";
                        AddDocumentErrorDiv.InnerHtml = exep.Message;
                    }

                }


            }


        }

        /// <summary>
        /// Returns true only when export-reason auditing is on for the connection and at least one
        /// audit reason is available for the given event.
        /// </summary>
        protected bool NeedsAuditReason(LFDatabase db, Audit_Event ae)
        {
            LFConnection con = db.CurrentConnection;

            bool isAudited = con.get_IsEventClassAudited(Audit_Event_Class.AEC_EXPORT_REASON);
            if (!isAudited)
            {
                return false;
            }

            ILFCollection reasons = con.GetAvailableAuditReasons(ae);
            bool isNotEmpty = reasons.Count > 0;
            if (!isNotEmpty)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
