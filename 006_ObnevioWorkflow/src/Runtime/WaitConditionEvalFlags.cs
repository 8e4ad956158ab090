/*
 * Declares four single-bit flags, 0x1 to 0x8, plus None (0), for wait-condition evaluation.
 */
using System;
using System.Workflow.ComponentModel;

namespace Obnevio.Workflow.Runtime
{
    [Flags]
    public enum WaitConditionEvalFlags
    {
        None = 0,
        ManuallySatisified = 0x00000001,
        HasUserInformation = 0x00000002,
        HasEventInformation = 0x00000004,
        EntryDeleted = 0x00000008,
    }
}
