/*
 * Builds the designer summary for a ResultSetSize value by picking the first-row, limited-rows or
 * all-rows message, which the constructor loads from resources.
 */
using System;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.Activities.Common
{
	public class ResultSetSizeSummaryAttribute : SummaryGenerationAttribute
	{
		public ResultSetSizeSummaryAttribute()
		{
			this.FirstRow = Resources.ResultSetSize_Summary_FirstRow;
			this.LimitedRows = Resources.ResultSetSize_Summary_LimitedRows;
			this.AllRows = Resources.ResultSetSize_Summary_AllRows;
		}

		/// <summary>
		/// Setters are protected so derived attributes can supply their own messages.
		/// </summary>
		public string FirstRow { get; protected set; }
		public string LimitedRows { get; protected set; }
		public string AllRows { get; protected set; }

		public override string GetSummary(ActivitySummaryContext context)
		{
			ResultSetSize resultSetSize = context.Value as ResultSetSize;
			if (resultSetSize != null)
			{
				if (resultSetSize.Rows == ResultSetSizeType.ReturnFirstRow)
				{
					return FirstRow;
				}
				else if (resultSetSize.Rows == ResultSetSizeType.ReturnLimitedRows)
				{
					// LimitedRows is a format string filled with the display form of the count.
					return String.Format(LimitedRows, resultSetSize.CountWithTokens);
				}
				return AllRows;
			}
			// Null, or a value of any other type, gives an empty summary.
			return string.Empty;
		}
	}
}
