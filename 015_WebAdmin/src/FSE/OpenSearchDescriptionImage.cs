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
    public class OpenSearchDescriptionImage
    {
        private uint heightField;
        private bool heightFieldSpecified;
        private bool heightSpecified1Field;
        private bool heightSpecified1FieldSpecified;
        private string typeField;
        private string valueField;
        private uint widthField;
        private bool widthFieldSpecified;
        private bool widthSpecified1Field;
        private bool widthSpecified1FieldSpecified;

        public uint Height
        {
            get
            {
                return heightField;
            }
            set
            {
                heightField = value;
            }
        }

        [XmlIgnore()]
        public bool HeightSpecified
        {
            get
            {
                return heightFieldSpecified;
            }
            set
            {
                heightFieldSpecified = value;
            }
        }

        [XmlElement("HeightSpecified")]
        public bool HeightSpecified1
        {
            get
            {
                return heightSpecified1Field;
            }
            set
            {
                heightSpecified1Field = value;
            }
        }

        [XmlIgnore()]
        public bool HeightSpecified1Specified
        {
            get
            {
                return heightSpecified1FieldSpecified;
            }
            set
            {
                heightSpecified1FieldSpecified = value;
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

        [XmlElement(IsNullable = true)]
        public string Value
        {
            get
            {
                return valueField;
            }
            set
            {
                valueField = value;
            }
        }

        public uint Width
        {
            get
            {
                return widthField;
            }
            set
            {
                widthField = value;
            }
        }

        [XmlIgnore()]
        public bool WidthSpecified
        {
            get
            {
                return widthFieldSpecified;
            }
            set
            {
                widthFieldSpecified = value;
            }
        }

        [XmlElement("WidthSpecified")]
        public bool WidthSpecified1
        {
            get
            {
                return widthSpecified1Field;
            }
            set
            {
                widthSpecified1Field = value;
            }
        }

        [XmlIgnore()]
        public bool WidthSpecified1Specified
        {
            get
            {
                return widthSpecified1FieldSpecified;
            }
            set
            {
                widthSpecified1FieldSpecified = value;
            }
        }
    }
}
