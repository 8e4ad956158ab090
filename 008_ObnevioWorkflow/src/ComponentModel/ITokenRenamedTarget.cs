/*
 * A callback that receives a token rename: old and new names, source proxy, part and data.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public interface ITokenRenamedTarget
    {
        void OnTokenRenamed(string oldName, string newName, IActivityProxyEx source, TokenRenamedPart part, object data);
    }
}
