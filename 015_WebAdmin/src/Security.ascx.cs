/*
 * User control for template or field security, holding assign-rights and effective-rights tabs. It
 * reads the selected tab from the request.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    public partial class Security : System.Web.UI.UserControl
    {
        protected AssignRights    AssignRightsTab;
        protected EffectiveRights EffectiveRightsTab;

        public SecurityType Type { get; set; }


        public string SelectedTab
        {
            get { return Request["tab"]; }
        }

        /// <summary>
        /// True only when the "tab" request value equals "default", ignoring case; a missing value
        /// gives false.
        /// </summary>
        public bool IsDefaultSecurity
        {
            get
            {
                string tab = SelectedTab;
                return ((tab != null) && (tab.Equals("default", StringComparison.InvariantCultureIgnoreCase)));
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        public enum SecurityType
        {
            Template,
            Field
        }
    }
}
