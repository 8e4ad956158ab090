/*
 * Flags for script tokens; the values combine, e.g. Locked | Array = 9.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    [Flags]
    public enum ScriptTokenFlags
    {
        None = 0,
        Locked = 1,
        Global = 2,
        Advertised = 4,
        Array = 8,
    }
}
