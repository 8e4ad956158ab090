using System.Collections.Generic;
using System.Workflow.ComponentModel.Compiler;
using Obnevio.Collections;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Utility to collect wfx validation errors to then generate
    /// validation errors in an activity.
    /// </summary>
    public class ActivityValidationErrorCollection : IValidationErrorCollection
    {
        #region private member variables

        /// <summary>
        /// Contains a list of error messages and their respective error numbers
        /// </summary>
        private List<Pair<string, int>> errors = new List<Pair<string, int>>();

        /// <summary>
        /// Contains a list of warning messages and their respective error numbers
        /// </summary>
        private List<Pair<string, int>> warnings = new List<Pair<string, int>>();

        /// <summary>
        /// The latest highest error number added to the collection, or 0 if no errors have been added.
        /// </summary>
        private int highestErrorNumber = 0;

        /// <summary>
        /// The latest highest warning number added to the collection, or 0 if no warnings have beend added.
        /// </summary>
        private int highestWarningNumber = 0;

        #endregion

        /// <summary>
        /// Lets collect some errors.
        /// </summary>
        public ActivityValidationErrorCollection() { }

        /// <summary>
        /// Clears all errors from the collection.
        /// </summary>
        public void ClearErrors()
        {
            errors.Clear();
            highestErrorNumber = 0;
        }

        /// <summary>
        /// Adds an error to the collection.
        /// </summary>
        /// <param name="error">the error message to add</param>
        public void AddError(string error)
        {
            // The post-increment passes the current highest number, which then goes up by one; the
            // Max in the overload keeps it there. From an empty collection, three calls give
            // numbers 0, 1 and 2, leaving highestErrorNumber at 3.
            AddError(error, highestErrorNumber++);
        }

        /// <summary>
        /// Adds an error to the collection.
        /// </summary>
        /// <param name="errorNumber">the associated error number</param>
        /// <param name="error">the error message to add</param>
        public void AddError(string error, int errorNumber)
        {
            // Null or empty messages are dropped silently and leave the numbering unchanged,
            // except that the caller's post-increment has already advanced it.
            if (!string.IsNullOrEmpty(error))
            {
                errors.Add(new Pair<string, int>(error, errorNumber));
                // Adding an explicit number above the current highest moves later automatic
                // numbers past it, e.g. after AddError("x", 10) the next automatic error takes 10
                // and leaves 11, so the explicit and automatic numbers can coincide.
                highestErrorNumber = System.Math.Max(highestErrorNumber, errorNumber);
            }
        }

        /// <summary>
        /// Adds an error to the collection using string.Format(errorFormat, formatArgs).
        /// This error will be given the next available highest error number.
        /// </summary>
        /// <param name="errorFormat">the string.Format format of the error message</param>
        /// <param name="formatArgs">the string.Format args of the error message</param>
        public void AddError(string errorFormat, params object[] formatArgs)
        {
            // Overload resolution sends a call with one int argument to AddError(string, int), not
            // this one, so a format whose only argument is an int is taken as an explicit error
            // number and is not formatted.
            AddError(errorFormat, highestErrorNumber++, formatArgs);
        }

        /// <summary>
        /// Adds an error to the collection using string.Format(errorFormat, formatArgs).
        /// </summary>
        /// <param name="errorNumber">the associated error number</param>
        /// <param name="errorFormat">the string.Format format of the error message</param>
        /// <param name="formatArgs">the string.Format args of the error message</param>
        public void AddError(string errorFormat, int errorNumber, params object[] formatArgs)
        {
            if (!string.IsNullOrEmpty(errorFormat))
            {
                // String.Format throws FormatException if the format refers to more arguments than
                // are given; no exception is caught here.
                string error = string.Format(errorFormat, formatArgs);
                AddError(error, errorNumber);
            }
        }

        /// <summary>
        /// Adds the errors to the collection. These errors are given auto generated error numbers.
        /// </summary>
        /// <param name="errors">the errors to add</param>
        public void AddErrors(IEnumerable<string> errors)
        {
            foreach (var error in errors)
            {
                AddError(error);
            }
        }

        /// <summary>
        /// Adds the errors to the collection.
        /// </summary>
        /// <param name="startingErrorNumber">
        /// the error number starting number to assign each error to (increments for each error)</param>
        /// <param name="errors">the errors to add</param>
        public void AddErrors(IEnumerable<string> errors, int startingErrorNumber)
        {
            foreach (var error in errors)
            {
                // The starting number is copied, so the increments affect only this loop; empty or
                // null messages still use up a number.
                AddError(error, startingErrorNumber++);
            }
        }

        /// <summary>
        /// Adds a warning to the collection.
        /// </summary>
        /// <param name="warning">the warning message to add</param>
        public void AddWarning(string warning)
        {
            // Warnings are numbered independently of errors, with the same post-increment scheme:
            // 0, 1, 2 from an empty collection.
            AddWarning(warning, highestWarningNumber++);
        }

        /// <summary>
        /// Adds a warning to the collection.
        /// </summary>
        /// <param name="warningNumber">the associated warning number</param>
        /// <param name="warning">the warning message to add</param>
        public void AddWarning(string warning, int warningNumber)
        {
            if (!string.IsNullOrEmpty(warning))
            {
                warnings.Add(new Pair<string, int>(warning, warningNumber));
                // As with errors, an explicit number raises the base for later automatic numbers.
                highestWarningNumber = System.Math.Max(highestWarningNumber, warningNumber);
            }
        }

        /// <summary>
        /// Adds a warning to the collection using string.Format(warningFormat, formatArgs).
        /// This warning will be given the next available highest warning number.
        /// </summary>
        /// <param name="warningFormat">the string.Format format of the warning message</param>
        /// <param name="formatArgs">the string.Format args of the warning message</param>
        public void AddWarning(string warningFormat, params object[] formatArgs)
        {
            // As with AddError, a lone int argument selects the explicit-number overload instead
            // of formatting.
            AddWarning(warningFormat, highestWarningNumber++, formatArgs);
        }

        /// <summary>
        /// Adds a warning to the collection using string.Format(warningFormat, formatArgs).
        /// </summary>
        /// <param name="warningNumber">the associated warning number</param>
        /// <param name="warningFormat">the string.Format format of the warning message</param>
        /// <param name="formatArgs">the string.Format args of the warning message</param>
        public void AddWarning(string warningFormat, int warningNumber, params object[] formatArgs)
        {
            if (!string.IsNullOrEmpty(warningFormat))
            {
                string warning = string.Format(warningFormat, formatArgs);
                AddWarning(warning, warningNumber);
            }
        }

        /// <summary>
        /// Adds the warnings to the collection. These warnings are given auto generated warning numbers.
        /// </summary>
        /// <param name="warnings">the warnings to add</param>
        public void AddWarnings(IEnumerable<string> warnings)
        {
            foreach (var warning in warnings)
            {
                AddWarning(warning);
            }
        }

        /// <summary>
        /// Adds the warnings to the collection
        /// </summary>
        /// <param name="startingWarningNumber">
        /// the warning number starting number to assign each warning to (increments for each warning)</param>
        /// <param name="warnings">the warnings to add</param>
        public void AddWarnings(IEnumerable<string> warnings, int startingWarningNumber)
        {
            foreach (var warning in warnings)
            {
                AddWarning(warning, startingWarningNumber++);
            }
        }

        /// <summary>
        /// Generates validation errors.
        /// </summary>
        /// <param name="propertyName">name of the property to associate errors with</param>
        /// <returns>a list of encapsulated errors</returns>
        public IEnumerable<ValidationError> GenerateValidationErrors(string propertyName)
        {
            List<ValidationError> validationErrors = new List<ValidationError>();
            foreach (var error in errors)
            {
                // The third ValidationError argument is the warning flag: false for errors, true
                // for warnings. Errors are always listed before warnings.
                validationErrors.Add(new ValidationError(error.First, error.Second, false, propertyName));
            }
            foreach (var warning in warnings)
            {
                validationErrors.Add(new ValidationError(warning.First, warning.Second, true, propertyName));
            }
            return validationErrors;
        }

        /// <summary>
        /// Generates validation errors with no property name.
        /// </summary>
        /// <returns>a list of encapsulated errors</returns>
        public IEnumerable<ValidationError> GenerateValidationErrors()
        {
            // A fixed placeholder property name is used because ValidationError needs one.
            return GenerateValidationErrors("NoPropertySpecified");
        }
    }
}
