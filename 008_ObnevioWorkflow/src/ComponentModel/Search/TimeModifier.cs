/*
 * Time comparison modes for searches, valued implicitly 0 to 2 and labelled by resource keys.
 */
namespace Obnevio.Workflow.ComponentModel.Search
{
    public enum TimeModifier
    {
        [SRDisplayNameAttribute("TimeSearch_Between")]
        Between,
        [SRDisplayNameAttribute("TimeSearch_Before")]
        Before,
        [SRDisplayNameAttribute("TimeSearch_After")]
        After
    }
}
