/*
 * Collects error and warning strings. Each can be added plain, with a number, formatted from
 * arguments, or as a batch.
 */
using System.Collections.Generic;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IValidationErrorCollection
    {
        void AddError(string error);

        void AddError(string error, int errorNumber);

        /// <summary>
        /// The formatted overloads take params object[]. A call such as AddError("x", 5) binds to
        /// AddError(string, int) instead, because identity conversion to int beats boxing to
        /// object.
        /// </summary>
        void AddError(string errorFormat, params object[] formatArgs);

        void AddError(string errorFormat, int errorNumber, params object[] formatArgs);

        void AddErrors(IEnumerable<string> errors);

        /// <summary>
        /// startingErrorNumber supplies the first number used for the batch.
        /// </summary>
        void AddErrors(IEnumerable<string> errors, int startingErrorNumber);

        void AddWarning(string warning);

        void AddWarning(string warning, int warningNumber);

        void AddWarning(string warningFormat, params object[] formatArgs);

        void AddWarning(string warningFormat, int warningNumber, params object[] formatArgs);

        void AddWarnings(IEnumerable<string> warnings);

        void AddWarnings(IEnumerable<string> warnings, int startingWarningNumber);
    }
}
