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
    public class Query
    {
        private uint countField;
        private bool countFieldSpecified;
        private bool countSpecified1Field;
        private bool countSpecified1FieldSpecified;
        private string inputEncodingField;
        private string languageField;
        private string outputEncodingField;
        private QueryRole roleField;
        private bool roleFieldSpecified;
        private string searchTermsField;
        private int startIndexField;
        private bool startIndexFieldSpecified;
        private bool startIndexSpecified1Field;
        private bool startIndexSpecified1FieldSpecified;
        private int startPageField;
        private bool startPageFieldSpecified;
        private bool startPageSpecified1Field;
        private bool startPageSpecified1FieldSpecified;
        private string titleField;
        private uint totalResultsField;
        private bool totalResultsFieldSpecified;
        private bool totalResultsSpecified1Field;
        private bool totalResultsSpecified1FieldSpecified;

        public uint Count
        {
            get
            {
                return countField;
            }
            set
            {
                countField = value;
            }
        }

        [XmlIgnore()]
        public bool CountSpecified
        {
            get
            {
                return countFieldSpecified;
            }
            set
            {
                countFieldSpecified = value;
            }
        }

        [XmlElement("CountSpecified")]
        public bool CountSpecified1
        {
            get
            {
                return countSpecified1Field;
            }
            set
            {
                countSpecified1Field = value;
            }
        }

        [XmlIgnore()]
        public bool CountSpecified1Specified
        {
            get
            {
                return countSpecified1FieldSpecified;
            }
            set
            {
                countSpecified1FieldSpecified = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string InputEncoding
        {
            get
            {
                return inputEncodingField;
            }
            set
            {
                inputEncodingField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string Language
        {
            get
            {
                return languageField;
            }
            set
            {
                languageField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string OutputEncoding
        {
            get
            {
                return outputEncodingField;
            }
            set
            {
                outputEncodingField = value;
            }
        }

        public QueryRole Role
        {
            get
            {
                return roleField;
            }
            set
            {
                roleField = value;
            }
        }

        [XmlIgnore()]
        public bool RoleSpecified
        {
            get
            {
                return roleFieldSpecified;
            }
            set
            {
                roleFieldSpecified = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string SearchTerms
        {
            get
            {
                return searchTermsField;
            }
            set
            {
                searchTermsField = value;
            }
        }

        public int StartIndex
        {
            get
            {
                return startIndexField;
            }
            set
            {
                startIndexField = value;
            }
        }

        [XmlIgnore()]
        public bool StartIndexSpecified
        {
            get
            {
                return startIndexFieldSpecified;
            }
            set
            {
                startIndexFieldSpecified = value;
            }
        }

        [XmlElement("StartIndexSpecified")]
        public bool StartIndexSpecified1
        {
            get
            {
                return startIndexSpecified1Field;
            }
            set
            {
                startIndexSpecified1Field = value;
            }
        }

        [XmlIgnore()]
        public bool StartIndexSpecified1Specified
        {
            get
            {
                return startIndexSpecified1FieldSpecified;
            }
            set
            {
                startIndexSpecified1FieldSpecified = value;
            }
        }

        public int StartPage
        {
            get
            {
                return startPageField;
            }
            set
            {
                startPageField = value;
            }
        }

        [XmlIgnore()]
        public bool StartPageSpecified
        {
            get
            {
                return startPageFieldSpecified;
            }
            set
            {
                startPageFieldSpecified = value;
            }
        }

        [XmlElement("StartPageSpecified")]
        public bool StartPageSpecified1
        {
            get
            {
                return startPageSpecified1Field;
            }
            set
            {
                startPageSpecified1Field = value;
            }
        }

        [XmlIgnore()]
        public bool StartPageSpecified1Specified
        {
            get
            {
                return startPageSpecified1FieldSpecified;
            }
            set
            {
                startPageSpecified1FieldSpecified = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string Title
        {
            get
            {
                return titleField;
            }
            set
            {
                titleField = value;
            }
        }

        public uint TotalResults
        {
            get
            {
                return totalResultsField;
            }
            set
            {
                totalResultsField = value;
            }
        }

        [XmlIgnore()]
        public bool TotalResultsSpecified
        {
            get
            {
                return totalResultsFieldSpecified;
            }
            set
            {
                totalResultsFieldSpecified = value;
            }
        }

        [XmlElement("TotalResultsSpecified")]
        public bool TotalResultsSpecified1
        {
            get
            {
                return totalResultsSpecified1Field;
            }
            set
            {
                totalResultsSpecified1Field = value;
            }
        }

        [XmlIgnore()]
        public bool TotalResultsSpecified1Specified
        {
            get
            {
                return totalResultsSpecified1FieldSpecified;
            }
            set
            {
                totalResultsSpecified1FieldSpecified = value;
            }
        }
    }
}
