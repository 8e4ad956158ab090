/*
 * Answers a change-user request by marking the response 401 Unauthorized and returning a fixed
 * "Access Denied" body.
 */
using System.Web;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;
using RepAccessInterface;
using System.Web.UI;
using System.Web.UI.HtmlControls;


namespace WebAdmin.QuickRetrieval
{
    public class AuthenticationService : QuickRetrievalType
    {

        public AuthenticationService() { }

        public AuthenticationService(HttpContext c)
        {
            this.Context = c;
        }

        public string ChangeUser()
        {
            // The status is set on the current response instead of being thrown, so the method
            // returns normally.
            Context.Response.StatusCode = 401; //Unauthorized
            return "Access Denied";
        }
        
        
    }
}
