using Obnevio.Serialization;
using System.Xml;

namespace Obnevio.Workflow.ComponentModel.Compiler
{
    /// <summary>
    /// This class sub-classes AssemblyList. It has an extra member to indicate allowing the use
    /// of the generalGAC assemblies and allow authors to defined additional allowed framework
    /// assemblies.
    /// </summary>
    public sealed class AllowedScriptReferences : AssemblyList
    {
        /// <summary>
        /// This member is used to read and save to xml.
        /// </summary>
        private string frameworkKeys;

        /// <summary>
        /// Allow GAC assemblies! Kind of dangerous, should only be used for development!
        /// </summary>
        public bool AllowGeneralGAC
        {
            get;
            set;
        }

        /// <summary>
        /// Determine whether we allow LFSO references.
        /// </summary>
        public bool AllowLFSO
        {
            get;
            set;
        }

        /// <summary>
        /// Determine whether we allow framework references.
        /// </summary>
        public bool AllowFramework
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the string representation of all the framework key names of the authorized
        /// assemblies, seperated by underscores.
        /// </summary>
        public string FrameworkKeys
        {
            get
            {
                // Whitespace-only or null keys are reported as an empty string, so Save always
                // writes the attribute with a non-null value.
                if (!string.IsNullOrWhiteSpace(this.frameworkKeys))
                {
                    return this.frameworkKeys;
                }

                return string.Empty;
            }

            set
            {
                frameworkKeys = value;
            }
        }

        /// <summary>
        /// Read Xml.
        /// </summary>
        /// <param name="reader">xml reader</param>
        protected override void ReadCustomAttributes(System.Xml.XmlReader reader)
        {
            // A missing attribute reads as false, so lists saved without these attributes deny
            // GAC, framework and LFSO references.
            AllowGeneralGAC = XmlUtility.GetAttributeAsBoolean(reader, "AllowGAC", false);
            AllowFramework = XmlUtility.GetAttributeAsBoolean(reader, "AllowFramework", false);
            AllowLFSO = XmlUtility.GetAttributeAsBoolean(reader, "AllowLFSO", false);
            // The second argument of GetAttribute is the namespace; the empty string names the
            // attribute without a namespace, and a missing attribute yields null, which
            // FrameworkKeys turns into an empty string.
            FrameworkKeys = reader.GetAttribute("FrameworkKeys", string.Empty);

            base.ReadCustomAttributes(reader);
        }

        /// <summary>
        /// Write Xml
        /// </summary>
        /// <param name="writer">xml writer</param>
        protected override void WriteCustomAttributes(System.Xml.XmlWriter writer)
        {
            // These attribute names must match those read in ReadCustomAttributes for a saved list
            // to load back the same way.
            XmlUtility.WriteAttributeString(writer, "AllowGAC", AllowGeneralGAC);
            XmlUtility.WriteAttributeString(writer, "AllowFramework", AllowFramework);
            XmlUtility.WriteAttributeString(writer, "AllowLFSO", AllowLFSO);

            writer.WriteAttributeString("FrameworkKeys", FrameworkKeys);
            base.WriteCustomAttributes(writer);
        }
    }
}
