using System;
using Obnevio;

namespace Obnevio.Workflow.ComponentModel
{
	/// <summary>
	/// Provides data for events about a workflow's rules.
	/// </summary>
	public class WorkflowRulesEventArgs : Obnevio.EventArgs<string>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WorkflowRulesEventArgs"/> class.
		/// </summary>
		/// <param name="workflowName">The name of the workflow</param>
		public WorkflowRulesEventArgs(string workflowName) : base(workflowName)
		{
		}

		/// <summary>
		/// Gets the name of the workflow
		/// </summary>
		public string WorkflowName
		{
			// The workflow name is kept as the single value of the base event data, so this
			// property is only a named view of that value.
			get { return base.Value; }
		}
	}
}
