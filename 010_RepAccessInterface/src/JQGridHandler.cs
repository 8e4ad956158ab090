/*
 * Builds a jqGrid response from an in-memory list: Process passes the request and list to
 * GridHandler, which works out record and page counts, clamps the page, copies any reservation
 * into userdata and wraps each item as a row keyed by its public ID field. When a field name and
 * search string are both given, items whose field fails the regex are dropped and, without a
 * request Total, the counts are redone. The nested jqCompare orders items by a named public field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;
using WebAdminResources.Properties;

public class JqGridHandler
{
    /// <summary>
    /// This function handles one Jq grid request in a uniform manner.
    /// </summary>
    /// <typeparam name="RowType">Data being handled</typeparam>
    /// <param name="_jdata">jQgrid data parameters</param>
    /// <param name="list">data to display</param>
    /// <returns></returns>
    public JqGrid<RowType> Process<RowType>(JqRequestData _jdata, List<RowType> list)
    {
        return GridHandler(_jdata, list);
    }

    private JqGrid<RowType> GridHandler<RowType>(JqRequestData _jdata, List<RowType> list)
    {
        JqGrid<RowType> gridData = new JqGrid<RowType>();

        // A nonzero Total from the request wins; zero falls back to the list's own length.
        int totalRecords = _jdata.Total;
        if (totalRecords == 0)
        {
            totalRecords = list.Count;
        }

        int totalpages = 0;
        if (totalRecords > 0)
        {
            // Pages round up: 45 records at 20 rows per page gives ceil(2.25) = 3.
            totalpages = (int)Math.Ceiling((double)totalRecords / (double)_jdata.rows);
        }
        else
        {
            totalpages = 0;
        }

        // The page is clamped down to the last page and then raised to at least 1, so with no
        // records the page sent is 1 while total stays 0.
        if (_jdata.page > totalpages)
        {
            _jdata.page = totalpages;
        }

        //Set grid data info. page and total is the total number of PAGES.
        gridData.page = Math.Max(_jdata.page, 1);
        gridData.total = totalpages;
        gridData.records = totalRecords;

        //Put the reservation in the userdata dictionary property
        if (_jdata.reservation != null)
        {
            // only instantiate a new Dictionary if necessary
            if (gridData.userdata == null)
                gridData.userdata = new Dictionary<string, object>();
            gridData.userdata["reservation"] = _jdata.reservation;
        }

        string searchField = "";
        for (int i = 0; i < list.Count; i++)
        {
            JqGridRow<RowType> row = new JqGridRow<RowType>();
            // The id comes from a public field named exactly ID; enum values are sent as their
            // integer number, not their name.
            object idValue = typeof(RowType).GetField("ID").GetValue(list[i]);
            if (idValue.GetType().IsEnum)
                row.id = ((int)idValue).ToString();
            else
                row.id = idValue.ToString();

            if (!string.IsNullOrEmpty(_jdata.FieldName) && !string.IsNullOrEmpty(_jdata.SearchStr))
            {
                searchField = typeof(RowType).GetField(_jdata.FieldName).GetValue(list[i]).ToString();
                // The search string is a regular expression with a one-second timeout; a slower
                // match throws rather than stalling the request.
                Regex regex = new Regex(_jdata.SearchStr, RegexOptions.None, TimeSpan.FromSeconds(1));
                if (!regex.IsMatch(searchField))
                    continue;
            }
            row.cell = list[i];
            gridData.rows.Add(row);
        }
        // A search over the whole list (no Total given) counts only the rows it kept.
        if (_jdata.Total == 0 && gridData.rows.Count < list.Count)
        {
            gridData.records = gridData.rows.Count;
            // Example: 50 items, 12 kept, 10 rows per page gives records 12 and total 2; the page
            // was already clamped against the unfiltered count.
            gridData.total = (int)Math.Ceiling((double)gridData.records / (double)_jdata.rows);
        }
        return gridData;
    }

    private class jqCompare<T> : IComparer<T>
    {
        private FieldInfo m_field;
        private bool m_descending;

        public jqCompare(string name, bool descending)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("must supply a property name");
            }

            // Lookup ignores case and sees only public instance fields, so a property name fails
            // here.
            m_field = typeof(T).GetField(name, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);

            if (m_field == null)
            {
                throw new ArgumentException(string.Format("Can't find property '{0}' on type '{1}'", name, typeof(T).Name));
            }

            m_descending = descending;
        }

        public int Compare(T x, T y)
        {
            object valX = m_field.GetValue(x);
            object valY = m_field.GetValue(y);

            int comp;
            IComparable compX = valX as IComparable;
            IComparable compY = valY as IComparable;
            if (compX != null && compY != null)
            {
                comp = compX.CompareTo(compY);
            }
            else
            {
                // A non-null value that is not IComparable cannot be ordered and raises a
                // WebAdminException.
                if (compX == null && valX != null || compY == null && valY != null)
                {
                    throw new WebAdminException(Resources.STR_SORTABLE_PROPERTY_NEEDS_TO_IMPLEMENT_ICOMPARABLE);
                }
                // Nulls sort before any value, and two nulls compare equal.
                if (valX == null && valY == null) { comp = 0; }
                else if (valX == null) { comp = -1; }
                else { comp = 1; }
            }
            // got to flip the comparison value for descending
            if (m_descending)
            {
                comp = -comp;
            }
            return comp;
        }
    }
}
