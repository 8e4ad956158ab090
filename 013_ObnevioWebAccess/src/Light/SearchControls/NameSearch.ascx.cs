/*
 * Filters entries by name, matching either the exact text or text that contains it. GetSearchQuery
 * builds a name condition over both documents and folders, and BuildSearchDefinition saves the raw
 * text with the comparison mode on a "Name" attribute. LoadFromSearchDefinition puts both back
 * into the form.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common.Search;
using Obnevio.WebAccess.Common;

using Resources = Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Light.SearchControls
{
    public class NameSearch : UserControl
    {
        private LFSO91Lib.LFDatabase m_db;
        protected HtmlInputText NameInput;
        protected RadioButton ExactlyButton;
        protected RadioButton ContainsButton;
        #region Properties

        public LFSO91Lib.LFDatabase Database
        {
            get { return m_db; }
            set { m_db = value; }
        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ContainsButton.Text = Resources.StringTable.GetString("CONTAINS");
            ExactlyButton.Text = Resources.StringTable.GetString("EXACTLY_LOWERCASE");
        }

        #region ISearchControl Members

        public void Initialize()
        {
            if (!this.Visible)
                return;
        }

        public string GetSearchQuery()
        {
            if (string.IsNullOrEmpty(NameInput.Value))
                return "";

            // Doubling the quotes keeps any quote the user types inside the quoted query value.
            string term = NameInput.Value.Replace("\"", "\"\"");

            // Contains wraps the term in wildcards, e.g. report becomes *report*; the exact mode
            // uses the text as typed.
            if (ContainsButton.Checked)
                term = @"*" + term + @"*";

            // Type="DFS" covers documents and folders alike, and EntryTypeSearch adds its own
            // condition when narrower results are wanted.
            return @"{LF:name=""" + term + @""", Type=""DFS""}";
        }

        public void LoadFromSearchDefinition(SearchDefinition def, SearchAttribute attribute)
        {
            foreach (SearchAttributeProp prop in attribute.Definition)
            {
                if (prop.Name == "String")
                {
                    NameInput.Value = prop.Value;
                }
                else if (prop.Name == "Comparison")
                {
                    // A Comparison value other than these two leaves both radio buttons as they
                    // were.
                    if (prop.Value == "Exactly")
                    {
                        ContainsButton.Checked = false;
                        ExactlyButton.Checked = true;
                    }
                    else if (prop.Value == "Contains")
                    {
                        ExactlyButton.Checked = false;
                        ContainsButton.Checked = true;
                    }
                }

            }
        }

        public void BuildSearchDefinition(SearchDefinition def, out List<SearchAttribute> attributesToAdd)
        {
            if (string.IsNullOrEmpty(NameInput.Value))
            {
                attributesToAdd = null;
                return;
            }

            attributesToAdd = new List<SearchAttribute>();

            List<SearchAttributeProp> props = new List<SearchAttributeProp>();
            // Contains is saved whenever the exact button is not checked, and the text is saved as
            // typed, without quote doubling.
            props.Add(new SearchAttributeProp("Comparison", ExactlyButton.Checked ? "Exactly" : "Contains"));
            props.Add(new SearchAttributeProp("String", NameInput.Value));

            SearchAttribute attribute = new SearchAttribute();
            attribute.ID = "Name";
            attribute.Definition = props.ToArray();

            attributesToAdd.Add(attribute);
        }

        #endregion

    }
}
