/*
 * Extension methods on the agent service that gather every item of one category through its paged
 * transfer calls. GetItems opens a transfer, reads the five item slots of each page returned, and
 * requests the next page by index until the service reports completion. The other helpers fix the
 * category for session references or schedules, with no filters.
 */
using System.Collections.Generic;
using WebAdminQuickFieldsAgentInterface.QFAServiceReference;

namespace WebAdminQuickFieldsAgentInterface
{
    public static class ServiceHelper
    {
        internal static IEnumerable<SessionReference> GetSessionReferences(this IAgentService service)
        {
            return service.GetItems<SessionReference>(ItemTransferCategory.SessionReference);
        }

        internal static IEnumerable<Schedule> GetAllSchedules(this IAgentService service)
        {
            return service.GetItems<Schedule>(ItemTransferCategory.Schedule);
        }

        internal static IEnumerable<T> GetItems<T>(this IAgentService service, ItemTransferCategory itemCategory)
        {
            return service.GetItems<T>(itemCategory, null, null);
        }

        internal static IEnumerable<T> GetItems<T>(this IAgentService service, ItemTransferCategory itemCategory, string filter1, object filter2)
        {
            var allItems = new List<T>();
            // Starts at -1 so that it always equals the number of items collected minus one.
            var currentIndex = -1;
            var transfer = service.BeginTransferringItems(itemCategory, filter1, filter2);
            var transferComplete = false;
            do
            {
                // Read before collecting, so the items on the final page are still added before
                // the loop exits.
                transferComplete = transfer.transferCompleted;
                if (transfer.item1 != null)
                {
                    // The cast throws InvalidCastException if the item is not a T.
                    allItems.Add((T)transfer.item1.item);
                    currentIndex++;
                }
                if (transfer.item2 != null)
                {
                    allItems.Add((T)transfer.item2.item);
                    currentIndex++;
                }
                if (transfer.item3 != null)
                {
                    allItems.Add((T)transfer.item3.item);
                    currentIndex++;
                }
                if (transfer.item4 != null)
                {
                    allItems.Add((T)transfer.item4.item);
                    currentIndex++;
                }
                if (transfer.item5 != null)
                {
                    allItems.Add((T)transfer.item5.item);
                    currentIndex++;
                }

                if (!transferComplete)
                {
                    // After a first page with 5 items, currentIndex is 4, so the next page is
                    // requested from index 5.
                    transfer = service.ContinueTransferringItems(transfer.transferId, currentIndex + 1);
                }
            } while (transfer != null && !transferComplete);
            return allItems;
        }
    }
}
