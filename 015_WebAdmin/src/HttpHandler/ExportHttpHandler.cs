/*
 * Serves a selected list of repository objects as a downloadable XML file. ProcessRequest reads
 * server, repository, ids, export type and optional user data from the request. It sets the UI
 * culture from the user's profile so resource-based file names are localized, then asks
 * BuildXMLString for both the XML and the file name. BuildXMLString maps each export type to a
 * facet from the WebHttpHandler base and calls that facet's XML builder. Any failure becomes a
 * script that shows the error message and goes back in browser history.
 */
using System;
using System.Text;
using System.Web;
using WebAdminShared.DataObjects;
using System.Threading;
using System.Globalization;
using WebAdmin.QuickRetrieval;
using System.Web.Services;
using System.Web.SessionState;
using WebAdminShared.Interfaces;
using WebAdmin;

namespace WebAdmin.HttpHandler
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]

    public class ExportHttpHandler : WebHttpHandler, IHttpHandler
    {
        /// <summary>
        /// Set by ProcessRequest before BuildXMLString reads it for attribute exports.
        /// </summary>
        private string m_userdata { get; set; }
        public void ProcessRequest(HttpContext context)
        {
            try
            {
                string server = context.Request["server"];
                string repository = context.Request["repository"];               
                m_userdata = context.Request.Form["userdata"];
                // Split keeps empty entries, so "3,,7" gives "3", "", "7". A missing ids value
                // makes Split throw, which lands in the catch.
                string[] ids = context.Request["ids"].Split(',');
                // A non-numeric type throws into the catch. A number with no matching XmlType
                // member reaches the default branch of BuildXMLString.
                WebAdminShared.DataObjects.XmlType xmlType = (XmlType)(int.Parse(context.Request.Form["type"]));

                string fileName = "";
                // Must come before BuildXMLString, because the resource strings used for file
                // names are looked up in the current UI culture.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(new SessionCache(context.Session).GetProfileHelper().Language);
                string result = BuildXMLString(server, repository, ids, xmlType,ref fileName, context.Session);
                context.Response.Buffer = true;//先将缓冲区的数据写入内存，再将其传送到用户端
                context.Response.Clear();//清空缓冲区里的所有 HTML 输出
                context.Response.AddHeader("Content-Type", "text/xml;charset=UTF-8");

                // Set apart from the UTF-8 body, so it affects how headers such as the file name
                // in Content-Disposition are encoded.
                context.Response.HeaderEncoding = System.Text.Encoding.GetEncoding("gb2312");


                // Only user agents containing "msie" get a URL-encoded file name.
                if (context.Request.UserAgent.ToLower().IndexOf("msie") > -1)
                {
                    //msie
                    fileName = HttpUtility.UrlEncode(fileName);
                }
                // UrlEncode writes spaces as '+', so the replacement turns them back into spaces
                // inside the quoted file name.
                context.Response.AddHeader("Content-Disposition", @"attachment;filename=""" + fileName.Replace("+", " ") + "\"");

                context.Response.BinaryWrite(Encoding.UTF8.GetBytes(result));//输出二进制数组
                context.Response.Flush();//把 IIS 响应缓冲区中的当前输出发送到客户端
            }
            catch (Exception ex)
            {
                // Drops any output buffered by the try block, so the browser gets only the alert
                // script.
                context.Response.Clear();
                // The message is JavaScript-string-encoded, so quotes or line breaks in it cannot
                // end the alert string.
                context.Response.Write(String.Format("<script type='text/javascript'>alert('{0}');history.back(2)</script>", HttpUtility.JavaScriptStringEncode(ex.Message)));
            }
            // Runs on both paths and ends the response, so nothing later in the pipeline adds to
            // the file or the error script.
            context.Response.End();
        }

        /// <summary>
        /// build xml string by xmltype
        /// </summary>
        /// <param name="server"></param>
        /// <param name="repos"></param>
        /// <param name="ids"></param>
        /// <param name="_type"></param>
        /// <param name="fileName"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        public string BuildXMLString(string server, string repos, string[] ids, WebAdminShared.DataObjects.XmlType _type,ref string fileName,HttpSessionState session)
        {
            // Stays empty for PublicStamp and unknown types, so those produce an empty body.
            string xmlString="";
            switch (_type)
            {
                case WebAdminShared.DataObjects.XmlType.ObnevioUser:
                    fileName = WebAdminResources.Properties.Resources.STR_USER_LIST + ".xml";
                    xmlString = GetUserHandler(server, repos, session).BuildXMLString(ids);
                    break;
                case WebAdminShared.DataObjects.XmlType.ObnevioGroup:
                    fileName = WebAdminResources.Properties.Resources.STR_GROUP_LIST + ".xml";
                    xmlString = GetGroupHandler(server, repos,session).BuildXMLString(ids);                    
                    break;
                case WebAdminShared.DataObjects.XmlType.WindowsAccount:
                    fileName = WebAdminResources.Properties.Resources.STR_WINDOWS_ACCOUNT_LIST + ".xml";
                    // Windows and LDAP exports use the same ITrustee call, differing only in the
                    // boolean argument.
                    xmlString = GetWindowsHandler(server, repos, session).BuildXMLString(ids, true);                    
                    break;
                case WebAdminShared.DataObjects.XmlType.LdapAccount:
                    fileName = WebAdminResources.Properties.Resources.STR_LDAP_ACCOUNT_LIST + ".xml";
                    xmlString = GetLDAPHandler(server, repos, session).BuildXMLString(ids, false);                    
                    break;
                case WebAdminShared.DataObjects.XmlType.Attribute:
                    // The file name includes the trustee name resolved from the user data. Any
                    // double quote in it becomes '_', so it cannot close the quoted file name in
                    // Content-Disposition. The trustee facet is then fetched a second time for the
                    // XML.
                    fileName = WebAdminResources.Properties.Resources.STR_SELECTED_ATTRIBUTES + "(" +
                        GetTrusteeHandler(server, repos, session).GetNameFromSid(m_userdata).Replace("\"", "_") + ")" + ".xml";
                    xmlString = GetTrusteeHandler(server, repos, session).BuildAttributeXMLString(m_userdata,ids);
                    break;
                case WebAdminShared.DataObjects.XmlType.Field:
                    //if the request is for exporting filed 
                    fileName = WebAdminResources.Properties.Resources.STR_FIELD_LIST + ".xml";
                    xmlString = GetFieldHandler(server, repos, session).BuildFieldXMLString(ids);
                    break;
                case WebAdminShared.DataObjects.XmlType.Template:
                    fileName = WebAdminResources.Properties.Resources.STR_TEMPLATE_LIST + ".xml";
                    xmlString = GetTemplateHandler(server, repos, session).BuildTemplateXMLString(ids);
                    break;
                case WebAdminShared.DataObjects.XmlType.Tag:
                    fileName = WebAdminResources.Properties.Resources.STR_TAG_LIST + ".xml";
                    xmlString = GetTagHandler(server, repos, session).BuildTagXMLString(ids);
                    break;
                case WebAdminShared.DataObjects.XmlType.DocLink:
                    fileName = WebAdminResources.Properties.Resources.STR_DOCUMENT_RELATIONSHIP_LIST + ".xml";
                    xmlString = GetDocLinkHandler(server, repos, session).BuildDocLinkXMLString(ids);
                    break;
                case WebAdminShared.DataObjects.XmlType.Location:
                    fileName = WebAdminResources.Properties.Resources.STR_LOCATION_LIST + ".xml";
                    xmlString = GetLocationHandler(server, repos, session).BuildLocationXMLString(ids);
                    break;
                case WebAdminShared.DataObjects.XmlType.Cycle:
                    fileName = WebAdminResources.Properties.Resources.STR_CYCLE_LIST + ".xml";
                    xmlString = GetCycleHandler(server, repos, session).BuildCycleXMLString(ids);
                    break;
                case WebAdminShared.DataObjects.XmlType.Cutoff:
                    fileName = WebAdminResources.Properties.Resources.STR_CUTOFF_LIST + ".xml";
                    xmlString = GetCutoffHandler(server, repos, session).BuildCutoffXMLString(ids);
                    break;
                case WebAdminShared.DataObjects.XmlType.Event:
                    fileName = WebAdminResources.Properties.Resources.STR_EVENT_LIST + ".xml";
                    xmlString = GetEventHandler(server, repos, session).BuildEventXMLString(ids);
                    break;
                case WebAdminShared.DataObjects.XmlType.RetSchedule:
                    fileName = WebAdminResources.Properties.Resources.STR_RETENTION_SCHEDULE_LIST + ".xml";
                    xmlString = GetRetScheduleHandler(server, repos, session).BuildRetScheduleXMLString(ids);
                    break;
                // Produces neither a file name nor XML, so fileName keeps the empty value
                // ProcessRequest passed in.
                case WebAdminShared.DataObjects.XmlType.PublicStamp:
                    break;
                default:
                    // Unknown types get a generic file name but an empty XML body.
                    fileName = WebAdminResources.Properties.Resources.STR_LIST + ".xml";
                    break;
                }
            return xmlString;
        }


        /// <summary>
        /// False means ASP.NET does not reuse an instance across requests, which keeps one
        /// request's m_userdata away from another.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
