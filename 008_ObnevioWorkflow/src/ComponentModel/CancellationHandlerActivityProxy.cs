/*
 * Proxy for CancellationHandlerActivity, hidden from the designer, with its child container
 * excluded from publishing.
 */
using System.Workflow.ComponentModel;
using Obnevio.ComponentModel;

namespace Obnevio.Workflow.ComponentModel
{
	[DesignerVisible(false)]
	[ProxyFor(typeof(CancellationHandlerActivity))]
	public class CancellationHandlerActivityProxy : CompositeActivityProxyEx
	{
		public CancellationHandlerActivityProxy()
		{
			PublishChildContainer = false;
		}
	}
}
