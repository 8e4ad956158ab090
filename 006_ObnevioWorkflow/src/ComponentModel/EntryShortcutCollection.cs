/*
 * Groups EntryShortcut objects by subscription Guid. Each subscription gets one list, created on
 * its first add and dropped when its last shortcut is removed, so a removal never leaves an empty
 * list behind. Lookups for unknown ids return an empty sequence, and removals or clears for them
 * do nothing. The type is registered as an attached dependency property so that a workflow can
 * carry it.
 */
using System;
using System.Collections.Generic;
using System.Workflow.ComponentModel;

namespace Obnevio.Workflow.ComponentModel
{
    [Serializable]
    public class EntryShortcutCollection
    {

        /// <summary>
        /// Keys are subscription ids. A list may hold duplicates because the add methods never
        /// check for them.
        /// </summary>
        Dictionary<Guid, List<EntryShortcut>> collection = new Dictionary<Guid, List<EntryShortcut>>();

        public const string EntryShortcutCollectionPropertyName = "EntryShortcutCollection";

        public static readonly DependencyProperty EntryShortcutCollectionProperty;
        static EntryShortcutCollection()
        {
            EntryShortcutCollectionProperty = DependencyProperty.RegisterAttached(EntryShortcutCollectionPropertyName, typeof(EntryShortcutCollection), typeof(EntryShortcutCollection));
        }

        /// <param name="subscriptionId"></param>
        /// <param name="shortcut"></param>
        public void AddShortcut(Guid subscriptionId, EntryShortcut shortcut)
        {
            List<EntryShortcut> list = null;
            if (!collection.TryGetValue(subscriptionId, out list))
            {
                list = new List<EntryShortcut>();
                collection[subscriptionId] = list;
            }
            list.Add(shortcut);
        }

        /// <param name="subscriptionId"></param>
        /// <param name="shortcuts"></param>
        public void AddShortcut(Guid subscriptionId, IEnumerable<EntryShortcut> shortcuts)
        {
            List<EntryShortcut> list = null;
            if (!collection.TryGetValue(subscriptionId, out list))
            {
                list = new List<EntryShortcut>();
                collection[subscriptionId] = list;
            }
            list.AddRange(shortcuts);
        }

        /// <param name="subscriptionId"></param>
        /// <param name="shortcut"></param>
        public void RemoveShortuct(Guid subscriptionId, EntryShortcut shortcut)
        {
            List<EntryShortcut> list = null;
            if (collection.TryGetValue(subscriptionId, out list))
            {
                // List.Remove uses Equals, and EntryShortcut does not override it, so only the
                // very instance that was added is removed, not another one with the same id.
                list.Remove(shortcut);
                if (list.Count == 0)
                {
                    collection.Remove(subscriptionId);
                }
            }
        }


        /// <param name="subscriptionId"></param>
        public IEnumerable<EntryShortcut> GetShortucts(Guid subscriptionId)
        {
            List<EntryShortcut> list = null;
            if (!collection.TryGetValue(subscriptionId, out list))
            {
                list = new List<EntryShortcut>();
            }
            // For a known id this is the stored list itself, so later adds and removes show
            // through it. An unknown id gets a fresh list that is never stored.
            return list;
        }

        /// <param name="subscriptionId"></param>
        public void ClearShortcuts(Guid subscriptionId)
        {
            collection.Remove(subscriptionId);
        }
    }
}
