/*
 * Describes C# script items to the designer: the image key "C# Script", a 16-pixel icon, the ".cs"
 * extension and a file filter name taken from the resources.
 */
namespace Obnevio.Workflow.Designer.Scripting
{
    using System.Drawing;

    [SRBitmap("WFCSharpScript")]
    public class WFCSharpScriptDesigner : WFScriptDesigner
    {
        public WFCSharpScriptDesigner()
        {
            this.ImageKey = "C# Script";
            // The icon is only needed to produce the bitmap, so it is disposed as soon as ToBitmap
            // has made the new bitmap kept in Image.
            using (Icon icon = new Icon(Resources.WFCSharpScript, new Size(0x10, 0x10)))
            {
                this.Image = icon.ToBitmap();
            }
        }

        public override string Extension
        {
            get {
                return ".cs";
            }
        }

        public override string ExtensionFilterName
        {
            get
            {
                return Resources.ScriptFilterName_CSharp;
            }
        }
    }
}
