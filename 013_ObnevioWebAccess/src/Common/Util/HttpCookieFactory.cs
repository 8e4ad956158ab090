using System;
using System.Web;

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>Cookies of the site: HTTP-only, secure on HTTPS, scoped to the application.</summary>
    public static class HttpCookieFactory
    {
        /// <summary>A cookie with the value; a null value gives a cookie that clears it on the client.</summary>
        public static HttpCookie GetCookie(HttpRequest request, string name, string value)
        {
            HttpCookie cookie = new HttpCookie(name, value ?? string.Empty);
            cookie.HttpOnly = true;
            cookie.Secure = request != null && request.IsSecureConnection;
            if (request != null && !string.IsNullOrEmpty(request.ApplicationPath))
            {
                cookie.Path = request.ApplicationPath;
            }
            if (value == null)
            {
                cookie.Expires = DateTime.Now.AddYears(-1);
            }
            return cookie;
        }
    }
}
