using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Globalization;
using System.Web.UI.HtmlControls;
using System.Threading;

namespace WebAdmin
{
    /// <summary>
    /// Reads the enabled interface languages from the registry once per instance and maps them to
    /// and from browser culture names, with special handling for the Chinese names.
    /// </summary>
    public class LanguageHelper
    {
        public string[] m_installedLanguages;
        public string[] InstalledLanguages
        {
            get
            {
                // Empty results are replaced by "EN" below, so after the first call this field is
                // never null and the registry is not read again by this instance.
                if (m_installedLanguages == null) // only fetch the list from registry once per helper instance, and then reuse the stored info
                {
                    //this next block will import all the intalled language names from the registry - it will store a list of all languages ISO code installed for the Webadmin /n for example : EN,FR,CZ , etc.
                    List<string> installedLanguages = ReadInstalledLanguagesFromRegistry();
                    // if there is not language registry subkey or nothing stored inside <- Defualt value is null retturned from ReaDInstalledLanguagesFromRegistry() in this case
                    if (installedLanguages == null || installedLanguages.Count == 0)
                    {
                        // A missing registry key, missing version subkey or no enabled values all
                        // end here, so the list always holds at least one entry.
                        installedLanguages = new List<string>();
                        installedLanguages.Add("EN"); // ADD DEFUALT LANGUAGE
                    }
                    m_installedLanguages = installedLanguages.ToArray();
                    // store the usable data in an array variable used by the language parser dropdown
                }
                return m_installedLanguages;
            }
        }
        /// <summary>
        /// Rebuilds the dropdown from scratch. Each installed language becomes one item: its
        /// display name as text and a specific culture name as value.
        /// </summary>
        public void PopulateLanguageDropDown(HttpRequest request, HtmlSelect dropdown) // allows us to build the language menu on the login page
        {
            dropdown.Items.Clear();
            CultureInfo ci = Thread.CurrentThread.CurrentUICulture;
            string currentLanguage = ci.Name;

            // Item order follows the registry value order, not any sort.
            foreach (string lang in InstalledLanguages) // run a foreach operation with each Language name for each installed Webadmin language we made in the ReUadInstalledLanguagesFromRegistry
            {
                // we need this little trick for chiense language reasons
                string replacingLang = lang;
                // The resource names zh-hans and zh-hant also have to match culture names that use
                // the zh-chs or zh-cht form, so both spellings are tested.
                if (System.String.Equals(lang, "zh-hans", StringComparison.InvariantCultureIgnoreCase))
                {
                    replacingLang = "zh-chs";
                }
                else if (System.String.Equals(lang, "zh-hant", StringComparison.InvariantCultureIgnoreCase))
                {
                    replacingLang = "zh-cht";
                }
                bool match = false;
                // Prefix test without case, so a current culture of "fr-CA" matches the installed
                // "FR".
                if (currentLanguage.ToUpper(CultureInfo.InvariantCulture).StartsWith(lang.ToUpper(CultureInfo.InvariantCulture)) || currentLanguage.ToUpper(CultureInfo.InvariantCulture).StartsWith(replacingLang.ToUpper(CultureInfo.InvariantCulture)))
                {
                    match = true;
                }

                if (match)
                {
                    // The language the page is showing keeps the exact current culture as its
                    // value, so the selected entry does not jump to another region.
                    dropdown.Items.Add(new System.Web.UI.WebControls.ListItem(GetLanguageName(lang), currentLanguage));
                }
                else
                {
                    dropdown.Items.Add(new System.Web.UI.WebControls.ListItem(GetLanguageName(lang), GetSpecificCultureName(lang, request)));
                }
            }
        }

        /// <summary>
        /// Walks the browser's Accept-Language list in order and returns the specific culture of
        /// the first entry with an installed language; otherwise the specific culture for "EN".
        /// </summary>
        public string FindDefaultLanguage(HttpRequest request) // get the defualt language associated with the userlanuages(the browser captured language) and the installed language
        {
            string langName = CultureInfo.CreateSpecificCulture("EN").Name;
            if (request.UserLanguages == null || request.UserLanguages.Length == 0) { return langName; }
            string[] userLanguages = request.UserLanguages;

            foreach (string lang1 in userLanguages)
            {
                // Drops the quality suffix, for example "de-DE;q=0.8" becomes "de-DE".
                string lang = lang1.Contains(";") ? lang1.Substring(0, lang1.IndexOf(';')) : lang1;

                // quite the loop if a correct language is found
                int found = GetCurrentLanguageIndex(lang);
                if (found >= 0)
                {
                    // CreateSpecificCulture turns a neutral entry such as "fr" into a specific one
                    // such as "fr-FR", so the result always names a region.
                    langName = CultureInfo.CreateSpecificCulture(lang).Name;
                    break;
                }
            }

            return langName;
        }

