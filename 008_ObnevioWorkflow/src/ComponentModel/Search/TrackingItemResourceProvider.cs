using System;

using Obnevio.Workflow.ComponentModel.Search;
using Obnevio.Workflow.Objects;
using Obnevio.UI;
using Obnevio.ComponentModel;
using Obnevio.Project;

namespace Obnevio.Workflow.ComponentModel.Search
{
    ///<summary>
    /// Tracking implementation of the Search item resource provider.
    ///</summary>
    public static class TrackingItemResourceProvider
    {
        /// <summary>
        /// Static constructor, simply register our resources.
        /// </summary>
        static TrackingItemResourceProvider()
        {
            // A new Guid is made every process, so this id is only valid for the current run and
            // must not be persisted.
            TrackingResourcesId = Guid.NewGuid();
            // The static constructor runs before any member is used, so registration always
            // happens before the icons below ask for this id. The base name must match the
            // embedded resource name.
            BaseProject.ResourceManager.RegisterExternalResource(TrackingResourcesId, System.Reflection.Assembly.GetExecutingAssembly(), "Obnevio.Workflow.TrackingResources");
        }

        /// <summary>
        /// The friendly name of the workflow servers node
        /// </summary>
        public static string WorkflowServersNodeName
        {
            get 
            {
                return TrackingResources.WorkflowServersNode;
            }
        }

        /// <summary>
        /// The icon for the "Workflow Servers" top level node
        /// </summary>
        public static ResourceImage WorkflowServersNodeIcon
        {
            get
            {
                // A new image object is built on every read. It is looked up through
                // TrackingResourcesId, so it depends on the registration above.
                ResourceImage img = new Obnevio.ResourceImage("WorkflowServers", 32, true, TrackingResourcesId);
                return img;
            }
        }

        /// <summary>
        /// The icon for the workflow server node
        /// </summary>
        public static ResourceImage WorkflowServerNodeIcon
        {
            get
            {
                ResourceImage img = new Obnevio.ResourceImage("Server", 32, true, TrackingResourcesId);
                return img;
            }
        }

        /// <summary>
        /// The resource GUID for the tracking resources.
        /// </summary>
        public static Guid TrackingResourcesId;
    }
}
