using System.Globalization;
using System.Resources;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Texts of the designer's own dialogs and controls (resource
    /// "Obnevio.Workflow.UI.DesignerStrings"). A missing name reads as itself.
    /// </summary>
    internal static class DesignerStrings
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Obnevio.Workflow.UI.DesignerStrings", typeof(DesignerStrings).Assembly);
                }
                return resourceMan;
            }
        }

        public static CultureInfo Culture { get; set; }

        public static string GetString(string name)
        {
            return ResourceManager.GetString(name, Culture) ?? name;
        }
    }
}
