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
    public class ClickContent
    {
        private string ipField;
        private int rankField;
        private bool rankFieldSpecified;
        private string searchIdField;
        private string urlField;
        private string userField;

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

        public int Rank
        {
            get
            {
                return rankField;
            }
            set
            {
                rankField = value;
            }
        }

        [XmlIgnore()]
        public bool RankSpecified
        {
            get
            {
                return rankFieldSpecified;
            }
            set
            {
                rankFieldSpecified = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string SearchId
        {
            get
            {
                return searchIdField;
            }
            set
            {
                searchIdField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string Url
        {
            get
            {
                return urlField;
            }
            set
            {
                urlField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string User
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
