namespace Obnevio.Project
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;

    /// <summary>
    /// The resources of the program's assemblies, each registered under an id.
    /// </summary>
    public class ProjectResourceManager
    {
        private readonly Dictionary<Guid, ResourceManager> resources = new Dictionary<Guid, ResourceManager>();

        /// <summary>
        /// Registers the resources of the assembly with the base name under the id.
        /// </summary>
        public void RegisterExternalResource(Guid resourceId, Assembly assembly, string baseName)
        {
            lock (resources)
            {
                resources[resourceId] = new ResourceManager(baseName, assembly);
            }
        }

        /// <summary>
        /// The resource of that name among those registered under the id, in the program's
        /// culture; null when there is none.
        /// </summary>
        public object GetObject(Guid resourceId, string name)
        {
            ResourceManager manager;
            lock (resources)
            {
                if (!resources.TryGetValue(resourceId, out manager))
                {
                    return null;
                }
            }
            try
            {
                return manager.GetObject(name, CultureInfo.GetCultureInfo(BaseProject.ActiveCultureName));
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }

        public string GetString(Guid resourceId, string name)
        {
            return GetObject(resourceId, name) as string;
        }
    }
}
