/*
 * Serves the embeddable viewer script as one response. First it writes a short JavaScript prelude
 * that creates LF when it is missing and sets LF.EmbedViewBaseUrl to the request URL cut before
 * "EmbeddableViewer/EmbeddableViewer.aspx". Then it streams js-src\comp\EmbeddableViewer.js, found
 * under the directory that holds this page's folder.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using System.Web.UI.WebControls;
using Obnevio.WebAccess;
using Wa = Obnevio.WebAccess.Common;
using LFSO91Lib;

namespace Obnevio.WebAccess.js_src.EmbeddableViewer
{
	public class EmbeddableViewer : System.Web.UI.Page
	{
        // js file suffix
        protected string JS_SUFFIX = ".js";

        // location of dojo script
        protected string DOJO_FILE = "dojo.js";

        // dojoConfig to configure dojo before loading it (needed to load our modules)
        protected string DJCONFIG = "";

        #region auto-generated stuff

        /// <summary>
        /// OnLoad handler
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            String url = this.Request.Url.ToString();
            // For example, ".../app/js_src/EmbeddableViewer/EmbeddableViewer.aspx?x" becomes
            // ".../app/js_src/". If the segment is absent, IndexOf returns -1 and Substring
            // throws.
            url = url.Substring(0, url.IndexOf("EmbeddableViewer/EmbeddableViewer.aspx"));
            String dojoConfig = String.Format("if(!LF) {{var LF = {{}};}} \nLF.EmbedViewBaseUrl = \"{0}\";", url);
            String pPath = this.Request.PhysicalPath;
            String parent1 = pPath.Substring(0, pPath.LastIndexOfAny(new[] { '\\', '/' }));
            parent1 = parent1.Substring(0, parent1.LastIndexOfAny(new[] { '\\', '/' }));
            String filePath = parent1 + "\\js-src\\comp\\EmbeddableViewer" + JS_SUFFIX;

            this.Response.Write(dojoConfig);
            this.Response.WriteFile(filePath);
        }
        #endregion


    }
}
