using System.IO;
using System.IO.Compression;
using System.Web;

namespace WebAdmin.HttpHandler
{
    /// <summary>
    /// Base of the import and export handlers.
    /// </summary>
    public class HttpHandlerBaseClass
    {
        /// <summary>
        /// Compresses what the handler writes from here on with deflate, or else gzip, when the
        /// client accepts it, as the pages and the QuickRetrieval replies are compressed.
        /// </summary>
        protected void CompressOutput(HttpContext context)
        {
            string acceptEncoding = (context.Request.Headers["Accept-Encoding"] ?? "").ToLower();
            Stream prev = context.Response.Filter;
            if (acceptEncoding.Contains("deflate") || acceptEncoding == "*")
            {
                context.Response.Filter = new DeflateStream(prev, CompressionMode.Compress);
                context.Response.AppendHeader("Content-Encoding", "deflate");
            }
            else if (acceptEncoding.Contains("gzip"))
            {
                context.Response.Filter = new GZipStream(prev, CompressionMode.Compress);
                context.Response.AppendHeader("Content-Encoding", "gzip");
            }
        }
    }
}
