/*
 * Contract that receives an IActivityProxyEx to set proxy tokens.
 */
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI.FieldControls
{
    public interface IHaveTokenMenus
    {
        void SetProxyTokens(IActivityProxyEx proxy);
    }
}
