using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Obnevio.Project.Script;
using Obnevio.Project.Script.Runtime;
using Obnevio.Project.Script.ComponentModel;
using Obnevio.Project.Data;
using Obnevio.Serialization;
using Obnevio.Workflow.Designer.Scripting;

namespace Obnevio.Workflow.Designer.Scripting
{
    /// <summary>
    /// Represents a set of methods that can be used to serialize or deserilize different project objects into Xml format.
    /// </summary>
    public class WFScriptSerializer
    {
        #region Public Methods

        /// <summary>
        /// Reads the objects stored in the Workflow Project format designated by <see cref="E:CustomCodeLibrary"/> objects
        /// </summary>
        /// <param name="reader">Xml Reader to use.</param>
        /// <param name="elementName">The name of the object to read.</param>
        /// <returns>An IScriptProject object.</returns>
        public static IScriptProject ReadWorkflowScripts(XmlReader reader, string elementName)
        {
            // For each code library read it and add it to the end
            if (reader.IsStartElement(elementName))
            {
                //not an Empty Element
                if (!reader.IsEmptyElement)
                {
                    string projectName = reader.GetAttribute("Name");
                    string projectKey = reader.GetAttribute("Key");
                    string language  = reader.GetAttribute("Language");
                    // A missing Language attribute means C#; any language other than C# creates a
                    // Visual Basic project.
                    Obnevio.ComponentModel.ScriptLanguage scriptLanguage = string.IsNullOrEmpty(language) ? Obnevio.ComponentModel.ScriptLanguage.C_Sharp 
                                : (Obnevio.ComponentModel.ScriptLanguage)Enum.Parse(typeof(Obnevio.ComponentModel.ScriptLanguage), language);
                    WFScriptProject project;
                    if (scriptLanguage != Obnevio.ComponentModel.ScriptLanguage.C_Sharp)
                        project = new WFVBScriptProject(projectName, projectKey);
                    else
                        project = new WFCSharpScriptProject(projectName, projectKey);

                    // collect references
                    reader.ReadStartElement(elementName); // Project
                    // References must precede folders and documents in the element, which is the
                    // order WriteWorkflowScripts writes them.
                    while (reader.IsStartElement("Reference"))
                    {
                        string parameterKey = reader.GetAttribute("Key");
                        reader.ReadStartElement("Reference"); // Reference
                        // FullName must come before Path inside each Reference, matching the
                        // writer.
                        string fullName = reader.ReadElementString("FullName");
                        string path = reader.ReadElementString("Path");
                        reader.ReadEndElement(); // Reference

                        // A reference that cannot be added is reported and skipped, so the rest of
                        // the project still loads.
                        try
                        {
                            //Add the path
                            if (project != null)
                            {
                                //Hack for backwards compatiability with 8.3 process
                                if (fullName == "Obnevio.Base, Version=8.3.1.0, Culture=neutral, PublicKeyToken=607dd73ee2bd1c00")
                                {
                                    try
                                    {
                                        path = typeof(Obnevio.Collections.AssemblyCollection).Assembly.Location;
                                        fullName = "Obnevio.Base, Version=9.0.0.0, Culture=neutral, PublicKeyToken=607dd73ee2bd1c00";
                                    }
                                    catch { }

                                }


                                //Hack for backwards compatiability with 8.3 process
                                if (fullName == "Obnevio.Project, Version=8.3.1.0, Culture=neutral, PublicKeyToken=607dd73ee2bd1c00")
                                {
                                    try
                                    {
                                        fullName = "Obnevio.Project, Version=9.0.0.0, Culture=neutral, PublicKeyToken=607dd73ee2bd1c00";
                                        path = typeof(Obnevio.Project.BaseProject).Assembly.Location;
                                    }
                                    catch { }
                                }

                                // The reference is looked up by full name first and by stored path
                                // only if that fails; the stored path is then applied to whichever
                                // was found.
                                IScriptReference addedReference =
                                         (IScriptReference)project.ReferencesFolder.CreateReference(fullName, parameterKey);
                                if (addedReference == null)
                                {
                                    addedReference = (IScriptReference)project.ReferencesFolder.CreateReferenceByPath(path);
                                }
                                if (addedReference != null)
                                {
                                    addedReference.Path = path;
                                    ScriptProjectBuilder.AddItem(project.ReferencesFolder, addedReference);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Obnevio.Project.BaseProject.ShowErrorMessage(WER.FormatErrorMessage(527, fullName), ex);
                        }
                    }// reader.IsStartElement("Reference")

                    ReadFolderFromXml(reader, project, true);
                    reader.ReadEndElement(); //Project
                    return project;
                }// reader.IsEmptyElement(elementName)
                else
                {
                    reader.Read();
                    return null;
                }
            }// reader.IsStartElement(elementName) // CodeLibrary

            return null;
        }

        /// <summary>
        /// Serializes <see cref="E:ProcessProject"/> project objects
        /// </summary>
        /// <param name="writer">XmlWriter to use</param>
        /// <param name="project">Source process project to be serialized</param>
        /// <param name="elementName">The name of the object to write</param>
        public static void WriteWorkflowScripts(XmlWriter writer, IScriptProject project, string elementName)
        {
            try
            {
                writer.WriteStartElement(elementName); // Project
                    // A null project still yields an empty element, which ReadWorkflowScripts
                    // reads back as null.
                    if (project != null)
                    {
                        writer.WriteAttributeString("Name", project.Name);
                        writer.WriteAttributeString("Key", project.Key);
                        if (project is WFScriptProject)
                            writer.WriteAttributeString("Language", ((WFScriptProject)project).Language.ToString());

                        foreach (var reference in (project.ReferencesFolder.References))
                        {
                            writer.WriteStartElement("Reference");
                            writer.WriteAttributeString("Name", reference.Name);
                            writer.WriteAttributeString("Key", reference.Key);
                            writer.WriteElementString("FullName", reference.FullName);
                            writer.WriteElementString("Path", reference.Path);
                            writer.WriteEndElement();
                        }

                        // Folders and documents are written only for WFScriptProject, matching the
                        // reader, which always creates one.
                        if (project is WFScriptProject)
                            WriteFolderToXml(writer, project);
                    }
                writer.WriteEndElement(); //Project
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the scripts stored in the Workflow Project format into a script folder.
        /// </summary>
        /// <param name="reader">Xml Reader to use.</param>
        /// <param name="elementName">The name of the object to read.</param>
        /// <param name="state">The UI State of the script editor</param>
        /// <returns>An IScriptFolder object with all WFScripts located inside</returns>
        public static WFScriptFolder ReadActivityScripts(XmlReader reader, string elementName, out WFScriptEditorUIState state)
        {
            if (reader.IsStartElement(elementName))
            {
                if (!reader.IsEmptyElement)
                {
                    string folderName = reader.GetAttribute("Name");
                    string folderKey = reader.GetAttribute("Key");

                    WFScriptFolder folder = new WFScriptFolder(folderName, folderKey);
                    reader.ReadStartElement(elementName);

                    // recrusively add all the sub stuff under this folder
                    ReadFolderFromXml(reader, folder, false);

                    // The UI state is created even when no UIState element is present, so a
                    // non-empty folder element always returns a state.
                    state = new WFScriptEditorUIState();
                    // ui state
                    if (reader.IsStartElement("UIState"))
                    {
                        if (!reader.IsEmptyElement)
                        {
                            reader.ReadStartElement("UIState");
                            state.ReadXml(reader);
                            reader.ReadEndElement();
                        }
                        else
                        {
                            reader.Read();
                        }
                    }

                    reader.ReadEndElement();

                    return folder;
                }
                else
                {
                    reader.Read();
                    state = null;
                    return null;
                }
            }
            state = null;
            return null;
        }

        /// <summary>
        /// Serializes the scripts in a script compiler result
        /// </summary>
        /// <param name="writer">XmlWriter to use</param>
        /// <param name="folder">Compiler result to be serialized</param>
        /// <param name="state">The UI state of the script editor</param>
        /// <param name="elementName">The name of the object to write</param>
        public static void WriteActivityScripts(XmlWriter writer, WFScriptFolder folder, WFScriptEditorUIState state, string elementName)
        {
            try
            {
                writer.WriteStartElement(elementName);
                // With a null folder no UIState element is written, and a non-empty read of this
                // element then gives empty state.
                if (folder != null)
                {
                    writer.WriteAttributeString("Name", folder.Name);
                    writer.WriteAttributeString("Key", folder.Key);

                    WriteFolderToXml(writer, folder);

                    // do ui state information
                    writer.WriteStartElement("UIState");
                    if (state != null)
                    {
                        state.WriteXml(writer);
                    }
                    writer.WriteEndElement(); // UIState
                }
                writer.WriteEndElement();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes a collection of compile errors in XML format.
        /// </summary>
        /// <param name="writer">Xml Writer to use.</param>
        /// <param name="compileErrors">The compile errors to write.</param>
        /// <param name="elementName">The name of the object to write.</param>
        public static void WriteScriptCompilerErrors(XmlWriter writer, ScriptCompilerMessage[] compileErrors, string elementName)
        {
            writer.WriteStartElement(elementName);

            if (compileErrors != null)
            {
                foreach (ScriptCompilerMessage compileError in compileErrors)
                {
                    compileError.WriteXml(writer);
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the compiler errors from a document with compile error xml.
        /// </summary>
        /// <param name="reader">Xml Reader to use.</param>
        /// <param name="elementName">The name of the object to read.</param>
        /// <returns> An array of compile errors </returns>
        public static ScriptCompilerMessage[] ReadScriptCompilerErrors(XmlReader reader, string elementName)
        {
            List<ScriptCompilerMessage> compileErrors = new List<ScriptCompilerMessage>();

            if (reader.IsStartElement(elementName))
            {
                bool bEmptyElement = reader.IsEmptyElement;

                if (!bEmptyElement)
                {
                    reader.ReadStartElement(elementName);

                    // The loop assumes at least one message is present and stops when the reader
                    // reaches the closing element; each ReadXml call must leave the reader on the
                    // next message or on that end element.
                    do
                    {
                        ScriptCompilerMessage error = new ScriptCompilerMessage();
                        error.ReadXml(reader);
                        compileErrors.Add(error);
                    }
                    while (reader.Name != elementName);

                    reader.ReadEndElement();
                }
                else
                {
                    reader.Read();
                }
            }

            return compileErrors.ToArray();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Recursively reads a folder structure from Xml
        /// </summary>
        /// <param name="reader">Xml Reader to use.</param>
        /// <param name="folder">The folder to search</param>
        /// <param name="isCommonFolder">Determines if the folder to be added is a WFScriptCommonFolder</param>
        private static void ReadFolderFromXml(XmlReader reader, IScriptFolder folder, bool isCommonFolder)
        {
            // All subfolders are read before any documents, which matches the order
            // WriteFolderToXml writes them in.
            while (reader.IsStartElement("Folder"))
            {
                string folderName = reader.GetAttribute("Name");
                string folderKey = reader.GetAttribute("Key");
                // Only folders directly under a project become common folders; nested ones are
                // always plain script folders.
                IScriptFolder newFolder = isCommonFolder ? new WFScriptCommonFolder(folderKey) : (IScriptFolder)new ScriptFolder(folderName, folderKey);
                ScriptProjectBuilder.AddItem(folder, newFolder);

                if (!reader.IsEmptyElement)
                {
                    reader.ReadStartElement("Folder");
                    ReadFolderFromXml(reader, newFolder, false);
                    reader.ReadEndElement();
                }
                else
                {
                    reader.Read();
                }

            }

            while (reader.IsStartElement("Document"))
            {
                string documentName = reader.GetAttribute("Name");
                string documentKey = reader.GetAttribute("Key");

                reader.ReadStartElement("Document");

                string type = reader.ReadElementString("Type");
                string exportPath = reader.ReadElementString("ImportExport");
                // The code is stored as compressed base64 of UTF-8 bytes, the reverse of the
                // writer's encoding.
                byte[] byteCode = XmlUtility.ReadCompressedBase64(reader, "Code");
                string code = System.Text.Encoding.UTF8.GetString(byteCode);
                reader.ReadEndElement(); //Document

                try
                {
                    // The document type comes from the XML, so it must derive from WFScript before
                    // being created with a (name, key) constructor; any failure reports the
                    // document and skips it.
                    Type documentType = TypeGetter.GetType(type);
                    if (!typeof(WFScript).IsAssignableFrom(documentType))
                        throw new InvalidCastException(type);
                    var newDocument = (WFScript)Activator.CreateInstance(documentType, documentName, documentKey);
                    newDocument.ExportPath = exportPath;
                    newDocument.Code = code;
                    ScriptProjectBuilder.AddItem(folder, newDocument);
                }
                catch (Exception e)
                {
                    if (isCommonFolder)
                        Obnevio.Project.BaseProject.ShowErrorMessage(WER.FormatErrorMessage(526, documentName), e);
                    else
                        Obnevio.Project.BaseProject.ShowErrorMessage(WER.FormatErrorMessage(528, documentName, string.Empty), e);
                }
            }
        }

        /// <summary>
        /// Recursively writes a folder and its subfolders into Xml
        /// </summary>
        /// <param name="writer">Xml Writer to use.</param>
        /// <param name="folder">The folder to search</param>
        private static void WriteFolderToXml(XmlWriter writer, IScriptFolder folder)
        {
            foreach (var subFolder in (folder.Folders))
            {
                writer.WriteStartElement("Folder");
                writer.WriteAttributeString("Name", subFolder.Name);
                writer.WriteAttributeString("Key", subFolder.Key);
                WriteFolderToXml(writer, subFolder);
                writer.WriteEndElement();
            }

            foreach (var document in (folder.Documents))
            {
                // Only WFScript documents are written; any other document type in the folder is
                // not saved.
                if (document is WFScript)
                {
                    writer.WriteStartElement("Document");
                    writer.WriteAttributeString("Name", document.Name);
                    writer.WriteAttributeString("Key", document.Key);
                    writer.WriteElementString("Type", document.GetType().AssemblyQualifiedName);
                    writer.WriteElementString("ImportExport", document.ExportPath);
                    byte[] byteCode = System.Text.Encoding.UTF8.GetBytes(document.Code);
                    XmlUtility.WriteCompressedBase64(writer, byteCode, "Code");
                    writer.WriteEndElement(); //Document
                }
            }
        }

        #endregion
    }
}
