using System;
using System.Reflection;
using System.Xml;
using Obnevio.ComponentModel;
using Obnevio.Serialization;
using Obnevio.Workflow;


namespace Obnevio.Workflow.ComponentModel.Compiler
{
    /// <summary>
    /// Provides a read only html compiler for the business process definition canvas.
    /// </summary>
    public class ReadOnlyBpHtmlCompiler : XmlDocumentBase
    {
        /// <summary>
        /// Documents the current version of the html compiler.
        /// </summary>
        public const string ReadOnlyHtmlCompilerVersion = "9.1.1.381";

        /// <summary>The maximum length for a summary or description.</summary>
        public const int Cap = 500;

        #region Xml Tags

        //Elements
        private const string XmlElementBranch = "branch";
        private const string XmlElementCanvas = "bp-canvas";
        private const string XmlElementComposite = "composite";
        private const string XmlElementOtherActivity = "other-activity";
        private const string XmlElementStatusActivity = "bp-status-activity";
        private const string XmlElementStepActivity = "bp-step-activity";
        private const string XmlElementInvokeActivity = "invoke-activity";

        //attributes
        private const string XmlAttributeDescription = "description";
        private const string XmlAttributeIsBranch = "is-branch";
        private const string XmlAttributeIsBranchChild = "is-branch-child";
        private const string XmlAttributeIsSeqChild = "is-seq-child";
        private const string XmlAttributeIsDisabled = "is-disabled";
        private const string XmlAttributeName = "name";
        private const string XmlAttributeSafeName = "safe-name";
        private const string XmlAttributeType = "type";
        private const string XmlAttributeIcon = "icon";

        #endregion Xml Tags

        private IActivityProxyEx activityProxy;
        private string bpInstructions;

        /// <summary>
        /// Creates a new instance of the html compiler for business processes.
        /// </summary>
        /// <param name="activityProxy">The activity proxy used to generate the html.</param>
        /// <param name="bpInstructions">The instructions for the business process.</param>
        public ReadOnlyBpHtmlCompiler(IActivityProxyEx activityProxy, string bpInstructions)
        {
            this.activityProxy = activityProxy;
            this.bpInstructions = bpInstructions;
        }


        /// <summary>
        /// Construct the xml document that will be used by DUICanvas to generate readonly html.
        /// </summary>
        /// <param name="document">The empty xml document to be populated.</param>
        protected override void ConstructXmlDocument(XmlDocument document)
        {
            XmlElement element = document.CreateElement(XmlElementCanvas);
            document.AppendChild(element);
            element.SetAttribute("instance-data", "instanceData");
            element.SetAttribute("color-scheme", "colorScheme");
            element.SetAttribute("on-select", "onSelect");
            element.SetAttribute("dirty", "dirty");
            element.SetAttribute("selected-activity", "selectedActivity");
            element.SetAttribute("is-definition", "isDefinition");
            element.SetAttribute("show-summary", "showBpSummary");
            element.SetAttribute("self-select", "selfSelect");
            // The instructions are truncated to Cap before they are written as the canvas
            // description.
            element.SetAttribute(XmlAttributeDescription, LimitSize(this.bpInstructions));

            // The business-process options are read from the root activity by name.
            Object options = activityProxy.RootActivity
                                            .GetProperty("BusinessProcessOptions");   // The option object varies slightly between versions.  Does not implement an interface.
            if (options != null)
            {
                Type type = options.GetType();
                element.SetAttribute("starting-status",
                    InvokeGetProperty(type, "StartingMilestone", options));
                element.SetAttribute("completed-status",
                    InvokeGetProperty(type, "CompletedMilestone", options));
                element.SetAttribute("cancelled-status",
                    InvokeGetProperty(type, "CanceledMilestone", options));
            }

            // Only the root's direct children are walked here, and each one recurses into its own
            // descendants.
            System.Collections.ObjectModel.ReadOnlyCollection<IActivityProxyEx> activities = activityProxy.RootActivity.Children;
            foreach (IActivityProxyEx activity in activities)
            {
                this.ConstructXmlActivity(element, activity, false);
            }
        }

        /// <summary>
        /// Not used.
        /// </summary>
        protected override void ParseDocument(XmlDocument document)
        {
            // not used
        }

