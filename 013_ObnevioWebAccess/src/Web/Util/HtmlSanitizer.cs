using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Web.Util
{
    /// <summary>
    /// Cleans HTML that came from users or the repository before it is shown: keeps the
    /// formatting tags and their plain attributes, drops scripts, event handlers, styles and
    /// links other than http, https, ftp, mailto or relative ones.
    /// </summary>
    public class HtmlSanitizer
    {
        private static readonly HashSet<string> s_allowedTags = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "a", "b", "big", "blockquote", "br", "caption", "center", "code", "dd", "div", "dl", "dt", "em", "font",
            "h1", "h2", "h3", "h4", "h5", "h6", "hr", "i", "img", "li", "ol", "p", "pre", "s", "small", "span",
            "strike", "strong", "sub", "sup", "table", "tbody", "td", "tfoot", "th", "thead", "tr", "u", "ul"
        };

        private static readonly HashSet<string> s_allowedAttributes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "align", "alt", "border", "cellpadding", "cellspacing", "color", "colspan", "face", "height", "href",
            "rowspan", "size", "src", "title", "valign", "width"
        };

        private static readonly HashSet<string> s_urlAttributes = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "href", "src" };

        /// <summary>
        /// An unclosed comment removes everything to the end of the text.
        /// </summary>
        private static readonly Regex s_comment = new Regex(@"<!--.*?(-->|$)", RegexOptions.Singleline);
        /// <summary>
        /// These elements go with their contents. The backreference makes only a matching closing
        /// tag end one, and an unclosed element removes everything to the end.
        /// </summary>
        private static readonly Regex s_dropped = new Regex(@"<(script|style|iframe|object|embed|applet|noscript|head|title|xml|frameset|frame|form|textarea|select)\b.*?(</\1\s*>|$)", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        /// <summary>
        /// Quoted attribute values may contain '&gt;' without ending the tag.
        /// </summary>
        private static readonly Regex s_tag = new Regex(@"<(/?)([a-zA-Z][a-zA-Z0-9]*)((?:[^>""']|""[^""]*""|'[^']*')*)>", RegexOptions.Singleline);
        private static readonly Regex s_attribute = new Regex(@"([a-zA-Z_:][-a-zA-Z0-9_:.]*)(?:\s*=\s*(""[^""]*""|'[^']*'|[^\s""'>]+))?", RegexOptions.Singleline);
        private static readonly Regex s_scheme = new Regex(@"^([a-zA-Z][a-zA-Z0-9+.-]*):");

        /// <summary>
        /// Returns the HTML with only the allowed tags and attributes left.
        /// </summary>
        public string Sanitize(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return html;
            }

            // Comments go first so tags inside them are never cleaned. Dropped elements go before
            // tag cleaning so their contents leave with them.
            string text = s_comment.Replace(html, string.Empty);
            text = s_dropped.Replace(text, string.Empty);
            text = s_tag.Replace(text, CleanTag);
            // a '<' that no longer opens an allowed tag is shown as text
            return Regex.Replace(text, @"<(?!/?(" + string.Join("|", s_allowedTags) + @")\b[^<>]*>)", "&lt;", RegexOptions.IgnoreCase);
        }

        private static string CleanTag(Match tag)
        {
            string name = tag.Groups[2].Value.ToLowerInvariant();
            if (!s_allowedTags.Contains(name))
            {
                // A tag outside the list is removed, but the text between its tags stays.
                return string.Empty;
            }
            if (tag.Groups[1].Value.Length > 0)
            {
                // Closing tags are rebuilt bare, without any attributes.
                return "</" + name + ">";
            }

            StringBuilder result = new StringBuilder("<").Append(name);
            foreach (Match attribute in s_attribute.Matches(tag.Groups[3].Value))
            {
                string attrName = attribute.Groups[1].Value.ToLowerInvariant();
                if (!s_allowedAttributes.Contains(attrName))
                {
                    continue;
                }
                string value = attribute.Groups[2].Value;
                if (value.Length > 1 && (value[0] == '"' || value[0] == '\''))
                {
                    value = value.Substring(1, value.Length - 2);
                }
                // Entities are decoded before the scheme check, so an encoded scheme is judged by
                // its decoded text. The value is encoded again on output.
                value = HttpUtility.HtmlDecode(value);
                if (s_urlAttributes.Contains(attrName) && !IsSafeUrl(value))
                {
                    continue;
                }
                result.Append(' ').Append(attrName).Append("=\"").Append(HttpUtility.HtmlAttributeEncode(value)).Append('"');
            }
            // A tag written self-closing, such as "<br/>", stays self-closing.
            return result.Append(tag.Groups[3].Value.TrimEnd().EndsWith("/") ? " />" : ">").ToString();
        }

        private static bool IsSafeUrl(string url)
        {
            // control characters and blanks are ignored by browsers inside a scheme ("java\tscript:")
            string compact = Regex.Replace(url, @"[\s\x00-\x1f]", string.Empty);
            Match scheme = s_scheme.Match(compact);
            if (!scheme.Success)
            {
                // A URL without a scheme counts as relative and is kept.
                return true;
            }
            switch (scheme.Groups[1].Value.ToLowerInvariant())
            {
                case "http":
                case "https":
                case "ftp":
                case "mailto":
                    return true;
                default:
                    // Any other scheme drops the attribute, and the tag is kept without it.
                    return false;
            }
        }
    }
}
