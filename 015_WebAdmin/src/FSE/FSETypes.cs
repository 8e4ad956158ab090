using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Xml.Serialization;

namespace WebAdmin.FSE
{
    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public delegate void AddSiteCompletedEventHandler(object sender, AddSiteCompletedEventArgs e);

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public delegate void DeleteSiteCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public delegate void DescriptionCompletedEventHandler(object sender, DescriptionCompletedEventArgs e);

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public delegate void GetSuggestionCompletedEventHandler(object sender, GetSuggestionCompletedEventArgs e);

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public delegate void GetSuggestionJsonCompletedEventHandler(object sender, GetSuggestionJsonCompletedEventArgs e);

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public delegate void ListSiteConfigCompletedEventHandler(object sender, ListSiteConfigCompletedEventArgs e);

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public delegate void ListSiteIdCompletedEventHandler(object sender, ListSiteIdCompletedEventArgs e);

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public delegate void PingCompletedEventHandler(object sender, PingCompletedEventArgs e);

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public delegate void RecordClickCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public delegate void ResetKeyCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public delegate void SearchCompletedEventHandler(object sender, SearchCompletedEventArgs e);

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public delegate void SearchPackedParametersCompletedEventHandler(object sender, SearchPackedParametersCompletedEventArgs e);

    [Serializable]
    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.LibOs")]
    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public enum CloudProtocol
    {
        xmlrpc = 0,
        httppost = 1,
        soap = 2
    }

    [Serializable]
    [GeneratedCode("wsdl", "4.0.30319.17929")]
    [XmlType(TypeName = "CloudProtocol")]
    public enum CloudProtocol1
    {
        [XmlEnum("xml-rpc")]
        xmlrpc = 0,
        [XmlEnum("http-post")]
        httppost = 1,
        soap = 2
    }

    [Serializable]
    [GeneratedCode("wsdl", "4.0.30319.17929")]
    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.LibOs")]
    public enum OpenSearchDescriptionSyndicationRight
    {
        open = 0,
        limited = 1,
        @private = 2,
        closed = 3
    }

    [Serializable]
    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.LibOs")]
    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public enum QueryRole
    {
        request = 0,
        example = 1,
        related = 2,
        correction = 3,
        subset = 4,
        superset = 5
    }

    [Serializable]
    [GeneratedCode("wsdl", "4.0.30319.17929")]
    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.LibOs")]
    public enum SkipDay
    {
        Monday = 0,
        Tuesday = 1,
        Wednesday = 2,
        Thursday = 3,
        Friday = 4,
        Saturday = 5,
        Sunday = 6
    }

    [Serializable]
    [XmlType(Namespace = "http://schemas.datacontract.org/2004/07/Obnevio.LibOs")]
    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public enum SuggestionType
    {
        text = 0,
        html = 1,
        xhtml = 2
    }

    [Serializable]
    [XmlType(Namespace = "http://www.w3.org/2005/Atom")]
    [GeneratedCode("wsdl", "4.0.30319.17929")]
    public enum suggestionType
    {
        text = 0,
        html = 1,
        xhtml = 2
    }
}
