namespace Obnevio.WebAccess.Dialogs
{
	public partial class ViewSignatures
	{
		protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

		protected global::System.Web.UI.HtmlControls.HtmlForm form1;

		protected global::System.Web.UI.WebControls.Button bttnSign;

		protected global::System.Web.UI.WebControls.Button bttnValidateLatest;

		protected global::System.Web.UI.WebControls.Button bttnValidate;

		protected global::System.Web.UI.WebControls.Button bttnRemove;

		protected global::System.Web.UI.WebControls.CheckBox chkSelectAll;

		protected global::System.Web.UI.WebControls.Button bttnRemoveAct;

		protected global::System.Web.UI.WebControls.Button bttnCancel;

		protected global::System.Web.UI.WebControls.Label headerLbl;

		protected global::System.Web.UI.WebControls.Literal literalRenderedGrid;
	}
}
