/*
 * Declares business-process options as bit flags on ulong, each member a distinct single bit from
 * 0x1 to 0x10000, so any mix can be stored and tested with bitwise AND.
 */
using System;

namespace Obnevio.Workflow.ComponentModel.BusinessProcess
{
    [Flags]
    public enum WorkflowBusinessProcessFlags : ulong
    {
        None = 0,
        /// <summary>
        /// Unknown is a set bit, not zero; only None is empty. For example,
        /// Unknown|AllowStartingFromClients is 0x3.
        /// </summary>
        Unknown                                   = 0x00000001,
        AllowStartingFromClients                  = 0x00000002,
        CreateBusinessProcessEntity               = 0x00000004,
        RecordMilestoneEvents                     = 0x00000008,
        RecordStepEvents                          = 0x00000010,
        AssociateParticipantsWithEntity           = 0x00000020,
        AssociateEntriesWithEntity                = 0x00000040,
        SetStartingMilestone                      = 0x00000080,
        SetCompletedMilestone                     = 0x00000100,
        SetCanceledMilestone                      = 0x00000200,
        SetCustomInstanceName                     = 0x00000400,
        DeleteEntityFromClientOnCompletion        = 0x00000800,
        AllowViewBPHistory                        = 0x00001000,
        RecordStartedMilestoneEvents              = 0x00002000,
        RecordCompletedMilestoneEvents            = 0x00004000,
        RecordCanceledMilestoneEvents             = 0x00008000,
        DeleteHistory                             = 0x00010000,
    }
}
