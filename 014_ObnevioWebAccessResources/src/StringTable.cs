/*
 * Localizes display text for the web access layer. It looks up strings by key in the current UI
 * culture or in a named culture, keeping untranslated strings and error messages in separate
 * resource sets. It also converts LFSO91Lib column values and enum values into localized text.
 * When a resource has no value, every lookup returns the key itself. The ColumnToString methods
 * choose a branch from the column type and the datum, and pass enum values to the private Localize
 * overloads, which map each value to a resource key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Threading;
using System.Resources;
using System.Reflection;
using LFSO91Lib;

namespace Obnevio.WebAccess.Resources
{
    public partial class StringTable
    {
        /// <summary>
        /// Localize(Ocr_State) uses these value names directly as resource keys.
        /// </summary>
        public enum Ocr_State
        {
            OCR_NO_PAGES,
            OCR_NONE,
            OCR_SOME,
            OCR_ALL
        }

        /// <summary>
        /// These are English entry type names. A string column value is treated as an entry type
        /// only when it exactly matches one of them, because List.Contains compares
        /// case-sensitively.
        /// </summary>
        private static List<string> knownEntryTypeStrings = new List<string>(new string[] { "Document", "Folder", "Shortcut", "Page", "Record Series", "Electronic Document" });
        //Returns the web access localized string resources

        private static System.Resources.ResourceManager    _WAStringsResourceManager = null;
        private static System.Resources.ResourceManager    _WAStringsResourceManagerNoTranslate = null;
        private static System.Resources.ResourceManager    _WALfErrorStringsResourceManager = null;

        /// <summary>
        /// Each of the three managers is created on first access and then reused. All of them read
        /// resources embedded in this assembly, each under its own base name.
        /// </summary>
        static System.Resources.ResourceManager WAStringsResourceManager
        {
            get
            {
                if (_WAStringsResourceManager == null)
                {
                    _WAStringsResourceManager = new System.Resources.ResourceManager("Obnevio.WebAccess.Resources.WebAccessStrings", Assembly.GetExecutingAssembly());
                }
                return _WAStringsResourceManager;
            }
        }

        static System.Resources.ResourceManager WAStringsResourceManagerNoTranslate
        {
            get
            {
                if (_WAStringsResourceManagerNoTranslate == null)
                {
                    _WAStringsResourceManagerNoTranslate = new System.Resources.ResourceManager("Obnevio.WebAccess.Resources.WebAccessNoTranslateString", Assembly.GetExecutingAssembly());
                }
                return _WAStringsResourceManagerNoTranslate;
            }
        }

        static System.Resources.ResourceManager WALfErrorStringsResourceManager
        {
            get
            {
                if (_WALfErrorStringsResourceManager == null)
                {
                    _WALfErrorStringsResourceManager = new System.Resources.ResourceManager("Obnevio.WebAccess.Resources.LfErrorStrings", Assembly.GetExecutingAssembly());
                }
                return _WALfErrorStringsResourceManager;
            }
        }

        public static System.Resources.ResourceSet GetEnglishResource()
        {
            // The two true arguments let the en-US set load even if it is not yet cached, and let
            // it fall back to parent cultures.
            return WAStringsResourceManager.GetResourceSet(CultureInfo.CreateSpecificCulture("en-US"), true, true);
        }

        public static System.Resources.ResourceSet GetEnglishResourceNoTranslate()
        {
            return WAStringsResourceManagerNoTranslate.GetResourceSet(CultureInfo.CreateSpecificCulture("en-US"), true, true);
        }

        /// <summary>
        /// Keys that start with an underscore are read from the untranslated set, and all other
        /// keys from the translated set, both in the thread's current UI culture.
        /// </summary>
        public static string GetString(string resourceId)
        {
            ResourceSet res;
            if (resourceId.StartsWith("_"))
                //This is a string that does not need translation
                res = WAStringsResourceManagerNoTranslate.GetResourceSet(Thread.CurrentThread.CurrentUICulture, true, true);
            else
                res = WAStringsResourceManager.GetResourceSet(Thread.CurrentThread.CurrentUICulture, true, true);
            
            string resourceString = res.GetString(resourceId);
            // A missing or empty value returns the key itself, so a missing "SOME_KEY" shows as
            // "SOME_KEY" and callers never see null or an empty string from here.
            if (String.IsNullOrEmpty(resourceString))
            {
                return resourceId;
            }
            else
                return resourceString;
        }

        /// <summary>
        /// Works like GetString(resourceId) but for an explicit culture name such as "en".
        /// CultureInfo.GetCultureInfo throws on an unknown culture name instead of falling back.
        /// </summary>
        public static string GetString(string resourceId, string language)
        {
            ResourceSet resAlt;
            if (resourceId.StartsWith("_"))
                resAlt = WAStringsResourceManagerNoTranslate.GetResourceSet(CultureInfo.GetCultureInfo(language), true, true);
            else
                resAlt = WAStringsResourceManager.GetResourceSet(CultureInfo.GetCultureInfo(language), true, true);
            string resultString = resAlt.GetString(resourceId);
            if (String.IsNullOrEmpty(resultString))
            {
                return resourceId;
            }
            else
                return resultString;
        }
        
        /// <summary>
        /// Reads only the error string set, with no underscore routing, and uses the same fallback
        /// to the key.
        /// </summary>
        public static string GetErrorString(string resourceId)
        {       
            ResourceSet res = WALfErrorStringsResourceManager.GetResourceSet(Thread.CurrentThread.CurrentUICulture, true, true);
            string resourceString = res.GetString(resourceId);
            if (String.IsNullOrEmpty(resourceString))
            {
                return resourceId;
            }
            else
                return resourceString;
        }

        public static string GetErrorString(string resourceId, string language)
        {
            ResourceSet resAlt = WALfErrorStringsResourceManager.GetResourceSet(CultureInfo.GetCultureInfo(language), true, true);
            string resultString = resAlt.GetString(resourceId);
            if (String.IsNullOrEmpty(resultString))
            {
                return resourceId;
            }
            else
                return resultString;
        }

        /// <summary>
        /// Converts a value the caller has already fetched, along with its preformatted string,
        /// into display text for the given column type.
        /// </summary>
        public static string ColumnToStringByDatum(object datum, string datumString, Column_Type type)
        {
            // A null or DBNull numeric-with-units value shows as "0", and every other column type
            // returns null.
            if (datum is System.DBNull || datum == null)
            {
                if (type == LFSO91Lib.Column_Type.COL_TYPE_NUMERIC_WITH_UNITS)
                {
                    return "0";
                }
                return null;
            }
            // Dates return the caller's datumString unchanged rather than being formatted here.
            if (datum.GetType() == typeof(System.DateTime))
            {
              return datumString;
            }

            switch (type)
            {
                case LFSO91Lib.Column_Type.COL_TYPE_ENTRY_TYPE:
                    return Localize((LFSO91Lib.Entry_Type)datum);

                case LFSO91Lib.Column_Type.COL_TYPE_STRING:
                    // Text matching a known English type name, such as "Folder", goes to
                    // LocalizeType with the datum cast to Entry_Type. Any other text is returned
                    // exactly as given.
                    if (!knownEntryTypeStrings.Contains(datumString))
                    {
                        return datumString;
                    }
                    return LocalizeType((LFSO91Lib.Entry_Type)datum, datumString);
            }

            // All remaining column types are passed on to the ColumnToString(object, Column_Type)
            // overload.
            return ColumnToString(datum, type);
        }

        /// <summary>
        /// Performs the same conversion as ColumnToStringByDatum, but reads the datum and its
        /// string form from a row of the listing.
        /// </summary>
        public static string ColumnToString(int row, LFSO91Lib.Column_Type type, LFSO91Lib.LFEntryListing listing)
        {
            object datum = listing.get_DatumByColType(row, type);

            //check to see if the value is NULL from the database
            if (datum is System.DBNull)
            {
                // In this overload a DBNull numeric-with-units value becomes the size from
                // GetShortcutEdocSizeAsString for that row, not "0".
                if (type == LFSO91Lib.Column_Type.COL_TYPE_NUMERIC_WITH_UNITS)
                {
                    //number of electronic page
                    return GetShortcutEdocSizeAsString(row, listing);
                }
                return null;
            }
            if (datum.GetType() == typeof(System.DateTime))
            {
              return listing.get_DatumByColTypeAsString(row, type);
            }

            switch (type)
            {
                case LFSO91Lib.Column_Type.COL_TYPE_ENTRY_TYPE:
                    return Localize((LFSO91Lib.Entry_Type)datum);

                case LFSO91Lib.Column_Type.COL_TYPE_STRING:
                    // The listing's own string form of the value acts as the English type
                    // suggestion that is checked against knownEntryTypeStrings.
                    string typeSuggestion = listing.get_DatumByColTypeAsString(row, type);
                    if (!knownEntryTypeStrings.Contains(typeSuggestion))
                    {
                        return typeSuggestion;
                    }
                    return LocalizeType((LFSO91Lib.Entry_Type)datum, typeSuggestion);
            }

            return ColumnToString(datum, type);
        }
        
        /// <summary>
        /// Entry type columns are localized together with the recycle bin type, so pages and
        /// electronic documents get their own names. Every other column uses ToString.
        /// </summary>
        public static string ColumnToString(object o, LFSO91Lib.Recycle_Bin_Column type, LFSO91Lib.Recycle_Bin_Type rtype)
        {
            switch (type)
            {
                case LFSO91Lib.Recycle_Bin_Column.RB_COL_TYPE_ENTRY_TYPE:
                    return Localize((LFSO91Lib.Entry_Type)o, rtype);
                case LFSO91Lib.Recycle_Bin_Column.RB_COL_TYPE_STRING:
                    return o.ToString();
            }

            return o.ToString();
        }

        static string Localize(bool b)
        {
            if (!b)
                return StringTable.GetString("BOOLEAN_FALSE");
            else
                return StringTable.GetString("BOOLEAN_TRUE");
        }
        
        /// <summary>
        /// The enum name is the key, so OCR_SOME looks up "OCR_SOME" and shows that name when the
        /// resource has no value.
        /// </summary>
        static string Localize(Ocr_State s)
        {
            string res = StringTable.GetString(s.ToString());
            if (res == null)
                res = s.ToString();
            return res;
        }

        static string Localize(LFSO91Lib.Disposition_Action da)
        {
            string res = string.Empty;
            // Any value not listed here returns an empty string.
            switch (da)
            {
                case LFSO91Lib.Disposition_Action.DA_ACCESSION:
                    res = StringTable.GetString("DISPOSITION_ACTION_ACCESSION");
                    break;
                case LFSO91Lib.Disposition_Action.DA_DESTROY:
                    res = StringTable.GetString("DISPOSITION_ACTION_DESTROY");
                    break;
                case LFSO91Lib.Disposition_Action.DA_NONE:
                    res = StringTable.GetString("DISPOSITION_ACTION_NONE");
                    break;
            }
            return res;
        }

        static string Localize(LFSO91Lib.Disposition_Type dt)
        {
            string res = string.Empty;
            // Any disposition type not listed here returns an empty string.
            switch (dt)
            {
                case LFSO91Lib.Disposition_Type.DISPOSITION_EVENT:
                    res = StringTable.GetString("DISPOSITION_TYPE_EVENT");
                    break;
                case LFSO91Lib.Disposition_Type.DISPOSITION_LINKED_DISPOSITION:
                    res = StringTable.GetString("DISPOSITION_TYPE_LINKED_DISPOSITION");
                    break;
                case LFSO91Lib.Disposition_Type.DISPOSITION_SUPERSEDED:
                    res = StringTable.GetString("DISPOSITION_TYPE_SUPERSEDED");
                    break;
                case LFSO91Lib.Disposition_Type.DISPOSITION_TIME:
                    res = StringTable.GetString("DISPOSITION_TYPE_TIME");
                    break;
                case LFSO91Lib.Disposition_Type.DISPOSITION_TIME_EVENT:
                    res = StringTable.GetString("DISPOSITION_TYPE_TIME_EVENT");
                    break;
                case LFSO91Lib.Disposition_Type.DISPOSITION_INTERVAL:
                    res = StringTable.GetString("DISPOSITION_TYPE_INTERVAL");
                    break;
                case LFSO91Lib.Disposition_Type.DISPOSITION_INTERVAL_EVENT:
                    res = StringTable.GetString("DISPOSITION_TYPE_INTERVAL_EVENT");
                    break;
            }
            return res;
        }

        /// <summary>
        /// rtype is null for ordinary listings and a boxed Recycle_Bin_Type for recycle bin rows.
        /// Only document entries look at it.
        /// </summary>
        static string Localize(LFSO91Lib.Entry_Type type, object rtype)
        {
            string res = "";

            switch (type)
            {
                case LFSO91Lib.Entry_Type.ENTRY_TYPE_DOCUMENT:
                    if (rtype != null)
                    {
                        // A recycle bin document starts with the full-entry text, and only RB_PAGE
                        // and RB_EDOC replace it.
                        res = StringTable.GetString("ENTRY_TYPE_FULLENTRY");
                        switch ((LFSO91Lib.Recycle_Bin_Type)rtype)
                        {
                            case LFSO91Lib.Recycle_Bin_Type.RB_FULLENTRY:
                                break;
                            case LFSO91Lib.Recycle_Bin_Type.RB_PAGE:
                                res = StringTable.GetString("ENTRY_TYPE_PAGE");
                                break;
                            case LFSO91Lib.Recycle_Bin_Type.RB_EDOC:
                                res = StringTable.GetString("ENTRY_TYPE_EDOC");
                                break;
                        }
                    }
                    else
                    {
                        res = StringTable.GetString("ENTRY_TYPE_DOCUMENT");
                    }
                    break;
                case LFSO91Lib.Entry_Type.ENTRY_TYPE_SHORTCUT:
                    res = StringTable.GetString("ENTRY_TYPE_SHORTCUT");
                    break;
                case LFSO91Lib.Entry_Type.ENTRY_TYPE_FOLDER:
                    res = StringTable.GetString("ENTRY_TYPE_FOLDER");
                    break;
                case LFSO91Lib.Entry_Type.ENTRY_TYPE_SERIES:
                    res = StringTable.GetString("ENTRY_TYPE_SERIES");
                    break;
                // Entry types without a mapping show their enum name.
                default:
                    res = type.ToString();
                    break;
            }
            return res;
        }

        /// <summary>
        /// Use English typeSuggestion to determine what the Entry_Type is Localized
        /// </summary>
        static string LocalizeType(LFSO91Lib.Entry_Type type, string typeSuggestion)
        {
            string res = "";

            switch (type)
            {
                case LFSO91Lib.Entry_Type.ENTRY_TYPE_DOCUMENT:
                    // The suggestion is English text, so it is compared case-insensitively with
                    // the English ELECTRONIC_DOCUMENT resource, not the current culture's. This
                    // tells an electronic document apart from a plain one.
                    if (String.Equals(typeSuggestion, StringTable.GetString("ELECTRONIC_DOCUMENT", "en"), StringComparison.InvariantCultureIgnoreCase))
                    {
                        res = StringTable.GetString("ELECTRONIC_DOCUMENT");
                    }
                    else
                    {
                        res = StringTable.GetString("ENTRY_TYPE_DOCUMENT");
                    }
                    break;
                case LFSO91Lib.Entry_Type.ENTRY_TYPE_SHORTCUT:
                    res = StringTable.GetString("ENTRY_TYPE_SHORTCUT");
                    break;
                case LFSO91Lib.Entry_Type.ENTRY_TYPE_FOLDER:
                    res = StringTable.GetString("ENTRY_TYPE_FOLDER");
                    break;
                case LFSO91Lib.Entry_Type.ENTRY_TYPE_SERIES:
                    res = StringTable.GetString("ENTRY_TYPE_SERIES");
                    break;
                // Entry types without a mapping show their enum name here as well.
                default:
                    res = type.ToString();
                    break;
            }
            return res;
        }
        /// <summary>
        /// Passing null means documents are named as ordinary documents, not as recycle bin items.
        /// </summary>
        static string Localize(LFSO91Lib.Entry_Type type)
        {
            return Localize(type, null);
        }

        /// <summary>
        /// The column type's name is the resource key, and when the resource has no value,
        /// GetString returns that name itself.
        /// </summary>
        public static string Localize(Column_Type ct)
        {
            string res = StringTable.GetString(ct.ToString());
            if (res == null)
                res = ct.ToString();
            return res;
        }

        /// <summary>
        /// Works the same way for recycle bin columns: the enum name is the key, and it is also the
        /// fallback text.
        /// </summary>
        public static string Localize(Recycle_Bin_Column ct)
        {
            string res = StringTable.GetString(ct.ToString());
            if (res == null)
                res = ct.ToString();
            return res;
        }
    }
          
}
