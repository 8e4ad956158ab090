/*
 * Enumerates four linked-property kinds; values run 0 to 3 by declaration order.
 */
namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    public enum LinkedPropertyType
    {
        Offline,
        Online,
        Mixed,
        Published,
    }
}
