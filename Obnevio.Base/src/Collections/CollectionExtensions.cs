namespace Obnevio.Collections
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// What adding an entry does when its key is already there.
    /// </summary>
    public enum DuplicateKeyResolution
    {
        /// <summary>Throw an ArgumentException.</summary>
        ExceptionAlways,

        /// <summary>Replace the entry with the new one.</summary>
        AddNew,
    }

    /// <summary>
    /// Comparisons of collections.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// True when both hold the same items: in the same order with orderMatters, else in any
        /// order (each item as many times). Two nulls are the same; null and a collection are not.
        /// </summary>
        public static bool HasSameContents<T>(this IEnumerable<T> first, IEnumerable<T> second, bool orderMatters)
        {
            if (first == null || second == null)
            {
                return first == null && second == null;
            }
            if (orderMatters)
            {
                return first.SequenceEqual(second);
            }
            List<T> rest = second.ToList();
            foreach (T item in first)
            {
                if (!rest.Remove(item))
                {
                    return false;
                }
            }
            return rest.Count == 0;
        }

        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> entries)
        {
            AddRange(dictionary, entries, DuplicateKeyResolution.ExceptionAlways);
        }

        /// <summary>
        /// Adds the entries; a null collection adds nothing.
        /// </summary>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> entries, DuplicateKeyResolution resolution)
        {
            if (entries == null)
            {
                return;
            }
            foreach (KeyValuePair<TKey, TValue> entry in entries)
            {
                if (resolution == DuplicateKeyResolution.AddNew)
                {
                    dictionary[entry.Key] = entry.Value;
                }
                else
                {
                    dictionary.Add(entry.Key, entry.Value);
                }
            }
        }
    }
}
