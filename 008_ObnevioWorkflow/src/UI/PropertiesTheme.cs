/*
 * Supplies the colors for the property edit panel, its titled panels and its tab strip under the
 * theme name "Properties". The static constructor registers one instance with the Theme base the
 * first time the class is referenced. Each public static property asks the inherited GetColor for
 * a color, passing this theme's ID and a fixed key. The explicit interface members forward to
 * those statics, so code holding an IPropertyEditPanelTheme, IEditPanelTheme or IEditPanelTabTheme
 * reads the same values. GetDefaultColor maps each key to a default, choosing between
 * system-derived colors and a fixed blue palette by the inherited UseSafeWindowsColors flag.
 */
using Obnevio.UI.Properties;
using Obnevio.UI.EditPanel;
using System.Drawing;
using Obnevio.UI;
using System.Windows.Forms;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// One class serves all three interfaces. Their members are implemented explicitly, so a caller
    /// must hold the object through one of those interfaces to reach them. Other code reads the
    /// same colors through the static properties without needing an instance.
    /// </summary>
    public class PropertiesTheme : Theme, IPropertyEditPanelTheme, IEditPanelTheme, IEditPanelTabTheme
    {
        /// <summary>
        /// Both the registration in the static constructor and every GetColor call below use this
        /// constant. They stay in step only while all of them refer to this one value.
        /// </summary>
        public const string ID = "Properties";

        /// <summary>
        /// Fixed palette read only by the branches of GetDefaultColor taken when
        /// UseSafeWindowsColors is false. Static field initializers run before the static
        /// constructor body, so these are set before Register is called. FromArgb with three
        /// arguments makes a fully opaque color; for example, DeepBlue is ARGB (255, 24, 84, 179).
        /// </summary>
        static Color RoughlyDeepBlue = Color.FromArgb(89, 72, 178);
        static Color DeepBlue = Color.FromArgb(24, 84, 179);
        static Color MediumBlue = Color.FromArgb(102, 144, 224);
        static Color RoughlyMediumBlue = Color.FromArgb(102, 146, 213);
        static Color LightBlue = Color.FromArgb(219, 235, 253);

        /// <summary>
        /// Runs once, on the first access to a static member of the class or the first creation of
        /// an instance. Until something references PropertiesTheme, Register is not called for it.
        /// </summary>
        static PropertiesTheme()
        {
            // This is the only place in the class that calls the private constructor, so it is the
            // single instance the class creates.
            Register(ID, new PropertiesTheme());
        }

        /// <summary>
        /// Singleton.
        /// </summary>
        private PropertiesTheme()
        {
        }

        #region Color Properties
        /// <summary>
        /// Each static color property passes ID and a key string to the inherited GetColor. The key
        /// must match the case label of the same name in GetDefaultColor; for any other string,
        /// that method's default branch returns Color.Empty.
        /// </summary>
        public static Color MenuBackground
        {
            get
            {
                return GetColor(ID, "MenuBackground");
            }
        }

        public static Color MenuGradient
        {
            get
            {
                return GetColor(ID, "MenuGradient");
            }
        }

        public static Color MenuInnerBackground
        {
            get
            {
                return GetColor(ID, "MenuInnerBackground");
            }
        }

        public static Color MenuInnerGradient
        {
            get
            {
                return GetColor(ID, "MenuInnerGradient");
            }
        }

        public static Color MenuInnerBorder
        {
            get
            {
                return GetColor(ID, "MenuInnerBorder");
            }
        }

        public static Color MenuText
        {
            get
            {
                return GetColor(ID, "MenuText");
            }
        }

        /// <summary>
        /// Title colors come in plain and selected sets of background, gradient and text. In
        /// GetDefaultColor, the selected background and selected gradient get the same value in
        /// both branches, so by default that pair holds one color.
        /// </summary>
        public static Color TitleBackground
        {
            get
            {
                return GetColor(ID, "TitleBackground");
            }
        }

        public static Color TitleGradient
        {
            get
            {
                return GetColor(ID, "TitleGradient");
            }
        }

        public static Color TitleText
        {
            get
            {
                return GetColor(ID, "TitleText");
            }
        }

        public static Color TitleSelectedBackground
        {
            get
            {
                return GetColor(ID, "TitleSelectedBackground");
            }
        }

        public static Color TitleSelectedGradient
        {
            get
            {
                return GetColor(ID, "TitleSelectedGradient");
            }
        }

        public static Color TitleSelectedText
        {
            get
            {
                return GetColor(ID, "TitleSelectedText");
            }
        }

        public static Color PanelContainerBackground
        {
            get
            {
                return GetColor(ID, "PanelContainerBackground");
            }
        }

        public static Color PanelBackground
        {
            get
            {
                return GetColor(ID, "PanelBackground");
            }
        }

        public static Color PanelText
        {
            get
            {
                return GetColor(ID, "PanelText");
            }
        }

        public static Color PanelBorder
        {
            get
            {
                return GetColor(ID, "PanelBorder");
            }
        }

        public static Color HeaderPanelBackground
        {
            get
            {
                return GetColor(ID, "HeaderPanelBackground");
            }
        }

        public static Color FooterPanelBackground
        {
            get
            {
                return GetColor(ID, "FooterPanelBackground");
            }
        }

        public static Color TabStripBackground
        {
            get
            {
                return GetColor(ID, "TabStripBackground");
            }
        }

        /// <summary>
        /// This static and the explicit IEditPanelTabTheme member share the name TabBorderColor
        /// without clashing, because an explicit implementation cannot be reached by its simple
        /// name on the class.
        /// </summary>
        public static Color TabBorderColor
        {
            get
            {
                return GetColor(ID, "TabBorderColor");
            }
        }

        /// <summary>
        /// The ButtonChecked and ButtonSelected keys reuse the names of ProfessionalColors members.
        /// When UseSafeWindowsColors is true, GetDefaultColor returns exactly those members.
        /// </summary>
        public static Color ButtonCheckedHighlight
        {
            get
            {
                return GetColor(ID, "ButtonCheckedHighlight");
            }
        }

        public static Color ButtonCheckedGradientBegin
        {
            get
            {
                return GetColor(ID, "ButtonCheckedGradientBegin");
            }
        }

        public static Color ButtonCheckedGradientMiddle
        {
            get
            {
                return GetColor(ID, "ButtonCheckedGradientMiddle");
            }
        }

        public static Color ButtonCheckedGradientEnd
        {
            get
            {
                return GetColor(ID, "ButtonCheckedGradientEnd");
            }
        }

        public static Color ButtonCheckedHighlightBorder
        {
            get
            {
                return GetColor(ID, "ButtonCheckedHighlightBorder");
            }
        }

        public static Color ButtonSelectedBorder
        {
            get
            {
                return GetColor(ID, "ButtonSelectedBorder");
            }
        }


        #endregion
        
        #region IPropertyEditPanelTheme Members

        /// <summary>
        /// Each explicit implementation reads the matching static and maps the interface's
        /// BackColor-style names to the shorter keys, for example MenuBackColor to MenuBackground.
        /// This class stores nothing, so every read goes through GetColor again.
        /// </summary>
        Color IPropertyEditPanelTheme.MenuBackColor
        {
            get
            {
                return PropertiesTheme.MenuBackground;
            }
        }

        Color IPropertyEditPanelTheme.MenuGradientColor
        {
            get
            {
                return PropertiesTheme.MenuGradient;
            }
        }

        Color IPropertyEditPanelTheme.MenuInnerBackColor
        {
            get
            {
                return PropertiesTheme.MenuInnerBackground;
            }
        }

        Color IPropertyEditPanelTheme.MenuInnerGradientColor
        {
            get
            {
                return PropertiesTheme.MenuInnerGradient;
            }
        }

        Color IPropertyEditPanelTheme.MenuInnerBorderColor
        {
            get
            {
                return PropertiesTheme.MenuInnerBorder;
            }
        }

        Color IPropertyEditPanelTheme.MenuTextColor
        {
            get
            {
                return PropertiesTheme.MenuText;
            }
        }
        #endregion

        #region IEditPanelTheme Members

        /// <summary>
        /// Title and panel members forward the same way. The PropertiesTheme prefix makes clear
        /// that the static property is the one being read.
        /// </summary>
        Color IEditPanelTheme.TitleBackColor
        {
            get
            {
                return PropertiesTheme.TitleBackground;
            }
        }

        Color IEditPanelTheme.TitleGradientColor
        {
            get
            {
                return PropertiesTheme.TitleGradient;
            }
        }

        Color IEditPanelTheme.TitleTextColor
        {
            get
            {
                return PropertiesTheme.TitleText;
            }
        }

        Color IEditPanelTheme.TitleSelectedBackColor
        {
            get
            {
                return PropertiesTheme.TitleSelectedBackground;
            }
        }

        Color IEditPanelTheme.TitleSelectedGradientColor
        {
            get
            {
                return PropertiesTheme.TitleSelectedGradient;
            }
        }

        Color IEditPanelTheme.TitleSelectedTextColor
        {
            get
            {
                return PropertiesTheme.TitleSelectedText;
            }
        }

        Color IEditPanelTheme.PanelContainerBackColor
        {
            get
            {
                return PropertiesTheme.PanelContainerBackground;
            }
        }

        Color IEditPanelTheme.PanelBackColor
        {
            get
            {
                return PropertiesTheme.PanelBackground;
            }
        }

        Color IEditPanelTheme.PanelTextColor
        {
            get
            {
                return PropertiesTheme.PanelText;
            }
        }

        Color IEditPanelTheme.PanelBorderColor
        {
            get
            {
                return PropertiesTheme.PanelBorder;
            }
        }

        Color IEditPanelTheme.HeaderPanelBackColor
        {
            get
            {
                return PropertiesTheme.HeaderPanelBackground;
            }
        }

        Color IEditPanelTheme.FooterPanelBackColor
        {
            get
            {
                return PropertiesTheme.FooterPanelBackground;
            }
        }

        #endregion
        
        #region IEditPanelTabTheme Members

        /// <summary>
        /// Tab strip and button members forward to the statics in the same way as the two regions
        /// above.
        /// </summary>
        Color IEditPanelTabTheme.TabStripBackColor
        {
            get
            {
                return PropertiesTheme.TabStripBackground;
            }
        }

        Color IEditPanelTabTheme.TabBorderColor
        {
            get 
            {
                // The qualified name selects the static property. The explicit member that
                // encloses this getter cannot be named this way, so the read does not recurse into
                // itself.
                return PropertiesTheme.TabBorderColor;
            }
        }

        Color IEditPanelTabTheme.ButtonCheckedHighlight
        {
            get 
            {
                return PropertiesTheme.ButtonCheckedHighlight;
            }
        }

        Color IEditPanelTabTheme.ButtonCheckedGradientBegin
        {
            get 
            {
                return PropertiesTheme.ButtonCheckedGradientBegin;
            }
        }

        Color IEditPanelTabTheme.ButtonCheckedGradientMiddle
        {
            get 
            {
                return PropertiesTheme.ButtonCheckedGradientMiddle;
            }
        }

        Color IEditPanelTabTheme.ButtonCheckedGradientEnd
        {
            get 
            {
                return PropertiesTheme.ButtonCheckedGradientEnd;
            }
        }

        Color IEditPanelTabTheme.ButtonCheckedHighlightBorder
        {
            get 
            {
                return PropertiesTheme.ButtonCheckedHighlightBorder;
            }
        }

        Color IEditPanelTabTheme.ButtonSelectedBorder
        {
            get 
            {
                return PropertiesTheme.ButtonSelectedBorder;
            }
        }

        #endregion

        #region Default Colors

        /// <summary>
        /// Returns the built-in default for one of the keys used by the static properties. The
        /// match is exact and case-sensitive, and a null or unknown key falls to the default
        /// branch. UseSafeWindowsColors is read on every call and selects between SystemColors or
        /// ProfessionalColors values and the fixed palette. Changing the flag therefore changes the
        /// next default returned for the same key.
        /// </summary>
        public override Color GetDefaultColor(string propertyName)
        {
            switch (propertyName)
            {
                #region IPropertyEditPanelTheme Colors
                // Example: with UseSafeWindowsColors false, "MenuBackground" returns DeepBlue (24,
                // 84, 179); with it true, the call returns SystemColors.ControlDark.
                case ("MenuBackground"):
                    if (UseSafeWindowsColors)
                    {
                        return SystemColors.ControlDark;
                    }
                    else
                    {
                        return DeepBlue;
                    }
                // When the flag is true, the menu background and gradient both return ControlDark.
                // When it is false, they return DeepBlue and RoughlyMediumBlue (102, 146, 213).
                case ("MenuGradient"):
                    if (UseSafeWindowsColors)
                    {
                        return SystemColors.ControlDark;
                    }
                    else
                    {
                        return RoughlyMediumBlue;
                    }
                // For the inner menu area, a true flag gives the tool strip content panel gradient
                // pair from ProfessionalColors. A false flag gives LightBlue for the background
                // and DeepBlue for the gradient.
                case ("MenuInnerBackground"):
                    if (UseSafeWindowsColors)
                    {
                        return ProfessionalColors.ToolStripContentPanelGradientBegin;
                    }
                    else
                    {
                        return LightBlue;
                    }
                case ("MenuInnerGradient"):
                    if (UseSafeWindowsColors)
                    {
                        return ProfessionalColors.ToolStripContentPanelGradientEnd;
                    }
                    else
                    {
                        return DeepBlue;
                    }
                // Color.Black is an opaque, real color. It is distinct from the Color.Empty
                // returned for keys with no case.
                case ("MenuInnerBorder"):
                    if (UseSafeWindowsColors)
                    {
                        return ProfessionalColors.ToolStripBorder;
                    }
                    else
                    {
                        return Color.Black;
                    }
                // A false flag gives white menu text to go with the fixed blue menu colors. A true
                // flag gives the system menu text color.
                case ("MenuText"):
                    if (UseSafeWindowsColors)
                    {
                        return SystemColors.MenuText;
                    }
                    else
                    {
                        return Color.White;
                    }
                #endregion
                #region IEditPanelTheme Colors
                case ("TitleBackground"):
                    if (UseSafeWindowsColors)
                    {
                        return SystemColors.Control;
                    }
                    else
                    {
                        return LightBlue;
                    }
                case ("TitleGradient"):
                    if (UseSafeWindowsColors)
                    {
                        return SystemColors.Control;
                    }
                    else
                    {
                        return MediumBlue;
                    }
                // RoughlyDeepBlue is read only here. No other key uses it.
                case ("TitleText"):
                    if (UseSafeWindowsColors)
                    {
                        return SystemColors.ControlText;
                    }
                    else
                    {
                        return RoughlyDeepBlue;
                    }
                case ("TitleSelectedBackground"):
                    if (UseSafeWindowsColors)
                    {
                        return SystemColors.Highlight;
                    }
                    else
                    {
                        return MediumBlue;
                    }
                // This branch returns the same colors as TitleSelectedBackground: Highlight when
                // the flag is true, MediumBlue (102, 144, 224) when it is false.
                case ("TitleSelectedGradient"):
                    if (UseSafeWindowsColors)
                    {
                        return SystemColors.Highlight;
                    }
                    else
                    {
                        return MediumBlue;
                    }
                case ("TitleSelectedText"):
                    if (UseSafeWindowsColors)
                    {
                        return SystemColors.HighlightText;
                    }
                    else
                    {
                        return Color.White;
                    }
                case ("PanelContainerBackground"):
                    if (UseSafeWindowsColors)
                    {
                        return SystemColors.Window;
                    }
                    else
                    {
                        return LightBlue;
                    }
                case ("PanelBackground"):
                    if (UseSafeWindowsColors)
                    {
                        return SystemColors.Control;
                    }
                    else
                    {
                        return LightBlue;
                    }
                // PanelText is the one key whose default ignores UseSafeWindowsColors. It returns
                // SystemColors.ControlText whatever the flag holds.
                case ("PanelText"):
                    return SystemColors.ControlText;

                case ("PanelBorder"):
                    if (UseSafeWindowsColors)
                    {
                        return SystemColors.ActiveBorder;
                    }
                    else
                    {
                        return DeepBlue;
                    }
                // Header and footer backgrounds share their defaults: Control when the flag is
                // true, white when it is false.
                case ("HeaderPanelBackground"):
                    if (UseSafeWindowsColors)
                    {
                        return SystemColors.Control;
                    }
                    else
                    {
                        return Color.White;
                    }
                case ("FooterPanelBackground"):
                    if (UseSafeWindowsColors)
                    {
                        return SystemColors.Control;
                    }
                    else
                    {
                        return Color.White;
                    }
                #endregion
                #region IEditPanelTabTheme Colors
                // The tab strip background follows the same pattern as the header and footer:
                // Control or white.
                case ("TabStripBackground"):
                    if (UseSafeWindowsColors)
                    {
                        return SystemColors.Control;
                    }
                    else
                    {
                        return Color.White;
                    }
                // When the flag is false, the tab border, ButtonCheckedHighlightBorder and
                // ButtonSelectedBorder all return DeepBlue. That makes it the border color for the
                // whole tab region.
                case ("TabBorderColor"):
                    if (UseSafeWindowsColors)
                    {
                        return ProfessionalColors.ToolStripBorder;
                    }
                    else
                    {
                        return DeepBlue;
                    }
                case ("ButtonCheckedHighlight"):
                    if (UseSafeWindowsColors)
                    {
                        return ProfessionalColors.ButtonCheckedHighlight;
                    }
                    else
                    {
                        return LightBlue;
                    }
                // When the flag is false, the checked-button gradient runs white, LightBlue,
                // LightBlue. Its middle and end are equal, so only the first half changes color.
                case ("ButtonCheckedGradientBegin"):
                    if (UseSafeWindowsColors)
                    {
                        return ProfessionalColors.ButtonCheckedGradientBegin;
                    }
                    else
                    {
                        return Color.White;
                    }
                case ("ButtonCheckedGradientMiddle"):
                    if (UseSafeWindowsColors)
                    {
                        return ProfessionalColors.ButtonCheckedGradientMiddle;
                    }
                    else
                    {
                        return LightBlue;
                    }
                case ("ButtonCheckedGradientEnd"):
                    if (UseSafeWindowsColors)
                    {
                        return ProfessionalColors.ButtonCheckedGradientEnd;
                    }
                    else
                    {
                        return LightBlue;
                    }
                case ("ButtonCheckedHighlightBorder"):
                    if (UseSafeWindowsColors)
                    {
                        return ProfessionalColors.ButtonCheckedHighlightBorder;
                    }
                    else
                    {
                        return DeepBlue;
                    }
                case ("ButtonSelectedBorder"):
                    if (UseSafeWindowsColors)
                    {
                        return ProfessionalColors.ButtonSelectedBorder;
                    }
                    else
                    {
                        return DeepBlue;
                    }
                #endregion
                // Any key without a case lands here, including null, since a switch on a null
                // string with no null case takes the default branch. Color.Empty has IsEmpty set,
                // so a caller can tell a missing default from a real color such as black.
                default:
                    return Color.Empty;
            }
        }

        #endregion
    }
}
