/*
 * Time units for searches, with explicit values 0 to 2 and display names taken from resource keys.
 */
namespace Obnevio.Workflow.ComponentModel.Search
{
    public enum SearchTimeUnit
    {
        [CommonWorkflowDisplayName("Duration_Days")]
        Days = 0,
        [CommonWorkflowDisplayName("Duration_Hours")]
        Hours = 1,
        [CommonWorkflowDisplayName("Duration_Minutes")]
        Minutes = 2
    }
}
