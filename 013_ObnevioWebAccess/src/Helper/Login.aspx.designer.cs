namespace Obnevio.WebAccess.Helper
{
    public partial class Login
    {
        protected global::System.Web.UI.HtmlControls.HtmlTitle TitleMessage;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Message;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;
        protected global::System.Web.UI.HtmlControls.HtmlTable LoginTable;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow SelectRepoSection;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl RepositoryLabel;
        protected global::System.Web.UI.HtmlControls.HtmlSelect SelectedRepo;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl UserNameLabel;
        protected global::System.Web.UI.HtmlControls.HtmlInputText UserNameBox;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PasswordLabel;
        protected global::System.Web.UI.HtmlControls.HtmlInputPassword PasswordBox;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl SecurityDiv;
        protected global::System.Web.UI.WebControls.RadioButton PublicModeButton;
        protected global::System.Web.UI.WebControls.RadioButton PrivateModeButton;
        protected global::System.Web.UI.HtmlControls.HtmlButton LoginButton;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HashInput;
    }
}
