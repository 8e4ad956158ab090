using Obnevio.RepositoryAccess;
using Obnevio.WebAdmin.WebAdminResources;
using Obnevio.WebAdmin.WebAdminUtil;
using System.Security.Principal;
using WebAdminShared.DataObjects;
using WebAdminShared.ExceptionObjects;

namespace RepAccessWrapper
{
    public interface IWebaAdminTabBase<I, S>
    {
        I GetInfo(S id);
    }
}
