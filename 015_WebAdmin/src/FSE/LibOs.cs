using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace WebAdmin.FSE
{
    /// <summary>
    /// SOAP client of the search service whose types this folder holds, as wsdl.exe generates it;
    /// its address is the appSettings key "LibOsUrl".
    /// </summary>
    [GeneratedCode("wsdl", "4.0.30319.17929")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "BasicHttpBinding_ILibOs", Namespace = "http://obnevio.com/namespaces/libos/v1")]
    public class LibOs : SoapHttpClientProtocol
    {
        private SendOrPostCallback AddSiteOperationCompleted;
        private SendOrPostCallback DeleteSiteOperationCompleted;
        private SendOrPostCallback DescriptionOperationCompleted;
        private SendOrPostCallback GetSuggestionOperationCompleted;
        private SendOrPostCallback GetSuggestionJsonOperationCompleted;
        private SendOrPostCallback ListSiteConfigOperationCompleted;
        private SendOrPostCallback ListSiteIdOperationCompleted;
        private SendOrPostCallback PingOperationCompleted;
        private SendOrPostCallback RecordClickOperationCompleted;
        private SendOrPostCallback ResetKeyOperationCompleted;
        private SendOrPostCallback SearchOperationCompleted;
        private SendOrPostCallback SearchPackedParametersOperationCompleted;

        public LibOs()
        {
            this.Url = ConfigurationManager.AppSettings["LibOsUrl"];
        }

        public event AddSiteCompletedEventHandler AddSiteCompleted;

        public event DeleteSiteCompletedEventHandler DeleteSiteCompleted;

        public event DescriptionCompletedEventHandler DescriptionCompleted;

        public event GetSuggestionCompletedEventHandler GetSuggestionCompleted;

        public event GetSuggestionJsonCompletedEventHandler GetSuggestionJsonCompleted;

        public event ListSiteConfigCompletedEventHandler ListSiteConfigCompleted;

        public event ListSiteIdCompletedEventHandler ListSiteIdCompleted;

        public event PingCompletedEventHandler PingCompleted;

        public event RecordClickCompletedEventHandler RecordClickCompleted;

        public event ResetKeyCompletedEventHandler ResetKeyCompleted;

        public event SearchCompletedEventHandler SearchCompleted;

        public event SearchPackedParametersCompletedEventHandler SearchPackedParametersCompleted;

        [SoapDocumentMethod("http://obnevio.com/namespaces/libos/v1/ILibOs/AddSite", RequestNamespace = "http://obnevio.com/namespaces/libos/v1", ResponseNamespace = "http://obnevio.com/namespaces/libos/v1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string AddSite([XmlElement(IsNullable = true)] string site, [XmlElement(IsNullable = true)] string configuration)
        {
            object[] results = this.Invoke("AddSite", new object[] { site, configuration });
            return ((string)(results[0]));
        }

        public void AddSiteAsync(string site, string configuration)
        {
            this.AddSiteAsync(site, configuration, null);
        }

        public void AddSiteAsync(string site, string configuration, object userState)
        {
            if ((this.AddSiteOperationCompleted == null))
            {
                this.AddSiteOperationCompleted = new SendOrPostCallback(this.OnAddSiteOperationCompleted);
            }
            this.InvokeAsync("AddSite", new object[] { site, configuration }, this.AddSiteOperationCompleted, userState);
        }

        private void OnAddSiteOperationCompleted(object arg)
        {
            if ((this.AddSiteCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.AddSiteCompleted(this, new AddSiteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("http://obnevio.com/namespaces/libos/v1/ILibOs/DeleteSite", RequestNamespace = "http://obnevio.com/namespaces/libos/v1", ResponseNamespace = "http://obnevio.com/namespaces/libos/v1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void DeleteSite([XmlElement(IsNullable = true)] string site)
        {
            this.Invoke("DeleteSite", new object[] { site });
        }

        public void DeleteSiteAsync(string site)
        {
            this.DeleteSiteAsync(site, null);
        }

        public void DeleteSiteAsync(string site, object userState)
        {
            if ((this.DeleteSiteOperationCompleted == null))
            {
                this.DeleteSiteOperationCompleted = new SendOrPostCallback(this.OnDeleteSiteOperationCompleted);
            }
            this.InvokeAsync("DeleteSite", new object[] { site }, this.DeleteSiteOperationCompleted, userState);
        }

        private void OnDeleteSiteOperationCompleted(object arg)
        {
            if ((this.DeleteSiteCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.DeleteSiteCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("http://obnevio.com/namespaces/libos/v1/ILibOs/Description", RequestNamespace = "http://obnevio.com/namespaces/libos/v1", ResponseNamespace = "http://obnevio.com/namespaces/libos/v1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public OpenSearchDescription Description([XmlElement(IsNullable = true)] string site)
        {
            object[] results = this.Invoke("Description", new object[] { site });
            return ((OpenSearchDescription)(results[0]));
        }

        public void DescriptionAsync(string site)
        {
            this.DescriptionAsync(site, null);
        }

        public void DescriptionAsync(string site, object userState)
        {
            if ((this.DescriptionOperationCompleted == null))
            {
                this.DescriptionOperationCompleted = new SendOrPostCallback(this.OnDescriptionOperationCompleted);
            }
            this.InvokeAsync("Description", new object[] { site }, this.DescriptionOperationCompleted, userState);
        }

        private void OnDescriptionOperationCompleted(object arg)
        {
            if ((this.DescriptionCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.DescriptionCompleted(this, new DescriptionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("http://obnevio.com/namespaces/libos/v1/ILibOs/GetSuggestion", RequestNamespace = "http://obnevio.com/namespaces/libos/v1", ResponseNamespace = "http://obnevio.com/namespaces/libos/v1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public OpenSearchSuggestion GetSuggestion([XmlElement(IsNullable = true)] string site, [XmlElement(IsNullable = true)] string searchTerms)
        {
            object[] results = this.Invoke("GetSuggestion", new object[] { site, searchTerms });
            return ((OpenSearchSuggestion)(results[0]));
        }

        public void GetSuggestionAsync(string site, string searchTerms)
        {
            this.GetSuggestionAsync(site, searchTerms, null);
        }

        public void GetSuggestionAsync(string site, string searchTerms, object userState)
        {
            if ((this.GetSuggestionOperationCompleted == null))
            {
                this.GetSuggestionOperationCompleted = new SendOrPostCallback(this.OnGetSuggestionOperationCompleted);
            }
            this.InvokeAsync("GetSuggestion", new object[] { site, searchTerms }, this.GetSuggestionOperationCompleted, userState);
        }

        private void OnGetSuggestionOperationCompleted(object arg)
        {
            if ((this.GetSuggestionCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.GetSuggestionCompleted(this, new GetSuggestionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("http://obnevio.com/namespaces/libos/v1/ILibOs/GetSuggestionJson", RequestNamespace = "http://obnevio.com/namespaces/libos/v1", ResponseNamespace = "http://obnevio.com/namespaces/libos/v1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string GetSuggestionJson([XmlElement(IsNullable = true)] string site, [XmlElement(IsNullable = true)] string searchTerms)
        {
            object[] results = this.Invoke("GetSuggestionJson", new object[] { site, searchTerms });
            return ((string)(results[0]));
        }

        public void GetSuggestionJsonAsync(string site, string searchTerms)
        {
            this.GetSuggestionJsonAsync(site, searchTerms, null);
        }

        public void GetSuggestionJsonAsync(string site, string searchTerms, object userState)
        {
            if ((this.GetSuggestionJsonOperationCompleted == null))
            {
                this.GetSuggestionJsonOperationCompleted = new SendOrPostCallback(this.OnGetSuggestionJsonOperationCompleted);
            }
            this.InvokeAsync("GetSuggestionJson", new object[] { site, searchTerms }, this.GetSuggestionJsonOperationCompleted, userState);
        }

        private void OnGetSuggestionJsonOperationCompleted(object arg)
        {
            if ((this.GetSuggestionJsonCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.GetSuggestionJsonCompleted(this, new GetSuggestionJsonCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("http://obnevio.com/namespaces/libos/v1/ILibOs/ListSiteConfig", RequestNamespace = "http://obnevio.com/namespaces/libos/v1", ResponseNamespace = "http://obnevio.com/namespaces/libos/v1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string ListSiteConfig([XmlElement(IsNullable = true)] string site)
        {
            object[] results = this.Invoke("ListSiteConfig", new object[] { site });
            return ((string)(results[0]));
        }

        public void ListSiteConfigAsync(string site)
        {
            this.ListSiteConfigAsync(site, null);
        }

        public void ListSiteConfigAsync(string site, object userState)
        {
            if ((this.ListSiteConfigOperationCompleted == null))
            {
                this.ListSiteConfigOperationCompleted = new SendOrPostCallback(this.OnListSiteConfigOperationCompleted);
            }
            this.InvokeAsync("ListSiteConfig", new object[] { site }, this.ListSiteConfigOperationCompleted, userState);
        }

        private void OnListSiteConfigOperationCompleted(object arg)
        {
            if ((this.ListSiteConfigCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.ListSiteConfigCompleted(this, new ListSiteConfigCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("http://obnevio.com/namespaces/libos/v1/ILibOs/ListSiteId", RequestNamespace = "http://obnevio.com/namespaces/libos/v1", ResponseNamespace = "http://obnevio.com/namespaces/libos/v1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public string[] ListSiteId()
        {
            object[] results = this.Invoke("ListSiteId", new object[0]);
            return ((string[])(results[0]));
        }

        public void ListSiteIdAsync()
        {
            this.ListSiteIdAsync(null);
        }

        public void ListSiteIdAsync(object userState)
        {
            if ((this.ListSiteIdOperationCompleted == null))
            {
                this.ListSiteIdOperationCompleted = new SendOrPostCallback(this.OnListSiteIdOperationCompleted);
            }
            this.InvokeAsync("ListSiteId", new object[0], this.ListSiteIdOperationCompleted, userState);
        }

        private void OnListSiteIdOperationCompleted(object arg)
        {
            if ((this.ListSiteIdCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.ListSiteIdCompleted(this, new ListSiteIdCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("http://obnevio.com/namespaces/libos/v1/ILibOs/Ping", RequestNamespace = "http://obnevio.com/namespaces/libos/v1", ResponseNamespace = "http://obnevio.com/namespaces/libos/v1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public StringMessage Ping()
        {
            object[] results = this.Invoke("Ping", new object[0]);
            return ((StringMessage)(results[0]));
        }

        public void PingAsync()
        {
            this.PingAsync(null);
        }

        public void PingAsync(object userState)
        {
            if ((this.PingOperationCompleted == null))
            {
                this.PingOperationCompleted = new SendOrPostCallback(this.OnPingOperationCompleted);
            }
            this.InvokeAsync("Ping", new object[0], this.PingOperationCompleted, userState);
        }

        private void OnPingOperationCompleted(object arg)
        {
            if ((this.PingCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.PingCompleted(this, new PingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("http://obnevio.com/namespaces/libos/v1/ILibOs/RecordClick", RequestNamespace = "http://obnevio.com/namespaces/libos/v1", ResponseNamespace = "http://obnevio.com/namespaces/libos/v1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void RecordClick([XmlElement(IsNullable = true)] ClickContent click)
        {
            this.Invoke("RecordClick", new object[] { click });
        }

        public void RecordClickAsync(ClickContent click)
        {
            this.RecordClickAsync(click, null);
        }

        public void RecordClickAsync(ClickContent click, object userState)
        {
            if ((this.RecordClickOperationCompleted == null))
            {
                this.RecordClickOperationCompleted = new SendOrPostCallback(this.OnRecordClickOperationCompleted);
            }
            this.InvokeAsync("RecordClick", new object[] { click }, this.RecordClickOperationCompleted, userState);
        }

        private void OnRecordClickOperationCompleted(object arg)
        {
            if ((this.RecordClickCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.RecordClickCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("http://obnevio.com/namespaces/libos/v1/ILibOs/ResetKey", RequestNamespace = "http://obnevio.com/namespaces/libos/v1", ResponseNamespace = "http://obnevio.com/namespaces/libos/v1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void ResetKey([XmlElement(IsNullable = true)] ResetKeyPostData data)
        {
            this.Invoke("ResetKey", new object[] { data });
        }

        public void ResetKeyAsync(ResetKeyPostData data)
        {
            this.ResetKeyAsync(data, null);
        }

        public void ResetKeyAsync(ResetKeyPostData data, object userState)
        {
            if ((this.ResetKeyOperationCompleted == null))
            {
                this.ResetKeyOperationCompleted = new SendOrPostCallback(this.OnResetKeyOperationCompleted);
            }
            this.InvokeAsync("ResetKey", new object[] { data }, this.ResetKeyOperationCompleted, userState);
        }

        private void OnResetKeyOperationCompleted(object arg)
        {
            if ((this.ResetKeyCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.ResetKeyCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("http://obnevio.com/namespaces/libos/v1/ILibOs/Search", RequestNamespace = "http://obnevio.com/namespaces/libos/v1", ResponseNamespace = "http://obnevio.com/namespaces/libos/v1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public WseResult Search([XmlElement(IsNullable = true)] string site, [XmlElement(IsNullable = true)] string searchTerms)
        {
            object[] results = this.Invoke("Search", new object[] { site, searchTerms });
            return ((WseResult)(results[0]));
        }

        public void SearchAsync(string site, string searchTerms)
        {
            this.SearchAsync(site, searchTerms, null);
        }

        public void SearchAsync(string site, string searchTerms, object userState)
        {
            if ((this.SearchOperationCompleted == null))
            {
                this.SearchOperationCompleted = new SendOrPostCallback(this.OnSearchOperationCompleted);
            }
            this.InvokeAsync("Search", new object[] { site, searchTerms }, this.SearchOperationCompleted, userState);
        }

        private void OnSearchOperationCompleted(object arg)
        {
            if ((this.SearchCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.SearchCompleted(this, new SearchCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("http://obnevio.com/namespaces/libos/v1/ILibOs/SearchPackedParameters", RequestNamespace = "http://obnevio.com/namespaces/libos/v1", ResponseNamespace = "http://obnevio.com/namespaces/libos/v1", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(IsNullable = true)]
        public WseResult SearchPackedParameters([XmlElement(IsNullable = true)] OpenSearchParameters parameters)
        {
            object[] results = this.Invoke("SearchPackedParameters", new object[] { parameters });
            return ((WseResult)(results[0]));
        }

        public void SearchPackedParametersAsync(OpenSearchParameters parameters)
        {
            this.SearchPackedParametersAsync(parameters, null);
        }

        public void SearchPackedParametersAsync(OpenSearchParameters parameters, object userState)
        {
            if ((this.SearchPackedParametersOperationCompleted == null))
            {
                this.SearchPackedParametersOperationCompleted = new SendOrPostCallback(this.OnSearchPackedParametersOperationCompleted);
            }
            this.InvokeAsync("SearchPackedParameters", new object[] { parameters }, this.SearchPackedParametersOperationCompleted, userState);
        }

        private void OnSearchPackedParametersOperationCompleted(object arg)
        {
            if ((this.SearchPackedParametersCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.SearchPackedParametersCompleted(this, new SearchPackedParametersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        public new void CancelAsync(object userState)
        {
            base.CancelAsync(userState);
        }
    }

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class AddSiteCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal AddSiteCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public string Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class DescriptionCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal DescriptionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public OpenSearchDescription Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((OpenSearchDescription)(this.results[0]));
            }
        }
    }

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class GetSuggestionCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetSuggestionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public OpenSearchSuggestion Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((OpenSearchSuggestion)(this.results[0]));
            }
        }
    }

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class GetSuggestionJsonCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetSuggestionJsonCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public string Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class ListSiteConfigCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ListSiteConfigCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public string Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class ListSiteIdCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal ListSiteIdCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public string[] Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class PingCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal PingCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public StringMessage Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((StringMessage)(this.results[0]));
            }
        }
    }

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class SearchCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SearchCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public WseResult Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((WseResult)(this.results[0]));
            }
        }
    }

    [GeneratedCode("wsdl", "4.0.30319.17929")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public class SearchPackedParametersCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal SearchPackedParametersCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public WseResult Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((WseResult)(this.results[0]));
            }
        }
    }
}
