using Obnevio.RepositoryAccess;
using WebAdminResources;
using WebAdminUtil;
using System.Security.Principal;
using WebAdminShared.DataObjects;

namespace RepAccessWrapper
{
    public interface IWebaAdminTabBase<I, S>
    {
        I GetInfo(S id);
    }
}
