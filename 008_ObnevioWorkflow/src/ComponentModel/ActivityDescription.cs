/*
 * Holds a workflow activity's user-entered description and two optional visibility flags, and
 * lazily builds a summary text from the activity's SummaryGenerationAttribute. The activity is
 * held only through a weak reference. Setting it, or calling RefreshSummary, drops the cached
 * summary and raises SummaryRefreshed, so the next Summary read builds it again. The flags and
 * description round-trip through IXmlSerializable as a Description element, and Clone copies them
 * onto a description bound to another activity.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Obnevio;
using Obnevio.ComponentModel;
using Obnevio.Project;
using System.Xml.Serialization;
using System.Xml.Schema;
using Obnevio.Serialization;
using System.Xml;

namespace Obnevio.Workflow.ComponentModel
{
    [Serializable]
    [MemberwiseSerializable]
    [PrimitiveSerializable]
    public class ActivityDescription : IXmlSerializable
    {
        public const int Narrow = 100;
        public const int Normal = 200;
        public const int Wide = 300;
        public const int VeryWide = 500;
        public const int Unlimited = Int32.MaxValue;

        public const int MaxSummaryLineLength = 200;

        /// <summary>
        /// Weak so that this description does not keep its activity alive; once the target is
        /// collected, ActivityProxy reads as null.
        /// </summary>
        [NonSerialized] private WeakReference activity;
        private string description = string.Empty;
        /// <summary>
        /// Null means no choice was stored, which is distinct from an explicit false; ReadXml
        /// leaves both flags null when the element has neither the DescriptionStyle attribute nor
        /// the flag attributes.
        /// </summary>
        private Nullable<bool> showDescription = null;
        private Nullable<bool> showSummary = null;
        /// <summary>
        /// Cache for Summary: null means not yet generated, while an empty string means generation
        /// ran but produced nothing.
        /// </summary>
        private String summary = null;

        public ActivityDescription()
        {
        }

        public ActivityDescription(IActivityProxyEx activity)
        {
            ActivityProxy = activity;
        }

        public event EventHandler SummaryRefreshed;

        public IActivityProxyEx ActivityProxy
        {
            get { return (activity != null && activity.IsAlive) ? (activity.Target as IActivityProxyEx) : null; }
            set
            {
                // The comparison goes through the getter, so a collected target counts as null and
                // assigning null then does nothing. Any real change clears the cached summary,
                // because it was generated for the previous activity.
                if (ActivityProxy != value)
                {
                    if (value != null)
                        activity = new WeakReference(value);
                    else
                        activity = null;

                    RefreshSummary();
                }
            }
        }

        public string Summary
        {
            get
            {
                // Generation runs only on the first read after a reset; with no live activity the
                // cache stays null and null is returned.
                if (summary == null)
                {
                    IActivityProxyEx proxy = ActivityProxy;
                    if (proxy != null)
                    {
                        try
                        {
                            SummaryGenerationAttribute s = AttributeHelper.GetAttribute<SummaryGenerationAttribute>(proxy);
                            if (s != null)
                            {
                                ActivitySummaryContext context = new ActivitySummaryContext(proxy);
                                summary = s.GetSummary(context);
                            }

                            // An activity without the attribute, or a null result, is stored as
                            // empty so later reads do not retry generation.
                            if (summary == null)
                                summary = string.Empty;
                        }
                        catch (Exception ex)
                        {
                            // The failure text is cached as the summary, prefixed with the
                            // exception's full type name unless the message already contains it;
                            // for example, an ArgumentException with message 'bad index' becomes
                            // 'System.ArgumentException: bad index'.
                            if (!ex.Message.Contains(ex.GetType().FullName))
                                summary = string.Format("{0}: {1}", ex.GetType().FullName, ex.Message);
                            else
                                summary = ex.Message;
                            BaseProject.ShowErrorMessage(ex, true);
                        }
                    }
                }
                return summary;
            }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public Nullable<bool> ShowDescription
        {
            get { return showDescription; }
            set { showDescription = value; }
        }

        public Nullable<bool> ShowSummary
        {
            get { return showSummary; }
            set { showSummary = value; }
        }

        /// <summary>
        /// Requires a non-null summary. Lines are split on Environment.NewLine; when none exceeds
        /// MaxSummaryLineLength, the same string instance is returned. Otherwise each too-long line
        /// is replaced in place by the pieces the Split extension returns, and all lines are
        /// rejoined with AppendLine.
        /// </summary>
        public static string EnforceSummaryLineLength(string summary)
        {
            bool splitOccured = false;
            List<string> linesOfSummary = new List<string>(summary.Split(new string[] { Environment.NewLine }, StringSplitOptions.None));

            for (int i = 0; i < linesOfSummary.Count; ++i)
            {
                if (linesOfSummary[i].Length > MaxSummaryLineLength)
                {
                    string[] segments = linesOfSummary[i].Split(MaxSummaryLineLength);
                    linesOfSummary.RemoveAt(i);
                    linesOfSummary.InsertRange(i, segments);
                    splitOccured = true;
                }
            }

            if (splitOccured)
            {
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < linesOfSummary.Count; i++)
                {
                    if (i > 0)
                        builder.AppendLine();
                    builder.Append(linesOfSummary[i]);
                }

                return builder.ToString();
            }
            else
                return summary;
        }

        public void RefreshSummary()
        {
            summary = null;
            if (SummaryRefreshed != null)
                SummaryRefreshed(this, EventArgs.Empty);
        }

        /// <summary>
        /// The summary and the SummaryRefreshed subscribers are not copied; the constructor binds
        /// the copy and clears its cache, so its summary is generated from activityCopy.
        /// </summary>
        public ActivityDescription Clone(IActivityProxyEx activityCopy)
        {
            return new ActivityDescription(activityCopy)
            {
                description = description,
                showDescription = showDescription,
                showSummary = showSummary
            };
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader.IsStartElement("Description"))
            {
                // The DescriptionStyle attribute takes precedence over the ShowDescription and
                // ShowSummary attributes. When it is present, both flags start false and only the
                // matching case turns them on, so any other enum value leaves both false.
                Nullable<DescriptionStyle> descriptionStyle = reader.GetAttribute("DescriptionStyle") != null ? XmlUtility.GetAttributeAsEnum<DescriptionStyle>(reader, "DescriptionStyle") : (DescriptionStyle?)null;

                if (descriptionStyle != null)
                {
                    ShowDescription = new Nullable<bool>(false);
                    ShowSummary = new Nullable<bool>(false);

                    switch (descriptionStyle)
                    {
                        case DescriptionStyle.Both:
                            ShowDescription = new Nullable<bool>(true);
                            ShowSummary = new Nullable<bool>(true);
                            break;
                        case DescriptionStyle.Description:
                            ShowDescription = new Nullable<bool>(true);
                            break;
                        case DescriptionStyle.Summary:
                            ShowSummary = new Nullable<bool>(true);
                            break;
                    }
                }
                else
                {
                    ShowDescription = XmlUtility.GetAttributeAsNullableBoolean(reader, "ShowDescription", null);
                    ShowSummary = XmlUtility.GetAttributeAsNullableBoolean(reader, "ShowSummary", null);
                }

                // ReadElementString takes the element's text as the description and moves the
                // reader past the end tag.
                Description = reader.ReadElementString("Description");
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // Only the ShowDescription and ShowSummary attributes are written, never
            // DescriptionStyle, so an element read in the style form is saved in the flag form.
            writer.WriteStartElement("Description");
            XmlUtility.WriteAttributeString(writer, "ShowDescription", ShowDescription);
            XmlUtility.WriteAttributeString(writer, "ShowSummary", ShowSummary);
            writer.WriteValue(Description);
            writer.WriteEndElement();
        }

        #endregion
    }
}
