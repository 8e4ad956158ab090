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
    public class UserInfo
    {
        private string agentField;
        private string ipField;
        private string nameField;

        [XmlElement(IsNullable = true)]
        public string Agent
        {
            get
            {
                return agentField;
            }
            set
            {
                agentField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string Ip
        {
            get
            {
                return ipField;
            }
            set
            {
                ipField = value;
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
