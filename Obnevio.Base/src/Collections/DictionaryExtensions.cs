namespace Obnevio.Collections
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Reading dictionaries.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// A read-only view of the dictionary (it shows later changes).
        /// </summary>
        public static ReadOnlyDictionary<TKey, TValue> AsReadOnly<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException("dictionary");
            }
            return new ReadOnlyDictionary<TKey, TValue>(dictionary);
        }

        /// <summary>
        /// The value of the key, or the default value when the key is not there.
        /// </summary>
        public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}
