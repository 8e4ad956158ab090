namespace Obnevio.UI.Printing
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Windows.Forms;
    using Obnevio.ComponentModel;

    /// <summary>
    /// Shows the page setup, print and print preview dialogs for something printable, with a
    /// print document that the subclass makes for it.
    /// </summary>
    public abstract class LfPrintManager
    {
        /// <summary>
        /// Pixels at the resolution given from a size in hundredths of an inch.
        /// </summary>
        public static Size ConvertToPixels(Size size, float dpiX, float dpiY)
        {
            // Rounds to the nearest pixel, e.g. a width of 850 hundredths at 300 dpi gives 850 *
            // 300 / 100 = 2550 pixels.
            return new Size((int)Math.Round(size.Width * dpiX / 100f), (int)Math.Round(size.Height * dpiY / 100f));
        }

        public static Rectangle ConvertToPixels(Rectangle bounds, float dpiX, float dpiY)
        {
            return new Rectangle((int)Math.Round(bounds.X * dpiX / 100f), (int)Math.Round(bounds.Y * dpiY / 100f),
                (int)Math.Round(bounds.Width * dpiX / 100f), (int)Math.Round(bounds.Height * dpiY / 100f));
        }

        /// <summary>
        /// Hundredths of an inch from a size in pixels at the resolution given.
        /// </summary>
        public static Size ConvertToInches(Size size, float dpiX, float dpiY)
        {
            // The inverse of ConvertToPixels, e.g. 2550 pixels at 300 dpi gives 2550 * 100 / 300 =
            // 850 hundredths.
            return new Size((int)Math.Round(size.Width * 100f / dpiX), (int)Math.Round(size.Height * 100f / dpiY));
        }

        /// <summary>
        /// The page settings of something that has none yet.
        /// </summary>
        public virtual PageSettings CreateDefaultPageSettings()
        {
            return new PageSettings();
        }

        public void ShowPageSetupDialog(ISupportPrinting objectToPrint)
        {
            using (PageSetupDialog dialog = new PageSetupDialog())
            {
                // The dialog edits a clone, so a cancelled dialog leaves the page settings of
                // objectToPrint as they were.
                dialog.PageSettings = (PageSettings)GetPageSettings(objectToPrint).Clone();
                // The dialog is given the printer of the cloned page settings, so paper and
                // margins are offered for that printer.
                dialog.PrinterSettings = dialog.PageSettings.PrinterSettings;
                dialog.EnableMetric = true;
                DialogResult result = dialog.ShowDialog(GetOwnerWindow(objectToPrint));
                if (result == DialogResult.OK)
                {
                    objectToPrint.PageSettings = dialog.PageSettings;
                }
                // Called whatever the user answered; the result tells the subclass whether the
                // settings were taken.
                OnAfterShowingPageSetupDialog(dialog, objectToPrint, result);
            }
        }

        public void ShowPrintDialog(ISupportPrinting objectToPrint)
        {
            ShowPrintDialog(objectToPrint, -1);
        }

        /// <param name="currentPage">The page shown, printed when the user asks for the current
        /// page; -1 when there is none.</param>
        public void ShowPrintDialog(ISupportPrinting objectToPrint, int currentPage)
        {
            using (LfPrintDocument document = CreateDocument(objectToPrint, currentPage))
            using (PrintDialog dialog = new PrintDialog())
            {
                dialog.Document = document;
                dialog.AllowSomePages = true;
                // The current-page choice is offered only when the caller named a page; -1 turns
                // it off.
                dialog.AllowCurrentPage = currentPage >= 0;
                dialog.UseEXDialog = true;
                DialogResult result = dialog.ShowDialog(GetOwnerWindow(objectToPrint));
                if (result == DialogResult.OK)
                {
                    // Prints only on OK; the document and the dialog are disposed when this method
                    // returns either way.
                    document.Print();
                }
                OnAfterShowingPrintDialog(dialog, objectToPrint, currentPage, result);
            }
        }

        public void ShowPrintPreviewDialog(ISupportPrinting objectToPrint)
        {
            using (LfPrintDocument document = CreateDocument(objectToPrint, -1))
            using (LfPrintPreviewDialog dialog = new LfPrintPreviewDialog())
            {
                dialog.Document = document;
                dialog.Text = GetDisplayName(objectToPrint);
                OnBeforeShowingPrintPreviewDialog(dialog, objectToPrint);
                dialog.ShowDialog(GetOwnerWindow(objectToPrint));
            }
        }

        protected abstract LfPrintDocument CreatePrintDocument(ISupportPrinting objectToPrint, int currentPage, bool rightToLeft);

        protected virtual bool IsRightToLeft(ISupportPrinting objectToPrint)
        {
            Control control = objectToPrint as Control;
            return control != null && control.RightToLeft == RightToLeft.Yes;
        }

        protected virtual IWin32Window GetOwnerWindow(ISupportPrinting objectToPrint)
        {
            Control control = objectToPrint as Control;
            // Owner is the form holding the control, else the control itself when it is on no
            // form, and null when objectToPrint is no control.
            return control != null ? (IWin32Window)control.FindForm() ?? control : null;
        }

        protected virtual string GetDisplayName(ISupportPrinting objectToPrint)
        {
            Control control = objectToPrint as Control;
            return control != null ? control.Text : string.Empty;
        }

        protected virtual void OnAfterShowingPageSetupDialog(PageSetupDialog dialog, ISupportPrinting objectToPrint, DialogResult result)
        {
        }

        protected virtual void OnAfterShowingPrintDialog(PrintDialog dialog, ISupportPrinting objectToPrint, int currentPage, DialogResult result)
        {
        }

        protected virtual void OnBeforeShowingPrintPreviewDialog(LfPrintPreviewDialog dialog, ISupportPrinting objectToPrint)
        {
        }

        private PageSettings GetPageSettings(ISupportPrinting objectToPrint)
        {
            // Creates and stores defaults on first use, so this getter writes to objectToPrint.
            if (objectToPrint.PageSettings == null)
            {
                objectToPrint.PageSettings = CreateDefaultPageSettings();
            }
            return objectToPrint.PageSettings;
        }

        private LfPrintDocument CreateDocument(ISupportPrinting objectToPrint, int currentPage)
        {
            LfPrintDocument document = CreatePrintDocument(objectToPrint, currentPage, IsRightToLeft(objectToPrint));
            PageSettings settings = GetPageSettings(objectToPrint);
            // A clone, so page settings changed on the document while printing do not change those
            // of objectToPrint.
            document.DefaultPageSettings = (PageSettings)settings.Clone();
            if (settings.PrinterSettings != null)
            {
                // The same printer settings object is handed over, not a copy, so changes made to
                // it through the document are shared with the page settings of objectToPrint.
                document.PrinterSettings = settings.PrinterSettings;
            }
            // "document" is the name a PrintDocument starts with; a name the subclass set itself
            // is kept.
            if (string.IsNullOrEmpty(document.DocumentName) || document.DocumentName == "document")
            {
                document.DocumentName = GetDisplayName(objectToPrint);
            }
            return document;
        }
    }

    /// <summary>
    /// A print document laid out as a grid of pages, columns by rows: the subclass says how many
    /// of each it needs and draws each page; the pages print across, then down (from the right
    /// when right-to-left), within the page range the user chose.
    /// </summary>
    public abstract class LfPrintDocument : PrintDocument
    {
        private readonly int printRangeCurrentPage;
        private List<int> pages;
        private int next;

        protected LfPrintDocument(ISupportPrinting objectToPrint, int printRangeCurrentPage, bool rightToLeft)
        {
            this.ObjectToPrint = objectToPrint;
            this.printRangeCurrentPage = printRangeCurrentPage;
            this.RightToLeft = rightToLeft;
        }

        public ISupportPrinting ObjectToPrint { get; private set; }

        public bool RightToLeft { get; private set; }

        public int RowCount { get; private set; }

        public int ColumnCount { get; private set; }

        /// <summary>
        /// Says how many rows and columns of pages the print takes; called on the first page.
        /// </summary>
        protected abstract void OnInitializePrinting(PrintPageEventArgs e, out int rowCount, out int columnCount);

        /// <param name="currentPage">The 1-based number of the page.</param>
        /// <param name="currentColumn">The 1-based column of the page (counted from the left).</param>
        /// <param name="currentRow">The 1-based row of the page.</param>
        protected abstract void OnDrawPage(PrintPageEventArgs e, int currentPage, int currentColumn, int currentRow);

        /// <summary>
        /// Resets the page list so each print or preview run asks the subclass for its layout
        /// again.
        /// </summary>
        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            pages = null;
            next = 0;
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            // The layout is worked out on the first page only, once a Graphics and the margins of
            // the real page are known.
            if (pages == null)
            {
                int rows, columns;
                OnInitializePrinting(e, out rows, out columns);
                // A subclass may cancel from OnInitializePrinting; then nothing is drawn and the
                // page list stays null.
                if (e.Cancel)
                {
                    return;
                }
                // At least one row and one column, so an empty grid still gives one page and the
                // divisions below never divide by zero.
                RowCount = Math.Max(1, rows);
                ColumnCount = Math.Max(1, columns);
                pages = PagesToPrint(RowCount * ColumnCount);
                // An empty range, e.g. from page 5 to page 3, ends the job without drawing any
                // page.
                if (pages.Count == 0)
                {
                    e.HasMorePages = false;
                    return;
                }
            }
            int page = pages[next++];
            // Pages run across, then down: with 3 columns, page 5 is column (4 % 3) + 1 = 2 and
            // row 4 / 3 + 1 = 2.
            int column = (page - 1) % ColumnCount + 1;
            if (RightToLeft)
            {
                // Mirrors the column, so right-to-left page 1 holds the rightmost column: with 3
                // columns, column 1 becomes 3.
                column = ColumnCount - column + 1;
            }
            OnDrawPage(e, page, column, (page - 1) / ColumnCount + 1);
            e.HasMorePages = next < pages.Count;
        }

        private List<int> PagesToPrint(int pageCount)
        {
            int from = 1, to = pageCount;
            switch (PrinterSettings.PrintRange)
            {
                case PrintRange.SomePages:
                    // The chosen range is clamped to the pages there are: from 3 to 10 of 6 pages
                    // prints 3 to 6.
                    from = Math.Max(1, PrinterSettings.FromPage);
                    to = Math.Min(pageCount, PrinterSettings.ToPage);
                    break;
                case PrintRange.CurrentPage:
                    if (printRangeCurrentPage >= 0)
                    {
                        // printRangeCurrentPage is 0-based and pages 1-based, so 0 prints page 1;
                        // a value past the end prints the last page. With -1 all pages print.
                        from = to = Math.Min(pageCount, printRangeCurrentPage + 1);
                    }
                    break;
            }
            List<int> result = new List<int>();
            for (int page = from; page <= to; page++)
            {
                result.Add(page);
            }
            return result;
        }
    }

    /// <summary>
    /// Prints a title, a description and the rows of a grid (row header and cells), as many rows
    /// to a page as fit.
    /// </summary>
    public class DataGridViewPrintDocument : LfPrintDocument
    {
        private const int CellPadding = 4;
        private readonly List<int> firstRowOfPage = new List<int>();
        private float[] columnWidths;
        private float rowHeaderWidth;

        public DataGridViewPrintDocument(ISupportPrinting objectToPrint, DataGridView dataGrid, int printRangeCurrentPage, bool rightToLeft)
            : base(objectToPrint, printRangeCurrentPage, rightToLeft)
        {
            this.DataGrid = dataGrid;
            this.MaxColumnsOfPages = 1;
            this.DrawBorder = true;
            this.DrawTitleOnEveryPage = true;
        }

        public DataGridView DataGrid { get; private set; }

        /// <summary>
        /// Gets or sets how many pages wide the grid may be; its columns shrink to fit them.
        /// </summary>
        public int MaxColumnsOfPages { get; set; }

        /// <summary>
        /// Gets or sets whether lines are drawn around the cells.
        /// </summary>
        public bool DrawBorder { get; set; }

        public string Title { get; set; }

        public Font TitleFont { get; set; }

        public string Description { get; set; }

        public Font DescriptionFont { get; set; }

        public bool DrawTitleOnEveryPage { get; set; }

        protected override void OnInitializePrinting(PrintPageEventArgs e, out int rowCount, out int columnCount)
        {
            Graphics g = e.Graphics;
            Rectangle margins = e.MarginBounds;
            List<DataGridViewColumn> columns = VisibleColumns();
            float total = 0;
            foreach (DataGridViewColumn column in columns)
            {
                total += column.Width;
            }
            // RowHeight reads rowHeaderWidth, so it is set before the rows are measured.
            rowHeaderWidth = DataGrid.RowHeadersVisible ? RowHeaderWidth(g) : 0;
            // The grid may spread over MaxColumnsOfPages page widths less the row header: with
            // margins 650 wide, one page and a 50 wide header, 900 of columns scale by 600 / 900.
            // Columns never grow.
            float room = margins.Width * Math.Max(1, MaxColumnsOfPages) - rowHeaderWidth;
            float scale = total > room ? room / total : 1f;
            // columnWidths must be filled before any RowHeight call, which wraps text to these
            // widths.
            columnWidths = new float[columns.Count];
            float width = rowHeaderWidth;
            for (int i = 0; i < columns.Count; i++)
            {
                columnWidths[i] = columns[i].Width * scale;
                width += columnWidths[i];
            }
            // Page columns needed for the scaled width, e.g. 1300 wide on margins 650 wide gives
            // 2; never less than 1.
            columnCount = Math.Max(1, (int)Math.Ceiling(width / margins.Width));

            firstRowOfPage.Clear();
            // The first page holds the title and description; later pages only the title when
            // DrawTitleOnEveryPage. These heights must equal what DrawHeader draws, or rows run
            // past the bottom margin.
            float y = margins.Top + HeaderHeight(g, margins, true);
            firstRowOfPage.Add(0);
            for (int row = 0; row < DataGrid.Rows.Count; row++)
            {
                if (!DataGrid.Rows[row].Visible || DataGrid.Rows[row].IsNewRow)
                {
                    continue;
                }
                float height = RowHeight(g, DataGrid.Rows[row], columns);
                // A new page starts only if the page already holds a row, so a row taller than a
                // page still gets a page of its own and the loop always moves on.
                if (y + height > margins.Bottom && y > margins.Top + HeaderHeight(g, margins, firstRowOfPage.Count == 1))
                {
                    // Stores grid row indices, hidden rows included; a page ends where the next
                    // one starts, the last at Rows.Count.
                    firstRowOfPage.Add(row);
                    y = margins.Top + HeaderHeight(g, margins, false);
                }
                y += height;
            }
            // One page row for each slice of grid rows.
            rowCount = firstRowOfPage.Count;
        }

        protected override void OnDrawPage(PrintPageEventArgs e, int currentPage, int currentColumn, int currentRow)
        {
            Graphics g = e.Graphics;
            Rectangle margins = e.MarginBounds;
            List<DataGridViewColumn> columns = VisibleColumns();
            // Clips to the margins, so the columns of other page columns that fall outside are cut
            // off.
            g.SetClip(margins);
            // The header repeats on every page column of the first page row, since currentRow is
            // the same for all of them.
            float y = margins.Top + DrawHeader(g, margins, currentRow == 1);
            // Each page column shows the next margins-wide slice of the grid; the row header sits
            // at the left of the whole grid, so it shows on the first page column only.
            float offset = (currentColumn - 1) * margins.Width;
            int last = currentRow < firstRowOfPage.Count ? firstRowOfPage[currentRow] : DataGrid.Rows.Count;
            using (Pen pen = new Pen(Color.Gray))
            {
                for (int row = firstRowOfPage[currentRow - 1]; row < last; row++)
                {
                    DataGridViewRow gridRow = DataGrid.Rows[row];
                    if (!gridRow.Visible || gridRow.IsNewRow)
                    {
                        continue;
                    }
                    float height = RowHeight(g, gridRow, columns);
                    float x = margins.Left - offset;
                    if (rowHeaderWidth > 0)
                    {
                        DrawCell(g, Convert.ToString(gridRow.HeaderCell.Value), RowHeaderFont(gridRow), gridRow.DefaultCellStyle.ForeColor, new RectangleF(x, y, rowHeaderWidth, height), margins, pen);
                        x += rowHeaderWidth;
                    }
                    for (int i = 0; i < columns.Count; i++)
                    {
                        DataGridViewCell cell = gridRow.Cells[columns[i].Index];
                        DataGridViewCellStyle style = cell.InheritedStyle;
                        DrawCell(g, Convert.ToString(cell.FormattedValue), style.Font ?? DataGrid.Font, style.ForeColor, new RectangleF(x, y, columnWidths[i], height), margins, pen);
                        x += columnWidths[i];
                    }
                    y += height;
                }
            }
            g.ResetClip();
        }

        private List<DataGridViewColumn> VisibleColumns()
        {
            List<DataGridViewColumn> columns = new List<DataGridViewColumn>();
            for (DataGridViewColumn column = DataGrid.Columns.GetFirstColumn(DataGridViewElementStates.Visible); column != null;
                column = DataGrid.Columns.GetNextColumn(column, DataGridViewElementStates.Visible, DataGridViewElementStates.None))
            {
                columns.Add(column);
            }
            return columns;
        }

        private Font RowHeaderFont(DataGridViewRow row)
        {
            return DataGrid.RowHeadersDefaultCellStyle.Font ?? DataGrid.Font;
        }

        private float RowHeaderWidth(Graphics g)
        {
            float width = 0;
            foreach (DataGridViewRow row in DataGrid.Rows)
            {
                width = Math.Max(width, g.MeasureString(Convert.ToString(row.HeaderCell.Value), RowHeaderFont(row)).Width);
            }
            // Padding is added only when some header has text; else the width stays 0 and no row
            // header column is drawn.
            return width > 0 ? width + 2 * CellPadding : 0;
        }

        private float RowHeight(Graphics g, DataGridViewRow row, List<DataGridViewColumn> columns)
        {
            float height = 0;
            if (rowHeaderWidth > 0)
            {
                // Width of at least 1 keeps the wrapping width positive when a column scales down
                // to nearly nothing.
                height = g.MeasureString(Convert.ToString(row.HeaderCell.Value), RowHeaderFont(row), (int)Math.Max(1, rowHeaderWidth - 2 * CellPadding)).Height;
            }
            for (int i = 0; i < columns.Count; i++)
            {
                DataGridViewCell cell = row.Cells[columns[i].Index];
                Font font = cell.InheritedStyle.Font ?? DataGrid.Font;
                height = Math.Max(height, g.MeasureString(Convert.ToString(cell.FormattedValue), font, (int)Math.Max(1, columnWidths[i] - 2 * CellPadding)).Height);
            }
            // The tallest wrapped cell of the row plus padding above and below.
            return height + 2 * CellPadding;
        }

        private float HeaderHeight(Graphics g, Rectangle margins, bool firstPage)
        {
            float height = 0;
            if (!string.IsNullOrEmpty(Title) && (firstPage || DrawTitleOnEveryPage))
            {
                height += g.MeasureString(Title, TitleFont ?? DataGrid.Font, margins.Width).Height + CellPadding;
            }
            if (!string.IsNullOrEmpty(Description) && firstPage)
            {
                height += g.MeasureString(Description, DescriptionFont ?? DataGrid.Font, margins.Width).Height + CellPadding;
            }
            return height;
        }

        private float DrawHeader(Graphics g, Rectangle margins, bool firstPage)
        {
            float y = margins.Top;
            using (StringFormat format = CreateFormat())
            {
                if (!string.IsNullOrEmpty(Title) && (firstPage || DrawTitleOnEveryPage))
                {
                    Font font = TitleFont ?? DataGrid.Font;
                    SizeF size = g.MeasureString(Title, font, margins.Width);
                    g.DrawString(Title, font, Brushes.Black, new RectangleF(margins.Left, y, margins.Width, size.Height), format);
                    y += size.Height + CellPadding;
                }
                if (!string.IsNullOrEmpty(Description) && firstPage)
                {
                    Font font = DescriptionFont ?? DataGrid.Font;
                    SizeF size = g.MeasureString(Description, font, margins.Width);
                    g.DrawString(Description, font, Brushes.Black, new RectangleF(margins.Left, y, margins.Width, size.Height), format);
                    y += size.Height + CellPadding;
                }
            }
            return y - margins.Top;
        }

        private void DrawCell(Graphics g, string text, Font font, Color color, RectangleF bounds, Rectangle margins, Pen pen)
        {
            if (RightToLeft)
            {
                // Mirrors the cell inside the margins: with left 100 and right 750, a cell from
                // 100 to 250 moves to 600 to 750.
                bounds.X = margins.Left + margins.Right - bounds.Right;
            }
            if (DrawBorder)
            {
                g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
            }
            // Text is inset by CellPadding on every side, matching the padding that RowHeight
            // adds.
            bounds.Inflate(-CellPadding, -CellPadding);
            // An unset fore color prints black.
            using (SolidBrush brush = new SolidBrush(color.IsEmpty ? Color.Black : color))
            using (StringFormat format = CreateFormat())
            {
                g.DrawString(text, font, brush, bounds, format);
            }
        }

        private StringFormat CreateFormat()
        {
            StringFormat format = new StringFormat();
            if (RightToLeft)
            {
                format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }
            return format;
        }
    }

    /// <summary>
    /// The title of a printed text and how the text reads.
    /// </summary>
    public class TextPrintOptions
    {
        public TextPrintOptions()
        {
            Font = SystemFonts.DefaultFont;
        }

        public string Title { get; set; }

        public Font TitleFont { get; set; }

        public Padding TitlePadding { get; set; }

        public Font Font { get; set; }

        public bool RightToLeft { get; set; }
    }

    /// <summary>
    /// Prints a text under a title on the first page, wrapping its lines and breaking pages where
    /// they are full.
    /// </summary>
    public class TextPrintDocument : LfPrintDocument
    {
        private readonly string text;
        private readonly TextPrintOptions options;
        private readonly List<int> pageStarts = new List<int>();

        public TextPrintDocument(ISupportPrinting objectToPrint, string text, TextPrintOptions options, int printRangeCurrentPage, bool rightToLeft)
            : base(objectToPrint, printRangeCurrentPage, rightToLeft)
        {
            // Null text prints as one empty page.
            this.text = text ?? string.Empty;
            this.options = options ?? new TextPrintOptions();
        }

        protected override void OnInitializePrinting(PrintPageEventArgs e, out int rowCount, out int columnCount)
        {
            pageStarts.Clear();
            int start = 0;
            bool first = true;
            using (StringFormat format = CreateFormat())
            {
                // Runs at least once, so empty text still gives one page.
                do
                {
                    pageStarts.Add(start);
                    // Only the first page is shortened by the title; OnDrawPage must use the same
                    // TextArea so each page slice fits where it is drawn.
                    RectangleF area = TextArea(e.Graphics, e.MarginBounds, first);
                    int characters, lines;
                    // With LineLimit only whole lines that fit are counted, so each page ends at a
                    // line break and OnDrawPage does not cut off a half line.
                    e.Graphics.MeasureString(text.Substring(start), options.Font, area.Size, format, out characters, out lines);
                    // At least one character per page, so an area too small for any line still
                    // moves on and the loop ends.
                    start += Math.Max(1, characters);
                    first = false;
                }
                while (start < text.Length);
            }
            rowCount = pageStarts.Count;
            columnCount = 1;
        }

        protected override void OnDrawPage(PrintPageEventArgs e, int currentPage, int currentColumn, int currentRow)
        {
            Graphics g = e.Graphics;
            using (StringFormat format = CreateFormat())
            {
                if (currentRow == 1 && !string.IsNullOrEmpty(options.Title))
                {
                    Font font = options.TitleFont ?? options.Font;
                    SizeF size = g.MeasureString(options.Title, font, e.MarginBounds.Width);
                    g.DrawString(options.Title, font, Brushes.Black,
                        new RectangleF(e.MarginBounds.Left + options.TitlePadding.Left, e.MarginBounds.Top + options.TitlePadding.Top,
                            e.MarginBounds.Width - options.TitlePadding.Horizontal, size.Height), format);
                }
                int start = pageStarts[currentRow - 1];
                int end = currentRow < pageStarts.Count ? pageStarts[currentRow] : text.Length;
                g.DrawString(text.Substring(start, end - start), options.Font, Brushes.Black, TextArea(g, e.MarginBounds, currentRow == 1), format);
            }
        }

        private RectangleF TextArea(Graphics g, Rectangle margins, bool firstPage)
        {
            float top = margins.Top;
            if (firstPage && !string.IsNullOrEmpty(options.Title))
            {
                top += g.MeasureString(options.Title, options.TitleFont ?? options.Font, margins.Width).Height + options.TitlePadding.Vertical;
            }
            return new RectangleF(margins.Left, top, margins.Width, margins.Bottom - top);
        }

        private StringFormat CreateFormat()
        {
            StringFormat format = new StringFormat(StringFormatFlags.LineLimit);
            // Text reads right to left if either the document or the options say so.
            if (RightToLeft || options.RightToLeft)
            {
                format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }
            return format;
        }
    }

    /// <summary>
    /// A print preview that opens where its owner puts it (else over the middle of its owner)
    /// and draws its pages smoothed.
    /// </summary>
    public class LfPrintPreviewDialog : PrintPreviewDialog
    {
        public LfPrintPreviewDialog()
        {
            // Centered over the owner unless a location is set first.
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            UseAntiAlias = true;
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // A location set before the window exists switches to Manual, so CenterParent does not
            // move the dialog away from it.
            if (!IsHandleCreated && (specified & BoundsSpecified.Location) != 0)
            {
                StartPosition = FormStartPosition.Manual;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }
    }
}
