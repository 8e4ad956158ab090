using System;
using System.Reflection;
using System.Web;
using System.Web.UI;

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>
    /// The site's page handler factory (web.config, *.aspx). A page that Server.Transfer or Server.Execute opens
    /// sees the URL of the request that was sent, as on .NET: the Light action pages take the page that sent them
    /// (their return address, and whether they were opened by their own URL) from Request.Url. Mono's transfer gives
    /// the URL of the page it opens instead; its request keeps that URL in a field, set here for the opened page.
    /// </summary>
    public class TransferPageHandlerFactory : PageHandlerFactory
    {
        static readonly FieldInfo s_requestUrl = typeof(HttpRequest).GetField("cached_url", BindingFlags.Instance | BindingFlags.NonPublic);

        public override IHttpHandler GetHandler(HttpContext context, string requestType, string virtualPath, string path)
        {
            IHttpHandler handler = base.GetHandler(context, requestType, virtualPath, path);
            Page page = handler as Page;
            // the page the request names opens as it is
            if (page != null && s_requestUrl != null && !string.Equals(virtualPath, context.Request.FilePath, StringComparison.OrdinalIgnoreCase))
            {
                Uri url = context.Request.Url;
                // the transfer has set the new page's path by then
                page.PreInit += delegate { s_requestUrl.SetValue(context.Request, url); };
            }
            return handler;
        }
    }
}
