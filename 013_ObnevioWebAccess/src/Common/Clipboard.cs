using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Obnevio.WebAccess.Common
{
    public enum ClipboardCommand
    {
        CC_COPY,
        CC_CUT,
        /// <summary>Create shortcuts to the entries.</summary>
        CC_LINK,
        /// <summary>Create shortcuts to the folders only.</summary>
        CC_LINK_FOLDERS_ONLY
    }

    public enum ClipboardItemType
    {
        ENTRIES,
        PAGES
    }

    /// <summary>The question a paste asks before it runs.</summary>
    public enum ClipboardMsgType
    {
        ErrorMessage,
        /// <summary>Entries of the same name are in the target folder.</summary>
        SimpleOverwriteConfirmation,
        /// <summary>Pages are pasted into a document: where do they go?</summary>
        PasteOperation
    }

    /// <summary>An entry on the clipboard or as paste target.</summary>
    public class EntryClipboardEntry
    {
        public int EntryId { get; set; }
    }

    /// <summary>A page on the clipboard or as paste target (page number within its document).</summary>
    public class PageClipboardEntry
    {
        public int EntryId { get; set; }
        public int pageid { get; set; }
    }

    /// <summary>What was cut, copied or linked.</summary>
    public class ClipboardContents
    {
        public ClipboardCommand command { get; set; }
        public ClipboardItemType type { get; set; }
        /// <summary>The <see cref="EntryClipboardEntry"/> or <see cref="PageClipboardEntry"/> items (an object[]).</summary>
        public object items { get; set; }

        internal IEnumerable<object> Items { get { return (object[])items; } }

        /// <summary>Reads the browser's description: {type: "entries"|"pages", items: [id | {EntryId, pageid}]}.</summary>
        internal static ClipboardContents Parse(string command, object source)
        {
            IDictionary<string, object> values = (IDictionary<string, object>)source;
            ClipboardContents contents = new ClipboardContents { command = ParseCommand(command) };
            contents.type = ParseType(values);
            contents.items = ((IEnumerable)values["items"]).Cast<object>().Select(i => ParseItem(contents.type, i)).ToArray();
            return contents;
        }

        internal static ClipboardCommand ParseCommand(string command)
        {
            switch ((command ?? "").ToLowerInvariant())
            {
                case "cut":
                case "move":
                    return ClipboardCommand.CC_CUT;
                case "link":
                case "shortcut":
                    return ClipboardCommand.CC_LINK;
                case "linkfolders":
                case "link_folders_only":
                    return ClipboardCommand.CC_LINK_FOLDERS_ONLY;
                case "copy":
                    return ClipboardCommand.CC_COPY;
            }
            ClipboardCommand parsed;
            if (Enum.TryParse(command, true, out parsed))
            {
                return parsed;
            }
            throw new ArgumentException("Unknown clipboard command '" + command + "'.");
        }

        internal static ClipboardItemType ParseType(IDictionary<string, object> values)
        {
            object type;
            return values.TryGetValue("type", out type) && string.Equals(Convert.ToString(type), "pages", StringComparison.OrdinalIgnoreCase)
                ? ClipboardItemType.PAGES : ClipboardItemType.ENTRIES;
        }

        internal static object ParseItem(ClipboardItemType type, object item)
        {
            IDictionary<string, object> values = item as IDictionary<string, object>;
            if (values == null)
            {
                return new EntryClipboardEntry { EntryId = Convert.ToInt32(item) };
            }
            int entryId = Convert.ToInt32(values.ContainsKey("EntryId") ? values["EntryId"] : values["id"]);
            if (type == ClipboardItemType.PAGES || values.ContainsKey("pageid"))
            {
                return new PageClipboardEntry { EntryId = entryId, pageid = Convert.ToInt32(values["pageid"]) };
            }
            return new EntryClipboardEntry { EntryId = entryId };
        }
    }

    /// <summary>Where the clipboard is pasted.</summary>
    public class ClipboardTarget
    {
        public ClipboardItemType type { get; set; }
        public object item { get; set; }
    }

    public class ClipboardPromptMessage
    {
        public ClipboardMsgType MessageType { get; set; }
        public string Message { get; set; }
    }
}
