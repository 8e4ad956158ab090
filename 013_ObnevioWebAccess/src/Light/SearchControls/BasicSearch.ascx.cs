/*
 * Provides the quick-search part of the search page: a text box plus four scope checkboxes for
 * text, names, fields and annotations. The page sets Database and then calls Initialize, which on
 * the first request checks the boxes from the user's stored quick-search flags. GetSearchQuery
 * turns the text into a parenthesised OR query over the checked scopes. LoadFromSearchDefinition
 * and BuildSearchDefinition move the same state into and out of a SearchDefinition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Obnevio.WebAccess.Common.Search;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Light.SearchControls
{
    public class BasicSearch : System.Web.UI.UserControl
    {
        /// <summary>
        /// Set by the page through Database before Initialize or GetSearchQuery, both of which read
        /// user settings for it.
        /// </summary>
        private LFSO91Lib.LFDatabase m_db;
        protected System.Web.UI.HtmlControls.HtmlInputText BasicInput;
        protected System.Web.UI.WebControls.CheckBox TextCheck;
        protected System.Web.UI.WebControls.CheckBox NamesCheck;
        protected System.Web.UI.WebControls.CheckBox FieldsCheck;
        protected System.Web.UI.WebControls.CheckBox AnnotationsCheck;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Initialize the controls

            TextCheck.Text = Resources.StringTable.GetString("TEXT");
            NamesCheck.Text = Resources.StringTable.GetString("NAMES");
            FieldsCheck.Text = Resources.StringTable.GetString("FIELDS");
            AnnotationsCheck.Text = Resources.StringTable.GetString("ANNOTATIONS");

            TextCheck.InputAttributes["value"] = "1";
            NamesCheck.InputAttributes["value"] = "1";
            FieldsCheck.InputAttributes["value"] = "1";
            AnnotationsCheck.InputAttributes["value"] = "1";
        }

        public void Initialize()
        {
            // A hidden control leaves its checkboxes untouched.
            if (!this.Visible)
                return;

            // Initialize CheckBoxes with the user saved search settings    
            if (!this.Page.IsPostBack)
            {
                WebAccessSession webAccessSession = WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase db = this.Database;
                Obnevio.WebAccess.Common.UserSettings.UserSettings settings
                    = webAccessSession.ConnectionManager.GetUserSettings(db);

                string strSearchFlags = settings.GetAttribute("[SEARCH]QuickSearchFlags");
                // Without a stored value the flags default to Text and Fields; a stored value must
                // parse as an integer or int.Parse throws. Each box is then checked when its bit
                // is set in the flags.
                Common.Search.SearchTypeFlags searchFlags = strSearchFlags != null ?
                    (Common.Search.SearchTypeFlags)int.Parse(strSearchFlags) : Common.Search.SearchTypeFlags.Text | Common.Search.SearchTypeFlags.Fields;

                TextCheck.Checked = ((int)searchFlags & (int)Common.Search.SearchTypeFlags.Text) > 0;
                NamesCheck.Checked = ((int)searchFlags & (int)Common.Search.SearchTypeFlags.Name) > 0;
                FieldsCheck.Checked = ((int)searchFlags & (int)Common.Search.SearchTypeFlags.Fields) > 0;
                AnnotationsCheck.Checked = ((int)searchFlags & (int)Common.Search.SearchTypeFlags.Annotations) > 0;
            }
        }

        public string GetSearchQuery()
        {
            WebAccessSession webAccessSession = WebAccessSession.GetSessionObject();
            Obnevio.WebAccess.Common.UserSettings.UserSettings settings
                    = webAccessSession.ConnectionManager.GetUserSettings(this.Database);
            // Partial matching is on unless the setting is exactly No, which includes the case
            // where the setting is missing.
            bool partial = !string.Equals(settings["[SETTINGS]SearchPartialMatches"], "No");

            if (string.IsNullOrEmpty(BasicInput.Value))
                return "";

            System.Text.StringBuilder query = new System.Text.StringBuilder();
            bool addOROperator = false;
            // Doubling embedded quotes keeps the text inside the quoted terms; He said "hi"
            // becomes He said ""hi"".
            string search = BasicInput.Value.Replace("\"", "\"\"");

            string partialMatchStart = "";
            string partialMatchEnd = "";
            if (partial)
            {
                partialMatchStart = "*";
                partialMatchEnd = "*";
            }

            // With no scope checked, the text scope is checked; this also changes what
            // BuildSearchDefinition records afterwards.
            if (!TextCheck.Checked && !NamesCheck.Checked && !FieldsCheck.Checked && !AnnotationsCheck.Checked)
            {
                TextCheck.Checked = true;
            }

            if (TextCheck.Checked)
            {
                query.Append("\"" + search + "\"");
                addOROperator = true;
            }

            if (NamesCheck.Checked)
            {
                if (addOROperator)
                    query.Append(" | ");
                else
                    addOROperator = true;

                query.Append("{LF:name=\"" + partialMatchStart + search + partialMatchEnd + "\", Type=\"DFS\"}");
            }

            if (FieldsCheck.Checked)
            {
                if (addOROperator)
                    query.Append(" | ");
                else
                    addOROperator = true;

                // For report with partial matching and Text plus Fields checked, the result is
                // ("report" | {[]:[]="*report*"} | {[]:[]="report"}). The exact field clause is
                // added only with partial matching.
                query.Append("{[]:[]=\"" + partialMatchStart + search + partialMatchEnd + "\"}");
                if (partial)
                    query.Append(" | {[]:[]=\"" + search + "\"}");
            }

            if (AnnotationsCheck.Checked)
            {
                if (addOROperator)
                    query.Append(" | ");
                else
                    addOROperator = true;

                // The doubled braces in the format are literal braces, and the same wrapped text
                // is searched in three annotation kinds.
                query.AppendFormat("{{LF:sticky=\"{0}\"}} | {{LF:callout=\"{0}\"}} | {{LF:textbox=\"{0}\"}}", partialMatchStart + search + partialMatchEnd);
            }

            // The outer parentheses keep these OR terms together when the page joins parts with &.
            if (addOROperator)
                return "(" + query.ToString() + ")";
            else
                return "";
        }

        /// <summary>
        /// The attribute argument is not used. An empty saved string leaves the text box as it was,
        /// and each box is checked only when its flag is exactly 1.
        /// </summary>
        public void LoadFromSearchDefinition(SearchDefinition def, SearchAttribute attribute)
        {
            if (!string.IsNullOrEmpty(def.BasicString))
            {
                BasicInput.Value = def.BasicString;
            }

            TextCheck.Checked = def.SearchText == "1";
            NamesCheck.Checked = def.SearchNames == "1";
            FieldsCheck.Checked = def.SearchFields == "1";
            AnnotationsCheck.Checked = def.SearchAnnotations == "1";
        }

        public void BuildSearchDefinition(SearchDefinition def, out List<SearchAttribute> attributesToAdd)
        {
            // This control adds no attributes, so the out list is null and only the definition's
            // own fields are written.
            attributesToAdd = null;
            def.BasicString = BasicInput.Value;
            def.SearchText = TextCheck.Checked ? "1" : "0";
            def.SearchNames = NamesCheck.Checked ? "1" : "0";
            def.SearchFields = FieldsCheck.Checked ? "1" : "0";
            def.SearchAnnotations = AnnotationsCheck.Checked ? "1" : "0";

        }

        public LFSO91Lib.LFDatabase Database
        {
            get
            {
                return m_db;
            }
            set
            {
                m_db = value;
            }
        }
    }
}
