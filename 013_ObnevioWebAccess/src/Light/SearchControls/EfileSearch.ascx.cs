/*
 * Filters by electronic file extension, read from a text box that takes a list separated by commas
 * or semicolons. GetSearchQuery emits one extension condition per nonblank term, joined with OR
 * and put in parentheses when there is more than one. BuildSearchDefinition saves the normalized
 * list on an "Efile" attribute, and LoadFromSearchDefinition puts the saved list back into the
 * box.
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
    public class EfileSearch : UserControl
    {
        private LFSO91Lib.LFDatabase m_db;
        protected HtmlInputText EfileTypeInput;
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
        }

        public string GetSearchQuery()
        {
            StringBuilder builder = new StringBuilder();
            String join = " | ";

            bool hasFirst = false;
            bool hasMultiple = false;

            if (string.IsNullOrEmpty(EfileTypeInput.Value))
                return "";

            // Semicolons are replaced in the input itself, so the box shows comma-separated text
            // afterward. Quotes are doubled only in the query copy so they stay inside the quoted
            // value.
            EfileTypeInput.Value = EfileTypeInput.Value.Replace(";", ",");
            string term = EfileTypeInput.Value.Replace(@"""", @"""""");
            string[] terms = term.Split(',');

            foreach (string t in terms)
            {
                string trimmed = t.Trim();
                // Blank terms are skipped, so "pdf; ;doc" gives ({LF:ext="pdf"} | {LF:ext="doc"})
                // and a single term has no parentheses.
                if (trimmed.Length > 0)
                {
                    if (hasFirst)
                    {
                        builder.Append(join);
                        hasMultiple = true;
                    }
                    else
                        hasFirst = true;

                    builder.Append(@"{LF:ext=""" + trimmed + @"""}");

                }
            }

            if (hasMultiple)
                return @"(" + builder.ToString() + @")";
            else
                return builder.ToString();
        }

        public void LoadFromSearchDefinition(SearchDefinition def, SearchAttribute attribute)
        {
            foreach (SearchAttributeProp prop in attribute.Definition)
            {
                if (prop.Name == "ExtensionList")
                {
                    EfileTypeInput.Value = prop.Value;
                }
            }
        }

        public void BuildSearchDefinition(SearchDefinition def, out List<SearchAttribute> attributesToAdd)
        {
            if (string.IsNullOrEmpty(EfileTypeInput.Value))
            {
                attributesToAdd = null;
                return;
            }

            attributesToAdd = new List<SearchAttribute>();

            List<SearchAttributeProp> props = new List<SearchAttributeProp>();
            // WithEfile is always written as "1", but LoadFromSearchDefinition reads only
            // ExtensionList.
            props.Add(new SearchAttributeProp("WithEfile", "1"));
            // Entries are trimmed but empty ones are kept, e.g. "pdf; doc" is saved as "pdf,doc"
            // and "pdf,,doc" as "pdf,,doc".
            string[] terms = EfileTypeInput.Value.Replace(";", ",").Split(',');
            for (int i = 0; i < terms.Length; i++)
                terms[i] = terms[i].Trim();
            props.Add(new SearchAttributeProp("ExtensionList", string.Join(",", terms)));

            SearchAttribute attribute = new SearchAttribute();
            attribute.ID = "Efile";
            attribute.Definition = props.ToArray();

            attributesToAdd.Add(attribute);
        }

        #endregion

    }
}
