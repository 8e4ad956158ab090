/*
 * Bit flags for how an activity modifies flow; only SetsStartingEntry is defined besides None.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    [Flags]
    public enum FlowModificationStyle
    {
        None = 0,
        SetsStartingEntry = 1
    }
}
