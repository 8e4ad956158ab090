using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using LFSO91Lib;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Common
{
    /// <summary>The list of trustees of a repository that the trustee pickers fill from their searches.</summary>
    public class TrusteeListControl : Controls.ClientControl
    {
    }

    /// <summary>
    /// The choice of what an access control entry applies to: the entry only, or (for a folder)
    /// also or only what it holds. The options' values are <see cref="EntryAce_Scope"/> numbers.
    /// </summary>
    public class ScopePicker : WebControl
    {
        public ScopePicker() : base(HtmlTextWriterTag.Select) { }

        /// <summary>"FOLDER", "SERIES", "DOCUMENT" or "SHORTCUT": only folders and series offer more than the entry itself.</summary>
        public string EntryType { get; set; }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            bool container = EntryType == "FOLDER" || EntryType == "SERIES";
            Option(writer, EntryAce_Scope.ThisEntry, "SCOPE_ENTRY_ONLY_DESC");
            if (container)
            {
                Option(writer, EntryAce_Scope.ThisEntryAndChildren, "SCOPE_TOTAL_DESC");
                Option(writer, EntryAce_Scope.Children, "SCOPE_NOT_ENTRY_DESC");
            }
        }

        static void Option(HtmlTextWriter writer, EntryAce_Scope scope, string text)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Value, ((int)scope).ToString(CultureInfo.InvariantCulture));
            writer.RenderBeginTag(HtmlTextWriterTag.Option);
            writer.WriteEncodedText(StringTable.GetString(text));
            writer.RenderEndTag();
        }
    }
}
