using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using OpenMcdf;

namespace Obnevio.WebAccess.Common.OutlookStorage
{
    /// <summary>
    /// How a recipient was addressed (the MAPI recipient type).
    /// </summary>
    public enum RecipientType
    {
        Unknown = 0,
        To = 1,
        CC = 2,
        BCC = 3
    }

    /// <summary>
    /// Something attached to a message: a file or another message.
    /// </summary>
    public interface IGenericAttachment
    {
        string Filename { get; }
    }

    /// <summary>
    /// A recipient of a message.
    /// </summary>
    public class Recipient
    {
        public string DisplayName { get; internal set; }

        public string Email { get; internal set; }

        public RecipientType Type { get; internal set; }
    }

    /// <summary>
    /// A file attached to a message.
    /// </summary>
    public class Attachment : IGenericAttachment
    {
        public string Filename { get; internal set; }
    }

    /// <summary>
    /// An Outlook message read from a .msg file (an OLE compound file holding the MAPI properties
    /// in <c>__substg1.0_</c> streams and the fixed-size ones in <c>__properties_version1.0</c>).
    /// </summary>
    public class Message : IGenericAttachment, IDisposable
    {
        private const string SubStoragePrefix = "__substg1.0_";
        private const string PropertiesStream = "__properties_version1.0";
        private const string RecipientPrefix = "__recip_version1.0_";
        private const string AttachmentPrefix = "__attach_version1.0_";

        private readonly PropertyBag m_props;
        private readonly List<Recipient> m_recipients = new List<Recipient>();
        private readonly List<IGenericAttachment> m_attachments = new List<IGenericAttachment>();
        private readonly List<IGenericAttachment> m_allAttachments = new List<IGenericAttachment>();

        /// <summary>
        /// Reads the message file; the file is closed again when the constructor returns.
        /// </summary>
        public Message(string filePath)
        {
            using (RootStorage root = RootStorage.OpenRead(filePath))
            {
                m_props = new PropertyBag(root, 32);
                ReadChildren(root);
            }
        }

        private Message(Storage storage)
        {
            m_props = new PropertyBag(storage, 24);
            ReadChildren(storage);
        }

        private void ReadChildren(Storage storage)
        {
            foreach (EntryInfo entry in storage.EnumerateEntries())
            {
                if (entry.Type != EntryType.Storage)
                {
                    continue;
                }
                if (entry.Name.StartsWith(RecipientPrefix, StringComparison.Ordinal))
                {
                    PropertyBag recip = new PropertyBag(storage.OpenStorage(entry.Name), 8);
                    m_recipients.Add(new Recipient
                    {
                        DisplayName = recip.GetString(0x3001),
                        Email = recip.GetString(0x39FE) ?? recip.GetString(0x3003),
                        Type = (RecipientType)(recip.GetInt(0x0C15) ?? 0)
                    });
                }
                else if (entry.Name.StartsWith(AttachmentPrefix, StringComparison.Ordinal))
                {
                    Storage attachStorage = storage.OpenStorage(entry.Name);
                    Storage embedded;
                    if (attachStorage.TryOpenStorage(SubStoragePrefix + "3701000D", out embedded))
                    {
                        m_allAttachments.Add(new Message(embedded));
                    }
                    else
                    {
                        PropertyBag attach = new PropertyBag(attachStorage, 8);
                        Attachment file = new Attachment { Filename = attach.GetString(0x3707) ?? attach.GetString(0x3704) ?? attach.GetString(0x3001) };
                        m_attachments.Add(file);
                        m_allAttachments.Add(file);
                    }
                }
            }
        }

        #region settings

        /// <summary>Exchange web service used to resolve Exchange (EX) addresses; kept for that lookup.</summary>
        public string wsLocation { get; set; }

        public string wsUser { get; set; }

        public string wsPass { get; set; }

        /// <summary>When true, an Exchange (EX) address is given where the message holds no SMTP address.</summary>
        public bool AllowEXAddress { get; set; }

        #endregion

        public string Subject
        {
            get { return m_props.GetString(0x0037); }
        }

        /// <summary>The sender's display name.</summary>
        public string From
        {
            get { return m_props.GetString(0x0C1A) ?? m_props.GetString(0x0042); }
        }

        /// <summary>The sender's e-mail address.</summary>
        public string FromEmail
        {
            get
            {
                return Address(0x0C1E, 0x0C1F, 0x5D01) ?? Address(0x0064, 0x0065, 0x5D02);
            }
        }

        /// <summary>The e-mail address of the mailbox that received the message.</summary>
        public string ReceivedByEmail
        {
            get { return Address(0x0075, 0x0076, 0x5D07); }
        }

        public List<Recipient> Recipients
        {
            get { return m_recipients; }
        }

        public string RecipientsCC
        {
            get { return JoinRecipients(RecipientType.CC); }
        }

