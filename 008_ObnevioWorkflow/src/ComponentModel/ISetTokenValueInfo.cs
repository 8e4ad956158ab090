/*
 * Names an activity and a token, and gives the string array of values to set.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public interface ISetTokenValueInfo
    {
        string ActivityName { get; }

        string TokenName { get; }

        string[] TokenValue { get; }
    }
}
