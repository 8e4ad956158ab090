/*
 * Code-behind for the effective-rights control, holding three jq grids for template, field and
 * template-field rights. Its init and load steps add nothing to the base.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    public class EffectiveRights : System.Web.UI.UserControl
    {
        protected GridControl_jq TemplateEffectiveRightsGrid;
        protected GridControl_jq FieldEffectiveRightsGrid;
        protected GridControl_jq TemplateFieldEffectiveRightsGrid;
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);

        }
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
