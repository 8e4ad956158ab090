/*
 * Adds or removes workflow ValidationError objects; each call chooses whether to fire a changed
 * event.
 */
using System.Collections.Generic;
using System.Workflow.ComponentModel.Compiler;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ISupportValidationErrors
    {
        void AddValidationError(ValidationError error, bool fireChangedEvent);

        /// <summary>
        /// Takes a sequence, so a whole batch shares one fireChangedEvent choice.
        /// </summary>
        void AddValidationErrors(IEnumerable<ValidationError> errors, bool fireChangedEvent);

        void RemoveValidationError(ValidationError error, bool fireChangedEvent);
    }
}
