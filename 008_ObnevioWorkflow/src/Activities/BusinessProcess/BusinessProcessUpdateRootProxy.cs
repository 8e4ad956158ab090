/*
 * Declares two design-time proxy classes that are hidden from the designer. One is an empty proxy
 * deriving from ActivityProxyEx. The other is a composite proxy bound through a ProxyFor type-name
 * string to a root sequence activity. It always reports sequential child execution and publishes
 * only through the base implementation.
 */
using Obnevio.ComponentModel;
using Obnevio.Serialization;
using Obnevio.Workflow.ComponentModel;
using System;

namespace Obnevio.Workflow.Activities.BusinessProcess
{
	[DesignerVisible(false)]
	class BusinessProcessRootUpdateProxy : ActivityProxyEx
	{
		public BusinessProcessRootUpdateProxy()
		{
		}
	}

	[DesignerVisible(false)]
	[ProxyFor("Obnevio.Workflow.Activities.BusinessProcess.BusinessProcessRootSequence, Obnevio.Workflow.Activities.83, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda")]
	public class BusinessProcessRootSequenceProxy : CompositeActivityProxyEx
	{
		private const string EntryInformationPropertyName = "EntryInformation";

		[System.ComponentModel.Browsable(false)]
		public override ChildrenExecutionStyle ExecutionStyle
		{
			get
			{
				return ChildrenExecutionStyle.Sequential;
			}
		}

		public override void Publish(IWorkflowProxyPublisher publisher)
		{
			base.Publish(publisher);
		}
	}
}
