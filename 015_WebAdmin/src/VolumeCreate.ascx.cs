/*
 * Code-behind for the volume-creation control, which only exposes its VolumeCreateAttach dialog.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    public class VolumeCreate : System.Web.UI.UserControl
    {
        protected VolumeCreateAttach VolCreateDlg;
    }
}
