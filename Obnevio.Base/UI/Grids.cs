namespace Obnevio.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// A grid that sorts the list behind it (custom sorting, for virtual mode) by a column and a
    /// second column, and whose cell formatting can be held back during bulk changes.
    /// </summary>
    public class DataGridViewEx : DataGridView
    {
        private SortOrder defaultCustomSortOrder = SortOrder.Ascending;
        private DataGridViewColumn customSortColumn;
        private int cellFormattingSuspended;

        public DataGridViewEx()
        {
            CustomSortDescending = true;
            CustomSecondarySortDescending = true;
        }

        /// <summary>
        /// Gets or sets whether a click on a column header sorts through
        /// <see cref="CustomSortCallback"/> instead of the grid's own sort.
        /// </summary>
        [DefaultValue(false)]
        public bool UseCustomSorting { get; set; }

        /// <summary>
        /// Gets or sets what reorders the list behind the grid and shows it again.
        /// </summary>
        [Browsable(false)]
        public Action CustomSortCallback { get; set; }

        /// <summary>
        /// Gets or sets what gives the value of an item of the list in a column, to sort by.
        /// </summary>
        [Browsable(false)]
        public Func<object, DataGridViewColumn, object> CustomSortValueCallback { get; set; }

        /// <summary>
        /// Gets or sets the column sorted by; null leaves the list unsorted.
        /// </summary>
        [Browsable(false)]
        public DataGridViewColumn CustomSortColumn
        {
            get { return customSortColumn; }
            set
            {
                customSortColumn = value;
                UpdateSortGlyphs();
            }
        }

        public bool CustomSortDescending { get; set; }

        /// <summary>
        /// Gets or sets the column that orders items equal in <see cref="CustomSortColumn"/>.
        /// </summary>
        [Browsable(false)]
        public DataGridViewColumn CustomSecondarySortColumn { get; set; }

        public bool CustomSecondarySortDescending { get; set; }

        /// <summary>
        /// Gets or sets the order a column is first sorted in.
        /// </summary>
        [DefaultValue(SortOrder.Ascending)]
        public SortOrder DefaultCustomSortOrder
        {
            get { return defaultCustomSortOrder; }
            set { defaultCustomSortOrder = value; }
        }

        /// <summary>
        /// Compares two items of the list by the sort column, then by the secondary one.
        /// </summary>
        public IComparer<T> CreateComparer<T>()
        {
            DataGridViewColumn first = customSortColumn, second = CustomSecondarySortColumn;
            bool firstDescending = CustomSortDescending, secondDescending = CustomSecondarySortDescending;
            Func<object, DataGridViewColumn, object> value = CustomSortValueCallback ?? ((item, column) => item);
            return Comparer<T>.Create((x, y) =>
            {
                int result = first == null ? 0 : CompareValues(value(x, first), value(y, first));
                if (firstDescending)
                {
                    result = -result;
                }
                if (result == 0 && second != null && second != first)
                {
                    result = CompareValues(value(x, second), value(y, second));
                    if (secondDescending)
                    {
                        result = -result;
                    }
                }
                return result;
            });
        }

        /// <summary>
        /// Holds back the CellFormatting event until <see cref="ResumeCellFormatting"/>.
        /// </summary>
        public void SuspendCellFormatting()
        {
            cellFormattingSuspended++;
        }

        public void ResumeCellFormatting(bool refresh)
        {
            if (cellFormattingSuspended > 0)
            {
                cellFormattingSuspended--;
            }
            if (cellFormattingSuspended == 0 && refresh)
            {
                Invalidate();
            }
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            if (cellFormattingSuspended == 0)
            {
                base.OnCellFormatting(e);
            }
        }

        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            if (!UseCustomSorting || e.Button != MouseButtons.Left || e.ColumnIndex < 0)
            {
                base.OnColumnHeaderMouseClick(e);
                return;
            }
            DataGridViewColumn column = Columns[e.ColumnIndex];
            if (column.SortMode == DataGridViewColumnSortMode.NotSortable)
            {
                base.OnColumnHeaderMouseClick(e);
                return;
            }
            if (column == customSortColumn)
            {
                CustomSortDescending = !CustomSortDescending;
            }
            else
            {
                if (customSortColumn != null)
                {
                    CustomSecondarySortColumn = customSortColumn;
                    CustomSecondarySortDescending = CustomSortDescending;
                }
                CustomSortDescending = defaultCustomSortOrder == SortOrder.Descending;
            }
            CustomSortColumn = column;
            base.OnColumnHeaderMouseClick(e);
            if (CustomSortCallback != null)
            {
                CustomSortCallback();
            }
        }

        protected override void OnColumnAdded(DataGridViewColumnEventArgs e)
        {
            base.OnColumnAdded(e);
            if (UseCustomSorting && e.Column.SortMode == DataGridViewColumnSortMode.Automatic)
            {
                e.Column.SortMode = DataGridViewColumnSortMode.Programmatic;
            }
        }

        private void UpdateSortGlyphs()
        {
            foreach (DataGridViewColumn column in Columns)
            {
                if (column.SortMode == DataGridViewColumnSortMode.NotSortable)
                {
                    continue;
                }
                if (UseCustomSorting && column.SortMode == DataGridViewColumnSortMode.Automatic)
                {
                    column.SortMode = DataGridViewColumnSortMode.Programmatic;
                }
                column.HeaderCell.SortGlyphDirection = column != customSortColumn ? SortOrder.None
                    : CustomSortDescending ? SortOrder.Descending : SortOrder.Ascending;
            }
        }

        internal static int CompareValues(object x, object y)
        {
            if (x == null || x is DBNull)
            {
                return y == null || y is DBNull ? 0 : -1;
            }
            if (y == null || y is DBNull)
            {
                return 1;
            }
            if (x is string || y is string)
            {
                return string.Compare(Convert.ToString(x, CultureInfo.CurrentCulture), Convert.ToString(y, CultureInfo.CurrentCulture), StringComparison.CurrentCultureIgnoreCase);
            }
            IComparable comparable = x as IComparable;
            if (comparable != null && x.GetType() == y.GetType())
            {
                return comparable.CompareTo(y);
            }
            return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }
    }

    /// <summary>
    /// Helpers for controls and their bounds.
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// The smallest rectangle holding all the rectangles given (empty when there are none).
        /// </summary>
        public static Rectangle Union(IEnumerable<Rectangle> rectangles)
        {
            Rectangle result = Rectangle.Empty;
            bool first = true;
            foreach (Rectangle rectangle in rectangles)
            {
                result = first ? rectangle : Rectangle.Union(result, rectangle);
                first = false;
            }
            return result;
        }

        /// <summary>
        /// Turns the columns' automatic sizing off and gives back their modes, for
        /// <see cref="ResumeColumnAutoSizing"/>.
        /// </summary>
        public static void SuspendColumnAutoSizing(this DataGridView grid, out DataGridViewAutoSizeColumnMode[] oldModes)
        {
            oldModes = new DataGridViewAutoSizeColumnMode[grid.Columns.Count];
            for (int i = 0; i < oldModes.Length; i++)
            {
                DataGridViewColumn column = grid.Columns[i];
                oldModes[i] = column.AutoSizeMode;
                int width = column.Width;
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                column.Width = width;
            }
        }

        /// <summary>
        /// Gives the columns back the sizing modes <see cref="SuspendColumnAutoSizing"/> took.
        /// </summary>
        public static void ResumeColumnAutoSizing(this DataGridView grid, DataGridViewAutoSizeColumnMode[] oldModes)
        {
            for (int i = 0; i < oldModes.Length && i < grid.Columns.Count; i++)
            {
                grid.Columns[i].AutoSizeMode = oldModes[i];
            }
        }
    }

    /// <summary>
    /// A list view that sorts by the column clicked, shows the sort in the column header, and
    /// whose check boxes can be made read-only.
    /// </summary>
    public class LfListView : ListView
    {
        private const string AscendingKey = "LfListView.SortAscending", DescendingKey = "LfListView.SortDescending";
        private bool sortOnColumnClicked = true;
        private Image ascendingGlyph, descendingGlyph;
        private int sortColumn = -1;
        private bool sortDescending;

        /// <summary>
        /// Gets or sets whether the user can't change the check boxes.
        /// </summary>
        [DefaultValue(false)]
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Gets or sets whether a click on a column header sorts the items by that column.
        /// </summary>
        [DefaultValue(true)]
        public bool SortOnColumnClicked
        {
            get { return sortOnColumnClicked; }
            set { sortOnColumnClicked = value; }
        }

        /// <summary>
        /// Sets the images shown in the header of the column sorted by.
        /// </summary>
        public void ConfigureSortingGlyphs(Image ascending, Image descending)
        {
            ascendingGlyph = ascending;
            descendingGlyph = descending;
            UpdateGlyphs();
        }

        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            if (ReadOnly)
            {
                ice.NewValue = ice.CurrentValue;
            }
            base.OnItemCheck(ice);
        }

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            base.OnColumnClick(e);
            if (!sortOnColumnClicked)
            {
                return;
            }
            Sort(e.Column, e.Column == sortColumn && !sortDescending ? SortOrder.Descending : SortOrder.Ascending);
        }

        /// <summary>
        /// Sorts the items by the column's text (descending only when asked).
        /// </summary>
        public void Sort(int column, SortOrder order)
        {
            sortDescending = order == SortOrder.Descending;
            sortColumn = column;
            int sign = sortDescending ? -1 : 1;
            ListViewItemSorter = Comparer<object>.Create((a, b) => sign * DataGridViewEx.CompareValues(CellText((ListViewItem)a, column), CellText((ListViewItem)b, column)));
            Sort();
            UpdateGlyphs();
        }

        private static string CellText(ListViewItem item, int column)
        {
            return column < item.SubItems.Count ? item.SubItems[column].Text : string.Empty;
        }

        private void UpdateGlyphs()
        {
            if (ascendingGlyph == null || descendingGlyph == null || SmallImageList == null)
            {
                return;
            }
            if (!SmallImageList.Images.ContainsKey(AscendingKey))
            {
                SmallImageList.Images.Add(AscendingKey, ascendingGlyph);
                SmallImageList.Images.Add(DescendingKey, descendingGlyph);
            }
            for (int i = 0; i < Columns.Count; i++)
            {
                Columns[i].ImageKey = i != sortColumn ? string.Empty : sortDescending ? DescendingKey : AscendingKey;
            }
        }
    }
}
