/*
 * A dialog page that reads its settings from JSON-encoded query string values, resolves a starting
 * folder and sends those settings to the browser as a startup script of JavaScript assignments.
 * OnLoad first sets up the dialog buttons, then calls DecodeQueryString to fill the public array
 * fields, passes the repository and start folder to the listing control, and finally registers the
 * output of GetInitializeScript. GetInitializeScript depends on DecodeQueryString having run
 * already. It uses the session's connection manager to look up the start entry and walk up from it
 * to the root.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Controls;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
	public class EntryPicker : DialogPage
	{
        private string m_breadcrumblabel;
        /// <summary>
        /// The start folder ID is kept as the first element. It comes from a StartLocationPath
        /// lookup or from the StartLocation query array, and stays unset when both fail.
        /// </summary>
        public int[] m_startLocation;
        public string m_repositoryName;
        public string m_pageTitle;
        public string[] m_validEntryTypes;
        public string[] m_validEntryTypesMsg;
        /// <summary>
        /// Several of these arrays are read only at index 0, with defaults used when they are
        /// empty.
        /// </summary>
        public int[] m_entriesPerPage;
        public int[] m_excludeEntryList;
        public string[] m_excludeErrorMsg;
        public string[] m_showEntryTypes;
        public bool[] m_allowMultipleSelect;
        protected string hDirection;

        public string BreadcrumbLabel
        {
            get
            {
                return m_breadcrumblabel;
            }
            set
            {
                m_breadcrumblabel = value;
            }
        }

        /// <summary>
        /// Returns 1 when the array is empty, the same default GetInitializeScript uses.
        /// </summary>
        public int StartLocation
        {
            get
            {
                if (m_startLocation.Length > 0)
                    return m_startLocation[0];
                else
                    return 1;
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            // Returns "right" only when the string table's "_DIRECTION" entry is exactly "rtl",
            // and "left" otherwise.
            hDirection = (StringTable.GetString("_DIRECTION") == "rtl") ? "right" : "left";
            myUpButton.ToolTip = StringTable.GetString("UP_FOLDER");
            OKFunc = "OKClick";
            ShowButtons = true;
            ShowCancel = true;
            base.OnLoad(e);
            System.Web.Script.Serialization.JavaScriptSerializer jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            // This must run before any later line reads the m_ fields, since it fills them from
            // the query string.
            DecodeQueryString(jsSerializer);
            this.Page.Title = m_pageTitle;
            myELC.RepositoryName = m_repositoryName;
            // The control's starting folder is set only when an ID was resolved, so otherwise it
            // keeps its own value.
            if (m_startLocation != null && m_startLocation.Length > 0)
                myELC.StartingFolderID = m_startLocation[0].ToString();   

            ClientScriptManager cs = this.Page.ClientScript;
            string script = GetInitializeScript();
            // The key includes ClientID, and ClientScriptManager ignores a second registration
            // with the same type and key.
            cs.RegisterStartupScript(GetType(), this.ClientID + "Initialize", script, true);
        }

        /// <summary>
        /// Builds a string of "Name=value;" JavaScript assignments. String values are
        /// JSON-serialized and lists are written as array literals.
        /// </summary>
        public string GetInitializeScript()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            System.Web.Script.Serialization.JavaScriptSerializer jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();

            bool first = true;
            string errMsg = "'Default Msg'";
            if (m_validEntryTypesMsg.Length > 0)
            {
                errMsg = "waWindow.GetEntryPickerErrorMsg([";
                foreach (string msg in m_validEntryTypesMsg)
                {
                    // The first flag puts a comma only between items. It is reset before each
                    // later list is built.
                    if (first) first = false; else errMsg += ",";
                    errMsg += jsSerializer.Serialize(StringTable.GetString(msg).ToUpper());
                }
                errMsg += "])";
            }

            string excludeMsg = "'Default exclude msg'";
            if (m_excludeErrorMsg.Length > 0)
            {
                // Only the first exclude message key is used.
                excludeMsg = jsSerializer.Serialize(StringTable.GetString(m_excludeErrorMsg[0]));
            }
            
            first = true;
            // The array literal is built by hand, so an empty type list gives "[]".
            string validEntry = "[";
            foreach (string type in m_validEntryTypes)
            {
                if (first) first = false; else validEntry += ",";
                validEntry += jsSerializer.Serialize(StringTable.GetString(type).ToUpper());
            }
            validEntry += "]";
            first = true;
            string showEntry = "[";
            foreach (string type in m_showEntryTypes)
            {
                if (first) first = false; else showEntry += ",";
                showEntry += jsSerializer.Serialize(StringTable.GetString(type).ToUpper());
            }
            showEntry += "]";
            
            sb.AppendFormat("RepositoryName={0};", jsSerializer.Serialize(m_repositoryName));
            // For example, {42} gives "StartLocation=[42];", while a null or empty array gives
            // "[1]".
            sb.AppendFormat("StartLocation={0};", "[" + (m_startLocation != null && m_startLocation.Length > 0 ? m_startLocation[0] : 1) + "]");
            sb.AppendFormat("EntriesPerPage={0};", "[" + (m_entriesPerPage.Length > 0 ? m_entriesPerPage[0] : 50) + "]");
            // Serializing false gives "false", so the default output is "[false]".
            sb.AppendFormat("AllowMultipleSelect={0};", "[" + jsSerializer.Serialize(m_allowMultipleSelect.Length > 0 ? m_allowMultipleSelect[0] : false) + "]");
            sb.AppendFormat("ValidEntryTypesMsg={0};", "[" + errMsg + "]");
            sb.AppendFormat("ExcludeErrorMsg={0};","[" + excludeMsg + "]");
            // The whole array is serialized as it is, so this assignment has no index-0 default.
            sb.AppendFormat("ExcludeEntryList={0};", jsSerializer.Serialize(m_excludeEntryList));
            sb.AppendFormat("ValidEntryTypes={0};", validEntry);
            sb.AppendFormat("ShowEntryTypes={0};", showEntry);

            int startLocation = m_startLocation != null && m_startLocation.Length > 0 ? m_startLocation[0] : 1;
            ConnectionManager conMan = ConnectionManager.GetConnectionManager(this.Page.Session);
            LFSO91Lib.ILFEntry tmpEntry;
            LFSO91Lib.LFDatabase tmpRepo;
            tmpRepo = conMan.GetRepositoryByName(m_repositoryName);
            tmpEntry = tmpRepo.GetEntryByID(startLocation);
            // The repository name and the entry's FullPath are joined directly, with no separator
            // added here.
            sb.AppendFormat("EntryFullPath={0};", jsSerializer.Serialize(m_repositoryName + tmpEntry.FullPath));

            // Collects IDs from the start entry up through ParentFolder until it reaches null,
            // then reverses them. For example, entry 42 in folder 7 under root 1 gives [42,7,1],
            // which becomes [1,7,42].
            List<int> path = new List<int>();
            while (tmpEntry != null)
            {
                path.Add(tmpEntry.ID);
                tmpEntry = tmpEntry.ParentFolder;
            }
            path.Reverse();
            sb.AppendFormat("PathToRootIDs={0};", jsSerializer.Serialize(path.ToArray()));
            return sb.ToString();
        }
        /// <summary>
        /// Each parameter is JSON text. Single strings go through DeserializeObject and then
        /// ConvertToType, while arrays are deserialized directly.
        /// </summary>
        private void DecodeQueryString(System.Web.Script.Serialization.JavaScriptSerializer serializer)
        {
            object dummy = null;
            dummy = serializer.DeserializeObject(Request.QueryString["RepositoryName"]);
            m_repositoryName = serializer.ConvertToType<string>(dummy);
            dummy = serializer.DeserializeObject(Request.QueryString["DlgTitle"]);
            // The title parameter is a string table key, and the shown text is its localized
            // value.
            m_pageTitle = Resources.StringTable.GetString(serializer.ConvertToType<string>(dummy));
            m_validEntryTypes = serializer.Deserialize<string[]>(Request.QueryString["ValidEntryTypes"]);
            m_validEntryTypesMsg = serializer.Deserialize<string[]>(Request.QueryString["ValidEntryTypesMsg"]);
            m_entriesPerPage = serializer.Deserialize<int[]>(Request.QueryString["EntriesPerPage"]);
            m_excludeEntryList = serializer.Deserialize<int[]>(Request.QueryString["ExcludeEntryList"]);
            m_excludeErrorMsg = serializer.Deserialize<string[]>(Request.QueryString["ExcludeErrorMsg"]);
            m_showEntryTypes = serializer.Deserialize<string[]>(Request.QueryString["ShowEntryTypes"]);
            m_allowMultipleSelect = serializer.Deserialize<bool[]>(Request.QueryString["AllowMultipleSelect"]);

            // StartLocationPath takes priority. Any failure here, such as a missing value,
            // unparsable text or a failed lookup, falls back to the StartLocation parameter.
            try
            {
                string decodedString = null;
                try
                {
                    // The first attempt reads the value as a quoted JSON string.
                    dummy = serializer.DeserializeObject(Request.QueryString["StartLocationPath"]);
                    decodedString = serializer.ConvertToType<string>(dummy);
                }
                catch (System.Exception)
                {
                    try
                    {
                        // The second attempt doubles each backslash, so a quoted path such as
                        // "\Folder\Sub" parses with literal backslashes instead of escape
                        // sequences.
                        dummy = serializer.DeserializeObject(Request.QueryString["StartLocationPath"].Replace("\\", "\\\\"));
                        decodedString = serializer.ConvertToType<string>(dummy);
                    }
                    catch (System.Exception)
                    {
                        // The last resort uses the raw query text unchanged.
                        decodedString = Request.QueryString["StartLocationPath"];
                    }
                }

                // Get repository
                ConnectionManager conMan = ConnectionManager.GetConnectionManager(this.Page.Session);
                // This relies on m_repositoryName having been decoded earlier in this method.
                LFSO91Lib.LFDatabase repo = conMan.GetRepositoryByName(m_repositoryName);

                // Try to parse the path
                LFSO91Lib.ILFEntry entry = repo.GetEntryByPath(decodedString);
                // A successful path lookup replaces any StartLocation query value.
                m_startLocation = new int[] { entry.ID };
            }
            catch (System.Exception)
            {
                // When StartLocation is also empty, m_startLocation is left as it was, and the
                // later defaults of 1 apply.
                if (!string.IsNullOrEmpty(Request.QueryString["StartLocation"]))
                {
                    m_startLocation = serializer.Deserialize<int[]>(Request.QueryString["StartLocation"]);
                }
            }
            
            // A missing label gives an empty string rather than a string table lookup.
            if (string.IsNullOrEmpty(Request.QueryString["BreadcrumbLabel"]))
            {
                m_breadcrumblabel = "";
            }
            else
            {   
                dummy = serializer.DeserializeObject(Request.QueryString["BreadcrumbLabel"]);
                m_breadcrumblabel = Resources.StringTable.GetString(serializer.ConvertToType<string>(dummy));
            }
        }

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.ImageButton myUpButton;
        protected EntryListingControl myELC;
	}
}
