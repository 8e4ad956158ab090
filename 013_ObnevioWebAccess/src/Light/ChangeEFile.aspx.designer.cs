namespace Obnevio.WebAccess.Light
{
    public partial class ChangeEFile
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;

        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected Header MainHeader;

        protected System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;

        protected System.Web.UI.HtmlControls.HtmlGenericControl ReplaceElecSection;

        protected System.Web.UI.HtmlControls.HtmlGenericControl ElecTitle;

        protected System.Web.UI.HtmlControls.HtmlGenericControl ElecPath;

        protected Brettle.Web.NeatUpload.InputFile NewFile;

        protected System.Web.UI.WebControls.Button AddReplaceFile;

        protected System.Web.UI.HtmlControls.HtmlAnchor ReturnLink;
    }
}
