/*
 * Limits results to documents, to folders, or to both, using a dropdown whose option values are
 * DFS, DS and FS. GetSearchQuery adds a type condition only for DS or FS, and
 * BuildSearchDefinition saves the choice on an "EntryType" attribute as Document or Folder.
 * LoadFromSearchDefinition maps those words back to the option values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common.Search;
using Obnevio.WebAccess.Common;

using Resources = Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Light.SearchControls
{
    public class EntryTypeSearch : UserControl
    {
        private LFSO91Lib.LFDatabase m_db;
        protected HtmlSelect TypeSelect;
        #region Properties

        public LFSO91Lib.LFDatabase Database
        {
            get { return m_db; }
            set { m_db = value; }
        }
        #endregion

        #region ISearchControl Members

        public void Initialize()
        {
            if (!this.Visible)
                return;

            // Options are added only to an empty list, so calling this again adds no duplicates.
            if (TypeSelect.Items.Count == 0)
            {
                TypeSelect.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENTS_AND_FOLDERS"), "DFS"));
                TypeSelect.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENTS_ONLY"), "DS"));
                TypeSelect.Items.Add(new ListItem(Resources.StringTable.GetString("FOLDERS_ONLY"), "FS"));
            }
        }

        public string GetSearchQuery()
        {
            // Default handled in NameSearch control
            if (TypeSelect.Value == "DFS")
                return "";

            // Else specify type
            return @"{LF:name=""*"", Type=""" + TypeSelect.Value.Replace(@"""", @"""""") + @"""}";
        }

        public void LoadFromSearchDefinition(SearchDefinition def, SearchAttribute attribute)
        {
            foreach (SearchAttributeProp prop in attribute.Definition)
            {
                if (prop.Name == "Type")
                {
                    string val = "DFS";
                    // Any Type value other than Folder or Document resets the dropdown to both
                    // types; with no Type prop at all the selection is left unchanged.
                    if (prop.Value == "Folder")
                        val = "FS";
                    else if (prop.Value == "Document")
                        val = "DS";

                    TypeSelect.Value = val;
                }

            }
        }

        public void BuildSearchDefinition(SearchDefinition def, out List<SearchAttribute> attributesToAdd)
        {
            if (TypeSelect.Value == "DFS")
            {
                attributesToAdd = null;
                return;
            }

            attributesToAdd = new List<SearchAttribute>();

            List<SearchAttributeProp> props = new List<SearchAttributeProp>();
            // Every value other than DFS and FS is saved as Document.
            props.Add(new SearchAttributeProp("Type", TypeSelect.Value == "FS" ? "Folder" : "Document"));

            SearchAttribute attribute = new SearchAttribute();
            attribute.ID = "EntryType";
            attribute.Definition = props.ToArray();

            attributesToAdd.Add(attribute);
        }

        #endregion

    }
}
