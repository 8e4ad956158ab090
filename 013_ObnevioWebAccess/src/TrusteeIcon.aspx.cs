/*
 * Returns a GIF icon for a trustee. The icon is chosen from the trusteeType, isUser and isDisabled
 * query values and read from the application's trusteeIcons folder.
 */
using System;

namespace Obnevio.WebAccess
{
    public partial class TrusteeIcon : ExpiringPage
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            string path = null;

            string trusteeType = Request.QueryString["trusteeType"];
            string isUser = Request.QueryString["isUser"];
            string isDisabled = Request.QueryString["isDisabled"];

            // The enum name is parsed ignoring case, and an unknown name throws. A null isUser
            // converts to false, while text that is not a boolean throws.
            LFSO91Lib.Trustee_Type type = (LFSO91Lib.Trustee_Type)Enum.Parse(typeof(LFSO91Lib.Trustee_Type), trusteeType, true);
            bool user = Convert.ToBoolean(isUser);

            // Overwrites the field's virtual default with the physical folder on every request, so
            // the file paths below point to disk.
            TRUSTEE_ICON_PATH = Server.MapPath("~/Assets/images/icons/trusteeIcons");
            switch (type)
            {
                case LFSO91Lib.Trustee_Type.LF_LOCAL_ACCOUNT:
                    path = string.Format("{0}/{1}", TRUSTEE_ICON_PATH, user ? "lfuser.gif" : "lfgroup.gif");
                    break;
                case LFSO91Lib.Trustee_Type.WINDOWS_ACCOUNT:
                    // The disabled icon is only for Windows users whose isDisabled value is
                    // present and true. For example, isUser=true&isDisabled=true gives
                    // user_disabled.gif, while a group ignores the flag.
                    if ((user && !String.IsNullOrEmpty(isDisabled)) && Convert.ToBoolean(isDisabled))
                    {
                        // Display disabled user icon
                        path = string.Format("{0}/{1}", TRUSTEE_ICON_PATH, "user_disabled.gif");
                    }
                    else
                    {
                        path = string.Format("{0}/{1}", TRUSTEE_ICON_PATH, user ? "user.gif" : "group.gif");
                    }
                    break;
                case LFSO91Lib.Trustee_Type.LDAP_ACCOUNT:
                    path = string.Format("{0}/{1}", TRUSTEE_ICON_PATH, user ? "LDAPAccount.gif" : "LDAPAccount_grp.gif");
                    break;
                // Other trustee types leave path null, so no content type is set and nothing is
                // written.
                default:
                    break;
            }

            if (!string.IsNullOrEmpty(path))
            {
                Response.ContentType = "image/gif";

                try
                {
                    Response.WriteFile(path);
                }
                catch (System.IO.FileNotFoundException)
                {
                    // When writing the chosen icon raises FileNotFoundException, Noimage.gif from
                    // the same folder is sent instead.
                    Response.WriteFile(string.Format("{0}/Noimage.gif", TRUSTEE_ICON_PATH));
                }
            }
        }

        private string TRUSTEE_ICON_PATH = "/Assets/images/icons/trusteeIcons";
    }
}
