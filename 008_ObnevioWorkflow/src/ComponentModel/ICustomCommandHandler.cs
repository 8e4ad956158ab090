/*
 * Key and context-menu hooks for an activity canvas; most return a bool result, and the command
 * message is passed by ref.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ICustomCommandHandler
    {
        bool HandleCommandKeyPress(ref Message msg, Keys key);
        bool HandleDialogKeyPress(Keys key);
        void HandleKeyUp(Keys key);
        void HandleContextMenuOpening(ContextMenuStrip contextMenu, IActivityUI target, CancelEventArgs e);
        bool HandleContextMenuItemClicked(ContextMenuStrip contextMenu, IActivityUI target, ToolStripItem item);
    }
}
