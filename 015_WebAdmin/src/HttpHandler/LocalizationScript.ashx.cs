using System;
using System.Collections;
using System.Globalization;
using System.Resources;
using System.Text;
using System.Threading;
using System.Web;
using WebAdminResources.Properties;

namespace WebAdmin.HttpHandler
{
    /// <summary>
    /// The script JSStrings includes: every resource string in the language the "lang" parameter
    /// names, as the JSStrings object of the page, e.g. JSStrings['STR_NAME'].
    /// </summary>
    public class LocalizationScript : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            string lang = context.Request["lang"];
            Thread.CurrentThread.CurrentUICulture = string.IsNullOrEmpty(lang) ? CultureInfo.InvariantCulture : new CultureInfo(lang);

            // The keys come from the neutral resources; each value is looked up in the requested
            // language, falling back like any other resource lookup.
            ResourceSet keys = Resources.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, true);
            StringBuilder script = new StringBuilder("var JSStrings = {");
            string separator = "";
            foreach (DictionaryEntry entry in keys)
            {
                script.AppendFormat("{0}\n'{1}':'{2}'", separator, StringHelper.JsEscape((string)entry.Key), StringHelper.JsEscape(StringHelper.GetString((string)entry.Key)));
                separator = ",";
            }
            script.Append("\n};\n");

            context.Response.ContentType = "application/x-javascript";
            context.Response.Charset = "utf-8";
            context.Response.Write(script.ToString());
        }

        public bool IsReusable
        {
            get { return true; }
        }
    }
}
