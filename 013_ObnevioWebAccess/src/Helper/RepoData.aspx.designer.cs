namespace Obnevio.WebAccess.Helper
{
    public partial class RepoData
    {
        protected global::System.Web.UI.WebControls.Literal myScriptData;
    }
}
