using System;
using System.Xml;
using Obnevio.ComponentModel;
using Obnevio.Serialization;
using Obnevio.Workflow;
using Obnevio.Workflow.ComponentModel;


namespace Obnevio.Workflow.ComponentModel.Compiler
{
    /// <summary>
    /// Provides a html compiler for the workflow definition canvas.
    /// </summary>
    public class ReadOnlyHtmlCompiler : XmlDocumentBase
    {
        /// <summary>Documents the current version of the html compiler.</summary>
        public const string ReadOnlyHtmlCompilerVersion = "9.1.1.381";

        /// <summary>The maximum length for a summary or description.</summary>
        public const int Cap = 500;

        #region Xml Tags

        private const string XmlAttributeDescription = "description";
        private const string XmlAttributeIcon = "icon";
        private const string XmlAttributeIsBranch = "is-branch";
        private const string XmlAttributeIsComposite = "is-composite";
        private const string XmlAttributeIsDisabled = "is-disabled";
        private const string XmlAttributeName2 = "name";
        private const string XmlAttributeSafeName = "safe-name";
        private const string XmlAttributeSummary = "summary";
        private const string XmlAttributeType2 = "type";
        private const string XmlElementActivity = "activity";
        private const string XmlElementBranch = "branch";
        private const string XmlElementCanvas = "workflow-canvas";

        #endregion Xml Tags

        private IActivityProxyEx activityProxy;

        /// <summary>
        /// Creates a new instance of the html compiler for workflows.
        /// </summary>
        /// <param name="activityProxy">The activity proxy used to generate the html.</param>
        public ReadOnlyHtmlCompiler(IActivityProxyEx activityProxy)
        {
            this.activityProxy = activityProxy;
        }

        /// <summary>
        /// Construct the xml document that will be used by DUICanvas to generate readonly html.
        /// </summary>
        /// <param name="document">The empty xml document to be populated.</param>
        protected override void ConstructXmlDocument(XmlDocument document)
        {
            XmlElement element = document.CreateElement(XmlElementCanvas);
            document.AppendChild(element);
            // The root description and summary are truncated to Cap, just as the per-activity
            // values are.
            element.SetAttribute(XmlAttributeDescription, LimitSize(this.activityProxy.RootActivity.Description.Description));
            element.SetAttribute(XmlAttributeSummary, LimitSize(this.activityProxy.RootActivity.Description.Summary));
            element.SetAttribute("instance-data", "instanceData");
            // The show flags point at the summary and description attribute names, so renaming
            // those constants also changes these flag values.
            element.SetAttribute("show-summary", XmlAttributeSummary);
            element.SetAttribute("show-description", XmlAttributeDescription);
            element.SetAttribute("color-scheme", "colorScheme");
            element.SetAttribute("on-select", "onSelect");
            element.SetAttribute("self-select", "selfSelect");
            element.SetAttribute("dirty", "dirty");
            element.SetAttribute("selected-activity", "selectedActivity");

            System.Collections.ObjectModel.ReadOnlyCollection<IActivityProxyEx> activities = this.activityProxy.RootActivity.Children;
            foreach (IActivityProxyEx activity in activities)
            {
                ConstructXmlActivity(element, activity, false);
            }
        }

        /// <summary>
        /// Noop
        /// </summary>
        protected override void ParseDocument(XmlDocument document)
        {
            // noop not parsing
        }

