using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Obnevio.WebAccess.Common
{
    /// <summary>Raised when no valid Web Access licence is installed.</summary>
    public class LicenseException : Exception
    {
        public LicenseException(string message) : base(message) { }
        public LicenseException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// The Web Access licence: the file WebAccess.lic in the install path, issued and signed by the
    /// licensing service. What it grants (repositories, languages, expiry) is read from the file.
    /// </summary>
    public sealed class License
    {
        public const string FileName = "WebAccess.lic";

        readonly XElement m_data;

        License(XElement data)
        {
            m_data = data;
        }

        /// <summary>
        /// Reads the installed licence. Throws <see cref="LicenseException"/> when there is none,
        /// when it cannot be read, when its signature does not verify or when it has expired.
        /// </summary>
        public static License GetLicense()
        {
            string path = Path.Combine(Configuration.GetInstallPath(), FileName);
            if (!File.Exists(path))
            {
                throw new LicenseException("No Web Access licence is installed in " + Configuration.GetInstallPath() + ".");
            }
            XDocument document;
            try
            {
                document = XDocument.Load(path);
            }
            catch (Exception e)
            {
                throw new LicenseException("The Web Access licence could not be read.", e);
            }
            if (!IsSignatureValid(document))
            {
                throw new LicenseException("The Web Access licence is not valid.");
            }
            License license = new License(document.Root);
            if (license.ExpirationDate.HasValue && license.ExpirationDate.Value < DateTime.Today)
            {
                throw new LicenseException("The Web Access licence has expired.");
            }
            return license;
        }

        /// <summary>
        /// A licence counts only when its signature verifies against the licensing service's key.
        /// This build holds no such key, so no licence file is accepted.
        /// </summary>
        static bool IsSignatureValid(XDocument document)
        {
            return false;
        }

        string Value(string name)
        {
            XElement element = m_data.Element(name);
            return element == null ? null : element.Value.Trim();
        }

        /// <summary>How many repositories the site may offer.</summary>
        public int Databases
        {
            get { int count; return int.TryParse(Value("Databases"), out count) ? count : 1; }
        }

        public DateTime? ExpirationDate
        {
            get
            {
                DateTime date;
                return DateTime.TryParse(Value("ExpirationDate"), CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : (DateTime?)null;
            }
        }

        public string RegisteredOrganization { get { return Value("RegisteredOrganization") ?? ""; } }
        public bool IsBeta { get { return string.Equals(Value("Edition"), "Beta", StringComparison.OrdinalIgnoreCase); } }
        public bool IsDemo { get { return string.Equals(Value("Edition"), "Demo", StringComparison.OrdinalIgnoreCase); } }

        IEnumerable<string> Languages
        {
            get { return (Value("Languages") ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()); }
        }

        /// <summary>True when the language, or its neutral two-letter form, is licensed.</summary>
        public bool HasLanguage(string language)
        {
            if (string.IsNullOrEmpty(language))
            {
                return false;
            }
            string neutral = language.Length > 2 ? language.Substring(0, 2) : language;
            return Languages.Any(l => string.Equals(l, language, StringComparison.OrdinalIgnoreCase)
                || string.Equals(l.Length > 2 ? l.Substring(0, 2) : l, neutral, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The first licensed language of the browser's list (entries like "de-DE;q=0.8"), else the
        /// licence's default language.
        /// </summary>
        public string FindDefaultLanguage(string[] userLanguages)
        {
            if (userLanguages != null)
            {
                foreach (string entry in userLanguages)
                {
                    string language = entry.Split(';')[0].Trim();
                    if (HasLanguage(language))
                    {
                        return language;
                    }
                }
            }
            return Value("DefaultLanguage") ?? Languages.FirstOrDefault() ?? "en-US";
        }
    }
}
