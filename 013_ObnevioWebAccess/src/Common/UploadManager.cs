using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;

namespace Obnevio.WebAccess.Common
{
    /// <summary>
    /// Files uploaded to the site (or built up in pieces by the plug-ins), kept in the temp
    /// directory under a token until they are imported and removed.
    /// </summary>
    public class UploadManager
    {
        class Upload
        {
            public string FilePath;
            public string FileName;
            public string SessionId;
            public string MimeType;
            /// <summary>Removed by <see cref="DelayedDelete"/> once this time has passed (MaxValue: kept until removed).</summary>
            public DateTime Expires = DateTime.MaxValue;
        }

        static string s_saveDirectory = Path.GetTempPath();
        public static readonly UploadManager Instance = new UploadManager();
        static readonly Random s_random = new Random();

        [ThreadStatic]
        static string t_currentToken;

        readonly Dictionary<string, Upload> m_uploads = new Dictionary<string, Upload>();

        UploadManager()
        {
        }

        /// <summary>Where uploads are written (the site's temp directory).</summary>
        public static void setSaveDirectory(string directory)
        {
            Directory.CreateDirectory(directory);
            s_saveDirectory = directory;
        }

        /// <summary>
        /// A new token: a number (the briefcase and signature pages read it as one) no upload
        /// holds yet.
        /// </summary>
        string NewToken()
        {
            lock (m_uploads)
            {
                string token;
                do
                {
                    token = s_random.Next(1, int.MaxValue).ToString(CultureInfo.InvariantCulture);
                }
                while (m_uploads.ContainsKey(token));
                return token;
            }
        }

        /// <summary>
        /// Where the upload's file is kept: "di_{token}_{name}" in the save directory, so that it
        /// keeps the name and extension the user uploaded (the pages drop the first two parts to
        /// show the name).
        /// </summary>
        static string NamedPath(string token, string fileName)
        {
            return Path.Combine(s_saveDirectory, "di_" + token + "_" + Path.GetFileName(fileName ?? ""));
        }

        string Add(string token, Upload upload)
        {
            lock (m_uploads)
            {
                m_uploads[token] = upload;
            }
            t_currentToken = token;
            return token;
        }

        Upload Find(string token)
        {
            Upload upload = Lookup(token);
            if (upload == null)
            {
                throw new FileNotFoundException("The uploaded file was not found (it may have expired).");
            }
            return upload;
        }

        Upload Lookup(string token)
        {
            lock (m_uploads)
            {
                Upload upload;
                return token != null && m_uploads.TryGetValue(token, out upload) ? upload : null;
            }
        }

        /// <summary>Moves the file to the upload's own name (replacing one there).</summary>
        static string MoveToName(string path, string token, string fileName)
        {
            string named = NamedPath(token, fileName);
            if (path != named)
            {
                if (File.Exists(named))
                {
                    File.Delete(named);
                }
                File.Move(path, named);
            }
            return named;
        }

        /// <summary>Saves a posted stream; returns its token.</summary>
        public string put(Stream stream, string fileName, string sessionId)
        {
            string token = NewToken();
            string path = NamedPath(token, fileName);
            using (FileStream file = File.Create(path))
            {
                stream.CopyTo(file);
            }
            return Add(token, new Upload { FilePath = path, FileName = Path.GetFileName(fileName), SessionId = sessionId, MimeType = MimeMapping.GetMimeMapping(fileName ?? "") });
        }

        /// <summary>Takes over a file saved at <paramref name="path"/>, named as the user's file <paramref name="fileName"/>.</summary>
        public string put(string path, string fileName, string sessionId, bool temporary, string mimeType)
        {
            string token = NewToken();
            Upload upload = new Upload { FilePath = MoveToName(path, token, fileName), FileName = Path.GetFileName(fileName), SessionId = sessionId, MimeType = mimeType };
            if (temporary)
            {
                upload.Expires = DateTime.Now.AddHours(1);
            }
            return Add(token, upload);
        }

        /// <summary>Registers an upload under the browser's token; its file is named by <see cref="changeName"/>.</summary>
        public string putWithToken(string token, string fileName, string sessionId, string mimeType)
        {
            return Add(token, new Upload { FileName = Path.GetFileName(fileName), SessionId = sessionId, MimeType = mimeType });
        }

        /// <summary>
        /// Takes the file saved at <paramref name="path"/> as the upload's file, named as the
        /// user's file; with <paramref name="deleteOld"/>, the file it had before is removed.
        /// </summary>
        public void changeName(string path, string token, bool deleteOld)
        {
            Upload upload = Find(token);
            string named = MoveToName(path, token, upload.FileName);
            if (deleteOld && upload.FilePath != null && upload.FilePath != named && File.Exists(upload.FilePath))
            {
                File.Delete(upload.FilePath);
            }
            upload.FilePath = named;
        }

        public string CreateFile(byte[] data)
        {
            return CreateFile(data, data.Length);
        }

        public string CreateFile(byte[] data, int length)
        {
            return CreateFile(data, length, null, null, TimeSpan.Zero);
        }

