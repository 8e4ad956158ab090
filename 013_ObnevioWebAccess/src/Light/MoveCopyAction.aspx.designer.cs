namespace Obnevio.WebAccess.Light
{
    public partial class MoveCopyAction
    {
        protected global::System.Web.UI.HtmlControls.HtmlTitle TitlePage;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected Header MainHeader;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MoveCopySection;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MoveCopyTitle;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl SectionHasRights;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DescriptionCanDo;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ListedItemsToMoveCopy;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl SectionNoRights;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl NoRightsToMove;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ListedItemsNotMove;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl SectionLocked;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ListedItemsLocked;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl SectionRecordSeries;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ListedItemsRecordSeries;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl SelectFolderDescription;
        protected EntrySelector LocationSelector;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl LetsCopySection;
        protected global::System.Web.UI.WebControls.CheckBox LetsCopy;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl LabelLetsCopy;
        protected global::System.Web.UI.WebControls.Button MoveCopyItems;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MessageDiv;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor ReturnLink;
    }
}
