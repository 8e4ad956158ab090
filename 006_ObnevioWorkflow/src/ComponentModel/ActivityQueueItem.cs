/*
 * Pairs any data object with an ActivityQueueItemType tag; the class is marked Serializable, so
 * Data must itself be serializable when an item goes through binary serialization.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    [Serializable]
    public class ActivityQueueItem
    {
        #region Properties

        private Object data;
        private ActivityQueueItemType itemType;

        /// <summary>
        /// Leaves Data null and ItemType at the enum's default until they are set.
        /// </summary>
        public ActivityQueueItem()
        { }

        public ActivityQueueItem(Object data, ActivityQueueItemType itemType)
        {
            this.data = data;
            this.itemType = itemType;
        }

        public Object Data
        {
            get { return data; }
            set { data = value; }
        }

        public ActivityQueueItemType ItemType
        {
            get { return itemType; }
            set { itemType = value; }
        }

        #endregion Properties
    }
}
