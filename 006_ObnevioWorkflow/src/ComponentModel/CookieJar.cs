using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Text;
using System.Workflow.ComponentModel;
using Obnevio.Serialization;
using System.Xml;
using System.Xml.Serialization;
using Obnevio.Collections;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Container for any number of CookiePlates.
    /// </summary>
    [Serializable]
    public class CookieJar : ICloneable, ILfSerializable
    {
        public const string InputCookiesPropertyName = "InputCookies";
        public static DependencyProperty InputCookiesProperty =
            DependencyProperty.RegisterAttached(
            InputCookiesPropertyName,
            typeof(CookieJar),
            typeof(CookieJar));

        public const string OutputCookiesPropertyName = "OutputCookies";
        public static DependencyProperty OutputCookiesProperty =
            DependencyProperty.RegisterAttached(
            OutputCookiesPropertyName,
            typeof(CookieJar),
            typeof(CookieJar));

        public const string WorkflowCookiesPropertyName = "WorkflowCookies";
        public static DependencyProperty WorkflowCookiesProperty =
            DependencyProperty.RegisterAttached(
            WorkflowCookiesPropertyName,
            typeof(CookieJar),
            typeof(CookieJar));

        public const string XmlElementName = "CookieJar";
        public const string XmlElementItems = "Items";

        /// <summary>
        /// One plate per URL; a later plate with the same URL replaces the earlier one.
        /// </summary>
        private CookiePlateCache plates = new CookiePlateCache();

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CookieJar"/> class.
        /// </summary>
        public CookieJar()
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Finds the cookies stored for the given URL.
        /// </summary>
        /// <param name="scopingURL">The scoping URL.</param>
        /// <returns>Returns the CookiePlate stored for the URL, and null otherwise.</returns>
        public CookiePlate FindCookies(string scopingURL)
        {
            CookiePlate cookies;
            // Returns null when no plate is stored for the URL.
            plates.TryGetValue(scopingURL, out cookies);
            return cookies;
        }

        /// <summary>
        /// Updates the stored cookies for the URL of the given collection with the cookies it contains.
        /// </summary>
        /// <param name="cookieCollection">The CookieCollection to update with.</param>
        /// <exception cref="ArgumentNullException">Thrown if any argument is null.</exception>
        public void UpdateCookies(CookiePlate cookieCollection)
        {
            UpdateCookies(cookieCollection, false);
        }

        /// <summary>
        /// Updates the stored cookies for the URL of the given collection with the cookies it contains.
        /// </summary>
        /// <param name="cookieCollection">The CookieCollection to update with.</param>
        /// <param name="replaceExistingCollection">if true, the given cookie collection will completely replace one with the same URL; however, if false, the new collection will be merged with a collection with the same URL.</param>
        /// <exception cref="ArgumentNullException">Thrown if any argument is null.</exception>
        public void UpdateCookies(
            CookiePlate cookieCollection,
            bool replaceExistingCollection)
        {
            if (cookieCollection == null)
            {
                throw new ArgumentNullException("cookieCollection");
            }

            CookiePlate cache;
            // Merging keeps the stored plate object and updates it in place, so callers holding it
            // see the change; replacing stores the given instance itself.
            if (!replaceExistingCollection &&
                plates.TryGetValue(cookieCollection.URL, out cache))
            {
                cache.Update(cookieCollection);
            }
            else
            {
                plates[cookieCollection.URL] = cookieCollection;
            }
        }

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == XmlElementName)
            {
                reader.ReadStartElement(XmlElementName);

                if (reader.Name == XmlElementItems)
                {
                    bool isEmpty = reader.IsEmptyElement;

                    reader.Read();
                    
                    if (!isEmpty)
                    {
                        // Reads at least one plate and keeps going while the reader is on a
                        // "Cookie" element; plates with a duplicate URL overwrite earlier ones.
                        do
                        {
                            CookiePlate plate = new CookiePlate();
                            plate.ReadXml(reader, version, provider);
                            plates[plate.URL] = plate;
                        }
                        while (reader.Name == "Cookie");

                        reader.ReadEndElement();
                    }
                }
                else
                {
                    XmlUtility.ThrowUnexpectedElementError(reader, XmlElementItems, false);
                }

                reader.ReadEndElement();
            }
            else
            {
                XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName, false);
            }
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);

            writer.WriteStartElement(XmlElementItems);
            foreach (CookiePlate plate in plates.Values)
            {
                plate.WriteXml(writer, provider);
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public CookieJar Clone()
        {
            // The plate cache is rebuilt with cloned plates so the copy and the original do not
            // share cookie state.
            CookieJar jar = (CookieJar)this.MemberwiseClone();

            jar.plates = new CookiePlateCache();
            foreach (CookiePlate cookies in this.plates.Values)
            {
                jar.plates[cookies.URL] = cookies.Clone();
            }

            return jar;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Tracks the cookies in the cookie bin.
        /// </summary>
        /// <param name="executionContext">The execution context.</param>
        public void TrackCookies(ActivityExecutionContext executionContext)
        {
            TrackCookies(executionContext.TrackData);
        }

        /// <summary>
        /// Tracks the cookies in the cookie bin.
        /// </summary>
        /// <param name="trackMethod">The track method.</param>
        public void TrackCookies(Action<string, object> trackMethod)
        {
            if (trackMethod == null)
            {
                throw new ArgumentNullException("trackMethod");
            }

            // Tracking failures are reported and swallowed so they never stop the activity.
            try
            {
                foreach (CookiePlate plate in this.plates.Values)
                {
                    StringBuilder sb = new StringBuilder();

                    foreach (LfHttpCookie cookie in plate)
                    {
                        // One "name=value" line per cookie; e.g. cookies a=1 and b=2 give
                        // "a=1\r\nb=2\r\n" for that URL.
                        sb.AppendLine(String.Format("{0}={1}", cookie.Name, cookie.Value));
                    }

                    string key = String.Format("{0} (Cookies)", plate.URL);

                    trackMethod("{33}", new Pair<string, string>(key, sb.ToString()));
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.DiagnosticException(ex);
            }
        }
        #endregion
        
        /// <summary>
        /// Finds the activity's cookie jar: an existing "$CookieBin" object wins, else one parsed
        /// from "$CookieJar" XML, else a new empty jar. Wrong parameter types and having both are
        /// tracked as 730 and 731.
        /// </summary>
        internal static void ProcessWorkflowParameters(
            System.Workflow.ComponentModel.ActivityExecutionContext executionContext,
            System.Workflow.ComponentModel.Activity activity,
            Activities.WorkflowParameters workflowParameters)
        {
            CookieJar cookieBin = null;
            object parameter;
            bool cookieBinCorrupted = false;
            bool mergenMismatchCookie = false;

            if (workflowParameters.Parameters.TryGetValue(
                "$CookieBin",
                out parameter))
            {
                if (parameter is CookieJar)
                {
                    cookieBin = (CookieJar)parameter;
                }
                else
                {
                    cookieBinCorrupted = true;
                }
            }

            if (workflowParameters.Parameters.TryGetValue(
                "$CookieJar",
                out parameter))
            {
                if (parameter is string)
                {
                    try
                    {
                        CookieJar cookieJar = new CookieJar();
                        cookieJar.LoadXml((string)parameter, XmlElementName, null /*version*/, null /* provider */, true /* stop at the end of the root element */);

                        if (cookieBin == null)
                        {
                            cookieBin = cookieJar;
                        }
                        else
                        {
                            // When both parameters exist, the parsed jar is dropped, not merged.
                            mergenMismatchCookie = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A parse failure is logged and tracked, then processing goes on with an
                        // empty jar if nothing else was found.
                        Activities.ActivityBase.WriteStandardDiagnosticData(ex, activity, executionContext);
                        WfLog.HandleActivityError(ex);
                        executionContext.TrackData("{21}", ex);
                    }
                }
                else
                {
                    cookieBinCorrupted = true;
                }
            }

            if (cookieBin == null)
            {
                cookieBin = new CookieJar();
            }
            
            if (cookieBinCorrupted)
            {
                executionContext.TrackData("{21}", 730);
            }
            if (mergenMismatchCookie)
            {
                executionContext.TrackData("{21}", 731);
            }

            // The activity always ends with a non-null jar under WorkflowCookiesProperty.
            activity.SetValue(WorkflowCookiesProperty, cookieBin);
        }

        #region Nested Types
        /// <summary>
        /// A cache of cookies, stored by the URL.
        /// </summary>
        [Serializable]
        private class CookiePlateCache : Dictionary<string, CookiePlate>
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="CookiePlateCache"/> class.
            /// </summary>
            public CookiePlateCache()
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="CookiePlateCache"/> class with serialized data.
            /// </summary>
            /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> object that holds the serialized object data.</param>
            /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> structure that contains the source and destination of the serialized stream associated with the object.</param>
            /// <exception cref="T:System.Runtime.Serialization.SerializationException">The class name is null or <see cref="P:System.Exception.HResult"/> is zero (0).</exception>
            /// <exception cref="T:System.ArgumentNullException">The <paramref name="info"/> parameter is null.</exception>
            protected CookiePlateCache(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }
        }
        #endregion
    }
}
