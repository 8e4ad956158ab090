/*
 * Supplies Visual Basic source fragments and composite format strings for generating a custom
 * workflow activity and its task module class. Each override returns either a fixed snippet or a
 * format string with numbered placeholders, so whoever formats them must pass arguments in the
 * order and number the placeholders expect. GetLFSOUsingByLFSOType builds Imports lines from a
 * type description. GetTaskOverrideCode emits the activity-side overrides that point the activity
 * at the module class named by ModuleClassDeclaration.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.Workflow.CustomActivityTemplateWizard
{
    /// <summary>
    /// All snippets use Visual Basic syntax: apostrophe comments, Me, CType, Using/End Using blocks
    /// and Inherits.
    /// </summary>
    public class CodeStringsVB : TemplateCodeStringGetter
    {
        protected override string TodoString
        {
            get { return "' TODO: Your code here"; }
        }

        protected override string SelfReference
        {
            // Visual Basic's Me plays the role of C#'s this.
            get { return "Me"; }
        }

        protected override string WrapperCodeFormat
        {
            // Placeholders: {0} is the object OpenConnection is called on, {1} is appended
            // directly to the method name, {2} is the argument list, and {3} is the body. End
            // Using disposes the wrapper when the body finishes.
            get { return "Using wrapper As ConnectionWrapper = {0}.OpenConnection{1}({2})\n{3}\nEnd Using"; }
        }

        protected override string NonLegacyConnectionExecContents
        {
            get { return "Dim database As ILFDatabase = CType(wrapper.Database, ILFDatabase)"; }
        }

        protected override string NonLegacyConnectionExecContentsRA
        {
            get
            {
                // The second line starts with spaces so the note lines up under the declaration in
                // the generated file.
                return "Dim session As Session = CTYpe(wrapper.Connection, Session)\r\n" +
                       "                        ' Note: You must add the Obnevio.RepositoryAccess reference to this project for this to work.";
            }
        }

        protected override string LegacyConnectionExecContents
        {
            // The legacy form reads the repository straight from the context's connection, so it
            // needs no Using wrapper.
            get { return "Dim database As ILFDatabase = context.Connection.Repository"; }
        }

        protected override string ModuleClassDeclaration(string className)
        {
            // Inherits must be on its own line in Visual Basic, which is why a newline separates
            // it from the Class line. The Module suffix must match the GetType({0}Module) that
            // GetTaskOverrideCode emits. For example, "Foo" gives "Public Class FooModule" and
            // then "Inherits CustomTaskModuleBase".
            return string.Format("Public Class {0}Module \nInherits CustomTaskModuleBase", className);
        }

        protected override string OnExecuteTaskCodeFormat
        {
            get { return "Protected Overrides Sub OnExecute(ByVal options As Obnevio.Custom.Activities.CustomTaskOptions, ByVal results As System.Collections.Generic.List(Of Object))\n{0}\nEnd Sub"; }
        }

        protected override string ReturnBaseExecuteCode
        {
            // Refers to executionContext, the parameter name declared in OnExecuteCodeFormat, so
            // the two strings go together.
            get { return "Return MyBase.Execute(executionContext)"; }
        }

        protected override string ReturnBaseLegacyExecuteCode
        {
            // Refers to context, the parameter name declared in OnExecuteCodeLegacyFormat, so the
            // two strings go together.
            get { return "Return MyBase.OnExecuteCode(context)"; }
        }

        protected override string OnExecuteCodeLegacyFormat
        {
            // {0} is appended directly after the ObnevioExecutionContext type name, so it must be
            // empty or must continue that type text validly. {1} and {2} are separated by a blank
            // line before End Function.
            get { return "Protected Overrides Function OnExecuteCode(ByVal context As Obnevio.Workflow.ComponentModel.ObnevioExecutionContext{0}) As System.Workflow.ComponentModel.ActivityExecutionStatus\n{1}\n\n{2}\nEnd Function"; }
        }

        protected override string OnExecuteCodeFormat
        {
            // {0} and {1} are separated by a blank line. This non-legacy form takes no type-name
            // placeholder.
            get { return "Protected Overrides Function Execute(ByVal executionContext As System.Workflow.ComponentModel.ActivityExecutionContext) As System.Workflow.ComponentModel.ActivityExecutionStatus\n{0}\n\n{1}\nEnd Function"; }
        }

        protected override string EntireOnExecuteCodeBlockFormat
        {
            // {0} class declaration, {1} module comment, {2} OnExecute comment, {3} OnExecute block; End
            // Class closes the declaration from {0}.
            get { return "{0}\n{1}\n\n{2}\n{3}\nEnd Class"; }
        }

        protected override string ModuleComment
        {
            // Triple-apostrophe lines form a Visual Basic XML doc comment. The continuation lines
            // carry leading spaces to indent them in the output.
            get { return "''' <summary>\r\n" +
                         "                         ''' The task module class contains the logic that does 'the work' of the activity. Implement the 'OnExecute' method.\r\n" +
                         "                         ''' </summary>"; }
        }

        protected override string ExecComment
        {
            get { return "''' <summary>\r\n" +
                         "                         ''' Called when the activity is run by the workflow server. Implement the logic of your activity in this method. \r\n" +
                         "                         ''' Access methods for setting tokens, getting token values, and other functions from the base class or the execution \r\n" +
                         "                         ''' context parameter. \r\n" +
                         "                         ''' </summary>"; }
        }

        public override string GetLFSOUsingByLFSOType(string type)
        {
            // Returns an empty string, with no Imports at all, whenever the base class yields a
            // null or empty suffix for this type.
            string suffix = GetLFSOTypeSuffix(type, false);
            if (string.IsNullOrEmpty(suffix))
            {
                return string.Empty;
            }

            string output = string.Empty;

            // The null check guards StartsWith. When the type starts with "Repository Access", the
            // extra namespace import comes first, ending in a newline.
            if (type != null && type.StartsWith("Repository Access"))
            {
                output += "Imports Obnevio.RepositoryAccess\n";
            }

            // add preferred dll
            output += string.Format("Imports LFSO{0}Lib", suffix);

            // For a suffix S and a Repository Access type, the result is "Imports
            // Obnevio.RepositoryAccess\nImports LFSOSLib". It has no trailing newline, so the
            // caller must separate it from the lines that follow.
            return output;
        }

        public override string GetTaskOverrideCode(string className)
        {
            // The className argument fills {0} in four places: the GetType call and three comments
            // naming the module class. Each must agree with the class that ModuleClassDeclaration
            // generates. The template contains no literal braces. Any added brace would have to be
            // doubled, or string.Format throws a FormatException. The generated overrides are
            // TaskModuleType, IsLongRunning, SetTaskOptions and ProcessResults.
            return string.Format("' Gets the type of the task module. The task module must be non-abstract and derive from CustomTaskModuleBase.\r\n" +
                                 "                                    'It can be implemented as a seperate class or as a subclass of the activity.\r\n" +
                                 "                                    Public Overrides ReadOnly Property TaskModuleType As Type\r\n" +
                                 "                                        Get\r\n" +
                                 "                                            Return GetType({0}Module) \r\n" +
                                 "                                        End Get\r\n" +
                                 "                                    End Property\r\n\r\n" +
                                 "                                    ' Gets a value indicating whether this instance is a long running task.\r\n" +
                                 "                                    ' Currently all tasks are 'long running' so only override it with care.    \r\n" +
                                 "                                    Protected Overrides ReadOnly Property IsLongRunning As Boolean\r\n" +
                                 "                                        Get\r\n" +
                                 "                                            Return MyBase.IsLongRunning            \r\n" +
                                 "                                        End Get\r\n" +
                                 "                                    End Property\r\n\r\n" +
                                 "                                    ' Sets the task options. Use the 'SetProperty' method to configure the properties your task module\r\n" +
                                 "                                    ' needs to run. The AuthenticationInformation and EntryInformation should already be configured.\r\n" +
                                 "                                    Protected Overrides Sub SetTaskOptions(ByVal executionContext As ActivityExecutionContext, ByVal options As CustomTaskOptions)\r\n" +
                                 "                                        ' TODO: Use the options.SetProperty(<propertyName>,<property>) method here to pass the property, <property>, of name <propertyName>, to \r\n" +
                                 "                                        '    the Module class. This property can then be returned by calling options.GetProperty(Of <propertyType>)(<propertyName>) in {0}Module class' OnExecute method.\r\n" +
                                 "                                        '    Use this to read property values during runtime for Task Activities.\r\n" +
                                 "                                        ' TODO: You can resolve token values here by using the this.ResolveTokensInText method.       \r\n" +
                                 "                                    End Sub\r\n\r\n\r\n\r\n" +
                                 "                                    ' Processes the result of a task.\r\n" +
                                 "                                    ' Typically, an activity will check the 'SuccessWithResults' flag and use the GetFirstResult method.\r\n" +
                                 "                                    ' All errors, warnings, and messages have already been handled.\r\n" +
                                 "                                    ' If the CriticalError property is still set, the task will terminate after this method.\r\n" +
                                 "                                    Protected Overrides Sub ProcessResults(ByVal executionContext As ActivityExecutionContext, ByVal results As CustomTaskResults)\r\n" +
                                 "                                        ' TODO: You can retrieve results from {0}Module's OnExecute method by using the results.ResultObject list provided here. \r\n" +
                                 "                                        '  You must set these results in {0}Module's OnExecute method by using results.Add(<result object>), where <result object> is a value that\r\n" +
                                 "                                        '  you would like to read from this method. Note that this is necessary if you want to use the executionContext for tasks like setting token values.   \r\n" +
                                 "                                    End Sub", className);
        }
    }
}
