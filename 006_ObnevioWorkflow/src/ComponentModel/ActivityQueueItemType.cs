/*
 * Enumerates queue item kinds, with explicit values from Unknown (0) through Duration (6).
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    public enum ActivityQueueItemType
    {
        Unknown = 0,
        Object = 1,
        Warning = 2,
        Information = 3,
        TerminationReason = 4,
        ActivityError = 5,
        Duration = 6,
    }
}
