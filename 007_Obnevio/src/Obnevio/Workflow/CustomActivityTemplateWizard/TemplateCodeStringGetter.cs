using System;

namespace Obnevio.Workflow.CustomActivityTemplateWizard
{
    /// <summary>
    /// Builds the code the template's placeholders take from the fragments of one language.
    /// </summary>
    public abstract class TemplateCodeStringGetter
    {
        protected abstract string TodoString { get; }
        protected abstract string SelfReference { get; }
        protected abstract string WrapperCodeFormat { get; }
        protected abstract string NonLegacyConnectionExecContents { get; }
        protected abstract string NonLegacyConnectionExecContentsRA { get; }
        protected abstract string LegacyConnectionExecContents { get; }
        protected abstract string ModuleClassDeclaration(string className);
        protected abstract string OnExecuteTaskCodeFormat { get; }
        protected abstract string ReturnBaseExecuteCode { get; }
        protected abstract string ReturnBaseLegacyExecuteCode { get; }
        protected abstract string OnExecuteCodeLegacyFormat { get; }
        protected abstract string OnExecuteCodeFormat { get; }
        protected abstract string EntireOnExecuteCodeBlockFormat { get; }
        protected abstract string ModuleComment { get; }
        protected abstract string ExecComment { get; }

        public abstract string GetLFSOUsingByLFSOType(string type);
        public abstract string GetTaskOverrideCode(string className);

        /// <summary>
        /// "90" for "LFSO90"; a Repository Access choice gives its LFSO library version, or with
        /// connection set the suffix of its OpenConnection method ("RA", "RA91"); "None" gives "".
        /// </summary>
        public static string GetLFSOTypeSuffix(string type, bool connection)
        {
            switch (type)
            {
                case "Repository Access 8.2": return connection ? "RA" : "82";
                case "Repository Access 9.1": return connection ? "RA91" : "91";
            }
            return type != null && type.StartsWith("LFSO") ? type.Substring(4) : string.Empty;
        }

        /// <summary>
        /// The members the activity class overrides: the task settings of a task activity, else its
        /// execute method.
        /// </summary>
        public string GetActivityCode(string className, string lfsoType, bool legacyStyle, bool isTask)
        {
            if (isTask)
            {
                return GetTaskOverrideCode(className);
            }
            if (legacyStyle)
            {
                return ExecComment + "\n" + string.Format(OnExecuteCodeLegacyFormat, GetLFSOTypeSuffix(lfsoType, true), LegacyConnectionExecContents + "\n" + TodoString, ReturnBaseLegacyExecuteCode);
            }
            return ExecComment + "\n" + string.Format(OnExecuteCodeFormat, GetConnectionCode("executionContext", lfsoType, string.Empty), ReturnBaseExecuteCode);
        }

        /// <summary>
        /// The task module class a task activity runs; empty for other activities.
        /// </summary>
        public string GetModuleCode(string className, string lfsoType, bool isTask)
        {
            if (!isTask)
            {
                return string.Empty;
            }
            string onExecute = string.Format(OnExecuteTaskCodeFormat, GetConnectionCode(SelfReference, lfsoType, "options.AuthenticationInformation"));
            return string.Format(EntireOnExecuteCodeBlockFormat, ModuleClassDeclaration(className), ModuleComment, ExecComment, onExecute);
        }

        /// <summary>
        /// The body that opens a connection of the chosen kind around the user's code; just the
        /// user's code when there is no connection.
        /// </summary>
        private string GetConnectionCode(string connectionOwner, string lfsoType, string arguments)
        {
            string suffix = GetLFSOTypeSuffix(lfsoType, true);
            if (string.IsNullOrEmpty(suffix))
            {
                return TodoString;
            }
            string contents = suffix.StartsWith("RA") ? NonLegacyConnectionExecContentsRA : NonLegacyConnectionExecContents;
            return string.Format(WrapperCodeFormat, connectionOwner, suffix, arguments, contents + "\n" + TodoString);
        }
    }
}
