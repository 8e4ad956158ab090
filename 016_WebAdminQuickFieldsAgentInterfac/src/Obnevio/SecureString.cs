/*
 * Holds a password only as Base64 cipher text and decrypts it on demand. Encryption uses TripleDES
 * in ECB mode with PKCS7 padding. The key is the MD5 hash of either the class-wide key string or a
 * per-instance custom key. The instance Encrypt and Decrypt helpers pick the custom key whenever
 * it is non-empty, so every constructor and setter that encrypts depends on customKey already
 * being set. Equality and hashing work on the cipher text, while comparisons against strings, char
 * arrays and other convertible values decrypt first.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Obnevio
{
    [Serializable]
    public class SecureString : IComparable, ICloneable, IComparable<SecureString>, IComparable<string>, IEquatable<SecureString>
    {
        /// <summary>
        /// Cipher text of the empty string under the class-wide key. The static constructor
        /// computes it once, and the parameterless constructor reuses it.
        /// </summary>
        private static string emptyEncryptString;
        private static string key = @"{ENCRYPTION-KEY-PLACEHOLDER}";
        private string cipherValue;
        private string customKey;

        static SecureString()
        {
            emptyEncryptString = SecureString.Encrypt(string.Empty, true, key);
        }

        public SecureString()
        {
            // The custom key is null here, so this cipher matches the default key that Decrypt
            // will use.
            this.cipherValue = emptyEncryptString;
        }

        public SecureString(string password)
        {
            this.cipherValue = this.Encrypt(password, true);
        }

        public SecureString(char[] password)
        { 
            this.cipherValue = this.Encrypt(new string(password), true);
        }

        /// <summary>
        /// customKey is assigned before Encrypt is called, so a plain-text password is encrypted
        /// with the custom key when one is given. When isCipherValue is true, the text is stored
        /// as-is and must already be Base64 cipher text under that key.
        /// </summary>
        public SecureString(string password, bool isCipherValue, string customKey)
        {
            this.customKey = customKey;
            if (isCipherValue)
            {
                this.cipherValue = password;
            }
            else
            {
                this.cipherValue = this.Encrypt(password, true);
            }
        }

        private SecureString(SecureString copy)
        {
            this.cipherValue = copy.cipherValue;
            this.customKey = copy.customKey;
        }

        /// <summary>
        /// The setter stores cipher text without checking it. A value that is not valid Base64
        /// fails only later, in Decrypt.
        /// </summary>
        public string Cipher
        { 
            get { return this.cipherValue; }
            set 
            {
                this.cipherValue = value;
            }
        }

        /// <summary>
        /// The getter returns only the asterisk mask from ToString, never the plain text. The
        /// setter encrypts the given plain text.
        /// </summary>
        public string Value
        {
            get { return this.ToString(); }
            set
            {
                this.cipherValue = this.Encrypt(value, true);
            }
        }

        /// <summary>
        /// Stores the argument directly as cipher text, with no encryption.
        /// </summary>
        public void AssignKey(string cipher)
        {
            this.cipherValue = cipher;
        }

        public void AssignCustomKey(string key)
        {
            // Decrypting must happen before the key is swapped. Done the other way round, Decrypt
            // would apply the new key to cipher text made with the old one and fail.
            var password = this.Decrypt();
            this.customKey = key;
            this.cipherValue = this.Encrypt(password, true);
        }

        public override string ToString()
        {
            // The mask length is always ten: for a 12-character cipher the margin is -2 and the
            // array holds 12 - 2 = 10 characters.
            int margin = 10 - cipherValue.Length;

            char[] ch = new char[cipherValue.Length + margin];
            for (int i = 0; i < ch.Length; i++)
            {
                ch[i] = '*';
            }
            return new string(ch);
        }

        public string Decrypt()
        {
            return this.Decrypt(this.cipherValue, true);
        }

        public int CompareTo(object obj)
        {
            // CompareTo should return 1 if the obj < this, 0 if the obj == this, and -1 if the obj > this
            // For example if we have a SecureString instance s with string s = "test"
            // then s.CompareTo("toast") == -1
            // s.CompareTo("black") == 1
            // s.CompareTo(s) == 0
            // s.CompareTo(-1) == 1

            if (obj == null)
            {
                throw new ArgumentNullException();
            }

            // String and char array arguments are compared with the decrypted plain text using a
            // culture-sensitive comparison.
            var str = obj as string;
            if (str != null)
            {
                return string.Compare(this.Decrypt(), str);
            }

            var charArray = obj as char[];
            if (charArray != null)
            {
                var neo = new string(charArray);
                return string.Compare(this.Decrypt(), neo);
            }

            var sec = obj as SecureString;
            if (sec != null)
            {
                // The argument is typed as SecureString, so this resolves to
                // CompareTo(SecureString) and compares cipher texts, not plain text.
                return this.CompareTo(sec);
            }

            // Any other IConvertible, such as an int, is compared by its ToString text. For
            // example, -1 becomes "-1".
            var convert = obj as IConvertible;
            if (convert != null)
            {
                var objString = convert.ToString();
                return string.Compare(this.Decrypt(), objString);
            }
            throw new System.InvalidOperationException();
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public SecureString Clone()
        {
            return new SecureString(this);
        }

        /// <summary>
        /// Orders two instances by their cipher text, so the result does not follow the
        /// alphabetical order of the passwords.
        /// </summary>
        public int CompareTo(SecureString other)
        {
            if (other == null)
            {
                throw new ArgumentNullException();
            }

            return string.Compare(this.cipherValue, other.cipherValue);
        }

        public int CompareTo(string other)
        {
            return string.Compare(this.Decrypt(), other);
        }

        /// <summary>
        /// Encryption with the same key and no random input always gives the same cipher text for
        /// the same plaintext. Equal passwords under the same key are therefore equal here, while
        /// the same password under different keys is not.
        /// </summary>
        public bool Equals(SecureString other)
        {
            if (other == null)
            {
                return false;
            }

            return string.Equals(other.cipherValue, this.cipherValue);
        }

        public override bool Equals(object obj)
        {
            // Null and unsupported types return false before CompareTo is called, which keeps
            // CompareTo's ArgumentNullException and InvalidOperationException from escaping.
            if (!(obj is char[] || obj is SecureString || obj is IConvertible))
            {
                return false;
            }
            return this.CompareTo(obj) == 0;
        }

        /// <summary>
        /// Hashes the cipher text, which agrees with Equals(SecureString). Two instances with
        /// identical cipher text always hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            return this.cipherValue.GetHashCode();
        }

        /// <summary>
        /// Null plain text is encrypted as the empty string. When useHashing is false, the key must
        /// itself be a Base64 string of a valid TripleDES key length.
        /// </summary>
        internal static string Encrypt(string stringToEncrypt, bool useHashing, string key)
        {
            if (stringToEncrypt == null)
            {
                stringToEncrypt = string.Empty;
            }
            byte[] keyArray;
            byte[] toEncryptArray = Encoding.UTF8.GetBytes(stringToEncrypt);

            if (useHashing)
            {
                //If hashing use get hashcode BEFORE we clear it:
                using (MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider())
                {
                    // The MD5 hash of the UTF-8 key is 16 bytes, which TripleDES accepts as its
                    // key.
                    keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes(key));
                    hashmd5.Clear();
                }
            }
            else
                keyArray = Convert.FromBase64String(key);


            using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider())
            {
                //set the secret key for the tripleDES algorithm
                tdes.Key = keyArray;
                //mode of operation. there are other 4 modes. We choose ECB(Electronic code Book)
                tdes.Mode = CipherMode.ECB;
                //padding mode(if any extra byte added)
                tdes.Padding = PaddingMode.PKCS7;

                //transform the specified region of bytes array to resultArray
                using (ICryptoTransform cTransform = tdes.CreateEncryptor())
                {
                    // TransformFinalBlock applies PKCS7 padding, so the output is always a whole
                    // number of 8-byte blocks. An empty input gives one 8-byte block.
                    byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

                    //Release resources held by TripleDes Encryptor
                    tdes.Clear();

                    //Return the encrypted data into unreadable string format
                    return Convert.ToBase64String(resultArray, 0, resultArray.Length);
                }
            }
        }

        /// <summary>
        /// Must use the same useHashing flag and key as the encryption. Otherwise the padding check
        /// or the Base64 decoding throws instead of returning text.
        /// </summary>
        internal static string Decrypt(string cipherString, bool useHashing, string key)
        {
            byte[] keyArray;
            //get the byte code of the string

            byte[] toEncryptArray = Convert.FromBase64String(cipherString);

            if (useHashing)
            {
                //if hashing was used get the hash code with regards to your key
                using (MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider())
                {
                    keyArray = hashmd5.ComputeHash(Encoding.UTF8.GetBytes(key));
                    //Always release the resources and flush data
                    // of the Cryptographic service provide. Best Practice
                    hashmd5.Clear();
                }
            }
            else
                keyArray = Convert.FromBase64String(key);

            using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider())
            {
                //set the secret key for the tripleDES algorithm
                tdes.Key = keyArray;
                //mode of operation. there are other 4 modes. 
                //We choose ECB(Electronic code Book)

                tdes.Mode = CipherMode.ECB;
                //padding mode(if any extra byte added)
                tdes.Padding = PaddingMode.PKCS7;
                using (ICryptoTransform cTransform = tdes.CreateDecryptor())
                {
                    byte[] resultArray = cTransform.
                                         TransformFinalBlock(toEncryptArray, 0,
                                         toEncryptArray.Length);
                    //Release resources held by TripleDes Encryptor                
                    tdes.Clear();
                    //return the Clear decrypted TEXT
                    return Encoding.UTF8.GetString(resultArray);
                }
            }
        }

        /// <summary>
        /// Every instance path passes useHashing as true, so keys are always hashed with MD5 here.
        /// </summary>
        private string Encrypt(string stringToEncrypt, bool useHashing)
        {
            if (string.IsNullOrEmpty(this.customKey))
            {
                return SecureString.Encrypt(stringToEncrypt, useHashing, key);
            }
            else
            {
                return SecureString.Encrypt(stringToEncrypt, useHashing, this.customKey);
            }
        }

        private string Decrypt(string cipherString, bool useHashing)
        {
            if (string.IsNullOrEmpty(this.customKey))
            {
                return SecureString.Decrypt(cipherString, useHashing, key);
            }
            else
            {
                return SecureString.Decrypt(cipherString, useHashing, this.customKey);
            }
        }
    }
}
