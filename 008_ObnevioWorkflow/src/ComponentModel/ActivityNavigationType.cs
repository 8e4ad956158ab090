/*
 * Directions for moving between activities: next or previous, to a sibling, or skipping horizontal
 * or vertical siblings.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public enum ActivityNavigationType
    {
        NextActivity,
        PreviousActivity,
        NextHorizontalSibling,
        PreviousHorizontalSibling,
        SkipHorizontalSiblings,
        PreviousSkipHorizontalSiblings,
        SkipVerticalSiblings,
        PreviousSkipVerticalSiblings
    }
}
