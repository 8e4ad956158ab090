using System.Collections.Generic;
using System.Text.RegularExpressions;
using DiffPlex;
using DiffPlex.Model;

namespace Obnevio.WebAccess.Common
{
    /// <summary>
    /// Line-by-line comparison of two texts (the lines are split at '\n').
    /// </summary>
    public static class SimpleDiff
    {
        /// <summary>
        /// One changed block: from line <c>StartA</c> of the first text <c>deletedA</c> lines were
        /// replaced by <c>insertedB</c> lines starting at line <c>StartB</c> of the second text
        /// (0-based).
        /// </summary>
        public struct DiffItem
        {
            public int StartA;
            public int StartB;
            public int deletedA;
            public int insertedB;
        }

        public static DiffItem[] DiffText(string textA, string textB)
        {
            return DiffText(textA, textB, false, false, false);
        }

        /// <param name="trimSpace">leading and trailing blanks of a line are ignored</param>
        /// <param name="ignoreSpace">every run of blanks counts as one blank</param>
        /// <param name="ignoreCase">upper and lower case count as the same</param>
        public static DiffItem[] DiffText(string textA, string textB, bool trimSpace, bool ignoreSpace, bool ignoreCase)
        {
            DiffResult result = Differ.Instance.CreateCustomDiffs(textA ?? string.Empty, textB ?? string.Empty, false, false, text =>
            {
                string[] lines = text.Replace("\r", string.Empty).Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    if (trimSpace)
                    {
                        lines[i] = lines[i].Trim();
                    }
                    if (ignoreSpace)
                    {
                        lines[i] = Regex.Replace(lines[i], @"\s+", " ");
                    }
                    if (ignoreCase)
                    {
                        lines[i] = lines[i].ToLowerInvariant();
                    }
                }
                return lines;
            });

            List<DiffItem> items = new List<DiffItem>();
            foreach (DiffBlock block in result.DiffBlocks)
            {
                items.Add(new DiffItem { StartA = block.DeleteStartA, StartB = block.InsertStartB, deletedA = block.DeleteCountA, insertedB = block.InsertCountB });
            }
            return items.ToArray();
        }
    }
}
