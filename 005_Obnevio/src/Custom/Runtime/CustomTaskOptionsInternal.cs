/*
 * Holds the settings a custom task carries from the activity to the task service: the module type
 * name, an optional profile, up to two entries and a set of typed properties keyed by name without
 * regard to case. WriteXml and ReadXml round-trip all of it as one CustomTaskOptions element.
 * ReadXml depends on the children appearing in the order WriteXml writes them. GetProperty returns
 * raw values, except for authentication and entry properties, which are stored as XML strings and
 * rebuilt into objects on each read.
 */
using System;
using System.Windows.Forms;
using System.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Custom.Activities;
using System.Collections.Generic;
using System.Xml;
using Obnevio.Serialization;
using Obnevio.Workflow.Activities;

namespace Obnevio.Custom.Runtime
{
    /// <summary>
    /// CustomTaskOptions is a class responsible for communicating configuration settings between the activity (in design time) and the task service (in run time).
    /// </summary>
    [Serializable]
    internal class CustomTaskOptionsInternal : IObnevioTaskOptions, ITaskOptionsSerialize
    {
        #region Xml Codes
        /// <summary>
        /// WriteXml and ReadXml share these element and attribute names, so renaming one stops data
        /// written under the old name from being read.
        /// </summary>
        public const string XmlElementName = "CustomTaskOptions";
        public const string XmlAttributeModuleType = "Module";
        public const string XmlElementPrimaryEntry = "PrimaryEntry";
        public const string XmlElementSecondEntry = "SecondEntry";
        public const string XmlElementProperties = "Properties";
        #endregion //Xml Codes
        #region Declarations
        private ObnevioTaskProfile profile;
        private ObnevioTaskEntry primaryEntry;
        private ObnevioTaskEntry secondEntry;
        private string taskModuleType;
        #endregion //Declarations

        public string ElementName
        {
            get { return XmlElementName; }
        }

        public ObnevioTaskProfile Profile
        {
            get { return profile; }
            set { profile = value; }
        }

        public ObnevioTaskEntry PrimaryEntry
        {
            get { return primaryEntry; }
            set { primaryEntry = value; }
        }

        public ObnevioTaskEntry SecondEntry
        {
            get { return secondEntry; }
            set { secondEntry = value; }
        }

        public string ModuleTypeName
        {
            get { return taskModuleType; }
            set { taskModuleType = value; }
        }

        #region Dictionary 1
        /// <summary>
        /// Keys compare ordinally and case-insensitively, so "Path" and "path" name the same
        /// property and the later set wins.
        /// </summary>
        Dictionary<string, CustomTaskProperty> taskProperties = new Dictionary<string, CustomTaskProperty>(StringComparer.OrdinalIgnoreCase);

        public void SetProperty(CustomTaskProperty property)
        {
            if (property == null) throw new ArgumentNullException("property");
            // A null, empty or whitespace-only name is rejected before it can become a key.
            if (String.IsNullOrWhiteSpace(property.Name)) throw new ArgumentNullException("propertyName");
            // The indexer replaces any property already stored under the same name instead of
            // throwing the way Add would.
            taskProperties[property.Name] = property;
        }

        public bool IsProperty(string propertyName)
        {
            return taskProperties.ContainsKey(propertyName);
        }

        public object GetProperty(string propertyName)
        {
            if (String.IsNullOrWhiteSpace(propertyName)) throw new ArgumentNullException("propertyName");
            CustomTaskProperty existingValue;
            object result;
            // Both a missing name and a name stored with a null property give null.
            if (taskProperties.TryGetValue(propertyName, out existingValue) && existingValue != null)
            {
                result = existingValue.Value;
                // Authentication values are held as XML text with a TaskProfile root. Each call
                // parses that text into a new profile and wraps it, so callers get a fresh
                // AuthenticationInfo rather than the stored string. A value here that is not a
                // string throws InvalidCastException.
                if (existingValue.Type == CustomTaskPropertyType.AuthenticationInformation && result != null)
                {
                    ObnevioTaskProfile profile = new ObnevioTaskProfile();
                    LfSerializableExtensions.LoadXml(profile, (string)result, "TaskProfile", null, null, false);
                    result = new AuthenticationInfo(profile);
                }
                else if (existingValue.Type == CustomTaskPropertyType.EntryInformation && result != null)
                {
                    // Entry values are TaskEntry XML text, which is turned into entry information
                    // and then into a new ObnevioEntryInfo on every call.
                    ObnevioTaskEntry info = new ObnevioTaskEntry();
                    LfSerializableExtensions.LoadXml(info, (string)result, "TaskEntry", null, null, false);
                    result = new ObnevioEntryInfo(info.ToEntryInformation());
                }
                return result;
            }
            return null;
        }
        #endregion
        /// <summary>
        /// Returns Module
        /// </summary>
        public Type GetModule()
        {
            // The type is resolved on every call from the name kept in the Module attribute.
            return TypeGetter.GetType(taskModuleType);
        }

