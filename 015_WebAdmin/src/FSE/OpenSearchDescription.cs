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
    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.LibOs")]
    public class OpenSearchDescription
    {
        private string adultContentField;
        private string attributionField;
        private string contactField;
        private string descriptionField;
        private string developerField;
        private OpenSearchDescriptionImage[] imageField;
        private string[] inputEncodingField;
        private string[] languageField;
        private string longNameField;
        private string[] outputEncodingField;
        private Query[] queryField;
        private string shortNameField;
        private OpenSearchDescriptionSyndicationRight syndicationRightField;
        private bool syndicationRightFieldSpecified;
        private string tagsField;
        private OpenSearchDescriptionUrl[] urlField;

        [XmlElement(IsNullable = true)]
        public string AdultContent
        {
            get
            {
                return adultContentField;
            }
            set
            {
                adultContentField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string Attribution
        {
            get
            {
                return attributionField;
            }
            set
            {
                attributionField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string Contact
        {
            get
            {
                return contactField;
            }
            set
            {
                contactField = value;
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
        public string Developer
        {
            get
            {
                return developerField;
            }
            set
            {
                developerField = value;
            }
        }

        [XmlArray(IsNullable = true)]
        [XmlArrayItem(Namespace = "http://a9.com/-/spec/opensearch/1.1/")]
        public OpenSearchDescriptionImage[] Image
        {
            get
            {
                return imageField;
            }
            set
            {
                imageField = value;
            }
        }

        [XmlArray(IsNullable = true)]
        [XmlArrayItem(Namespace = "http://schemas.microsoft.com/2003/10/Serialization/Arrays")]
        public string[] InputEncoding
        {
            get
            {
                return inputEncodingField;
            }
            set
            {
                inputEncodingField = value;
            }
        }

        [XmlArray(IsNullable = true)]
        [XmlArrayItem(Namespace = "http://schemas.microsoft.com/2003/10/Serialization/Arrays")]
        public string[] Language
        {
            get
            {
                return languageField;
            }
            set
            {
                languageField = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string LongName
        {
            get
            {
                return longNameField;
            }
            set
            {
                longNameField = value;
            }
        }

        [XmlArray(IsNullable = true)]
        [XmlArrayItem(Namespace = "http://schemas.microsoft.com/2003/10/Serialization/Arrays")]
        public string[] OutputEncoding
        {
            get
            {
                return outputEncodingField;
            }
            set
            {
                outputEncodingField = value;
            }
        }

        [XmlArray(IsNullable = true)]
        [XmlArrayItem(Namespace = "http://obnevio.com/namespaces/libos/v1")]
        public Query[] Query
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

        [XmlElement(IsNullable = true)]
        public string ShortName
        {
            get
            {
                return shortNameField;
            }
            set
            {
                shortNameField = value;
            }
        }

        public OpenSearchDescriptionSyndicationRight SyndicationRight
        {
            get
            {
                return syndicationRightField;
            }
            set
            {
                syndicationRightField = value;
            }
        }

        [XmlIgnore()]
        public bool SyndicationRightSpecified
        {
            get
            {
                return syndicationRightFieldSpecified;
            }
            set
            {
                syndicationRightFieldSpecified = value;
            }
        }

        [XmlElement(IsNullable = true)]
        public string Tags
        {
            get
            {
                return tagsField;
            }
            set
            {
                tagsField = value;
            }
        }

        [XmlArray(IsNullable = true)]
        [XmlArrayItem(Namespace = "http://a9.com/-/spec/opensearch/1.1/")]
        public OpenSearchDescriptionUrl[] Url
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
