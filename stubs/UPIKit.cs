// Stand-in for HDFC's UPI kit (UPIKit.UPISecurity): AES/ECB/PKCS7 under the key's bytes, cipher text as hex.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UPIKit
{
    public static class UPISecurity
    {
        public static string Encrypt(string strText, string strKey)
        {
            byte[] bPlain = Encoding.UTF8.GetBytes(strText);
            return BitConverter.ToString(Transform(true, bPlain, strKey)).Replace("-", "");
        }

        public static string Decrypt(string strHex, string strKey)
        {
            byte[] bCipher = Enumerable.Range(0, strHex.Length / 2).Select(i => Convert.ToByte(strHex.Substring(i * 2, 2), 16)).ToArray();
            return Encoding.UTF8.GetString(Transform(false, bCipher, strKey));
        }

        private static byte[] Transform(bool bEncrypt, byte[] bInput, string strKey)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Key = Encoding.UTF8.GetBytes(strKey);
                using (ICryptoTransform transform = bEncrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
                {
                    return transform.TransformFinalBlock(bInput, 0, bInput.Length);
                }
            }
        }
    }
}
