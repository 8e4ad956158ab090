/*
 * Designer for C# script projects: it sets the project's image key and a 16-pixel icon, and names
 * WFCSharpScript as both the default and the only supported template type, while the base class
 * supplies the menu and editing limits.
 */
namespace Obnevio.Workflow.Designer.Scripting
{
    using System;
    using System.Drawing;

    [SRBitmap("WFCSharpScriptProject")]
    public class WFCSharpScriptProjectDesigner : WFScriptProjectDesigner
    {
        public WFCSharpScriptProjectDesigner()
        {
            this.ImageKey = "C# Script Project";
            using (Icon icon = new Icon(Resources.WFCSharpScriptProject, new Size(0x10, 0x10)))
            {
                this.Image = icon.ToBitmap();
            }
        }

        protected override System.Type DefaultTemplateType
        {
            get
            {
                return typeof(WFCSharpScript);
            }
        }

        public override System.Type[] SupportedTemplateTypes
        {
            get
            {
                return new System.Type[] { typeof(WFCSharpScript) };
            }
        }
    }
}
