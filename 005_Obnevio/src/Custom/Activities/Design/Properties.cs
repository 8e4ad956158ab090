using System;
using System.ComponentModel;
using System.Linq;
using Obnevio.ComponentModel;
using Obnevio.Workflow.Activities;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// Attribute to indicate that the property should be displayed as a radio value editor.
    /// </summary>
    public class RadioButtonBooleanAttribute : EditControlAttribute
    {
        /// <summary>
        /// Both stay null when the parameterless constructor is used, which sends
        /// ProcessConstructorArguments straight to base handling.
        /// </summary>
        private string trueText;
        private string falseText;

        /// <summary>
        /// Initializes a new instance of the <see cref="RadioButtonBooleanAttribute"/> class.
        /// </summary>
        public RadioButtonBooleanAttribute()
            : base(typeof(Obnevio.Custom.Activities.UI.RadioBooleanEditControl), false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RadioButtonBooleanAttribute"/> class.
        /// </summary>
        /// <param name="trueText">The string for the checked value, typically true.</param>
        /// <param name="falseText">The string for the unchecked value, typically false.</param>
        public RadioButtonBooleanAttribute(string trueText, string falseText)
            : this()
        {
            // Stored unlocalized. GetLocalizedString runs later, in ProcessConstructorArguments,
            // so a subclass override applies even though it can't run safely from a base
            // constructor.
            this.trueText = trueText;
            this.falseText = falseText;
        }

        /// <summary>
        /// Gets or sets the Constructor arguments.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override object[] ConstructorArguments { get => base.ConstructorArguments; set => base.ConstructorArguments = value; }

        /// <summary>
        /// Gets or sets the EditPanelLocation where the property will be placed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override EditPanelLocation Location { get => base.Location; set => base.Location = value; }

        /// <summary>
        /// Gets or sets a value indicating whether the default EditControl should be used.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override bool UseDefaultEditControl { get => base.UseDefaultEditControl; set => base.UseDefaultEditControl = value; }

        /// <summary>
        /// Gets the localized version of the specified string.
        /// </summary>
        /// <param name="value">The string to be localized.</param>
        /// <returns>The localized string, or by default the same string specified.</returns>
        protected virtual string GetLocalizedString(string value)
        {
            // Identity by default. Subclasses override this to map the texts through their own
            // resources; an exception thrown here is caught by the caller.
            return value;
        }

        /// <inheritdoc />
        protected sealed override object[] ProcessConstructorArguments(object[] arguments)
        {
            // Supplies the texts only when no arguments were given and both texts are non-empty.
            // If either text is null or empty, or arguments is non-null, base handling decides.
            if (arguments == null && !string.IsNullOrEmpty(this.trueText) && !string.IsNullOrEmpty(this.falseText))
            {
                try
                {
                    string arg1 = this.GetLocalizedString(this.trueText);
                    string arg2 = this.GetLocalizedString(this.falseText);

                    // True text first, then false text. This matches the (trueText, falseText)
                    // order of the RadioBooleanEditControl constructor.
                    return new object[] { arg1, arg2 };
                }
                catch (Exception ex)
                {
                    // A localization failure is reported without interrupting the UI, and control
                    // falls through to base handling instead of propagating.
                    ExceptionHandler.ReportSilentUIError(ex);
                }
            }

            // Reached when arguments were passed in, when either text is missing, or after a
            // localization failure.
            return base.ProcessConstructorArguments(arguments);
        }
    }

    /// <summary>
    /// Specifies the display order of a property.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class SortIndexAttribute : SortableAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SortIndexAttribute"/> class.
        /// </summary>
        /// <param name="sortIndex">The index for the property.</param>
        public SortIndexAttribute(int sortIndex)
            : base(sortIndex)
        {
        }
    }

    /// <summary>
    /// Attribute to indicate that the property should be displayed as a textbox editor.
    /// </summary>
    public class TextboxAttribute : EditControlAttribute
    {
        /// <summary>
        /// Also reassigned by the six-argument constructor; the initializers only document the
        /// defaults.
        /// </summary>
        bool supportTokens = false;
        CustomTokenType tokenInclusionFilter = CustomTokenType.None;
        System.Type editorType;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextboxAttribute"/> class.
        /// </summary>
        public TextboxAttribute()
            : this(1)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextboxAttribute"/> class.
        /// </summary>
        /// <param name="lines">The number of lines used to display the text box.</param>
        public TextboxAttribute(int lines)
            : this(lines, 32767)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextboxAttribute"/> class.
        /// </summary>
        /// <param name="lines">The number of lines used to display the text box.</param>
        /// <param name="maxLength">Text with more than this maximum number of characters cannot be saved.</param>
        public TextboxAttribute(int lines, int maxLength)
            : this(false, CustomTokenType.DefaultExcludedFromMenus, lines, maxLength)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextboxAttribute"/> class.
        /// </summary>
        /// <param name="supportTokens">Determines whether the tokenbox will support the insert token dialog.</param>
        /// <param name="tokenExclusionFilter">The tokens that are excluded in the insert token dialog.</param>
        /// <param name="lines">The number of lines used to display the text box.</param>
        /// <param name="maxLength">Text with more than this maximum number of characters cannot be saved.</param>
        [Obsolete("Use TextboxAttribute(bool supportTokens, CustomTokenType tokenExclusionFilter, int lines, int maxLength).")]
        public TextboxAttribute(bool supportTokens, TokenMetaTypes tokenExclusionFilter, int lines, int maxLength)
            : this(supportTokens, (CustomTokenType)tokenExclusionFilter, lines, maxLength, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextboxAttribute"/> class.
        /// </summary>
        /// <param name="supportTokens">Determines whether the tokenbox will support the insert token dialog.</param>
        /// <param name="tokenExclusionFilter">The tokens that are excluded in the insert token dialog.</param>
        /// <param name="lines">The number of lines used to display the text box.</param>
        /// <param name="maxLength">Text with more than this maximum number of characters cannot be saved.</param>
        public TextboxAttribute(bool supportTokens, CustomTokenType tokenExclusionFilter, int lines, int maxLength)
            : this(supportTokens, tokenExclusionFilter, lines, maxLength, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextboxAttribute"/> class.
        /// </summary>
        /// <param name="supportTokens">Determines whether the tokenbox will support the insert token dialog.</param>
        /// <param name="tokenExclusionFilter">The tokens that are excluded in the insert token dialog.</param>
        /// <param name="lines">The number of lines used to display the text box.</param>
        /// <param name="maxLength">Text with more than this maximum number of characters cannot be saved.</param>
        /// <param name="editorType">The editor to use instead of the default </param>
        public TextboxAttribute(bool supportTokens, CustomTokenType tokenExclusionFilter, int lines, int maxLength, Type editorType)
            : this(supportTokens, tokenExclusionFilter, CustomTokenType.None, lines, maxLength, editorType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextboxAttribute"/> class.
        /// </summary>
        /// <param name="supportTokens">Determines whether the tokenbox will support the insert token dialog.</param>
        /// <param name="tokenExclusionFilter">The tokens that are excluded in the insert token dialog.</param>
        /// <param name="tokenInclusionFilter">The tokens that are ONLY included in the insert token dialog.</param>
        /// <param name="lines">The number of lines used to display the text box.</param>
        /// <param name="maxLength">Text with more than this maximum number of characters cannot be saved.</param>
        /// <param name="editorType">The editor to use instead of the default </param>
        [Obsolete("Use TextboxAttribute(bool supportTokens, CustomTokenType tokenExclusionFilter, CustomTokenType tokenInclusionFilter, int lines, int maxLength, Type editorType).")]
        public TextboxAttribute(bool supportTokens, TokenMetaTypes tokenExclusionFilter, TokenMetaTypes tokenInclusionFilter, int lines, int maxLength, Type editorType)
            : this(supportTokens, (CustomTokenType)tokenExclusionFilter, (CustomTokenType)tokenInclusionFilter, lines, maxLength, editorType)
        {
        }

        /// <summary>
        /// These initializers are always overwritten, because every constructor chain ends in the
        /// six-argument constructor. Keep them equal to the defaults the shorter overloads pass: 1
        /// line, 32767 characters, DefaultExcludedFromMenus.
        /// </summary>
        private int lines = 1;
        private CustomTokenType tokenExclusionFilter = CustomTokenType.DefaultExcludedFromMenus;
        private int maxLength = 32767;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextboxAttribute"/> class.
        /// </summary>
        /// <param name="supportTokens">Determines whether the tokenbox will support the insert token dialog.</param>
        /// <param name="tokenExclusionFilter">The tokens that are excluded in the insert token dialog.</param>
        /// <param name="tokenInclusionFilter">The tokens that are ONLY included in the insert token dialog.</param>
        /// <param name="lines">The number of lines used to display the text box.</param>
        /// <param name="maxLength">Text with more than this maximum number of characters cannot be saved.</param>
        /// <param name="editorType">The editor to use instead of the default </param>
        public TextboxAttribute(bool supportTokens, CustomTokenType tokenExclusionFilter, CustomTokenType tokenInclusionFilter, int lines, int maxLength, Type editorType)
            : base(typeof(Obnevio.Custom.Activities.UI.TextboxEditControl), false)
        {
            this.supportTokens = supportTokens;
            // The obsolete overloads arrive here with TokenMetaTypes cast to CustomTokenType. The
            // cast keeps only the numeric value, so matching flags must share the same numbers in
            // both enums.
            this.tokenExclusionFilter = tokenExclusionFilter;
            // CustomTokenType.None whenever an overload without an inclusion filter was used.
            this.tokenInclusionFilter = tokenInclusionFilter;
            this.lines = lines;
            this.maxLength = maxLength;
            // Null unless a caller supplies an editor; TextboxWithFolderBrowserAttribute always
            // passes BrowseForFolderEditor.
            this.editorType = editorType;
        }

        /// <summary>
        /// Gets or sets the Constructor arguments.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override object[] ConstructorArguments { get => base.ConstructorArguments; set => base.ConstructorArguments = value; }

        /// <summary>
        /// Gets or sets the EditPanelLocation where the property will be placed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override EditPanelLocation Location { get => base.Location; set => base.Location = value; }

        /// <summary>
        /// Gets or sets a value indicating whether the default EditControl should be used.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override bool UseDefaultEditControl { get => base.UseDefaultEditControl; set => base.UseDefaultEditControl = value; }

        /// <inheritdoc />
        protected sealed override object[] ProcessConstructorArguments(object[] arguments)
        {
            // The incoming arguments are ignored. The array always has six entries in this fixed
            // order: lines, maxLength, supportTokens, tokenExclusionFilter, tokenInclusionFilter,
            // editorType. This differs from this attribute's own constructor order, where lines
            // and maxLength come later. The consumer reads them by position, so reorder both sides
            // together.
            return new object[] { this.lines, this.maxLength, this.supportTokens, this.tokenExclusionFilter, this.tokenInclusionFilter, this.editorType };
        }
    }

    /// <summary>
    /// Attribute to indicate that the property should be displayed as a textbox editor with its folder browse button enabled.
    /// </summary>
    public sealed class TextboxWithFolderBrowserAttribute : TextboxAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TextboxWithFolderBrowserAttribute"/> class.
        /// </summary>
        public TextboxWithFolderBrowserAttribute()
            : base(false, CustomTokenType.DefaultExcludedFromMenus, CustomTokenType.None, 1, 32767, typeof(Obnevio.Custom.Activities.UI.BrowseForFolderEditor))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextboxWithFolderBrowserAttribute"/> class.
        /// </summary>
        /// <param name="supportTokens">Determines whether the tokenbox will support the insert token dialog.</param>
        /// <param name="tokenExclusionFilter">The tokens that are excluded in the insert token dialog.</param>
        /// <param name="tokenInclusionFilter">The tokens that are ONLY included in the insert token dialog.</param>
        /// <param name="lines">The number of lines used to display the text box.</param>
        /// <param name="maxLength">Text with more than this maximum number of characters cannot be saved.</param>
        [Obsolete("Use TextboxWithFolderBrowserAttribute(bool supportTokens, TokenMetaTypes tokenExclusionFilter, TokenMetaTypes tokenInclusionFilter, int lines, int maxLength).")]
        public TextboxWithFolderBrowserAttribute(bool supportTokens, TokenMetaTypes tokenExclusionFilter, TokenMetaTypes tokenInclusionFilter, int lines, int maxLength)
            : base(supportTokens, tokenExclusionFilter, tokenInclusionFilter, lines, maxLength, typeof(Obnevio.Custom.Activities.UI.BrowseForFolderEditor))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextboxWithFolderBrowserAttribute"/> class.
        /// </summary>
        /// <param name="supportTokens">Determines whether the tokenbox will support the insert token dialog.</param>
        /// <param name="tokenExclusionFilter">The tokens that are excluded in the insert token dialog.</param>
        /// <param name="tokenInclusionFilter">The tokens that are ONLY included in the insert token dialog.</param>
        /// <param name="lines">The number of lines used to display the text box.</param>
        /// <param name="maxLength">Text with more than this maximum number of characters cannot be saved.</param>
        public TextboxWithFolderBrowserAttribute(bool supportTokens, CustomTokenType tokenExclusionFilter, CustomTokenType tokenInclusionFilter, int lines, int maxLength)
            : base(supportTokens, tokenExclusionFilter, tokenInclusionFilter, lines, maxLength, typeof(Obnevio.Custom.Activities.UI.BrowseForFolderEditor))
        {
        }
    }
}
