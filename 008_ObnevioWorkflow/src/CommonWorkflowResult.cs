using System.Globalization;
using System.Resources;

namespace Obnevio.Workflow
{
    /// <summary>
    /// Messages of the results of canvas operations (resource "Obnevio.Workflow.CommonWorkflowResult").
    /// </summary>
    public static class CommonWorkflowResult
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Obnevio.Workflow.CommonWorkflowResult", typeof(CommonWorkflowResult).Assembly);
                }
                return resourceMan;
            }
        }

        public static CultureInfo Culture { get; set; }

        /// <summary>Looks up a localized string similar to The canvas could not be exported as an image..</summary>
        public static string UI_CanvasWarning_ExportImageFailed { get { return ResourceManager.GetString("UI_CanvasWarning_ExportImageFailed", Culture); } }
    }
}
