using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.SessionState;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Common.Search
{
    /// <summary>Where a quick search looks.</summary>
    [Flags]
    public enum SearchTypeFlags
    {
        None = 0,
        Text = 1,
        Fields = 2,
        Name = 4,
        Annotations = 8
    }

    /// <summary>The searches a session has run, by handle, so their results can be paged and opened.</summary>
    public class SearchCache : IDisposable
    {
        class Entry
        {
            public LFSearch Search;
            public SearchInfo Info;
            public DateTime Started;
        }

        readonly Dictionary<string, Entry> m_searches = new Dictionary<string, Entry>();

        public static SearchCache GetCache(HttpSessionState session)
        {
            return WebAccessSession.GetSessionObject(session).SearchCache;
        }

        /// <summary>Runs the search (waiting for it when asked) and returns its handle.</summary>
        public string BeginSearch(LFSearch search, bool wait, SearchInfo info)
        {
            foreach (Match field in Regex.Matches(search.Command ?? "", @"\{\[[^\]]*\]:\[([^\]]+)\]"))
            {
                if (!info.SearchedFields.Contains(field.Groups[1].Value))
                {
                    info.SearchedFields.Add(field.Groups[1].Value);
                }
            }
            search.BeginSearch(wait);
            string handle = Guid.NewGuid().ToString("N");
            lock (m_searches)
            {
                m_searches[handle] = new Entry { Search = search, Info = info, Started = DateTime.Now };
            }
            return handle;
        }

        Entry Find(string handle)
        {
            lock (m_searches)
            {
                Entry entry;
                if (handle == null || !m_searches.TryGetValue(handle, out entry))
                {
                    throw new KeyNotFoundException("The search has expired; run it again.");
                }
                return entry;
            }
        }

        public bool HasSearch(string handle)
        {
            lock (m_searches)
            {
                return handle != null && m_searches.ContainsKey(handle);
            }
        }

        public LFSearch GetSearch(string handle)
        {
            return Find(handle).Search;
        }

        /// <summary>The search, provided it was started at or after the given time (else it is stale).</summary>
        public LFSearch GetSearch(string handle, DateTime startedAfter)
        {
            Entry entry = Find(handle);
            if (entry.Started < startedAfter)
            {
                throw new KeyNotFoundException("The search has expired; run it again.");
            }
            return entry.Search;
        }

        public SearchInfo GetSearchInfo(string handle)
        {
            return Find(handle).Info;
        }

        internal void Clear()
        {
            lock (m_searches)
            {
                m_searches.Clear();
            }
        }

        /// <summary>Forgets one search (its results are no longer wanted).</summary>
        public void Dispose(string handle)
        {
            lock (m_searches)
            {
                if (handle != null)
                {
                    m_searches.Remove(handle);
                }
            }
        }

        public void Dispose()
        {
            Clear();
        }
    }
}

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>What a search was run on: the fields its query names, and fields added to its listing.</summary>
    public class SearchInfo
    {
        public SearchInfo()
        {
            SearchedFields = new List<string>();
            ExtraSearchedFields = new List<string>();
        }

        public List<string> SearchedFields { get; private set; }
        public List<string> ExtraSearchedFields { get; private set; }
    }
}
