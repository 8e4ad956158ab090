/*
 * Edits the activity tree: it adds, moves, removes and copies single activities or read-only
 * batches, and marks an activity as updated with a reason.
 */
using System.Collections.ObjectModel;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IWorkflowProcessor
    {
        /// <summary>
        /// When omitted, options is WorkflowProcessorOptions.None. index is the position within the
        /// parent, and the bool result reports the outcome of the edit.
        /// </summary>
        bool AddActivity(ICompositeActivityProxyEx parent, IActivityProxyEx activity, int index, WorkflowProcessorOptions options = WorkflowProcessorOptions.None);

        bool AddActivities(ICompositeActivityProxyEx parent, ReadOnlyCollection<IActivityProxyEx> activities, int index, WorkflowProcessorOptions options = WorkflowProcessorOptions.None);

        bool MoveActivity(IActivityProxyEx activity, ICompositeActivityProxyEx newParent, int newIndex, WorkflowProcessorOptions options = WorkflowProcessorOptions.None);

        bool MoveActivities(ReadOnlyCollection<IActivityProxyEx> activities, ICompositeActivityProxyEx newParent, int newIndex, WorkflowProcessorOptions options = WorkflowProcessorOptions.None);

        bool RemoveActivity(IActivityProxyEx activity);

        bool RemoveActivities(ReadOnlyCollection<IActivityProxyEx> activities);

        /// <summary>
        /// The copy methods return the new proxy or proxies instead of a bool.
        /// </summary>
        IActivityProxyEx CopyActivity(IActivityProxyEx source, ICompositeActivityProxyEx parent, int index, WorkflowProcessorOptions options = WorkflowProcessorOptions.None);

        ReadOnlyCollection<IActivityProxyEx> CopyActivities(ReadOnlyCollection<IActivityProxyEx> activities, ICompositeActivityProxyEx parent, int index, WorkflowProcessorOptions options = WorkflowProcessorOptions.None);

        /// <summary>
        /// Takes a reason string, as IWorkflowNotifyTarget.OnActivityUpdated does.
        /// </summary>
        void UpdateActivity(IActivityProxyEx activity, string reason);
    }
}
