/*
 * Builds two cached lists of OCR language entries from the "OCRLanguages" string resource, one in
 * the current UI culture and one in English. GetIETFTag uses these lists to find a language's IETF
 * tag by name, trying the localized list before the English one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Obnevio.WebAccess.Resources
{
    static public class OCRLocalizationUtil
    {
        static private List<OCRLanguage> m_languages;
        static private List<OCRLanguage> m_languagesEn;

        static public List<OCRLanguage> Languages
        {
            get
            {
                try
                {
                    if (m_languages == null)
                    {
                        // The value is split on each newline character and on tabs, with empty
                        // pieces dropped, and each piece becomes one entry. If the resource is
                        // missing, GetString returns the key itself, which has no comma, so
                        // OCRLanguage throws.
                        m_languages = StringTable.GetString("OCRLanguages").Split((Environment.NewLine + "\t").ToCharArray(),
                            StringSplitOptions.RemoveEmptyEntries).Select(x => new OCRLanguage(x)).ToList();
                    }
                }
                catch (Exception)
                {
                    // On any failure an empty, non-null list is cached, so the lookup is not tried
                    // again on later calls.
                    m_languages = new List<OCRLanguage>();
                }

                return m_languages;
            }
        }

        static public List<OCRLanguage> LanguagesInEnglish
        {
            get
            {
                try
                {
                    if (m_languagesEn == null)
                    {
                        m_languagesEn = StringTable.GetString("OCRLanguages", "en").Split((Environment.NewLine + "\t").ToCharArray(),
                            StringSplitOptions.RemoveEmptyEntries).Select(x => new OCRLanguage(x)).ToList();
                    }
                }
                catch (Exception)
                {
                    m_languagesEn = new List<OCRLanguage>();
                }

                return m_languagesEn;
            }
        }

        static public string GetIETFTag(string inLanguage)
        {
            // Names are compared ignoring case, and the name can arrive in either the user's
            // language or English. If neither list matches, the result is an empty string.
            OCRLanguage curRule = Languages.FirstOrDefault(x => string.Equals(inLanguage, x.Language, StringComparison.InvariantCultureIgnoreCase));
            if (curRule == null)
            {
                curRule = LanguagesInEnglish.FirstOrDefault(x => string.Equals(inLanguage, x.Language, StringComparison.InvariantCultureIgnoreCase));
            }
            if (curRule != null)
            {
                return curRule.IETFTag;
            }
            return "";
        }
    }

    public class OCRLanguage
    {
        public string Language;
        public string IETFTag;

        /// <summary>
        /// Expects a "name,tag" line and uses only the first two comma-separated fields. A line
        /// without a comma makes the index 1 access throw.
        /// </summary>
        public OCRLanguage(string values)
        {
            Language = values.Split(",".ToCharArray())[0].TrimEnd(Environment.NewLine.ToCharArray());
            IETFTag = values.Split(",".ToCharArray())[1].TrimEnd(Environment.NewLine.ToCharArray());
        }
    }
}
