/*
 * Edits the user's OCR settings for the repository named in the "db" query string. On the first
 * load the drop-down lists are filled and every control takes its saved value. On every load,
 * postbacks included, labels are set and each dependent control's Enabled state is derived from
 * the checkboxes it depends on. Checkboxes that gate other controls get an onclick handler that
 * calls a client function named from this control's ClientID plus "_updateDisabled()".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public partial class OCRSettings : System.Web.UI.UserControl
    {
        /// <summary>
        /// The first seven entries of the language list form the common group shown above the
        /// separator, and the rest follow below it; each group is sorted by language name.
        /// </summary>
        private static readonly int COMMON_LANGUAGES = 7;
        protected override void OnLoad(EventArgs e)
        {
            // Lists are built and the saved settings applied on the first load only, so a
            // postback keeps what was posted.
            base.OnLoad(e);

            string repName = Request.QueryString["db"];
            ConnectionManager mgr = WebAccessSession.GetSessionObject().ConnectionManager;
            UserSettings settings = mgr.GetUserSettings(mgr.GetRepositoryByName(repName));

            // PopulateLists must run before any SelectedValue assignment, since the selections can
            // only match items it adds.
            if (!IsPostBack)
            {
                // populate lists and selection
                PopulateLists(settings);

                // OCR Optimization
                OcrOptimizationList.SelectedValue = settings.Ocr_Optimization.ToString();
            }

            // De-columnize
            DecolumnizeCheck.Text = StringTable.GetString("DECOLUMNIZE");
            if (!IsPostBack)
                DecolumnizeCheck.Checked = settings.Ocr_Decolumnize;

            // Perform Image Enhancement
            ImageEnhancementCheck.Text = StringTable.GetString("PERFORM_IMAGE_ENHANCEMENT");
            if (!IsPostBack)
                ImageEnhancementCheck.Checked = settings.Ocr_PerformImageEnhancement;
            // Enabled states are recomputed from the current Checked values on every request, so
            // after a postback they follow the posted checkboxes rather than the saved settings.
            ImageEnhancementPanel.Enabled = ImageEnhancementCheck.Checked;
            // Prefixing the client function with ClientID ties each instance of this control to
            // its own script function.
            ImageEnhancementCheck.Attributes["onclick"] = this.ClientID + "_updateDisabled();";

            // Deskew Images
            DeskewImageCheck.Text = StringTable.GetString("DESKEW_IMAGE");
            if (!IsPostBack)
                DeskewImageCheck.Checked = settings.Ocr_Deskew;

            // Speckle Removal
            DespeckleImageCheck.Text = StringTable.GetString("DESPECKLE_IMAGE");
            if (!IsPostBack)
                DespeckleImageCheck.Checked = settings.Ocr_Despeckle;
            DespeckleImageCheck.Attributes["onclick"] = this.ClientID + "_updateDisabled();";
            
            if (!IsPostBack)
                SpeckleSizeList.SelectedValue = settings.Ocr_SpeckleSize.ToString();
            // The speckle size list needs both enhancement and despeckle checked; with enhancement
            // on and despeckle off it is disabled.
            SpeckleSizeList.Enabled = ImageEnhancementCheck.Checked && DespeckleImageCheck.Checked;

            // Rotate Image
            RotateImageCheck.Text = StringTable.GetString("ROTATE_IMAGE");
            if (!IsPostBack)
                RotateImageCheck.Checked = settings.Ocr_RotateImage;
            RotateImageCheck.Attributes["onclick"] = this.ClientID + "_updateDisabled();";
            
            ImageRotationAuto.Text = StringTable.GetString("AUTOMATICALLY");
            // A rotation type of 0 means automatic. Any other value, such as 180, checks the
            // amount radio instead, and the saved value then selects "180" in the amount list.
            if (!IsPostBack)
                ImageRotationAuto.Checked = settings.Ocr_RotationType == 0;
            ImageRotationAuto.Enabled = ImageEnhancementCheck.Checked && RotateImageCheck.Checked;
            ImageRotationAuto.Attributes["onclick"] = this.ClientID + "_updateDisabled();";

            ImageRotationAmount.Text = StringTable.GetString("IMAGE_ROTATION_AMOUNT_PROMPT");
            if (!IsPostBack)
                ImageRotationAmount.Checked = (settings.Ocr_RotationType != 0);
            ImageRotationAmount.Enabled = ImageEnhancementCheck.Checked && RotateImageCheck.Checked;
            ImageRotationAmount.Attributes["onclick"] = this.ClientID + "_updateDisabled();";

            // A type of 0 matches no item in the 90/180/270 list, so the selection is made only
            // when a rotation amount is saved.
            if (!IsPostBack && settings.Ocr_RotationType != 0)
                ImageRotationAmountList.SelectedValue = settings.Ocr_RotationType.ToString();
            // The amount list is enabled only when enhancement, rotation and the amount radio are
            // all checked, one condition more than the radios themselves.
            ImageRotationAmountList.Enabled = ImageEnhancementCheck.Checked && RotateImageCheck.Checked && ImageRotationAmount.Checked;
                        
            // Line Removal
            LineRemovalHorizontalCheck.Text = StringTable.GetString("LINE_REMOVAL_HORIZONTAL");
            if (!IsPostBack)
                LineRemovalHorizontalCheck.Checked = settings.Ocr_HorizLineRemoval;
            LineRemovalHorizontalCheck.Enabled = ImageEnhancementCheck.Checked;

            LineRemovalVerticalCheck.Text = StringTable.GetString("LINE_REMOVAL_VERTICAL");
            if (!IsPostBack)
                LineRemovalVerticalCheck.Checked = settings.Ocr_VertLineRemoval;
            LineRemovalVerticalCheck.Enabled = ImageEnhancementCheck.Checked;

        }

        /// <summary>
        /// Populate the language, speckle size, optimization and rotation lists with usersettings data
        /// </summary>
        /// <param name="settings">the current User Settings object</param>
        protected void PopulateLists(UserSettings settings)
        {
            // clear the language list
            this.LanguageList.Items.Clear();

            List<Obnevio.WebAccess.Resources.OCRLanguage> languages = Obnevio.WebAccess.Resources.OCRLocalizationUtil.Languages;
            string savedLanguageName = settings["[OCR]Language"];
            // When no IETF tag is saved, it is looked up from the saved language name, so older
            // settings that hold only a name can still be matched.
            string savedLanguageIETF = String.IsNullOrWhiteSpace(settings["[OCR]LanguageIETF"]) ? Obnevio.WebAccess.Resources.OCRLocalizationUtil.GetIETFTag(savedLanguageName) : settings["[OCR]LanguageIETF"];
            // The value to match has the same "Name,tag" form as the list item values, for example
            // "English,en".
            string lookForVal = String.Format("{0},{1}", savedLanguageName, savedLanguageIETF);
            bool foundLanguage = false;
            string itemVal;
            foreach (Obnevio.WebAccess.Resources.OCRLanguage lang in languages.Take(COMMON_LANGUAGES).OrderBy(x => x.Language))
            {
                itemVal = lang.Language + "," + lang.IETFTag;
                this.LanguageList.Items.Add(new ListItem(lang.Language, itemVal));
                // The first match wins, either on the exact "Name,tag" value or on the tag alone
                // ignoring case, so a saved tag of "EN" selects the item tagged "en".
                if (!foundLanguage)
                {
                    // Check for possible exact match
                    if (String.Equals(itemVal, lookForVal) ||
                        String.Equals(lang.IETFTag, savedLanguageIETF, StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.LanguageList.SelectedValue = itemVal;
                        foundLanguage = true;
                    }
                }
            }

            // The separator is an ordinary item with value "-------", placed between the common
            // and the remaining languages.
            LanguageList.Items.Add(new ListItem("———————", "-------"));

            foreach (Obnevio.WebAccess.Resources.OCRLanguage lang in languages.Skip(COMMON_LANGUAGES).OrderBy(x => x.Language))
            {
                itemVal = lang.Language + "," + lang.IETFTag;
                this.LanguageList.Items.Add(new ListItem(lang.Language, lang.Language + "," + lang.IETFTag));
                if (!foundLanguage)
                {
                    // Check for possible exact match
                    if (String.Equals(itemVal, lookForVal) ||
                        String.Equals(lang.IETFTag, savedLanguageIETF, StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.LanguageList.SelectedValue = itemVal;
                        foundLanguage = true;
                    }
                }
            }
            // With no match in either group, the language tagged "en" is selected; if the list has
            // none, the literal "English,en" is used.
            if (!foundLanguage)
            {
                Obnevio.WebAccess.Resources.OCRLanguage defaultLang = languages.FirstOrDefault(x => String.Equals("en", x.IETFTag, StringComparison.InvariantCultureIgnoreCase));
                this.LanguageList.SelectedValue = (defaultLang == null) ? "English,en" : String.Format("{0},{1}", defaultLang.Language, defaultLang.IETFTag);
            }

            // 1-10
            SpeckleSizeList.Items.Clear();
            // Item text and value are both the number, so a saved speckle size of 3 selects "3".
            for (int i = 1; i <= 10; i++)
            {
                SpeckleSizeList.Items.Add(new ListItem(i.ToString()));
            }

            this.OcrOptimizationList.Items.Clear();
            // The values 0, 1 and 2 are what the saved Ocr_Optimization is matched against through
            // its ToString().
            this.OcrOptimizationList.Items.Add(new ListItem("Speed", "0"));
            this.OcrOptimizationList.Items.Add(new ListItem("Balance", "1"));
            this.OcrOptimizationList.Items.Add(new ListItem("Accuracy", "2"));

            // Rotation amounts in degrees
            this.ImageRotationAmountList.Items.Clear();
            // The values in degrees are what a nonzero saved rotation type is matched against.
            this.ImageRotationAmountList.Items.Add(new ListItem("90°", "90"));
            this.ImageRotationAmountList.Items.Add(new ListItem("180°", "180"));
            this.ImageRotationAmountList.Items.Add(new ListItem("270°", "270"));
        }

    }
}
