/*
 * Hidden proxy for CompensationHandlerActivity; its constructor turns off publishing of the child
 * container.
 */
using System.Workflow.ComponentModel;
using Obnevio.ComponentModel;

namespace Obnevio.Workflow.ComponentModel
{
	[DesignerVisible(false)]
	[ProxyFor(typeof(CompensationHandlerActivity))]
	public class CompensationHandlerActivityProxy : CompositeActivityProxyEx
	{
		public CompensationHandlerActivityProxy()
		{
			PublishChildContainer = false;
		}
	}
}
