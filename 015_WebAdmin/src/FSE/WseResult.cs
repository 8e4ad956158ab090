using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace WebAdmin.FSE
{
    [GeneratedCode("wsdl", "4.0.30319.17929")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://obnevio.com/namespaces/libos/v1")]
    public class WseResult
    {
        private int duplicateField;
        private bool duplicateFieldSpecified;
        private int returnCodeField;
        private bool returnCodeFieldSpecified;
        private string searchIdField;
        private string[] suggestionsField;
        private bool useAltQueryField;
        private bool useAltQueryFieldSpecified;

        public int Duplicate
        {
            get
            {
                return duplicateField;
            }
            set
            {
                duplicateField = value;
            }
        }

        [XmlIgnore()]
        public bool DuplicateSpecified
        {
            get
            {
                return duplicateFieldSpecified;
            }
            set
            {
                duplicateFieldSpecified = value;
            }
        }

        public int ReturnCode
        {
            get
            {
                return returnCodeField;
            }
            set
            {
                returnCodeField = value;
            }
        }

        [XmlIgnore()]
        public bool ReturnCodeSpecified
        {
            get
            {
                return returnCodeFieldSpecified;
            }
            set
            {
                returnCodeFieldSpecified = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string SearchId
        {
            get
            {
                return searchIdField;
            }
            set
            {
                searchIdField = value;
            }
        }

        [XmlArray(IsNullable = true)]
        [XmlArrayItem(Namespace = "http://schemas.microsoft.com/2003/10/Serialization/Arrays")]
        public string[] Suggestions
        {
            get
            {
                return suggestionsField;
            }
            set
            {
                suggestionsField = value;
            }
        }

        public bool UseAltQuery
        {
            get
            {
                return useAltQueryField;
            }
            set
            {
                useAltQueryField = value;
            }
        }

        [XmlIgnore()]
        public bool UseAltQuerySpecified
        {
            get
            {
                return useAltQueryFieldSpecified;
            }
            set
            {
                useAltQueryFieldSpecified = value;
            }
        }
    }
}
