namespace Obnevio.Collections
{
    using System.Collections.Generic;

    /// <summary>
    /// A read-only view of a dictionary; it shows later changes of the dictionary it wraps.
    /// </summary>
    public class ReadOnlyDictionary<TKey, TValue> : System.Collections.ObjectModel.ReadOnlyDictionary<TKey, TValue>
    {
        public ReadOnlyDictionary(IDictionary<TKey, TValue> dictionary)
            : base(dictionary)
        {
        }
    }
}
