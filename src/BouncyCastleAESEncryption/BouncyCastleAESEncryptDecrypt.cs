/*
 * Encrypts a string with BouncyCastle's AES in ECB mode with PKCS7 padding and returns the cipher
 * text as Base64.
 */
using System;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace BouncyCastleAESEncryption
{
    public static class BouncyCastleAESEncryptDecrypt
    {
        /// <summary>
        /// AES/ECB/PKCS7 under the key's bytes (16, 24 or 32 characters), Base64 out
        /// </summary>
        public static string Encrypt(string strPlainText, string strKey)
        {
            IBufferedCipher cipher = CipherUtilities.GetCipher("AES/ECB/PKCS7Padding");
            // The key's UTF-8 bytes are used as they stand, so a key with non-ASCII characters can
            // exceed 16, 24 or 32 bytes, and then Init throws.
            cipher.Init(true, new KeyParameter(Encoding.UTF8.GetBytes(strKey)));
            return Convert.ToBase64String(cipher.DoFinal(Encoding.UTF8.GetBytes(strPlainText)));
        }
    }
}
