/*
 * User control with a public ISATTACH field. IsAttach renders "false" when the field is null or
 * empty and "true" for any other value, including the text "false".
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.RepositoryAccess;


namespace WebAdmin
{
    public partial class VolumeCreateAttach : System.Web.UI.UserControl
    {
        public string ISATTACH;
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        protected string IsAttach
        {
            get
            {
                if (String.IsNullOrEmpty(ISATTACH))
                    return "false";
                else
                    return "true";
            }
        }
    }
}
