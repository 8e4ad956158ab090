/*
 * Supplies designer pieces for workflow activities: a proxy that holds parallel branches, and
 * several summary generators that turn an activity or property value from an
 * ActivitySummaryContext into display text. Each GetSummary reads context.Activity or
 * context.Value and builds a string from it. The attached-property, business-process and profile
 * generators reach the workflow's attached-property container for collections or connection
 * profiles. The metadata generator reads publishing details from a CanvasMetadataStore. Every
 * generator except SingleEntrySummaryAttribute returns an empty string when it has nothing to
 * show; that one always adds its prefix to the base entry summary.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Resources;
using System.Security;
using System.Workflow.Runtime;
using System.Workflow.Activities;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.Workflow.ComponentModel.AttachedProperties.Design;
using Obnevio.Workflow.ComponentModel.BusinessProcess;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI;
using Obnevio.Connection;

namespace Obnevio.Workflow.Activities.Proxies
{
    #region Activity Proxies

    #region ParallelActivityProxy
    /// <summary>
    /// Designer proxy for ParallelActivity, drawn with the horizontal composite UI so its sequence
    /// branches appear side by side.
    /// </summary>
    [ProxyFor(typeof(ParallelActivity))]
    [SRDisplayName("ParallelActivity_Name")]
    [SRDescription("ParallelActivity_Desc")]
    [Obnevio.ComponentModel.HelpTopic("Parallel")]
    [BlankSummary]
    [CommonWorkflowCategory("CategoryFlowControl")]
    [SRBitmap("ParallelIcon")]
    [ActivityUI(typeof(HorizontalCompositeActivityUI))]
    public class ParallelActivityProxy : CompositeActivityProxyEx
    {
        /// <summary>
        /// Allows only sequence proxies as children and seeds two of them, so a new parallel
        /// activity already meets the minimum child count of two. The child container itself is not
        /// published.
        /// </summary>
        public ParallelActivityProxy()
            : base()
        {
            this.AddAllowedChildType(typeof(SequenceActivityProxy));
            this.AddInitialChildActivity(typeof(SequenceActivityProxy), 2);
            this.PublishChildContainer = false;
            this.MinimumChildCount = 2;
        }

        /// <summary>
        /// Hidden from the property grid and fixed at Parallel, so no instance of this proxy can
        /// report any other execution style.
        /// </summary>
        [Browsable(false)]
        public override ChildrenExecutionStyle ExecutionStyle
        {
            get
            {
                return ChildrenExecutionStyle.Parallel;
            }
        }
    }
    #endregion

    #endregion

    /// <summary>
    /// The default summary provider for workflow activities.  This
    /// summary provider presents the attached properties for the
    /// current activity.
    /// </summary>
    public class AttachedPropertyCollectionSummaryAttribute : SummaryGenerationAttribute
    {
        #region SummaryGenerationAttribute Members
        /// <summary>
        /// Returns a string that represents the summary of the collection of property collections.
        /// </summary>
        public override string GetSummary(ActivitySummaryContext context)
        {
            StringBuilder result = new StringBuilder();
            // Activities that are not attached-property containers get an empty summary.
            if (context.Activity is IAttachedPropertyContainer)
            {
                IAttachedPropertyContainer container = (IAttachedPropertyContainer)context.Activity;
                
                // Each collection adds its designer's summary text, and empty summaries are
                // skipped. For example, collections yielding "A", "" and "B" produce "A", a line
                // break, then "B", with no trailing break.
                foreach (IAttachedPropertyCollection collection in container.Collections)
                {
                    // A failure in one collection's designer is passed to the diagnostic handler
                    // and that collection is skipped, so the rest still appear in the summary.
                    try
                    {
                        AttachedPropertyCollectionDesigner designer = container.CreateDesigner(collection);
                        string summary = designer.GetSummaryOfAttachedProperties();
                        if (!string.IsNullOrEmpty(summary))
                        {
                            // The break goes only between entries, never before the first one.
                            if (result.Length > 0)
                            {
                                result.AppendLine();
                            }
                            result.Append(summary);
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.DiagnosticException(ex);
                    }
                }
            }
            return result.ToString();
        }
        #endregion // SummaryGenerationAttribute members
    }

    /// <summary>
    /// This is a summary generator for outputting the basic options of a workflow
    /// </summary>
    public class BusinessProcessOptionsSummaryAttribute : SummaryGenerationAttribute
    {
        #region Overrides

        /// <summary>
        /// Lists the enabled business-process options under a title. Nothing is written unless the
        /// activity is the root workflow proxy and its options are enabled, so any other activity
        /// gets an empty string.
        /// </summary>
        public override string GetSummary(ActivitySummaryContext context)
        {
            StringBuilder result = new StringBuilder();

            // Only take action when the summary is being requested from the root
            if (context.Activity is LfSequentialWorkflowProxyBase)
            {
                WorkflowBusinessProcessOptions options = ((LfSequentialWorkflowProxyBase)context.Activity).BusinessProcessOptions;

                if (options.Enabled)
                {
                    // Output title
                    result.AppendFormat("{0}:", Resources.BusinessProcessOptionsDisplayName);
                    // Stays at the Unknown text when no repository can be found. That happens when
                    // the activity is not a container, has no profile collection, has no profile
                    // with the configured id, or has a profile that yields no connection profile.
                    string ConnectionProfileDefaultText = CommonWorkflowStrings.Unknown;

                    if (context.Activity is IAttachedPropertyContainer)
                    {
                        // Get connection information
                        WorkflowConnectionProfileCollection profileCollection = ((IAttachedPropertyContainer)context.Activity).GetProfiles();
                        if (profileCollection != null)
                        {
                            WorkflowConnectionProfile profile = profileCollection.GetProfile(options.ConnectionProfileId);
                            // A missing profile leaves connectionProfile null, so the summary
                            // keeps the default text instead of failing.
                            ConnectionProfile connectionProfile = profile != null ? profile.GetProfile(null, null) : null;

                            if (connectionProfile != null)
                            {
                                ConnectionProfileDefaultText = connectionProfile.Repository;
                            }
                        }
                    }

                    // Output options
                    if (options.Flags.HasFlag(WorkflowBusinessProcessFlags.AllowStartingFromClients))
                    {
                        // The same repository text fills both the client-start line and the
                        // client-view line.
                        result.AppendBulletLine(Summaries.BusinessProcess_AllowClientStart, ConnectionProfileDefaultText);
                    }

                    if (options.Flags.HasFlag(WorkflowBusinessProcessFlags.AllowViewBPHistory))
                    {
                        result.AppendBulletLine(Summaries.BusinessProcess_AllowClientView, ConnectionProfileDefaultText);
                    }

                    if (options.Flags.HasFlag(WorkflowBusinessProcessFlags.SetCustomInstanceName))
                    {
                        result.AppendBulletLine(Summaries.BusinessProcess_InstanceName, options.CustomInstanceName);
                    }

                    if (options.Flags.HasFlag(WorkflowBusinessProcessFlags.RecordStepEvents))
                    {
                        result.AppendBulletLine(Summaries.BusinessProcess_NoStepEvents, false);
                    }

                    if (options.Flags.HasFlag(WorkflowBusinessProcessFlags.SetStartingMilestone))
                    {
                        // The status label is joined to a literal "{0}", and the result becomes
                        // the format string for AppendBulletLine. For example, a label L gives "L:
                        // {0}", which is then filled with StartingMilestone.
                        string text = string.Format("{0}: {1}", Summaries.BusinessProcess_StartedStatus, "{0}");
                        result.AppendBulletLine(text, options.StartingMilestone);
                    }

                    if (options.Flags.HasFlag(WorkflowBusinessProcessFlags.SetCompletedMilestone))
                    {
                        // The completed and canceled milestones use the same two-step formatting
                        // as the starting milestone.
                        string text = string.Format("{0}: {1}", Summaries.BusinessProcess_CompletedStatus, "{0}");
                        result.AppendBulletLine(text, options.CompletedMilestone);
                    }

                    if (options.Flags.HasFlag(WorkflowBusinessProcessFlags.SetCanceledMilestone))
                    {
                        string text = string.Format("{0}: {1}", Summaries.BusinessProcess_CanceledStatus, "{0}");
                        result.AppendBulletLine(text, options.CanceledMilestone);
                    }

                    if (options.Flags.HasFlag(WorkflowBusinessProcessFlags.DeleteEntityFromClientOnCompletion))
                    {
                        result.AppendBulletLine(Summaries.BusinessProcess_DeleteFromClient, false);
                    } 
                }
            }

            // Empty unless the root workflow's options were enabled; even then only the title
            // appears if no flags are set.
            return result.ToString();
        }
        #endregion
    }

    /// <summary>
    /// Converts a GUID which represents a
    /// <see cref="Obnevio.Connection.ConnectionProfile">ConnectionProfile</see>
    /// to a meaningful string of the profile name. 
    /// </summary>
    public class ProfileSummaryAttribute : SummaryGenerationAttribute
    {
        #region Constructors
        /// <summary>
        /// Gets or sets the format.
        /// </summary>
        /// <value>The format.</value>
        public virtual string Format
        {
            get;
            // The setter is protected, so only derived classes can replace the format once the
            // attribute is built.
            protected set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileSummaryAttribute"/> class.
        /// </summary>
        public ProfileSummaryAttribute()
        {
            // With no argument, the resource format text is used.
            Format = Resources.ProfileId_Summary;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileSummaryAttribute"/> class.
        /// </summary>
        /// <param name="format">The format to use when outputting the summary.</param>
        public ProfileSummaryAttribute(string format)
        {
            // A null or empty format makes GetSummary return the bare profile name.
            this.Format = format;
        }

        #endregion

        #region ActivitySummaryAttribute Members

        /// <summary>
        /// Maps the Guid held in context.Value to a profile name, using the profile collection on
        /// the activity's root.
        /// </summary>
        public override string GetSummary(ActivitySummaryContext context)
        {
            if (context.Activity != null)
            {
                IActivityProxyEx rootActivity = context.Activity.RootActivity;
                if (rootActivity is IAttachedPropertyContainer)
                {
                    WorkflowConnectionProfileCollection profiles = ((IAttachedPropertyContainer)rootActivity).GetProfiles();

                    // A profile name appears only when the root has two or more profiles. With
                    // zero or one profile the summary is empty.
                    if (profiles.Count >= 2)
                    {
                        // context.Value is unboxed as a Guid, so this attribute belongs on
                        // Guid-typed properties. An id with no matching profile gives an empty
                        // name, which is still passed through Format.
                        WorkflowConnectionProfile profile = profiles.GetProfile((Guid)context.Value);
                        string profileName = profile != null ? profile.ProfileName : string.Empty;

                        // Is there a format we need to run it through?
                        if (!string.IsNullOrEmpty(Format))
                        {
                            // For example, the format "Profile: {0}" with the name "Main" gives
                            // "Profile: Main".
                            return string.Format(Format, profileName);
                        }
                        else
                        {
                            return profileName;
                        }
                    }
                }
            }

            return string.Empty;
        }
        #endregion // ActivitySummaryAttribute members
    }

    /// <summary>
    /// Summarizes the publishing details in a CanvasMetadataStore value: the published date and the
    /// workflow version, each on its own line under a heading.
    /// </summary>
    public class MetadataStoreSummaryAttribute : SummaryGenerationAttribute
    {
        public override string GetSummary(ActivitySummaryContext context)
        {
            CanvasMetadataStore metadata = context.Value as CanvasMetadataStore;
            // The builder starts with the heading, but the heading is thrown away unless at least
            // one detail is found.
            StringBuilder result = new StringBuilder(Resources.CanvasMetadataSummary_PublishingDetails);
            // Becomes false as soon as any detail line is added.
            bool showDefault = true;

            if (metadata != null)
            {
                // Items are fetched as object and type-checked before casting. A missing item, or
                // one of another type, is skipped rather than throwing.
                object value = metadata.GetMetadataItem<object>(CanvasMetadataItem.PublishedDate, null);
                if (value != null && value is DateTime)
                {
                    showDefault = false;

                    // Convert to local time
                    string dateString = StringConvert.GetDateTimeString(((DateTime)value).ToLocalTime());

                    // Each detail starts on a new line below the heading.
                    result.AppendLine();
                    result.AppendFormat(Resources.CanvasMetadataSummary_Published, dateString);
                }

                value = metadata.GetMetadataItem<object>(CanvasMetadataItem.WorkflowVersion, null);
                if (value != null && value is Int32)
                {
                    showDefault = false;

                    string version = StringConvert.GetString((int)value);

                    result.AppendLine();
                    result.AppendFormat(Resources.CanvasMetadataSummary_Version, version);
                }
            }

            // A null store, or one holding neither a DateTime date nor an Int32 version, gives an
            // empty string rather than a bare heading.
            return showDefault ? string.Empty : result.ToString();
        }
    }

    /// <summary>
    /// This is a summary generator for outputting the entry information 
    /// with "Entry:" prefixed to the EntryId property.
    /// </summary>
    public class SingleEntrySummaryAttribute : EntryInformationSummaryAttribute
    {
        public SingleEntrySummaryAttribute()
            : base(false)
        {
        }

        /// <summary>
        /// Always adds the Entry label and a colon before the base summary, even when the base
        /// summary is empty.
        /// </summary>
        public override string GetSummary(ActivitySummaryContext context)
        {
            string content = base.GetSummary(context);

            return string.Format("{0}: {1}", CommonWorkflowStrings.Entry, content);
        }
    }
}
