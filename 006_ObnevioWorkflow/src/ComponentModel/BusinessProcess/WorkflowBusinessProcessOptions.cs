namespace Obnevio.Workflow.ComponentModel.BusinessProcess
{
    using System;
    using System.Globalization;
    using System.Workflow.ComponentModel;
    using System.Xml;

    using Obnevio.ComponentModel;
    using Obnevio.Serialization;
    using Obnevio.Workflow.ComponentModel.Parser;

    using LP = Obnevio.Workflow.ComponentModel.Parser.WfxParser;

    /// <summary>
    /// Represents business process option for a business process. 
    /// This object is serialized to the XOML file for persistence.
    /// </summary>
    [Serializable]
    [PrimitiveSerializable]
    public class WorkflowBusinessProcessOptions : ILfSerializable, ICloneable
    {
        /// <summary>
        /// Main XML element for this type.
        /// </summary>
        public const string XmlElementName = "WorkflowBusinessProcessOptions";

        /// <summary>
        /// Indicates the attribute stores the id for the LFS profile for this workflow.
        /// </summary>
        public const string XmlAttributeProfileId = "ProfileId";

        /// <summary>
        /// Indicates the attribute stores the <see cref="BusinessProcessFlags"/> value for the workflow.
        /// </summary>
        public const string XmlAttributeFlags = "Flags";

        /// <summary>
        /// Indicates the attribute saves whether or not the instance is being saved from a workflow that is marked as a business process.
        /// </summary>
        public const string XmlAttributeEnabled = "Enabled";

        /// <summary>
        /// Indicates the XML element that saves all the milestones.
        /// </summary>
        public const string XmlElementMilestones = "Milestones";

        /// <summary>
        /// Indicates the Xml element that saves the name given for the starting milestone.
        /// </summary>
        public const string XmlElementStartingMilestone = "Starting";

        /// <summary>
        /// Indicates the Xml element that saves the name given for the completed milestone.
        /// </summary>
        public const string XmlElementCompletedMilestone = "Completed";

        /// <summary>
        /// Indicates the Xml element that saves the name given for the canceled milestone.
        /// </summary>
        public const string XmlElementCanceledMilestone = "Canceled";

        /// <summary>
        /// Indicates the Xml element that saves the custom instance name for this instance.
        /// </summary>
        public const string XmlElementInstanceName = "CustomInstanceName";

        /// <summary>
        /// The indicates the attribute that saves the workflow canonical ID.
        /// </summary>
        public const string XmlAttributeWorkflowId = "WorkflowId";

        /// <summary>
        /// Indicates the attribute that saves the workflow version.
        /// </summary>
        public const string XmlAttributeWorkflowVersion = "WorkflowVersion";

        /// <summary>
        /// Indicates the XML attribute that saves the LFS process ID.
        /// </summary>
        public const string XmlAttributeLfProcessId = "LfProcessId";

        /// <summary>
        /// The DependencyProperty name used for storing a <see cref="WorkflowBusinessProcessOptions"/>
        /// </summary>
        public const string WorkflowBusinessProcessOptionsPropertyName = "WorkflowBusinessProcessOptions";

        /// <summary>
        ///  The DependencyProperty for storing BusinessProcessOptions
        /// </summary>
        public static DependencyProperty WorkflowBusinessProcessOptionsProperty;

        /// <summary>
        /// This string represents the connection profile id stored for this workflow.
        /// </summary>
        private string connectionProfileId;

        /// <summary>
        /// Whether or not the workflow is intended to run as a business process instance.
        /// </summary>
        private bool enabled;

        /// <summary>
        /// The business process flags that shows the attributes set for this workflow.
        /// </summary>
        private WorkflowBusinessProcessFlags flags = WorkflowBusinessProcessFlags.AllowStartingFromClients
            | WorkflowBusinessProcessFlags.CreateBusinessProcessEntity
            | WorkflowBusinessProcessFlags.RecordMilestoneEvents
            | WorkflowBusinessProcessFlags.RecordStepEvents
            | WorkflowBusinessProcessFlags.SetStartingMilestone
            | WorkflowBusinessProcessFlags.SetCompletedMilestone
            | WorkflowBusinessProcessFlags.SetCanceledMilestone;

        /// <summary>
        /// The default milestone names come from the common status strings.
        /// </summary>
        private string startingMilestone = CommonWorkflowStrings.Status_Running;

        private string completedMilestone = CommonWorkflowStrings.Status_Completed;

        private string canceledMilestone = CommonWorkflowStrings.Status_Terminated;

        /// <summary>
        /// A friendly name given to this instance.
        /// </summary>
        private string customInstanceName;
        
        /// <summary>
        /// Identifier of the LFS process for this business process.
        /// </summary>
        private int lfProcessId;
        
        /// <summary>
        /// Registered once as an attached metadata property owned by this type.
        /// </summary>
        static WorkflowBusinessProcessOptions()
        {
            WorkflowBusinessProcessOptionsProperty =
                DependencyProperty.RegisterAttached(
                    WorkflowBusinessProcessOptionsPropertyName,
                    typeof(ComponentModel.BusinessProcess.WorkflowBusinessProcessOptions),
                    typeof(ComponentModel.BusinessProcess.WorkflowBusinessProcessOptions),
                    new PropertyMetadata(DependencyPropertyOptions.Metadata));
        }

        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }

        public int LfProcessId
        {
            get
            {
                return this.lfProcessId;
            }
            set
            {
                this.lfProcessId = value;
            }
        }
        public WorkflowBusinessProcessFlags Flags
        {
            get
            {
                return this.flags;
            }
            set
            {
                this.flags = value;
            }
        }

        /// <summary>
        /// True only when Enabled is set, a profile id is present and not equal to
        /// Guid.Empty.ToString(), and at least one of CreateBusinessProcessEntity or
        /// AllowStartingFromClients is set.
        /// </summary>
        public bool IsEnabledForLFS
        {
            get
            {
                if (this.Enabled && !string.IsNullOrEmpty(this.connectionProfileId)
                            && !(this.connectionProfileId.Equals(Guid.Empty.ToString()))
                            && (this.flags.HasFlag(WorkflowBusinessProcessFlags.CreateBusinessProcessEntity) || this.flags.HasFlag(WorkflowBusinessProcessFlags.AllowStartingFromClients)))
                {
                    return true;
                }

                return false;
            }
        }

        public string ConnectionProfileId
        {
            get
            {
                return this.connectionProfileId;
            }
            set
            {
                this.connectionProfileId = value;
            }
        }
        public string CompletedMilestone
        {
            get
            {
                return this.completedMilestone;
            }
            set
            {
                this.completedMilestone = value;
            }
        }
        public string StartingMilestone
        {
            get
            {
                return this.startingMilestone;
            }
            set
            {
                this.startingMilestone = value;
            }
        }
        public string CanceledMilestone
        {
            get
            {
                return this.canceledMilestone;
            }
            set
            {
                this.canceledMilestone = value;
            }
        }
        public string CustomInstanceName
        {
            get
            {
                return this.customInstanceName;
            }
            set
            {
                this.customInstanceName = value;
            }
        }

        #region ILfSerializable Members
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name != XmlElementName)
            {
                XmlUtility.ThrowUnexpectedElementError(reader, WorkflowBusinessProcessOptions.XmlElementName);
            }

            // Defaults differ from the field initializers. A missing LfProcessId gives -1 and
            // missing Flags gives Unknown, not the default flag set. A missing Enabled keeps the
            // current value.
            this.lfProcessId = XmlUtility.GetAttributeAsInt32(reader, XmlAttributeLfProcessId, -1);
            this.flags = XmlUtility.GetAttributeAsEnum<WorkflowBusinessProcessFlags>(reader, XmlAttributeFlags, WorkflowBusinessProcessFlags.Unknown);
            this.enabled = XmlUtility.GetAttributeAsBoolean(reader, XmlAttributeEnabled, this.enabled);
            this.connectionProfileId = reader.GetAttribute(XmlAttributeProfileId);

            // Read strictly by position: Milestones with three children, then CustomInstanceName.
            // ReadElementContentAsString does not check names, so the three milestones are taken
            // in the order written.
            reader.ReadStartElement(XmlElementName);
            reader.ReadStartElement(XmlElementMilestones);
            this.startingMilestone = reader.ReadElementContentAsString();
            this.completedMilestone = reader.ReadElementContentAsString();
            this.canceledMilestone = reader.ReadElementContentAsString();
            reader.ReadEndElement();
            this.customInstanceName = reader.ReadElementContentAsString();
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(WorkflowBusinessProcessOptions.XmlElementName);

            // Attribute order does not matter when reading; only the element order does.
            XmlUtility.WriteAttributeString(writer, XmlAttributeLfProcessId, lfProcessId);
            writer.WriteAttributeString(XmlAttributeProfileId, this.connectionProfileId);
            XmlUtility.WriteAttributeString(writer, XmlAttributeFlags, this.flags);
            XmlUtility.WriteAttributeString(writer, XmlAttributeEnabled, this.enabled);
            writer.WriteStartElement(XmlElementMilestones); // Wrapper for milestones
            writer.WriteElementString(XmlElementStartingMilestone, this.StartingMilestone);
            writer.WriteElementString(XmlElementCompletedMilestone, this.CompletedMilestone);
            writer.WriteElementString(XmlElementCanceledMilestone, this.CanceledMilestone);
            writer.WriteEndElement();
            // A null instance name is written as an empty element and reads back as an empty
            // string.
            writer.WriteElementString(XmlElementInstanceName, customInstanceName);

            writer.WriteEndElement();
        }

        #endregion

        #region ICloneable Members
        public WorkflowBusinessProcessOptions Clone()
        {
            // A shallow copy is complete because every field is a value type or a string.
            return (WorkflowBusinessProcessOptions)this.MemberwiseClone();
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion

        /// <summary>
        /// lfProcessId is not compared, so options that differ only in the runtime process id
        /// compare equal.
        /// </summary>
        public static bool Equals(WorkflowBusinessProcessOptions left, WorkflowBusinessProcessOptions right)
        {
            if (left == null && right == null)
            {
                return true;
            }
            else if (left == null || right == null)
            {
                return false;
            }

            return left.flags == right.flags
                && left.enabled == right.enabled
                && string.Equals(left.connectionProfileId, right.connectionProfileId)
                && string.Equals(left.customInstanceName, right.customInstanceName)
                && string.Equals(left.completedMilestone, right.completedMilestone)
                && string.Equals(left.canceledMilestone, right.canceledMilestone)
                && string.Equals(left.startingMilestone, right.startingMilestone);
                
        }


        /// <summary>
        /// Never returns null. A missing element yields defaults with Enabled false. A missing
        /// Flags attribute gives None here, unlike Unknown in ReadXml. When Milestones is absent,
        /// the default milestone names are kept.
        /// </summary>
        public static WorkflowBusinessProcessOptions CreateFromParser(LP parser)
        {
            WorkflowBusinessProcessOptions result = null;

            XmlElement xmlROptions = parser.WorkflowElement[WorkflowBusinessProcessOptions.XmlElementName];

            if (xmlROptions != null)
            {
                result = new WorkflowBusinessProcessOptions();
                result.enabled = XmlUtility.GetAttributeAsBoolean(xmlROptions, WorkflowBusinessProcessOptions.XmlAttributeEnabled, false);
                result.connectionProfileId = xmlROptions.GetAttribute(WorkflowBusinessProcessOptions.XmlAttributeProfileId);
                int.TryParse(xmlROptions.GetAttribute(WorkflowBusinessProcessOptions.XmlAttributeLfProcessId), NumberStyles.Integer, CultureInfo.InvariantCulture, out result.lfProcessId);
                result.flags = XmlUtility.GetAttributeAsEnum<WorkflowBusinessProcessFlags>(xmlROptions, WorkflowBusinessProcessOptions.XmlAttributeFlags, WorkflowBusinessProcessFlags.None);

                XmlElement xmlMilestones = xmlROptions[WorkflowBusinessProcessOptions.XmlElementMilestones];
                if (xmlMilestones != null)
                {
                    result.StartingMilestone = XmlUtility.GetElementAsString(xmlMilestones, WorkflowBusinessProcessOptions.XmlElementStartingMilestone);
                    result.completedMilestone = XmlUtility.GetElementAsString(xmlMilestones, WorkflowBusinessProcessOptions.XmlElementCompletedMilestone);
                    result.canceledMilestone = XmlUtility.GetElementAsString(xmlMilestones, WorkflowBusinessProcessOptions.XmlElementCanceledMilestone);
                }

                result.customInstanceName = XmlUtility.GetElementAsString(xmlROptions, WorkflowBusinessProcessOptions.XmlElementInstanceName);
            }
            if (result == null)
            {
                result = new WorkflowBusinessProcessOptions();
                result.Enabled = false;
            }

            return result;
        }

        /// <summary>
        /// Sets information in a workflow that is generated at runtime
        /// (e.g., Obnevio Process ID).
        /// </summary>
        public static void SetRuntimeDataToParser(LP parser, int obnevioProcessId)
        {
            // Only updates an element that already exists; nothing is added when it is absent.
            XmlElement xmlROptions = parser.WorkflowElement[XmlElementName];

            if (xmlROptions != null)
            {
                XmlUtility.SetAttribute(xmlROptions, XmlAttributeLfProcessId, obnevioProcessId);
            }
        }
    }
}
