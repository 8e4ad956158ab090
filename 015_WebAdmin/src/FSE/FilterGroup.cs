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
    public class FilterGroup
    {
        private FilterNode[] filtersField;
        private string nameField;

        [XmlArray(IsNullable = true)]
        public FilterNode[] Filters
        {
            get
            {
                return filtersField;
            }
            set
            {
                filtersField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string Name
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
            }
        }
    }
}
