/*
 * Callbacks for changes to the activity tree: an activity was added, moved, removed, copied or
 * updated.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public interface IWorkflowNotifyTarget
    {
        void OnActivityAdded(IWorkflow workflow, IActivityProxyEx activity);

        /// <summary>
        /// Moves and removals also pass the previous parent and index, which describe the spot the
        /// activity has left.
        /// </summary>
        void OnActivityMoved(IWorkflow workflow, IActivityProxyEx activity, ICompositeActivityProxyEx previousParent, int previousIndex);

        void OnActivityRemoved(IWorkflow workflow, IActivityProxyEx activity, ICompositeActivityProxyEx previousParent, int previousIndex);

        void OnActivityCopied(IWorkflow workflow, IActivityProxyEx source, IActivityProxyEx copy);

        void OnActivityUpdated(IWorkflow workflow, IActivityProxyEx activity, string reason);
    }
}
