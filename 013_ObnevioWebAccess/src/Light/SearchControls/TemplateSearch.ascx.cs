/*
 * Filters entries by the template assigned to them, using a dropdown whose values are -1 for any,
 * 0 for no template, and template IDs from the database. GetSearchQuery and BuildSearchDefinition
 * both parse the selected value and do nothing for a negative one. Otherwise they emit a template
 * ID condition or save the ID on a "Template" attribute, which LoadFromSearchDefinition selects
 * again.
 */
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
    public class TemplateSearch : UserControl
    {
        private LFSO91Lib.LFDatabase m_db;
        protected HtmlSelect TemplateSelect;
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

            // The two fixed options come first and the database templates follow; the list is
            // filled only when empty, and filling it needs Database to be set.
            if (TemplateSelect.Items.Count == 0)
            {
                TemplateSelect.Items.Add(new ListItem(Resources.StringTable.GetString("ANY_LOWERCASE"), "-1"));
                TemplateSelect.Items.Add(new ListItem(Resources.StringTable.GetString("NO_TEMPLATE_ASSIGNED"), "0"));

                LFSO91Lib.ILFCollection templates = Database.GetAllTemplatesEx(false);
                foreach (LFSO91Lib.LFTemplate template in templates)
                {
                    TemplateSelect.Items.Add(new ListItem(template.Name, template.ID.ToString()));
                }
            }
        }

        public string GetSearchQuery()
        {
            // int.Parse throws when the value is not a number; 0 is kept and gives
            // {LF:templateid=0}, which selects entries with no template.
            int id = int.Parse(TemplateSelect.Value);
            if (id < 0)
                return "";

            return @"{LF:templateid=" + id.ToString() + @"}";
        }

        public void LoadFromSearchDefinition(SearchDefinition def, SearchAttribute attribute)
        {
            foreach (SearchAttributeProp prop in attribute.Definition)
            {
                if (prop.Name == "TemplateID")
                {
                    // Sets the dropdown by value, so the saved ID has to match one of the listed
                    // options.
                    this.TemplateSelect.Value = prop.Value;
                }
            }
        }

        public void BuildSearchDefinition(SearchDefinition def, out List<SearchAttribute> attributesToAdd)
        {
            int id = int.Parse(TemplateSelect.Value);
            if (id < 0)
            {
                attributesToAdd = null;
                return;
            }

            attributesToAdd = new List<SearchAttribute>();

            List<SearchAttributeProp> props = new List<SearchAttributeProp>();
            props.Add(new SearchAttributeProp("TemplateID", id.ToString()));

            SearchAttribute attribute = new SearchAttribute();
            attribute.ID = "Template";
            attribute.Definition = props.ToArray();

            attributesToAdd.Add(attribute);
        }

        #endregion

    }
}
