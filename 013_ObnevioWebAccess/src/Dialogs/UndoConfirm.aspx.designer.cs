namespace Obnevio.WebAccess.Dialogs
{
    public partial class UndoConfirm
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MessageDiv;
        protected global::System.Web.UI.WebControls.Label MessageLbl;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageLocationPicker;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageLocationPickerMsg;
        protected global::System.Web.UI.WebControls.RadioButton BttnFirst;
        protected global::System.Web.UI.WebControls.RadioButton BttnLast;
        protected global::System.Web.UI.WebControls.RadioButton BttnChoose;
    }
}