        /// <returns>Returns -1 if not found</returns>
        public int GetCurrentLanguageIndex(string currentLangName)
        {
            // Returns the position in InstalledLanguages of the first language whose name, or
            // alternate Chinese name, prefixes the given culture name without case.
            int ret = -1;
            int index = 0;
            foreach (string lang in this.InstalledLanguages)
            {
                string langnameToCompare = lang;
                bool isChinese = lang.ToLower(CultureInfo.InvariantCulture).StartsWith("zh-");
                if (System.String.Equals(lang, "zh-hans", StringComparison.InvariantCultureIgnoreCase))
                {
                    langnameToCompare = "zh-chs";
                }
                else if (System.String.Equals(lang, "zh-hant", StringComparison.InvariantCultureIgnoreCase))
                {
                    langnameToCompare = "zh-cht";
                }
                if (currentLangName.ToUpper(CultureInfo.InvariantCulture).StartsWith(lang.ToUpper(CultureInfo.InvariantCulture))
                    || currentLangName.ToUpper(CultureInfo.InvariantCulture).StartsWith(langnameToCompare.ToUpper(CultureInfo.InvariantCulture)))
                {
                    ret = index;
                    break;
                }

                // A browser sending zh-CN or zh-HK matches neither zh-chs nor zh-hans by prefix,
                // so the usual region for each script is tested as well.
                if (isChinese)
                {
                    // for zh-CN, we also want to do a match when the user chooses it from zh-CN, which is correct, but our language resx is zh-CHS
                    string langnameToCompare2 = "";
                    if (lang.ToUpper(CultureInfo.InvariantCulture) == "ZH-CHS" || lang.ToUpper(CultureInfo.InvariantCulture) == "ZH-HANS")
                    {
                        langnameToCompare2 = "zh-CN";
                    }
                    else if (lang.ToUpper(CultureInfo.InvariantCulture) == "ZH-CHT" || lang.ToUpper(CultureInfo.InvariantCulture) == "ZH-HANT")
                    {
                        langnameToCompare2 = "zh-HK";
                    }

                    // For a zh- entry outside the four known forms this stays an empty string,
                    // so no region comparison is made for such an entry.
                    if (langnameToCompare2.Length > 0 && currentLangName.ToUpper(CultureInfo.InvariantCulture).StartsWith(langnameToCompare2.ToUpper(CultureInfo.InvariantCulture)))
                    {
                        ret = index;
                        break;
                    }
                }
                index++;
            }
            return ret;
        }

