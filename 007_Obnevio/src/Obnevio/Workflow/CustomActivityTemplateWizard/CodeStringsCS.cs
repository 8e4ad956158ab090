/*
 * Supplies the C# text that TemplateCodeStringGetter combines into the activity and task-module
 * code the wizard puts into the template; the wizard uses it whenever $language$ is not
 * "VisualBasic". Most properties are string.Format patterns whose doubled braces become literal
 * braces, and the base class fills their numbered slots with other fragments from here.
 * GetLFSOUsingByLFSOType and GetTaskOverrideCode are called directly, and the wizard formats the
 * generated documents afterwards, so the indentation inside these strings does not need to match.
 */
using System;

namespace Obnevio.Workflow.CustomActivityTemplateWizard
{
    /// <summary>
    /// C# variant of the template fragments, mirroring CodeStringsVB.
    /// </summary>
    public class CodeStringsCS : TemplateCodeStringGetter
    {
        protected override string TodoString
        {
            // The base class puts this after the connection line, or uses it as the whole body
            // when the chosen type gives no connection suffix.
            get { return "// TODO: Your code here"; }
        }

        protected override string SelfReference
        {
            // GetModuleCode passes this as the connection owner, so the task module opens its
            // connection from itself rather than from an execution context.
            get { return "this"; }
        }

        protected override string WrapperCodeFormat
        {
            // {0} is the owner, {1} the connection suffix, {2} the arguments and {3} the body. For
            // example, owner "executionContext" with "Repository Access 9.1" and no arguments
            // gives "using (ConnectionWrapper wrapper = executionContext.OpenConnectionRA91())"
            // followed by the braced body.
            get { return "using (ConnectionWrapper wrapper = {0}.OpenConnection{1}({2}))\n{{\n{3}\n}}"; }
        }

        protected override string NonLegacyConnectionExecContents
        {
            // This is chosen when the connection suffix does not start with "RA", as with
            // "LFSO90", which gives "90".
            get { return "ILFDatabase database = (ILFDatabase)wrapper.Database;"; }
        }

        protected override string NonLegacyConnectionExecContentsRA
        {
            get
            {
                // This is chosen for Repository Access suffixes ("RA", "RA91"). The spaces in
                // front of the note are literal, and document formatting straightens them later.
                return "Session session = (Session)wrapper.Connection;\r\n" +
                       "                        // Note: You must add the Obnevio.RepositoryAccess reference to this project for this to work.";
            }
        }

        protected override string LegacyConnectionExecContents
        {
            // In the legacy style this line is always placed in the body, whatever LFSO type was
            // chosen, because the legacy branch does not check the suffix.
            get { return "ILFDatabase database = context.Connection.Repository;"; }
        }

        protected override string ModuleClassDeclaration(string className)
        {
            // The class is left open; EntireOnExecuteCodeBlockFormat supplies the closing brace.
            // For className "Foo" this gives "public class FooModule : CustomTaskModuleBase" and
            // "{".
            return string.Format("public class {0}Module : CustomTaskModuleBase\n{{", className);
        }

        protected override string OnExecuteTaskCodeFormat
        {
            get { return "protected override void OnExecute(Obnevio.Custom.Activities.CustomTaskOptions options, System.Collections.Generic.List<object> results)\n{{\n{0}\n}}"; }
        }

        protected override string ReturnBaseExecuteCode
        {
            // This is placed as the last statement of the non-legacy Execute body, after a blank
            // line.
            get { return "return base.Execute(executionContext);"; }
        }

        protected override string ReturnBaseLegacyExecuteCode
        {
            get { return "return base.OnExecuteCode(context);"; }
        }

        protected override string OnExecuteCodeLegacyFormat
        {
            get { return "protected override System.Workflow.ComponentModel.ActivityExecutionStatus OnExecuteCode(Obnevio.Workflow.ComponentModel.ObnevioExecutionContext{0} context)\n{{\n{1}\n\n{2}\n}}"; }
        }

        protected override string OnExecuteCodeFormat
        {
            // {0} is the connection code with owner "executionContext" and no arguments, and {1}
            // is ReturnBaseExecuteCode.
            get { return "protected override System.Workflow.ComponentModel.ActivityExecutionStatus Execute(System.Workflow.ComponentModel.ActivityExecutionContext executionContext)\n{{\n{0}\n\n{1}\n}}"; }
        }

        /// <summary>
        /// The slots are filled in order with the class declaration, ModuleComment, ExecComment and
        /// the formatted OnExecute method; the final "}}" closes the class.
        /// </summary>
        protected override string EntireOnExecuteCodeBlockFormat
        {
            // The opening brace comes with the class declaration in {0}.
            get { return "{0}\n{1}\n\n{2}\n{3}\n}}"; }
        }

