using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Text;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;
using Obnevio;
using System.IO;
using LFSO91Lib;


namespace Obnevio.WebAccess.Dialogs.Export
{
    public partial class DownloadXMLSettings : WebAccessPage
    {
        int CHUNK_SIZE = 1024 * 1024; //1MB

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            StreamFile();
        }
        // writes the xml file to the response and then deletes the temp file.
        protected void StreamFile()
        {
            int token = -1;
            if (!int.TryParse(Request["token"], out token))
                return;           

            string tempDir = Configuration.GetTempDirectoryPath();
            string file = System.IO.Path.Combine(tempDir, token.ToString());
            string sFilePath = file + ".xml";

            FileStream sourceFile = null;
            BinaryReader reader = null;

            try
            {
                Response.Buffer = false;
                Response.BufferOutput = false;
                Response.Clear();
                Response.ClearHeaders();
                Response.ClearContent();
                
                using (sourceFile = File.Open(sFilePath, FileMode.Open))
                {                    
                    reader = new BinaryReader(sourceFile);
                    long fileLength = sourceFile.Length;

                    // need the content length when doing a multi-part download
                    Response.AppendHeader("Content-Length", (fileLength.ToString()));


                    Response.ContentType = "text/xml";

                    // add the datetime on the metadata xml file name 
                    // for easier identification for the exported metadata file
                    String dateTimeFormat = "yyyy-MM-dd_HH-mm-ss";

                    Response.AddHeader("Content-Disposition",
                            StringUtil.GetContentDispositionString(StringTable.GetString("EXPORT_XMLFILE_NAME") +
                                                                    DateTime.Now.ToString(dateTimeFormat) +
                                                                    ".xml", Request.Browser));

                    long dataToRead = fileLength;

                    // determine the write size
                    int sizeToWrite = (int)Math.Min(dataToRead, CHUNK_SIZE);

                    // create our data buffer
                    byte[] chunkToWrite = new byte[sizeToWrite];

                    // read the data into the buffer
                    int read = reader.Read(chunkToWrite, 0, sizeToWrite);

                    // decrement how much data is left
                    dataToRead -= read;
                    
                    // write the chunk to the buffer
                    Response.BinaryWrite(chunkToWrite);

                    while ((dataToRead > 0) && Response.IsClientConnected)
                    {
                        // send the chunk
                        Response.Flush();

                        // determine the write size
                        sizeToWrite = (int)Math.Min(dataToRead, CHUNK_SIZE);

                        if (sizeToWrite < CHUNK_SIZE)
                        {
                            // if we are the last chunk, re-allocate the array
                            chunkToWrite = new byte[sizeToWrite];
                        }

                        // read the data into the buffer
                        read = reader.Read(chunkToWrite, 0, sizeToWrite);

                        // decrement how much data is left
                        dataToRead -= read;

                        // write the chunk to the buffer
                        Response.BinaryWrite(chunkToWrite);
                    }

                }
            }
            catch (COMException e)
            {
                Exception message = ErrorHandler.Standardize(e);
                // print out end-user message
                Response.Write(StringTable.GetString("ERROR_PROMPT") + " " + message.Message);
                // log it

                Logger.LogException(e);
            }
            catch (Exception excep)
            {
                Logger.LogException(excep);

                // print out end-user message
                Response.Write(StringTable.GetString("ERROR_PROMPT") + " " + excep.Message);
            }
            finally
            {
                // clean up
                if (reader != null)
                    reader.Close();

                // delete our temp file
                try
                {
                    System.IO.File.Delete(sFilePath);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }

                Response.End();
            }

        }


        
    }
}
