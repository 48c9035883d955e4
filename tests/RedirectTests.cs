/*
 * Sends EPI and S2S requests for banks 101 to 105 through the gateway's start page and checks each
 * redirect. It checks the target page and the request inside it, after decrypting with Site's
 * helpers and URL-decoding as many times as the value was encoded. EpiRequest builds the plain
 * bank request that the EPI cases expect from the fixed agency, client and amount that SendEpi
 * sends. One test rewrites site/Web.config and waits through the site's restart, then restores the
 * file so that later tests see the original settings. The cookie example is checked with the
 * cookie passed by hand, since Site's client keeps none.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace FT.Tests
{
    /// <summary>
    /// The redirects that send a transaction on, and the cookie example
    /// </summary>
    public class RedirectTests
    {
        /// <summary>
        /// Bank 101's URL; both the ATOM redirect and the S2S request carry it.
        /// </summary>
        private const string AtomUrl = "https://atom.bank.example/paynetz/epi";

        /// <summary>
        /// PID is the AgencyId, ITC the ClientId and PRN the reference that SendEpi sends; the
        /// currency is fixed at INR, and RU is the site's return page for the bank.
        /// </summary>
        private static string EpiRequest(string strRef, string strReturnPage)
        {
            return "PID=AG1&PRN=" + strRef + "&ITC=C1&AMT=250.50&CRN=INR&RU=http://127.0.0.1:8080/" + strReturnPage;
        }

        /// <summary>
        /// strMore is appended as it stands, so it must begin with &amp;.
        /// </summary>
        private static HttpResponseMessage SendEpi(string strBankID, int iBankGroupID, string strRef, string strMore = "")
        {
            return Site.Send("InterfaceType=EPI&BankID=" + strBankID + "&BankGroupID=" + iBankGroupID + "&AgencyId=AG1&ClientId=C1&Amount=250.50&TransactionRefNo=" + strRef + strMore);
        }

        [Fact]
        public void EpiRedirectsToTheGroupPageWithTheEncryptedRequest()
        {
            // a reference that ends as padded Base64 does keeps its "=="
            string strRef = Site.NewRef("T") + "==";
            // For group 10 the target is RequestAtom.aspx, and the decrypted value needs one
            // URL-decode.
            string strLocation = Site.Location(SendEpi("101", 10, strRef));
            Assert.StartsWith("RequestAtom.aspx?enc=", strLocation);
            Assert.Equal(EpiRequest(strRef, "ResponseAtom.aspx") + "&atomurl=" + AtomUrl, WebUtility.UrlDecode(Site.DecryptQueryString(strLocation)));
            // The same plain request also appears in PG.log as that page's query string.
            Assert.Contains("RequestAtom.aspx?" + EpiRequest(strRef, "ResponseAtom.aspx") + "&atomurl=" + AtomUrl, Site.Log());
        }

        [Fact]
        public void CbiSendsTheRequestAesEncryptedUnderTheCbiKey()
        {
            string strRef = Site.NewRef("T");
            // The param value is URL-encoded Base64; the CBI key given here is 16 characters, so
            // its UTF-8 bytes make an AES-128 key for DecryptEcb.
            Match match = Regex.Match(Site.Location(SendEpi("103", 21, strRef)), @"^RequestCBI\.aspx\?param=([^&]+)&CBIBankUrl=https://cbi\.bank\.example/pay$");
            Assert.True(match.Success);
            Assert.Equal(EpiRequest(strRef, "ResponseCBI.aspx"), Site.DecryptEcb(System.Convert.FromBase64String(WebUtility.UrlDecode(match.Groups[1].Value)), "CBI-AES-KEY-0016"));
        }

        [Fact]
        public void BobAndGalvetroRedirects()
        {
            string strRef = Site.NewRef("T");
            string strLocation = Site.Location(SendEpi("104", 30, strRef, "&AppId=APP1"));
            Assert.StartsWith("ResultBOB.aspx?enc=", strLocation);
            // BOB's encrypted string holds only the reference and the AppId as RequestType, with
            // nothing left to URL-decode.
            Assert.Equal("TxnRefNo=" + strRef + "&RequestType=APP1", Site.DecryptQueryString(strLocation));

            // EncData decrypts under the ATOMRequestHASHKey value sent with the request, so the
            // Galvetro key comes from the request itself.
            Match match = Regex.Match(Site.Location(SendEpi("105", 31, strRef, "&ATOMRequestHASHKey=GALVETRO-KEY-016")), @"^RequestGalvetro\.aspx\?EncData=([^&]+)&GalvetroUrl=https://galvetro\.bank\.example/pay$");
            Assert.True(match.Success);
            Assert.Equal(EpiRequest(strRef, "ResponseGalvetro.aspx"), Site.DecryptEcb(System.Convert.FromBase64String(WebUtility.UrlDecode(match.Groups[1].Value)), "GALVETRO-KEY-016"));
        }

        [Fact]
        public void S2SRedirectsWithTheXmlRequest()
        {
            string strRef = Site.NewRef("T");
            // S2S puts the request in XML without RU; the XML and S2SUrl are URL-encoded twice
            // inside the encrypted string.
            string strLocation = Site.Location(Site.Send("InterfaceType=S2S&BankID=101&BankGroupID=10&AgencyId=AG1&ClientId=C1&Amount=250.50&TransactionRefNo=" + strRef));
            Assert.StartsWith("S2SRequestResponse.aspx?enc=", strLocation);
            Assert.Equal("param=<BankRequest><PID>AG1</PID><PRN>" + strRef + "</PRN><ITC>C1</ITC><AMT>250.50</AMT><CRN>INR</CRN></BankRequest>&S2SUrl=" + AtomUrl,
                WebUtility.UrlDecode(WebUtility.UrlDecode(Site.DecryptQueryString(strLocation))));
        }

        [Fact]
        public void CookieExampleSetsTheCookieAndReadsItBack()
        {
            string strValue = Site.NewRef("V");
            // Encoding keeps the & and the spaces inside the one value parameter.
            HttpResponseMessage first = Site.Get("CookieExample.aspx?value=" + WebUtility.UrlEncode(strValue + " & Co"));
            Assert.Equal("PGExample: (none)", first.Content.ReadAsStringAsync().Result);
            // Exactly one Set-Cookie may name PGExample; Assert.Single returns it for the checks
            // below.
            string strSetCookie = Assert.Single(first.Headers.GetValues("Set-Cookie"), strCookie => strCookie.StartsWith("PGExample="));
            Assert.Contains("HttpOnly", strSetCookie);
            // Only the name=value part before the first ; is sent back, as a browser would send
            // it, and the page shows the value HTML-encoded.
            Assert.Equal("PGExample: " + strValue + " &amp; Co", Site.Get("CookieExample.aspx", strSetCookie.Split(';')[0]).Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void AxisWithTheNewIntegrationGoesThroughRequestAxis()
        {
            string strRef = Site.NewRef("T");
            // Bank 102 with group 2 goes through RequestAxis.aspx while NEW_AXISPG_INTEGRATION is
            // ON; the Web.config test below turns that switch off.
            string strLocation = Site.Location(SendEpi("102", 2, strRef));
            Assert.StartsWith("RequestAxis.aspx?enc=", strLocation);
            Assert.Equal("QS=" + EpiRequest(strRef, "ResponseAxis.aspx") + "&RU=http://127.0.0.1:8080/ResponseAxis.aspx&AxisUrl=https://axis.bank.example/pg",
                WebUtility.UrlDecode(WebUtility.UrlDecode(Site.DecryptQueryString(strLocation))));
        }

        [Fact]
        public void GroupWithoutItsOwnPageGoesStraightToTheBank()
        {
            string strRef = Site.NewRef("T");
            // Group 99 has no page of its own, so the location is the bank URL itself, with the
            // plain request as its query.
            Assert.Equal(AtomUrl + "?" + EpiRequest(strRef, "ResponseAtom.aspx"), Site.Location(SendEpi("101", 99, strRef)));
        }

        [Fact]
        public void InactiveBankIsRefused()
        {
            // Bank 110 must end in a server error with no Location header, so nothing is
            // redirected to a bank.
            HttpResponseMessage response = SendEpi("110", 10, Site.NewRef("T"));
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Null(response.Headers.Location);
        }

        [Fact]
        public void AtomNewFormatOnAndAxisIntegrationOffFromWebConfig()
        {
            string strConfigPath = Path.Combine(Site.Root, "site/Web.config");
            string strConfig = File.ReadAllText(strConfigPath);
            string strRef = Site.NewRef("T");
            try
            {
                // Each Replace needs the exact attribute text; if it is not found, the file is
                // written back unchanged, WaitForPage runs out of tries and the assertion fails.
                File.WriteAllText(strConfigPath, strConfig.Replace("\"PG_ATOM_NEWREQUESTFORMAT\" value=\"OFF\"", "\"PG_ATOM_NEWREQUESTFORMAT\" value=\"ON\"")
                    .Replace("\"NEW_AXISPG_INTEGRATION\" value=\"ON\"", "\"NEW_AXISPG_INTEGRATION\" value=\"OFF\""));
                // Returns once ATOM's redirect names RequestAtomPG.aspx, which shows that the
                // restarted site read the new setting.
                Assert.StartsWith("RequestAtomPG.aspx?enc=", WaitForPage(strRef, "RequestAtomPG.aspx"));
                // With the Axis switch off, bank 102 with group 2 goes straight to the Axis URL
                // with the plain request.
                Assert.Equal("https://axis.bank.example/pg?" + EpiRequest(strRef, "ResponseAxis.aspx"), Site.Location(SendEpi("102", 2, strRef)));
            }
            finally
            {
                // Restoring in finally and waiting for RequestAtom.aspx again keeps the changed
                // settings away from later tests, which the assembly's non-parallel setting holds
                // back meanwhile.
                File.WriteAllText(strConfigPath, strConfig);
                WaitForPage(strRef, "RequestAtom.aspx");
            }
        }

        // The site restarts when Web.config changes: ask until ATOM's redirect names the page
        private static string WaitForPage(string strRef, string strPage)
        {
            string strLocation = "";
            // At most 60 tries, 500 ms apart, or about 30 seconds; the last location is returned
            // even if it never matched, so the caller's assertion shows it.
            for (int i = 0; i < 60 && !strLocation.StartsWith(strPage + "?"); i++)
            {
                Thread.Sleep(500);
                // Bank 101 with group 29 is the request whose target follows
                // PG_ATOM_NEWREQUESTFORMAT.
                strLocation = Site.Location(SendEpi("101", 29, strRef));
            }
            return strLocation;
        }
    }
}
