namespace Obnevio.WebAccess.Dialogs
{
	public partial class VersioningDetails
	{
		protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

		protected global::System.Web.UI.HtmlControls.HtmlForm form1;

		protected global::System.Web.UI.HtmlControls.HtmlGenericControl ModifiedBySpan;

		protected global::System.Web.UI.HtmlControls.HtmlGenericControl ModifiedTimeSpan;

		protected global::Obnevio.WebAccess.Controls.VersionDetailsEditor VersionDetailsEditor;

		protected global::System.Web.UI.HtmlControls.HtmlAnchor ChangesSpan;

		protected global::System.Web.UI.HtmlControls.HtmlInputHidden SignaturesList;

		protected global::System.Web.UI.HtmlControls.HtmlGenericControl SignaturesSpan;

		protected global::System.Web.UI.HtmlControls.HtmlInputHidden BoolOverrideLabel;
	}
}
