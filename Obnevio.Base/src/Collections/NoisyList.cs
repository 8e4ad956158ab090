namespace Obnevio.Collections
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// A list that raises an event for every item added to it or removed from it (replacing an
    /// item removes the old one and adds the new one; clearing removes each item).
    /// </summary>
    public class NoisyList<T> : Collection<T>
    {
        public delegate void ItemAddedEventHandler(object sender, ItemAddedEventArgs e);

        public delegate void ItemRemovedEventHandler(object sender, ItemRemovedEventArgs e);

        public event ItemAddedEventHandler ItemAdded;

        public event ItemRemovedEventHandler ItemRemoved;

        protected override void InsertItem(int index, T item)
        {
            // The event is raised after the list has changed, so handlers see the item in place.
            // An exception thrown by a handler does not undo the change.
            base.InsertItem(index, item);
            this.OnItemAdded(item);
        }

        protected override void SetItem(int index, T item)
        {
            // The old item is read before it is overwritten. Removed is raised before Added.
            T old = this[index];
            base.SetItem(index, item);
            this.OnItemRemoved(old);
            this.OnItemAdded(item);
        }

        protected override void RemoveItem(int index)
        {
            T old = this[index];
            base.RemoveItem(index);
            this.OnItemRemoved(old);
        }

        protected override void ClearItems()
        {
            // The items are copied before clearing because the Removed events run once the list is
            // already empty. They are raised in the former order.
            T[] old = new T[this.Count];
            this.CopyTo(old, 0);
            base.ClearItems();
            foreach (T item in old)
            {
                this.OnItemRemoved(item);
            }
        }

        protected virtual void OnItemAdded(T item)
        {
            if (this.ItemAdded != null)
            {
                this.ItemAdded(this, new ItemAddedEventArgs(item));
            }
        }

        protected virtual void OnItemRemoved(T item)
        {
            if (this.ItemRemoved != null)
            {
                this.ItemRemoved(this, new ItemRemovedEventArgs(item));
            }
        }

        public class ItemAddedEventArgs : EventArgs
        {
            public ItemAddedEventArgs(T item)
            {
                this.Item = item;
            }

            public T Item { get; private set; }
        }

        public class ItemRemovedEventArgs : EventArgs
        {
            public ItemRemovedEventArgs(T item)
            {
                this.Item = item;
            }

            public T Item { get; private set; }
        }
    }
}
