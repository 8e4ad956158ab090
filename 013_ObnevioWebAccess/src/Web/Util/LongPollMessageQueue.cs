using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Caching;

namespace Web.Util
{
    /// <summary>
    /// A message for the browser client, answered by the <c>LongPoll</c> handler.
    /// </summary>
    public class LongPollMessage
    {
        public string Key { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// The messages waiting for one session's client, and the long-poll requests waiting for them.
    /// </summary>
    public class LongPollMessageQueue
    {
        private readonly object m_sync = new object();
        private readonly List<LongPollMessage> m_messages = new List<LongPollMessage>();
        private readonly List<Action> m_listeners = new List<Action>();

        /// <summary>
        /// Returns the queue of the context's session, created on first use. It lives in the
        /// application cache as long as the session is used.
        /// </summary>
        public static LongPollMessageQueue GetLongPollQueue(HttpContext context)
        {
            string key = "Web.Util.LongPollMessageQueue:" + context.Session.SessionID;
            lock (typeof(LongPollMessageQueue))
            {
                LongPollMessageQueue queue = HttpRuntime.Cache[key] as LongPollMessageQueue;
                if (queue == null)
                {
                    queue = new LongPollMessageQueue();
                    HttpRuntime.Cache.Insert(key, queue, null, Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(Math.Max(context.Session.Timeout, 1)));
                }
                return queue;
            }
        }

        /// <summary>
        /// Queues the message and wakes the listeners.
        /// </summary>
        public void SendMessage(LongPollMessage message)
        {
            Action[] listeners;
            lock (m_sync)
            {
                m_messages.Add(message);
                listeners = m_listeners.ToArray();
            }
            foreach (Action listener in listeners)
            {
                listener();
            }
        }

        /// <summary>
        /// Takes every queued message, oldest first; the queue is empty afterwards.
        /// </summary>
        public List<LongPollMessage> GetMessages()
        {
            lock (m_sync)
            {
                List<LongPollMessage> messages = new List<LongPollMessage>(m_messages);
                m_messages.Clear();
                return messages;
            }
        }

        public void RegisterListener(Action listener)
        {
            lock (m_sync)
            {
                m_listeners.Add(listener);
            }
        }

        public void UnregisterListener(Action listener)
        {
            lock (m_sync)
            {
                m_listeners.Remove(listener);
            }
        }
    }
}