        /// <summary>
        /// Internal method recursive method to construct the xml document (Creating nodes and adding attributes) that will be
        /// used to generate html.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="activity">The activity.</param>
        /// <param name="parallel">True if parallel.</param>
        /// <param name="branchChild">True if the activity is the first child of a branch.</param>
        /// <param name="seqChild">True if the activity is a child of a sequence within a branch.</param>
        private void ConstructXmlActivity(XmlElement parent, IActivityProxyEx activity, bool parallel,
            bool branchChild = false, bool seqChild = false)
        {
            // Only the simple type name is kept, so two proxy types with the same name in
            // different namespaces map to the same node type.
            string activityTypePath = activity.GetType().ToString();
            activityTypePath = activityTypePath.Substring(activityTypePath.LastIndexOf('.') + 1);

            //Create the activity node
            string activityNodeType = "";
            // Specific proxy types are checked before the execution-style test, so a step, status
            // or invoke activity never becomes a generic composite even if it has children.
            if (activityTypePath == "EntityStepActivityProxy")
            {
                activityNodeType = XmlElementStepActivity;
            }
            else if (activityTypePath == "UpdateEntityActivityProxy")
            {
                activityNodeType = XmlElementStatusActivity;
            }
            else if (activityTypePath == "InvokeWorkflowActivityProxy")
            {
                activityNodeType = XmlElementInvokeActivity;
            }
            else if (activity.ExecutionStyle != ChildrenExecutionStyle.NonComposite)
            {
                activityNodeType = XmlElementComposite;
            }
            else
            {
                activityNodeType = XmlElementOtherActivity;
            }

            // The element is appended before any attributes are set, so the attribute order in the
            // output follows the order of the steps below.
            XmlElement activityElement = XmlUtility.AppendElement(parent, activityNodeType);

            if (parallel)
            {
                activityElement.SetAttribute(XmlAttributeIsBranch, XmlElementBranch);
            }

            if (branchChild)
            {
                activityElement.SetAttribute(XmlAttributeIsBranchChild, XmlElementBranch);
            }

            if (seqChild)
            {
                activityElement.SetAttribute(XmlAttributeIsSeqChild, "seq");
            }

            if (!activity.Enabled)
            {
                XmlUtility.SetAttribute(activityElement, XmlAttributeIsDisabled, true);
            }

            if (activityNodeType == XmlElementOtherActivity)
            {
                // Only generic activities get an icon here, and this assumes every such activity
                // carries a BitmapAttribute; a missing one throws when the resource file is read.
                BitmapAttribute BitmapAttribute = AttributeHelper.GetAttribute<BitmapAttribute>(activity);
                activityElement.SetAttribute(XmlAttributeIcon, BitmapAttribute.GetResourceFile());
            }

            if (activityNodeType == XmlElementStepActivity)
            {
                SetStepAttributes(activity, activityElement);
            }

            if (activityNodeType == XmlElementStatusActivity)
            {
                SetStatusAttributes(activity, activityElement);
            }

            activityElement.SetAttribute(XmlAttributeType, activityTypePath);
            activityElement.SetAttribute(XmlAttributeName, activity.DisplayName);
            activityElement.SetAttribute(XmlAttributeSafeName, activity.SafeName);

            //Recurssion if the activity has children or if it doesn't add an empty text node
            bool hasChild = false;
            if (activity is ICompositeActivityProxyEx)
            {
                ICompositeActivityProxyEx compositeActivity = activity as ICompositeActivityProxyEx;
                bool firstOrSingularChild = true;
                foreach ( IActivityProxyEx child in compositeActivity.Children)
                {
                    // Conditional and parallel children, and children of the alternative routing
                    // proxy, each go into their own branch element.
                    bool branched = activity.ExecutionStyle == ChildrenExecutionStyle.Conditional
                                    || activity.ExecutionStyle == ChildrenExecutionStyle.Parallel
                                    || activityTypePath == "AlternativeRoutingActivityProxy";

                    // The branch-child flag is passed down only through sequential composites, so
                    // an activity nested in a sequence that heads a branch is still marked as
                    // being in that branch.
                    bool isChildOfBranch = activity.ExecutionStyle == ChildrenExecutionStyle.Sequential ? branchChild : false;

                    XmlElement childParent = branched ? XmlUtility.AppendElement(activityElement, XmlElementBranch) : activityElement;

                    // Only the first child of a branch is flagged as a branch child. For example,
                    // a branch with children A, B and C marks only A.
                    ConstructXmlActivity(childParent, child, branched, parallel ? firstOrSingularChild : false, isChildOfBranch );
                    firstOrSingularChild = false;
                    hasChild = true;
                }
            }

            //Ensure that there is atleast one text node child
            if (!hasChild)
            {
                // An empty text node stops the element from being written as a self-closing tag,
                // so leaf and empty composite activities still get an explicit end tag.
                activityElement.AppendChild(activityElement.OwnerDocument.CreateTextNode(""));
            }
        }

