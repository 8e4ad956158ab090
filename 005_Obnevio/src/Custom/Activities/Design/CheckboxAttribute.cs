using System;
using System.Windows.Forms;
using System.ComponentModel;
using Obnevio.Custom.Activities;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// The CheckboxAttrbute fields a checkbox to the user as an input field
    /// </summary>
    public class CheckboxAttribute : Obnevio.ComponentModel.EditControlAttribute
    {
        /// <summary>
        /// Initializes a new instance of the CheckboxAttribute class
        /// </summary>
        public CheckboxAttribute() : base(typeof(Obnevio.Custom.Activities.UI.CheckboxEditControl), false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the CheckboxAttribute class
        /// </summary>
        /// <param name="checkboxText">The text that is displayed alongside the checkbox</param>
        public CheckboxAttribute(string checkboxText)
            : this()
        {
            // The base constructor has already run, so CheckboxText is only assigned after the
            // edit control type has been fixed.
            CheckboxText = checkboxText;
        }

        /// <summary>
        /// The text that is displayed alongside the checkbox
        /// </summary>
        public string CheckboxText { get; set; }

        /// <summary>
        /// [Hidden]
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override object[] ConstructorArguments
        {
            // Sealed so that derived attributes cannot change how the checkbox control is
            // constructed.
            get { return base.ConstructorArguments; }
            set { base.ConstructorArguments = value; }
        }


        /// <summary>
        /// [Hidden]
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override Obnevio.ComponentModel.EditPanelLocation Location
        {
            get { return base.Location; }
            set { base.Location = value; }
        }

        /// <summary>
        /// [Hidden]
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override bool UseDefaultEditControl
        {
            get { return base.UseDefaultEditControl; }
            set { base.UseDefaultEditControl = value; }
        }

        /// <summary>
        /// Can be overridden to customized localized CheckboxtText
        /// </summary>
        /// <returns>CheckboxText</returns>
        public virtual string GetLocalizedCheckboxText()
        {
            return CheckboxText;
        }

        /// <summary>
        /// [Hidden]
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        protected sealed override object[] ProcessConstructorArguments(object[] arguments)
        {
            // Only a non-empty CheckboxText replaces the constructor arguments; with null or empty
            // text the base processing is used unchanged.
            string text = this.CheckboxText;
            if (!string.IsNullOrEmpty(text))
            {
                try
                {
                    // An override that throws does not stop the control from being built; the
                    // error is reported and the unlocalized text is kept.
                    text = GetLocalizedCheckboxText();
                }
                catch (Exception exception)
                {
                    ExceptionHandler.ReportSilentUIError(exception);
                }

                // The edit control receives exactly one argument, the text, even when localization
                // returned null.
                return new object[] { text };
            }

            // Reached only when no checkbox text was given, so the incoming arguments pass through
            // the base handling.
            return base.ProcessConstructorArguments(arguments);
        }
    }
}
