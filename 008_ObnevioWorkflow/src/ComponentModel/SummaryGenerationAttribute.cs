/*
 * Base for attributes on classes or properties that turn a value into designer summary text.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
	public abstract class SummaryGenerationAttribute : Attribute
	{
		public abstract string GetSummary(ActivitySummaryContext context);
	}
}
