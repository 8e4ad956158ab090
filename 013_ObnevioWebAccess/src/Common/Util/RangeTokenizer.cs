using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>Page ranges as the user types them: "1-3,5,8-".</summary>
    public static class RangeTokenizer
    {
        /// <summary>The pages of a range, in the order given; an open end ("8-") stops at <paramref name="lastPage"/>.</summary>
        public static List<int> GetPages(string range, int lastPage)
        {
            List<int> pages = new List<int>();
            // Both ',' and ';' separate parts, empty parts such as "1,,2" are skipped, and a null
            // range gives no pages.
            foreach (string part in (range ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string token = part.Trim();
                int dash = token.IndexOf('-');
                if (dash < 0)
                {
                    // Text that is not a number throws FormatException, and a number outside the
                    // int range throws OverflowException.
                    pages.Add(int.Parse(token, CultureInfo.InvariantCulture));
                    continue;
                }
                // A leading dash starts at page 1, so "-3" gives 1, 2, 3.
                int first = dash == 0 ? 1 : int.Parse(token.Substring(0, dash), CultureInfo.InvariantCulture);
                string end = token.Substring(dash + 1).Trim();
                int last = end.Length == 0 ? lastPage : int.Parse(end, CultureInfo.InvariantCulture);
                // A reversed range such as "5-3" throws, while "3-3" gives page 3.
                if (last < first)
                {
                    throw new FormatException("Invalid page range '" + token + "'.");
                }
                // Pages are neither sorted nor deduplicated here, so "3,1-3" gives 3, 1, 2, 3.
                for (int page = first; page <= last; page++)
                {
                    pages.Add(page);
                }
            }
            return pages;
        }

        public static List<int> GetPages(string range)
        {
            // With lastPage 0, an open end such as "8-" throws, because 0 < 8.
            return GetPages(range, 0);
        }

        /// <summary>The shortest range text of the pages, e.g. {1,2,3,5} gives "1-3,5".</summary>
        public static string ConvertListToRange(IEnumerable<int> pages)
        {
            // Duplicates are dropped and the pages sorted, so the input order has no effect. Empty
            // input gives "".
            List<int> sorted = pages.Distinct().OrderBy(p => p).ToList();
            List<string> parts = new List<string>();
            for (int i = 0; i < sorted.Count; i++)
            {
                int start = sorted[i];
                while (i + 1 < sorted.Count && sorted[i + 1] == sorted[i] + 1)
                {
                    i++;
                }
                parts.Add(start == sorted[i] ? start.ToString(CultureInfo.InvariantCulture) : start + "-" + sorted[i]);
            }
            return string.Join(",", parts);
        }
    }

    /// <summary>Whether a typed page range is valid, and why not.</summary>
    public class PageRangeObject
    {
        public bool Valid { get; set; }
        public string Message { get; set; }
        public List<int> Pages { get; set; }
    }

    public static class PageRangeHelper
    {
        /// <summary>Checks a range against the page count; the pages come back sorted, each once.</summary>
        public static PageRangeObject GetSortedPageRange(string range, int pageCount)
        {
            try
            {
                List<int> pages = RangeTokenizer.GetPages(range, pageCount).Distinct().OrderBy(p => p).ToList();
                if (pages.Count == 0 || pages[0] < 1 || pages[pages.Count - 1] > pageCount)
                {
                    return new PageRangeObject { Valid = false, Message = string.Format(StringTable.GetString("PAGE_RANGE_EXCEEDED"), pageCount) };
                }
                return new PageRangeObject { Valid = true, Message = string.Empty, Pages = pages };
            }
            catch (FormatException)
            {
                return new PageRangeObject { Valid = false, Message = StringTable.GetString("PAGE_RANGE_INVALID") };
            }
        }
    }
}
