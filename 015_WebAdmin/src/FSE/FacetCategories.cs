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
    public class FacetCategories
    {
        private FilterGroup formatField;
        private FilterGroup[] typeField;

        [XmlElement(IsNullable = true)]
        public FilterGroup Format
        {
            get
            {
                return formatField;
            }
            set
            {
                formatField = value;
            }
        }

        [XmlArray(IsNullable = true)]
        public FilterGroup[] Type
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
