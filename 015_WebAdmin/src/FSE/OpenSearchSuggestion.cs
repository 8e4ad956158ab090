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
    public class OpenSearchSuggestion
    {
        private string queryField;
        private SuggestionItem[] suggestionsField;

        [XmlElement(IsNullable = true)]
        public string Query
        {
            get
            {
                return queryField;
            }
            set
            {
                queryField = value;
            }
        }

        [XmlArray(IsNullable = true)]
        public SuggestionItem[] Suggestions
        {
            get
            {
                return suggestionsField;
            }
            set
            {
                suggestionsField = value;
            }
        }
    }
}
