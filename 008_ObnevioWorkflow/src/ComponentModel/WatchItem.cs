using System;
using System.Collections.Generic;
using System.Threading;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// An item which appears on the Workflow Debugger Watch Window.
    /// </summary>
    public class WatchItem
    {
        private static long idCounter = 0;
        private static readonly object historyLock = new object();

        private long id;
        private DateTime time = DateTime.UtcNow;

        private string name;
        private string key;
        private object value;
        private Type type;
        private List<WatchItem> previousItems = new List<WatchItem>();

        /// <summary>
        /// Do not instantiate this class from the UI.
        /// </summary>
        private WatchItem()
        {
            // Interlocked keeps ids unique when items are created on several threads at once.
            id = Interlocked.Increment(ref idCounter);
        }

        /// <summary>
        /// Create an item which appears on the Workflow Debugger Watch window.
        /// </summary>
        public static WatchItem Create(string name, object value)
        {
            return Create(name, value, value == null ? typeof(object) : value.GetType(), name, null);
        }

        /// <summary>
        /// Create an item which appears on the Workflow Debugger Watch window.
        /// </summary>
        public static WatchItem Create(string name, object value, Type valueType)
        {
            return Create(name, value, valueType, name, null);
        }

        /// <summary>
        /// Create an item which appears on the Workflow Debugger Watch window.
        /// </summary>
        public static WatchItem Create(string name, object value, Type valueType, string key, List<WatchItem> previousItems)
        {
            WatchItem item = new WatchItem();
            item.name = name;

            // Value types and strings skip this block and go straight to Convert.ToString below;
            // only reference types may need their collection contents flattened.
            if (value != null && !(value is ValueType) && !(value is string))
            {
                try
                {
                    if (value is System.Collections.IEnumerable && !(value is string))
                    {
                        string strValue = Convert.ToString(value);
                        // Convert.ToString falls back to Object.ToString, which returns the type
                        // name, so a match means the collection has no useful text of its own. A
                        // List<int> holding 1, 2 and 3 becomes "1; 2; 3".
                        if (value.GetType().ToString() == strValue)
                        {
                            // value does not have a good string representation.
                            // Convert as string representations of all items in the collection.
                            System.Collections.IEnumerable collection = value as System.Collections.IEnumerable;
                            List<object> objects = new List<object>();
                            if (collection != null)
                            {
                                // Enumerating runs the collection's own code and may throw; the
                                // catch below turns that into the displayed text instead of
                                // failing the watch.
                                foreach (object obj in collection)
                                {
                                    objects.Add(obj);
                                }
                            }
                            value = String.Join("; ", objects);
                        }
                        else
                        {
                            value = strValue;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // if anything goes wrong, at least display the message in the field
                    value = ex.Message;
                    ExceptionHandler.DiagnosticException(ex);
                }
            }

            // Value is always kept as a string snapshot (empty for null), so later changes to the
            // watched object do not show up in history.
            item.value = Convert.ToString(value);
            item.type = valueType;
            item.key = key;

            // An empty or null key falls back to the name, so keying only by name needs no
            // explicit key.
            if (String.IsNullOrEmpty(item.key))
            {
                item.key = name;
            }

            if (previousItems != null)
            {
                // The caller's list is copied, so later changes to it do not affect this item.
                item.previousItems.AddRange(previousItems);
            }

            return item;
        }

        /// <summary>
        /// An automatically generated unique identifier for the item.  
        /// </summary>
        public long Id
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// The time in UTC when the item was evaluated.
        /// </summary>
        public DateTime TimestampUTC
        {
            get
            {
                return time;
            }
        }

        /// <summary>
        /// The name of the item to be displayed on the watch window.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// The item's key.  Items with the same key are considered the same item and so will have a previous items list.
        /// The key is by default equal to the item name, but can be modified by the developer.
        /// </summary>
        public string Key
        {
            get
            {
                return key;
            }
        }

        /// <summary>
        /// The item's value.
        /// </summary>
        public object Value
        {
            get
            {
                return value;
            }
        }

        /// <summary>
        /// The type of the item's value.
        /// </summary>
        public Type ValueType
        {
            get
            {
                return type;
            }
        }

        /// <summary>
        /// Moves the whole chain onto this item so only the newest item holds history. With
        /// previous history [a] and previous item b, this item gets [a, b] in oldest-first order,
        /// and b's own list is emptied so each item appears once.
        /// </summary>
        internal void SetAsNewTop(WatchItem previousItem)
        {
            lock (historyLock)
            {
                previousItems.AddRange(previousItem.previousItems);
                previousItems.Add(previousItem);
                previousItem.previousItems.Clear();
            }
        }

        /// <summary>
        /// Any items created prior to this one which have the same key.
        /// </summary>
        public ICollection<WatchItem> PreviousItems
        {
            get
            {
                lock (historyLock)
                {
                    return new List<WatchItem>(previousItems).AsReadOnly();
                }
            }
        }

        /// <summary>
        /// The same as (PreviousItems == null || PreviousItems.Count == 0).
        /// </summary>
        public bool HasNoHistory
        {
            get
            {
                // The list is created with the field and never replaced, so the null check never
                // triggers here.
                return previousItems == null || previousItems.Count == 0;
            }
        }
    }

    /// <summary>
    /// A group of <see cref="WatchItem"/>s which all were evaluated at the same time.
    /// </summary>
    public class WatchItemRun
    {
        private DateTime runtime = DateTime.UtcNow;
        // must lock before using
        private Dictionary<string, WatchItem> items = new Dictionary<string, WatchItem>();

        private ReaderWriterLockSlim itemLock = new ReaderWriterLockSlim();

        /// <summary>
        /// Create a new run with the Watch Items.
        /// </summary>
        public WatchItemRun()
        {
        }

        /// <summary>
        /// The time at which the Watch Items are scheduled to be evaluated in UTC.
        /// </summary>
        public DateTime TimestampUTC
        {
            get
            {
                return runtime;
            }
        }

        /// <summary>
        /// Add a watch item to the current run.
        /// </summary>
        public void AddWatchItem(WatchItem item)
        {
            itemLock.EnterWriteLock();

            try
            {
                // Items with a null key cannot be stored in the dictionary, so they are dropped
                // without error.
                if (item.Key != null)
                {
                    WatchItem previousItem = null;
                    if (items.TryGetValue(item.Key, out previousItem))
                    {
                        // The new item takes over the old one's history before replacing it,
                        // keeping one dictionary entry per key.
                        item.SetAsNewTop(previousItem);
                        items[item.Key] = item;
                    }
                    else
                    {
                        items[item.Key] = item;
                    }
                }
            }
            finally
            {
                itemLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// A list of values evaluated for the activity tree in this run.
        /// </summary>
        public IEnumerable<WatchItem> GetValues()
        {
            itemLock.EnterReadLock();

            try
            {
                // A copy is returned so callers can enumerate after the read lock is released
                // without racing AddWatchItem.
                return new List<WatchItem>(items.Values);
            }
            finally
            {
                itemLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Formats the run time in the local time zone.
        /// </summary>
        public override string ToString()
        {
            return StringConvert.GetShortDateTimeStringWithSeconds(runtime.ToLocalTime(), null);
        }
    }
}
