namespace Obnevio.WebAccess.Helper
{
	public partial class ElectExportData
	{
		protected global::System.Web.UI.WebControls.Literal myScriptData;
	}
}