        #region IObnevioTaskOptions members

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(CustomTaskOptionsInternal.XmlElementName);
            // The module name is written as an attribute so that ReadXml can take it with
            // GetAttribute before moving into the element.
            writer.WriteAttributeString(CustomTaskOptionsInternal.XmlAttributeModuleType, taskModuleType);
            if (profile != null)
            {
                profile.WriteXml(writer, provider);
            }
            if (primaryEntry != null)
            {
                writer.WriteStartElement(XmlElementPrimaryEntry);
                primaryEntry.WriteXml(writer, provider);
                writer.WriteEndElement();
            }
            if (secondEntry != null)
            {
                writer.WriteStartElement(XmlElementSecondEntry);
                secondEntry.WriteXml(writer, provider);
                writer.WriteEndElement();
            }
            // Properties is written even when it holds nothing, so ReadXml receives an empty
            // element, which it handles through the IsEmptyElement check.
            writer.WriteStartElement(XmlElementProperties);
            foreach (CustomTaskProperty property in taskProperties.Values)
            {
                property.WriteXml(writer, provider);
            }
            writer.WriteEndElement(); //Properties
            writer.WriteEndElement(); //CustomTaskOptions
        }

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // The reader must be positioned on the CustomTaskOptions start element; anything else
            // ends in the unexpected-element error below.
            if (reader.Name == XmlElementName)
            {
                taskModuleType = reader.GetAttribute(CustomTaskOptionsInternal.XmlAttributeModuleType);
                reader.ReadStartElement(CustomTaskOptionsInternal.XmlElementName);
                // Each optional child is tested in write order: profile, primary entry, second
                // entry, then properties. A child that appears out of that order is not matched,
                // and the closing ReadEndElement meets it instead.
                if (reader.Name == "TaskProfile")
                {
                    profile = new ObnevioTaskProfile();
                    profile.ReadXml(reader, version, provider);
                }
                if (reader.Name == XmlElementPrimaryEntry)
                {
                    reader.ReadStartElement(XmlElementPrimaryEntry);
                    primaryEntry = new ObnevioTaskEntry();
                    primaryEntry.ReadXml(reader, version, provider);
                    reader.ReadEndElement();
                }
                if (reader.Name == XmlElementSecondEntry)
                {
                    reader.ReadStartElement(XmlElementSecondEntry);
                    secondEntry = new ObnevioTaskEntry();
                    secondEntry.ReadXml(reader, version, provider);
                    reader.ReadEndElement();
                }
                if (reader.Name == XmlElementProperties)
                {
                    // IsEmptyElement must be read before Read moves past the start tag. An empty
                    // Properties element has no end tag, so ReadEndElement is skipped for it.
                    Boolean isEmpty = reader.IsEmptyElement;
                    reader.Read();
                    if (!isEmpty)
                    {
                        // The loop runs while the reader sits on a Property element. Each
                        // CustomTaskProperty.ReadXml consumes its whole element, which moves the
                        // reader on to the next one.
                        while (reader.Name == CustomTaskProperty.XmlElementName)
                        {
                            CustomTaskProperty taskProperty = new CustomTaskProperty();
                            taskProperty.ReadXml(reader, version, provider);
                            // Properties are stored by name through the indexer, so when a name
                            // repeats the last one read is kept, alongside any properties already
                            // present.
                            taskProperties[taskProperty.Name] = taskProperty;
                        }
                        reader.ReadEndElement();
                    }
                }
                reader.ReadEndElement();
            }
            else
            {
                XmlUtility.ThrowUnexpectedElementError(reader, CustomTaskOptionsInternal.XmlElementName, false);
            }
        }
        #endregion //IObnevioTaskOptions members
    }
}
