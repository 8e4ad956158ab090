/*
 * Reports whether the implementer is currently in a loading state.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public interface ILoading
    {
        bool IsLoading { get; }
    }
}
