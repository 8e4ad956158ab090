namespace Obnevio.Workflow.ComponentModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Net;
    using System.Runtime.Serialization;
    using System.Xml;

    using Obnevio.Serialization;

    /// <summary>
    /// Holds the session cookies for one service URL. Cookies are keyed by name only, so a later
    /// cookie with the same name replaces an earlier one.
    /// </summary>
    [Serializable]
    public sealed class CookiePlate : IEnumerable<LfHttpCookie>, ICloneable
    {
        public const string XmlElementName = "CookiePlate";
        public const string XmlElementCookies = "Cookies";
        public const string XmlAttributeURL = "URL";
        [Serializable]
        private class CookieCache : Dictionary<string, LfHttpCookie>
        {
            public CookieCache()
                : base() { }
            protected CookieCache(SerializationInfo info, StreamingContext context)
                : base(info, context) { }
        }
        /// <summary>
        /// The key is Cookie.Name alone. Domain and path are not part of it, so two cookies that
        /// differ only by path end up as a single entry.
        /// </summary>
        private CookieCache cache = new CookieCache();        
        private string url;
        public CookiePlate()
        { }
        public CookiePlate(string url, CookieCollection collection)
        {
            this.url = url;
            foreach (Cookie cookie in collection)
            {
                this.cache[cookie.Name] = new LfHttpCookie(cookie);
            }
        }

        public string URL
        {
            get
            {
                return this.url;
            }
            set
            {
                this.url = value;
            }
        }
        public CookieContainer ToCookieContainer()
        {
            // Limits are 5000 cookies in total, 500 per domain and 4096 bytes per cookie.
            CookieContainer cookieContainer = new CookieContainer(5000, 500, 4096);
            CookieCollection cookieCollection = new CookieCollection();
            foreach (LfHttpCookie cookie in this.cache.Values)
            {
                cookieCollection.Add(cookie.ToActualCookie());
            }
            // Every cookie is bound to the single stored URL. The Uri constructor throws when URL
            // is null or is not an absolute URI.
            cookieContainer.Add(new Uri(this.URL), cookieCollection);
            return cookieContainer;
        }
        /// <summary>
        /// The reader must be on the CookiePlate element, and its first child must be Cookies.
        /// Reading stops at the first sibling that is not named Cookie.
        /// </summary>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name != XmlElementName)
            {
                XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName);
            }
            this.url = reader.GetAttribute(XmlAttributeURL);
            reader.ReadStartElement(XmlElementName);
            if (reader.Name != XmlElementCookies)
            {
                XmlUtility.ThrowUnexpectedElementError(reader, XmlElementCookies);
            }
            // IsEmptyElement has to be captured before Read moves past the element. An empty
            // Cookies element has no end tag to consume.
            bool isEmpty = reader.IsEmptyElement;
            reader.Read();
            if (!isEmpty)
            {
                // The do-while always reads at least one cookie, so a non-empty Cookies element
                // must start with a Cookie element.
                do
                {
                    LfHttpCookie cookie = new LfHttpCookie();
                    cookie.ReadXml(reader, version, provider);
                    // When a name appears twice in the XML, the last entry wins.
                    this.cache[cookie.Name] = cookie;
                } while (reader.Name == "Cookie");
                reader.ReadEndElement();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);
            // URL attribute
            writer.WriteAttributeString(XmlAttributeURL, this.url);

            // Cookie collection wrapper element
            writer.WriteStartElement(XmlElementCookies);
            foreach (LfHttpCookie cookie in this.cache.Values)
            {
                cookie.WriteXml(writer, provider);
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
        public CookiePlate Clone()
        {
            // MemberwiseClone shares the cache reference, so a fresh dictionary is assigned before
            // copying. Each cookie is cloned, so edits to the copy do not reach the original.
            CookiePlate result = (CookiePlate) this.MemberwiseClone();
            result.cache = new CookieCache();
            // Copy each cookie in the cache over to the returned object's
            // cache dictionary.
            foreach (LfHttpCookie cookie in this.cache.Values)
            {
                result.cache[cookie.Name] = cookie.Clone();
            }
            return result;
        }
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #region ICIEnumerable<LfHttpCookie> Members

        public IEnumerator<LfHttpCookie> GetEnumerator()
        {
            return this.cache.Values.GetEnumerator();
        }

        #endregion
        /// <summary>
        /// Merges by name. Same-named entries are replaced and all others are kept. The incoming
        /// cookie instances are shared, not copied.
        /// </summary>
        public void Update(CookiePlate updatedCookies)
        {
            if (updatedCookies == null)
            {
                throw new ArgumentNullException("updatedCookies");
            }
            foreach (LfHttpCookie cookie in updatedCookies)
            {
                this.cache[cookie.Name] = cookie;
            }
        }

        /// <summary>
        /// Builds up a CookiePlate from the various CookieCollections available
        /// </summary>
        public static CookiePlate Create(
            string serviceURL,
            CookieCollection preRequestCookies,
            CookieCollection postRequestCookies,
            CookieCollection responseCookies
            )
        {
            // The Dictionary provides O(1) access, while XCollection types are all O(n) when searching for a certain value.
            Dictionary<string, Cookie> cookieBag = new Dictionary<string, Cookie>();

            // Add these Cookies first so we will override them if necessary.
            foreach (Cookie cookie in preRequestCookies)
            {
                // Pre-request cookies go in first so that post-request and response cookies with
                // the same name override them.
                cookieBag[cookie.Name] = cookie;
            }

            // Check the cookies sent to and from this particular service call to
            // see if they use the same names. If so, overwrite their values in
            // the Session cookie collection.
            HashSet<string> cookies = new HashSet<String>();
            foreach (Cookie cookie in postRequestCookies)
            {
                cookieBag[cookie.Name] = cookie;
                cookies.Add(cookie.Name);
            }
            foreach (Cookie cookie in responseCookies)
            {
                cookieBag[cookie.Name] = cookie;
                cookies.Add(cookie.Name);
            }
            // Any destroyed cookies, the server-side equivalent to session.Remove(...) 
            // will have an empty value but still be in the postRequest or response collection.
            // If not, it means the cookies were destroyed and are not needed any longer.
            foreach (Cookie cookie in preRequestCookies)
            {
                // A pre-request cookie that appears in neither later collection is treated as
                // destroyed.
                if (!cookies.Contains(cookie.Name)) // Destroyed
                {
                    // This changes the Cookie object that belongs to preRequestCookies, so the
                    // caller's collection also sees the empty value.
                    cookieBag[cookie.Name].Value = string.Empty;
                }
            }
            // responseCookies is changed in place. CookieCollection.Add replaces a cookie with the
            // same name, domain and path. Example: pre {A=1, B=2}, post {A=3}, response {} gives
            // A=3 and B with an empty value.
            foreach (Cookie cookie in cookieBag.Values)
            {
                responseCookies.Add(cookie);
            }

            return new CookiePlate(serviceURL, responseCookies);
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