        /// <summary>
        /// Internal method recursive method to construct the xml document (Creating nodes and adding attributes) that will be used to
        /// generate html.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="activity">The activity.</param>
        /// <param name="parallel">True if parallel.</param>
        private void ConstructXmlActivity(XmlElement parent, IActivityProxyEx activity, bool parallel)
        {
            XmlElement activityElement = XmlUtility.AppendElement(parent, XmlElementActivity);

            if (activity.ExecutionStyle != ChildrenExecutionStyle.NonComposite)
            {
                XmlUtility.SetAttribute(activityElement, XmlAttributeIsComposite, true);
            }

            if (parallel)
            {
                activityElement.SetAttribute(XmlAttributeIsBranch, XmlElementBranch);
            }

            if (!activity.Enabled)
            {
                XmlUtility.SetAttribute(activityElement, XmlAttributeIsDisabled, true);
            }

            //Set the activity node attributes
            string activityType = activity.GetType().ToString();
            // The namespace is stripped, so for example "A.B.FooProxy" becomes "FooProxy", which
            // is what the type attribute and the branching checks compare against.
            activityType = activityType.Substring(activityType.LastIndexOf('.') + 1);

            activityElement.SetAttribute(XmlAttributeType2, activityType);
            activityElement.SetAttribute(XmlAttributeName2, activity.DisplayName);
            activityElement.SetAttribute(XmlAttributeSafeName, activity.SafeName);
            activityElement.SetAttribute(XmlAttributeDescription, LimitSize(activity.Description.Description));
            activityElement.SetAttribute(XmlAttributeSummary, LimitSize(activity.Description.Summary));

            // Every activity is assumed to carry a BitmapAttribute, and an activity without one
            // throws here.
            BitmapAttribute BitmapAttribute = AttributeHelper.GetAttribute<BitmapAttribute>(activity);
            activityElement.SetAttribute(XmlAttributeIcon, BitmapAttribute.GetResourceFile());

            //Recurssion if the activity has children or if it doesn't add an empty text node
            bool hasChild = false;
            if (activity is ICompositeActivityProxyEx)
            {
                ICompositeActivityProxyEx compositeActivity = activity as ICompositeActivityProxyEx;
                foreach (IActivityProxyEx child in compositeActivity.Children)
                {
                    // Unlike the business-process compiler, event sequences also put each child in
                    // its own branch element.
                    bool branched = activity.ExecutionStyle == ChildrenExecutionStyle.Conditional
                                    || activity.ExecutionStyle == ChildrenExecutionStyle.Parallel
                                    || activityType == "AlternativeRoutingActivityProxy"
                                    || activityType == "EventSequenceProxy";
                    XmlElement childParent = branched ? XmlUtility.AppendElement(activityElement, XmlElementBranch) : activityElement;
                    this.ConstructXmlActivity(childParent, child, branched);
                    hasChild = true;
                }
            }

            //Ensure that there is atleast one text node child
            if (!hasChild)
            {
                // An empty text node keeps leaf activities from being serialized as self-closing
                // elements.
                activityElement.AppendChild(activityElement.OwnerDocument.CreateTextNode(""));
            }
        }

        /// <summary>
        /// Gets the activity type in string format.
        /// </summary>
        /// <param name="style">The execution style.</param>
        /// <returns>a string with the activity type</returns>
        private string GetActivityType(ChildrenExecutionStyle style)
        {
            ChildrenExecutionStyle exectionStyle = style;
            switch (exectionStyle)
            {
                case ChildrenExecutionStyle.NonComposite:
                    return "node";
                case ChildrenExecutionStyle.Sequential:
                    return XmlElementBranch;
                case ChildrenExecutionStyle.Parallel:
                    return "parallel";
                case ChildrenExecutionStyle.Conditional:
                    return "conditional";
                case ChildrenExecutionStyle.Loop:
                    return "loop";
                case ChildrenExecutionStyle.Event:
                    return "event";
                // Any style this switch does not handle falls back to "node".
                default:
                    return "node";
            }
        }

        /// <summary>
        /// Truncate the string to the cap and add trailing ellipses to indicaet it was truncated.
        /// </summary>
        /// <param name="value">The value to limit the size on.</param>
        /// <returns>The possibly truncated string.</returns>
        private static string LimitSize(string value)
        {
            // A null value passes through as null. Longer values are cut to 500 characters, and
            // the added ellipsis makes them 503 characters long.
            if (value != null && value.Length > Cap)
            {
                value = value.Substring(0, Cap) + "...";
            }

            return value;
        }
    }
}
