namespace Obnevio.Workflow.ComponentModel
{
    using System;
    using Obnevio.ComponentModel;
    using Obnevio.Serialization;
    using Obnevio.Workflow;
    using Obnevio.Workflow.Activities;
    using System.ComponentModel;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Compiler;
    using System.Xml;

    /// <summary>
    /// Represents a file that is stored on the workflow server.
    /// </summary>
    [Serializable(), PrimitiveSerializable()]
    public class WorkflowFileData : ILfSerializable, ICloneable
    {
        /// <summary>
        /// XmlElementName for WorkflowFileData.
        /// </summary>
        public const string XmlElementName = "WorkflowFileData";

        /// <summary>
        /// PropertyName for WorkflowFileData.
        /// </summary>
        public const string PropertyName = "WorkflowFileData";

        /// <summary>
        /// property name format string used with an index to get and set WorkflowFileData from the dependency property table.
        /// </summary>
        public const string NameFormat = PropertyName + "{0}";


        /// <summary>
        /// Dependency property that stores the string that represents the path to the file that is stored on the workflow server.
        /// </summary>
        public static DependencyProperty WorkflowFileDataProperty = DependencyProperty.RegisterAttached(PropertyName, typeof(WorkflowFileData), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));

        /// <summary>
        /// Holds the path set by the constructors or WorkflowPath. It is written as the
        /// WorkflowPath child element and read back from it, and the string converter returns it.
        /// </summary>
        private String workflowPath;

        /// <summary>
        /// Indexed dependency properties that store the files of an instance.
        /// </summary>
        public static DependencyProperty WorkflowFileData0Property;
        /// <summary>
        /// Slots 0 to 19 give twenty fixed indexed properties. GetFileDataPropertyName(int) uses
        /// the same limit of 20, so any new slot must also raise that default.
        /// </summary>
        public static DependencyProperty WorkflowFileData1Property;
        public static DependencyProperty WorkflowFileData2Property;
        public static DependencyProperty WorkflowFileData3Property;
        public static DependencyProperty WorkflowFileData4Property;
        public static DependencyProperty WorkflowFileData5Property;
        public static DependencyProperty WorkflowFileData6Property;
        public static DependencyProperty WorkflowFileData7Property;
        public static DependencyProperty WorkflowFileData8Property;
        public static DependencyProperty WorkflowFileData9Property;
        public static DependencyProperty WorkflowFileData10Property;
        public static DependencyProperty WorkflowFileData11Property;
        public static DependencyProperty WorkflowFileData12Property;
        public static DependencyProperty WorkflowFileData13Property;
        public static DependencyProperty WorkflowFileData14Property;
        public static DependencyProperty WorkflowFileData15Property;
        public static DependencyProperty WorkflowFileData16Property;
        public static DependencyProperty WorkflowFileData17Property;
        public static DependencyProperty WorkflowFileData18Property;
        public static DependencyProperty WorkflowFileData19Property;

