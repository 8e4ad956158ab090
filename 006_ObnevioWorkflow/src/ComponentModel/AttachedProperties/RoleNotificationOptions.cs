/*
 * Never (0) means no bit is set; the others combine, e.g. PendingWork|AtRiskWork = 0x5.
 */
using System;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    [Flags]
    public enum RoleNotificationOptions
    {
        Never = 0x0,

        PendingWork = 0x1,
        OverdueWork = 0x2,
        AtRiskWork = 0x4,
    }
}
