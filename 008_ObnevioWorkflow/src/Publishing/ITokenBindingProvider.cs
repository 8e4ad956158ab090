/*
 * Contract that maps a token name to its binding path string.
 */
namespace Obnevio.Workflow.Publishing
{
    public interface ITokenBindingProvider
    {
        string GetTokenBindingPath(string tokenName);

    }
}
