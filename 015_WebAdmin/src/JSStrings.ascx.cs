using System;
using System.Linq;
using System.Web.UI;
using WebAdminResources.Properties;
using WebAdmin.QuickRetrieval;

namespace WebAdmin
{
    public sealed partial class JSStrings : System.Web.UI.UserControl
    {
        protected override void OnLoad(EventArgs e)
        {
            // Register strings json file needed for JSStrings functions
            string scriptfile = "../HttpHandler/LocalizationScript.ashx?lang=" + new SessionCache(Context.Session).GetProfileHelper().Language;
            Page.ClientScript.RegisterClientScriptInclude("strings", scriptfile);

            base.OnLoad(e);
        }
    }

    /// <summary>
    /// Helpers for turning resource strings into text that can be embedded in JavaScript.
    /// </summary>
    internal static class StringHelper
    {
        /// <summary>
        /// Locate string resource identified by field name in resource file.
        /// </summary>
        /// <param name="key">case-sensitive resource field name to look for in resource file</param>
        /// <returns></returns>
        public static string GetString(string key)
        {
            // if key not specified, return empty string
            if (string.IsNullOrEmpty(key))
                return "";

            // A missing resource key yields an empty string rather than null.
            return Resources.ResourceManager.GetString(key) ?? "";
        }

        public static string JsEscape(string s)
        {
            if (string.IsNullOrEmpty(s))
                return "";

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (var c in s)
            {
                if (char.IsLetterOrDigit(c) || c == ' ')
                    sb.Append(c);
                else if (c == '\'' || c == '\"' || c == '\\')
                    sb.Append("\\" + c);
                else if (char.IsPunctuation(c))
                    sb.Append(c);
                else
                    sb.AppendFormat("\\u{0:x4}", (int)c);
            }
            return sb.ToString();
        }
    }

}
