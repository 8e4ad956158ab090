/*
 * Moves a business-process entry condition between the object and an EntryConditionBase; the
 * UpdateSelf direction also takes an LFConnection.
 */
using Obnevio.Connection.Lfso;
using Obnevio.Workflow.BusinessProcess.Filters;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IIndexedBPCondition
    {
        void UpdateBPCondition(EntryConditionBase conditionBase);

        void UpdateSelf(EntryConditionBase conditionBase, LFConnection connection);
    }
}
