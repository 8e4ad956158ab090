using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    /// <summary>
    /// Tab container for a field's property and security tabs; it reads the "tab" request value on
    /// load.
    /// </summary>
    public class FieldDetails : System.Web.UI.UserControl
    {
        protected FieldProperty PropertyTab;
        protected Security SecurityTab;
        public string SelectedTab { get; set; }
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Reread on every load, so the request always overrides any value set earlier.
            SelectedTab = Request["tab"];
        }
    }
}
