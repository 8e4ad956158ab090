/*
 * User control exposing the request's ids value as FieldIDs, which is null when the request has
 * none.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.RepositoryAccess;

namespace WebAdmin
{
    public partial class TemplateProperty : System.Web.UI.UserControl
    {
        public string FieldIDs
        {
            get
            {
                return Request["ids"];
            }
        }
    }
}
