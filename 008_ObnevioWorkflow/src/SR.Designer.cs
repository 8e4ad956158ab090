#pragma warning disable 1591

namespace Obnevio.Workflow {
    using System;
    
    
    /// <summary>
    ///   Provides access to localized resources and shared constant strings.
    /// </summary>
    internal sealed class SR {
        public const string ApplicationName = "Obnevio Workflow Designer";

        public const string TokenConditionFormat = "{0}_{1}";

        //Shared resources
        internal const string Property = "Property";

        #region Serializer Tags

        //Activity Serializer

        internal const string Binding = "Binding";
        internal const string UseBinding = "UseBinding";
        internal const string BindingPath = "BindingPath";
        internal const string Rank = "Rank";
        internal const string Type = "Type";
        internal const string Key = "Key";
        internal const string Activities = "Activities";

        //Business Serializer

        internal const string WorkflowParameters = "WorkflowParameters";
        internal const string InputParameters = "InputParameters";
        internal const string OutputParameters = "OutputParameters";
        internal const string Parameter = "Parameter";
        internal const string Activity = "Activity";
        internal const string FaultHandlers = "FaultHandlers";

        //Workflow Serializer

        internal const string ActivityCountHint = "ActivityCountHint";
        internal const string Name = "Name";
        internal const string Description = "Description";
        internal const string Enabled = "Enabled";

        // Constraint Serializer

        internal const string ParameterConstraints = "ParameterConstraints";
        internal const string Constraint = "Constraint";
        internal const string Variable = "Variable";
        internal const string Mode = "Mode";
        internal const string DataType = "DataType";
        internal const string Optional = "Optional";

        // Condition Serializer

        internal const string Condition = "Condition";
        internal const string IsConjunction = "IsConjunction";
        internal const string Code = "Code";
        internal const string Language = "Language";
        internal const string Operation = "Operation";
        internal const string Template = "Template";
        internal const string Field = "Field";
        internal const string Token = "Token";
        internal const string Relationship = "Relationship";
        internal const string Value = "Value";
        internal const string Negated = "Negated";
        internal const string Links = "Links";

        // ConditionalActivityGroup Serializer

        internal const string StartIndex = "StartIndex";
        internal const string Length = "Length";

        #endregion

        #region Sharable Tags

        //used in variety of serializers, ui settings, etc.
        internal const string SelectedObjectType = "SelectedObjectType";

        //used in ActivityProxyEx, ActivityUIState
        internal const string Visible = "Visible";

        //used in ActivityProxyEx, DisplayManager.CanvasUIState, DisplayManager.ActivityUIState
        internal const string Collapsed = "Collapsed";

        internal const string Focused = "Focused";

        //used in ActivityProxyEx, Serializers...
        internal const string IsSchedulable = "IsSchedulable";

        //used in SequentialWorkflowActivityProxyEx, CanvasUI, CompositeActivityUIState
        internal const string HasStartingEntry = "HasStartingEntry";

        //used in workflow.xml, DelayActivity
        internal const string Script = "Script";
        internal const string ScriptId = "ScriptId";

        internal const string SR_DefaultCodeDomSerializer_List_AddMethod = "Add";
        internal const string SR_DefaultCodeDomSerializer_Dictionary_AddMethod = "Add";

        // Generic
        internal const string BusinessFile = "business.xml";

        // Settings
        internal const string ConditionEditorSize = "ConditionEditorSize";
        internal const string Height = "Height";
        internal const string Width = "Width";

        internal const string Modified = "Modified";
        internal const string FilePath = "FilePath";
        internal const string Recovered = "Recovered";
        internal const string AutoSaveFileName = "AutoSaveFileName";
        internal const string ModifiedIndicator = "*";

        // Workflow File Service
        internal const string SequentialWorkflowFileExtension = ".wfx";
        internal const string AutoSaveFileNameFormat = "~${0}";
        internal const string AutosavePath = @"Obnevio\WF\Autosave\";
        internal const string SaveFileDialogFilterFormat = "{0} (*{1})|*{1}";

