using System;
using LFSO91Lib;

namespace Obnevio.WebAccess.Resources
{
    public partial class StringTable
    {
        /// <summary>
        /// Formats a listing value that is neither null nor a date. Yes/no values, entry types,
        /// disposition actions and types and OCR states get their localized names; any other value
        /// its ToString.
        /// </summary>
        public static string ColumnToString(object datum, Column_Type type)
        {
            if (datum is bool)
                return Localize((bool)datum);
            if (datum is Entry_Type || type == Column_Type.COL_TYPE_ENTRY_TYPE)
                return Localize((Entry_Type)datum);

            switch (type)
            {
                case Column_Type.COLUMN_TYPE_DISPACTION:
                    return Localize((Disposition_Action)datum);
                case Column_Type.COLUMN_TYPE_DISPTYPE:
                    return Localize((Disposition_Type)datum);
                case Column_Type.COLUMN_TYPE_OCREDPAGES:
                    return Localize((Ocr_State)datum);
            }
            return datum.ToString();
        }

        /// <summary>
        /// Size of the electronic file of a row whose numeric-with-units cell is empty, in whole KB
        /// rounded up; "0" when the row has no electronic file either.
        /// </summary>
        static string GetShortcutEdocSizeAsString(int row, LFEntryListing listing)
        {
            object size = listing.get_DatumByColType(row, Column_Type.COLUMN_TYPE_ELEC_SIZE);
            if (size == null || size is DBNull)
                return "0";
            return Math.Ceiling(Convert.ToDouble(size) / 1024) + " " + GetString("KB");
        }
    }
}
