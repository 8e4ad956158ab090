using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Xml.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Says how a composite runs its children, so the canvas knows how to lay them out and connect
    /// them.
    /// </summary>
    public enum ChildrenExecutionStyle
    {
        /// <summary>Not a composite activity.</summary>
        NonComposite,
        /// <summary>Children are executed in order, one after another.</summary>
        Sequential,
        /// <summary>Children are executed in parallel.</summary>
        Parallel,
        /// <summary>Children are executed like a switch-statement.</summary>
        Conditional,
        /// <summary>Children are repeatedly executed.</summary>
        Loop,
        /// <summary>
        /// Children wait on events instead of running in a fixed order.
        /// </summary>
        Event,
        /// <summary>The style is not known (a stub of a missing activity).</summary>
        Unknown,
        /// <summary>Stands for every style (tokens of the root, which has no parent).</summary>
        All
    }

    public interface ICompositeActivityUI : IActivityUI, IDisposable, IXmlSerializable
    {
        #region Properties

        /// <returns>A readonly list of the contained activities.</returns>
        ReadOnlyCollection<IActivityUI> Children { get; }

        /// <returns>A readonly list of the drop zones available for insert/drag and drop.</returns>
        ReadOnlyCollection<IDropZone> DropZones { get; }

        /// <returns>The orientation of our child auto-layout.</returns>
        Orientation Orientation { get; set; }

        /// <returns>Whether the activity is expanded or collapsed.</returns>
        /// <remarks>Support of expanding/collapsing activities is optional.</remarks>
        bool IsExpanded { get; set; }

        #endregion

        #region Methods

        /// <summary>Adds the given child at the given zero-relative index, updates the size of the parent activity, and updates the z-order.</summary>
        void AddChild(IActivityUI child, int index);

        /// <summary>
        /// Removing a child also updates the parent's size and its drop zones.
        /// </summary>
        void RemoveChild(IActivityUI child);

        void MoveChild(IActivityUI child, int newIndex);

        /// <summary>
        /// Recalculates where the children go and the parent's size after they change.
        /// </summary>
        void UpdateLayout();

        /// <summary>
        /// Turns a point on the canvas into the child index where an activity would be inserted.
        /// </summary>
        int GetInsertIndex(Point point);

        #endregion
    }
}