        /// <summary>
        /// Display names come from the non-localized resources, so each language shows under the
        /// same name whatever the UI culture. Unknown codes fall back to the English name.
        /// </summary>
        private static string GetLanguageName(string lang)
        {
            lang = lang.ToUpper(CultureInfo.InvariantCulture);
            switch (lang) // Simple comparison standard (not a regex pattern comparison)
            {
                case "EN": return WebAdminResources.Properties.NoLocalizationResources.STR_LANGUAGE_EN;
                case "AR": return WebAdminResources.Properties.NoLocalizationResources.STR_LANGUAGE_AR;
                case "ES": return WebAdminResources.Properties.NoLocalizationResources.STR_LANGUAGE_ES;
                case "FR": return WebAdminResources.Properties.NoLocalizationResources.STR_LANGUAGE_FR;
                case "IT": return WebAdminResources.Properties.NoLocalizationResources.STR_LANGUAGE_IT;
                case "KO": return WebAdminResources.Properties.NoLocalizationResources.STR_LANGUAGE_KO;
                case "TR": return WebAdminResources.Properties.NoLocalizationResources.STR_LANGUAGE_TR;
                case "VI": return WebAdminResources.Properties.NoLocalizationResources.STR_LANGUAGE_VI;
                case "EL": return WebAdminResources.Properties.NoLocalizationResources.STR_LANGUAGE_EL;
                case "PT-BR": return WebAdminResources.Properties.NoLocalizationResources.STR_LANGUAGE_PT_BR;
                case "ZH-HANS":
                case "ZH-CHS":
                case "ZH-CN": return WebAdminResources.Properties.NoLocalizationResources.STR_LANGUAGE_ZH;
                case "ZH-HANT":
                case "ZH-CHT":
                case "ZH-HK": return WebAdminResources.Properties.NoLocalizationResources.STR_LANGUAGE_ZHT;
                default: return WebAdminResources.Properties.NoLocalizationResources.STR_LANGUAGE_EN;
            }
        }
        /// <summary>
        /// Chooses the dropdown value for a language that is not current: a browser-listed region
        /// culture for it if there is one, else a default specific culture.
        /// </summary>
        private string GetSpecificCultureName(string lang, HttpRequest request) // gets the proper webadmin specific name
        {
            string[] userLanguages = request.UserLanguages;
            string cultureName = null;
            bool isChinese = lang.ToLower(CultureInfo.InvariantCulture).StartsWith("zh-");
            for (int i = 0; userLanguages != null && i < userLanguages.Length; i++)
            {
                string tempName = userLanguages[i];
                if (tempName.Contains(";"))
                {
                    tempName = tempName.Substring(0, tempName.IndexOf(';'));
                }

                // Only region-qualified entries are considered, because a neutral entry gives no
                // region to pass on.
                if (tempName.Contains("-"))
                {
                    tempName = tempName.ToUpper(CultureInfo.GetCultureInfo("en-us"));
                    if (isChinese)
                    {
                        try
                        {
                            CultureInfo testFortChineseCulture = new CultureInfo(tempName);
                            // Neutral Chinese cultures such as zh-Hans are skipped; only a
                            // specific culture whose parent is this language is taken.
                            if (testFortChineseCulture.IsNeutralCulture)
                            {
                                continue;
                            }
                            if (testFortChineseCulture.Parent != null && testFortChineseCulture.Parent.Name.ToUpper(CultureInfo.InvariantCulture) == lang.ToUpper(CultureInfo.InvariantCulture))
                            {
                                cultureName = tempName;
                                break;
                            }
                        }
                        catch (Exception)
                        {
                            // if the culture name is wrong, CultureInfo will thrown exeception, we should skip this name.
                        }
                    }
                    else if (tempName.StartsWith(lang.ToUpper(CultureInfo.InvariantCulture)))
                    {
                        cultureName = tempName;
                        break;
                    }
                }
            }

            if (cultureName == null)
            {
                // Chinese gets a fixed region, zh-CN for simplified and zh-HK for traditional. A
                // zh- name outside these four stays null.
                if (isChinese) // for chinese make special cases for our given chinese native names if it is unsuccessful
                {
                    if (lang.ToUpper(CultureInfo.InvariantCulture) == "ZH-CHS" || lang.ToUpper(CultureInfo.InvariantCulture) == "ZH-HANS")
                    {
                        cultureName = "zh-CN";
                    }
                    else if (lang.ToUpper(CultureInfo.InvariantCulture) == "ZH-CHT" || lang.ToUpper(CultureInfo.InvariantCulture) == "ZH-HANT")
                    {
                        cultureName = "zh-HK";
                    }
                }
                else // do the normal route for non chinese
                {
                    CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture(lang);
                    cultureName = cultureInfo.Name;
                }
            }
            return cultureName;
        }  // string parser routine for the culture name from the language selection

        /// <summary>
        /// Returns null, not an empty list, when any key along the path is missing, and only values
        /// set to 1 count as installed.
        /// </summary>
        private List<string> ReadInstalledLanguagesFromRegistry()
        {
            List<string> installedLanguages = new List<string>(); // installedlangauges ISO string is created initially
            using (Microsoft.Win32.RegistryKey lfKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Obnevio\\WebAdmin"))
            {
                if (lfKey == null) { return null; }
                // The version subkey name comes from the CurrentVersion value, or from a resource
                // default when that value is absent.
                string currentVersion = lfKey.GetValue("CurrentVersion", WebAdminResources.Properties.NoLocalizationResources.STR_CURRENT_VERSION).ToString(); // str selects version number key property
                using (Microsoft.Win32.RegistryKey subKey = lfKey.OpenSubKey(currentVersion)) // access registry location at current version
                {
                    if (subKey == null) { return null; }
                    using (Microsoft.Win32.RegistryKey languagesKey = subKey.OpenSubKey("Languages")) // access the Languages registry location
                    {
                        if (languagesKey == null) { return null; }
                        string[] valueNames = languagesKey.GetValueNames(); //get all registry key value names
                        for (int i = 0; i < valueNames.Length; i++)
                        {
                            // The cast assumes a DWORD value. A value of any other type throws
                            // here and fails the whole read.
                            if ((int)languagesKey.GetValue(valueNames[i], 0) == 1) //  <- Match the key value with the value number selector
                            {
                                installedLanguages.Add(valueNames[i]); // all found language names are store in the installedlangaues array initially declared
                            }
                        }
                    }
                }
            }
            return installedLanguages;
        }
    }
}
