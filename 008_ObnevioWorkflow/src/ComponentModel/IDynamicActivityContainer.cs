/*
 * Internal contract for a container that exposes its dynamic activity proxies as a read-only
 * collection and lets callers add, remove, clear and find them by name within a context activity.
 */
using System.Collections.ObjectModel;

namespace Obnevio.Workflow.ComponentModel
{
    internal interface IDynamicActivityContainer
    {
        ReadOnlyCollection<IActivityProxyEx> DynamicActivities { get; }

        void AddDynamicActivity(IActivityProxyEx dynamicActivity);

        void ClearDynamicActivities();

        void RemoveDynamicActivity(IActivityProxyEx dynamicActivity);

        IActivityProxyEx FindDynamicActivity(IActivityProxyEx contextActivity, string activityName, bool isSafeName);
    }
}
