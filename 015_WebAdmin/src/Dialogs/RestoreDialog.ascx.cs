/*
 * Code-behind for the restore dialog; the class declares no members.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin.Dialogs
{
  public class RestoreDialog : System.Web.UI.UserControl
  {
    
  }
}
