/*
 * Gives the header markup text-direction values and the licensed organization name; OnLoad sets
 * "right"/"left" and its opposite from the _DIRECTION string so the layout mirrors for
 * right-to-left languages.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Light
{
    public class Header : System.Web.UI.UserControl
    {
        protected string hDirection;
        protected string opposite_hDirection;

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            hDirection = Obnevio.WebAccess.Resources.StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";

            opposite_hDirection = Obnevio.WebAccess.Resources.StringTable.GetString("_DIRECTION") == "rtl" ? "left" : "right";
        }

        /// <summary>
        /// Any failure while reading the license returns the localized unregistered text instead of
        /// throwing.
        /// </summary>
        protected string GetRegisteredCompany()
        {
            try
            {
                License license = License.GetLicense();
                return license.RegisteredOrganization;
            }
            catch (Exception)
            {
                return Obnevio.WebAccess.Resources.StringTable.GetString("UNREGISTERED_VERSION");
            }
        }
    }
}
