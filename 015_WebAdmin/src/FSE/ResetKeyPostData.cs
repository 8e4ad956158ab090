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
    public class ResetKeyPostData
    {
        private string newKeyField;
        private string oldKeyField;

        [XmlElement(IsNullable = true)]
        public string newKey
        {
            get
            {
                return newKeyField;
            }
            set
            {
                newKeyField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string oldKey
        {
            get
            {
                return oldKeyField;
            }
            set
            {
                oldKeyField = value;
            }
        }
    }
}
