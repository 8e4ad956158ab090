using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Obnevio.UI;

namespace Obnevio.Workflow.UI.Search
{
    /// <summary>
    /// The base of the charts of the instance details: a chart with a title and a legend that a
    /// subclass fills in <see cref="CreateChart"/>, redrawn by <see cref="ShowChart"/>. Its menu
    /// copies or saves the chart as an image and picks the colour theme (a change is raised as
    /// <see cref="ColorThemeChanged"/> so the other charts can follow).
    /// </summary>
    public class BaseChartControl : RtlUserControl
    {
        /// <summary>
        /// The colour themes the menu offers; the first is the default.
        /// </summary>
        private static readonly ChartColorPalette[] Palettes = new ChartColorPalette[]
        {
            ChartColorPalette.BrightPastel, ChartColorPalette.Bright, ChartColorPalette.Pastel,
            ChartColorPalette.Excel, ChartColorPalette.Berry, ChartColorPalette.EarthTones,
            ChartColorPalette.Grayscale,
        };

        private readonly Chart chart = new Chart();
        private readonly ContextMenuStrip uxMenu = new ContextMenuStrip();
        private readonly ToolStripMenuItem uxStacked = new ToolStripMenuItem();
        private readonly ToolStripMenuItem uxColors = new ToolStripMenuItem();
        private string title = string.Empty;
        private string chartName = string.Empty;
        private bool isGraphMirrored;
        private bool stacked;

