// Stands in for IGSAccessDelegation, the client side of the image server (LIGS) sign-in: the
// shared secret and the signed tokens that let a browser fetch page images from that server.
// The image server itself is not rebuilt: with no secret set the tokens are refused as
// "not configured"; with one they are HMAC-signed texts of their fields.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace IGSAccessDelegation
{
    public static class AccessDelegation
    {
        private static readonly object s_sync = new object();
        private static byte[] s_key;
        private static readonly Stack<byte[]> s_stored = new Stack<byte[]>();

        /// <summary>The secret as typed by the administrator (Base64 of its text) decoded for storing.</summary>
        public static string DecodeVerificationCode(string code)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(code));
        }

        /// <summary>Sets the shared secret the tokens are signed with.</summary>
        public static void SetKeyFromProtectedString(string secret)
        {
            if (string.IsNullOrEmpty(secret))
            {
                throw new ArgumentException("The shared secret is empty.", "secret");
            }
            lock (s_sync)
            {
                s_key = Encoding.UTF8.GetBytes(secret);
            }
        }

        /// <summary>Keeps the current secret aside, for RestoreKey.</summary>
        public static void StoreKey()
        {
            lock (s_sync)
            {
                s_stored.Push(s_key);
            }
        }

        public static void RestoreKey()
        {
            lock (s_sync)
            {
                if (s_stored.Count > 0)
                {
                    s_key = s_stored.Pop();
                }
            }
        }

        public static string EncryptPassbook(PassbookInfo passbook, string key)
        {
            return Sign(string.Format(CultureInfo.InvariantCulture, "P|{0}|{1}|{2:o}|{3}", passbook.RepositoryGUID, passbook.DocumentID, passbook.Expiry, passbook.SeeThroughRedactions), key);
        }

        public static string EncryptImagePageInfo(ImagePageInfo info, string key)
        {
            return Sign(string.Format(CultureInfo.InvariantCulture, "I|{0}|{1}|{2}|{3}|{4}|{5:o}", info.DocumentID, info.PageID, info.PageNumber, info.VersionNumber, info.Etag, info.Expiry), key);
        }

        private static string Sign(string text, string key)
        {
            byte[] secret;
            lock (s_sync)
            {
                secret = key != null ? Encoding.UTF8.GetBytes(key) : s_key;
            }
            if (secret == null)
            {
                throw new InvalidOperationException("The image server integration is not configured.");
            }
            byte[] data = Encoding.UTF8.GetBytes(text);
            using (HMACSHA256 hmac = new HMACSHA256(secret))
            {
                return ExtensionMethods.UrlTokenEncode(data) + "." + ExtensionMethods.UrlTokenEncode(hmac.ComputeHash(data));
            }
        }
    }

    public static class ExtensionMethods
    {
        public static string UrlTokenEncode(byte[] data)
        {
            return HttpServerUtility.UrlTokenEncode(data);
        }
    }

    /// <summary>What a browser may see of a document, and until when.</summary>
    public class PassbookInfo
    {
        public PassbookInfo()
        {
            Watermarks = new DataClasses.Watermarks();
        }

        public Guid RepositoryGUID { get; set; }
        public int DocumentID { get; set; }
        public DateTime Expiry { get; set; }
        public bool SeeThroughRedactions { get; set; }
        public DataClasses.Watermarks Watermarks { get; set; }
    }

    /// <summary>One page image a browser may fetch, and until when.</summary>
    public class ImagePageInfo
    {
        public int DocumentID { get; set; }
        public int PageID { get; set; }
        public int PageNumber { get; set; }
        public int VersionNumber { get; set; }
        public long Etag { get; set; }
        public DateTime Expiry { get; set; }
        public object Redactions { get; set; }
    }

    /// <summary>A watermark a tag puts on pages: cell of a 3x3 grid, angle, text, size in percent.</summary>
    [Serializable]
    public class TagWatermark
    {
        public TagWatermark(int position, int rotation, string text, int span)
        {
            Position = position;
            Rotation = rotation;
            Text = text;
            Span = span;
        }

        public int Position { get; private set; }
        public int Rotation { get; private set; }
        public string Text { get; private set; }
        public int Span { get; private set; }
    }

    /// <summary>How the watermarks of the user's groups are drawn.</summary>
    [Serializable]
    public class GroupWatermarkSettings
    {
    }
}

namespace IGSAccessDelegation.DataClasses
{
    [Serializable]
    public class Watermarks
    {
        public string[] GroupWatermarks { get; set; }
        public GroupWatermarkSettings GroupWatermarkSettings { get; set; }
        public TagWatermark[] TagWatermarks { get; set; }
    }
}
