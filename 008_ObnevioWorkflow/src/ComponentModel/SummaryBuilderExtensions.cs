using System.Globalization;
using System.Text;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Writes the lines of an activity summary: plain lines and bulleted lines ("• text"), each
    /// ended by a line break, indented by four spaces when asked.
    /// </summary>
    public static class SummaryBuilderExtensions
    {
        public const string Bullet = "\u2022 ";
        public const string Indent = "    ";

        public static StringBuilder AppendSummaryLine(this StringBuilder builder, string text)
        {
            return AppendSummaryLine(builder, text, false);
        }

        public static StringBuilder AppendSummaryLine(this StringBuilder builder, string text, bool indent)
        {
            if (indent)
            {
                builder.Append(Indent);
            }
            return builder.AppendLine(text);
        }

        /// <summary>
        /// Appends the formatted text (current culture) as a plain line.
        /// </summary>
        public static StringBuilder AppendSummaryLine(this StringBuilder builder, string format, params object[] args)
        {
            return AppendSummaryLine(builder, string.Format(CultureInfo.CurrentCulture, format, args), false);
        }

        public static StringBuilder AppendBulletLine(this StringBuilder builder, string text)
        {
            return AppendBulletLine(builder, text, false);
        }

        public static StringBuilder AppendBulletLine(this StringBuilder builder, string text, bool indent)
        {
            return AppendSummaryLine(builder, Bullet + text, indent);
        }

        /// <summary>
        /// Appends the formatted text (current culture) as a bulleted line.
        /// </summary>
        public static StringBuilder AppendBulletLine(this StringBuilder builder, string format, params object[] args)
        {
            return AppendBulletLine(builder, string.Format(CultureInfo.CurrentCulture, format, args), false);
        }
    }
}
