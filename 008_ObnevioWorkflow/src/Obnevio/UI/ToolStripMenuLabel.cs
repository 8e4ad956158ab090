using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// A specialization of <see cref="ToolStripMenuItem"/> that can be used as a disabled label.
    /// </summary>
    public class ToolStripMenuLabel : ToolStripMenuItem
    {
        /// <summary>
        /// Inidicates if the menu item can be selected.
        /// </summary>
        public override bool CanSelect
        {
            get
            {
                // Returning false means the item can never be highlighted or chosen, so it acts as
                // a static label in the menu.
                return false;
            }
        }
    }
}
