/*
 * Adds name uniquifying and safe-name conversion of a display name to the base name validation
 * contract.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public interface INameValidationService : Obnevio.ComponentModel.INameValidation
    {
        string UniquifyName(string displayName);

        string GetSafeName(string displayName);
    }
}
