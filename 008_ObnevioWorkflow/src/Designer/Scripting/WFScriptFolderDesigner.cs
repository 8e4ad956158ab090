/*
 * Locks down script folders in the workflow script tree: a folder cannot be dragged, deleted,
 * renamed, copied or disabled, and the context menu inherited from the base designer is filtered
 * so the matching commands do not appear.
 */
namespace Obnevio.Workflow.Designer.Scripting
{
    using Obnevio.Project.Script;
    using Obnevio.Project.Script.ComponentModel.Design;
    using System.Collections.Generic;

    public class WFScriptFolderDesigner : ScriptFolderDesigner
    {
        public override bool AllowDragging
        {
            get
            {
                return false;
            }
        }

        public override bool CanDelete()
        {
            return false;
        }

        public override bool CanRename()
        {
            return false;
        }

        public override bool CanCopy()
        {
            return false;
        }

        public override bool CanDisable()
        {
            return false;
        }

        public override IList<ICommandTreeNode> GetContextCommands()
        {
            IList<ICommandTreeNode> contextCommands = base.GetContextCommands();
            // The loop walks a copy so items can be removed from the returned list inside it; a
            // List<T> throws if it is changed while being enumerated directly.
            foreach (ICommandTreeNode item in new List<ICommandTreeNode>(contextCommands))
            {
                // Null entries and nodes without a Command stay in the list untouched; only the
                // four IDs named below are removed.
                if (item != null && item.Command != null)
                {
                    string id = item.Command.ID;
                    if (id == "Scripting.Edit.Enabled" || id == "Scripting.Edit.Cut" || id == "Scripting.Edit.Delete" || id == "Scripting.Edit.Rename")
                    {
                        contextCommands.Remove(item);
                    }
                }
            }
            return contextCommands;
        }
    }
}
