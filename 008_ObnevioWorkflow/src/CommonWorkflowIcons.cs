using System.Globalization;
using System.Resources;

namespace Obnevio.Workflow
{
    /// <summary>
    /// Icons shared by the workflow programs (resource "Obnevio.Workflow.CommonWorkflowIcons").
    /// </summary>
    public static class CommonWorkflowIcons
    {
        /// <summary>
        /// This is created on first use and then reused by every icon property.
        /// </summary>
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Obnevio.Workflow.CommonWorkflowIcons", typeof(CommonWorkflowIcons).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// When this is null, the ResourceManager looks up resources for the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// A missing resource makes GetObject return null, so the property returns null. A resource
        /// of another type makes the cast throw.
        /// </summary>
        public static System.Drawing.Icon BusinessProcessIcon { get { return (System.Drawing.Icon)ResourceManager.GetObject("BusinessProcessIcon", Culture); } }

        public static System.Drawing.Icon Refresh { get { return (System.Drawing.Icon)ResourceManager.GetObject("Refresh", Culture); } }

        public static System.Drawing.Icon RoleIcon { get { return (System.Drawing.Icon)ResourceManager.GetObject("RoleIcon", Culture); } }

        public static System.Drawing.Bitmap Information { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Information", Culture); } }

        public static System.Drawing.Bitmap Sort_Ascending_Glyph { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Sort_Ascending_Glyph", Culture); } }

        public static System.Drawing.Bitmap Sort_Descending_Glyph { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Sort_Descending_Glyph", Culture); } }
    }
}
