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
    public class SuggestionItem
    {
        private string completionField;
        private string descriptionField;
        private string urlField;

        [XmlElement(IsNullable = true)]
        public string Completion
        {
            get
            {
                return completionField;
            }
            set
            {
                completionField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string Description
        {
            get
            {
                return descriptionField;
            }
            set
            {
                descriptionField = value;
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
    }
}