        // Activity Settings
        internal const string NoPropertySpecified = "NoPropertySpecified";
        internal const string MinimapKey = "Minimap";
        internal const string RuleManagerKey = "Rule Manager";
        internal const string FieldTokenMenuItem = "Field"; //Table Activity

        internal const string PublishingWizard = "PublishingWizard";
        internal const string ShowWizardOnSave = "ShowWizardOnSave";
        internal const string ShowRuleManager = "ShowRuleManager";

        internal const string DisabledPrefix = "[Disabled] ";

        /// <summary>"Default"</summary>
        internal const string Default = "Default";

        /// <summary>"Activity"</summary>
        internal const string Activity_TypeReplace = "Activity";

        /// <summary>" "</summary>
        internal const string Activity_NameFormatBlank = " ";

        #endregion

        /// <summary>"{0}, {1}, Key: {2}, Rank: {3}"</summary>
        internal const string ActivityProxy_ToString = "{0}, {1}, Key: {2}, Rank: {3}";

        #region ActivityDockAttribute
        internal const string Orientation = "Orientation";
        internal const string Horizontal = "Horizontal";
        internal const string Vertical = "Vertical";
        #endregion

        // CanvasUI Events
        internal const string DisplayName = "DisplayName";
        internal const string SafeName = "SafeName";
        internal const string IsValid = "IsValid";
        internal const string ValidationErrorAdded = "ValidationErrorAdded";
        internal const string ValidationErrorsAdded = "ValidationErrorsAdded";
        internal const string ValidationErrorRemoved = "ValidationErrorRemoved";

        #region DisplayManager

        internal const string Canvas = "Canvas";

        internal const string SequentialWorkflowActivityProxy = "SequentialWorkflowActivityProxy";
        internal const string FlowchartWorkflowActivityProxy = "FlowchartWorkflowActivityProxy";
        internal const string CanvasUI = "CanvasUI";
        internal const string RootActivity = "RootActivity";

        internal const string AncestorEnabledChanged = "AncestorEnabledChanged";
        internal const string ExpandedChanged = "ExpandedChanged";

        internal const string ForceActivityToUpdateLayout = "ForceActivityToUpdateLayout";

        internal const string CanvasUIReadOnlyChanged = "CanvasUIReadOnlyChanged";

        internal const string BindingChanged = "BindingChanged:";
        internal const string BindingChangedFormat = "BindingChanged: {0}";

        // HorizontalSequenceDisplayManager Events/Paramters
        internal const string ShowExpandCollapseAdornmentChanged = "ShowExpandCollapseAdornmentChanged";

        internal const string ActivityAdded = "ActivityAdded";
        internal const string ActivityRemoved = "ActivityRemoved";
        internal const string ActivityMoved = "ActivityMoved";

        internal const string ActivityIsValidChanged = "ActivityIsValidChanged";
        internal const string ActivityExpandedChanged = "ActivityExpandedChanged";
        internal const string ActivityEnabledChanged = "ActivityEnabledChanged";
        internal const string ActivityDisplayNameChanged = "ActivityDisplayNameChanged";
        internal const string ActivityDescriptionOrSummaryHasChanged = "ActivityDescriptionChanged";
        internal const string ActivityZoomChanged = "ActivityZoomChanged";

        internal const string DescriptionStyle = "DescriptionStyle";

        internal const string ShowDescription = "ShowDescription";
        internal const string ShowSummary = "ShowSummary";

        internal const string SummaryRefreshed = "SummaryRefreshed";

        internal const string ExecutionStyle = "ExecutionStyle";
        #endregion

        #region CanvasUI

        public const string ReadOnlyProperty = "ReadOnly";
        internal const string ShowDescriptionsByDefaultChanged = "ShowDescriptionsByDefaultChanged";
        internal const string ShowSummariesByDefaultChanged = "ShowSummariesByDefaultChanged";
        internal const string ShowDescriptionChanged = "ShowDescriptionChanged";
        internal const string ShowSummaryChanged = "ShowSummaryChanged";

