/*
 * Lists long operations and cancels them by string id.
 */
using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    /// <summary>
    /// Reports session counts, lists connections, ends connections by int id and checks the
    /// manage-session privilege.
    /// </summary>
    public interface ILongOperation
    {
        WebLongOperation[] GetLongOperations();
        void Cancel(string[] ids);
    }
}
