using System;
using System.Globalization;
using System.Text.RegularExpressions;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Common
{
    /// <summary>
    /// Fills the tokens of a name or field value the user typed: %(Date), %(Time), %(DateTime),
    /// %(UserName) and %(Count), the user's running number ("[SETTINGS]AutonameCounter", from 1).
    /// Tokens the repository fills itself (%(ID), %(PARENT), …) are left as they are.
    /// </summary>
    public class TokenReplacer
    {
        internal static readonly Regex TokenPattern = new Regex(@"%\((\w+)\)", RegexOptions.Compiled);
        const string CounterSetting = "[SETTINGS]AutonameCounter";

        readonly LFDatabase m_database;
        readonly UserSettings.UserSettings m_settings;

        public TokenReplacer(LFDatabase database)
        {
            m_database = database;
            m_settings = UserSettings.UserSettings.Of(database);
            Type = ETokenType.Plain;
        }

        /// <summary><see cref="ETokenType.SubstitutionVariable"/> once a text with %(Count) was replaced.</summary>
        public ETokenType Type { get; private set; }

        /// <summary>The running number %(Count) stands for; setting it saves it.</summary>
        public int CurrSubNumber
        {
            get
            {
                int value;
                return int.TryParse(m_settings[CounterSetting], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 1;
            }
            set { m_settings[CounterSetting] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public string ReplaceTokens(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            return TokenPattern.Replace(text, m =>
            {
                if (string.Equals(m.Groups[1].Value, "Count", StringComparison.OrdinalIgnoreCase))
                {
                    Type = ETokenType.SubstitutionVariable;
                    return CurrSubNumber.ToString(CultureInfo.CurrentCulture);
                }
                return SystemTokenReplacer.Value(m_database, null, m.Groups[1].Value) ?? m.Value;
            });
        }

        /// <summary>Moves the running number on when the last text used it.</summary>
        public void UpdateCount()
        {
            if (Type == ETokenType.SubstitutionVariable)
            {
                CurrSubNumber = CurrSubNumber + 1;
            }
        }
    }

    /// <summary>The tokens filled from the repository, the user and the clock.</summary>
    public static class SystemTokenReplacer
    {
        /// <summary>The value of a token, or null when it is not one of these.</summary>
        internal static string Value(LFDatabase database, ILFEntry entry, string token)
        {
            DateTime now = DateTime.Now;
            switch (token.ToUpperInvariant())
            {
                case "DATE": return now.ToString("d", CultureInfo.CurrentCulture);
                case "TIME": return now.ToString("T", CultureInfo.CurrentCulture);
                case "DATETIME": return now.ToString("G", CultureInfo.CurrentCulture);
                case "USERNAME": return database.CurrentConnection.UserName;
                case "REPOSITORY": return database.Name;
                case "NAME": return entry == null ? null : entry.Name;
                case "ID": return entry == null ? null : entry.ID.ToString(CultureInfo.InvariantCulture);
                case "PATH": return entry == null ? null : entry.FullPath;
                default: return null;
            }
        }

        /// <summary>A message with its tokens filled; tokens that mean nothing here are taken out.</summary>
        public static string RemoveSystemTokens(LFDatabase database, string text)
        {
            return string.IsNullOrEmpty(text) ? text : TokenReplacer.TokenPattern.Replace(text, m => Value(database, null, m.Groups[1].Value) ?? string.Empty);
        }

        /// <summary>The text of a tag watermark for a document: its name, ID, path, the user and the clock.</summary>
        public static string ReplaceTokensInTagWatermarkByDocument(LFDocument document, string text)
        {
            return string.IsNullOrEmpty(text) ? text : TokenReplacer.TokenPattern.Replace(text, m => Value(document.Database, document, m.Groups[1].Value) ?? m.Value);
        }
    }
}

namespace Obnevio.WebAccess.Common.Util
{
    public enum ETokenType
    {
        Plain,
        /// <summary>The text used the running number %(Count).</summary>
        SubstitutionVariable
    }
}
