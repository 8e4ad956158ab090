/*
 * Builds user-interface objects, cached icons and scaled fonts for workflow activities. The UI
 * type and any extra constructor arguments come from the activity itself when it implements
 * ISupportDynamicActivityUI, and otherwise from an ActivityUIAttribute on it. The activity is
 * always the first constructor argument. The printable path resolves the same UI type, then reads
 * a PrintableActivityUIAttribute from that type to choose the type it actually creates. Icons come
 * from a BitmapAttribute, are scaled to 16 or 32 pixels, may be greyed, and are kept in four
 * static caches keyed by type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel;
 
namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Provides static methods to get activity user-interface or bitmap.
    /// </summary>
    public static class ActivityUIFactory
    {
        #region Base Activity User Interface

        /// <summary>
        /// Returns null when no UI type resolves or when construction throws. A thrown error is
        /// shown to the user through ShowErrorMessage and is not rethrown.
        /// </summary>
        public static IActivityUI CreateActivityUI(IActivityProxyEx activity)
        {
            IActivityUI result = null;
            Type activityUIType = null;
            // Because the activity goes first, the UI type needs a constructor whose first
            // parameter accepts it, followed by the extra arguments in the same order.
            List<object> constructorArguments = new List<object>();
            constructorArguments.Add(activity);

            if (activity is ISupportDynamicActivityUI)
            {
                activityUIType = ((ISupportDynamicActivityUI)activity).GetActivityUIType();
                // The dynamic activity is asked for arguments for the type it just returned, so
                // the two calls must agree on that type's constructor.
                object[] preConstructorArguments = ((ISupportDynamicActivityUI)activity).GetConstructorArguments(activityUIType);
                if (preConstructorArguments != null && preConstructorArguments.Length > 0)
                {
                    constructorArguments.AddRange(preConstructorArguments);
                }
            }
            else
            {
                ActivityUIAttribute attr = AttributeHelper.GetAttribute<ActivityUIAttribute>(activity);
                if (attr != null)
                {
                    activityUIType = attr.RepresentingType;
                    if (attr.Arguments != null && attr.Arguments.Length > 0)
                    {
                        constructorArguments.AddRange(attr.Arguments);
                    }
                }
            }
            if (activityUIType != null)
            {
                try
                {
                    // Activator.CreateInstance picks the constructor that matches the argument
                    // array. A missing match, or a type that does not implement IActivityUI,
                    // throws and ends in the catch below.
                    result = (IActivityUI)Activator.CreateInstance(activityUIType, constructorArguments.ToArray());
                    // This runs only after construction succeeds, so the dynamic activity receives
                    // a fully built UI object.
                    if (activity is ISupportDynamicActivityUI)
                    {
                        ((ISupportDynamicActivityUI)activity).InitializeActivityUI(result);
                    }
                }
                catch (System.Exception e)
                {
                    Exception ex = WER.NewException("UIExceptionUIConstruct", e, activityUIType.FullName);
                    Project.BaseProject.ShowErrorMessage(ex);
                }
            }
            return result;
        }

        #endregion Base Activity User Interface

        #region Printable Activity User Interface

        /// <summary>
        /// The ordinary UI type is looked up only to read its PrintableActivityUIAttribute; the
        /// PrintableUIType named there is the type that gets created. Returns null if either lookup
        /// finds nothing or if construction fails.
        /// </summary>
        public static IActivityUI CreatePrintableActivityUI(IActivityProxyEx activity, float dpiX, float dpiY)
        {
            IPrintableActivityUI result = null;
            Type activityUIType = null;
            List<object> constructorArguments = new List<object>();
            constructorArguments.Add(activity);

            if (activity is ISupportDynamicActivityUI)
            {
                activityUIType = ((ISupportDynamicActivityUI)activity).GetActivityUIType();
            }
            else
            {
                ActivityUIAttribute attr = AttributeHelper.GetAttribute<ActivityUIAttribute>(activity);
                activityUIType = (attr != null) ? attr.RepresentingType : null;
            }
            if (activityUIType != null)
            {
                // If the UI type lacks this attribute, no printable UI is produced, even though an
                // ordinary UI exists.
                PrintableActivityUIAttribute attr = AttributeHelper.GetAttribute<PrintableActivityUIAttribute>(activityUIType);
                if (attr != null)
                {
                    try
                    {
                        if (activity is ISupportDynamicActivityUI)
                        {
                            // Unlike CreateActivityUI, the dynamic arguments are requested for the
                            // printable type rather than for the ordinary UI type.
                            object[] preConstructorArguments = ((ISupportDynamicActivityUI)activity).GetConstructorArguments(attr.PrintableUIType);
                            if (preConstructorArguments != null && preConstructorArguments.Length > 0)
                            {
                                constructorArguments.AddRange(preConstructorArguments);
                            }
                        }
                        else if (attr.Arguments != null && attr.Arguments.Length > 0)
                        {
                            constructorArguments.AddRange(attr.Arguments);
                        }
                        result = (IPrintableActivityUI)Activator.CreateInstance(attr.PrintableUIType, constructorArguments.ToArray());
                        if (activity is ISupportDynamicActivityUI)
                        {
                            ((ISupportDynamicActivityUI)activity).InitializeActivityUI(result);
                        }

                        // DPI is set between SuspendLayout and ResumeLayout(false), so each
                        // property change does not trigger its own layout, and no layout pass is
                        // forced on resume.
                        result.SuspendLayout();

                        result.DpiX = dpiX;
                        result.DpiY = dpiY;
                        result.ResumeLayout(false);
                    }
                    catch (System.Exception e)
                    {
                        Exception ex = WER.NewException("UIExceptionUIConstruct", e, attr.PrintableUIType);
                        Project.BaseProject.ShowErrorMessage(ex);
                    }
                }
            }
            return result;
        }

        #endregion Printable Activity User Interface

        #region Activity Picture

        /// <summary>
        /// The four caches keep the small/large and enabled/disabled variants apart. Entries are
        /// never removed, and a null image is cached as well, so a type without a bitmap is
        /// resolved only once.
        /// </summary>
        static Dictionary<Type, Image> activityImageCache = new Dictionary<Type, Image>();
        static Dictionary<Type, Image> activityLargeImageCache = new Dictionary<Type, Image>();
        static Dictionary<Type, Image> disabledActivityImageCache = new Dictionary<Type, Image>();
        static Dictionary<Type, Image> disabledActivityLargeImageCache = new Dictionary<Type, Image>();

        public static Image GetActivityImage(IActivityProxyEx activity, decimal zoom = 1.0m, bool disabled = false)
        {
            if (activity == null) throw new ArgumentNullException(nameof(activity));
            return GetActivityImage(activity.GetType(), zoom, disabled);
        }

        public static Image GetActivityImage(Type type, decimal zoom = 1.0m, bool disabled = false)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            Dictionary<Type, Image> cache = null;
            // A zoom at or below 1 selects the 16-pixel caches; any larger zoom, for example 1.25,
            // selects the 32-pixel large-image caches.
            if (zoom <= 1.0M)
            {
                if (disabled)
                {
                    cache = disabledActivityImageCache;
                }
                else
                {
                    cache = activityImageCache;
                }
            }
            else
            {
                if (disabled)
                {
                    cache = disabledActivityLargeImageCache;
                }
                else
                {
                    cache = activityLargeImageCache;
                }
            }
            // A key stored with a null value still counts as present, so a failed lookup is not
            // retried.
            if (!cache.ContainsKey(type))
            {
                Image image = null;
                int size = (zoom <= 1.0M) ? 16 : 32;
                Obnevio.ComponentModel.BitmapAttribute attr = AttributeHelper.GetAttribute<Obnevio.ComponentModel.BitmapAttribute>(type);
                if (attr != null)
                {
                    try
                    {
                        // Any exception while reading the attribute's image leaves image null, and
                        // that null is then cached.
                        image = (zoom <= 1.0M) ? attr.Image : attr.LargeImage;

                        if (image != null)
                        {
                            if (image.Width != size || image.Height != size)
                            {
                                // A new bitmap is created and the attribute's own image is left
                                // unchanged. For example, a 24x24 LargeImage at zoom 2 becomes a
                                // 32x32 copy.
                                image = new Bitmap(image, size, size);
                            }
                        }
                    }
                    catch
                    {
                        image = null;
                    }
                }
                if (disabled && image != null)
                {
                    // The greyed copy is drawn onto a fresh bitmap of the same size over the
                    // theme's disabled background. Only this copy is stored, not the scaled
                    // source.
                    Bitmap disabledImage = new Bitmap(size, size);
                    using (Graphics graphics = Graphics.FromImage(disabledImage))
                    {
                        ControlPaint.DrawImageDisabled(graphics, image, 0, 0, CanvasTheme.DisabledActivityImageBackground);
                    }
                    cache[type] = disabledImage;
                }
                else
                {
                    cache[type] = image;
                }
            }
            return cache[type];
        }

        #endregion Activity Picture

        #region Font

        /// <summary>
        /// At zoom 1 with no DPI, the caller gets back the same Font instance it passed in. Every
        /// other path returns a new Font that the caller owns.
        /// </summary>
        public static Font GetFont(Font baseFont, decimal zoom, float? dpiY = null)
        {
            if (dpiY == null)
            {
                if (zoom == 1M)
                {
                    return baseFont;
                }
                // The size is the point size times zoom. For example, a 9-point font at zoom 1.5
                // becomes 13.5.
                return new Font(baseFont.FontFamily, baseFont.SizeInPoints * (float)zoom, baseFont.Style, baseFont.Unit, baseFont.GdiCharSet, baseFont.GdiVerticalFont);
            }
            // Points are converted to pixels by multiplying by dpiY and dividing by 72, after zoom
            // is applied. For example, a 10-point font at zoom 1 and 300 DPI gives 10 × 300 / 72 ≈
            // 41.67 pixels.
            return new Font(baseFont.FontFamily, baseFont.SizeInPoints * (float)zoom * (dpiY.Value / 72), baseFont.Style, GraphicsUnit.Pixel, baseFont.GdiCharSet, baseFont.GdiVerticalFont);
        }

        #endregion Font
    }
}
