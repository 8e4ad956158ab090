using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LfAuthenticationLib
{
    /// <summary>
    /// Scrambles authentication codes with a profile's AES key. Unscrambling with any other key
    /// throws, which is how a code is matched to the key it was scrambled with.
    /// </summary>
    public class LfEncryptionProvider
    {
        private static readonly Encoding StrictUtf8 = new UTF8Encoding(false, true);

        public string ScrambleString(string source, byte[] key)
        {
            byte[] data = StrictUtf8.GetBytes(source);
            return Convert.ToBase64String(Transform(data, key, true));
        }

        public string UnscrambleString(string source, byte[] key)
        {
            byte[] data = Convert.FromBase64String(source);
            return StrictUtf8.GetString(Transform(data, key, false));
        }

        private static byte[] Transform(byte[] data, byte[] key, bool encrypt)
        {
            using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
            using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor(key, key) : aes.CreateDecryptor(key, key))
            using (MemoryStream output = new MemoryStream())
            {
                using (CryptoStream stream = new CryptoStream(output, transform, CryptoStreamMode.Write))
                {
                    stream.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }
    }
}
