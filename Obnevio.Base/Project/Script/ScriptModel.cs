namespace Obnevio.Project.Script
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using Obnevio.ComponentModel;

    /// <summary>
    /// An item of a script project: the project, a folder, a script or a reference.
    /// </summary>
    public interface IScriptItem : IComponent
    {
        string Name { get; set; }

        /// <summary>
        /// Gets the key that names the item for good (names can change).
        /// </summary>
        string Key { get; }
    }

    /// <summary>
    /// A script: its code, kept under the name of its class.
    /// </summary>
    public interface IScriptDocument : IScriptItem
    {
        string Code { get; set; }

        /// <summary>
        /// Gets or sets the file the script was last imported from or exported to.
        /// </summary>
        string ExportPath { get; set; }
    }

    /// <summary>
    /// A folder of scripts and folders.
    /// </summary>
    public interface IScriptFolder : IScriptItem
    {
        IList<IScriptFolder> Folders { get; }

        IList<IScriptDocument> Documents { get; }
    }

    /// <summary>
    /// An assembly the scripts of a project are compiled against.
    /// </summary>
    public interface IScriptReference : IScriptItem
    {
        /// <summary>
        /// Gets the assembly's full name.
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Gets or sets the assembly's file.
        /// </summary>
        string Path { get; set; }

        /// <summary>
        /// Gets or sets whether the assembly's file was found.
        /// </summary>
        bool IsResolved { get; set; }
    }

    /// <summary>
    /// The references of a script project.
    /// </summary>
    public interface IScriptReferencesFolder : IScriptItem
    {
        IList<IScriptReference> References { get; }

        IScriptReference CreateReference(AssemblyName assembly);

        IScriptReference CreateReference(AssemblyName assembly, string key);

        /// <summary>
        /// A reference to the assembly with the full name; null when it can't be named.
        /// </summary>
        IScriptReference CreateReference(string fullName, string key);

        /// <summary>
        /// A reference to the assembly in the file; null when the file holds none.
        /// </summary>
        IScriptReference CreateReferenceByPath(string path);
    }

    /// <summary>
    /// A project of scripts in one language, compiled together into one assembly.
    /// </summary>
    public interface IScriptProject : IScriptFolder
    {
        ScriptLanguage Language { get; }

        IScriptReferencesFolder ReferencesFolder { get; }
    }

    /// <summary>
    /// Puts the items of a script project in place.
    /// </summary>
    public static class ScriptProjectBuilder
    {
        public static void AddItem(IScriptItem parent, IScriptItem item)
        {
            AddItem(parent, item, -1);
        }

        /// <summary>
        /// Adds the item (folder, script or reference) to the parent at the index (-1: at the end).
        /// </summary>
        public static void AddItem(IScriptItem parent, IScriptItem item, int index)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            IScriptReferencesFolder references = parent as IScriptReferencesFolder;
            IScriptFolder folder = parent as IScriptFolder;
            if (references != null && item is IScriptReference)
            {
                Insert(references.References, (IScriptReference)item, index);
            }
            else if (folder != null && item is IScriptFolder)
            {
                Insert(folder.Folders, (IScriptFolder)item, index);
            }
            else if (folder != null && item is IScriptDocument)
            {
                Insert(folder.Documents, (IScriptDocument)item, index);
            }
            else
            {
                throw new ArgumentException(string.Format(Obnevio.UI.UIStrings.Script_CannotHold, parent.GetType().Name, item.GetType().Name), "item");
            }
        }

        private static void Insert<T>(IList<T> list, T item, int index)
        {
            if (list.Contains(item))
            {
                return;
            }
            if (index < 0 || index > list.Count)
            {
                list.Add(item);
            }
            else
            {
                list.Insert(index, item);
            }
        }
    }

    /// <summary>
    /// A parameter of a script's entry point.
    /// </summary>
    public class ScriptParameter
    {
        public ScriptParameter(string name, Type type)
        {
            this.Name = name;
            this.Type = type;
        }

        public string Name { get; private set; }

        public Type Type { get; private set; }
    }

    /// <summary>
    /// A method of a script's class that a script run can start with.
    /// </summary>
    public class ScriptEntryPoint
    {
        public ScriptEntryPoint(string typeName, string methodName, ScriptParameter[] parameters)
        {
            this.TypeName = typeName;
            this.MethodName = methodName;
            this.Parameters = parameters ?? new ScriptParameter[0];
        }

        public string TypeName { get; private set; }

        public string MethodName { get; private set; }

        public ScriptParameter[] Parameters { get; private set; }

        public override string ToString()
        {
            return TypeName + "." + MethodName;
        }
    }
}

namespace Obnevio.Project.Script.ComponentModel.Dom
{
    /// <summary>
    /// A type declared by a script.
    /// </summary>
    public interface IScriptType
    {
        string Name { get; }

        string FullName { get; }
    }
}
