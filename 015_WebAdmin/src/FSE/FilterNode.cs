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
    public class FilterNode
    {
        private int countField;
        private bool countFieldSpecified;
        private string nameField;

        public int Count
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
