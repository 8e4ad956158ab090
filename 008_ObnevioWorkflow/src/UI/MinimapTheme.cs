/*
 * Supplies the minimap colors and brushes as static properties, read by property name from a
 * single registered MinimapTheme instance, with fixed defaults per name. When a theme property
 * changes, it updates the current minimap so the new color shows. A viewer-box change repaints it,
 * a background change sets its BackColor, and an activity or indicator color change calls
 * RefreshMinimapImage.
 */
using System.ComponentModel;
using System.Drawing;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// The DisplayName, Description and Category attributes only label these properties for
    /// property-grid style editors and do not change the color lookup.
    /// </summary>
    public class MinimapTheme : Theme
    {
        public const string ID = "Minimap";
        /// <summary>
        /// The static constructor registers the instance before any static accessor here runs. The
        /// private constructor below keeps it the only instance this class creates.
        /// </summary>
        static MinimapTheme() { Theme.Register(ID, new MinimapTheme()); }

        MinimapTheme() { }

        [DisplayName("Viewer Box Color")]
        [Description("The color of the box that indicates the area currently being viewed.")]
        [Category("Minimap")]
        public static Color ViewerBox
        { get { return GetColor(ID, "ViewerBox"); } }

        public static Pen ViewerBoxPen
        { get { return GetPen(ViewerBox, 1); } }


        [Category("Minimap")]
        [DisplayName("Minimap Background")]
        [Description("The color of the area around the minimap image.")]
        public static Color Background
        { get { return GetColor(ID, "Background"); } }

        [Category("Minimap")]
        public static Color Activity
        { get { return GetColor(ID, "Activity"); } }

        /// <summary>
        /// Brushes are built from the matching color property each time they are read, so they
        /// follow color changes.
        /// </summary>
        public static Brush ActivityBrush
        { get { return GetBrush(Activity); } }


        [Category("Minimap")]
        public static Color DisabledActivity
        { get { return GetColor(ID, "DisabledActivity"); } }

        public static Brush DisabledActivityBrush
        { get { return GetBrush(DisabledActivity); } }

        [Category("Minimap")]
        public static Color InvalidActivity
        { get { return GetColor(ID, "InvalidActivity"); } }

        public static Brush InvalidActivityBrush
        { get { return GetBrush(InvalidActivity); } }


        [Category("Minimap")]
        public static Color StartIndicator
        { get { return GetColor(ID, "StartIndicator"); } }

        public static Brush StartIndicatorBrush
        { get { return GetBrush(StartIndicator); } }


        [Category("Minimap")]
        public static Color FinishIndicator
        { get { return GetColor(ID, "FinishIndicator"); } }

        public static Brush FinishIndicatorBrush
        { get { return GetBrush(FinishIndicator); } }


        /// <summary>
        /// Gets color for the text in minimap tooltips.
        /// </summary>
        public static Color ToolTipText
        { get { return GetColor(ID, "ToolTipText"); } }

       
        /// <summary>
        /// Names not listed, including any misspelled name in a getter, get Color.Empty.
        /// </summary>
        public override Color GetDefaultColor(string propertyName)
        {
            switch (propertyName)
            {
                case "ViewerBox": return Color.Blue;
                case "Background": return SystemColors.AppWorkspace;
                case "Activity": return Color.Gray;
                case "DisabledActivity": return Color.LightGray;
                case "InvalidActivity": return Color.FromArgb(225, 0, 40);
                case "StartIndicator": return Color.FromArgb(8, 147, 0);
                case "FinishIndicator": return Color.FromArgb(221,24,0);
                case "ToolTipText": return SystemColors.ControlText;
                default: return Color.Empty;
            }
        }

        /// <summary>
        /// The base handler runs first, then the minimap is reached through the manager's
        /// container. A null container or minimap makes every case a no-op.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            IMinimapContainer container = DUIManagerBase.Instance.MinimapContainer;
            IMinimap minimap = (container != null) ? container.Minimap : null;

            switch (propertyName)
            {
                case "ViewerBox":
                    if (minimap != null)
                        minimap.Invalidate();
                    break;

                // The background is copied onto the control's BackColor, because that color is
                // held by the control.
                case "Background":
                    if (minimap != null)
                        minimap.BackColor = MinimapTheme.Background;
                    break;

                // These colors are the activity and indicator colors, so RefreshMinimapImage is
                // called for them, while ToolTipText changes fall through with no action.
                case "Activity":
                case "DisabledActivity":
                case "InvalidActivity":
                case "StartIndicator":
                case "FinishIndicator":
                    if (minimap != null)
                        minimap.RefreshMinimapImage();
                    break;
            }
        }

    }
}