        public string RecipientsBCC
        {
            get { return JoinRecipients(RecipientType.BCC); }
        }

        /// <summary>When the message was sent (local time), or null.</summary>
        public DateTime? TimeSent
        {
            get { return m_props.GetTime(0x0039); }
        }

        /// <summary>When the message was delivered (local time), or null.</summary>
        public DateTime? TimeReceived
        {
            get { return m_props.GetTime(0x0E06); }
        }

        /// <summary>
        /// The X-Priority value ("1" high … "5" low): from the message headers, else from the
        /// importance (high "1", normal "3", low "5").
        /// </summary>
        public string XPriority
        {
            get
            {
                Match header = Regex.Match(m_props.GetString(0x007D) ?? string.Empty, @"^X-Priority:\s*(\d)", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                if (header.Success)
                {
                    return header.Groups[1].Value;
                }
                switch (m_props.GetInt(0x0017) ?? 1)
                {
                    case 2:
                        return "1";
                    case 0:
                        return "5";
                    default:
                        return "3";
                }
            }
        }

        /// <summary>The attached files.</summary>
        public List<IGenericAttachment> Attachments
        {
            get { return m_attachments; }
        }

        /// <summary>The attached files and messages.</summary>
        public List<IGenericAttachment> AllAttachments
        {
            get { return m_allAttachments; }
        }

        /// <summary>The name an attached message is saved under.</summary>
        public string Filename
        {
            get { return (string.IsNullOrEmpty(Subject) ? "Untitled" : Subject) + ".msg"; }
        }

        public void Dispose()
        {
            // the file was read whole and closed by the constructor
        }

        private string Address(int typeId, int addressId, int smtpId)
        {
            string smtp = m_props.GetString(smtpId);
            if (!string.IsNullOrEmpty(smtp))
            {
                return smtp;
            }
            string address = m_props.GetString(addressId);
            bool isExchange = string.Equals(m_props.GetString(typeId), "EX", StringComparison.OrdinalIgnoreCase);
            return isExchange && !AllowEXAddress ? null : address;
        }

        private string JoinRecipients(RecipientType type)
        {
            List<string> names = new List<string>();
            foreach (Recipient recipient in m_recipients)
            {
                if (recipient.Type == type)
                {
                    names.Add(recipient.DisplayName ?? recipient.Email);
                }
            }
            return string.Join("; ", names.ToArray());
        }

        /// <summary>
        /// The MAPI properties of one storage, read whole: strings from their streams, fixed-size
        /// values from the properties stream (a header, then 16 bytes a property: tag, flags, value).
        /// </summary>
        private class PropertyBag
        {
            private readonly Dictionary<int, long> m_fixed = new Dictionary<int, long>();
            private readonly Dictionary<int, string> m_strings = new Dictionary<int, string>();

            public PropertyBag(Storage storage, int headerSize)
            {
                foreach (EntryInfo entry in storage.EnumerateEntries())
                {
                    string name = entry.Name;
                    bool unicode = name.EndsWith("001F", StringComparison.Ordinal);
                    if (entry.Type == EntryType.Stream && name.Length == SubStoragePrefix.Length + 8 && name.StartsWith(SubStoragePrefix, StringComparison.Ordinal)
                        && (unicode || name.EndsWith("001E", StringComparison.Ordinal)))
                    {
                        byte[] text = ReadStream(storage, name);
                        m_strings[Convert.ToInt32(name.Substring(SubStoragePrefix.Length, 4), 16)] = (unicode ? Encoding.Unicode : Encoding.Default).GetString(text).TrimEnd('\0');
                    }
                }
                byte[] data = ReadStream(storage, PropertiesStream);
                for (int i = headerSize; data != null && i + 16 <= data.Length; i += 16)
                {
                    uint tag = BitConverter.ToUInt32(data, i);
                    m_fixed[(int)(tag >> 16)] = BitConverter.ToInt64(data, i + 8);
                }
            }

            public string GetString(int id)
            {
                string value;
                return m_strings.TryGetValue(id, out value) ? value : null;
            }

            public int? GetInt(int id)
            {
                long value;
                return m_fixed.TryGetValue(id, out value) ? (int?)(int)value : null;
            }

            public DateTime? GetTime(int id)
            {
                long value;
                return m_fixed.TryGetValue(id, out value) && value > 0 ? (DateTime?)DateTime.FromFileTimeUtc(value).ToLocalTime() : null;
            }

            private static byte[] ReadStream(Storage storage, string name)
            {
                CfbStream stream;
                if (!storage.TryOpenStream(name, out stream))
                {
                    return null;
                }
                using (stream)
                using (MemoryStream copy = new MemoryStream())
                {
                    stream.CopyTo(copy);
                    return copy.ToArray();
                }
            }
        }
    }
}