        /// <summary>A new upload holding the first <paramref name="length"/> bytes; a non-zero lifetime makes it expire.</summary>
        public string CreateFile(byte[] data, int length, string fileName, string sessionId, TimeSpan lifetime)
        {
            string token = NewToken();
            string path = NamedPath(token, fileName);
            using (FileStream file = File.Create(path))
            {
                file.Write(data, 0, length);
            }
            Upload upload = new Upload { FilePath = path, FileName = fileName, SessionId = sessionId, MimeType = MimeMapping.GetMimeMapping(fileName ?? "") };
            if (lifetime > TimeSpan.Zero)
            {
                upload.Expires = DateTime.Now + lifetime;
            }
            return Add(token, upload);
        }

        public string WriteFile(string token, byte[] data)
        {
            return WriteFile(token, data, data.Length);
        }

        /// <summary>Appends to an upload (one started with <see cref="CreateFile(byte[])"/>); returns its token.</summary>
        public string WriteFile(string token, byte[] data, int length)
        {
            Upload upload = Find(token);
            using (FileStream file = new FileStream(upload.FilePath, FileMode.Append, FileAccess.Write))
            {
                file.Write(data, 0, length);
            }
            t_currentToken = token;
            return token;
        }

        public void ExtendFileTimer(string token, TimeSpan span)
        {
            Upload upload = Find(token);
            if (upload.Expires != DateTime.MaxValue)
            {
                upload.Expires = DateTime.Now + span;
            }
        }

        /// <summary>The file of the upload this thread made last.</summary>
        public string getFilePath()
        {
            return getFilePath(t_currentToken);
        }

        /// <summary>The upload's file; null for a token not known (or expired).</summary>
        public string getFilePath(string token)
        {
            Upload upload = Lookup(token);
            return upload == null ? null : upload.FilePath;
        }

        public FileStream OpenFileStream()
        {
            return OpenFileStream(t_currentToken);
        }

        public FileStream OpenFileStream(string token)
        {
            return File.OpenRead(Find(token).FilePath);
        }

        public byte[] getBytes(string token)
        {
            return File.ReadAllBytes(Find(token).FilePath);
        }

        /// <summary>The name the user's file had; null for a token not known.</summary>
        public string getFileName(string token)
        {
            Upload upload = Lookup(token);
            return upload == null ? null : upload.FileName;
        }

        public string getFileExt(string token)
        {
            return Path.GetExtension(getFileName(token) ?? "");
        }

        public string getFileNameWithoutExtension(string token)
        {
            return Path.GetFileNameWithoutExtension(getFileName(token) ?? "");
        }

        public string getMimeType(string token)
        {
            Upload upload = Find(token);
            return string.IsNullOrEmpty(upload.MimeType) ? MimeMapping.GetMimeMapping(upload.FileName ?? "") : upload.MimeType;
        }

        /// <summary>How the upload would be imported: "Image", "Text" or "Electronic" (see <see cref="FileImportType"/>).</summary>
        public string getFileType(string token, string conversionList)
        {
            return FileImportType.getDocumentType(getFileName(token), conversionList);
        }

        public void removeCurEntry()
        {
            removeCurEntry(t_currentToken);
        }

        /// <summary>Forgets the upload and deletes its file.</summary>
        public void removeCurEntry(string token)
        {
            Upload upload;
            lock (m_uploads)
            {
                if (token == null || !m_uploads.TryGetValue(token, out upload))
                {
                    return;
                }
                m_uploads.Remove(token);
            }
            try
            {
                if (upload.FilePath != null && File.Exists(upload.FilePath))
                {
                    File.Delete(upload.FilePath);
                }
            }
            catch (IOException)
            {
            }
        }

        public static void removeEntry(string token)
        {
            Instance.removeCurEntry(token);
        }

        /// <summary>Removes the uploads whose time has run out (called after each request).</summary>
        public void DelayedDelete()
        {
            List<string> expired;
            lock (m_uploads)
            {
                expired = m_uploads.Where(u => u.Value.Expires < DateTime.Now).Select(u => u.Key).ToList();
            }
            foreach (string token in expired)
            {
                removeCurEntry(token);
            }
        }
    }

    /// <summary>How a file is imported: as page images, as text, or as an electronic document.</summary>
    public static class FileImportType
    {
        const string DefaultConversionList = "tif,tiff,bmp,pcx,jpg,jpeg,txt,gif,png";

        /// <summary>
        /// "Image" when the extension is in the conversion list (text files: "Text"), else
        /// "Electronic". An empty list means the default list.
        /// </summary>
        public static string getDocumentType(string fileName, string conversionList)
        {
            string extension = Path.GetExtension(fileName ?? "").TrimStart('.');
            string[] converted = (string.IsNullOrEmpty(conversionList) ? DefaultConversionList : conversionList)
                .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(e => e.Trim().TrimStart('.')).ToArray();
            if (!converted.Contains(extension, StringComparer.OrdinalIgnoreCase))
            {
                return "Electronic";
            }
            return string.Equals(extension, "txt", StringComparison.OrdinalIgnoreCase) ? "Text" : "Image";
        }
    }
}
