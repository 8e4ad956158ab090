/*
 * Hidden proxy for CompensatableSequenceActivity that keeps all composite proxy behaviour
 * unchanged.
 */
using System.Workflow.Activities;
using Obnevio.ComponentModel;

namespace Obnevio.Workflow.ComponentModel
{
	[DesignerVisible(false)]
	[ProxyFor(typeof(CompensatableSequenceActivity))]
	public class CompensatableSequenceActivityProxy : CompositeActivityProxyEx
	{		
	}
}
