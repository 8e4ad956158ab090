/*
 * Exposes a settable flag for whether an object is schedulable.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public interface ISchedulable
    {
        bool IsSchedulable { get; set; }
    }
}
