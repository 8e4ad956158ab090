/*
 * Page base that marks each response as already expired and not storable by browsers or proxies,
 * before the rest of the load runs.
 */
using System;
using System.Web;

namespace Obnevio.WebAccess
{
    public class ExpiringPage : WebAccessPage
    {
        protected override void OnLoad( EventArgs e )
        {
            Response.ExpiresAbsolute = DateTime.Now;
            Response.AddHeader( "Cache-Control", "max-age = 0, s-maxage = 0, must-revalidate, proxy-revalidate, no-cache, no-store" );
            Response.AddHeader( "Pragma", "no-cache" );
            Response.Expires = -1;
            base.OnLoad( e );
        }
    }
}
