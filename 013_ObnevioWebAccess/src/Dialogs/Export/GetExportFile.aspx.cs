using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs.Export
{
    /// <summary>
    /// This class reads an exported file and
    /// streams the data back to the client.
    /// </summary>
    public class GetExportFile : WebAccessPage
    {
        private int CHUNK_SIZE = 1048576; // 2 pow 20

        private bool WroteData;

        /// <summary>
        /// Event handler for the Error event of the WebAccessPage.
        /// </summary>
        protected override void OnError(EventArgs e)
        {
            if (this.WroteData)
            {
                // Render our "standardized" errors.
                ErrorHandler.Standardize(Server.GetLastError());
            }
            else
            {
                base.OnError(e);
            }
        }

        /// <summary>
        /// Streams the selected exported file back to the client.
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            // Render writes only the file bytes or an error prompt, never page markup.
            StreamFile();
        }

        /// <summary>
        /// Streams the selected exported file back to the client.
        /// </summary>
        protected void StreamFile()
        {
            int token = -1;
            bool success = int.TryParse(Request["token"], out token);
            if (!success)
            {
                // A missing or non-numeric token returns without writing anything, so the body is
                // empty.
                return;
            }

            ExportServiceManager exportManager = ExportServiceManager.Instance;

            ExportEntry entry = exportManager.GetExportEntry(token);
            if (entry == null)
            {
                return;
            }

            // mark the download as started
            exportManager.MarkDownloadStart(token);

            FileStream fileStream = null;
            BinaryReader binaryReader = null;

            try
            {
                // With buffering off, each chunk goes to the client as it is written instead of
                // the whole file being held in memory.
                Response.Buffer = false;
                Response.BufferOutput = false;

                Response.Clear();
                Response.ClearHeaders();
                Response.ClearContent();

                // Magic to remove the dup "cached" extension that .NET adds
                string fileName = Path.ChangeExtension(StringUtil.RemoveIllegalFileNameChar(entry.Name), StringUtil.RemoveIllegalFileNameChar(entry.Extension));

                // Open the selected file.
                fileStream = File.Open(entry.FilePath, FileMode.Open);

                // Read the selected file.
                binaryReader = new BinaryReader(fileStream);

                // Calculate the length of the data to be sent back.
                long dataToRead = fileStream.Length;

                // Set just before the first header is written, so any error from here on goes
                // through the standardized path in OnError and not the base page's error handling.
                WroteData = true;
                Response.AppendHeader("Content-Length", dataToRead.ToString());

                // if the entry is a zip file, we have to give it a proper content type for each browsers, or firefox will treat it as a gz and append .gz to filename.
                // some other client apps may also have the similar issue
                if (entry.Extension == ".zip")
                {
                    Response.ContentType = "application/zip";
                }
                else
                {
                    Response.ContentType = entry.MimeType;
                }
                // When "nw" has a value, no Content-Disposition header is sent.
                if (String.IsNullOrEmpty(Request["nw"]))
                {
                    Response.AddHeader(
                        "Content-Disposition",
                        StringUtil.GetContentDispositionString(fileName, Request.Browser));
                }

                long rRemaining = dataToRead;
                int size = (int)Math.Min(rRemaining, CHUNK_SIZE);
                byte[] buf = new byte[size];
                int read = binaryReader.Read(buf, 0, size);
                rRemaining -= read;

                Response.BinaryWrite(buf);

                // Loop while data still remains
                while (rRemaining > 0)
                {
                    // If we're no longer connected then stop processing before we check to see if this is the last chunk.
                    if (!Response.IsClientConnected)
                    {
                        // Stops reading once the client is gone; the finally block still records
                        // the end of the download.
                        break;
                    }
                    Response.Flush();

                    size = (int)Math.Min(rRemaining, CHUNK_SIZE);
                    // A new buffer is made only for a shorter final chunk, because BinaryWrite
                    // sends the whole array. A 2,621,440-byte file goes out as 1,048,576 +
                    // 1,048,576 + 524,288 bytes.
                    if (size < CHUNK_SIZE)
                    {
                        buf = new byte[size];
                    }

                    read = binaryReader.Read(buf, 0, size);
                    rRemaining -= read;

                    Response.BinaryWrite(buf);
                }
            }
            catch (System.Runtime.InteropServices.COMException comException)
            {
                // COM errors take their message from ErrorHandler.Standardize. Both catch blocks
                // write into the same response, which may already hold part of the file.
                string errorMessage = ErrorHandler.Standardize(comException).Message;
                Response.Write(StringTable.GetString("ERROR_PROMPT") + " " + errorMessage);
            }
            catch (Exception ex)
            {
                Response.Write(StringTable.GetString("ERROR_PROMPT") + " " + ex.Message);
            }
            finally
            {
                // Closing the reader also closes the file stream it wraps, so the stream is not
                // closed on its own.
                if (binaryReader != null)
                {
                    binaryReader.Close();
                }

                // mark the download as done
                exportManager.MarkDownloadEnd(token);

                // MarkDownloadEnd above runs in finally, so every MarkDownloadStart is paired with
                // it on failure or disconnect too. Ending the response here keeps anything after
                // the file bytes out of the body.
                Response.End();
            }
        }
    }
}
