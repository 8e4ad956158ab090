using System;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
    /// <summary>
    /// Progress page for uploads; the query string carries parallel comma-separated lists of
    /// tokens, names and sizes.
    /// </summary>
    public class UploadProgress : DialogPage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ProgressBar progressBar;
        protected ProgressBar progressBar2;
        /**
         * Tokens are in the form of : tok1, tok2, tok3
         * Names are in the form of : name1, name2, name3
         * Sizes are in the form of : size1, size2, size3
         */
        public string token; 
        public string name;
        public string size;
        public string nameArray;
        public string tokenArray;
        public string sizeArray;
        public int itemNum;


        protected override void OnLoad(EventArgs e)
        {
            this.OKName = StringTable.GetString("OK");
            this.ShowOK = false;
            this.ShowCancel = true;
            name = Request.QueryString["n"];
            token = Request.QueryString["t"];
            size = Request.QueryString["s"];

            // The token list is required: a missing "t" makes Split throw. Its count sets itemNum,
            // so a name or size list of a different length is not reconciled here.
            string[] tempToken = token.Split(new char[]{','});
           
            itemNum = tempToken.Length;
            
            // serialize the lists for the client script
            JavaScriptSerializer jss = new JavaScriptSerializer();
            // Each list is serialized as a JSON string array, e.g. "a.txt,b.pdf" becomes
            // ["a.txt","b.pdf"].
            nameArray = jss.Serialize(name.Split(new char[]{','}) );
            tokenArray = jss.Serialize( token.Split(new char[]{','}) );
            sizeArray = jss.Serialize( size.Split(new char[]{','}) );
            
            base.OnLoad (e);
           
        }
    }
}
