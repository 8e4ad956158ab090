/*
 * Two read-only visibility flags: visible to children only, and visible to self.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public interface ISupportAdvancedReachability
    {
        bool VisibleToChildrenOnly { get; }

        bool VisibleToSelf { get; }
    }
}
