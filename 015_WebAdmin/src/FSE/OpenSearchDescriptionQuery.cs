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
    [XmlType(AnonymousType = true, Namespace = "http://a9.com/-/spec/opensearch/1.1/")]
    public class OpenSearchDescriptionQuery
    {
        private QueryRole roleField;
        private string titleField;
        private uint totalResultsField;
        private bool totalResultsFieldSpecified;
        private string searchTermsField;
        private uint countField;
        private bool countFieldSpecified;
        private int startIndexField;
        private bool startIndexFieldSpecified;
        private int startPageField;
        private bool startPageFieldSpecified;
        private string languageField;
        private string inputEncodingField;
        private string outputEncodingField;

        public OpenSearchDescriptionQuery()
        {
            languageField = "*";
            inputEncodingField = "UTF-8";
            outputEncodingField = "UTF-8";
        }

        [XmlAttribute()]
        public QueryRole role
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

        [XmlAttribute()]
        public string title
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

        [XmlAttribute()]
        public uint totalResults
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
        public bool totalResultsSpecified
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

        [XmlAttribute()]
        public string searchTerms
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

        [XmlAttribute()]
        public uint count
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
        public bool countSpecified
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

        [XmlAttribute()]
        public int startIndex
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
        public bool startIndexSpecified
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

        [XmlAttribute()]
        public int startPage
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
        public bool startPageSpecified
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

        [DefaultValue("*")]
        [XmlAttribute()]
        public string language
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

        [XmlAttribute()]
        [DefaultValue("UTF-8")]
        public string inputEncoding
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

        [XmlAttribute()]
        [DefaultValue("UTF-8")]
        public string outputEncoding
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
    }
}
