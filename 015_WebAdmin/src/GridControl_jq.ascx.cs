/*
 * Renders a configurable grid user control. Page_Load picks which column types to show and
 * serializes their display names and a context object (profile column order, hidden lists,
 * per-column settings) to JSON, both into a startup script and into GridContext. The markup reads
 * the protected properties when it renders, which is after Page_Load, so Columns must be set
 * before MapFunction, LayoutDefinition or ColNames are used. Most public string properties are
 * markup attributes. Each has a protected companion that turns missing or malformed input into a
 * default the generated JavaScript can use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WebAdmin.QuickRetrieval;
using System.Web.UI;
using System.Web;
using LfAuthenticationLib;
using WebAdminUtil;
using System.Web.Script.Serialization;
using System.Text.RegularExpressions;

namespace WebAdmin
{
    public partial class GridControl_jq : System.Web.UI.UserControl
    {
        /// <summary>
        /// Both profile column lists are split on spaces and commas, so "a, b c" gives three names,
        /// and empty pieces are dropped.
        /// </summary>
        private static char[] SPLITTERS = new char[] { ' ', ',' };
        protected string gridContext;

        protected void Page_Load(object sender, EventArgs e)
        {
            // get isSM bool flag
            var serverName = HttpUtility.UrlDecode(Request["server"]);

            // Stays false when no impersonation context is returned, or when anything in the try
            // block throws, since the catch swallows every exception.
            bool isSM = false;

            // get profile helper
            var cacheSessionHelper = new SessionCache(this.Context.Session);
            var profileHelper = cacheSessionHelper.GetProfileHelper();


            try
            {
                using (ImpersonationContext contextUser = WindowsAuthentication.GetWindowsContextFromSerializedConnection(this.Context))
                {
                    // The flag is read while the impersonation context is open, and the using
                    // block disposes the context right after.
                    isSM = contextUser != null && WebNetUtil.IsSM(serverName);
                }
            }
            catch
            {

            }

            JavaScriptSerializer jss = new JavaScriptSerializer();
            // Without a server name, an empty column filter is passed; otherwise the profile's
            // entry for that server supplies it. Every later column-based property reads the
            // Columns result.
            Columns = jColumnManager.FilterOutColumns(this.ColTypeList, String.IsNullOrEmpty(serverName) ? string.Empty : profileHelper.GetServer(serverName).ColumnFilter, isSM);
            // Display names as a JSON array of strings, in the same order as Columns.
            ColNames = jss.Serialize(Columns.Select(type => GetColumn(type).DisplayName).ToArray());

            // Columns and HiddenColumns here come from the user profile, not from this control's
            // HiddenList attribute, which only drives each column's Hidden flag in GetColumn.
            var conf = new
            {
                Columns = profileHelper.Columns.Split(SPLITTERS, StringSplitOptions.RemoveEmptyEntries),
                HiddenColumns = profileHelper.HiddenColumns.Split(SPLITTERS, StringSplitOptions.RemoveEmptyEntries).ToArray(),
                DefaultHiddenColumns = jColumnManager.GetDefaultHiddenColumns(),
                Names = Columns.Select(type => GetColumn(type)),
            };

            string script = String.Format("LF.{0}_Context = {1};", ClientID, jss.Serialize(conf));
            // Using ClientID as the script key stops the same control registering its startup
            // script twice.
            // Registered on the page itself: with no ScriptManager on the page, .NET falls back to this and Mono's ScriptManager drops it.
            Page.ClientScript.RegisterStartupScript(this.GetType(), ClientID, script, true);

            // The same JSON as the startup script, kept for GridContext; serializing again re-runs
            // the Names query.
            gridContext = jss.Serialize(conf);
        }
        public string GridContext { get { return gridContext; } }
        public string LoadFunction { get; set; }
        /// <summary>
        /// This and the other callback properties below fall back to an empty JavaScript function,
        /// so the markup always emits a callable value even when the attribute is unset.
        /// </summary>
        protected string loadFunction
        {
            get
            {
                if (!String.IsNullOrEmpty(this.LoadFunction))
                {
                    return this.LoadFunction;
                }
                else
                {
                    return "function(){}";
                }
            }
        }
        public string OnCellSelect { get; set; }
        protected string onCellSelect
        {
            get
            {
                if (!String.IsNullOrEmpty(this.OnCellSelect))
                {
                    return this.OnCellSelect;
                }
                else
                {
                    return "function(){}";
                }
            }
        }
        public string OnAfterCellFormat { get; set; }
        protected string onAfterCellFormat
        {
            get
            {
                if (!String.IsNullOrEmpty(this.OnAfterCellFormat))
                {
                    return this.OnAfterCellFormat;
                }
                else
                {
                    return "function(){}";
                }
            }
        }
        public string RowClickFunction { get; set; }
        protected string rowClickFunction
        {
            get
            {
                if (!String.IsNullOrEmpty(this.RowClickFunction))
                {
                    return this.RowClickFunction;
                }
                else
                {
                    return "function(){}";
                }
            }
        }
        public string CompleteFunction { get; set; }
        protected string completefunction
        {
            get
            {
                if (!String.IsNullOrEmpty(this.CompleteFunction))
                {
                    return this.CompleteFunction;
                }
                else
                {
                    return "function(){}";
                }
            }
        }
        public string HiddenList { get; set; }
        /// <summary>
        /// Reads this control's HiddenList attribute, split on commas and spaces. Null or empty
        /// yields no hidden columns, so every column gets Hidden "false".
        /// </summary>
        private IEnumerable<string> HiddenColumns
        {
            get
            {
                if (String.IsNullOrEmpty(HiddenList))
                {
                    return new string[] { };
                }
                else
                {
                    return HiddenList.Split(", ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                }
            }
        }
        /// <summary>
        /// Raw column type list handed to jColumnManager.FilterOutColumns, which decides the shown
        /// Columns.
        /// </summary>
        public string ColTypeList { get; set; }
        public string WIDTH { get; set; }
        protected int width
        {
            get
            {
                // The pattern needs a digit 1-9 followed only by digits up to the end. So "750"
                // gives 750 and "10" gives 10, while null, empty or "0" fall back to 900.
                if (!String.IsNullOrEmpty(this.WIDTH) && Regex.IsMatch(this.WIDTH, @"[1-9]\d*$"))
                {
                    return int.Parse(this.WIDTH);
                }
                return 900;
            }
        }

        public string HEIGHT { get; set; }
        protected int height
        {
            get
            {
                // Same rule as width, with 600 as the fallback.
                if (!String.IsNullOrEmpty(this.HEIGHT) && Regex.IsMatch(this.HEIGHT, @"[1-9]\d*$"))
                {
                    return int.Parse(this.HEIGHT);
                }
                return 600;
            }
        }
        public string SHOWALL
        {
            get;
            set;
        }
        protected string showall
        {
            get
            {
                if (!String.IsNullOrEmpty(this.SHOWALL))
                {
                    return this.SHOWALL;
                }
                return "false";
            }
        }

        public string MINROWNUM
        {
            get;
            set;
        }
        protected int minrownum
        {
            get
            {
                // Same digit rule; null or anything else means 0.
                if (!String.IsNullOrEmpty(this.MINROWNUM) && Regex.IsMatch(this.MINROWNUM, @"[1-9]\d*$"))
                {
                    return int.Parse(this.MINROWNUM);
                }
                return 0;
            }
        }
        public string WidthNode
        {
            get;
            set;
        }
        protected string widthNode
        {
            get
            {
                if (!String.IsNullOrEmpty(this.WidthNode))
                {
                    return this.WidthNode;
                }
                return string.Empty;
            }
        }

        public string Autoencode
        {
            get;
            set;
        }
        protected bool autoencode
        {
            get
            {
                if (!String.IsNullOrEmpty(this.Autoencode))
                {
                    // Only "true" or "false" in any letter case are parsed. Other text, such as
                    // "yes", yields false rather than an exception.
                    if (String.Equals(this.Autoencode.ToLower(), "true") || String.Equals(this.Autoencode.ToLower(), "false"))
                    {
                        return bool.Parse(this.Autoencode);
                    }
                }
                return false;
            }
        }
        public string LoadOnce
        {
            get;
            set;
        }
        protected bool loadonce
        {
            get
            {
                if (!String.IsNullOrEmpty(LoadOnce))
                {
                    // Same parsing as autoencode: unset or unrecognised text means false.
                    if (String.Equals(LoadOnce.ToLower(), "true") || String.Equals(LoadOnce.ToLower(), "false"))
                    {
                        return bool.Parse(LoadOnce);
                    }
                }
                return false;
            }
        }
        public string HugeDataSet
        {
            get;
            set;
        }
        protected bool hugedataset
        {
            get
            {
                if (!String.IsNullOrEmpty(HugeDataSet))
                {
                    // Same parsing as autoencode: unset or unrecognised text means false.
                    if (String.Equals(HugeDataSet.ToLower(), "true") || String.Equals(HugeDataSet.ToLower(), "false"))
                    {
                        return bool.Parse(HugeDataSet);
                    }
                }
                return false;
            }
        }

        public string TREEGRID { get; set; }
        protected bool treeGrid
        {
            get
            {
                // Unset means false. A non-empty value goes straight to bool.Parse, which accepts
                // "true" or "false" in any case.
                return !String.IsNullOrEmpty(TREEGRID) && bool.Parse(TREEGRID);
            }
        }
        public string MULTISELCT
        {
            get;
            set;
        }
        protected bool multiselect
        {
            get
            {
                // Unlike the other flags, an unset MULTISELCT means true; a set value is parsed
                // with bool.Parse.
                return String.IsNullOrEmpty(MULTISELCT) || bool.Parse(MULTISELCT);
            }
        }
        public string LOADATREADY
        {
            get;
            set;
        }
        protected string loadAtReady
        {
            get
            {
                // Inverted: any non-empty LOADATREADY, even "true", yields "false", and only an
                // unset attribute gives "true".
                return String.IsNullOrEmpty(LOADATREADY) ? "true" : "false";
            }
        }
        public string TABLEDND
        {
            get;
            set;
        }
        protected string TableDnD
        {
            get
            {
                // Presence alone turns this on: any non-empty value, including "false", yields
                // "true".
                return String.IsNullOrEmpty(TABLEDND) ? "false" : "true";
            }
        }
        public string DelayLoadData
        {
            get;
            set;
        }
        protected string delayLoadData
        {
            get
            {
                // Same presence rule as TableDnD.
                return String.IsNullOrEmpty(DelayLoadData) ? "false" : "true";
            }
        }
        protected string MapFunction
        {
            get
            {
                // One accessor per shown column, in Columns order.
                string[] accessors = Columns.Select(type => GetAccessor(type)).ToArray();
                // The five tree fields always follow the column values. For example, two columns
                // whose FieldName values are Name and Id give function(x) {return [x.Name,
                // x.Id,x.Level,x.LeftNode,x.RightNode,x.IsLeaf,x.IsExpand];}.
                return "function(x) {return [" + String.Join(", ", accessors) + ",x.Level,x.LeftNode,x.RightNode,x.IsLeaf,x.IsExpand];}";
            }
        }
        public string Caption
        {
            get;
            set;
        }

        protected bool ShowColumnChooser
        {
            get
            {
                // The chooser is shown unless HIDDENCOLCHOOSER is exactly "0"; null or any other
                // value keeps it.
                return HIDDENCOLCHOOSER != "0";
            }
        }

        public string HIDDENCOLCHOOSER
        {
            get;
            set;
        }
        
        /// <summary>
        /// Set in Page_Load; MapFunction, LayoutDefinition and ColNames depend on it being filled
        /// before rendering.
        /// </summary>
        private IEnumerable<string> Columns;
        protected string ColNames;

        /// <summary>
        /// Reads only FieldName, so it skips the per-request settings that GetColumn applies.
        /// </summary>
        private static string GetAccessor(string type)
        {
            return "x." + jColumnManager.GetColumn(type).FieldName;
        }
        protected string LayoutDefinition
        {
            get
            {
                // The layout text is each column's ToString() output joined with commas, taken
                // after GetColumn has filled in the per-request settings.
                return String.Join(", ", Columns.Select(type => GetColumn(type).ToString()).ToArray());
            }
        }

        /// <summary>
        /// Fetches the column definition for a type and fills in request values. These are the
        /// hidden flag from HiddenList and the localized display name from stringKey. Only for
        /// columns with NeedServerRepos does it also set version and language from the query
        /// string.
        /// </summary>
        private jColumn GetColumn(string type)
        {
            var column = jColumnManager.GetColumn(type);
            column.Hidden = HiddenColumns.Contains(type) ? "true" : "false";
            column.DisplayName = StringHelper.GetString(column.stringKey);
            column.LFVer = column.NeedServerRepos ? Request["ver"] : "";
            column.LFLang = column.NeedServerRepos ? Request["lang"] : "";

            // The page type chooses the product. Admin pages get server and repository from the
            // query, and QuickFieldsAgentPage gets the server as the scheduler. On any other page
            // these fields keep what jColumnManager returned.
            if (Page is AdminPage)
            {
                column.ProductType = ProductType.Admin;
                column.LfServer = column.NeedServerRepos ? Request["server"] : "";
                column.LfRepository = column.NeedServerRepos ? Request["repository"] : "";
            }
            else if (Page is QuickFieldsAgentPage)
            {
                column.ProductType = ProductType.DistributeProcess;
                column.LFScheduler = column.NeedServerRepos ? Request["server"] : "";
            }

            return column;
        }
    }
}
