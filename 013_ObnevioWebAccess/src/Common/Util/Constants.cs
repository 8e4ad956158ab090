using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using LFSO91Lib;

namespace Obnevio.WebAccess.Common
{
    /// <summary>An entry ID as an answer carries it.</summary>
    public enum LfIdEnum
    {
    }
}

namespace Obnevio.WebAccess
{
    /// <summary>The outcome of a configuration test.</summary>
    public enum ResultType
    {
    }
}

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>Entries every repository has.</summary>
    public enum SpecialEntryNumber
    {
        RootFolder = 1
    }

    /// <summary>The entry types a listing tells apart.</summary>
    public static class FileSystemEntryTypeConstants
    {
        public const Entry_Type FS_ENTRYTYPE_DOCUMENT = Entry_Type.Document;
        public const Entry_Type FS_ENTRYTYPE_SHORTCUT = Entry_Type.Shortcut;
    }

    /// <summary>Kinds of files.</summary>
    public static class FileTypeUtil
    {
        static readonly string[] OfficeExtensions = { "doc", "docx", "docm", "dot", "dotx", "xls", "xlsx", "xlsm", "xlt", "xltx", "ppt", "pptx", "pptm", "pps", "ppsx", "pot", "potx", "vsd", "vsdx", "rtf" };

        /// <summary>Whether a file with the extension (with or without its dot) opens in an Office application.</summary>
        public static bool IsOfficeFile(string extension)
        {
            return OfficeExtensions.Contains((extension ?? string.Empty).TrimStart('.'), StringComparer.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// The check of whether a PDF's pages can be shown as they are embedded (PDF embedded pages).
    /// That checker is an outside engine Web Access does not ship; without it every PDF gets its
    /// pages generated the usual way, so starting the integration has nothing to set up.
    /// </summary>
    public static class PepIntegration
    {
        public static void Initialize()
        {
        }
    }

    /// <summary>Feature rights by the names the pages use.</summary>
    public enum FeatureRight
    {
        LFFEATURERIGHT_QUERY = (int)Feature_Right.FRT_FEATURE_SEARCH
    }

    /// <summary>Shows an array in a log message as its items joined by commas.</summary>
    public class ArrayToStringWrapper<T>
    {
        readonly T[] m_items;

        public ArrayToStringWrapper(T[] items)
        {
            m_items = items;
        }

        public override string ToString()
        {
            return m_items == null ? "(null)" : string.Join(", ", m_items.Select(i => Convert.ToString(i, CultureInfo.InvariantCulture)));
        }
    }

    /// <summary>The colors a template may have (the 48 basic colors of the color picker).</summary>
    public class TemplateColorUtil
    {
        static readonly string[] Palette =
        {
            "FF8080", "FFFF80", "80FF80", "00FF80", "80FFFF", "0080FF", "FF80C0", "FF80FF",
            "FF0000", "FFFF00", "80FF00", "00FF40", "00FFFF", "0080C0", "8080C0", "FF00FF",
            "804040", "FF8040", "00FF00", "008080", "004080", "8080FF", "800040", "FF0080",
            "800000", "FF8000", "008000", "008040", "0000FF", "0000A0", "800080", "8000FF",
            "400000", "804000", "004000", "004040", "000080", "000040", "400040", "400080",
            "000000", "808000", "808040", "808080", "408080", "C0C0C0", "400040", "FFFFFF"
        };

        public static readonly TemplateColorUtil Instance = new TemplateColorUtil();

        /// <summary>The palette as a JSON object: each color as the repository stores it (0x00BBGGRR, in decimal) to its CSS color.</summary>
        public string GetPaletteTableInJson(HttpServerUtility server)
        {
            Dictionary<string, string> table = new Dictionary<string, string>();
            foreach (string rgb in Palette)
            {
                int r = int.Parse(rgb.Substring(0, 2), NumberStyles.HexNumber), g = int.Parse(rgb.Substring(2, 2), NumberStyles.HexNumber), b = int.Parse(rgb.Substring(4, 2), NumberStyles.HexNumber);
                table[(r | g << 8 | b << 16).ToString(CultureInfo.InvariantCulture)] = "#" + rgb;
            }
            return new JavaScriptSerializer().Serialize(table);
        }
    }
}
