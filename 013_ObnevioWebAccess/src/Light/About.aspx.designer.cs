namespace Obnevio.WebAccess.Light
{
    public partial class About
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected Header LightHeader;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor ReturnLink;

        protected Footer Footer;
    }
}
