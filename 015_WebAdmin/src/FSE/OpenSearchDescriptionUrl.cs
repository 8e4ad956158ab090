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
    [XmlType(Namespace = "http://a9.com/-/spec/opensearch/1.1/")]
    public class OpenSearchDescriptionUrl
    {
        private int indexOffsetField;
        private bool indexOffsetFieldSpecified;
        private int pageOffsetField;
        private bool pageOffsetFieldSpecified;
        private string templateField;
        private string typeField;

        public int IndexOffset
        {
            get
            {
                return indexOffsetField;
            }
            set
            {
                indexOffsetField = value;
            }
        }

        [XmlIgnore()]
        public bool IndexOffsetSpecified
        {
            get
            {
                return indexOffsetFieldSpecified;
            }
            set
            {
                indexOffsetFieldSpecified = value;
            }
        }

        public int PageOffset
        {
            get
            {
                return pageOffsetField;
            }
            set
            {
                pageOffsetField = value;
            }
        }

        [XmlIgnore()]
        public bool PageOffsetSpecified
        {
            get
            {
                return pageOffsetFieldSpecified;
            }
            set
            {
                pageOffsetFieldSpecified = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string Template
        {
            get
            {
                return templateField;
            }
            set
            {
                templateField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string Type
        {
            get
            {
                return typeField;
            }
            set
            {
                typeField = value;
            }
        }
    }
}
