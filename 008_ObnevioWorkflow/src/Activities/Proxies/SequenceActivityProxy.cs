using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Serialization;
using Obnevio.ComponentModel;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.Activities.Proxies
{
	#region class SequenceActivityProxy

	/// <summary>
	/// This activity allows steps to be sequenced
	/// </summary>
	[ProxyFor(typeof(System.Workflow.Activities.SequenceActivity))]
	[CommonWorkflowCategoryAttribute("CategoryFlowControl")]
    [SRDescriptionAttribute("SequenceActivity_Desc")]
    [SRDisplayName("SequenceActivity_Name")]
	[SRBitmap("SequenceIcon")]
    [HelpTopic("Sequence")]
    [BlankSummary]
	public class SequenceActivityProxy : CompositeActivityProxyEx
	{
		#region public SequenceActivityProxy()

		/// <summary>Constructor.</summary>
		public SequenceActivityProxy()
		{
		}

		#endregion
	}	
	
	#endregion
}
