namespace Obnevio.Project.Script.ComponentModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Reflection;
    using Obnevio.ComponentModel;

    /// <summary>
    /// The base of the items of a script project: a component with a name and a key.
    /// </summary>
    public abstract class ScriptItem : Component, IScriptItem
    {
        protected ScriptItem(string name, string key)
        {
            this.Name = name;
            // A null or empty key gets a fresh GUID, so every item has a key. Pass a stored key to
            // keep an item's identity when it is loaded again.
            this.Key = string.IsNullOrEmpty(key) ? Guid.NewGuid().ToString() : key;
        }

        public string Name { get; set; }

        public string Key { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A script.
    /// </summary>
    public class ScriptDocument : ScriptItem, IScriptDocument
    {
        public ScriptDocument(string name)
            : this(name, null, null)
        {
        }

        public ScriptDocument(string name, string code)
            : this(name, code, null)
        {
        }

        protected ScriptDocument(string name, string code, string key)
            : base(name, key)
        {
            // A null code is stored as empty text, so Code is never null after construction.
            this.Code = code ?? string.Empty;
        }

        public string Code { get; set; }

        public string ExportPath { get; set; }
    }

    /// <summary>
    /// A folder of scripts and folders.
    /// </summary>
    public class ScriptFolder : ScriptItem, IScriptFolder
    {
        private readonly Collection<IScriptFolder> folders = new Collection<IScriptFolder>();
        private readonly Collection<IScriptDocument> documents = new Collection<IScriptDocument>();

        public ScriptFolder(string name)
            : this(name, null)
        {
        }

        public ScriptFolder(string name, string key)
            : base(name, key)
        {
        }

        public IList<IScriptFolder> Folders
        {
            get { return folders; }
        }

        public IList<IScriptDocument> Documents
        {
            get { return documents; }
        }

        /// <summary>
        /// The scripts of the folder and of the folders in it.
        /// </summary>
        public static IEnumerable<IScriptDocument> AllDocuments(IScriptFolder folder)
        {
            foreach (IScriptDocument document in folder.Documents)
            {
                yield return document;
            }
            foreach (IScriptFolder child in folder.Folders)
            {
                foreach (IScriptDocument document in AllDocuments(child))
                {
                    yield return document;
                }
            }
        }
    }

    /// <summary>
    /// A reference to an assembly.
    /// </summary>
    public class ScriptReference : ScriptItem, IScriptReference
    {
        public ScriptReference(AssemblyName assembly)
            : this(assembly, null)
        {
        }

        public ScriptReference(AssemblyName assembly, string key)
            : base(assembly.Name, key)
        {
            this.FullName = assembly.FullName;
            // Only an absolute, well-formed CodeBase gives a path; LocalPath turns the file URI
            // into a file system path.
            this.Path = assembly.CodeBase != null && Uri.IsWellFormedUriString(assembly.CodeBase, UriKind.Absolute) ? new Uri(assembly.CodeBase).LocalPath : null;
            // Checked once, at construction; a later change to the file or to Path does not update
            // it.
            this.IsResolved = this.Path != null && File.Exists(this.Path);
        }

        public string FullName { get; private set; }

        public string Path { get; set; }

        public bool IsResolved { get; set; }
    }

    /// <summary>
    /// The references of a script project.
    /// </summary>
    public class ScriptReferencesFolder : ScriptItem, IScriptReferencesFolder
    {
        private readonly Collection<IScriptReference> references = new Collection<IScriptReference>();

        public ScriptReferencesFolder()
            : base(Obnevio.UI.UIStrings.Script_References, null)
        {
        }

        public IList<IScriptReference> References
        {
            get { return references; }
        }

        public virtual IScriptReference CreateReference(AssemblyName assembly)
        {
            return CreateReference(assembly, null);
        }

        public virtual IScriptReference CreateReference(AssemblyName assembly, string key)
        {
            return new ScriptReference(assembly, key);
        }

        /// <summary>
        /// It returns null for a full name that cannot be parsed. The overload it calls is virtual,
        /// so subclasses choose the reference type.
        /// </summary>
        public IScriptReference CreateReference(string fullName, string key)
        {
            AssemblyName name;
            try
            {
                name = new AssemblyName(fullName);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FileLoadException)
            {
                return null;
            }
            IScriptReference reference = CreateReference(name, key);
            if (!reference.IsResolved)
            {
                // A loaded assembly of that name (the program's own, the framework's) gives the file.
                try
                {
                    // This loads the assembly into the running program as a side effect. Location
                    // is empty for assemblies that have no file.
                    Assembly loaded = Assembly.Load(name);
                    if (!string.IsNullOrEmpty(loaded.Location))
                    {
                        reference.Path = loaded.Location;
                        reference.IsResolved = true;
                    }
                }
                catch (Exception ex) when (ex is FileNotFoundException || ex is FileLoadException || ex is BadImageFormatException)
                {
                    // Left unresolved: the caller may know the file.
                }
            }
            return reference;
        }

        public IScriptReference CreateReferenceByPath(string path)
        {
            // Missing files give null rather than an exception; a file that is not an assembly
            // gives null below.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            try
            {
                IScriptReference reference = CreateReference(AssemblyName.GetAssemblyName(path), null);
                // The given path replaces any path taken from the CodeBase.
                reference.Path = path;
                reference.IsResolved = true;
                return reference;
            }
            catch (BadImageFormatException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// A project of scripts in one language, with its references.
    /// </summary>
    public class ScriptProject : ScriptFolder, IScriptProject
    {
        private IScriptReferencesFolder referencesFolder;

        public ScriptProject(string name, ScriptLanguage language)
            : this(name, language, null)
        {
        }

        public ScriptProject(string name, ScriptLanguage language, string key)
            : base(name, key)
        {
            this.Language = language;
        }

        public ScriptLanguage Language { get; private set; }

        public IScriptReferencesFolder ReferencesFolder
        {
            // Created on first use through the virtual factory, so subclasses can supply their own
            // folder type.
            get { return referencesFolder ?? (referencesFolder = CreateReferencesFolder()); }
        }

        /// <summary>
        /// Makes the folder the project keeps its references in.
        /// </summary>
        protected virtual IScriptReferencesFolder CreateReferencesFolder()
        {
            return new ScriptReferencesFolder();
        }
    }
}
