using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Represents a read-only collection of workflow parameters with a flag that tells
    /// whether the output parameters support simple or complex tokens.
    /// </summary>
    public class ParameterCollection : ReadOnlyCollection<IWorkflowParameter>
    {
        /// <summary>
        /// Returns whether the parameters can use "%activityname.fieldname%" to specify a value.
        /// </summary>
        public bool SetOutputValuesViaTokens
        {
            get;
            set;
        }

        /// <summary>
        /// The collection wraps the given list, so later changes to that list show through this
        /// collection.
        /// </summary>
        public ParameterCollection(IList<IWorkflowParameter> list, bool setOutputValuesViaTokens = true) : base(list)
        {
            this.SetOutputValuesViaTokens = setOutputValuesViaTokens;
        }

    }
}
