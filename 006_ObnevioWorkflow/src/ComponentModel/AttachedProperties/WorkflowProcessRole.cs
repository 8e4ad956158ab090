namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    using System;

    using Obnevio.ComponentModel;
    using Obnevio.Serialization;

    /// <summary>
    /// Describes a Process Role and which link
    /// to roles in WfxLib.SecurityAccessIf
    /// </summary>
    [Serializable]
    [PrimitiveSerializable]
    [MemberwiseSerializable]
    public class WorkflowProcessRole : LinkedPropertyBase
    {
        /// <summary>
        /// Attribute names written next to those of the base class.
        /// </summary>
        public const string XmlAttributeDescription = "Description";
        public const string XmlAttributeNotificationOptions = "NotificationOptions";

        /// <summary>
        /// The description of the role.
        /// </summary>
        private string description;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="WorkflowProcessRole"/> class.
        /// </summary>
        public WorkflowProcessRole()
        {
        }

        /// <summary>
        /// Gets or sets the description of the <see cref="WorkflowProcessRole"/>.
        /// </summary>
        /// <value>The description of the role.</value>
        public string RoleDescription { get; set; }

        /// <summary>
        /// Gets or sets the role notification options.
        /// </summary>
        /// <value>The role notification options.</value>
        public RoleNotificationOptions NotificationOptions { get; set; }

        /// <inheritdoc/>
        public override LinkedPropertyType PropertyType
        {
            get { return LinkedPropertyType.Published; }
        }

        /// <inheritdoc/>
        protected override WorkflowExternalObjectType ObjectType
        {
            get { return WorkflowExternalObjectType.Role; }
        }
        
        /// <summary>
        /// Passing true ORs the bits in and false clears them; other bits are left alone. Example:
        /// options 0110 with 0010 cleared gives 0100.
        /// </summary>
        public void SetNotificationOptions(RoleNotificationOptions option, bool set)
        {
            if (set)
            {
                NotificationOptions |= option;
            }
            else{
                NotificationOptions = NotificationOptions & ~option;
            }
        }

        /// <summary>
        /// True only when every bit of option is set. An option of zero always returns true.
        /// </summary>
        public bool HasNotificationOption(RoleNotificationOptions option)
        {
            return (NotificationOptions & option) == option;
        }

        /// <summary>
        /// Base attributes are written first, then the description and options.
        /// </summary>
        protected override void WriteCustomAttributes(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            base.WriteCustomAttributes(writer, provider);
            // A null description is written as an empty attribute and reads back as an empty
            // string.
            writer.WriteAttributeString(XmlAttributeDescription, RoleDescription);
            XmlUtility.WriteAttributeString(writer, XmlAttributeNotificationOptions, NotificationOptions);
        }

        protected override void ReadCustomAttributes(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
        {
            base.ReadCustomAttributes(reader, version, provider);
            this.RoleDescription = reader.GetAttribute(XmlAttributeDescription);
            // A missing options attribute gives Never, and a missing description gives null.
            NotificationOptions = XmlUtility.GetAttributeAsEnum<RoleNotificationOptions>(reader, XmlAttributeNotificationOptions, RoleNotificationOptions.Never);
        }
    }
}
