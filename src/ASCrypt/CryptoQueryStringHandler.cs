using System;
using System.Collections.Specialized;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace ASCrypt
{
    public static class CryptoQueryStringHandler
    {
        /// <summary>
        /// Puts the whole collection as name=value&amp;… into one query string part "enc": Base64 of the 16-byte IV and the AES cipher text, under the SHA-256 of the key
        /// </summary>
        public static string EncryptQueryStrings(NameValueCollection nvcQueryStrings, string strKey)
        {
            byte[] bPlain = Encoding.UTF8.GetBytes(string.Join("&", nvcQueryStrings.AllKeys.Select(strName => strName + "=" + nvcQueryStrings[strName])));
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(strKey));
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] bCipher = aes.IV.Concat(encryptor.TransformFinalBlock(bPlain, 0, bPlain.Length)).ToArray();
                    return "enc=" + HttpUtility.UrlEncode(Convert.ToBase64String(bCipher));
                }
            }
        }
    }
}