        static WorkflowFileData()
        {
            // Each indexed slot is registered with the name from NameFormat, for example
            // "WorkflowFileData0". It is typed as object, not WorkflowFileData, so the table does
            // not enforce the value type.
            WorkflowFileData0Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 0), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
            WorkflowFileData1Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 1), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
            WorkflowFileData2Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 2), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
            WorkflowFileData3Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 3), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
            WorkflowFileData4Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 4), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
            WorkflowFileData5Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 5), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
            WorkflowFileData6Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 6), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
            WorkflowFileData7Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 7), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
            WorkflowFileData8Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 8), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
            WorkflowFileData9Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 9), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
            WorkflowFileData10Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 10), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
            WorkflowFileData11Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 11), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
            WorkflowFileData12Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 12), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
            WorkflowFileData13Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 13), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
            WorkflowFileData14Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 14), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
            WorkflowFileData15Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 15), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
            WorkflowFileData16Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 16), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
            WorkflowFileData17Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 17), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
            WorkflowFileData18Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 18), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
            WorkflowFileData19Property = DependencyProperty.RegisterAttached(String.Format(NameFormat, 19), typeof(object), typeof(WorkflowFileData), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
        }

       
        /// <summary>
        /// Creates a new WorkflowFileData object.
        /// </summary>
        public WorkflowFileData()
        {
        }

        /// <summary>
        /// Creates a new WorkflowFileData object.
        /// </summary>
        /// <param name="filePath"></param>
        public WorkflowFileData(String filePath)
        {
            // The flags keep their field default, Instance, because this constructor does not set
            // them.
            workflowPath = filePath;
        }

        /// <summary>
        /// Creates a new WorkflowFileData object.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="flags"></param>
        public WorkflowFileData(String filePath, WorkflowFileFlags flags)
        {
            this.workflowPath = filePath;
            this.flags = flags;
        }



        /// <summary>
        /// The path to the file that is stored on the workflow server.
        /// </summary>
        public virtual String WorkflowPath
        {
            get
            {
                return workflowPath;
            }
            set
            {
                workflowPath = value;
            }
        }

        /// <summary>
        /// Instance is the default for every constructor that does not take flags. FileBookmark
        /// overrides the Flags property, so this field only matters for the base class.
        /// </summary>
        private WorkflowFileFlags flags = WorkflowFileFlags.Instance;
        /// <summary>
        /// Flags that represent the background attributes of the file including whether the file is stored on the workflow server.
        /// </summary>
        public virtual WorkflowFileFlags Flags
        {
            get
            {
                return flags;
            }
            set
            {
                flags = value;
            }
        }

        /// <summary>
        /// Returns the property name of the WorkflowFileData property formatted with the given index.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static String GetFileDataPropertyName(int index)
        {
            // Twenty matches the number of registered indexed properties, so a name built here
            // always has a slot, from index 0 to 19.
            return GetFileDataPropertyName(index, 20);
        }

        /// <summary>
        /// Returns the property name of the WorkflowFileData property formatted with the given index.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="fileLimit"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static String GetFileDataPropertyName(int index, int fileLimit)
        {
            // The upper bound is exclusive. With fileLimit 20, index 19 is accepted and index 20
            // throws. A fileLimit of zero or less rejects every index.
            if (index < 0 || index >= fileLimit)
            {
                throw WER.NewArgumentOutOfRangeException("index", index);
            }

            // The name is built from NameFormat, so index 3 gives "WorkflowFileData3".
            return String.Format(NameFormat, index);
        }

        /// <summary>
        /// Used to set the flags of the WorkflowFileData to the state given.
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="setValue"></param>
        public void SetFlag(WorkflowFileFlags flag, bool setValue)
        {
            if (setValue)
            {
                // OR-ing adds every bit of a combined flag at once. Bits that are already set are
                // left as they are.
                flags |= flag;
            }
            else
            {
                // Clearing with the complement removes only the bits in the flag and leaves the
                // other bits unchanged.
                flags = flags & ~flag;
            }
        }

        /// <summary>
        /// Returns true if the flags of the WorkflowFileData contain the given flag.
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public bool HasFlag(WorkflowFileFlags flag)
        {
            // The check is true only when all bits of the flag are set. A flag value of zero
            // therefore always returns true.
            return (flags & flag) == flag;
        }

        /// <summary>
        /// Reads either a WorkflowFileData object or a FileBookmark object out of the reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="version"></param>
        /// <param name="provider"></param>
        /// <param name="throwErrors"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public static WorkflowFileData ReadWorkflowFileData(XmlReader reader, Version version, IServiceProvider provider, bool throwErrors)
        {
            // The element name decides which type is built. The caller must leave the reader on
            // the start element of the record.
            if (reader.Name == XmlElementName)
            {
                WorkflowFileData workflowFileData = new WorkflowFileData();
                workflowFileData.ReadXml(reader, version, provider);
                return workflowFileData;
            }
            else if (reader.Name == FileBookmark.XmlElementName)
            {
                FileBookmark workflowFileData = new FileBookmark();
                workflowFileData.ReadXml(reader, version, provider);
                return workflowFileData;
            }
            else if (throwErrors)
            {
                // When throwErrors is false, an unknown element falls through to return null and
                // the reader is not advanced.
                XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName + "|" + FileBookmark.XmlElementName, false);
            }

            return null;
        }

        /// <summary>
        /// Writes out a WorkflowFileData object to XML. Not supported for FileBookmark.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="provider"></param>
        public virtual void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);
            // Flags are written as a decimal integer, so the enum's numeric values must stay
            // stable for stored XML to read back correctly.
            writer.WriteAttributeString("Flags", ((Int32)Flags).ToString());
            writer.WriteElementString("WorkflowPath", WorkflowPath);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads a WorkflowFileData object in from an XML reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="provider"></param>
        public void ReadXml(XmlReader reader, IServiceProvider provider)
        {
            // The overload passes a null version, so ReadXml must work without one.
            this.ReadXml(reader, null, provider);
        }
        /// <summary>
        /// Reads a WorkflowFileData object in from an XML reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="version"></param>
        /// <param name="provider"></param>
        public virtual void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // If the reader is on any other element, nothing is read and the reader does not move.
            // No error is raised.
            if (reader.Name == XmlElementName)
            {
                // Int32.Parse throws if the Flags attribute is missing or is not numeric.
                this.Flags = (WorkflowFileFlags)Int32.Parse(reader.GetAttribute("Flags"));

                // Reading steps past the start element onto the WorkflowPath child. This assumes
                // that child comes first, with no whitespace handling.
                reader.Read();
                this.WorkflowPath = reader.ReadElementContentAsString();
                // This consumes the closing WorkflowFileData tag, so the reader ends after the
                // whole element.
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Returns a clone of the WorkflowFileData object.
        /// </summary>
        /// <returns></returns>
        public virtual WorkflowFileData Clone()
        {
            // The memberwise clone copies references. The fields are strings and an enum, so the
            // clone does not share mutable state.
            WorkflowFileData clone = (WorkflowFileData)this.MemberwiseClone();
            return clone;
        }

        
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Converting to string gives only WorkflowPath, and flags are not included. Conversion to
        /// any other type falls to the base converter.
        /// </summary>
        class Converter : TypeConverter
        {
            #region TypeConverter Overrides
            /// <summary>
            /// Determines whether this converter can convert a String to the given destination type. 
            /// </summary>
            /// <param name="context">The type descriptor context.</param>
            /// <param name="destinationType">The type to convert to.</param>
            /// <returns>True if the given destinationType equals to String.</returns>
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return (destinationType == typeof(string));
            }


            public override Object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
                Object value, Type destinationType)
            {
                if (value is WorkflowFileData)
                {
                    WorkflowFileData file = (WorkflowFileData)value;

                    if (destinationType == typeof(string))
                    {
                        return file.WorkflowPath;
                    }
                }

                // Non-WorkflowFileData values, and destination types other than string, go to the
                // base TypeConverter.
                return base.ConvertTo(context, culture, value, destinationType);
            }

            #endregion TypeConverter Overrides

        }
    }
}
