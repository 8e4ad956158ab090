using System.Web;
using System.Web.Script.Serialization;
using System.Web.SessionState;
using LfAuthenticationLib;
using WebAdmin.QuickRetrieval;
using RepAccessInterface;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using System.IO.Compression;

namespace WebAdmin
{
    /// <summary>
    /// Quick retrieval handler which includes session state for read/write.
    /// </summary>
    /// <seealso cref="QuickRetrievalBase" />
    /// <seealso cref="IRequiresSessionState" />
    public class QuickRetrievalHandlerRW : QuickRetrievalBase, IRequiresSessionState
    {
    }
}
