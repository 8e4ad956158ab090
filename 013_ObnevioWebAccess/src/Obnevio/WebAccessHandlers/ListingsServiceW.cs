using System.IO;
using System.Resources;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.SessionState;
using Obnevio.DistributedProcessing.Common;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Search;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// This class contains the writable-session web methods (RWA functions) for the File Tree Control.
    /// </summary>
    public class ListingsServiceW : BaseWAIHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// Stores the File Tree page size read by ListingsService.FTC_Callback; this handler exists
        /// separately because it needs a writable session.
        /// </summary>
        [WAWebMethod]
        public bool FTC_SetMaxFolder(int maxFolderSize)
        {
            context.Session["TreeMaxFolders"] = maxFolderSize;
            return true;
        }
    }
}
