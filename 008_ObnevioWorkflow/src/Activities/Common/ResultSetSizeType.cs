/*
 * Options for how many rows of a result set to return.
 */
namespace Obnevio.Workflow.Activities.Common
{
    public enum ResultSetSizeType
    {
        ReturnFirstRow,
        ReturnAllRows,
        ReturnLimitedRows
    }
}