        internal const string ShowDescriptionsByDefaultSettingChanged = "ShowDescriptionsByDefaultSettingChanged";
        internal const string ShowSummariesByDefaultSettingChanged = "ShowSummariesByDefaultSettingChanged";
        internal const string DefaultMaxDescriptionWidthChanged = "DefaultMaxDescriptionWidthChanged";
        internal const string DescriptionLineCountSettingChanged = "DescriptionLineCountSettingChanged";
        internal const string DescriptionLineCountChanged = "DescriptionLineCountChanged";

        #endregion

        // Common-WF Scripts
        internal const string SystemAssembly = "System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
        internal const string SystemCoreAssembly = "System.Core, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
        internal const string SystemDataAssembly = "System.Data, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
        internal const string SystemXmlAssembly = "System.Xml, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
        internal const string MicrosoftVisualBasic = "Microsoft.VisualBasic, Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";
        internal const string CommentSummary = "<summary>";
        internal const string CommentSummaryEnd = "</summary>";
        internal const string CommentParam = "<param name=\"{0}\">{1}</param>"; //Replaces: <param name="{0}">{1}</param>
        internal const string NamespaceFormat = "WorkflowActivity.Scripting.{0}"; //Replaces: WorkflowActivity.Scripting.{0}
        internal const string NamespaceCommon = "WorkflowActivity.Scripting";
        internal const string NamespaceSystem = "System";
        internal const string NamespaceSystemComponentModel = "System.ComponentModel";
        internal const string NamespaceSystemCollectionsGeneric = "System.Collections.Generic";
        internal const string NamespaceSystemText = "System.Text";
        internal const string NamespaceSystemData = "System.Data";
        internal const string NamespaceSystemDataSqlClient = "System.Data.SqlClient";
        internal const string NamespaceLfWfComponentModel = "Obnevio.Workflow.ComponentModel";
        #region ScriptProject

        //SolutionExplorer images
        internal const string ScriptImageKey_CSharp = "C# Script";
        internal const string ScriptImageKey_VB = "VB Script";
        internal const string ScriptProjectImageKey_CSharp = "C# Script Project";
        internal const string ScriptProjectImageKey_VB = "VB Script Project";

        //files extensions
        internal const string CSharpExtension = ".cs";
        internal const string VBExtension = ".vb";

        //ToolBar Actions
        #region Menu

        // Build
        internal const string BuildBuild = "Scripting.Build.Build";

        // Other
        internal const string OtherAddReference = "Scripting.Other.AddReference";

        // Edit
        internal const string EditCut = "Scripting.Edit.Cut";
        internal const string EditDelete = "Scripting.Edit.Delete";
        internal const string EditRename = "Scripting.Edit.Rename";
        internal const string EditEnabled = "Scripting.Edit.Enabled";

        #endregion

        //Tooltips
        internal const string Project = "Project";
        internal const string Projects = "Projects";
        internal const string Reference = "Reference";
        internal const string Folder = "Folder";
        internal const string Folders = "Folders";
        internal const string Document = "Document";
        internal const string CurrentDocument = "CurrentDocument";
        internal const string FullName = "FullName";
        internal const string Path = "Path";
        internal const string Expanded = "Expanded";
        internal const string Open = "Open";
        internal const string ImportExport = "ImportExport";
        internal const string UIState = "UIState";
        internal const string CompilerErrors = "CompilerErrors";
        internal const string ScriptCompilerMessage = "ScriptCompilerMessage";
        internal const string EnabledStates = "EnabledStates";
        internal const string EnabledState = "EnabledState";
        internal const string ExpandedStates = "ExpandedStates";
        internal const string ExpandedState = "ExpandedState";
        internal const string OpenedDocuments = "OpenedDocuments";
        internal const string OpenedDocument = "OpenedDocument";

        // Root Node Text Values
        internal const string CSharpFolder = "CSharpFolder";
        internal const string VBFolder = "VBFolder";
        internal const string CSharpCompilerErrors = "CSharpCompilerErrors";
        internal const string VBCompilerErrors = "VBCompilerErrors";
        internal const string CSharpProject = "CSharpProject";
        internal const string VBProject = "VBProject";


        #endregion

        #region DisplayManager

