/*
 * Builds the settings panel for importing Outlook messages. Saved option bits pick the attachment
 * handling and two check boxes, and a saved template name picks the default template. On the first
 * request, OnLoad fills the template list from the repository named by the "db" query parameter
 * and then loads the saved values. Three public methods serialize repository data to JSON:
 * template-to-field lists, field names and types, and saved per-field values. Each call looks up
 * the repository again through GetCurrentDB and runs fresh queries. UserSettings must be assigned
 * before the first load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Web.Util;
using System.Web.Script.Serialization;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public class ImportOutlookFiles : System.Web.UI.UserControl
    {
        Common.UserSettings.UserSettings m_userSettings;
        protected Label AttachmentsLabel;
        protected DropDownList AttachmentsDropDown;
        protected CheckBox ApplyFieldsToAttachments;
        protected CheckBox FileDistributionList;
        protected Label TemplateLabel;
        protected DropDownList TemplatesDropDown;
        protected CheckBox MakeSelectedTemplateDefault;

        /// <summary>
        /// Per-field values are stored under this prefix followed by the field name. The option
        /// bits and the default template name each use a key of their own.
        /// </summary>
        protected static readonly string BASE_FIELDS_KEY = "[SETTINGS]MsgImp_Field_";
        protected static readonly string OPTIONS_FLAG_KEY = "[SETTINGS]MsgImp_OptionFlags";
        protected static readonly string TEMPLATE_NAME_KEY = "[SETTINGS]MsgImp_Template";

        /// <summary>
        /// Single-bit masks (16, 32, 256, 512) that are combined inside the integer stored under
        /// OPTIONS_FLAG_KEY.
        /// </summary>
        private const int WAMSGOPTS_EXTRACT_FILES = 16;
        private const int WAMSGOPTS_EXTRACT_FILES_SEPARATELY = 32;
        private const int WAMSGOPTS_ATTACHMENTS_GET_FIELDS = 256;
        private const int WAMSGOPTS_EXTRACT_DISTRIBUTION_LIST = 512;

        protected HiddenField FieldMappings;

        /// <summary>
        /// Set from the "db" query parameter at the end of OnLoad, so RepositoryName is null until
        /// then.
        /// </summary>
        private string m_RepositoryName = null;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            AttachmentsLabel.Text = Resources.StringTable.GetString("ATTACHMENTS") + ":";
            // On postback, the items come back from view state, so adding only when the list is
            // empty avoids duplicates. LoadValues selects by index 0 to 2, so this order must
            // stay.
            if (AttachmentsDropDown.Items.Count == 0)
            {
                AttachmentsDropDown.Items.Add(new ListItem(Resources.StringTable.GetString("ATTACHMENTS_LEAVE_IN"), "1"));
                AttachmentsDropDown.Items.Add(new ListItem(Resources.StringTable.GetString("ATTACHMENTS_FILE_SEPARATELY"), "2"));
                AttachmentsDropDown.Items.Add(new ListItem(Resources.StringTable.GetString("ATTACHMENTS_LEAVE_IN_AND_FILE_SEPARATELY"), "3"));
            }
            ApplyFieldsToAttachments.Text = Resources.StringTable.GetString("APPLY_FIELDS_TO_ATTACHMENTS");
            FileDistributionList.Text = Resources.StringTable.GetString("FILE_DISTRIBUTION_LIST");
            TemplateLabel.Text = Resources.StringTable.GetString("TEMPLATES") + ":";
            MakeSelectedTemplateDefault.Text = Resources.StringTable.GetString("MAKE_SELECTED_DEFAULT_FOR_EMAIL");
           

            if (!Page.IsPostBack)
            {
                // The template list must be filled before LoadValues, which selects the saved
                // template among its items.
                PopulateTemplateDropdown();
                LoadValues();
            }
            // Runs on every request, after the first-load work above.
            m_RepositoryName = Request.QueryString["db"];
        }

        /// <summary>
        /// The name of the repository we're accessing.
        /// </summary>
        public string RepositoryName
        {
            get { return m_RepositoryName; }
        }

        /// <summary>
        /// Populates TemplatesDropDown with IDs and names of all of the templates in the repository.
        /// </summary>
        private void PopulateTemplateDropdown()
        {
            // Each item shows the template name and carries its ID as the value, in the name order
            // returned by the query.
            List<Pair<int, string>> templates = GetAllTemplatesIDName(GetCurrentDB());
            foreach (Pair<int, string> template in templates)
            {
                TemplatesDropDown.Items.Add(new ListItem(template.Second, template.First.ToString()));
            }
        }

        /// <summary>
        /// Gets a list of all existing template's ID and names.
        /// </summary>
        private static List<Pair<int, string>> GetAllTemplatesIDName(LFSO91Lib.ILFDatabase db)
        {
            // Runs one query over lf.Pset and reads columns by index 1 and 2 of each row. A null
            // column leaves the ID at 0 or the name at "".
            List<Pair<int, string>> returnList = new List<Pair<int, string>>();
            string sqlPsets =
              string.Format("select pset_id,pset_name from lf.Pset order by pset_name");
            LFSO91Lib.LFQuery query = db.CreateQuery();
            query.Command = sqlPsets;
            query.BeginSearch(true);

            LFSO91Lib.ILFQueryResult result = query.GetResult();
            long nColCount = result.ColumnCount;

            if (nColCount >= 1)
            {
                while (result.Next())
                {
                    int psetid = 0;
                    string psetname = "";
                    LFSO91Lib.LFQueryColumn col1 = (LFSO91Lib.LFQueryColumn)result.GetColumnByIndex(1);
                    if (col1 != null && !col1.IsNull)
                    {
                        psetid = int.Parse(col1.String);
                    }
                    LFSO91Lib.LFQueryColumn col2 = (LFSO91Lib.LFQueryColumn)result.GetColumnByIndex(2);
                    if (col2 != null && !col2.IsNull)
                    {
                        psetname = col2.String;
                    }
                    // Rows without a usable ID or name are left out, so a template with ID 0 is
                    // never listed.
                    if (psetid != 0 && psetname != "")
                    {
                        returnList.Add(new Pair<int, string>(psetid, psetname));
                    }
                }
            }
            // The query object is disposed here, after all rows have been read.
            query.Dispose();
            return returnList;
        }

        /// <summary>
        /// Returns the Json of the dictionary of template IDs and their names and fields.
        /// </summary>
        public string GetTemplateMapJson()
        {
            // Result shape, keyed by template ID as text:
            // {"12":{"name":"Invoice","fields":[3,7]}}.
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            Dictionary<string, object> returnDictionary = new Dictionary<string, object>();

            LFSO91Lib.ILFDatabase db = GetCurrentDB();

            List<Pair<int, string>> idNameLst = GetAllTemplatesIDName(db);
            Dictionary<string, List<int>> idFieldIdLstDict = GetTemplateFieldDict(db);
            foreach (Pair<int, string> templateIdName in idNameLst)
            {
                Dictionary<string, object> templateDict = new Dictionary<string, object>();
                templateDict["name"] = templateIdName.Second;

                // A template with no rows in lf.pset_props still appears, with an empty "fields"
                // array.
                if (idFieldIdLstDict.ContainsKey(templateIdName.First.ToString()))
                {
                    templateDict["fields"] = idFieldIdLstDict[templateIdName.First.ToString()].ToArray();
                }
                else
                {
                    templateDict["fields"] = new int[] { };
                }
                returnDictionary[templateIdName.First.ToString()] = templateDict;
            }

            return serializer.Serialize(returnDictionary);
        }

        /// <summary>
        /// Gets a dictionary of template ID to a list of template field IDs.
        /// </summary>
        /// <returns>Dictionary(templateID,List&lt;templateFieldID &gt;)</returns>
        private static Dictionary<string, List<int>> GetTemplateFieldDict(LFSO91Lib.ILFDatabase db)
        {
            // Each row of lf.pset_props links one field ID to one template ID; rows are grouped
            // into one list per template.
            string sqlPsets =
              string.Format("select pset_id,prop_id from lf.pset_props");
            LFSO91Lib.LFQuery query = db.CreateQuery();
            query.Command = sqlPsets;
            query.BeginSearch(true);

            LFSO91Lib.ILFQueryResult result = query.GetResult();
            long nColCount = result.ColumnCount;
            // Keys are template IDs as strings, matching the ToString lookups in
            // GetTemplateMapJson.
            Dictionary<string, List<int>> returnDict = new Dictionary<string, List<int>>();
            if (nColCount >= 1)
            {
                while (result.Next())
                {
                    LFSO91Lib.LFQueryColumn col1 = (LFSO91Lib.LFQueryColumn)result.GetColumnByIndex(1);
                    LFSO91Lib.LFQueryColumn col2 = (LFSO91Lib.LFQueryColumn)result.GetColumnByIndex(2);
                    // -1 marks a null column. A row without a template ID is skipped. A row whose
                    // field ID is null still creates an empty list for its template.
                    int psetid = -1;
                    int psetfieldid = -1;
                    if (col1 != null && !col1.IsNull)
                    {
                        psetid = int.Parse(col1.String);
                    }
                    if (col2 != null && !col2.IsNull)
                    {
                        psetfieldid = int.Parse(col2.String);
                    }
                    if (psetid != -1)
                    {
                        // The first row seen for a template creates its list; later rows append to
                        // it.
                        if (!returnDict.ContainsKey(psetid.ToString()))
                        {
                            returnDict.Add(psetid.ToString(), new List<int>());
                        }
                        if (psetfieldid != -1)
                        {

                            List<int> idlst = returnDict[psetid.ToString()];
                            idlst.Add(psetfieldid);
                        }
                    }
                }
            }

            query.Dispose();
            return returnDict;

        }

        public LFSO91Lib.ILFDatabase GetCurrentDB()
        {
            // The repository name is re-read from the query string on each call and resolved
            // through the session's connection manager.
            string strRepository = Request.QueryString["db"];
            Common.Util.WebAccessSession session = Common.Util.WebAccessSession.GetSessionObject();
            return session.ConnectionManager.GetRepositoryByName(strRepository);
        }

        /// <summary>
        /// Returns a json of the mapping of template field IDs to their names and types.
        /// </summary>
        public string GetFieldMapJson()
        {
            // Result shape, keyed by field ID as text: {"3":{"name":"Sender","fieldtype":n}},
            // where fieldtype is the field's Type cast to int.
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            Dictionary<string, object> IdMetadataDict = new Dictionary<string, object>();
            LFSO91Lib.ILFDatabase db = GetCurrentDB();
            LFSO91Lib.ILFCollection fields = db.GetAllTemplateFields();
            foreach (LFSO91Lib.ILFTemplateField field in fields)
            {
                Dictionary<string, object> fieldDict = new Dictionary<string, object>();
                fieldDict["name"] = field.Name;
                fieldDict["fieldtype"] = (int)field.Type;
                IdMetadataDict[field.ID.ToString()] = fieldDict;
            }
            return serializer.Serialize(IdMetadataDict);

        }

        /// <summary>
        /// Returns a Json of the initial value specified in the settings.
        /// </summary>
        /// <returns>A Json string</returns>
        public string GetInitialValuesJson()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            Dictionary<string, object> returnDictionary = new Dictionary<string, object>();

            // The saved default template is found by name, because the name is what is stored.
            string templateName = m_userSettings[TEMPLATE_NAME_KEY];

            LFSO91Lib.ILFDatabase db = GetCurrentDB();
            if (!string.IsNullOrEmpty(templateName))
            {

                // If the lookup throws, the exception is swallowed and "templateID" is left out,
                // but the field mapping below is still built.
                try
                {
                    LFSO91Lib.ILFTemplate template = db.GetTemplateByName(templateName);
                    returnDictionary["templateID"] = template.ID.ToString();
                }
                catch (Exception)
                {
                }
            }

            Dictionary<string, object> valueMapping = new Dictionary<string, object>();

            LFSO91Lib.ILFCollection filedcoll = db.GetAllTemplateFields();
            //switching to use indexer based iteration because this needs to work in framework 3.5. 

            for (int i = 1; i <= filedcoll.Count; ++i)
            {
                // The loop runs from 1 to Count, so the collection is 1-based. Each field's
                // setting key is the prefix plus its name; for example, field "Sender" reads
                // [SETTINGS]MsgImp_Field_Sender.
                LFSO91Lib.ILFTemplateField field = filedcoll[i] as LFSO91Lib.ILFTemplateField;
                string settingkey = string.Format("{0}{1}", BASE_FIELDS_KEY, field.Name);
                string initialValue = m_userSettings[settingkey];
                // Only fields with a non-empty saved value are added, keyed by field name rather
                // than ID. Result: {"templateID":"12","mapping":{"Sender":"..."}}.
                if (!string.IsNullOrEmpty(initialValue))
                {
                    valueMapping[field.Name] = initialValue;
                }
            }
            returnDictionary["mapping"] = valueMapping;
            return serializer.Serialize(returnDictionary);
        }


        protected void LoadValues()
        {
           
            // If the setting is missing or not a number, TryParse leaves flags at 0, so every test
            // below fails.
            int flags = 0;
            int.TryParse(m_userSettings[OPTIONS_FLAG_KEY], out flags);

            //Parse the bitmasks for extracting msg files.
            if ((flags & (WAMSGOPTS_EXTRACT_FILES | WAMSGOPTS_EXTRACT_FILES_SEPARATELY)) ==
                        (WAMSGOPTS_EXTRACT_FILES | WAMSGOPTS_EXTRACT_FILES_SEPARATELY))
            {
                // Both extraction bits together (16 | 32 = 48) select the third item. For example,
                // flags 304 = 256 + 32 + 16 lands here.
                AttachmentsDropDown.Items[2].Selected = true;
            }
            else
                if ((flags & WAMSGOPTS_EXTRACT_FILES) == WAMSGOPTS_EXTRACT_FILES)
                {
                    // Only the 16 bit selects the first item. Only the 32 bit (below) selects the
                    // second. With neither bit set, no item is marked selected, and the list shows
                    // its first item by default.
                    AttachmentsDropDown.Items[0].Selected = true;
                }
                else
                    if ((flags & WAMSGOPTS_EXTRACT_FILES_SEPARATELY) == WAMSGOPTS_EXTRACT_FILES_SEPARATELY)
                    {
                        AttachmentsDropDown.Items[1].Selected = true;
                    }

            // With flags 304, this box is checked because the 256 bit is set, and the next one
            // stays unchecked because the 512 bit is clear.
            ApplyFieldsToAttachments.Checked = (flags & WAMSGOPTS_ATTACHMENTS_GET_FIELDS) ==
                                               WAMSGOPTS_ATTACHMENTS_GET_FIELDS;
            FileDistributionList.Checked = (flags & WAMSGOPTS_EXTRACT_DISTRIBUTION_LIST) ==
                                           WAMSGOPTS_EXTRACT_DISTRIBUTION_LIST;

            // Null when no default template is saved, in which case no item matches below.
            string templateName = m_userSettings[TEMPLATE_NAME_KEY];

            // Matches on the displayed name with a case-sensitive comparison. The first match is
            // selected and also ticks the make-default box. If nothing matches, both are left as
            // they were.
            foreach (ListItem item in TemplatesDropDown.Items)
            {
                if (string.Equals(item.Text, templateName))
                {
                    item.Selected = true;
                    MakeSelectedTemplateDefault.Checked = true;
                    break;
                }
            }
        }

        public Common.UserSettings.UserSettings UserSettings
        {
            get { return m_userSettings; }
            set { m_userSettings = value; }
        }

    }

}