       private void SetStatusAttributes(IActivityProxyEx activity, XmlElement activityElement)
        {
           // The options object is read through reflection because its type has no shared
           // interface, and a property that is missing yields an empty attribute instead of an
           // error.
           Object options = activity.GetProperty("Options");  // The option object varies slightly between versions.  Does not implement an interface.
           if (options != null)
           {
               Type type = options.GetType();
               activityElement.SetAttribute("status",
                   InvokeGetProperty(type, "Status", options));

               activityElement.SetAttribute("instanceName",
                   InvokeGetProperty(type, "ProcessName", options));
           }
        }


        private void SetStepAttributes(IActivityProxyEx activity, XmlElement activityElement)
        {
            Object instructions = activity.GetProperty("Instructions");   // The option object varies slightly between versions.  Does not implement an interface.
            if (instructions != null)
            {
                Type type = instructions.GetType();
                activityElement.SetAttribute("option-instructions", 
                    LimitSize(InvokeGetProperty(type, "Instructions", instructions)));
                activityElement.SetAttribute("option-resolution",
                    LimitSize(InvokeGetProperty(type, "Resolution", instructions)));
                activityElement.SetAttribute("option-overdueresolution",
                    LimitSize(InvokeGetProperty(type, "OverDueResolution", instructions)));
            }

            // The due-date attribute is looked up on the property value's own type, while the
            // participants attribute below is looked up on the activity type by property name.
            Object participants = activity.GetProperty("DueDate");
            if (participants != null)
            {
                SummaryGenerationAttribute attribute = AttributeHelper.GetAttribute<SummaryGenerationAttribute>(participants);
                if (attribute != null)
                {
                    ActivitySummaryContext context = new ActivitySummaryContext(activity,
                        "DueDate",
                        participants);
                    string summary = attribute.GetSummary(context);
                    activityElement.SetAttribute("summary-duedate", LimitSize(summary));
                }
            }

            object participants2 = activity.GetProperty("Participants");
            if (participants2 != null)
            {
                SummaryGenerationAttribute attribute = AttributeHelper.GetAttribute<SummaryGenerationAttribute>(activity.GetType(), "Participants");
                if (attribute != null)
                {
                    ActivitySummaryContext context = new ActivitySummaryContext(activity,
                        "Participants",
                        participants2);
                    string summary = attribute.GetSummary(context);
                    activityElement.SetAttribute("summary-participants", LimitSize(summary));
                }
            }
        }

        /// <summary>
        /// Invokes the getter property on the object.  Used to retrieve properties from objects that wont arbitray casting.
        /// </summary>
        /// <param name="type">The object type.</param>
        /// <param name="propertyName">The name of the property to get from the object.</param>
        /// <param name="value">The object to use for the property.</param>
        /// <returns>The property value.</returns>
        private string InvokeGetProperty(Type type, string propertyName, Object value)
        {
            // Any reflection or getter failure is traced and turned into an empty string, so one
            // bad property never stops the document from being built.
            try
            {
                PropertyInfo statusProp = type.GetProperty(propertyName);
                if (statusProp != null)
                {
                    MethodInfo getter = statusProp.GetGetMethod();
                    if (getter != null)
                    {
                        // Convert.ToString turns a null property value into an empty string.
                        return Convert.ToString(getter.Invoke(value, null));
                    }
                }
            }
            catch (Exception e)
            {
                WfLog.Trace(e);
            }
            return string.Empty;
        }



        /// <summary>
        /// Truncate the string to the cap and add trailing ellipses to indicaet it was truncated.
        /// </summary>
        /// <param name="value">The value to limit the size on.</param>
        /// <returns>The possibly truncated string.</returns>
        private static string LimitSize(string value)
        {
            // A null value is returned as null. A 600-character value becomes its first 500
            // characters plus "...", or 503 characters in total.
            if (value != null && value.Length > Cap)
            {
                value = value.Substring(0, Cap) + "...";
            }

            return value;
        }
    }
}
