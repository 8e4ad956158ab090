using System;

using Obnevio.Workflow.UI;
using System.Workflow.ComponentModel;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Provides a list of options that can be set to management how
    /// the <see cref="WorkflowProcessor"/> functions.
    /// </summary>
    [Flags]
    public enum WorkflowProcessorOptions
    {
        /// <summary>
        /// No options are set.
        /// </summary>
        None = 0,
        /// <summary>
        /// Tells the <see cref="WorkflowProcessor"/> that if it needs to add a required child
        /// activity to a parent, that it should actually add a new child branch to the parent.
        /// </summary>
        AddNewBranchWhenDefaultChildIsRequired = 0x00000001
    }
}
