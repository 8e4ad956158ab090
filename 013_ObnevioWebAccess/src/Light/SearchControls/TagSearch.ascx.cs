/*
 * Filters entries by tags chosen in a multi-select list, requiring either at least one or all of
 * them. Initialize fills the list from the current connection's authorized tags, which needs
 * Database set first. GetSearchQuery matches by tag name, while BuildSearchDefinition saves tag
 * IDs with the join mode on a "Tags" attribute. LoadFromSearchDefinition selects items by those
 * IDs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Search;
using Obnevio.WebAccess.Common;

using Resources = Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Light.SearchControls
{
    public class TagSearch : UserControl
    {
        private LFSO91Lib.LFDatabase m_db;
        protected HtmlSelect TagList;
        protected RadioButton OneButton;
        protected RadioButton AllButton;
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
            OneButton.Text = Resources.StringTable.GetString("AT_LEAST_ONE");
            AllButton.Text = Resources.StringTable.GetString("ALL_LOWERCASE");
        }

        #region ISearchControl Members

        public void Initialize()
        {
            if (!this.Visible)
                return;

            // The list is filled only when empty; each item shows the tag name and carries the tag
            // ID as its value.
            if (TagList.Items.Count == 0)
            {
                LFSO91Lib.ILFCollection tags = Database.CurrentConnection.GetAuthorizedTags();
                foreach (LFSO91Lib.LFTag tag in tags)
                {
                    TagList.Items.Add(new ListItem(tag.Name, tag.ID.ToString()));
                }
            }
        }

        public string GetSearchQuery()
        {
            StringBuilder builder = new StringBuilder();
            // The at-least-one button gives OR; when it is not checked the conditions are joined
            // with AND.
            String join = OneButton.Checked ? " | " : " & ";

            bool hasFirst = false;
            bool hasMultiple = false;

            foreach (ListItem item in this.TagList.Items)
            {
                if (item.Selected)
                {
                    if (hasFirst)
                    {
                        builder.Append(join);
                        hasMultiple = true;
                    }
                    else
                        hasFirst = true;

                    // The query uses the tag's display text, with quotes doubled, e.g. two tags A
                    // and B with All give ({LF:tags="A"} & {LF:tags="B"}). With nothing selected
                    // the result is an empty string.
                    builder.Append(@"{LF:tags=""" + item.Text.Replace(@"""", @"""""") + @"""}");
                }
            }

            if (hasMultiple)
                return @"(" + builder.ToString() + ")";
            else
                return builder.ToString();
        }

        public void LoadFromSearchDefinition(SearchDefinition def, SearchAttribute attribute)
        {
            foreach (SearchAttributeProp prop in attribute.Definition)
            {
                if (prop.Name == "Join")
                {
                    if (prop.Value == "And")
                    {
                        OneButton.Checked = false;
                        AllButton.Checked = true;
                    }
                    else if (prop.Value == "Or")
                    {
                        AllButton.Checked = false;
                        OneButton.Checked = true;
                    }
                }
                else if (prop.Name == "TagList")
                {
                    // IDs are matched against item values; FindByValue returns null for a tag no
                    // longer listed, and such a tag is skipped.
                    string[] ids = prop.Value.Split(',');
                    // Clears any existing selection first, so only the saved IDs end up selected.
                    TagList.SelectedIndex = -1;
                    foreach (string id in ids)
                    {
                        ListItem found = TagList.Items.FindByValue(id);
                        if (found != null)
                            found.Selected = true;
                    }
                }

            }
        }

        public void BuildSearchDefinition(SearchDefinition def, out List<SearchAttribute> attributesToAdd)
        {
            // SelectedIndex below zero means no tag is selected, so no attribute is produced.
            if (TagList.SelectedIndex < 0)
            {
                attributesToAdd = null;
                return;
            }

            List<string> selected = new List<string>();
            foreach (ListItem item in this.TagList.Items)
            {
                if (item.Selected)
                    selected.Add(item.Value);
            }


            attributesToAdd = new List<SearchAttribute>();

            List<SearchAttributeProp> props = new List<SearchAttributeProp>();
            // And is saved when the all button is checked and Or otherwise, matching the values
            // LoadFromSearchDefinition looks for.
            props.Add(new SearchAttributeProp("Join", AllButton.Checked ? "And" : "Or"));
            props.Add(new SearchAttributeProp("TagList", string.Join(",", selected.ToArray())));

            SearchAttribute attribute = new SearchAttribute();
            attribute.ID = "Tags";
            attribute.Definition = props.ToArray();

            attributesToAdd.Add(attribute);
        }

        #endregion

    }
}
