using System;
using System.ComponentModel.Design;
using System.Resources;

namespace Obnevio.Workflow
{
    /// <summary>
    /// String resource wrapper used for exposing types/events as strings for external componentry.
    /// </summary>
    internal sealed class TrackSR
    {
        private static TrackSR instance = null;
        private ResourceManager resources = null;

        // The resource class depends on the namespace. This is a bit gross because we
        // internally use a completely separate namespace from our public facing namespace,
        // so this must be kept in sync.
        private string resourceClass = typeof(TrackSR).Namespace + ".TrackingResources";

        private TrackSR()
        {
            // The field initializer runs before this body, so the base name is
            // "Obnevio.Workflow.TrackingResources", looked up in the assembly that defines this
            // class.
            resources = new ResourceManager(resourceClass, GetType().Assembly);
        }

        /// <summary>
        /// Private utility that gets a single instantiation of this class.
        /// </summary>
        private static TrackSR Instance
        {
            get
            {
                // The instance is created on first use of Resources, GetObject or GetString, and
                // is then reused.
                if (instance == null)
                {
                    instance = new TrackSR();
                }

                return instance;
            }
        }

        /// <summary>
        /// Gets the resource manager that is tied to this wrapper.
        /// </summary>
        public static ResourceManager Resources
        {
            get
            {
                // Every caller gets this same shared ResourceManager.
                return Instance.resources;
            }
        }

        /// <summary>
        /// Gets an object from the resources with the specified name.
        /// </summary>
        /// <param name="name">The name of resource.</param>
        /// <returns>The retrieved resource.</returns>
        public static object GetObject(string name)
        {
            return Instance?.resources.GetObject(name);
        }

        /// <summary>
        /// Gets a string from the string resources with the specified name.
        /// </summary>
        /// <param name="name">The name of resource.</param>
        /// <returns>The retrieved resource.</returns>
        public static string GetString(string name)
        {
            // Returns null when no resource has this name, and throws when the name itself is
            // null.
            return Instance?.resources.GetString(name);
        }
    }
}
