using System;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Used by the change subscription event source to update the entryId for thatchangesubscription
    /// </summary>
    [Serializable]
    public class EntryShortcut : IComparable<int>, IComparable
    {
        private int entryShortcutId;

        public EntryShortcut()
        {
        }

        /// <param name="shortcutId"></param>
        public EntryShortcut(int shortcutId)
        {
            entryShortcutId = shortcutId;
        }

        public int EntryShortcutId
        {
            get
            {
                return entryShortcutId;
            }
            set
            {
                entryShortcutId = value;
            }
        }

        #region IComparable<int> Members

        /// <param name="obj"></param>
        public int CompareTo(object obj)
        {
            // Another EntryShortcut compares by its id; otherwise compares against the boxed
            // argument, so the result depends on Int32.CompareTo(object): an int compares by
            // value, null sorts after it, and any other type throws.
            EntryShortcut otherShortcut = obj as EntryShortcut;
            if (otherShortcut != null)
                return entryShortcutId.CompareTo(otherShortcut.entryShortcutId);
            return entryShortcutId.CompareTo(obj);
        }

        /// <param name="other"></param>
        public int CompareTo(int other)
        {
            return entryShortcutId.CompareTo(other);
        }

        #endregion
    }
}
