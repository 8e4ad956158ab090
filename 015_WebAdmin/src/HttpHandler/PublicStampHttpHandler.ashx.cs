using System;
using System.IO;
using System.Web;
using WebAdminShared.DataObjects;

namespace WebAdmin.HttpHandler
{
    /// <summary>
    /// The upload step of a new public stamp: keeps the first posted file, whole, as the session's
    /// current stamp, whose image PublicStampsService.CreateStamp then saves under the name the
    /// user gives. Answers as the import handler does: the error object as plain text, empty when
    /// nothing failed.
    /// </summary>
    public class PublicStampHttpHandler : WebHttpHandler, IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            try
            {
                HttpPostedFile hpf = context.Request.Files[0];
                context.Session["CurrentStamp"] = new WebPublicStamp { Data = new BinaryReader(hpf.InputStream).ReadBytes(hpf.ContentLength) };
            }
            catch (Exception ex)
            {
                _error.Error = ex.Message;
            }
            context.Response.ContentType = "text/plain";
            context.Response.Write(_json.Serialize(_error));
        }

        public bool IsReusable
        {
            get { return false; }
        }
    }
}
