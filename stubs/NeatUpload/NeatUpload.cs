// Stands in for Brettle.Web.NeatUpload (the upload controls and their HTTP module): the file field
// takes the file ASP.NET has parsed into the request's files, and moves it where the page says.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Brettle.Web.NeatUpload
{
    /// <summary>What MoveTo does when the target file exists.</summary>
    public enum MoveToOptions
    {
        None,
        Overwrite
    }

    /// <summary>Settings of the upload storage, e.g. "tempDirectory".</summary>
    public class StorageConfig
    {
        private readonly Dictionary<string, string> m_values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string this[string key]
        {
            get { string value; return m_values.TryGetValue(key, out value) ? value : null; }
            set { m_values[key] = value; }
        }
    }

    /// <summary>A file field; after a post its file is in the request's files under the field's name.</summary>
    public class InputFile : WebControl
    {
        private readonly StorageConfig m_storageConfig = new StorageConfig();

        public InputFile()
            : base(HtmlTextWriterTag.Input)
        {
        }

        public StorageConfig StorageConfig
        {
            get { return m_storageConfig; }
        }

        private HttpPostedFile PostedFile
        {
            get { return Page == null || Page.Request.Files == null ? null : Page.Request.Files[UniqueID]; }
        }

        public bool HasFile
        {
            get { return PostedFile != null && PostedFile.ContentLength > 0; }
        }

        /// <summary>The name of the file on the sender's machine, without its folder.</summary>
        public string FileName
        {
            get { return PostedFile == null ? null : Path.GetFileName(PostedFile.FileName.Replace('\\', '/')); }
        }

        public string ContentType
        {
            get { return PostedFile == null ? null : PostedFile.ContentType; }
        }

        /// <summary>Saves the uploaded file at the path.</summary>
        public void MoveTo(string path, MoveToOptions options)
        {
            if (File.Exists(path))
            {
                if (options != MoveToOptions.Overwrite)
                {
                    throw new IOException("The file " + path + " exists.");
                }
                File.Delete(path);
            }
            PostedFile.SaveAs(path);
        }

        protected override void OnPreRender(EventArgs e)
        {
            // a file can only be posted in a multipart form
            if (Page != null && Page.Form != null)
            {
                Page.Form.Enctype = "multipart/form-data";
            }
            base.OnPreRender(e);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "file");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            base.AddAttributesToRender(writer);
        }
    }

    /// <summary>Where the upload's progress is shown; the request's upload runs to its end at once here.</summary>
    public class ProgressBar : WebControl
    {
        public ProgressBar()
            : base(HtmlTextWriterTag.Div)
        {
        }
    }

    /// <summary>
    /// The upload module: ASP.NET itself parses the posted files into the request's files, so
    /// the module has nothing more to do.
    /// </summary>
    public class UploadHttpModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
        }

        public void Dispose()
        {
        }
    }
}
