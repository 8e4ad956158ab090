/*
 * Sends an attachment's bytes as the HTTP response, taking them either from the upload cache under
 * a token or from an attachment annotation on a repository document page. OnLoad sets a generic
 * binary content type, fills the fields from the query string and then writes the data.
 * ProcessQueryString must run before WriteFileData, because whether m_token is set decides which
 * branch both methods take.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using LFSO91Lib;


using Obnevio.WebAccess.Common;

namespace Obnevio.WebAccess
{
	public partial class AttachmentFile : Obnevio.WebAccess.ExpiringPage
	{
		/// <summary>
		/// Bytes requested per ReadData call when streaming a repository attachment, so the whole
		/// file is never held in one buffer.
		/// </summary>
		const int DATA_CHUNK_SIZE = 1048576; // ~1MB
		protected string  m_token;
		protected string m_filename;
		protected string m_mimetype;
		protected string m_dbname;
		protected bool m_delete;
		protected int m_docid;
		protected int m_page;
		protected int m_attachid;
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Default type; WriteFileData replaces it with the mime parameter or the annotation's
			// own MIME type.
			Response.ContentType = "application/octet-stream";
			Response.Expires = 0;
			ProcessQueryString();
			WriteFileData(Response.OutputStream);
		}
		protected void ProcessQueryString()
		{
			if (!String.IsNullOrEmpty(Request.QueryString["token"]))
			{
				m_token = HttpContext.Current.Request.QueryString["token"];
				m_filename = HttpContext.Current.Request.QueryString["filename"];
				m_mimetype = HttpContext.Current.Request.QueryString["mime"];
				// Any non-empty delete value, even "0", turns deletion on.
				m_delete = !string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["delete"]);
			}
			else
			{
				m_dbname = HttpContext.Current.Request.QueryString["r"];
				// Int32.Parse throws when d, p or i is missing or not numeric, so the repository
				// path needs all three.
				m_docid = Int32.Parse(HttpContext.Current.Request.QueryString["d"]);
				m_page = Int32.Parse(HttpContext.Current.Request.QueryString["p"]);
				m_attachid = Int32.Parse(HttpContext.Current.Request.QueryString["i"]);
			}
		}

		protected void WriteFileData(Stream output)
		{
			if (!String.IsNullOrEmpty(m_token))
			{
				string fn = Server.UrlDecode(m_filename);
				System.Web.HttpBrowserCapabilities browser = Request.Browser;
				Response.AddHeader("Content-Disposition", StringUtil.GetContentDispositionString(fn, browser));
				if (!String.IsNullOrEmpty(m_mimetype))
					Response.ContentType = m_mimetype;
				UploadManager mgr = UploadManager.Instance;
				byte[] data = mgr.getBytes(m_token);
				System.IO.BinaryWriter resultBinaryStream = new System.IO.BinaryWriter(output);
                resultBinaryStream.Write(data);
                // Removal comes only after the bytes were written, so a write that throws leaves
                // the cache entry in place.
                if (m_delete)
				{
					mgr.removeCurEntry(m_token);
				}
			}
			else
			{
				ConnectionManager cm = ConnectionManager.GetConnectionManager(System.Web.HttpContext.Current.Session);
				LFDatabase Rep = cm.GetRepositoryByName(m_dbname);
				LFDocument doc = (LFDocument)Rep.GetEntryByID(m_docid);
				LFDocumentPages pages = doc.Pages;
				LFPage page = pages[m_page];
				LFAttachmentAnnotation attach = (LFAttachmentAnnotation)page.GetAnnotationByID(m_attachid);
				string fn = attach.Filename;
				Response.AddHeader("Content-Disposition", StringUtil.GetContentDispositionString(fn, Request.Browser));
				Response.ContentType = attach.MimeType;
				System.IO.BinaryWriter resultBinaryStream = new System.IO.BinaryWriter(output);
			    ILFReadStream feed = (ILFReadStream)attach.ReadStream;
				feed.Open();
				byte[] buf = (byte[])feed.ReadData(DATA_CHUNK_SIZE);
				// The loop stops at the first empty array ReadData returns, and each non-empty
				// chunk is written as soon as it arrives.
				while (buf.Length > 0)
				{
					resultBinaryStream.Write(buf);
					buf = (byte[])feed.ReadData(DATA_CHUNK_SIZE);
				}
				feed.Close();
				resultBinaryStream.Close();
			}
		}
	}
}
