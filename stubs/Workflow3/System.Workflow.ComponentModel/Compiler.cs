// Stands in for WF3's System.Workflow.ComponentModel.Compiler types (System.Workflow.ComponentModel.dll,
// empty on Mono): validation errors and options, and a WorkflowCompiler that compiles C# workflow
// sources with the C# code provider (without WF3's activity validation).
using System;
using System.CodeDom.Compiler;
using Microsoft.CSharp;

namespace System.Workflow.ComponentModel.Compiler
{
    public enum ValidationOption
    {
        None,
        Optional,
        Required
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Event, AllowMultiple = false)]
    public sealed class ValidationOptionAttribute : Attribute
    {
        public ValidationOptionAttribute(ValidationOption validationOption)
        {
            ValidationOption = validationOption;
        }

        public ValidationOption ValidationOption { get; private set; }
    }

    [Serializable]
    public sealed class ValidationError
    {
        public ValidationError(string errorText, int errorNumber, bool isWarning, string propertyName)
        {
            ErrorText = errorText;
            ErrorNumber = errorNumber;
            IsWarning = isWarning;
            PropertyName = propertyName;
        }

        public string ErrorText { get; private set; }

        public int ErrorNumber { get; private set; }

        public bool IsWarning { get; private set; }

        public string PropertyName { get; set; }
    }

    [Serializable]
    public sealed class WorkflowCompilerParameters : CompilerParameters
    {
        public WorkflowCompilerParameters(string[] assemblyNames, string outputName) : base(assemblyNames, outputName) { }
    }

    [Serializable]
    public sealed class WorkflowCompilerResults : CompilerResults
    {
        internal WorkflowCompilerResults(CompilerResults results) : base(results.TempFiles)
        {
            Errors.AddRange(results.Errors);
            foreach (string line in results.Output) Output.Add(line);
            NativeCompilerReturnValue = results.NativeCompilerReturnValue;
            PathToAssembly = results.PathToAssembly;
        }
    }

    public sealed class WorkflowCompiler
    {
        /// <summary>
        /// Compiles the C# source files into the parameters' output assembly.
        /// </summary>
        public WorkflowCompilerResults Compile(WorkflowCompilerParameters parameters, params string[] files)
        {
            if (parameters == null) throw new ArgumentNullException("parameters");
            if (files == null) throw new ArgumentNullException("files");
            using (var provider = new CSharpCodeProvider())
            {
                // Every file goes to the C# provider, so workflow markup files fail here. WF3's
                // compiler compiles markup files together with code files.
                return new WorkflowCompilerResults(provider.CompileAssemblyFromFile(parameters, files));
            }
        }
    }
}
