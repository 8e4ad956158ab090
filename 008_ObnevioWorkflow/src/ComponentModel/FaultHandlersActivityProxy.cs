/*
 * Proxies a fault-handlers container that accepts fault handler proxies as children and does not
 * publish its child container.
 */
using System.Resources;
using System.Workflow.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Workflow;
using Obnevio.Workflow.Publishing;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.ComponentModel
{
    [ProxyFor(typeof(FaultHandlersActivity))]
    [DesignerVisible(false)]
    public class FaultHandlersActivityProxy : CompositeActivityProxyEx
    {
        public FaultHandlersActivityProxy()
        {
            this.AddAllowedChildType(typeof(FaultHandlerActivityProxy));
            this.PublishChildContainer = false;
        }
    }
}
