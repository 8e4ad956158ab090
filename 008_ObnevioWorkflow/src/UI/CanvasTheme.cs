/*
 * Supplies the workflow canvas colors, pens and brushes as static properties, each read by
 * property name from a single CanvasTheme instance that registers itself under the "Canvas" key.
 * GetDefaultColor maps each color name to a fixed color or a system color, and many entries depend
 * on Theme.UseSafeWindowsColors. The static helper methods fetch the registered instance through
 * GetTheme and pass the call to private methods that choose colors for activity names and
 * selection indicators. Those methods also use a flag that the user-preference callback sets, so
 * the window-color check runs again after the preference change.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;
using Microsoft.Win32;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Every color accessor passes ID together with a name string, so each name used in a property
    /// getter must match a case label in GetDefaultColor, or that default becomes Color.Empty.
    /// </summary>
    public class CanvasTheme : Theme
    {
        /// <summary>
        /// Key used both to register the instance and in every GetColor and GetTheme call, so the
        /// two must stay equal.
        /// </summary>
        public const string ID = "Canvas";

        /// <summary>
        /// Set by OnUserPreferenceChanged and cleared by GetActivityNameColorInternal once it has
        /// re-checked the window color.
        /// </summary>
        private bool preferencesChanged;
        /// <summary>
        /// The static constructor runs before any static member of this class is first used, so the
        /// instance is already registered when the static helpers below call GetTheme(ID).
        /// </summary>
        static CanvasTheme() { Register(ID, new CanvasTheme()); }

        /// <summary>
        /// Private, so the registered instance is the only one created by this class.
        /// </summary>
        CanvasTheme() { }

        public static Color CanvasBackground
        { get { return GetColor(ID, "CanvasBackground"); } }

        /// <summary>
        /// Brush and pen accessors build on the matching color property, so they follow any change
        /// to that color.
        /// </summary>
        public static Brush CanvasBackgroundBrush
        { get { return GetBrush(CanvasBackground); } }


        public static Color CanvasBorder
        { get { return GetColor(ID, "CanvasBorder"); } }

        /// <summary>
        /// Pen width is 1 for the canvas border, connecting line and drop-zone line pens.
        /// </summary>
        public static Pen CanvasBorderPen
        { get { return GetPen(CanvasBorder, 1); } }


        public static Color EnabledActivityBackground
        { get { return GetColor(ID, "EnabledActivityBackground"); } }

        public static Brush EnabledActivityBackgroundBrush
        { get { return GetBrush(EnabledActivityBackground); } }


        public static Color DisabledActivityBackground
        { get { return GetColor(ID, "DisabledActivityBackground"); } }

        public static Brush DisabledActivityBackgroundBrush
        { get { return GetBrush(DisabledActivityBackground); } }

        public static Color CutActivityBorder
        { get { return GetColor(ID, "CutActivityBorder"); } }

        public static Color DisabledActivityDescription
        { get { return GetColor(ID, "DisabledActivityDescription"); } }


        public static Color EnabledActivityDescription
        { get { return GetColor(ID, "EnabledActivityDescription"); } }
        
        public static Color CompactActivitySelectionIndicator
        { get { return GetColor(ID, "CompactActivitySelectionIndicator"); } }
        
        public static Color CompactActivitySelectionIndicatorBackground
        { get { return GetColor(ID, "CompactActivitySelectionIndicatorBackground"); } }
        

        public static Color DisabledActivityImageBackground
        { get { return GetColor(ID, "DisabledActivityImageBackground"); } }

        
        public static Color SelectedActivityBackground
        { get { return GetColor(ID, "SelectedActivityBackground"); } }


        

        public static Color CursorShadowText
        { get { return GetColor(ID, "CursorShadowText"); } }

        public static Color CursorShadowBackground
        { get { return GetColor(ID, "CursorShadowBackground"); } }

        public static Color CursorShadowBackgroundSnapped
        { get { return GetColor(ID, "CursorShadowBackgroundSnapped"); } }

        public static Color CanvasSelectionIndicator
        { get { return GetColor(ID, "CanvasSelectionIndicator"); } }

        public static Color CanvasSelectionIndicatorBackground
        { get { return GetColor(ID, "CanvasSelectionIndicatorBackground"); } }

        public static Color ConnectingLine
        { get { return GetColor(ID, "ConnectingLine"); } }

        public static Pen ConnectingLinePen
        { get { return GetPen(ConnectingLine, 1); } }

        public static Brush ConnectingLineBrush
        { get { return GetBrush(ConnectingLine); } }


        public static Color ActivityDropZoneLine
        { get { return GetColor(ID,"ActivityDropZoneLine"); } }

        public static Pen ActivityDropZoneLinePen
        { get { return GetPen(ActivityDropZoneLine, 1); } }

        public static Brush ActivityDropZoneLineBrush
        { get { return GetBrush(ActivityDropZoneLine); } }


        public static Color ActiveDropZoneText
        { get { return GetColor(ID,"ActiveDropZoneText"); } }
 
        public static Color InactiveDropZoneText
        { get { return GetColor(ID,"InactiveDropZoneText"); } }

        /// <summary>
        /// The three static helpers cast the registered theme to CanvasTheme, which holds because
        /// the static constructor registers a CanvasTheme under this ID.
        /// </summary>
        public static Color GetActivityNameColor(bool compact, bool selected, bool enabled)
        {
            CanvasTheme theme = (CanvasTheme)GetTheme(ID);
            return theme.GetActivityNameColorInternal(compact, selected, enabled);
        }

        public static Color GetActivitySelectionIndicator(bool isCut, bool selected, bool focus)
        {
            CanvasTheme theme = (CanvasTheme)GetTheme(ID);
            return theme.GetActivitySelectionIndicatorInternal(isCut, selected, focus);
        }

        public static Brush CreateSelectionBrush(IWorkflowUI workflowUI, bool isCut, bool selected, bool focus)
        {
            CanvasTheme theme = (CanvasTheme)GetTheme(ID);
            return theme.CreateSelectionBrushInternal(workflowUI, isCut, selected, focus);
        }

        /// <summary>
        /// Each named color has a fixed default here, and many have two: a system color when
        /// UseSafeWindowsColors is set and a fixed color otherwise.
        /// </summary>
        public override Color GetDefaultColor(string propertyName)
        {
            switch (propertyName)
            {
                case "CanvasBackground": return SystemColors.Window;
                case "CanvasBorder": return Color.Black;
                case "InactiveDropZoneText":
                    if (Theme.UseSafeWindowsColors)
                        return SystemColors.GrayText;
                    else
                        return Color.Gray;

                case "ActiveDropZoneText":
                    if (Theme.UseSafeWindowsColors)
                        return SystemColors.ControlText;
                    else
                        return Color.Black;

                // In the fixed palette the drop-zone line uses a literal RGB value instead of a
                // named color.
                case "ActivityDropZoneLine":
                    if (Theme.UseSafeWindowsColors)
                        return SystemColors.HotTrack;
                    else
                        return Color.FromArgb(0, 222, 0);
                
                case "ConnectingLine":
                    if (Theme.UseSafeWindowsColors)
                        return SystemColors.ActiveBorder;
                    else
                        return Color.Silver;
                
                case "CanvasSelectionIndicator":
                    if (Theme.UseSafeWindowsColors)
                        return SystemColors.ControlText;
                    else
                        return Color.Black;
                
                // Several backgrounds always use SystemColors.Window, whatever the safe-colors
                // setting, so they follow the user's window color.
                case "CanvasSelectionIndicatorBackground":
                    return SystemColors.Window;
                
                case "CursorShadowText":
                    if (!Theme.UseSafeWindowsColors)
                        return Color.Black;
                    else
                        return SystemColors.ControlText;
                
                case "CursorShadowBackground":
                    return Color.Transparent;
                
                case "CursorShadowBackgroundSnapped":
                    return SystemColors.Window;
                
                case "SelectedActivityBackground":
                    return SystemColors.Window;
                
                case "DisabledActivityImageBackground":
                    return SystemColors.Window;
                
                case "CompactActivitySelectionIndicator": 
                    return SystemColors.Window;

                case "CompactActivitySelectionIndicatorBackground":
                    return SystemColors.Highlight;
                
                case "CutActivityBorder": 
                    if (!Theme.UseSafeWindowsColors) 
                        return Color.LightGray;
                    else 
                        return SystemColors.ControlDark;
                
                case "DisabledActivityDescription":
                    if (!Theme.UseSafeWindowsColors) 
                        return Color.Silver;
                    else 
                        return SystemColors.GrayText;
                
                case "EnabledActivityDescription":
                    if (!Theme.UseSafeWindowsColors) 
                        return Color.Gray;
                    else 
                        return SystemColors.GrayText;
                
                case "EnabledActivityBackground":
                    return SystemColors.Highlight;
                
                case "DisabledActivityBackground":
                    if (!Theme.UseSafeWindowsColors) 
                        return Color.Gray;
                    else 
                        return SystemColors.ControlDarkDark;
                // Names not listed here get Color.Empty.
                default: return Color.Empty;
            }
        }

        

        /// <summary>
        /// The base handler runs first. Only a flag is set here, so the window color is checked
        /// again lazily on the next name-color request and not inside the callback.
        /// </summary>
        protected override void OnUserPreferenceChanged(UserPreferenceCategory category)
        {
            base.OnUserPreferenceChanged(category);
            preferencesChanged = true;
        }

        /// <summary>
        /// Null means the window color has not been checked yet, true means it is black or silver.
        /// </summary>
        bool? useSafeActivityNameColors = null;

        private Color GetActivityNameColorInternal(bool compact, bool selected, bool enabled)
        {
            //When the window color is black or silver, the default name colors would not be readable,
            //so system colors are used instead.
            //We track this state in the useSafeActivityNameColors variable.

            //If we have not set a startup value or need to recalculate based on a preferences 
            //change event.
            if (!useSafeActivityNameColors.HasValue || preferencesChanged)
            {
                // Comparing ARGB values instead of Color instances is needed because Color
                // equality also compares names, so SystemColors.Window would never equal
                // Color.Black even when both are 0xFF000000.
                int controlArgb = SystemColors.Window.ToArgb();
              
                // Example: if the window color is pure black, its ARGB equals Color.Black's, the
                // flag becomes true, and an enabled non-compact name is drawn in
                // SystemColors.ControlText instead of black.
                useSafeActivityNameColors = Color.Black.ToArgb() == controlArgb
                    || Color.Silver.ToArgb() == controlArgb;
                preferencesChanged = false;
            }

            //If running in high contrast mode or with a dark window color use system colors.
            if (Theme.UseSafeWindowsColors || useSafeActivityNameColors.Value)
            {
                // Only a compact, selected activity uses HighlightText, since its name is drawn
                // over the highlight-colored selection indicator. All other cases use ControlText,
                // or GrayText when disabled.
                if (compact && selected)
                {
                    if (enabled)
                        return SystemColors.HighlightText;
                    else
                        return SystemColors.GrayText;
                }
                else if (enabled)
                    return SystemColors.ControlText;
                else
                    return SystemColors.GrayText;
            }

            // Fixed palette for normal window colors: compact selected names keep HighlightText
            // when enabled, and all other names are black, or silver when disabled.
            if (compact && selected)
            {
                if (enabled)
                    return SystemColors.HighlightText;
                else
                    return Color.Silver;
            }

            if (enabled)
                return Color.Black;
            else
                return Color.Silver;

        }

        /// <summary>
        /// A cut activity has three states, unselected, selected without focus and selected with
        /// focus. A non-cut activity ignores selected and only depends on focus.
        /// </summary>
        private Color GetActivitySelectionIndicatorInternal(bool isCut, bool selected, bool focus)
        {
            if (isCut)
            {
                if (Theme.UseSafeWindowsColors)
                {
                    if (!selected)
                        return SystemColors.InactiveBorder;

                    if (!focus)
                        return SystemColors.ControlLight;
                    
                    return SystemColors.Highlight;
                }
                else
                {
                    // Example in the fixed palette: cut, selected and not focused returns RGB
                    // (246, 236, 141), and the same with focus returns (247, 226, 20).
                    if (!selected)
                        return Color.LightGray;

                    if (!focus)
                        return Color.FromArgb(246, 236, 141);
                    
                    return Color.FromArgb(247, 226, 20);
                }
                
            }

            // Non-cut path: it returns the same two colors as the selected cut case, so cut and
            // normal selections differ only when unselected.
            if (Theme.UseSafeWindowsColors)
            {
                if (!focus)
                    return SystemColors.ControlLight;

                return SystemColors.Highlight;
            }
            else
            {
                if (!focus)
                    return Color.FromArgb(246, 236, 141);

                return Color.FromArgb(247, 226, 20);
            }



        }

        /// <summary>
        /// Returns a new brush on every call, and nothing here disposes it.
        /// </summary>
        private Brush CreateSelectionBrushInternal(IWorkflowUI workflowUI, bool isCut, bool selected, bool focus)
        {
            Color selectionColor = GetActivitySelectionIndicatorInternal(isCut, selected, focus);

            //Indicate active or nonactive state by the fill pattern
            if (workflowUI != null
                && workflowUI.Container != null
                && workflowUI.Container.ContainsFocus)
            {
                return new SolidBrush(selectionColor);
            }
            else
                return new HatchBrush(HatchStyle.Percent50, selectionColor, CanvasTheme.SelectedActivityBackground);
        }
    }
}
