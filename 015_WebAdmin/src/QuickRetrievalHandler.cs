/*
 * Runs the QuickRetrievalBase request pipeline unchanged, marked with IReadOnlySessionState so
 * ASP.NET grants it session state in read-only mode.
 */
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
    public class QuickRetrievalHandler : QuickRetrievalBase, IReadOnlySessionState, IRequiresSessionState
    {
    }
}
