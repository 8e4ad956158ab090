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
    public class OpenSearchParameters
    {
        private Nullable<int> countField;
        private bool countFieldSpecified;
        private string cqlField;
        private DateTimeOffset endTimeField;
        private string languageField;
        private string searchTermsField;
        private string siteField;
        private Nullable<int> startIndexField;
        private bool startIndexFieldSpecified;
        private DateTimeOffset startTimeField;
        private UserInfo userField;

        [XmlElement(IsNullable = true)]
        public Nullable<int> Count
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

        [XmlElement(IsNullable = true)]
        public string Cql
        {
            get
            {
                return cqlField;
            }
            set
            {
                cqlField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public DateTimeOffset EndTime
        {
            get
            {
                return endTimeField;
            }
            set
            {
                endTimeField = value;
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

        [XmlElement(IsNullable = true)]
        public string Site
        {
            get
            {
                return siteField;
            }
            set
            {
                siteField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public Nullable<int> StartIndex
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

        [XmlElement(IsNullable = true)]
        public DateTimeOffset StartTime
        {
            get
            {
                return startTimeField;
            }
            set
            {
                startTimeField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public UserInfo User
        {
            get
            {
                return userField;
            }
            set
            {
                userField = value;
            }
        }
    }
}
