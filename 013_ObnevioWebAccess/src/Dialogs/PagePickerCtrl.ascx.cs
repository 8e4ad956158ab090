/*
 * Wraps an "all pages" or "these pages" radio choice and a page-range textbox for the dialogs
 * above. The host page sets the starting range through DefaultPageRange and reads the parsed
 * choice back through SelectedPages.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Dialogs
{
    public class PagePickerCtrl : System.Web.UI.UserControl
    {
        protected Panel PagePickerContainer;
        protected RadioButton RadioAll;
        protected RadioButton RadioPages;
        protected TextBox PageRange;
        protected Label Label1;

        public List<int> SelectedPages
        {
            get
            {
                // Null means every page: it is returned whenever "Pages" is not checked. Otherwise
                // RangeTokenizer parses the typed range into page numbers.
                List<int> pages = null;
                if (RadioPages.Checked)
                    pages = RangeTokenizer.GetPages(PageRange.Text);
                return pages;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RadioAll.Text = Resources.StringTable.GetString("ALL");
            RadioPages.Text = Resources.StringTable.GetString("PAGES_PROMPT");
        }

        /// <summary>
        /// The getter and setter both work directly on the textbox text, so after the user edits
        /// it, the getter returns the edited text.
        /// </summary>
        public string DefaultPageRange
        {
            get
            {
                return PageRange.Text;
            }
            set
            {
                PageRange.Text = value;
            }
        }
    }
}
