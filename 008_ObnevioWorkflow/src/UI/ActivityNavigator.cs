using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Moves the keyboard focus between the activities of a canvas. Children of collapsed
    /// composites are not visited. Where no activity lies in the asked direction the starting
    /// activity is returned, so the selection never becomes empty.
    /// </summary>
    public static class ActivityNavigator
    {
        public static IActivityUI GetNextActivity(IActivityUI startingPoint, ActivityNavigationType action)
        {
            if (startingPoint == null)
            {
                return null;
            }
            IActivityUI result;
            switch (action)
            {
                case ActivityNavigationType.NextActivity:
                    result = GetInOrder(startingPoint, 1);
                    break;
                case ActivityNavigationType.PreviousActivity:
                    result = GetInOrder(startingPoint, -1);
                    break;
                case ActivityNavigationType.NextHorizontalSibling:
                    result = GetSibling(startingPoint, Orientation.Horizontal, 1);
                    break;
                case ActivityNavigationType.PreviousHorizontalSibling:
                    result = GetSibling(startingPoint, Orientation.Horizontal, -1);
                    break;
                case ActivityNavigationType.SkipHorizontalSiblings:
                    result = GetBelow(startingPoint);
                    break;
                case ActivityNavigationType.PreviousSkipHorizontalSiblings:
                    result = GetAbove(startingPoint);
                    break;
                case ActivityNavigationType.SkipVerticalSiblings:
                    result = GetBeside(startingPoint, 1);
                    break;
                case ActivityNavigationType.PreviousSkipVerticalSiblings:
                    result = GetBeside(startingPoint, -1);
                    break;
                default:
                    result = null;
                    break;
            }
            return result ?? startingPoint;
        }

        /// <summary>
        /// The activity before (-1) or after (1) the start in the order the canvas lists them:
        /// a composite comes before its children. The order wraps around at both ends.
        /// </summary>
        private static IActivityUI GetInOrder(IActivityUI start, int step)
        {
            IActivityUI root = start;
            while (root.Parent != null)
            {
                root = root.Parent;
            }
            List<IActivityUI> all = new List<IActivityUI>();
            AddInOrder(root, all);
            int index = all.IndexOf(start);
            if (index < 0)
            {
                return null;
            }
            return all[(index + step + all.Count) % all.Count];
        }

        private static void AddInOrder(IActivityUI activity, List<IActivityUI> all)
        {
            all.Add(activity);
            foreach (IActivityUI child in GetVisibleChildren(activity))
            {
                AddInOrder(child, all);
            }
        }

        private static ReadOnlyCollection<IActivityUI> GetVisibleChildren(IActivityUI activity)
        {
            ICompositeActivityUI composite = activity as ICompositeActivityUI;
            if (composite == null || !composite.IsExpanded || composite.Children == null)
            {
                return new ReadOnlyCollection<IActivityUI>(new IActivityUI[0]);
            }
            return composite.Children;
        }

        /// <summary>
        /// The sibling beside the activity in a parent laid out in the orientation; null when
        /// the parent is laid out the other way or the activity is the last (first) one.
        /// </summary>
        private static IActivityUI GetSibling(IActivityUI activity, Orientation orientation, int step)
        {
            ICompositeActivityUI parent = activity.Parent;
            if (parent == null || parent.Orientation != orientation)
            {
                return null;
            }
            int index = parent.Children.IndexOf(activity) + step;
            return index >= 0 && index < parent.Children.Count ? parent.Children[index] : null;
        }

        /// <summary>
        /// Down: into an expanded composite, else to the next activity of the enclosing
        /// sequence; the branches beside a branch are skipped.
        /// </summary>
        private static IActivityUI GetBelow(IActivityUI start)
        {
            ReadOnlyCollection<IActivityUI> children = GetVisibleChildren(start);
            if (children.Count > 0)
            {
                return children[0];
            }
            for (IActivityUI current = start; current.Parent != null; current = current.Parent)
            {
                IActivityUI next = GetSibling(current, Orientation.Vertical, 1);
                if (next != null)
                {
                    return next;
                }
            }
            return null;
        }

        /// <summary>
        /// Up: to the last activity shown above in the enclosing sequence (inside an expanded
        /// composite, its deepest last child), else to the parent.
        /// </summary>
        private static IActivityUI GetAbove(IActivityUI start)
        {
            if (start.Parent == null)
            {
                return null;
            }
            IActivityUI previous = GetSibling(start, Orientation.Vertical, -1);
            if (previous == null)
            {
                return start.Parent;
            }
            ReadOnlyCollection<IActivityUI> children = GetVisibleChildren(previous);
            while (children.Count > 0)
            {
                ICompositeActivityUI composite = (ICompositeActivityUI)previous;
                previous = composite.Orientation == Orientation.Vertical ? children[children.Count - 1] : children[0];
                children = GetVisibleChildren(previous);
            }
            return previous;
        }

        /// <summary>
        /// Right (1) or left (-1): to the next branch of the nearest parent laid out
        /// horizontally; the activities above and below in the same branch are skipped.
        /// </summary>
        private static IActivityUI GetBeside(IActivityUI start, int step)
        {
            for (IActivityUI current = start; current.Parent != null; current = current.Parent)
            {
                IActivityUI beside = GetSibling(current, Orientation.Horizontal, step);
                if (beside != null)
                {
                    return beside;
                }
            }
            return null;
        }
    }
}
