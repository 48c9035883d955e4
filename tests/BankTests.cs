/*
 * Sends EPI requests for banks 106 to 109 through the gateway's start page and checks where each
 * one ends up. Redirect targets are read through Site.Location. HDFC answers are decrypted with
 * the UPI kit's Decrypt. Razorpay intent answers are parsed as JSON and compared with the rows the
 * gateway stored in its database. The SIB and HDFC cases rely on the bank service, whose answers
 * are computed from the request, so each expected value follows from what the test sends.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using MySqlConnector;
using Newtonsoft.Json.Linq;
using UPIKit;
using Xunit;

namespace FT.Tests
{
    /// <summary>
    /// The ING hold service, SIB, HDFC UPI and Razorpay UPI
    /// </summary>
    public class BankTests
    {
        /// <summary>
        /// Appended to every HDFC request. The AgencyId comes back as the encrypted MerchantId, and
        /// the two hash keys travel as request parameters.
        /// </summary>
        private const string HdfcKeys = "&AgencyId=HDFC000000000001&ATOMRequestHASHKey=0123456789abcdef0123456789abcdef&ATOMResponseHASHKey=fedcba9876543210fedcba9876543210";
        /// <summary>
        /// Same value as ATOMResponseHASHKey above; the redirect's UPIRes and MerchantId both
        /// decrypt under it.
        /// </summary>
        private const string HdfcResponseKey = "fedcba9876543210fedcba9876543210";

        /// <summary>
        /// Sends one ING request for the customer with the fixed reference T19 and an expiry date
        /// 30 days ahead in dd-MM-yyyy, and returns the redirect target; Description carries HOLD
        /// or CHARGE.
        /// </summary>
        private static string Ing(string strCustomer, string strDescription, int iAmount)
        {
            return Site.Location(Site.Send("InterfaceType=EPI&BankID=106&BankGroupID=19&TransactionRefNo=T19&OTAC=1234&ClientId=" + strCustomer + "&Description=" + strDescription
                + "&Amount=" + iAmount + "&ExpiryDate=" + DateTime.Today.AddDays(30).ToString("dd-MM-yyyy")));
        }

        [Fact]
        public void IngHoldThenChargesOfTheSameCustomer()
        {
            // A fresh customer each run, so the amounts below start from no earlier hold.
            string strCustomer = Site.NewRef("C");
            Assert.Equal("ResultING.aspx?PAID=Y&PRN=T19&ITC=T19&BID=ING-T19&AMT=500&CRN=INR&MSGID=17P&MSG=Transaction completed successfully", Ing(strCustomer, "HOLD", 500));
            Assert.Equal("ResultING.aspx?PAID=Y&PRN=T19&ITC=T19&BID=ING-T19&AMT=200&CRN=INR&MSGID=17N&MSG=Transaction completed successfully", Ing(strCustomer, "CHARGE", 200));
            // 500 held less 200 charged leaves 300, so a charge of 900 is refused with PAID=N and
            // the remainder named in the message.
            Assert.Equal("ResultING.aspx?PAID=N&PRN=T19&ITC=T19&BID=ING-T19&AMT=900&CRN=INR&MSGID=17N&MSG=Amount is over the hold of 300", Ing(strCustomer, "CHARGE", 900));
        }

        [Fact]
        public void SibBlockRequestAnswered()
        {
            // The bank's counter is written as eight digits in msgId and unpadded in blockAcid,
            // and it grows with every block request, so the pattern matches digits rather than
            // fixed values; ClientId comes back as BankRefNo and TransactionRefNo as TransRefNo.
            string strLocation = Site.Location(Site.Send("InterfaceType=EPI&BankID=107&BankGroupID=20&AgencyId=AG1&ClientId=C20&Amount=150&TransactionRefNo=T20"));
            Assert.Matches(@"^ResultSIB\.aspx\?Response=resCode=000\|msgId=SIB\d{8}\|blockAcid=BLK\d+\|amount=150\|BankRefNo=C20\|TransRefNo=T20$", strLocation);
        }

        [Fact]
        public void SibErrorKeepsTheTransactionRefNo()
        {
            // Amount 0 fails the bank's positive-amount check, which answers only E01|Invalid
            // amount; the redirect then has empty ids and amount 0 but still carries T20 from the
            // request.
            Assert.Equal("ResultSIB.aspx?Response=resCode=E01|msgId=|blockAcid=|amount=0|BankRefNo=|TransRefNo=T20",
                Site.Location(Site.Send("InterfaceType=EPI&BankID=107&BankGroupID=20&AgencyId=AG1&ClientId=C20&Amount=0&TransactionRefNo=T20")));
        }

        [Fact]
        public void HdfcUpiCollectRedirectsWithTheBankAnswer()
        {
            string strRef = Site.NewRef("T");
            // Both parts are uppercase hex from the UPI kit's Encrypt, hence [0-9A-F]+.
            Match match = Regex.Match(Site.Location(Site.Send("InterfaceType=EPI&BankID=108&BankGroupID=35&FromAccountNo=payer@upi&Amount=75&TransactionRefNo=" + strRef + HdfcKeys)),
                "^ResultUPIHDFC\\.aspx\\?UPIRes=([0-9A-F]+)&MerchantId=([0-9A-F]+)$");
            Assert.True(match.Success);
            // The bank echoes the order id, the payer address and the amount field from the
            // request, so 75 sent here must have reached the bank as 75.00.
            Assert.Equal(strRef + "|SUCCESS|Collect request sent to payer@upi|75.00", UPISecurity.Decrypt(match.Groups[1].Value, HdfcResponseKey));
            Assert.Equal("HDFC000000000001", UPISecurity.Decrypt(match.Groups[2].Value, HdfcResponseKey));
        }

        [Fact]
        public void HdfcUpiIntentAnswersJson()
        {
            string strRef = Site.NewRef("T");
            // With UPIIntent=Y the test expects a JSON body instead of a redirect; MemberLoginId
            // and MerchantVPA come back as MemberId and MerchantVPA.
            HttpResponseMessage response = Site.Send("InterfaceType=EPI&BankID=108&BankGroupID=35&UPIIntent=Y&MemberLoginId=M1&MerchantVPA=merchant@hdfc&FromAccountNo=payer@upi&Amount=75&TransactionRefNo=" + strRef + HdfcKeys);
            JObject answer = JObject.Parse(response.Content.ReadAsStringAsync().Result);
            Assert.Equal("SUCCESS", (string)answer["ResponseStatus"]);
            Assert.Equal(strRef, (string)answer["OrderId"]);
            Assert.Equal("M1", (string)answer["MemberId"]);
            Assert.Equal("merchant@hdfc", (string)answer["MerchantVPA"]);
            // Data holds the bank's intent answer as plain text, with one more field after the
            // amount.
            Assert.Equal(strRef + "|SUCCESS|Intent request accepted|75.00|6012", (string)answer["Data"]);
        }

        [Fact]
        public void RazorpayIntentStoresEachRequestAndAnswersJson()
        {
            string strRequest = "PID=AG9&PRN=T36&ITC=C1&AMT=10&CRN=INR&RU=http://127.0.0.1:8080/ResponseRazorpay.aspx";
            // Two new order ids with otherwise identical requests show that each one is stored
            // under its own sOrderID, with neither overwriting the other.
            List<string> lstOrders = new List<string> { Site.NewRef("O"), Site.NewRef("O") };
            foreach (string strOrder in lstOrders)
            {
                HttpResponseMessage response = Site.Send("InterfaceType=EPI&BankID=109&BankGroupID=36&UPIIntent=Y&MemberLoginId=M1&AgencyId=AG9&ClientId=C1&ProductId=P1&Amount=10&TransactionRefNo=T36&UPIOrderID=" + strOrder);
                Assert.Equal("application/json", response.Content.Headers.ContentType.MediaType);
                JObject answer = JObject.Parse(response.Content.ReadAsStringAsync().Result);
                Assert.Equal("true", (string)answer["ResponseStatus"]);
                Assert.Equal(strOrder, (string)answer["OrderId"]);
                Assert.Equal("M1", (string)answer["MemberId"]);
                Assert.Equal(strRequest, (string)answer["Data"]);
            }
            // Reads the gateway's table directly to check what was stored for each order.
            using (MySqlConnection connection = new MySqlConnection("Server=127.0.0.1;Port=3307;Database=pg;User ID=pg;Password=pg"))
            {
                connection.Open();
                foreach (string strOrder in lstOrders)
                {
                    // CONCAT_WS joins the four columns with single spaces, which gives the
                    // expected form request plus " AG9 109 P1".
                    MySqlCommand command = new MySqlCommand("SELECT CONCAT_WS(' ', sRequest, sAgencyID, sBankID, sProductID) FROM tblRazorpayRequest WHERE sOrderID = @order", connection);
                    command.Parameters.AddWithValue("@order", strOrder);
                    Assert.Equal(strRequest + " AG9 109 P1", command.ExecuteScalar());
                }
            }
        }

        [Fact]
        public void RazorpayWithoutIntentRedirects()
        {
            // Without UPIIntent the same kind of request is redirected, with the request encrypted
            // into the enc part.
            string strLocation = Site.Location(Site.Send("InterfaceType=EPI&BankID=109&BankGroupID=37&AgencyId=AG9&ClientId=C1&Amount=10&TransactionRefNo=T37"));
            Assert.StartsWith("RequestUPIRazorPay.aspx?enc=", strLocation);
            // The QS value comes back URL-encoded twice inside the decrypted string, so two
            // decodes give the plain request.
            Assert.Equal("QS=PID=AG9&PRN=T37&ITC=C1&AMT=10&CRN=INR&RU=http://127.0.0.1:8080/ResponseRazorpay.aspx",
                System.Net.WebUtility.UrlDecode(System.Net.WebUtility.UrlDecode(Site.DecryptQueryString(strLocation))));
        }
    }
}
