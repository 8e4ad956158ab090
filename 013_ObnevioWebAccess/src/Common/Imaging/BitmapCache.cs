using System;
using System.IO;
using System.Web.SessionState;
using DocumentProcessor91;
using LFSO91Lib;
using Obnevio.Imaging;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Common.Imaging
{
    /// <summary>
    /// The page images a session has rendered, kept as PNG files in a folder of the session under
    /// the temp directory, one file a page, version, rotation and scale.
    /// </summary>
    public class BitmapCache : IDisposable
    {
        private const string SessionKey = "Obnevio.WebAccess.Common.Imaging.BitmapCache";
        private readonly string m_directory;

        private BitmapCache(string directory)
        {
            m_directory = directory;
        }

        /// <summary>
        /// The cache of the session, created on first use.
        /// </summary>
        public static BitmapCache GetCache(HttpSessionState session)
        {
            lock (session.SyncRoot)
            {
                BitmapCache cache = session[SessionKey] as BitmapCache;
                if (cache == null)
                {
                    cache = new BitmapCache(Path.Combine(Path.Combine(Configuration.GetTempDirectoryPath(), "BitmapCache"), session.SessionID));
                    session[SessionKey] = cache;
                }
                return cache;
            }
        }

        public bool PrepareCache(WebAccessSession session, string repositoryName, string pageId, int rotation, int scale, LFDocumentPages pages, LFPage page, string searchHandle, long ticks, Document_Format format)
        {
            return PrepareCache(session, repositoryName, pageId, 0, rotation, scale, pages, page, searchHandle, ticks, format);
        }

        /// <summary>
        /// Renders the page at the scale (in percent) and rotation unless it is cached already.
        /// Returns true when the stored image could not be read (an invalid image).
        /// </summary>
        public bool PrepareCache(WebAccessSession session, string repositoryName, string pageId, int version, int rotation, int scale, LFDocumentPages pages, LFPage page, string searchHandle, long ticks, Document_Format format)
        {
            string path = EntryPath(repositoryName, pageId, version, rotation, scale * 100);
            try
            {
                Render(path, pages, page, rotation, scale * 100);
                return false;
            }
            catch (ArgumentException)
            {
                return true;
            }
        }

        /// <summary>
        /// The file of the page image at the scale (in hundredths of a percent) and rotation,
        /// rendered first when it is not cached yet.
        /// </summary>
        public string GetBitmapCacheEntryPath(string repositoryName, string searchToken, int rotation, int scale, int documentId, int pageNumber, string searchText, long ticks)
        {
            LFDocumentPages pages = WebAccessSession.GetSessionObject().GetPages(repositoryName, documentId);
            LFPage page = pages[pageNumber];
            string path = EntryPath(repositoryName, ((ILFPage)page).PageID, 0, rotation, scale);
            Render(path, pages, page, rotation, scale);
            return path;
        }

        /// <summary>
        /// Deletes the session's images.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists(m_directory))
            {
                Directory.Delete(m_directory, true);
            }
        }

        private string EntryPath(string repositoryName, string pageId, int version, int rotation, int scale)
        {
            string name = string.Format("{0}_{1}_{2}_{3}_{4}.png", Uri.EscapeDataString(repositoryName ?? string.Empty), pageId, version, ((rotation % 360) + 360) % 360, scale);
            return Path.Combine(m_directory, name);
        }

        private static void Render(string path, LFDocumentPages pages, LFPage page, int rotation, int scale)
        {
            if (File.Exists(path))
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));

            DocumentExporterClass exporter = new DocumentExporterClass();
            pages.UnmarkAllPages();
            pages.MarkPage(page);
            exporter.AddSourcePages(pages);
            pages.UnmarkAllPages();
            exporter.Format = Document_Format.IMG_PNG;
            exporter.Scale = scale;
            byte[] data = (byte[])exporter.Export();

            using (LfiBitmapSource image = new LfiWriteableBitmap(data))
            using (LfiBitmapSource rotated = new LfiRotatedBitmap(image, rotation, LfiRotationOptions.DefaultQualityRotation))
            {
                string part = path + "." + Guid.NewGuid().ToString("N");
                using (FileStream file = File.Create(part))
                {
                    new LfiBitmapEncoder(LfiContainerFormat.Png) { Frames = { new LfiBitmapFrame(rotated) } }.Save(file);
                }
                // another request may have rendered the same page meanwhile
                if (!File.Exists(path))
                {
                    File.Move(part, path);
                }
                else
                {
                    File.Delete(part);
                }
            }
        }
    }
}
