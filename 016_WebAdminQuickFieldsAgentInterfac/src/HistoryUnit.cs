/*
 * Declares history time units, numbered from Months as 0 to Minutes as 4.
 */
namespace WebAdminQuickFieldsAgentInterface
{
    public enum HistoryUnit
    {
        Months = 0,
        Weeks = 1,
        Days = 2,
        Hours = 3,
        Minutes = 4
    }
}
