using System;
using System.Text;
using Obnevio.Workflow.ComponentModel;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using Obnevio.Workflow.Runtime;
using System.Xml.Schema;
namespace Obnevio.Workflow.Runtime.Tracking
{
    /// <summary>
    /// Provides special items for tracking.
    /// </summary>
    /// <remarks>
    /// <para>The <see cref="TrackSpecialItem"/> class provides a set of special tracking items that can
    /// be used inside tracking activities.</para>
    /// </remarks>
    /// <example>
    ///   <para>C#</para>
    ///   <code>
    ///   trackMessageActivity.TrackingProfileId = TrackSpecialItem.EntryTrackingId;
    ///   trackMessageActivity.TrackingMessage = TrackSpecialItem.FormatTrackingMessageToXml(new EntryInformation(availableProfile));
    /// 
    ///   TrackSpecialItem.EntrySimpleFormat entryFormat = TrackSpecialItem.FormatTrackingMessageFromXml&lt;TrackSpecialItem.EntrySimpleFormat&gt;(xml);
    ///   </code>
    ///   <para>Visual Basic</para>
    ///   <code>
    ///   TrackMessageActivity.TrackingProfileId = TrackSpecialItem.EntryTrackingId
    ///   TrackMessageActivity.TrackingMessage = TrackSpecialItem.FormatTrackingMessageToXml(Of EntryInformation)(New EntryInformation(availableProfile))
    /// 
    ///   Dim entryFormat As TrackSpecialItem.EntrySimpleFormat = TrackSpecialItem.FormatTrackingMessageFromXml(Of TrackSpecialItem.EntrySimpleFormat)(xml)
    ///   </code>
    /// </example>
    [Obsolete("Provided for legacy building, use Obnevio.Workflow.Activities.TrackSpecialItem.")]
    public static class TrackSpecialItem
    {
        /// <summary>Tracking id for the <see cref="EntryInformation"/> type.</summary>
        [Obsolete("Use TrackEntry instead")]
        public const string EntryTrackingId = "{10000000-0000-0000-0000-000000000000}";

        /// <summary>The id used to track the Starting entry.</summary>
        public const string StartingEntryTrackingId = "{11000000-0000-0000-0000-000000000000}";

        /// <summary>Tracking id for the <see cref="String"/> type.</summary>
        [Obsolete("Use TrackError instead")]
        public const string ErrorTrackingId = "{20000000-0000-0000-0000-000000000000}";

        /// <summary>Tracking id for warning items.</summary>
        [Obsolete("Use TrackWarning instead")]
        public const string WarningTrackingId = "{30000000-0000-0000-0000-000000000000}";

        /// <summary>Tracking id for the activity status messages.</summary>
        /// <remarks>This is the same as <see cref="TrackSpecialItem.WarningTrackingId"/> and is included for backwards compatibility only.</remarks>
        [Obsolete("Use TrackMessage instead")]
        public const string ActivityStatusMessage = TrackSpecialItem.WarningTrackingId;

        /// <summary>Tracking id for the <see cref="TrackingWorkflowInfo"/> type.</summary>
        public const string WorkflowInfoTrackingId = "{40000000-0000-0000-0000-000000000000}";

        /// <summary>A prefix that indicates the workflow was completed.</summary>
        public const string CompleteWorkflowReasonPrefix = "~completed~";

        /// <summary>
        /// Creates an object instance described by its XML serialization.
        /// </summary>
        /// <typeparam name="T">The type for which to create an instance of.</typeparam>
        /// <param name="xml">The XML information used to serialize the object instance.</param>
        /// <returns>An object instance matching the type, and properties, described by the <paramref name="xml"/>.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the <paramref name="xml"/> value is NULL.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown if <typeparamref name="T"/> cannot be serialized.</exception>
        public static T FormatTrackingMessageFromXml<T>(string xml)
        {
            // Only XmlException is caught and traced; any other exception from reading or
            // deserializing reaches the caller. A null xml makes the StringReader throw
            // ArgumentNullException.
            try
            {
                using (StringReader stringReader = new StringReader(xml))
                {
                    // The serializer is built from T, so the XML root element must match what
                    // XmlSerializer expects for T.
                    XmlSerializer xs = new XmlSerializer(typeof(T));
                    return (T)xs.Deserialize(stringReader);
                }
            }
            catch (XmlException xe)
            {
                // The error is logged rather than rethrown, so the caller gets default(T) and
                // cannot tell a parse failure from an empty result.
                WfLog.Trace(xe);
            }
            // Reached only after an XmlException; for reference types this is null, so callers
            // need a null check before using the result.
            return default(T);
        }

        /// <summary>
        /// Creates an XML serialization for an object instance.
        /// </summary>
        /// <typeparam name="T">The type for which to create an instance of.</typeparam>
        /// <param name="info">The object instance to serialize.</param>
        /// <returns>An XML serialization for an object instance.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if the <paramref name="info"/> value is NULL.</exception>
        public static string FormatTrackingMessageToXml<T>(T info)
        {
            // The null check sits outside the try block, so the ArgumentNullException always
            // reaches the caller and is never turned into an empty string.
            if (info == null)
            {
                throw WER.NewArgumentNullException("info");
            }
            try
            {
                // Output goes to an in-memory StringBuilder, so the returned XML is the whole
                // serialized document as one string.
                StringBuilder sb = new StringBuilder();
                using (XmlWriter xw = XmlTextWriter.Create(sb))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(T));
                    xs.Serialize(xw, info);
                    return sb.ToString();
                }
            }
            catch (XmlException xe)
            {
                // As with reading, only XmlException is swallowed, and the caller then receives
                // string.Empty instead of XML.
                WfLog.Trace(xe);
            }
            return string.Empty;
        }

        /// <summary>
        /// Formats an activity close reason so that Workflow Framwork will know the workflow has completed.
        /// </summary>
        /// <param name="reason">The reason text to append to the completion prefix.</param>
        /// <returns>The completion prefix followed by the reason, or the prefix alone if no reason is given.</returns>
        public static string CreateCompletedWorkflowReason(string reason)
        {
            // Null and empty reasons both give the bare prefix, so the result always starts with
            // the prefix. For example, null gives "~completed~" and "done" gives
            // "~completed~done".
            if (string.IsNullOrEmpty(reason))
            {
                return CompleteWorkflowReasonPrefix;
            }
            else
            {
                return CompleteWorkflowReasonPrefix + reason;
            }
        }
    }
}
