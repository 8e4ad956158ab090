/*
 * Converts watermark settings between the repository options, fetched through the stored
 * connection's session, and the web-facing watermark object. GetProperty copies position, rotation
 * and size outward, and replaces a null or empty header or footer with an empty string and a size
 * of 50. SetProperty fetches the options again, copies the values back and saves them. A header or
 * footer size is written only when its text is non-empty.
 */
using Obnevio.RepositoryAccess;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;

namespace RepAccessInterface
{
    internal class GroupWatermarkHandler : IGroupWatermark
    {
        #region construction

        /// <summary>
        /// Keeps the connection whose session both methods use, so each call fetches the options
        /// afresh.
        /// </summary>
        internal GroupWatermarkHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }

        #endregion construction

        #region IGroupWatermark

        public WebWatermark GetProperty()
        {
            WebWatermark wmProperty = new WebWatermark();

            RepositoryOptions repOption = Repository.GetOptions(m_repConn.Session);
            wmProperty.XPosition = repOption.WatermarkXPosition;
            wmProperty.YPosition = repOption.WatermarkYPosition;
            wmProperty.RotationAngle = repOption.WatermarkRotationAngle;
            wmProperty.PercentSize = repOption.WatermarkPointSize;

            // For example, if no header text is stored, the caller gets a size of 50 whatever
            // header size the options hold.
            if (string.IsNullOrEmpty(repOption.WatermarkHeader))
            {
                wmProperty.Header = "";
                wmProperty.HeaderPercentSize = 50; // default value
            }
            else
            {
                wmProperty.Header = repOption.WatermarkHeader;
                // The cast narrows the stored header size to the int the web object expects.
                wmProperty.HeaderPercentSize = (int)repOption.WatermarkHeaderPointSize;
            }

            if (string.IsNullOrEmpty(repOption.WatermarkFooter))
            {
                wmProperty.Footer = "";
                wmProperty.FooterPercentSize = 50; // default value
            }

            else
            {
                wmProperty.Footer = repOption.WatermarkFooter;
                wmProperty.FooterPercentSize = (int)repOption.WatermarkFooterPointSize;
            }

            return wmProperty;
        }

        public void SetProperty(WebWatermark wmProperty)
        {
            RepositoryOptions repOption = Repository.GetOptions(m_repConn.Session);
            repOption.WatermarkXPosition = wmProperty.XPosition;
            repOption.WatermarkYPosition = wmProperty.YPosition;
            repOption.WatermarkRotationAngle = wmProperty.RotationAngle;
            repOption.WatermarkPointSize = wmProperty.PercentSize;
            repOption.WatermarkHeader = wmProperty.Header;
            // With an empty header the stored size stays as it was, and GetProperty reports 50 in
            // its place.
            if (wmProperty.Header.Length > 0)
            {
                repOption.WatermarkHeaderPointSize = wmProperty.HeaderPercentSize;
            }
            repOption.WatermarkFooter = wmProperty.Footer;
            if (wmProperty.Footer.Length > 0)
            {
                repOption.WatermarkFooterPointSize = wmProperty.FooterPercentSize;
            }

            // Persists every assignment made above in one call.
            repOption.Save();
        }

        #endregion IGroupWatermark

        #region private variables

        private RepositoryConnection m_repConn;

        #endregion private variables
    }
}
