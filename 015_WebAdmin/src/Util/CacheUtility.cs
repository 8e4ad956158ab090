/*
 * Marks the current HTTP response as publicly cacheable for the given duration.
 */
using System;
using System.Web;
using System.Reflection;

namespace WebAdmin.Util
{
    public static class CacheUtility
    {
        public static void Cache(TimeSpan duration)
        {
            var httpCachePolicy = HttpContext.Current.Response.Cache;
            // HttpCachePolicy.SetMaxAge keeps the smaller of the old and new values. Writing the
            // private _maxAge field by reflection first lets a longer duration replace a shorter
            // one set earlier.
            var maxAge = httpCachePolicy.GetType().GetField("_maxAge", BindingFlags.Instance | BindingFlags.NonPublic);
            maxAge.SetValue(httpCachePolicy, duration);

            httpCachePolicy.SetCacheability(HttpCacheability.Public);
            httpCachePolicy.SetExpires(DateTime.Now.Add(duration));
            httpCachePolicy.SetMaxAge(duration);
            httpCachePolicy.AppendCacheExtension("must-revalidate, proxy-revalidate");
        }
    }
}
