/*
 * Declares three history selection modes: Last, All and Range.
 */
using System;

namespace WebAdminQuickFieldsAgentInterface
{
    public enum HistoryType
    {
        Last,
        All,
        Range
    }
}
