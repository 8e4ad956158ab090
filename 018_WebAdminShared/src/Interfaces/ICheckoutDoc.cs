/*
 * Lists checked-out documents, where the ref argument lets the implementation update the caller's
 * request data, and undoes checkouts by entry id.
 */
using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    public interface ICheckoutDoc
    {
        CheckedOutDocument[] GetCheckedOutDocs(ref JqRequestData reqData);
        void UndoCheckout(int[] entryID);
    }
}
