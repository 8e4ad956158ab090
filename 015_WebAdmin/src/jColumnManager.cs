using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using RepAccessInterface;
using WebAdminShared.DataObjects;

namespace WebAdmin
{
    /// <summary>
    /// One column of a jqGrid list: the row field it shows, its header and how it is laid out.
    /// GridControl_jq fills the per-request members (header text, hidden state, link context).
    /// </summary>
    public class jColumn
    {
        /// <summary>Column type, the name grids and the user's column settings use.</summary>
        public string Name;
        /// <summary>Path of the shown value in a row, e.g. "LastLogin.LocaleFormatedTicks".</summary>
        public string FieldName;
        public string stringKey;
        public string DisplayName;
        public int Width;
        public string Hidden = "false";
        /// <summary>The cell links to a page of the object, which needs the server and repository.</summary>
        public bool NeedServerRepos;
        public ProductType ProductType;
        public string LfServer = "";
        public string LfRepository = "";
        public string LFScheduler = "";
        public string LFVer = "";
        public string LFLang = "";

        /// <summary>Only shown to system managers of the server.</summary>
        internal bool SMOnly;
        /// <summary>Only shown on servers of this licence regime.</summary>
        internal WebLicenseRegime? Regime;
        internal bool HiddenByDefault;

        public jColumn(string name, string fieldName, string stringKey, int width)
        {
            this.Name = name;
            this.FieldName = fieldName;
            this.stringKey = stringKey;
            this.Width = width;
        }

        internal jColumn Copy()
        {
            return (jColumn)this.MemberwiseClone();
        }

        /// <summary>
        /// The column's colModel entry; the grid sorts by the row field the value is read from.
        /// </summary>
        public override string ToString()
        {
            JavaScriptSerializer json = new JavaScriptSerializer();
            return string.Format("{{name:{0},index:{1},width:{2},hidden:{3}}}", json.Serialize(Name), json.Serialize(FieldName.Split('.')[0]), Width, Hidden);
        }
    }

    /// <summary>
    /// The columns the jqGrid lists can show, and which of them a server and user get.
    /// </summary>
    public static class jColumnManager
    {
        private static readonly char[] SPLITTERS = new char[] { ' ', ',' };

