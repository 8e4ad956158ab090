using System;
using System.Text;

namespace Obnevio.Workflow.ComponentModel.Compiler
{
    /// <summary>
    /// Implements command line parsing for the xml workflow designer technical preview.
    /// </summary>
    public struct CompilerCommandLine
    {
        /// <summary>
        /// Flag for the wfx input file to the compiler.
        /// </summary>
        public const string WfxFlag = @"-w:";

        /// <summary>
        /// Flag for the dll output to the compiler.
        /// </summary>
        public const string OutputFlag = @"-o:";

        /// <summary>
        /// Flag for the (deprecated) reference assembly to the compiler.
        /// </summary>
        public const string ReferenceFileFlag = @"-a:";

        /// <summary>
        /// Flag for the version of the compiled workflow.
        /// </summary>
        public const string VersionFlag = @"-v:";

        /// <summary>
        /// Flag for the workflow id.
        /// </summary>
        public const string WorkflowIdFlag = @"-i:";

        /// <summary>
        /// Flag for the culture information (i.e. en-US)
        /// </summary>
        public const string CultureInfoFlag = @"-ci:";

        /// <summary>
        /// Flag for the script references (.wfsr) file.
        /// </summary>
        public const string ScriptReferencesFlag = @"-sr:";

        /// <summary>
        /// Flag for the server identifier.
        /// </summary>
        public const string ServerIdFlag = @"-si:";

        /// <summary>
        /// Flag for the server web services url.
        /// </summary>
        public const string ServerWebServicesFlag = @"-sws:";

        /// <summary>
        /// The culture the compiled workflow should observe.
        /// </summary>
        public string CultureInfo { get; set; }

        /// <summary>
        /// Path to an input .wfx file.
        /// </summary>
        public string WfxFile { get; set; }

        /// <summary>
        /// Path to an output .lfwf file.
        /// </summary>
        public string OutputFile { get; set; }

        /// <summary>
        /// Path to the (deprecated) reference assembly to use for the workflow.
        /// </summary>
        public string ReferenceFile { get; set; }

        /// <summary>
        /// Path to a .wfsr file.
        /// </summary>
        public string ScriptReferencesFile { get; set; }

        /// <summary>
        /// Desired workflow version.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Workflow id.
        /// </summary>
        public string WorkflowId { get; set; }

        /// <summary>
        /// The workflow web services url.
        /// </summary>
        public string WorkflowWebServicesUrl { get; set; }

        /// <summary>
        /// The server identifier.
        /// </summary>
        public string ServerId { get; set; }

        /// <summary>
        /// Create function.
        /// </summary>
        /// <param name="commandLineArgs">Command line args to use.</param>
        /// <returns>A CompilerCommandLine constructed based on the args.</returns>
        public static CompilerCommandLine Create(string[] commandLineArgs = null)
        {
            // With no arguments supplied, the process command line is used; its first element is
            // the executable path, which matches no flag.
            if (commandLineArgs == null)
            {
                commandLineArgs = Environment.GetCommandLineArgs();
            }

            var commandLine = new CompilerCommandLine();
            // Every flag is checked for every argument, so a later argument with the same flag
            // overwrites an earlier one, and arguments without a known flag are ignored.
            foreach (var arg in commandLineArgs)
            {
                // Flags match case-insensitively and only at the start of the argument, so
                // "-W:file" works but "/w:file" does not.
                if (arg.StartsWith(CompilerCommandLine.WfxFlag, StringComparison.OrdinalIgnoreCase))
                {
                    commandLine.WfxFile = arg.Substring(WfxFlag.Length).Trim();
                }

                if (arg.StartsWith(CompilerCommandLine.OutputFlag, StringComparison.OrdinalIgnoreCase))
                {
                    commandLine.OutputFile = arg.Substring(OutputFlag.Length).Trim();
                }

                if (arg.StartsWith(CompilerCommandLine.ReferenceFileFlag, StringComparison.OrdinalIgnoreCase))
                {
                    commandLine.ReferenceFile = arg.Substring(ReferenceFileFlag.Length).Trim();
                }

                if (arg.StartsWith(CompilerCommandLine.ScriptReferencesFlag, StringComparison.OrdinalIgnoreCase))
                {
                    commandLine.ScriptReferencesFile = arg.Substring(ScriptReferencesFlag.Length).Trim();
                }

                if (arg.StartsWith(CompilerCommandLine.VersionFlag, StringComparison.OrdinalIgnoreCase))
                {
                    commandLine.Version = arg.Substring(VersionFlag.Length).Trim();
                }

                if (arg.StartsWith(CompilerCommandLine.WorkflowIdFlag, StringComparison.OrdinalIgnoreCase))
                {
                    commandLine.WorkflowId = arg.Substring(CompilerCommandLine.WorkflowIdFlag.Length).Trim();
                }

                // "-ci:" cannot be confused with "-i:" because both are prefix tests on the whole
                // argument, and "-ci:..." does not start with "-i:".
                if (arg.StartsWith(CultureInfoFlag, StringComparison.OrdinalIgnoreCase))
                {
                    commandLine.CultureInfo = arg.Substring(CultureInfoFlag.Length).Trim();
                }

                // "-sws:" and "-si:" are distinct prefixes, so neither matches the other's
                // arguments.
                if (arg.StartsWith(ServerWebServicesFlag, StringComparison.OrdinalIgnoreCase))
                {
                    commandLine.WorkflowWebServicesUrl = arg.Substring(ServerWebServicesFlag.Length).Trim();
                }

                if (arg.StartsWith(ServerIdFlag, StringComparison.OrdinalIgnoreCase))
                {
                    commandLine.ServerId = arg.Substring(ServerIdFlag.Length).Trim();
                }
            }

            return commandLine;
        }

        /// <summary>
        /// Convert args to a string.
        /// </summary>
        /// <returns>A joined command line args.</returns>
        public override string ToString()
        {
            // Each option is written as "flag+value" in one pair of quotes, e.g. WfxFile "a b.wfx"
            // gives "-w:a b.wfx", so values containing spaces survive the round trip through
            // Create.
            var argBuilder = new StringBuilder();

            if (!string.IsNullOrEmpty(WfxFile))
            {
                argBuilder.AppendFormat(@"""{0}{1}"" ", WfxFlag, WfxFile);
            }

            if (!string.IsNullOrEmpty(OutputFile))
            {
                argBuilder.AppendFormat(@"""{0}{1}"" ", OutputFlag, OutputFile);
            }

            if (!string.IsNullOrEmpty(ReferenceFile))
            {
                argBuilder.AppendFormat(@"""{0}{1}"" ", ReferenceFileFlag, ReferenceFile);
            }

            if (!string.IsNullOrEmpty(ScriptReferencesFile))
            {
                argBuilder.AppendFormat(@"""{0}{1}"" ", ScriptReferencesFlag, ScriptReferencesFile);
            }

            if (!string.IsNullOrEmpty(Version))
            {
                argBuilder.AppendFormat(@"""{0}{1}"" ", VersionFlag, Version);
            }

            if (!string.IsNullOrEmpty(WorkflowId))
            {
                argBuilder.AppendFormat(@"""{0}{1}"" ", WorkflowIdFlag, WorkflowId);
            }

            // Only the options up to culture are written; ServerId and WorkflowWebServicesUrl are
            // not included in the string.
            if (!string.IsNullOrEmpty(CultureInfo))
            {
                argBuilder.AppendFormat(@"""{0}{1}"" ", CultureInfoFlag, CultureInfo);
            }

            // Every option ends with a space, so only the trailing one is removed.
            return argBuilder.ToString().TrimEnd();
        }
    }
}
