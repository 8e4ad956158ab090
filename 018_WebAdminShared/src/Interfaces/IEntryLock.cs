/*
 * Lists entry locks, where the ref argument can update the caller's request data, and releases
 * given locks.
 */
using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    public interface IEntryLock
    {
        WebEntryLock[] GetEntryLocks(ref JqRequestData reqData);
        void ReleaseLocks(WebEntryLock[] entrys);
    }
}
