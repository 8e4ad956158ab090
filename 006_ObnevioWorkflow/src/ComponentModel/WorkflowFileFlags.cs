/*
 * Declares file-kind bit flags, one bit per member from 0x1 to 0x80; None is 0, and
 * VolumeFile|Attachment is 0x3.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    [Flags]
    public enum WorkflowFileFlags
    {
        None = 0,

        VolumeFile = 0x00000001,
        Attachment = 0x00000002,

        Instance = 0x00000004,
        WorkflowDataTable = 0x00000008,
        EntryListing = 0x00000010,
        TrusteeListing = 0x00000020,

        AttachmentId = 0x00000040,

        WindowsFile = 0x00000080,
    }
}
