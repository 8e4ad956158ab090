/*
 * Turns workflow designer XML into a compiled workflow assembly in two stages. Compile first runs
 * CompileDesignerSource, which loads the AssemblyList entries into the current AppDomain,
 * deserializes the canvas, walks its activity tree, runs optional pre- and post-publish hooks on
 * the root activity, publishes the canvas to workflow source, compiles any script projects and
 * gathers linked properties into a CompileResult. Only when that stage produced SourceCode does
 * CompileWorkflow write the source to a temp file and build it against the Assemblies list. The
 * loadedAssemblies set filled in the first stage feeds Assemblies in the second, and CommandLine
 * is read while building the publish context, so it needs a value before Compile. Most failures
 * are recorded on the result as exceptions or warnings, but workflow compile errors are thrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.CodeDom.Compiler;
using System.Reflection;
using System.IO;
using System.Xml;
using System.ComponentModel.Design.Serialization;
using System.Workflow.ComponentModel.Compiler;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.Workflow.Activities.Proxies;
using Obnevio.Project.Script;
using Obnevio.Project.Script.Runtime;
namespace Obnevio.Workflow.ComponentModel.Compiler
{
    public class ObnevioWorkflowCompiler
    {
        /// <summary>
        /// Stores the inputs without checks. outputVersion must parse as a System.Version with at
        /// least two parts, because CompileDesignerSource takes its Minor value; for example, "2.5"
        /// gives 5, and "2" throws, which is then recorded as a compile exception. workflowId names
        /// the output files as a ten-digit number, so 42 becomes "0000000042".
        /// </summary>
        public ObnevioWorkflowCompiler(AssemblyList assemblyList, string outputVersion, int workflowId, AllowedScriptReferences scriptReferences)
        {
            this.assemblyList = assemblyList;
            this.outputVersion = outputVersion;
            this.workflowId = workflowId;
            this.allowedScriptReferences = scriptReferences;
        }

        /// <summary>
        /// Cache of the reference paths handed to the workflow compiler, filled by the Assemblies
        /// getter on its first read. The eight framework names added there keep the set non-empty
        /// afterwards, so later reads on the same instance reuse the first list even if
        /// loadedAssemblies has grown since.
        /// </summary>
        private HashSet<string> assemblyFiles = new HashSet<string>();

        /// <summary>
        /// Raw AssemblyList entries, possibly still carrying the &lt;COMMONFILES&gt; prefix, that
        /// EnsureAssembliesLoaded found in or added to the AppDomain. Entries that failed to load
        /// are left out, so Assemblies never passes them to the compiler.
        /// </summary>
        private HashSet<string> loadedAssemblies = new HashSet<string>();

        private AssemblyList assemblyList;

        private string outputVersion;

        private int workflowId;

        /// <summary>
        /// Decides which script references CompileScript accepts: framework keys, an explicit
        /// assembly list and the GAC/LFSO switches passed to AssemblyIsAuthorized.
        /// </summary>
        private AllowedScriptReferences allowedScriptReferences;

        /// <summary>
        /// Supplies WorkflowWebServicesUrl and ServerId for the publish context. It is read without
        /// a null check inside CompileDesignerSource's try block.
        /// </summary>
        private CompilerCommandLine commandLine;

        public CompilerCommandLine CommandLine
        {
            get { return commandLine; }
            set { commandLine = value; }
        }

        /// <summary>
        /// A list of assemblies that are referenced in the workflow.
        /// </summary>
        private string[] Assemblies
        {
            get
            {
                // The count doubles as the "already built" test. A set of strings keeps duplicates
                // out when a loaded entry resolves to a path that is already present.
                if (assemblyFiles.Count == 0)
                {
                    assemblyFiles.Add("System.dll");
                    assemblyFiles.Add("System.Runtime.Serialization.dll");
                    assemblyFiles.Add("System.Xml.dll");
                    assemblyFiles.Add("System.Design.dll");
                    assemblyFiles.Add("System.Drawing.dll");
                    assemblyFiles.Add("System.Workflow.Activities.dll");
                    assemblyFiles.Add("System.Workflow.ComponentModel.dll");
                    assemblyFiles.Add("System.Workflow.Runtime.dll");

                    foreach (string fileName in this.loadedAssemblies)
                    {
                        // Expanded entries that exist on disk are added as file paths. Anything
                        // else is treated as an assembly display name, and a reflection-only load
                        // is used only to find its Location. If that load fails, the exception
                        // leaves the getter after part of the set has been filled, so the next
                        // read skips the rebuild.
                        string assemblyName = GetAssemblyName(fileName);
                        if (!File.Exists(assemblyName))
                        {
                            try
                            {
                                var assembly = Assembly.ReflectionOnlyLoad(assemblyName);
                                assemblyFiles.Add(assembly.Location);
                            }
                            catch (Exception)
                            {
                                throw;
                            }
                        }
                        else
                        {
                            assemblyFiles.Add(assemblyName);
                        }
                    }
                }

                // Hands back a copy so callers cannot change the cached set.
                string[] array = new string[assemblyFiles.Count];
                assemblyFiles.CopyTo(array);
                return array;
            }
        }

        /// <summary>
        /// This will compile a designer workflow.
        /// </summary>
        /// <param name="designerSource"></param>
        /// <returns></returns>
        public CompileResult Compile(string designerSource)
        {
            // Workflow compilation is skipped when this step produced no SourceCode. The
            // recorded exceptions are then returned in the result.
            CompileResult result = this.CompileDesignerSource(designerSource);

            // Compile the Workflow
            if (result.SourceCode != null)
            {
                // Compile errors surface here as a thrown InvalidOperationException and reach the
                // caller directly; warnings have already been added to result.Warnings by then.
                this.CompileWorkflow(result);
            }

            return result;
        }

        /// <summary>
        /// Compiles the designer source of the workflow. This is Designer XML that describes 
        /// the layout of the activity graph that constitutes the workflow.
        /// </summary>
        /// <param name="designerSource"></param>
        /// <returns></returns>
        private CompileResult CompileDesignerSource(string designerSource)
        {
            // Name and Description start empty so that a result returned after a failure still has
            // non-null strings.
            CompileResult result = new CompileResult();
            result.Name = string.Empty;
            result.Description = string.Empty;
            // Declared outside the try so that the catch block can dispose it if publishing fails
            // midway.
            StringWriter writer = null;
            IWorkflow canvas = null;

            // Wrap this in a try catch so that we can return relevant compiler error information.
            try
            {
                // Attempt to load the assemblies. Errors here result a validation result with a warning.
                loadedAssemblies.UnionWith(EnsureAssembliesLoaded(result));
                using (StringReader stringReader = new StringReader(designerSource))
                {
                    using (Obnevio.Serialization.LfXmlTextReader reader = new Obnevio.Serialization.LfXmlTextReader(stringReader))
                    {
                        reader.WhitespaceHandling = WhitespaceHandling.None;

                        // Attempt to deserialize the workflow.
                        canvas = WorkflowSerializer.Instance.ReadWorkflowFromXml(reader);


                        // All reader errors are joined into one report. Compilation stops only
                        // when an error has IsFatal equal to true or no canvas came back;
                        // otherwise the report is only logged, and the partly read canvas is still
                        // published.
                        if (reader.Errors.Count > 0)
                        {
                            var sb = new StringBuilder();
                            bool fatal = false;
                            foreach (Obnevio.Serialization.SerializationError error in reader.Errors)
                            {
                                error.GenerateErrorReport(sb);
                                fatal |= error.IsFatal == true;
                            }

                            var ex = new Exception(sb.ToString());
                            if (fatal || canvas == null)
                            {
                                throw ex;
                            }
                            else
                            {
                                Obnevio.ExceptionHandler.DiagnosticException(ex);
                            }
                        }

                        if (canvas != null)
                        {
                            IActivityProxyEx rootProxy = canvas.RootActivity;
                            // The root proxy is initialized with its canvas before
                            // InitializeActivity walks the children. That walk also throws for a
                            // missing-activity stub, and the catch below records it.
                            rootProxy.Initialize(canvas);

                            InitializationFlags flags = InitializeActivity(canvas.RootActivity);
                            // These two references are added to assemblyList once, and the loaded
                            // set is refreshed so they take effect for this compile.
                            if (flags.HasFlag(InitializationFlags.IncludeLegacyAssemblies))
                            {
                                // A repeated EnsureAssembliesLoaded call walks the whole list
                                // again, but UnionWith leaves entries already in loadedAssemblies
                                // unchanged, so only the new legacy entries add anything.
                                if (!assemblyList.Assemblies.Contains("Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=c6ac3db76bd08676"))
                                    assemblyList.Assemblies.Add("Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=c6ac3db76bd08676");
                                if (!assemblyList.Assemblies.Contains("Obnevio.Workflow, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda"))
                                    assemblyList.Assemblies.Add("Obnevio.Workflow, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda");
                                loadedAssemblies.UnionWith(EnsureAssembliesLoaded(result));
                            }

                            // The same context object is passed to both the pre-publish and
                            // post-publish hooks, so a change made by the first is visible to the
                            // second. Version holds only the Minor part of outputVersion.
                            var pubContext = new PublishInvokeContext();
                            pubContext.WorkflowId = workflowId;
                            pubContext.Version = new Version(outputVersion).Minor;
                            pubContext.WorkflowServerId = string.Empty;
                            pubContext.WorkflowServerRootWebUrl = commandLine.WorkflowWebServicesUrl;
                            pubContext.WorkflowServerId = commandLine.ServerId;

                            var rootType = canvas.RootActivity.GetType();
                            // The root type's attribute names its hook methods. Each is looked up
                            // by name among public and non-public instance methods; a name that
                            // matches no method is skipped without error, and an overloaded name
                            // makes GetMethod throw, which ends up in the catch below.
                            var publishAttribute = Obnevio.AttributeHelper.GetAttribute<PublishInvokeAttribute>(rootType);
                            if (publishAttribute != null && !string.IsNullOrEmpty(publishAttribute.PrePublishMethod))
                            {
                                MethodInfo method = rootType.GetMethod(publishAttribute.PrePublishMethod, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                                if (method != null)
                                {
                                    method.Invoke(canvas.RootActivity, new object[] { pubContext });
                                }
                            }

                            using (writer = new StringWriter())
                            {
                                // Attempt to publish the workflow. Errors here result a validation error with a warning.
                                canvas.Publish(writer, this.outputVersion);
                                // The post-publish hook runs after Publish has written the source
                                // to the writer and before the text is read.
                                if (publishAttribute != null && !string.IsNullOrEmpty(publishAttribute.PostPublishMethod))
                                {
                                    MethodInfo method = rootType.GetMethod(publishAttribute.PostPublishMethod, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                                    if (method != null)
                                    {
                                        method.Invoke(canvas.RootActivity, new object[] { pubContext });
                                    }
                                }
                                // StringWriter.ToString still returns the buffered text after
                                // Close.
                                writer.Close();

                                result.Name = rootProxy.DisplayName;
                                result.Description = rootProxy.Description.Description;
                                // SourceCode is set before scripts are compiled, so script
                                // failures recorded by CompileScript do not stop Compile from
                                // going on to CompileWorkflow.
                                result.SourceCode = writer.ToString();

                                // Compile the script
                                CompileScript(canvas, result);

                                // Account for Directly Linked Properties and metadata
                                ReadLinkedProperties(canvas, result);
                            }
                        }
                        else
                        {
                            // Reached only when the reader reported no errors yet returned no
                            // canvas; throwing routes the case into the catch so that it is
                            // recorded like any other failure.
                            throw new ArgumentNullException("canvs");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure in this method ends here and is returned in Exceptions instead of
                // being thrown. SourceCode stays null unless the failure came after it was set,
                // for example in ReadLinkedProperties.
                ExceptionHandler.DiagnosticException(ex);
                // Disposing the writer a second time after its using block has no further effect.
                if (writer != null) { writer.Dispose(); }

                // Add the error to the result, and send it up the stack.
                result.Exceptions.Add(ex);
            }
            return result;
        }

        /// <summary>
        /// Reads only the attached-property collections of the root activity. Duplicates are
        /// dropped by Id within each collection, but the set is rebuilt for every collection, so a
        /// property with Id 7 in two collections is added twice.
        /// </summary>
        private void ReadLinkedProperties(IWorkflow canvas, CompileResult result)
        {
            var container = canvas.RootActivity as IAttachedPropertyContainer;
            if (container != null)
            {
                foreach (IAttachedPropertyCollection propCollection in container.Collections)
                {
                    HashSet<int> unique = new HashSet<int>();
                    foreach (IAttachedProperty prop in propCollection)
                    {
                        ILinkedProperty linked = prop as ILinkedProperty;
                        if (linked != null)
                        {
                            
                            if (unique.Add(linked.Id))
                            {//only directly linked properties will have ids
                                result.AddLinkedProperty(linked);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles only a sequential-workflow root. Each script project is compiled separately, and
        /// failures are caught per project, so one project's error is recorded while the remaining
        /// projects still compile.
        /// </summary>
        private void CompileScript(IWorkflow canvas, CompileResult result)
        {
            try
            {
                if (canvas.RootActivity as LfSequentialWorkflowProxyBase != null)
                {
                    LfSequentialWorkflowProxyBase activity = (LfSequentialWorkflowProxyBase)canvas.RootActivity;

                    if (activity.HasScriptProjects)
                    {
                        foreach (IScriptProject project in activity.ScriptProjects)
                        {
                            try
                            {
                                // Fills the project from matching script activities anywhere in
                                // the tree; false means no enabled activity uses this project's
                                // language, and the project is skipped.
                                bool anyScripts = this.AddActivityScripts(canvas.RootActivity, project);
                                if (anyScripts)
                                {
                                    CompilerResults results = null;
                                    try
                                    {
                                        //Add allowed frameworks
                                        string[] frameworkKeys = null;
                                        if (this.allowedScriptReferences.AllowFramework)
                                        {
                                            // Keys may be separated by ',', ';' or '|', and empty
                                            // parts are dropped: "a;b||c" gives a, b and c. When
                                            // frameworks are not allowed, the keys stay null.
                                            frameworkKeys = allowedScriptReferences.FrameworkKeys.Split(new[] { ',', ';', '|' }, StringSplitOptions.RemoveEmptyEntries);
                                        }

                                        //Add allowed assemblies
                                        List<string> assemblies = new List<string>();
                                        foreach (string assembly in this.allowedScriptReferences.Assemblies)
                                        {
                                            assemblies.Add(assembly);
                                        }
                                                                                                                                                          
                                        bool error = false;
                                        // Every reference is checked before anything is compiled,
                                        // so one pass reports every rejected or unresolvable
                                        // reference instead of stopping at the first.
                                        foreach (IScriptReference referenceResult in project.ReferencesFolder.References)
                                        {
                                            if (Obnevio.Workflow.CommonWorkflowSR.Applications.AssemblyIsAuthorized(referenceResult.FullName, this.allowedScriptReferences.AllowGeneralGAC, this.allowedScriptReferences.AllowLFSO, frameworkKeys, assemblies, true))
                                            {
                                                // The stored resolved state is recomputed from the
                                                // disk, so a path recorded earlier that no longer
                                                // exists sends the reference to
                                                // ResolveScriptReference.
                                                referenceResult.IsResolved = !string.IsNullOrEmpty(referenceResult.Path) && File.Exists(referenceResult.Path);
                                                if (!referenceResult.IsResolved)
                                                {
                                                    Exception e;
                                                    if (!ResolveScriptReference(referenceResult, out e))
                                                    {
                                                        error = true;
                                                        result.Exceptions.Add(e);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                error = true;
                                                result.Exceptions.Add(WER.NewInvalidOperationException(WER.ObnevioWorkflowResStrings.ScriptReferenceIllegal, referenceResult.FullName));
                                            }
                                        }

                                        if (!error)
                                        {
                                            // ScriptCompiler settings are static and shared, so
                                            // the base directory is set again just before each
                                            // compile.
                                            ScriptCompiler.BaseDirectory = "Obnevio\\WF";
                                            results = ScriptCompiler.Compile(project);
                                        }
                                        else
                                        {
                                            // With reference errors, results stays null, so the
                                            // else branch further down also adds the blank-script
                                            // warning. The loop logs every exception in the
                                            // result, including ones from earlier projects or
                                            // stages.
                                            WfLog.Trace("Script reference errors");
                                            foreach (Exception e in result.Exceptions)
                                            {
                                                WfLog.TraceSource(e.ToString());
                                            }
                                        }

                                        if (results != null)
                                        {
                                            StringBuilder sb = new StringBuilder();
                                            StringBuilder warningBuilder = new StringBuilder();
                                            // Compiler messages are split by IsWarning. Errors
                                            // become an exception and warnings a separate warning
                                            // entry, each tagged in Data so that callers can tell
                                            // script messages apart from other failures.
                                            foreach (CompilerError error2 in results.Errors)
                                            {
                                                if (!error2.IsWarning)
                                                {
                                                    sb.AppendLine(error2.ToString());
                                                }
                                                else
                                                {
                                                    warningBuilder.AppendLine(error2.ToString());
                                                }
                                            }

                                            if (sb.Length > 0)
                                            {
                                                Exception ex = new InvalidOperationException(sb.ToString());
                                                ex.Data["ScriptError"] = true;
                                                result.Exceptions.Add(ex);
                                                WfLog.TraceSource(string.Format("Errors: {0}", sb.ToString()));
                                            }

                                            if (warningBuilder.Length > 0)
                                            {
                                                Exception ex = new InvalidOperationException(warningBuilder.ToString());
                                                ex.Data["ScriptWarning"] = true;
                                                if (canvas != null && canvas.RootActivity != null)
                                                {
                                                    ex.Data["WorkflowName"] = canvas.RootActivity.DisplayName;
                                                }
                                                result.Warnings.Add(ex);
                                                WfLog.TraceSource(string.Format("Warnings: {0}", warningBuilder.ToString()));
                                            }

                                            // Any language other than CSharp is stored as the VB
                                            // assembly path. A later project of the same language
                                            // replaces the earlier path.
                                            if (project.Language == Obnevio.ComponentModel.ScriptLanguage.CSharp)
                                            {
                                                result.CSharpScriptAssembly = results.PathToAssembly;
                                                WfLog.TraceSource(string.Format("Path to C# Script Assembly: {0}", result.CSharpScriptAssembly));
                                            }
                                            else
                                            {
                                                result.VBScriptAssembly = results.PathToAssembly;
                                                WfLog.TraceSource(string.Format("Path to VB Script Assembly: {0}", result.VBScriptAssembly));
                                            }
                                        }
                                        else
                                        {
                                            Exception ex = new Exception(string.Format("The '{0}' script was blank even though a script activity was present.", project.Language.ToString()));
                                            ex.Data["ScriptWarning"] = true;
                                            result.Warnings.Add(ex);
                                            Obnevio.Workflow.WfLog.TraceSource("Script results is null");
                                        }
                                    }
                                    finally
                                    {
                                        // Compiler temp files are removed even when reading the
                                        // results throws.
                                        if (results != null)
                                        {
                                            results.TempFiles.Delete();
                                        }
                                    }
                                }
                                else
                                {
                                    WfLog.TraceSource(string.Format("No project scripts added. IsNull: {0}, Language: {1}", project == null, project != null ? project.Language.ToString() : "Null"));
                                }
                            }
                            catch (Exception ex)
                            {
                                // The exception is wrapped with the project language and original
                                // message, and the original is kept as InnerException.
                                Exception exception = new Exception(string.Format(Obnevio.Workflow.Resources.ScriptCompileError, project.Language, ex.Message), ex);
                                result.Exceptions.Add(exception);
                            }
                        }
                    }
                    else
                    {
                        WfLog.TraceSource("No script projects detected.");
                    }
                }
                else
                {
                    // Also reached when RootActivity is null; string.Format prints a null argument
                    // as empty text.
                    WfLog.TraceSource(string.Format("Unexpected root activity: Is Null: {0}, Type: {1}", canvas.RootActivity == null, canvas.RootActivity));
                }
            }
            catch (Exception ex)
            {
                result.Exceptions.Add(ex);
            }
        }


        /// <summary>
        /// Tries two ways and returns true when either yields a path that exists. First, a
        /// reflection-only load by display name takes the assembly's Location. Then, if still
        /// unresolved, ScriptReferenceMap.txt is searched in the process's current directory. error
        /// keeps the first attempt's exception unless the map lookup itself throws, and the caller
        /// reads it only when false is returned.
        /// </summary>
        private bool ResolveScriptReference(IScriptReference reference, out Exception error)
        {
            error = null;
            try
            {
                WfLog.Trace("Attempting to find script assembly: {0}", reference.FullName);
                // Parsing through AssemblyName normalizes the display name before loading.
                AssemblyName fileWithoutPath = new AssemblyName(reference.FullName);
                var assembly = Assembly.ReflectionOnlyLoad(fileWithoutPath.FullName);
                reference.Path = assembly.Location;
                reference.IsResolved = !string.IsNullOrEmpty(reference.Path) && File.Exists(reference.Path);
            }
            catch (Exception ex)
            {
                Obnevio.Workflow.WfLog.Trace(ex);
                string path = Path.GetDirectoryName(reference.Path);
                error = new Exception(string.Format(Obnevio.Workflow.Resources.AssemblyCouldNotBeResolved, reference.FullName, path), ex);
            }

            try
            {
                if (!reference.IsResolved)
                {
                    WfLog.Trace("Attempting to find script assembly: {0} in ScriptReferenceMap.txt", reference.FullName);
                    if (File.Exists("ScriptReferenceMap.txt"))
                    {
                        string[] allScripts = File.ReadAllLines("ScriptReferenceMap.txt");
                        foreach (string script in allScripts)
                        {
                            if (script != null)
                            {
                                // Each map line must have exactly two '|' parts, "name|path",
                                // where name matches the reference's FullName or Name; a line such
                                // as "a|b|c" is ignored.
                                string[] args = script.Split(new[] { '|' });
                                if (args.Length == 2 && (string.Equals(args[0], reference.FullName) || string.Equals(args[0], reference.Name)))
                                {
                                    reference.Path = args[1];
                                    reference.IsResolved = !string.IsNullOrEmpty(reference.Path) && File.Exists(reference.Path);
                                    // A matching line whose path does not exist does not end the
                                    // search, so a later line for the same name can still resolve
                                    // it.
                                    if (reference.IsResolved)
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        Obnevio.Workflow.WfLog.Trace("ScriptReferenceMap.txt does not exist.");
                    }
                }
            }
            catch (Exception ex)
            {
                Obnevio.Workflow.WfLog.Trace(ex);
                error = ex;
            }


            if (reference.IsResolved)
            {
                Obnevio.Workflow.WfLog.Trace("Script assembly {0} found at {1}.", reference.FullName, reference.Path);
                return true;
            }
            else
            {
                Obnevio.Workflow.WfLog.Trace("Script assembly {0} was not found.", reference.FullName);
            }

            return false;
        }

        /// <summary>
        /// Depth-first walk that adds a script folder for each enabled activity, with no disabled
        /// ancestor, whose script language matches the project. Children are visited even under an
        /// activity that does not match; their own IsAncestorDisabled check excludes those below a
        /// disabled parent.
        /// </summary>
        private bool AddActivityScripts(IActivityProxyEx activity, IScriptProject project)
        {
            bool anyScripts = false;
            if (activity.Enabled && !activity.IsAncestorDisabled && activity as IWFScriptActivity != null)
            {
                IWFScriptActivity scriptActivity = (IWFScriptActivity)activity;
                if (scriptActivity.Language == project.Language)
                {
                    anyScripts = true;
                    ScriptProjectBuilder.AddItem(project, scriptActivity.ScriptFolders[project.Language], -1);
                }
            }
            if (activity as ICompositeActivityProxyEx != null)
            {
                ICompositeActivityProxyEx compActivity = (ICompositeActivityProxyEx)activity;
                foreach (IActivityProxyEx childActivity in compActivity.Children)
                {
                    // The non-short-circuit |= visits every child even after one has already
                    // returned true.
                    anyScripts |= this.AddActivityScripts(childActivity, project);
                }
            }

            return anyScripts;
        }



        /// <summary>
        /// Compiles the workflow into a dll.
        /// </summary>
        /// <param name="result"></param>
        private void CompileWorkflow(CompileResult result)
        {
            string outputPath = Path.GetTempPath();

            // GetTempPath ends with a separator, so with id 42 this gives a path like
            // <temp>\Workflows\0000000042.tmp.
            string outputFile = string.Format(@"{0}Workflows\{1:D10}.tmp", outputPath, this.workflowId);

            // Create the Folder for the assembly if it does not exist.
            string outputDirectory = Path.GetDirectoryName(outputFile);
            if (!Directory.Exists(outputDirectory))
            {
                Directory.CreateDirectory(outputDirectory);
            }

            // Get the Workflow XML Source
            string workflowSource = result.SourceCode;

            Obnevio.Workflow.WfLog.TraceSource(workflowSource);

            WorkflowCompilerResults compilerResults = null;
            // GetTempFileName creates the empty file at once; the finally block deletes it whether
            // or not the compile succeeds.
            string tempFile = Path.GetTempFileName();

            // Need to know somewhat when we started this thing
            var beforeCompileUtc = DateTime.Now.ToUniversalTime();
            // Uses the same ten-digit number as outputFile, which matches the name of the debug
            // file left by the compile.
            string pdbFileName = string.Format("{0:D10}.pdb", this.workflowId);

            try
            {
                File.WriteAllText(tempFile, workflowSource);
                Obnevio.Workflow.WfLog.Trace("Trace");

                // Set up the Compiler and Paramters
                var compiler = new WorkflowCompiler();
                // Reading Assemblies here builds the reference list on first use from
                // loadedAssemblies.
                var compilerOptions = new WorkflowCompilerParameters(this.Assemblies, outputFile);

                // Actually Compile the Workflow
                compilerResults = compiler.Compile(compilerOptions, new string[] { tempFile });

                string errorText = string.Empty;
                string warningText = string.Empty;
                foreach (CompilerError error in compilerResults.Errors)
                {
                    if (error.IsWarning)
                    {
                        warningText += error.ToString() + Environment.NewLine;
                    }
                    else
                    {
                        errorText += error.ToString() + Environment.NewLine;
                    }
                }

                if (!string.IsNullOrEmpty(warningText))
                {
                    Exception warning = new InvalidOperationException(warningText);
                    warning.Data["WorkflowWarning"] = true;
                    result.Warnings.Add(warning);
                }

                // Check for errors, if there are any, we cannot load the workflow assembly.
                if (compilerResults.Errors.HasErrors)
                {
                    // Thrown after warnings are already stored, and OutputFile stays unset. The
                    // exception passes through the finally block and out of Compile.
                    throw new InvalidOperationException(errorText);
                }
                else
                {
                    result.OutputFile = outputFile;
                }
            }
            finally
            {
                // Runs on both success and failure, before the compiler's own temp files and the
                // source file are removed.
                AttemptToCleanupAfterMicrosoft(outputPath, beforeCompileUtc, pdbFileName);
                if (compilerResults != null)
                {
                    compilerResults.TempFiles.Delete();
                }

                //clean up the .tmp workflow source file that was generated.
                if (File.Exists(tempFile))
                {
                    File.Delete(tempFile);
                }
            }
        }

        /// <summary>
        /// Microsoft's compiler likes to leave behind this obnoxious trash that mucks up the system.
        /// Lets cleanup this crud while we are here.
        /// </summary>
        /// <param name="tempPath"></param>
        private void AttemptToCleanupAfterMicrosoft(string tempPath, DateTime timeOfCompileUtc, string pdbFileName)
        {
            // The empty catch swallows any failure, so cleanup never affects the compile result.
            try
            {
                // Search all subdirectories in the temp path for pdb files
                string[] files = Directory.GetFiles(tempPath, pdbFileName, SearchOption.AllDirectories);
                foreach (var file in files)
                {
                    // Make sure that the file is only a few seconds old
                    // Make sure the file is less than 30 seconds old
                    // Make sure the creation time isn't negative. This fails when timeofCompileUtc is past us
                    // Make sure its filename exactly matches pdbFileName. It has no wildcard - always 10 digits plus ".pdb" extension
                    FileInfo info = new FileInfo(file);
                    // For example, with a compile start of 12:00:00, a file created at 12:00:05
                    // gives 5 seconds and is deleted, while one created at 11:59:58 gives a
                    // negative span and is kept.
                    TimeSpan ts = info.CreationTimeUtc - timeOfCompileUtc;
                    if (ts < TimeSpan.FromSeconds(30) && ts > TimeSpan.Zero)
                    {
                        DirectoryInfo dir = info.Directory;
                        // The containing folder is removed right after the file. Deleting a folder
                        // that is not empty throws, and the empty catch then ends the loop,
                        // leaving any later matches in place.
                        info.Delete();
                        dir.Delete();
                    }
                    
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Ensures that the assemblies loaded for the workflow are currently loaded in the current domain.
        /// </summary>
        /// <param name="result"></param>
        private IEnumerable<string> EnsureAssembliesLoaded(CompileResult result)
        {
            // Returns the AssemblyList entries that are now in the AppDomain, as their raw
            // strings. Each expanded name is compared with loaded assemblies by FullName or file
            // Location. An entry that is not a file on disk is loaded by display name, and one
            // that is a file is loaded by path. A load failure becomes a warning, and the entry is
            // dropped from the returned set.
            HashSet<string> loaded = new HashSet<string>();
            if (assemblyList.Assemblies != null && assemblyList.Assemblies.Count > 0)
            {
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (string stubFile in assemblyList.Assemblies)
                {
                    string file = this.GetAssemblyName(stubFile);
                    loaded.Add(stubFile);
                    bool exists = false;
                    foreach (var assembly in assemblies)
                    {
                        // Dynamic assemblies are excluded from the Location test because their
                        // Location property throws.
                        if (assembly.FullName == file || (!assembly.IsDynamic && assembly.Location == file))
                        {
                            exists = true;
                            break;
                        }
                    }
                    if (!exists)
                    {
                        try
                        {
                            if (!File.Exists(file))
                            {
                                Assembly.Load(file);
                            }
                            else
                            {
                                Assembly.LoadFile(file);
                            }
                        }
                        catch (Exception ex)
                        {
                            loaded.Remove(stubFile);
                            result.Warnings.Add(ex);
                        }
                    }
                }
            }

            return loaded;
        }


        /// <summary>
        /// Holds only one flag so far, and InitializeActivity combines results from subtrees with
        /// bitwise OR.
        /// </summary>
        [Flags]
        enum InitializationFlags
        {
            None                        = 0,
            IncludeLegacyAssemblies     = 1 << 0,
        }

        /// <summary>
        /// Sets Parent on every descendant and reports whether any child is a legacy proxy. The
        /// root's own Parent is not touched. A stub child throws with its StubType, which stops the
        /// walk, and CompileDesignerSource records the exception. The legacy test runs before the
        /// stub test, and recursion enters only composite children.
        /// </summary>
        private InitializationFlags InitializeActivity(IActivityProxyEx proxy)
        {
            InitializationFlags ret = InitializationFlags.None;
            if (proxy is ICompositeActivityProxyEx)
            {
                foreach (IActivityProxyEx child in ((ICompositeActivityProxyEx)proxy).Children)
                {
                    if (child is ILegacyActivityProxy)
                    {
                        ret |= InitializationFlags.IncludeLegacyAssemblies;
                    }

                    child.Parent = (ICompositeActivityProxyEx)proxy;
                    if (child is ActivityProxyStub)
                    {
                        ActivityProxyStub stub = (ActivityProxyStub)child;
                        throw Obnevio.Workflow.WER.NewInvalidOperationException(WER.ObnevioWorkflowResStrings.ActivityIsMissing, stub.StubType);
                    }
                    else if (child is ICompositeActivityProxyEx)
                    {
                        ret |= InitializeActivity(child);
                    }

                }
            }

            return ret;
        }

        /// <summary>
        /// Checks the assembly name for the string that indicates the
        /// common program files folder.
        /// </summary>
        /// <param name="assembly"></param>
        /// <returns></returns>
        private string GetAssemblyName(string assembly)
        {
            // Only a string that starts with the placeholder is changed, and Replace then
            // substitutes every occurrence: "<COMMONFILES>\Lib\A.dll" becomes the common program
            // files folder followed by "\Lib\A.dll". Other names, such as display names, pass
            // through unchanged.
            if (assembly.StartsWith("<COMMONFILES>"))
            {
                return assembly.Replace("<COMMONFILES>",
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles));
            }
            return assembly;
        }
    }
}
