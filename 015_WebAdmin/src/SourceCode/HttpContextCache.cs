using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Caching;

namespace WebAdmin.SourceCode
{
    /// <summary>
    /// Cache types
    /// </summary>
    public class HttpContextCacheType
    {
        /// <summary>
        /// This is the only key that ClearAll removes.
        /// </summary>
        public static string NAVITEM = "dps_nav";
    }

    /// <summary>
    /// Cache for current http request.
    /// </summary>
    public class HttpContextCacheHelper
    {
        #region Properties

        private static string Prefix
        {
            get
            {
                // The key is prefixed with the user's name so entries are separate per user. An
                // anonymous user gets an empty prefix and shares entries.
                return HttpContext.Current.User.Identity.Name;
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Generates user spefic key
        /// </summary>
        /// <param name="key">Specific key for cache item</param>
        /// <returns>User specific key</returns>
        private static string GenKey(string key)
        {
            return Prefix + key;
        }

        /// <summary>
        /// Gets a cached item by key.
        /// </summary>
        /// <param name="key">Key of cache item.</param>
        /// <returns>item iif exists, otherwise null.</returns>
        public static object Get(string key)
        {
            return HttpContext.Current.Cache.Get(GenKey(key));
        }

        /// <summary>
        /// Sets a cache item of input key to input value.
        /// </summary>
        /// <param name="key">Key of cache item.</param>
        /// <param name="value">Value of cache item.</param>
        public static void Set(string key, object value)
        {
            // The entry has no absolute expiry and slides for 30 minutes from last access.
            HttpContext.Current.Cache.Insert(GenKey(key), value, null, DateTime.MaxValue, new TimeSpan(0, 30, 0));
        }

        /// <summary>
        /// Removes a cache item with key input.
        /// </summary>
        /// <param name="key">Key of cache item.</param>
        public static void Remove(string key)
        {
            HttpContext.Current.Cache.Remove(GenKey(key));
        }

        /// <summary>
        /// Clears all cache item.
        /// </summary>
        public static void ClearAll()
        {
            // Only the navigation entry is removed, not every key set through Set.
            HttpContext.Current.Cache.Remove(GenKey(HttpContextCacheType.NAVITEM));
        }

        #endregion Methods
    }
}
