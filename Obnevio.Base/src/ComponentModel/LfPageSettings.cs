namespace Obnevio.UI.Printing
{
    using System;
    using System.Drawing.Printing;
    using System.Xml;
    using Obnevio.Serialization;

    /// <summary>
    /// The page settings a document is printed with, kept with the document. Until they are
    /// set, they are asked for (RequestDefaultPageSettings) when first needed; what was read from
    /// the document's XML is applied to them then.
    /// <c>&lt;PageSettings Landscape PaperName PaperWidth PaperHeight MarginLeft MarginRight MarginTop MarginBottom/&gt;</c>
    /// </summary>
    public class LfPageSettings
    {
        public const string XmlElementName = "PageSettings";

        private PageSettings pageSettings;
        private XmlElement storedSettings;

        /// <summary>
        /// Asks for the default page settings (in Value) when none are set.
        /// </summary>
        public event EventHandler<RequestEventArgs<PageSettings>> RequestDefaultPageSettings;

        public PageSettings PageSettings
        {
            get
            {
                if (this.pageSettings == null)
                {
                    RequestEventArgs<PageSettings> args = new RequestEventArgs<PageSettings>(null);
                    if (this.RequestDefaultPageSettings != null)
                    {
                        this.RequestDefaultPageSettings(this, args);
                    }
                    this.pageSettings = args.Value ?? new PageSettings();
                    if (this.storedSettings != null)
                    {
                        Apply(this.storedSettings, this.pageSettings);
                        this.storedSettings = null;
                    }
                }
                return this.pageSettings;
            }
            set
            {
                this.pageSettings = value;
                this.storedSettings = null;
            }
        }

        /// <summary>
        /// Writes the settings that are set or were read; nothing when there are none.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (this.storedSettings != null)
            {
                this.storedSettings.WriteTo(writer);
            }
            else if (this.pageSettings != null)
            {
                PageSettings settings = this.pageSettings;
                writer.WriteStartElement(XmlElementName);
                XmlUtility.WriteAttributeString(writer, "Landscape", settings.Landscape);
                writer.WriteAttributeString("PaperName", settings.PaperSize.PaperName);
                XmlUtility.WriteAttributeString(writer, "PaperWidth", settings.PaperSize.Width);
                XmlUtility.WriteAttributeString(writer, "PaperHeight", settings.PaperSize.Height);
                XmlUtility.WriteAttributeString(writer, "MarginLeft", settings.Margins.Left);
                XmlUtility.WriteAttributeString(writer, "MarginRight", settings.Margins.Right);
                XmlUtility.WriteAttributeString(writer, "MarginTop", settings.Margins.Top);
                XmlUtility.WriteAttributeString(writer, "MarginBottom", settings.Margins.Bottom);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads the settings when the reader is on them; otherwise leaves the reader alone.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            if (reader.IsStartElement(XmlElementName))
            {
                XmlDocument document = new XmlDocument();
                this.storedSettings = (XmlElement)document.ReadNode(reader);
                this.pageSettings = null;
                reader.MoveToContent();
            }
        }

        private static void Apply(XmlElement element, PageSettings settings)
        {
            settings.Landscape = XmlUtility.GetAttributeAsBoolean(element, "Landscape", settings.Landscape);
            int width = Int(element, "PaperWidth", 0);
            int height = Int(element, "PaperHeight", 0);
            if (width > 0 && height > 0)
            {
                settings.PaperSize = new PaperSize(element.GetAttribute("PaperName"), width, height);
            }
            settings.Margins = new Margins(
                Int(element, "MarginLeft", settings.Margins.Left),
                Int(element, "MarginRight", settings.Margins.Right),
                Int(element, "MarginTop", settings.Margins.Top),
                Int(element, "MarginBottom", settings.Margins.Bottom));
        }

        private static int Int(XmlElement element, string name, int defaultValue)
        {
            int value;
            return int.TryParse(element.GetAttribute(name), out value) ? value : defaultValue;
        }
    }
}
