/*
 * Designer for VB script projects, set up like the C# one: the image key "VB Script Project", a
 * 16-pixel icon, and WFVBScript as the default and only template type.
 */
namespace Obnevio.Workflow.Designer.Scripting
{
    using System;
    using System.Drawing;

    [SRBitmap("WFVBScriptProject")]
    public class WFVBScriptProjectDesigner : WFScriptProjectDesigner
    {
        public WFVBScriptProjectDesigner()
        {
            this.ImageKey = "VB Script Project";
            // The icon is disposed once ToBitmap has produced the bitmap kept in Image.
            using (Icon icon = new Icon(Resources.WFVBScriptProject, new Size(0x10, 0x10)))
            {
                this.Image = icon.ToBitmap();
            }
        }

        protected override System.Type DefaultTemplateType
        {
            get
            {
                return typeof(WFVBScript);
            }
        }

        public override System.Type[] SupportedTemplateTypes
        {
            get
            {
                return new System.Type[] { typeof(WFVBScript) };
            }
        }
    }
}