        // Horizontal SequenceDisplayManager
        internal const string Contents = "Contents";
        internal const string Header = "Header";
        internal const string Image = "Image";
        internal const string HeaderToLinesGap = "HeaderToLinesGap";
        internal const string ExpandCollapseToImageGap = "ExpandCollapseToImageGap";
        internal const string SpaceBetweenChildren_Vert = "SpaceBetweenChildren_Vert";
        internal const string SpaceBetweenChildren_Horz = "SpaceBetweenChildren_Horz";
        internal const string SpaceAboveChildren = "SpaceAboveChildren";
        internal const string SpaceBelowChildren = "SpaceBelowChildren";
        internal const string ImageToNameGap = "ImageToNameGap";
        internal const string NameToDescGap = "NameToDescGap";
        #endregion

        internal const string ValidationError_PropertyFormat = "{0}: {1}"; //Replaces: {0}: {1}";

        internal const string AssemblyVersionFormat = "1.0.{0}.0";

        internal const string CommonFiles = "<COMMONFILES>";

        internal const string TempWorkflowFolder = "{0}Workflows\\{1:D10}.tmp";//"{0}Workflows\{1:D10}.tmp"

        private global::System.Resources.ResourceManager resources;
        
        private SR() {
            string baseName = typeof(SR).Namespace + ".Resources";
            this.resources = new global::System.Resources.ResourceManager(baseName, this.GetType().Assembly);
        }
        
        /// <summary>
        ///   Returns the ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager Resources {
            get {
                return Instance.resources;
            }
        }
        
        /// <summary>
        ///   Returns the string value in the most ideal satellite resource assembly available.
        /// </summary>
        public static string GetString(string name) {
            if (Instance == null) {
                return null;
            }
            return Instance.resources.GetString(name);
        }
        
        /// <summary>
        ///   Returns the object value in the most ideal satellite resource assembly available.
        /// </summary>
        public static object GetObject(string name) {
            if (Instance == null) {
                return null;
            }
            return Instance.resources.GetObject(name);
        }

        private static SR instance;
        private static SR Instance {
            get {
                if (instance == null) {
                    instance = new SR();
                }
                return instance;
            }
        }

        private static string cachedLongTimePattern;

        private static string cachedActualShortTimePattern;

        //HACK: In WF Framework 3.0, DateTime.LongTimePattern returns string representations with more precision than the TextBox can handle.  So, we're going to need  to do some string manipulation to get it to fit.  Wanted to do this in the TextBox's created time format validation handler, but DateTimeFormat.Value is read-only :(  So, I'm stuck with using this nasty hack.

