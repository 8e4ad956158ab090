namespace Obnevio.WebAccess.Light
{
    public partial class ChangePassword
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected Header LightHeader;

        protected System.Web.UI.HtmlControls.HtmlGenericControl MessageDiv;

        protected System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;

        protected System.Web.UI.HtmlControls.HtmlGenericControl PasswordForm;

        protected System.Web.UI.HtmlControls.HtmlInputPassword OldPasswordInput;

        protected System.Web.UI.HtmlControls.HtmlInputPassword NewPasswordInput;

        protected System.Web.UI.HtmlControls.HtmlInputPassword ConfirmPasswordInput;

        protected System.Web.UI.WebControls.Button SaveChangesButton;

        protected System.Web.UI.HtmlControls.HtmlGenericControl EmptyPasswordConfirm;

        protected System.Web.UI.WebControls.Button ConfirmEmptyPassword;

        protected System.Web.UI.WebControls.Button CancelEmptyPassword;

        protected Footer Footer;
    }
}
