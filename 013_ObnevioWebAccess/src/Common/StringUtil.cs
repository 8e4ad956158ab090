using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Obnevio.WebAccess.Common
{
    /// <summary>String helpers shared by the pages and services.</summary>
    public static class StringUtil
    {
        static readonly string[] s_true = { "yes", "true", "1", "on" };
        static readonly string[] s_false = { "no", "false", "0", "off" };

        public static bool IsYesTrueOrOne(string value)
        {
            return value != null && s_true.Contains(value.Trim().ToLowerInvariant());
        }

        public static bool IsNoFalseOrZero(string value)
        {
            return value != null && s_false.Contains(value.Trim().ToLowerInvariant());
        }

        /// <summary>Escapes text for a single- or double-quoted JavaScript string literal.</summary>
        public static string JsEscape(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '<': sb.Append("\\x3C"); break;
                    case '>': sb.Append("\\x3E"); break;
                    default:
                        if (c < ' ' || c == '\u2028' || c == '\u2029') sb.AppendFormat("\\u{0:X4}", (int)c);
                        else sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        public static bool IsValidEmail(string address)
        {
            return !string.IsNullOrEmpty(address) && Regex.IsMatch(address.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>The name with every character that a file name may not hold removed.</summary>
        public static string RemoveIllegalFileNameChar(string name)
        {
            if (name == null)
            {
                return null;
            }
            char[] invalid = Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }).ToArray();
            return new string(name.Where(c => !invalid.Contains(c)).ToArray());
        }

        /// <summary>"name (v3)" for a version other than the current one (version 0).</summary>
        public static string GetNameWithVersion(string name, int version)
        {
            return version > 0 ? string.Format("{0} (v{1})", name, version) : name;
        }

        /// <summary>The zip entry name of a file: its cleaned file name, numbered so duplicates stay apart.</summary>
        public static string GetSanitizedZipName(string filePath, ref int numAdded)
        {
            numAdded++;
            return string.Format("{0}_{1}", numAdded, RemoveIllegalFileNameChar(Path.GetFileName(filePath)));
        }

        /// <summary>
        /// The Content-Disposition value for a download; browsers that cannot read RFC 5987
        /// names get the URL-encoded name.
        /// </summary>
        public static string GetContentDispositionString(string fileName, HttpBrowserCapabilities browser)
        {
            string safe = RemoveIllegalFileNameChar(fileName) ?? "";
            bool oldIE = browser != null && browser.Browser == "IE" && browser.MajorVersion < 9;
            if (oldIE)
            {
                return "attachment; filename=\"" + HttpUtility.UrlPathEncode(safe) + "\"";
            }
            string ascii = new string(safe.Select(c => c < 128 ? c : '_').ToArray());
            return string.Format("attachment; filename=\"{0}\"; filename*=UTF-8''{1}", ascii, Uri.EscapeDataString(safe));
        }

        /// <summary>HTML-encodes text and wraps it in the direction mark of the page so mixed-direction text keeps its order.</summary>
        public static string GetHtmlWithDirectionMarkers(string text, bool rightToLeft)
        {
            string mark = rightToLeft ? "&rlm;" : "&lrm;";
            return mark + HttpUtility.HtmlEncode(text ?? "") + mark;
        }

        /// <summary>The name of an import/export log in the temp directory, bound to the session that owns it.</summary>
        public static string GetLogPathByToken(string sessionId, string token)
        {
            return string.Format("{0}_{1}.log", RemoveIllegalFileNameChar(sessionId), RemoveIllegalFileNameChar(token));
        }

        /// <summary>True when the hex MD5 hash of the input equals the given hash.</summary>
        public static bool VerifyMD5(string input, string hash)
        {
            if (input == null || string.IsNullOrEmpty(hash))
            {
                return false;
            }
            using (MD5 md5 = MD5.Create())
            {
                string computed = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
                return string.Equals(computed, hash.Trim(), StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>A password stored encrypted for this machine (base64 of the protected bytes).</summary>
        public static string DecryptPassword(string encrypted)
        {
            if (string.IsNullOrEmpty(encrypted))
            {
                return encrypted;
            }
            byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(encrypted), null, DataProtectionScope.LocalMachine);
            return Encoding.UTF8.GetString(data);
        }
    }
}