        /// <summary>
        /// Adjusts the DateTime.LongTimeFormat by removing unsupported format specifiers.
        /// </summary>
        /// <returns>String - short time format</returns>
        internal static string GetActualShortTimeFormat() {
            //need to think of this as <time format string> - aka hh:mm:ss tt, not ShortTimePattern...
            string longTimePattern = global::System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
            if (String.Equals(longTimePattern, cachedLongTimePattern) && !String.IsNullOrEmpty(cachedActualShortTimePattern)) {
                return cachedActualShortTimePattern;
            }

            string seperator = global::System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;
            string[] dateTimeFormatSpecifiers = new string[] { seperator };

            string[] currentFormatBlocks = longTimePattern.Split(dateTimeFormatSpecifiers, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < currentFormatBlocks.Length; i++) {
                currentFormatBlocks[i] = currentFormatBlocks[i].Replace("s", String.Empty);
            }
            string shortTimePattern = String.Join(
                global::System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator,
                currentFormatBlocks);

            if (shortTimePattern.EndsWith(
                global::System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator)) {
                int index = shortTimePattern.LastIndexOf(
                    global::System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator);
                if (index != -1)
                    shortTimePattern = shortTimePattern.Substring(0, index);
            }

            bool lastCharLeadingWhitespace = false;
            int seperatorLength = seperator.Length;
            for (int i = shortTimePattern.Length - seperatorLength; i >= 0; i--) {
                char curChar = shortTimePattern[i];
                string curString = shortTimePattern.Substring(i, seperatorLength);
                if (curString == seperator) {
                    if (lastCharLeadingWhitespace) {
                        shortTimePattern = shortTimePattern.Remove(i, seperatorLength);
                    }
                }

                lastCharLeadingWhitespace = Char.IsWhiteSpace(curChar);
            }

            cachedLongTimePattern = longTimePattern;
            cachedActualShortTimePattern = shortTimePattern;
            return shortTimePattern;
        }
    }

    /// <summary>
    /// Overrides DisplayNameAttribute such that it can work with the WF SR 
    /// system.
    /// </summary>
    [global::System.AttributeUsage(global::System.AttributeTargets.All)]
    sealed class SRDisplayNameAttribute : global::System.ComponentModel.DisplayNameAttribute {
        private bool replaced;
        public SRDisplayNameAttribute(string stringId)
            : base(stringId) {
        }

        public override string DisplayName {
            get {
                if (!replaced) {
                    this.DisplayNameValue = SR.GetString(base.DisplayName);
                    replaced = true;
                }
                return base.DisplayName;
            }
        }
    }

    /// <summary>
    /// Overrides DescriptionAttribute such that it can work with the WF SR 
    /// system.
    /// </summary>
    [global::System.AttributeUsage(global::System.AttributeTargets.All)]
    sealed class SRDescriptionAttribute : global::System.ComponentModel.DescriptionAttribute {
        private bool replaced;
        public SRDescriptionAttribute(string stringId)
            : base(stringId) {
        }

        public override string Description {
            get {
                if (!replaced) {
                    this.DescriptionValue = SR.GetString(base.Description);
                    replaced = true;
                }
                return base.Description;
            }
        }
    }

    /// <summary>
    /// Overrides CategoryAttribute such that it can work with the WF SR 
    /// system.
    /// </summary>
    [global::System.AttributeUsage(global::System.AttributeTargets.All)]
    sealed class SRCategoryAttribute : global::System.ComponentModel.CategoryAttribute {
        public SRCategoryAttribute(string stringId)
            : base(stringId) {
        }

        protected override string GetLocalizedString(string value) {
            return SR.GetString(value);
        }
    }

    [global::System.AttributeUsage(global::System.AttributeTargets.All)]
    sealed class SRInstructionsAttribute : global::Obnevio.ComponentModel.InstructionsAttribute {
        private bool replaced;
        public SRInstructionsAttribute(string stringId) : base(stringId) {
        }

        public override string Instructions {
            get {
                if (!replaced) {
                    this.InstructionsValue = SR.GetString(base.Instructions);
                    replaced = true;
                }
                return base.Instructions;
            }
        }
    }

    [global::System.AttributeUsage(global::System.AttributeTargets.All)]
    sealed class SRBitmapAttribute : global::Obnevio.ComponentModel.BitmapAttribute {
        public SRBitmapAttribute(string id)
            : base(id) {
        }
        protected override object GetObject() {
            return SR.GetObject(this.ResourceId);
        }
    }

    sealed class SRMetadataAttribute : global::Obnevio.ComponentModel.MetadataAttribute {
        private bool replaced;
        public SRMetadataAttribute(params string[] stringIds) : base(stringIds) { }

        public override string[] Metadata {
            get {
                if (!replaced) {
                    for (int i = 0; i < this.MetadataValues.Length; i++) {
                        try {
                            this.MetadataValues[i] = SR.GetString(this.MetadataValues[i]);
                        }
                        catch {
                            this.MetadataValues[i] = String.Empty;
                        }
                    }
                    replaced = true;
                }
                return base.MetadataValues;
            }
        }
    }

    [global::System.AttributeUsage(global::System.AttributeTargets.All)]
    sealed class SRDefaultValueAttribute : global::System.ComponentModel.DefaultValueAttribute {
        private bool replaced;
        public SRDefaultValueAttribute(string stringId)
            : base(stringId) {
        }

        public override object Value {
            get {
                if (!replaced) {
                    if (base.Value is string) {
                        this.SetValue(SR.GetObject((string)base.Value));
                        replaced = true;
                    }
                }

                return base.Value;
            }
        }
    }
}
