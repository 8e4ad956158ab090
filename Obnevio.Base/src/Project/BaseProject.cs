namespace Obnevio.Project
{
    using System;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// The base of the product's programs.
    /// </summary>
    public partial class BaseProject
    {
        /// <summary>
        /// True when the program can show its texts in the culture: English, which the
        /// assemblies hold, or a culture (or its parent) with satellite resource assemblies in a
        /// folder of that name beside the program.
        /// </summary>
        public static bool AreCultureResourcesAvailable(string cultureName)
        {
            CultureInfo culture;
            try
            {
                culture = CultureInfo.GetCultureInfo(cultureName ?? string.Empty);
            }
            catch (CultureNotFoundException)
            {
                return false;
            }
            return AreCultureResourcesAvailable(culture);
        }

        public static bool AreCultureResourcesAvailable(CultureInfo culture)
        {
            for (CultureInfo c = culture; !string.IsNullOrEmpty(c.Name); c = c.Parent)
            {
                if (c.TwoLetterISOLanguageName == "en")
                {
                    return true;
                }
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, c.Name);
                if (Directory.Exists(folder) && Directory.GetFiles(folder, "*.resources.dll").Length > 0)
                {
                    return true;
                }
            }
            return culture.Name.Length == 0;
        }
    }
}