        private static readonly Dictionary<string, jColumn> Columns = new[]
        {
            new jColumn("Name", "Name", "STR_NAME", 200) { NeedServerRepos = true },
            new jColumn("Description", "Description", "STR_DESCRIPTION", 300),
            new jColumn("Type", "Type", "STR_TYPE", 100),
            // trustees
            new jColumn("LastLogin", "LastLogin.LocaleFormatedTicks", "STR_LAST_LOGIN", 150),
            new jColumn("Status", "Status", "STR_STATUS", 100),
            new jColumn("ReadOnlyAccess", "ReadOnlyAccess", "STR_READ_ONLY", 80),
            new jColumn("IsDisabled", "IsDisabled", "STR_DISABLED", 80),
            new jColumn("IsNamedUser", "IsNamedUser", "STR_NAMED_USER", 80) { Regime = WebLicenseRegime.Avante },
            new jColumn("WindowsDirectoryEntryName", "DirectoryEntryName", "STR_ACTIVE_DIRECTORY", 250) { HiddenByDefault = true },
            new jColumn("LDAPDirectoryEntryName", "DirectoryEntryName", "STR_DISTINGUISHED_NAME", 250) { HiddenByDefault = true },
            // tags
            new jColumn("TagWatermark", "WatermarkText", "STR_WATERMARK", 150),
            // repositories and volumes
            new jColumn("CurrentSize", "CurrentSize", "STR_CURRENT_SIZE", 100) { HiddenByDefault = true },
            new jColumn("DocumentCount", "DocumentCount", "STR_DOCUMENT_COUNT", 100) { HiddenByDefault = true },
            new jColumn("ImageCount", "ImageCount", "STR_IMAGE_COUNT", 100) { HiddenByDefault = true },
            new jColumn("VolumeType", "IsLogical", "STR_VOLUME_TYPE", 100),
            new jColumn("FixPath", "FixPath", "STR_FIXED_PATH", 250) { SMOnly = true },
            new jColumn("FixedSize", "FixedSize", "STR_FIXED_SIZE", 100),
            // fields
            new jColumn("Width", "Width", "STR_WIDTH", 80),
            new jColumn("DefaultValue", "DisplayDefaultValue", "STR_DEFAULT_VALUE", 150),
            new jColumn("IsRequired", "IsRequired", "STR_REQUIRED", 80),
            new jColumn("IsIndexed", "IsIndexed", "STR_INDEXED", 80),
            // document relationships, locations, retention schedules
            new jColumn("SourceLabel", "SourceLabel", "STR_SOURCE", 150),
            new jColumn("Address", "Address", "STR_ADDRESS", 250),
            new jColumn("RetentionMonths", "RetentionMonths", "STR_RETAIN_MONTHS", 100),
            new jColumn("FinalDisposition", "FinalDisposition", "STR_FINAL_DISPOSITION", 120),
            // sessions
            new jColumn("UserName", "UserName", "STR_USER_NAME", 150),
            new jColumn("Repository", "Repository", "STR_REPOSITORY", 150),
            new jColumn("ClientMachine", "ClientMachine", "STR_MACHINE_NAME", 150),
            new jColumn("Application", "Application", "STR_APPLICATION", 150),
            new jColumn("LicenseType", "LicenseType", "STR_LICENSE_TYPE", 100),
            new jColumn("InactiveDuration", "InactiveDuration", "STR_INACTIVE_DURATION", 100),
            // entry locks, checked-out documents, recycle bin
            new jColumn("LockedBy", "LockedBy", "STR_LOCKED_BY", 150),
            new jColumn("DateEntryLocked", "DateEntryLocked.LocaleFormatedTicks", "STR_DATE_ENTRY_LOCKED", 150),
            new jColumn("DateCheckedOut", "DateCheckedOut.LocaleFormatedTicks", "STR_DATE_CHECK_OUT", 150),
            new jColumn("DeletionDate", "DeletionDate.LocaleFormatedTicks", "STR_DATE_DELETED", 150),
            new jColumn("Extension", "Extension", "STR_EXTENSION", 80),
            // long operations, audit logs
            new jColumn("AccountName", "AccountName", "STR_ACCOUNT_NAME", 150),
            new jColumn("StartedTime", "StartedTime.LocaleFormatedTicks", "STR_TIME_STARTED", 150),
            new jColumn("StartTime", "StartTime.LocaleFormatedTicks", "STR_START_DATE", 150),
            new jColumn("EndTime", "EndTime.LocaleFormatedTicks", "STR_END_DATE", 150),
            // certificates, classification levels, external tables
            new jColumn("Subject", "Subject", "STR_SUBJECT", 200),
            new jColumn("IssuedBy", "IssuedBy", "STR_ISSUEDBY", 200),
            new jColumn("ValidFrom", "ValidFrom.LocaleFormatedTicks", "STR_VALIDFROM", 150),
            new jColumn("ValidTo", "ValidTo.LocaleFormatedTicks", "STR_VALIDTO", 150),
            new jColumn("Thumbprint", "Thumbprint", "STR_THUMBPRINT", 250),
            new jColumn("LevelNumber", "LevelNumber", "STR_LEVEL", 80),
            new jColumn("DatabaseName", "DatabaseName", "STR_DATABASE", 150),
            new jColumn("Schema", "Schema", "STR_SCHEMA", 100),
            new jColumn("TableName", "TableName", "STR_TABLE_NAME", 150),
        }.ToDictionary(column => column.Name);

        /// <summary>
        /// A new copy of the column of this type, which the caller may change; an unknown type
        /// throws.
        /// </summary>
        public static jColumn GetColumn(string type)
        {
            jColumn column;
            if (!Columns.TryGetValue(type, out column))
            {
                throw new ArgumentException("Unknown grid column type: " + type, "type");
            }
            return column.Copy();
        }

        /// <summary>
        /// The types of a grid's column list (separated by spaces or commas) that this user gets
        /// on this server: those in the server's column filter (comma-separated) are left out,
        /// and so are the system manager's columns unless isSM.
        /// </summary>
        public static IEnumerable<string> FilterOutColumns(string colTypeList, string columnFilter, bool isSM)
        {
            string[] filtered = (columnFilter ?? "").Split(SPLITTERS, StringSplitOptions.RemoveEmptyEntries);
            return (colTypeList ?? "").Split(SPLITTERS, StringSplitOptions.RemoveEmptyEntries)
                .Where(type => !filtered.Contains(type) && (isSM || !GetColumn(type).SMOnly))
                .ToArray();
        }

        /// <summary>
        /// The column types a server doesn't support: those of another licence regime. Stored
        /// with the registered server as its column filter, with the licensed-feature filters.
        /// </summary>
        public static IEnumerable<string> GetColumnFilter(ServerHandler server)
        {
            WebLicenseRegime regime = server.GetLicenseType();
            return Columns.Values.Where(column => column.Regime.HasValue && column.Regime != regime).Select(column => column.Name).ToArray();
        }

        /// <summary>Column types hidden until the user shows them.</summary>
        public static string[] GetDefaultHiddenColumns()
        {
            return Columns.Values.Where(column => column.HiddenByDefault).Select(column => column.Name).ToArray();
        }
    }
}
