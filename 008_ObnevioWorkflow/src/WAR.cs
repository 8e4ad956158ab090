using System.Globalization;
using System.Resources;

namespace Obnevio.Workflow
{
    /// <summary>
    /// Messages of the designer actions (resource "Obnevio.Workflow.WAR").
    /// </summary>
    public static class WAR
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Obnevio.Workflow.WAR", typeof(WAR).Assembly);
                }
                return resourceMan;
            }
        }

        public static CultureInfo Culture { get; set; }

        /// <summary>Looks up a localized string similar to The workflow is not a business process..</summary>
        public static string BusinessProcess_NotBusinessProcess_Exception { get { return ResourceManager.GetString("BusinessProcess_NotBusinessProcess_Exception", Culture); } }

        /// <summary>Looks up a localized string similar to The business process properties of the rule '{0}' could not be read..</summary>
        public static string ToggleBusinessProcessAction_GetBusinessProcessProperties { get { return ResourceManager.GetString("ToggleBusinessProcessAction_GetBusinessProcessProperties", Culture); } }
    }
}
