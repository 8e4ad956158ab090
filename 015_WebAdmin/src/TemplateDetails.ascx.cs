/*
 * User control exposing the request's tab value. SecurityDisplay returns "" only when tab equals
 * "default" ignoring case, for example "Default". It returns "none" for any other value or when
 * tab is missing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebAdmin
{
    public partial class TemplateDetails : System.Web.UI.UserControl
    {
        public string SelectedTab
        {
            get
            {
                return Request["tab"];
            }
        }

        public string SecurityDisplay
        {
            get
            {
                if (SelectedTab == null || !SelectedTab.Equals("default", StringComparison.InvariantCultureIgnoreCase))
                    return "none";
                else
                    return "";
            }
        }
    }
}
