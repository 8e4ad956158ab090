/*
 * Declares, for type parameter T, a read-only array of additional attached-property ids.
 */
namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    public interface IAdditionalAttachedProperty<T>
    {
        string[] AdditionalAttachedPropertyIds { get; }
    }
}
