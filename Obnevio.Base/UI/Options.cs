namespace Obnevio.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using Obnevio.Project;

    /// <summary>
    /// Where an options page stands among the pages of its group: lower ranks come first.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class OptionRankAttribute : Attribute
    {
        public OptionRankAttribute(int rank)
        {
            this.Rank = rank;
        }

        public int Rank { get; private set; }
    }

    /// <summary>
    /// The group an options page is listed under, and the image of the group.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class OptionGroupAttribute : Attribute
    {
        private string group;

        public OptionGroupAttribute(string group)
            : this(group, null)
        {
        }

        public OptionGroupAttribute(string group, string bitmapId)
        {
            this.group = group;
            this.BitmapId = bitmapId;
        }

        public virtual string Group
        {
            get { return group; }
            set { group = value; }
        }

        public string BitmapId { get; private set; }

        /// <summary>
        /// Gets the image of the group (null when it has none).
        /// </summary>
        public object Image
        {
            get { return GetObject(); }
        }

        /// <summary>
        /// Gets the id of the group's image among the resources of the attribute's assembly.
        /// </summary>
        protected string ResourceId
        {
            get { return BitmapId; }
        }

        /// <summary>
        /// Reads the group's image; subclasses read it from their own resources.
        /// </summary>
        protected virtual object GetObject()
        {
            return null;
        }
    }

    /// <summary>
    /// A page of the options dialog. The dialog calls <see cref="BeforeShow"/> before it shows
    /// the page and <see cref="ApplyChanges"/> or <see cref="CancelChanges"/> when it closes; the
    /// page calls <see cref="SetDirty"/> when the user changed something.
    /// </summary>
    public class OptionsPageBase : UserControl
    {
        /// <summary>
        /// Occurs when the page got changes to apply.
        /// </summary>
        public event EventHandler DirtyChanged;

        /// <summary>
        /// Gets or sets the help topic of the page.
        /// </summary>
        [DefaultValue(null)]
        public string HelpTopic { get; set; }

        /// <summary>
        /// Gets or sets the image the page is listed with.
        /// </summary>
        [DefaultValue(null)]
        public Image Image { get; set; }

        [Browsable(false)]
        public bool IsDirty { get; private set; }

        /// <summary>
        /// The rank of the page's class (see <see cref="OptionRankAttribute"/>); pages without one
        /// come last.
        /// </summary>
        public static int GetRank(Type pageType)
        {
            OptionRankAttribute rank = (OptionRankAttribute)Attribute.GetCustomAttribute(pageType, typeof(OptionRankAttribute));
            return rank != null ? rank.Rank : int.MaxValue;
        }

        public void BeforeShow()
        {
            OnBeforeShow();
        }

        public void ApplyChanges()
        {
            if (IsDirty)
            {
                OnApplyChanges();
                IsDirty = false;
            }
        }

        public void CancelChanges()
        {
            OnCancelChanges();
            IsDirty = false;
        }

        /// <summary>
        /// Marks the page as changed.
        /// </summary>
        protected void SetDirty()
        {
            if (!IsDirty)
            {
                IsDirty = true;
                if (DirtyChanged != null)
                {
                    DirtyChanged(this, EventArgs.Empty);
                }
            }
        }

        protected virtual void OnBeforeShow()
        {
        }

        protected virtual void OnApplyChanges()
        {
        }

        protected virtual void OnCancelChanges()
        {
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.F1 && !string.IsNullOrEmpty(HelpTopic))
            {
                LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, HelpTopic, true, HelpEventSource.F1Key);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
    }

    /// <summary>
    /// A set of named colors. Each theme is registered under an id; a color is the one set for it,
    /// else the theme's default, which may follow <see cref="UseSafeWindowsColors"/>.
    /// </summary>
    public abstract class Theme
    {
        private static readonly Dictionary<string, Theme> themes = new Dictionary<string, Theme>();
        private static bool useSafeWindowsColors;
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        protected Theme()
        {
            SystemEvents.UserPreferenceChanged += (sender, e) => OnUserPreferenceChanged(e.Category);
        }

        /// <summary>
        /// Gets or sets whether the themes use the system's colors instead of their own.
        /// </summary>
        public static bool UseSafeWindowsColors
        {
            get { return useSafeWindowsColors; }
            set
            {
                if (useSafeWindowsColors != value)
                {
                    useSafeWindowsColors = value;
                    Theme[] all;
                    lock (themes)
                    {
                        all = new List<Theme>(themes.Values).ToArray();
                    }
                    foreach (Theme theme in all)
                    {
                        theme.OnPropertyChanged(null);
                    }
                }
            }
        }

        private static readonly Dictionary<Color, Brush> brushes = new Dictionary<Color, Brush>();
        private static readonly Dictionary<KeyValuePair<Color, float>, Pen> pens = new Dictionary<KeyValuePair<Color, float>, Pen>();

        /// <summary>
        /// The registered theme of the id, or null.
        /// </summary>
        public static Theme GetTheme(string id)
        {
            Theme theme;
            lock (themes)
            {
                themes.TryGetValue(id, out theme);
            }
            return theme;
        }

        /// <summary>
        /// A solid brush of the color, shared (callers don't dispose it).
        /// </summary>
        public static Brush GetBrush(Color color)
        {
            lock (brushes)
            {
                Brush brush;
                if (!brushes.TryGetValue(color, out brush))
                {
                    brush = new SolidBrush(color);
                    brushes[color] = brush;
                }
                return brush;
            }
        }

        /// <summary>
        /// A pen of the color and width, shared (callers don't dispose it).
        /// </summary>
        public static Pen GetPen(Color color, float width)
        {
            KeyValuePair<Color, float> key = new KeyValuePair<Color, float>(color, width);
            lock (pens)
            {
                Pen pen;
                if (!pens.TryGetValue(key, out pen))
                {
                    pen = new Pen(color, width);
                    pens[key] = pen;
                }
                return pen;
            }
        }

        public static void Register(string id, Theme theme)
        {
            lock (themes)
            {
                themes[id] = theme;
            }
        }

        /// <summary>
        /// The color of the theme; empty when no theme has the id.
        /// </summary>
        public static Color GetColor(string id, string propertyName)
        {
            Theme theme;
            lock (themes)
            {
                themes.TryGetValue(id, out theme);
            }
            if (theme == null)
            {
                return Color.Empty;
            }
            Color color;
            return theme.colors.TryGetValue(propertyName, out color) ? color : theme.GetDefaultColor(propertyName);
        }

        /// <summary>
        /// Gives the theme's color another value; empty returns it to its default.
        /// </summary>
        public static void SetColor(string id, string propertyName, Color color)
        {
            Theme theme;
            lock (themes)
            {
                themes.TryGetValue(id, out theme);
            }
            if (theme == null)
            {
                return;
            }
            if (color.IsEmpty)
            {
                theme.colors.Remove(propertyName);
            }
            else
            {
                theme.colors[propertyName] = color;
            }
            theme.OnPropertyChanged(propertyName);
        }

        public abstract Color GetDefaultColor(string propertyName);

        /// <summary>
        /// Called when a color changed (null: all of them).
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
        }

        /// <summary>
        /// Called when the user changed the system's settings (colors among them).
        /// </summary>
        protected virtual void OnUserPreferenceChanged(UserPreferenceCategory category)
        {
        }
    }
}
