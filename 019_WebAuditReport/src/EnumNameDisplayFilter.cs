using System;
using System.Globalization;
using System.Text;
namespace WebAuditReport {
    /// <summary>
    /// Base of the filters whose value is one member of an enumeration of the repository (event
    /// types, annotation types, field types, ...): the member's name in words, without the prefix
    /// its members share ("ANN_STICKY_NOTE" and "StickyNote" both read "Sticky note"). A number
    /// that names no member, or a string, is shown as it is.
    /// </summary>
    public abstract class EnumNameDisplayFilter : StringDisplayFilter {
        protected EnumNameDisplayFilter(DisplayFilterType type) : base(type) {
        }

        protected override string GetText(OverallReportParams param, object data) {
            Enum value = data as Enum;
            if (value == null || !Enum.IsDefined(value.GetType(), value)) {
                return base.GetText(param, data);
            }
            string name = value.ToString();
            string[] names = Enum.GetNames(value.GetType());
            int prefix = name.LastIndexOf('_') + 1;
            while (prefix > 0 && !Array.TrueForAll(names, n => n.StartsWith(name.Substring(0, prefix), StringComparison.Ordinal))) {
                prefix = prefix >= 2 ? name.LastIndexOf('_', prefix - 2) + 1 : 0;
            }
            name = name.Substring(prefix);
            StringBuilder words = new StringBuilder();
            for (int i = 0; i < name.Length; i++) {
                char c = name[i];
                if (c == '_') {
                    words.Append(' ');
                } else if (i > 0 && char.IsUpper(c) && char.IsLower(name[i - 1])) {
                    words.Append(' ').Append(c);
                } else {
                    words.Append(c);
                }
            }
            string text = words.ToString().ToLower(CultureInfo.InvariantCulture);
            return char.ToUpper(text[0], CultureInfo.InvariantCulture) + text.Substring(1);
        }
    }
}