        public BaseChartControl()
        {
            this.SuspendLayout();
            this.chart.Name = "uxChart";
            this.chart.Dock = DockStyle.Fill;
            this.chart.Palette = Palettes[0];
            this.chart.BackColor = SystemColors.Window;
            this.chart.ContextMenuStrip = this.uxMenu;

            this.uxMenu.Items.Add(DesignerStrings.GetString("Chart_Copy"), null, delegate { this.CopyChart(); });
            this.uxMenu.Items.Add(DesignerStrings.GetString("Chart_Save"), null, delegate { this.SaveChart(); });
            this.uxMenu.Items.Add(new ToolStripSeparator());
            this.uxStacked.Text = DesignerStrings.GetString("Chart_Stacked");
            this.uxStacked.CheckOnClick = true;
            this.uxStacked.CheckedChanged += delegate
            {
                this.stacked = this.uxStacked.Checked;
                this.ShowChart();
            };
            this.uxMenu.Items.Add(this.uxStacked);
            this.uxColors.Text = DesignerStrings.GetString("Chart_Colors");
            foreach (ChartColorPalette palette in Palettes)
            {
                ChartColorPalette chosen = palette;
                ToolStripMenuItem item = new ToolStripMenuItem(palette.ToString());
                item.Tag = palette;
                item.Click += delegate { this.SetPalette(chosen, true); };
                this.uxColors.DropDownItems.Add(item);
            }
            this.uxColors.DropDownOpening += delegate
            {
                foreach (ToolStripMenuItem item in this.uxColors.DropDownItems)
                {
                    item.Checked = (ChartColorPalette)item.Tag == this.chart.Palette;
                }
            };
            this.uxMenu.Items.Add(this.uxColors);

            this.Controls.Add(this.chart);
            this.Size = new Size(300, 250);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Occurs when the user chose another colour theme.
        /// </summary>
        public event EventHandler ColorThemeChanged;

        /// <summary>
        /// Gets or sets whether the menu offers stacking the bars.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowStackedOption
        {
            get { return this.uxStacked.Visible; }
            set { this.uxStacked.Visible = value; }
        }

        /// <summary>
        /// Gets or sets whether the chart is drawn mirrored (right to left: axes reversed).
        /// </summary>
        [DefaultValue(false)]
        public bool IsGraphMirrored
        {
            get { return isGraphMirrored; }
            set { isGraphMirrored = value; }
        }

        /// <summary>
        /// Gets the name the chart is saved under (its title and number).
        /// </summary>
        [Browsable(false)]
        public string ChartName
        {
            get { return chartName; }
        }

        /// <summary>
        /// Gets the chart a subclass fills.
        /// </summary>
        protected Chart Chart
        {
            get { return chart; }
        }

        /// <summary>
        /// Draws the chart again from the data; nothing where the chart library has no titles or
        /// legends (Mono's leaves such collections of the chart unset, so the chart stays blank).
        /// </summary>
        public void ShowChart()
        {
            if (this.chart.Series == null || this.chart.ChartAreas == null || this.chart.Titles == null || this.chart.Legends == null)
            {
                return;
            }
            this.chart.SuspendLayout();
            try
            {
                this.CreateChart();
            }
            finally
            {
                this.chart.ResumeLayout();
            }
            this.chart.Invalidate();
        }

        /// <summary>
        /// Returns to the default colour theme and draws the chart again.
        /// </summary>
        public void SetColorToDefaultAndRecreate()
        {
            this.SetPalette(Palettes[0], false);
        }

        /// <summary>
        /// Sets the title shown over the chart; the number tells charts of the same title apart
        /// when they are saved.
        /// </summary>
        protected void SetTitle(string text, int number)
        {
            this.title = text ?? string.Empty;
            this.chartName = string.Format(CultureInfo.CurrentCulture, "{0} {1}", this.title, number);
            if (this.chart.Titles != null && this.chart.Titles.Count > 0)
            {
                this.chart.Titles[0].Text = this.title;
            }
        }

        /// <summary>
        /// Empties the chart and gives it its title and legend; subclasses add their areas and
        /// series after calling this.
        /// </summary>
        protected virtual void CreateChart()
        {
            this.chart.Series.Clear();
            this.chart.ChartAreas.Clear();
            this.chart.Legends.Clear();
            this.chart.Titles.Clear();
            Title chartTitle = new Title(this.title);
            chartTitle.Font = new Font(this.Font.FontFamily, this.Font.Size + 1, FontStyle.Bold);
            this.chart.Titles.Add(chartTitle);
            Legend legend = new Legend("Legend");
            legend.Font = this.Font;
            legend.IsTextAutoFit = true;
            this.chart.Legends.Add(legend);
        }

        /// <summary>
        /// Gives a new area the common look: its fonts, and reversed axes when mirrored.
        /// </summary>
        protected void OnChartAreaCreated(ChartArea area)
        {
            area.BackColor = Color.Transparent;
            area.AxisX.LabelStyle.Font = this.Font;
            area.AxisY.LabelStyle.Font = this.Font;
            area.AxisX.TitleFont = this.Font;
            area.AxisY.TitleFont = this.Font;
            area.AxisX.IsReversed = this.isGraphMirrored;
            if (this.isGraphMirrored)
            {
                area.AxisY2.Enabled = AxisEnabled.True;
                area.AxisY.Enabled = AxisEnabled.False;
            }
        }

        /// <summary>
        /// Gives a new series the common look; bars are stacked when the user asked so.
        /// </summary>
        protected void OnSeriesCreated(Series series)
        {
            series.Font = this.Font;
            if (this.stacked && (series.ChartType == SeriesChartType.Column || series.ChartType == SeriesChartType.Bar))
            {
                series.ChartType = series.ChartType == SeriesChartType.Column ? SeriesChartType.StackedColumn : SeriesChartType.StackedBar;
            }
            if (this.isGraphMirrored)
            {
                series.YAxisType = AxisType.Secondary;
            }
        }

        /// <summary>
        /// Shows the numbers of the value axis (milliseconds) as durations.
        /// </summary>
        protected void HandleConvertAxisToTime(object sender, FormatNumberEventArgs e)
        {
            if (e.ElementType == ChartElementType.AxisLabels && e.Format != "X")
            {
                e.LocalizedValue = CommonWorkflowSR.Convert.ConvertTimeSpanToShortString(TimeSpan.FromMilliseconds(Math.Max(0, e.Value)), 2, false);
            }
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            this.isGraphMirrored = this.RightToLeft == RightToLeft.Yes && this.RightToLeftLayout;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.uxMenu.Dispose();
                this.chart.Dispose();
            }
            base.Dispose(disposing);
        }

        private void SetPalette(ChartColorPalette palette, bool raise)
        {
            bool changed = this.chart.Palette != palette;
            this.chart.Palette = palette;
            this.ShowChart();
            if (raise && changed && ColorThemeChanged != null)
            {
                ColorThemeChanged(this, EventArgs.Empty);
            }
        }

        private void CopyChart()
        {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                this.chart.SaveImage(stream, ChartImageFormat.Png);
                stream.Position = 0;
                using (Image image = Image.FromStream(stream))
                {
                    Clipboard.SetImage(image);
                }
            }
        }

        private void SaveChart()
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = CommonWorkflowSR.Files.JoinFileFilters(CommonWorkflowSR.Files.PNGFileFilter, CommonWorkflowSR.Files.JPGFileFilter, CommonWorkflowSR.Files.BMPFileFilter);
                dialog.FileName = this.chartName;
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                ChartImageFormat format = dialog.FilterIndex == 2 ? ChartImageFormat.Jpeg : dialog.FilterIndex == 3 ? ChartImageFormat.Bmp : ChartImageFormat.Png;
                try
                {
                    this.chart.SaveImage(dialog.FileName, format);
                }
                catch (Exception ex)
                {
                    ShortErrorDialog.ShowDialog(ex, this);
                }
            }
        }
    }
}
