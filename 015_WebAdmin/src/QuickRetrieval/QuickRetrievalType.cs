namespace WebAdmin.QuickRetrieval
{
    using Obnevio.RepositoryAccess;
    using RepAccessInterface;
    using WebAdminShared;
    using System.ServiceModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Web.Script.Services;
    using WebAdminResources.Properties;
    using WebAdminResources;
    using System.Web;
    using System.Web.Script.Serialization;

    /// <summary>
    /// Quick retrieval type.
    /// </summary>
    public class QuickRetrievalType
    {
        #region Class members

        /// <summary>
        /// HTTP context
        /// </summary>
        [ScriptIgnore]
        private HttpContext m_Context;

        #endregion

        #region Class Properties

        /// <summary>
        /// Gets or sets Http context. If member is null, return current HTTP context.
        /// </summary>
        public HttpContext Context
        {
            get
            {
                // When nothing has been assigned, the context of the current request is used.
                if (this.m_Context == null)
                {
                    return HttpContext.Current;
                }

                return this.m_Context;
            }


            set
            {
                // Assigning null restores the fallback to the current request's context.
                this.m_Context = value;
            }
        }
        #endregion
    }
}
