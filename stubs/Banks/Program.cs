// Stand-in for the banks' HTTP servers that the gateway posts to, which cannot be reached from here:
// South Indian Bank's block request (POST /sib) and HDFC's UPI service (POST /upi/<collect>, POST /upi/mePayInetentReq).
// Each answer is computed from the request; the HDFC merchants' keys are in App.config.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using UPIKit;

namespace Banks
{
    public static class Program
    {
        private static int iMessageNo;

        public static void Main()
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(ConfigurationManager.AppSettings["BANKS_PREFIX"]);
            listener.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string strAnswer;
                try
                {
                    string strBody = new StreamReader(context.Request.InputStream).ReadToEnd();
                    string strPath = context.Request.Url.AbsolutePath;
                    strAnswer = strPath == "/sib" ? BlockFunds(HttpUtility.ParseQueryString(strBody)) : Upi(strBody, strPath.EndsWith("/mePayInetentReq"));
                }
                catch (Exception ex)
                {
                    context.Response.StatusCode = 400;
                    strAnswer = ex.Message;
                }
                byte[] bAnswer = Encoding.UTF8.GetBytes(strAnswer);
                context.Response.OutputStream.Write(bAnswer, 0, bAnswer.Length);
                context.Response.Close();
            }
        }

        private static bool IsAmount(string strAmount)
        {
            decimal dAmount;
            return decimal.TryParse(strAmount, NumberStyles.Number, CultureInfo.InvariantCulture, out dAmount) && dAmount > 0;
        }

        // SIB: 000|msgId|blockAcid|amount|accountNo|transRefNo, or code|message
        private static string BlockFunds(NameValueCollection nvcRequest)
        {
            if (!IsAmount(nvcRequest["AMT"]))
                return "E01|Invalid amount";
            int iNo = Interlocked.Increment(ref iMessageNo);
            return "000|SIB" + iNo.ToString("D8") + "|BLK" + iNo + "|" + nvcRequest["AMT"] + "|" + nvcRequest["ITC"] + "|" + nvcRequest["PRN"];
        }

        // HDFC UPI: {"requestMsg","pgMerchantId"} in, orderId|status|message|amount out, encrypted under the merchant's keys
        private static string Upi(string strBody, bool bIntent)
        {
            Dictionary<string, string> dictRequest = new JavaScriptSerializer().Deserialize<Dictionary<string, string>>(strBody);
            string strMerchantId = dictRequest["pgMerchantId"];
            string[] strFields = UPISecurity.Decrypt(dictRequest["requestMsg"], ConfigurationManager.AppSettings[strMerchantId + ".RequestKey"]).Split('|');
            string strAnswer = strFields[1] + "|FAILURE|Invalid amount";
            if (IsAmount(strFields[8]))
                strAnswer = strFields[1] + "|SUCCESS|" + (bIntent ? "Intent request accepted" : "Collect request sent to " + strFields[2]) + "|" + strFields[8];
            return UPISecurity.Encrypt(strAnswer, ConfigurationManager.AppSettings[strMerchantId + ".ResponseKey"]);
        }
    }
}
