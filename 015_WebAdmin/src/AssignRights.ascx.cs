/*
 * Code-behind for a rights-assignment user control that holds four jq grid controls: one for
 * trustees, two for assigned template and field rights, and one for template field rights.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    /// <summary>
    /// The code-behind does no work of its own; the grids are filled by the grid controls or their
    /// markup.
    /// </summary>
    public class AssignRights : System.Web.UI.UserControl
    {
        protected GridControl_jq TrusteeGrid;
        protected GridControl_jq AssignedTemplateRightsGrid;
        protected GridControl_jq AssignedFieldRightsGrid;
        protected GridControl_jq TemplateFieldRightsGrid;
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
