using System;
using System.Configuration;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace FT.iNetNet
{
    public static class CommonMethods
    {
        /// <summary>
        /// Decrypts a stored password: Base64 of the 16-byte IV and the AES cipher text, under the SHA-256 of Web.config's PASSWORD_ENCRYPTION_KEY
        /// </summary>
        public static string Decrypting(string strCipherText)
        {
            byte[] bCipher = Convert.FromBase64String(strCipherText);
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(Convert.ToString(ConfigurationManager.AppSettings["PASSWORD_ENCRYPTION_KEY"])));
                aes.IV = bCipher.Take(16).ToArray();
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bCipher, 16, bCipher.Length - 16));
                }
            }
        }
    }
}
