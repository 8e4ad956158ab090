/*
 * Code-behind for the repository home page with general and options tabs. It titles the page after
 * the repository.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    public partial class RepositoryHome : AdminPage
    {
        protected RepositoryGeneral RepositoryGeneralTab;
        protected RepositoryOptions RepositoryOptionTab;

        /// <summary>
        /// The title is set after base.OnLoad, from the inherited LfRepository value.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.PageTitle = LfRepository;
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
