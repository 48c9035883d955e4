using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Xunit;

// A test changes site/Web.config for a while: nothing else may run meanwhile.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FT.Tests
{
    /// <summary>
    /// The started site (bash start.sh), called as a browser would, without following redirects
    /// </summary>
    public static class Site
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        /// <summary>
        /// Redirects are not followed, so tests can check the 302 and its Location; cookies are
        /// sent only when a test passes them in.
        /// </summary>
        private static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false });

        public static HttpResponseMessage Get(string strPathAndQuery, string strCookie = null)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, "http://127.0.0.1:8080/" + strPathAndQuery);
            if (strCookie != null)
                request.Headers.Add("Cookie", strCookie);
            return client.SendAsync(request).Result;
        }

        public static HttpResponseMessage Send(string strQuery)
        {
            return Get("SendDataPG.aspx?" + strQuery);
        }

        /// <summary>
        /// The redirect's target, without the leading / that the host may add
        /// </summary>
        public static string Location(HttpResponseMessage response)
        {
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            return response.Headers.Location.OriginalString.TrimStart('/');
        }

        public static string NewRef(string strPrefix)
        {
            // The ref is the prefix plus 10 hex digits, e.g. "T" gives 11 characters.
            return strPrefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        public static string Log()
        {
            return File.ReadAllText(Path.Combine(Root, "site/App_Data/Logs/PG.log"));
        }

        /// <summary>
        /// The plain form of an "enc" query string part (ASCrypt's AES-CBC under SHA-256 of the gateway's key, IV first)
        /// </summary>
        public static string DecryptQueryString(string strLocation)
        {
            // Everything after the first "?enc=" is taken, so the location must contain it; it is
            // URL-decoded before Base64 since the value arrives escaped.
            byte[] bCipher = Convert.FromBase64String(WebUtility.UrlDecode(strLocation.Substring(strLocation.IndexOf("?enc=") + 5)));
            using (Aes aes = Aes.Create())
            {
                aes.Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("<QUERYSTRING_ENCRYPTION_KEY>"));
                // The first 16 bytes are the IV, and only the bytes after them are decrypted.
                aes.IV = bCipher.Take(16).ToArray();
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(bCipher, 16, bCipher.Length - 16));
            }
        }

        /// <summary>
        /// AES/ECB under the key's bytes, as the CBI and Galvetro formats use it
        /// </summary>
        public static string DecryptEcb(byte[] bCipher, string strKey)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                // The key's UTF-8 bytes must number 16, 24 or 32, or setting Key throws.
                aes.Key = Encoding.UTF8.GetBytes(strKey);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(bCipher, 0, bCipher.Length));
            }
        }
    }
}
