/*
 * Visibility choices for retrieval; All is zero and the other values are distinct powers of two.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public enum RetrievalFlags
    {
        All = 0,
        VisibleToSelf = 1,
        VisibleToOthers = 2,
        VisibleToChildren = 4,
    }
}
