/*
 * Exposes a settable flag that chooses compact layout for the implementer.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public interface ISupportCompactLayout
    {
        bool UseCompactLayout { get; set; }
    }
}
