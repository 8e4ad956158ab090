/*
 * Fills and pre-sets the image export options panel from the user's saved settings. On every load,
 * OnLoad sets the captions of the check boxes. On the first request only, it fills the format and
 * quality lists and then copies the stored values onto the controls; on postbacks, view state
 * keeps the lists and the user's choices. The settings object must be handed in through
 * UserSettings before the first load, because LoadValues reads from it. JPEGQuality also reads
 * from it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public class ExportImages : System.Web.UI.UserControl
    {
        /// <summary>
        /// Holds the settings object supplied from outside. Neither LoadValues nor JPEGQuality
        /// checks it for null.
        /// </summary>
        Common.UserSettings.UserSettings m_userSettings;
        protected HtmlSelect ImageFormatSelect;
        protected CheckBox IncludeRedactionsCheck;
        protected CheckBox IncludeAnnotationsCheck;
        protected CheckBox ExportAsMultipageTIFFCheck;
        protected CheckBox PDFAnnotationsCheck;
        protected CheckBox ExportImagePDFA;
        protected CheckBox UsePDFLosslessModeCheck;
        protected HtmlSelect ImageQualitySelect;
        protected CheckBox ConfirmMultiImageExportPages;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Captions are set on every request, postback or not, before the first-load branch
            // below.
            IncludeRedactionsCheck.Text = Resources.StringTable.GetString("INCLUDE_REDACTIONS_ON_EXPORTED_IMAGES");
            IncludeAnnotationsCheck.Text = Resources.StringTable.GetString("INCLUDE_ANNOTATIONS_ON_EXPORTED_IMAGES");
            ExportAsMultipageTIFFCheck.Text = Resources.StringTable.GetString("EXPORT_MULTIPLE_AS_MULTIPAGE_TIFF");
            PDFAnnotationsCheck.Text = Resources.StringTable.GetString("CONVERT_ANNOTATIONS_INTO_PDF_ANNOTATIONS");
            ExportImagePDFA.Text = Resources.StringTable.GetString("CREATE_AS_PDF_A");
            ConfirmMultiImageExportPages.Text = Resources.StringTable.GetString("HIDE_PAGE_SELECTION_FOR_MULTI_DOCUMENT_IMAGE_EXPORT");
            UsePDFLosslessModeCheck.Text = Resources.StringTable.GetString("USE_LOSSLESS_PDF_MSG");



            // The lists are built only on the first load; on a postback the HtmlSelect items are
            // restored from view state.
            if (!Page.IsPostBack)
            {
                LoadInputs();
                LoadValues();
            }

        }

        /// <summary>
        /// Each format item's value is its image format enum cast to an integer and written as
        /// text. The quality items use fixed values ordered highest first. LoadValues selects an
        /// item by matching a saved string against these values, so saved values must use the same
        /// text.
        /// </summary>
        protected void LoadInputs()
        {
            ImageFormatSelect.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_FORMAT_PDF"), ((int)LFSO91Lib.ELFImageFormat.ELFImagePDFCompressed).ToString()));
            ImageFormatSelect.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_FORMAT_TIFFLZW"), ((int)LFSO91Lib.ELFImageFormat.ELFImageTIFFLZW).ToString()));
            ImageFormatSelect.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_FORMAT_TIFFG4"), ((int)LFSO91Lib.ELFImageFormat.ELFImageTIFFG4).ToString()));
            ImageFormatSelect.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_FORMAT_BMP"), ((int)LFSO91Lib.ELFImageFormat.ELFImageBM).ToString()));
            ImageFormatSelect.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_FORMAT_PNG"), ((int)LFSO91Lib.ELFImageFormat.ELFImagePNG).ToString()));
            ImageFormatSelect.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_FORMAT_2_COLOR_PNG"), ((int)LFSO91Lib.ELFImageFormat.ELFImage2ColorPNG).ToString()));
            ImageFormatSelect.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_FORMAT_JPEG"), ((int)LFSO91Lib.ELFImageFormat.ELFImageJPEG).ToString()));
            ImageFormatSelect.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_FORMAT_TIFFJPEG"), ((int)LFSO91Lib.ELFImageFormat.ELFImageTIFFJPEG).ToString()));
            // These strings are what the ExportImageMaxBitDepth setting is compared against. "32"
            // is also the default that LoadValues falls back to.
            ImageQualitySelect.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_QUALITY_HIGHEST"), "32"));
            ImageQualitySelect.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_QUALITY_HIGH"), "24"));
            ImageQualitySelect.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_QUALITY_MEDIUM"), "8"));
            ImageQualitySelect.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_QUALITY_LOW"), "4"));
            ImageQualitySelect.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_QUALITY_LOWEST"), "1"));
        }

        /// <summary>
        /// Relies on LoadInputs having run first, so that the values assigned to both lists have
        /// items to match.
        /// </summary>
        protected void LoadValues()
        {

            string format = m_userSettings["[SETTINGS]ExportImageFormat"];
            // Only a missing setting falls back to compressed PDF; an empty stored string is
            // passed through unchanged. The quality setting below treats empty as missing.
            if (format == null)
            {
                format = ((int)LFSO91Lib.ELFImageFormat.ELFImagePDFCompressed).ToString();
            }

            ImageFormatSelect.Value = format;

            string quality = m_userSettings["[SETTINGS]ExportImageMaxBitDepth"];
            // Null and empty both become "32", the first and highest quality item.
            if (string.IsNullOrEmpty(quality))
            {
                quality = "32";
            }

            ImageQualitySelect.Value = quality;

            // These four boxes are checked unless the stored text is exactly "0", so a missing
            // (null) setting leaves them checked.
            IncludeRedactionsCheck.Checked = !string.Equals(m_userSettings["[SETTINGS]ExportImageIncludeRedacts"], "0");
            IncludeAnnotationsCheck.Checked = !string.Equals(m_userSettings["[SETTINGS]ExportImageIncludeAnnotations"], "0");
            ExportAsMultipageTIFFCheck.Checked = !string.Equals(m_userSettings["[SETTINGS]ExportImageMultipageTiff"], "0");
            PDFAnnotationsCheck.Checked = !string.Equals(m_userSettings["[SETTINGS]ExportImageConvertPdfAnnotations"], "0");
            // These two are checked only when Common.StringUtil.IsYesTrueOrOne accepts the stored
            // text. Unlike the boxes above, they do not default to on.
            ExportImagePDFA.Checked = Common.StringUtil.IsYesTrueOrOne( m_userSettings["[SETTINGS]ExportImagePdfA"]);
            UsePDFLosslessModeCheck.Checked =  Common.StringUtil.IsYesTrueOrOne(m_userSettings["[SETTINGS]ExportImagePdfLossless"]);
            // Checked only for the exact text "1"; null or any other value leaves it unchecked.
            ConfirmMultiImageExportPages.Checked = string.Equals(m_userSettings["[HIDDENDIALOGS]ConfirmMultiImageExportPage"], "1");

            // PDF/A overrides lossless mode. If both ExportImagePdfA and ExportImagePdfLossless
            // are saved as on, the lossless box still ends up unchecked and disabled.
            if (ExportImagePDFA.Checked)
            {
                UsePDFLosslessModeCheck.Checked = false;
                UsePDFLosslessModeCheck.Enabled = false;
            }
        }

        public Common.UserSettings.UserSettings UserSettings
        {
            get { return m_userSettings; }
            set { m_userSettings = value; }
        }

        /// <summary>
        /// Passes straight through to the settings object, so it can be read only after
        /// UserSettings has been assigned.
        /// </summary>
        public int JPEGQuality
        {
            get
            {
                return m_userSettings.JPEGCompressionQuality;
            }
        }
    }
}
