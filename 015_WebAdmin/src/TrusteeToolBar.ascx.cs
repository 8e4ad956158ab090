/*
 * Toolbar user control carrying three plain string settings that are stored as given without
 * validation. Only ToolbarHelpID is used here: Page_Load copies it to the help button.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebAdmin
{
    public partial class TrusteeToolBar : System.Web.UI.UserControl
    {
        /// <summary>
        /// ToolbarHelpID must already be assigned when this control's Load runs; otherwise the help
        /// button receives null.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            HelpBtn.HelpID = ToolbarHelpID;
        }
        private string m_ToolbarType;
        public string ToolbarType
        {
            get
            {
                return m_ToolbarType;
            }
            set
            {
                m_ToolbarType = value;
            }
        }

        private string m_NeedAddRemoveNamedUserButton;

        public string NamedUserButton
        {
            get
            {
                return m_NeedAddRemoveNamedUserButton;
            }
            set
            {
                m_NeedAddRemoveNamedUserButton = value;
            }
        }

        private string m_ToolbarHelpID;
        public string ToolbarHelpID
        {
            get
            {
                return m_ToolbarHelpID;
            }
            set
            {
                m_ToolbarHelpID = value;
            }
        }

    }
}
