namespace Obnevio.WebAccess.Dialogs
{
    public partial class Properties
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlImage EntryIcon;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl tbEntryPath;
        protected global::System.Web.UI.WebControls.TextBox tbEntryPathTextBox;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl CreateDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton DocumentRecordPropertiesBtn;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton SeriesPropertiesBtn;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton RecordPropertiesBtn;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ModifiedDate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Creater;
        protected global::System.Web.UI.WebControls.TextBox EntryOwner;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow EntryIDRow;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl EntryIDSpan;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl RelateTemplate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl FieldsNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl TagsNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl VersClassSection;
        protected global::System.Web.UI.WebControls.DropDownList VersClassSelect;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ParentClassLevel;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl EntryName;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Document;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Indexed;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl VolumeName;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Filesize;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Ext;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MType;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Filepath;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl CheckoutName;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor CheckOutDetailsButton;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Folder;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ChildF;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ChildD;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ImageNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl TextNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ElecNum;
        protected global::System.Web.UI.HtmlControls.HtmlSelect VolumeList;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow FilterExpRow1;
        protected global::System.Web.UI.WebControls.TextBox FilterExp;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow FilterExpRow2;
        protected global::System.Web.UI.WebControls.CheckBox InheritFilter;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow AutoVersionRow;
        protected global::System.Web.UI.WebControls.CheckBox AutoVersion;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageInfo;
        protected global::System.Web.UI.WebControls.Label NoPagesMessage;
        protected global::Obnevio.WebAccess.Common.Controls.SimplePagerControl MyPager;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageInfoTableContainer;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl TotalImageSize;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl TotalTextSize;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trusteename;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl RightsTableContainer;
    }
}
