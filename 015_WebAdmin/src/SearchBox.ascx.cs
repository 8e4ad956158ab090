/*
 * Search box user control whose placeholder text is chosen by SearchType from localized resources
 * just before rendering, and whose input width can be set in pixels. The constructor defaults to
 * SearchType.Other and the client handler SearchBox_defaultHandler; pages can replace either
 * through the properties.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebAdmin.QuickRetrieval;

namespace WebAdmin
{
    /**
    * Clients that use this control are responsible for resizing the input box to fit their budding
    * using a client-side job.
    */
    public partial class SearchBox : System.Web.UI.UserControl
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl SearchControl;
        protected System.Web.UI.HtmlControls.HtmlInputText input;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ClearSearchSpan;
        protected System.Web.UI.HtmlControls.HtmlGenericControl SearchButton;

        /// <summary>
        /// helper text displayed in the empty search box
        /// </summary>
        public string SearchText { get; set; }

        /// <summary>
        /// js clientside callback function
        /// </summary>
        public string OnSearch { get; set; }

        /// <summary>
        /// the width of search control, should be auto computing by js code
        /// </summary>
        public string Width { get; set; }

        /// <summary>
        /// Read in OnPreRender to choose the placeholder text; it is not used elsewhere in this
        /// class.
        /// </summary>
        public SearchType SearchType { get; set; }

        /// <summary>
        /// SearchType.Other has no case in OnPreRender, so a control left at this default gets an
        /// empty placeholder.
        /// </summary>
        public SearchBox()
        {
            SearchType = WebAdmin.SearchType.Other;
            OnSearch = "SearchBox_defaultHandler";
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Every branch, including default, assigns SearchText, so any value a page set earlier is
        /// overwritten at this point.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Configure default value
            switch (SearchType)
            {
                case SearchType.Windows:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_WINDOWS;
                    break;
                case SearchType.User:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_USERS;
                    break;
                case SearchType.Group:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_GROUPS;
                    break;
                case SearchType.LDAP:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_LDAPS;
                    break;
                case SearchType.Profile:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_PROFILES;
                    break;
                case SearchType.Template:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_TEMPLATES;
                    break;
                case SearchType.Field:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_FIELDS;
                    break;
                case SearchType.Tag:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_TAGS;
                    break;
                case SearchType.DocLink:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_DOCUMENT_RELATIONSHIPS;
                    break;
                case SearchType.Session:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_SESSIONS;
                    break;
                case SearchType.Cycle:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_CYCLES;
                    break;
                case SearchType.Location:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_LOCATIONS;
                    break;
                case SearchType.Cutoff:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_CUTOFFS;
                    break;
                case SearchType.Event:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_EVENTS;
                    break;
                case SearchType.RetSchedule:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_RETSCGEDULES;
                    break;
                case SearchType.NamedUser:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_NAMEDUSERS;
                    break;
                case SearchType.LongOperation:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_LONGOPERATIONS;
                    break;
                case SearchType.ExtTable:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_EXTTABLES;
                    break;
                case SearchType.RolloverLogs:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_ROLLOVERLOGS;
                    break;
                case SearchType.Certificate:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_CERTIFICATE;
                    break;
                case SearchType.ClassificationLevel:
                    SearchText = WebAdminResources.Properties.Resources.STR_SEARCH_CLASSIFICATIONLEVEL;
                    break;
                default:
                    SearchText = "";
                    break;
            }

            // Width is treated as a bare pixel count; for example, "200" becomes the style "width:
            // 200px". The value is not checked to be numeric, and an empty or null Width leaves
            // the input's width unset.
            if (!string.IsNullOrEmpty(Width))
            {
                input.Style.Add("width", Width + "px");
            }
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
        }
    }
}
