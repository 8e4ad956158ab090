using System;

namespace WebAdmin
{
    /// <summary>
    /// Summary description for HelpToolbar
    /// </summary>
    public partial class HelpToolbar : System.Web.UI.UserControl
    {
        #region Properties

        /// <summary>
        /// This holds the help id, and it is null until it is set from markup or code.
        /// </summary>
        string m_HelpID;

        /// <summary>
        /// Set Help Id
        /// </summary>
        public string HelpID
        {
            get { return m_HelpID; }
            set { m_HelpID = value; }
        }
        #endregion

        /// <summary>
        /// Nothing is done on load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
