/*
 * Base designer for workflow script projects: it refuses drops, new folders, new scripts, paste
 * and rename, and replaces the inherited context menu with a fixed list, while subclasses supply
 * the icon and the template types.
 */
namespace Obnevio.Workflow.Designer.Scripting
{
    using Obnevio.Project.Script;
    using Obnevio.Project.Script.ComponentModel.Design;
    using Obnevio.Project.Script.UI;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public abstract class WFScriptProjectDesigner : ScriptProjectDesigner
    {
        public override bool AllowDrop(IScriptItem itemBeingDropped, DragDropEffects action)
        {
            return false;
        }

        public override bool CanCreateNewFolder()
        {
            return false;
        }

        public override bool CanCreateNewScript()
        {
            return false;
        }

        public override bool CanPaste()
        {
            return false;
        }

        public override bool CanRename()
        {
            return false;
        }

        public override IList<ICommandTreeNode> GetContextCommands()
        {
            // A new list is built on every call from the shared CommandManager by command ID:
            // Build, then a null entry, then AddReference, with nothing kept from the base menu.
            List<ICommandTreeNode> contextCommands = new List<ICommandTreeNode>();
            contextCommands.Add(new CommandTreeNode(Obnevio.Project.BaseProject.CommandManager["Scripting.Build.Build"]));
            contextCommands.Add(null);
            contextCommands.Add(new CommandTreeNode(Obnevio.Project.BaseProject.CommandManager["Scripting.Other.AddReference"]));
            return contextCommands;
        }
    }
}