        protected override string ModuleComment
        {
            // Lines inside this comment are joined with \r\n, while the format patterns use \n;
            // both end up in the generated file.
            get { return "/// <summary>\r\n" +
                         "                         /// The task module class contains the logic that does 'the work' of the activity. Implement the 'OnExecute' method.\r\n" +
                         "                         /// </summary>"; }
        }

        protected override string ExecComment
        {
            get { return "/// <summary>\r\n" +
                         "                         /// Called when the activity is run by the workflow server. Implement the logic of your activity in this method. \r\n" +
                         "                         /// Access methods for setting tokens, getting token values, and other functions from the base class or the execution \r\n" +
                         "                         /// context parameter. \r\n" +
                         "                         /// </summary>"; }
        }

        /// <summary>
        /// Returns using lines for the chosen LFSO type, or an empty string when the type has no
        /// suffix.
        /// </summary>
        public override string GetLFSOUsingByLFSOType(string type)
        {
            // With connection false, "Repository Access 8.2" gives "82", "LFSO90" gives "90", and
            // "None" or null gives "", in which case no using lines are produced.
            string suffix = GetLFSOTypeSuffix(type, false);
            if (string.IsNullOrEmpty(suffix))
            {
                return string.Empty;
            }

            string output = string.Empty;

            // Repository Access choices also need the RepositoryAccess namespace in front of the
            // LFSO library.
            if (type != null && type.StartsWith("Repository Access"))
            {
                output += "using Obnevio.RepositoryAccess;\n";
            }

            // add preferred dll
            output += string.Format("using LFSO{0}Lib;", suffix);

            // For example, "Repository Access 9.1" gives "using Obnevio.RepositoryAccess;\nusing
            // LFSO91Lib;", while "LFSO90" gives only "using LFSO90Lib;".
            return output;
        }

        public override string GetTaskOverrideCode(string className)
        {
            // GetActivityCode returns this for task activities. The typeof({0}Module) reference
            // matches the name built by ModuleClassDeclaration, so the activity and its module
            // agree on the class name. Each {0} becomes the class name, and doubled braces become
            // literal braces.
            return string.Format("// Gets the type of the task module. The task module must be non-abstract and derive from CustomTaskModuleBase.\r\n" +
                                 "                                    // It can be implemented as a seperate class or as a subclass of the activity.\r\n" +
                                 "                                    public override Type TaskModuleType\r\n" +
                                 "                                    {{\r\n" +
                                 "                                        get {{ return typeof({0}Module); }}\r\n" +
                                 "                                    }}\r\n\r\n" +
                                 "                                    // Gets a value indicating whether this instance is a long running task.\r\n" +
                                 "                                    // Currently all tasks are 'long running' so only override it with care.    \r\n" +
                                 "                                    protected override bool IsLongRunning\r\n" +
                                 "                                    {{\r\n" +
                                 "                                        get {{ return base.IsLongRunning; }}\r\n" +
                                 "                                    }}\r\n\r\n" +
                                 "                                    // Sets the task options. Use the 'SetProperty' method to configure the properties your task module\r\n" +
                                 "                                    // needs to run. The AuthenticationInformation and EntryInformation should already be configured.\r\n" +
                                 "                                    protected override void SetTaskOptions(ActivityExecutionContext executionContext, CustomTaskOptions options)\r\n" +
                                 "                                    {{\r\n" +
                                 "                                        // TODO: Use the options.SetProperty(<propertyName>,<property>) method here to pass the property, <property>, of name <propertyName>, to \r\n" +
                                 "                                        //    the Module class. This property can then be returned by calling options.GetProperty<<propertyType>>(<propertyName>) in {0}Module class' OnExecute method.\r\n" +
                                 "                                        //    Use this to read property values during runtime for Task Activities.\r\n" +
                                 "                                        // TODO: You can resolve token values here by using the this.ResolveTokensInText method.       \r\n" +
                                 "                                    }}\r\n\r\n\r\n\r\n" +
                                 "                                    // Processes the result of a task.\r\n" +
                                 "                                    // Typically, an activity will check the 'SuccessWithResults' flag and use the GetFirstResult method.\r\n" +
                                 "                                    // All errors, warnings, and messages have already been handled.\r\n" +
                                 "                                    // If the CriticalError property is still set, the task will terminate after this method.\r\n" +
                                 "                                    protected override void ProcessResults(ActivityExecutionContext executionContext, CustomTaskResults results)\r\n" +
                                 "                                    {{\r\n" +
                                 "                                        // TODO: You can retrieve results from {0}Module's OnExecute method by using the results.ResultObject list provided here. \r\n" +
                                 "                                        //  You must set these results in {0}Module's OnExecute method by using results.Add(<result object>), where <result object> is a value that\r\n" +
                                 "                                        //  you would like to read from this method. Note that this is necessary if you want to use the executionContext for tasks like setting token values.   \r\n" +
                                 "                                    }}", className);
        }
    }
}
