namespace Obnevio.WebAccess.Light
{
    public partial class CheckInOutAction
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected Header MainHeader;

        protected System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;

        protected System.Web.UI.HtmlControls.HtmlGenericControl CheckInOutTitle;

        protected System.Web.UI.HtmlControls.HtmlGenericControl CheckOutSection;

        protected System.Web.UI.WebControls.Button Checkout;

        protected System.Web.UI.HtmlControls.HtmlGenericControl CheckInSection;

        protected System.Web.UI.HtmlControls.HtmlInputFile UploadCheckIn;

        protected System.Web.UI.WebControls.Button CheckIn;

        protected System.Web.UI.HtmlControls.HtmlAnchor ReturnLink;
    }
}
