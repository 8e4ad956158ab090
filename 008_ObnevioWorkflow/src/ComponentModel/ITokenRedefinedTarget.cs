/*
 * Extends the token-rename target with a callback for redefined tokens.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public interface ITokenRedefinedTarget : ITokenRenamedTarget
    {
        void OnTokenRedefined(RenamedToken tokenDefinition, IActivityProxyEx source);
    }
}
