namespace Obnevio.Project.Script.ComponentModel.Design
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A command of a script item's context menu.
    /// </summary>
    public interface ICommandTreeNode
    {
        Command Command { get; }
    }

    /// <summary>
    /// A context menu entry that gives a command of the program.
    /// </summary>
    public class CommandTreeNode : ICommandTreeNode
    {
        public CommandTreeNode(Command command)
        {
            this.Command = command;
        }

        public Command Command { get; private set; }
    }

    /// <summary>
    /// What the script editor may do with an item of a script project, and how it shows it. An
    /// item names its designer with <see cref="DesignerAttribute"/> of this type.
    /// </summary>
    public interface IScriptItemDesigner : IDesigner
    {
        IScriptItem Item { get; }

        string ItemTypeDisplayName { get; }

        Image Image { get; }

        string ImageKey { get; }

        bool AllowDragging { get; }

        bool AllowDrop(IScriptItem itemBeingDropped, DragDropEffects action);

        bool CanCopy();

        bool CanPaste();

        bool CanDelete();

        bool CanRename();

        bool CanDisable();

        IList<ICommandTreeNode> GetContextCommands();
    }

    /// <summary>
    /// The designer of script items: everything allowed, and the editing commands.
    /// </summary>
    public class ScriptItemDesigner : IScriptItemDesigner
    {
        /// <summary>
        /// The editing commands of the context menu, by id; null stands for a separator.
        /// </summary>
        protected static readonly string[] EditCommands = { "Scripting.Edit.Enabled", null, "Scripting.Edit.Cut", "Scripting.Edit.Copy", "Scripting.Edit.Paste", "Scripting.Edit.Delete", "Scripting.Edit.Rename" };

        /// <summary>
        /// The designer the item names (see <see cref="DesignerAttribute"/>), set up for it;
        /// null when it names none.
        /// </summary>
        public static IScriptItemDesigner GetDesigner(IScriptItem item)
        {
            return TypeDescriptor.CreateDesigner(item, typeof(IScriptItemDesigner)) as IScriptItemDesigner;
        }

        public IScriptItem Item { get; private set; }

        IComponent IDesigner.Component
        {
            get { return Item; }
        }

        DesignerVerbCollection IDesigner.Verbs
        {
            get { return new DesignerVerbCollection(); }
        }

        public virtual string ItemTypeDisplayName
        {
            get { return Item != null ? Item.GetType().Name : string.Empty; }
        }

        public Image Image { get; protected set; }

        public string ImageKey { get; protected set; }

        public virtual bool AllowDragging
        {
            get { return true; }
        }

        public virtual bool AllowDrop(IScriptItem itemBeingDropped, DragDropEffects action)
        {
            return false;
        }

        public virtual bool CanCopy()
        {
            return true;
        }

        public virtual bool CanPaste()
        {
            return false;
        }

        public virtual bool CanDelete()
        {
            return true;
        }

        public virtual bool CanRename()
        {
            return true;
        }

        public virtual bool CanDisable()
        {
            return true;
        }

        /// <summary>
        /// The commands of the item's context menu (null: a separator); those the program doesn't
        /// have are left out.
        /// </summary>
        public virtual IList<ICommandTreeNode> GetContextCommands()
        {
            List<ICommandTreeNode> commands = new List<ICommandTreeNode>();
            foreach (string id in EditCommands)
            {
                Command command = id != null ? BaseProject.CommandManager[id] : null;
                if (id == null)
                {
                    commands.Add(null);
                }
                else if (command != null)
                {
                    commands.Add(new CommandTreeNode(command));
                }
            }
            return commands;
        }

        void IDesigner.Initialize(IComponent component)
        {
            Item = (IScriptItem)component;
        }

        void IDesigner.DoDefaultAction()
        {
        }

        void IDisposable.Dispose()
        {
        }
    }

    /// <summary>
    /// The designer of scripts: saved with the extension of their language.
    /// </summary>
    public class ScriptDocumentDesigner : ScriptItemDesigner
    {
        public virtual string Extension
        {
            get { return ".txt"; }
        }

        public virtual string ExtensionFilterName
        {
            get { return string.Empty; }
        }
    }

    /// <summary>
    /// The designer of folders: scripts and folders can be dropped and made in them.
    /// </summary>
    public class ScriptFolderDesigner : ScriptItemDesigner
    {
        public override bool AllowDrop(IScriptItem itemBeingDropped, DragDropEffects action)
        {
            return itemBeingDropped is IScriptDocument || itemBeingDropped is IScriptFolder && itemBeingDropped != Item;
        }

        public override bool CanPaste()
        {
            return true;
        }

        public virtual bool CanCreateNewFolder()
        {
            return true;
        }

        public virtual bool CanCreateNewScript()
        {
            return true;
        }
    }

    /// <summary>
    /// The designer of projects: new scripts are made from its template types.
    /// </summary>
    public class ScriptProjectDesigner : ScriptFolderDesigner
    {
        public override bool AllowDragging
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the type of the scripts made by default.
        /// </summary>
        protected virtual Type DefaultTemplateType
        {
            get { return typeof(Obnevio.Project.Script.ComponentModel.ScriptDocument); }
        }

        /// <summary>
        /// Gets the types of the scripts that can be made in the project.
        /// </summary>
        public virtual Type[] SupportedTemplateTypes
        {
            get { return new[] { DefaultTemplateType }; }
        }

        public override bool CanDelete()
        {
            return false;
        }

        public override bool CanCopy()
        {
            return false;
        }
    }

    /// <summary>
    /// The designer of references: they can only be removed.
    /// </summary>
    public class ScriptReferenceDesigner : ScriptItemDesigner
    {
        public override bool AllowDragging
        {
            get { return false; }
        }

        public override bool CanCopy()
        {
            return false;
        }

        public override bool CanRename()
        {
            return false;
        }

        public override bool CanDisable()
        {
            return false;
        }
    }

    /// <summary>
    /// The designer of the references folder of a project.
    /// </summary>
    public class ScriptReferencesFolderDesigner : ScriptItemDesigner
    {
        public override bool AllowDragging
        {
            get { return false; }
        }

        public override bool CanCopy()
        {
            return false;
        }

        public override bool CanDelete()
        {
            return false;
        }

        public override bool CanRename()
        {
            return false;
        }

        public override bool CanDisable()
        {
            return false;
        }
    }
}
