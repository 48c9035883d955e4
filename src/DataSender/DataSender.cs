/*
 * Routes one payment request to its bank. SendDataToBank looks up the bank's URL and return URL
 * and builds the request text through the supplied BankRequest. It then acts on the bank group ID
 * in one of three ways: it redirects the browser to a local request page with an encrypted query
 * string, it calls the bank itself over HTTP or SOAP and redirects to a result page, or it writes
 * a JSON reply. Most redirect branches pass their parameters through GetEncryptedPGQueryString,
 * which splits an ampersand-joined string into pairs and hands them to CryptoQueryStringHandler.
 * The direct HTTPS calls change process-wide ServicePointManager settings and install
 * customCertificateValidation before connecting. The nested JSON class shapes the request body for
 * bank group 35.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Net;
using System.IO;
using System.Data;
using FT.GenericBL;
using GenericDBManipulation;
using FT.TradingBL;
using FT.iNetNet;
using ASCrypt;
using System.Messaging;
using Microsoft.Practices.EnterpriseLibrary.Data;
using INGService;
using System.Configuration;
using System.Globalization;
using System.Threading;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json.Linq;

namespace FT.PG.DataSender
{
    /// <summary>
    /// Keeps no configuration of its own. Each SendDataToBank call creates a fresh DataFetcher and
    /// LogWriter in the instance fields, so two overlapping calls on one instance would share and
    /// overwrite them.
    /// </summary>
    public class DataSender
    {
        #region --Variable Declaration--
        /// <summary>
        /// Log writer bound to the configured PG log file path; it is replaced at the start of
        /// every SendDataToBank call.
        /// </summary>
        private LogWriter lwlog;
        /// <summary>
        /// Database helper built from the PG connection string in SendDataToBank; the catch and
        /// finally blocks rely on it being set before the try begins.
        /// </summary>
        private DataFetcher df;
        public static string strRequestUrl;
        public static string strS2SURL;
        #endregion

        #region --Send Transaction Data to corresponding Bank--
        /// <summary>
        /// Returns true on every path that finishes; failures reach the caller as exceptions
        /// rethrown from the catch. strpInterfaceType picks the request format ("EPI" query string
        /// or "S2S" XML) and ipBankGroupID picks the branch. strInterface only affects the group 19
        /// hold comment, and strUPIIntent with strMemberLoginId only affect the JSON replies of
        /// groups 35 and 36. Redirects pass endResponse false, so execution continues after each
        /// redirect and reaches the return.
        /// </summary>
        public bool SendDataToBank(string strpInterfaceType, string strpBankID, int ipBankGroupID, FT.PG.SendRequest.BankRequest bankrequest, Page ParentPage, string strInterface, string strUPIIntent = "N",string strMemberLoginId = "")
        {

            int RecordsAffected = 0;
            String MessageOut = "";
            // Created outside the try so that the catch and finally blocks can close it without a
            // null check.
            df = new DataFetcher(FT.GenericBL.GenericConfigManager.PG_CONN_STRING);

            string strBankURL = "", strBankRequest = "", strProxy = "", strUsername = "", strPassword = "";
            try
            {

                string strSQLBankDetails = string.Empty;
                string strBankURLCouponPage = string.Empty;
                strBankRequest = string.Empty;
                string strBankresponse = string.Empty;
                
                lwlog = new LogWriter(GenericBL.PGConfigManager.PG_LOGFILE_PATH);
                // Single quotes in the bank ID are doubled before being embedded in the CALL text,
                // and a null ID becomes an empty string.
                strSQLBankDetails = "CALL stp_GetActiveBankDetails('" + (strpBankID ?? string.Empty).Replace("'", "''") + "')";
                DataSet dsBankDetails = df.ExecuteDataSet(strSQLBankDetails, ref RecordsAffected, ref MessageOut);
                // Closed right after the read; the finally block checks IsConnected again in case
                // an exception skips this line.
                df.CloseConnection();
                // Only the first row is read; if the procedure returns no row, Rows[0] throws and
                // the catch rethrows the exception to the caller.
                strBankURL = Convert.ToString(dsBankDetails.Tables[0].Rows[0]["sBankURL"]);
                // sReturnURL is passed to the query-string builder and, for group 2, forwarded as
                // the RU parameter.
                strBankURLCouponPage = Convert.ToString(dsBankDetails.Tables[0].Rows[0]["sReturnURL"]);
                // The looked-up URL is stored on the request object before either builder below is
                // called.
                bankrequest.BankURL = strBankURL;
              
                // The switch trims and upper-cases the type, so " epi " still builds a query
                // string. Any other value leaves strBankRequest empty, and a null type makes Trim
                // throw.
                switch (strpInterfaceType.Trim().ToUpper())
                {
                    case "EPI":
                        // The group ID is passed as text, together with the return URL, to the
                        // query-string builder; the XML builder below takes only the group ID.
                        strBankRequest = bankrequest.FormQueryString(Convert.ToString(ipBankGroupID), strBankURLCouponPage);
                        break;

                    case "S2S":
                        strBankRequest = bankrequest.FormXMLString(Convert.ToString(ipBankGroupID));
                        break;
                }
               
                lwlog.WriteLog(strBankRequest);
                // Logs the full bank URL with the unencrypted request appended.
                lwlog.WriteLog(strBankURL + "?" + strBankRequest);
                // This check compares the raw, untrimmed value, so only exactly "EPI" takes the
                // redirect branch. Any other value, such as "epi" (which still built a query
                // string above), falls to the S2S branch at the end.
                if (strpInterfaceType == "EPI")
                {
                     string strqsBankUrl1;
                     WebProxy proxyObject = null;
                     // A proxy is built only when an IP is configured, and PG_PROXY_PORT must then
                     // parse as an integer or Convert.ToInt32 throws. The proxy is attached only
                     // in the group 19 SOAP call.
                     if (PGConfigManager.PG_PROXY_IP.Trim() != string.Empty)
                     {
                         NetworkCredential credentials = new NetworkCredential(PGConfigManager.PG_PROXY_USERNAME, PGConfigManager.PG_PROXY_PWD);
                         LogWriter.WriteLog("DataSender.cs", "SendDataToBank", "Proxy IP:" + PGConfigManager.PG_PROXY_IP + "Proxy UserName:" + PGConfigManager.PG_PROXY_USERNAME);
                         proxyObject = new WebProxy(PGConfigManager.PG_PROXY_IP, Convert.ToInt32(PGConfigManager.PG_PROXY_PORT));
                         Uri uri = new Uri(strBankURL);
                         CredentialCache credentialCache = new CredentialCache();
                         // Registers the credentials for Basic authentication against the bank URL
                         // only; a malformed strBankURL makes the Uri constructor throw here.
                         credentialCache.Add(uri, "Basic", credentials);
                         proxyObject.Credentials = credentialCache;
                     }
                     // IndusInd Bank Changes

                     if (Convert.ToString(ipBankGroupID) == "5")
                     {
                         lwlog.WriteLog("RequestIndusInd.aspx?" + strBankRequest);
                         // Most redirect branches below follow this pattern. The bank URL is
                         // appended as an extra named parameter, the whole string goes through
                         // GetEncryptedPGQueryString, and the browser is sent to a local request
                         // page that receives the encrypted result.
                         strqsBankUrl1 = strBankRequest + "&IndusIndUrl=" + strBankURL;
                         string strBankRequest1 = GetEncryptedPGQueryString(strqsBankUrl1);
                         ParentPage.Response.Redirect("RequestIndusInd.aspx?" + strBankRequest1, false);

                     }

                     // Atom Bank Changes
                     else if (Convert.ToString(ipBankGroupID) == "10")
                     {
                         lwlog.WriteLog("RequestAtom.aspx?" + strBankRequest + "&atomurl=" + strBankURL);
                         strqsBankUrl1 = strBankRequest + "&atomurl=" + strBankURL;
                         string strBankRequest1 = GetEncryptedPGQueryString(strqsBankUrl1);
                      // An empty, missing or "OFF" setting keeps the older request page; any other
                      // value selects the newer page.
                      if (string.IsNullOrEmpty(PGConfigManager.PG_ATOM_NEWREQUESTFORMAT) || PGConfigManager.PG_ATOM_NEWREQUESTFORMAT == "OFF")
                     {
                         ParentPage.Response.Redirect("RequestAtom.aspx?" + strBankRequest1, false);
                     }
                     else
                     {
                         ParentPage.Response.Redirect("RequestAtomPG.aspx?" + strBankRequest1, false);
                     }
                     }
                     // Citi Bank Changes
                     else if (Convert.ToString(ipBankGroupID) == "12")
                     {
                         lwlog.WriteLog("RequestCITI.aspx?" + strBankRequest + "&Citiurl=" + strBankURL);
                         strqsBankUrl1 = strBankRequest + "&Citiurl=" + strBankURL;
                         string strBankRequest1 = GetEncryptedPGQueryString(strqsBankUrl1);
                         ParentPage.Response.Redirect("RequestCITI.aspx?" + strBankRequest1, false);
                     }

                     // YES Bank Changes
                     else if (Convert.ToString(ipBankGroupID) == "13")
                     {
                         lwlog.WriteLog("RequestYES.aspx?" + strBankRequest + "&YesBankUrl=" + strBankURL);
                         strqsBankUrl1 = strBankRequest + "&YesBankUrl=" + strBankURL;
                         string strBankRequest1 = GetEncryptedPGQueryString(strqsBankUrl1);
                         ParentPage.Response.Redirect("RequestYES.aspx?" + strBankRequest1, false);
                     }

                     // Federal Bank Changes

                     else if (Convert.ToString(ipBankGroupID) == "15")
                     {
                         // Unlike the neighbouring branches, no bank URL parameter is appended
                         // here; only the built request is encrypted.
                         string strBankRequest1 = GetEncryptedPGQueryString(strBankRequest);
                         lwlog.WriteLog("RequestFederal.aspx?strQueryString: " + strBankRequest + " ");
                         ParentPage.Response.Redirect("RequestFederal.aspx?" + strBankRequest1, false);
                     }

                     // TECH ADVANTAGE Bank Changes

                     else if (Convert.ToString(ipBankGroupID) == "17")
                     {
                         lwlog.WriteLog("RequestTechAdv.aspx?" + strBankRequest + "&url=" + strBankURL);
                         strqsBankUrl1 = strBankRequest + "&url=" + strBankURL;
                         string strBankRequest1 = GetEncryptedPGQueryString(strqsBankUrl1);
                         ParentPage.Response.Redirect("RequestTechAdv.aspx?" + strBankRequest1, false);
                     }
                     // BILL DESK Bank Changes
                    
                     else if (Convert.ToString(ipBankGroupID) == "18")
                     {
                         lwlog.WriteLog("RequestBILL.aspx?" + strBankRequest + "&BillDeskUrl=" + strBankURL);
                         strqsBankUrl1 = strBankRequest + "&BillDeskUrl=" + strBankURL;
                         string strBankRequest1 = GetEncryptedPGQueryString(strqsBankUrl1);
                         ParentPage.Response.Redirect("RequestBILL.aspx?" + strBankRequest1, false);
                     }
                    
                     else if (Convert.ToString(ipBankGroupID) == "19")
                     {

                         // This group calls the bank's SOAP service from the server instead of
                         // redirecting the browser, with the service endpoint overridden by the
                         // looked-up bank URL.
                         INGService.OSTMRPCWSIService service = new INGService.OSTMRPCWSIService();
                         service.Url = strBankURL;

                         // Credentials come from the bank's stored row. Without a row, the call
                         // below goes out with no credentials and no proxy, and this branch sets
                         // no certificate callback.
                         DataTable dtCredentials = FT.PG.SendRequest.BankRequest.GetBankCredentials(bankrequest.BankID);
                         if (dtCredentials != null && dtCredentials.Rows.Count > 0)
                         {
                             // The stored password is decrypted before the credential is built;
                             // the user name is used as stored.
                             String strDecryptedData = CommonMethods.Decrypting(Convert.ToString(dtCredentials.Rows[0]["sPassword"]));
                             NetworkCredential credentials = new NetworkCredential(Convert.ToString(dtCredentials.Rows[0]["sUserName"]), strDecryptedData);
                             Uri uri = new Uri(service.Url);
                             ICredentials credentialCache = credentials.GetCredential(uri, "Basic");
                             service.Credentials = credentialCache;
                             if (proxyObject != null)
                             {
                                 service.Proxy = proxyObject;
                             }
                             // ServicePointManager is static, so this callback replaces the
                             // certificate check for every later HTTPS request in the process, not
                             // only this service.
                             System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(customCertificateValidation);
                         }

                         //Hold
                         if (bankrequest.Description.ToUpper() == "HOLD")
                             {
                                 CreateOrAddHold cmdSingleHold = new CreateOrAddHold();
                                 cmdSingleHold.applicationId = "OBP";
                                 cmdSingleHold.tradingCustomerId = bankrequest.ClientId;
                                 cmdSingleHold.holdCode = PGConfigManager.PG_ING_HOLDCODE;
                                 cmdSingleHold.amount = bankrequest.Amount;

                                 // Only the "CNT" interface sends the reference number and OTAC in
                                 // the comment; every other interface sends just the separator
                                 // "|".
                                 if (strInterface != "CNT")
                                 {
                                     cmdSingleHold.txnComment = string.Empty + "|" + string.Empty;
                                 }
                                 else
                                 {
                                     cmdSingleHold.txnComment = bankrequest.TransactionRefNo + "|" + bankrequest.OTAC;
                                 }

                                 // Moves the expiry one day forward. The date is normalised with
                                 // '-' separators, parsed, incremented, and written back to
                                 // bankrequest.ExpiryDate as dd-MM-yyyy, so the caller's object
                                 // sees the new value. A date on the last day of a month moves to
                                 // the first of the next month.
                                 string strExpirydate = GenericMethods.ConvertToSqlDate(bankrequest.ExpiryDate, '-');
                                 DateTime exDate = Convert.ToDateTime(strExpirydate);
                                 exDate = exDate.AddDays(1);
                                 strExpirydate = exDate.ToString("dd-MM-yyyy");
                                 bankrequest.ExpiryDate = strExpirydate;
                                 CultureInfo provider = new CultureInfo("en-GB");
                                 // Sets the culture of the current thread to en-GB for the rest of
                                 // its work, so later parsing and formatting on this thread read
                                 // dates day first.
                                 Thread.CurrentThread.CurrentCulture = provider;
                                 exDate = Utility.ConvertToDate(bankrequest.ExpiryDate);
                                 string str = exDate.ToString("dd/MM/yyyy");
                                 // Round-trips the date through dd/MM/yyyy with the en-GB
                                 // provider, which yields a date at midnight in day-month order;
                                 // ParseExact throws if the string does not match.
                                 cmdSingleHold.expiryDate = DateTime.ParseExact(str, "dd/MM/yyyy", provider, DateTimeStyles.None);
                                 // The start date is the server's current local time.
                                 cmdSingleHold.startDate = DateTime.Now;
                                 LogWriter.WriteLog("DataSender", "Hold", "ApplicantId-" + cmdSingleHold.applicationId + " - TradingCustomerId-" + cmdSingleHold.tradingCustomerId + " - HoldCode-" + cmdSingleHold.holdCode + " - Comment-" + cmdSingleHold.txnComment + " - Amount-" + cmdSingleHold.amount + " - ExpiryDate-" + cmdSingleHold.expiryDate + " - StartDate-" + cmdSingleHold.startDate, "PG");

                                 CreateOrAddHoldResponse hold = service.CreateOrAddHold(cmdSingleHold);
                                 if (hold != null)
                                 {
                                     // Status is compared after upper-casing and trimming. If the
                                     // response lacks OpSet, OpResult or Status, the dereference
                                     // throws and the catch rethrows.
                                     if (hold.@return.OpSet.OpResult.Status.Value.ToUpper().Trim() == "SUCCESS")
                                     {
                                         LogWriter.WriteLog("DataSender", "DataSender", "ING Hold Response - Status:" + hold.@return.OpSet.OpResult.Status.Value, "PG");
                                         // Both outcomes redirect to the same result page with
                                         // PAID set to Y or N. PRN and ITC both carry the
                                         // transaction reference, BID is that reference with a
                                         // fixed prefix, and MSGID 17P marks a hold.
                                         ParentPage.Response.Redirect("ResultING.aspx?PAID=Y&PRN=" + bankrequest.TransactionRefNo + "&ITC=" + bankrequest.TransactionRefNo + "&BID=ING-" + bankrequest.TransactionRefNo + "&AMT=" + Convert.ToString(bankrequest.Amount) + "&CRN=INR&MSGID=17P&MSG=Transaction completed successfully", false);
                                     }
                                     else
                                     {
                                         LogWriter.WriteLog("DataSender", "DataSender", "ING Hold Response - Status:" + hold.@return.OpSet.OpResult.Status.Value + " - ErrorCode:" + hold.@return.OpSet.OpResult.ErrorData.Code.Value + " - ErrorData:" + hold.@return.OpSet.OpResult.ErrorData.Description.Value, "PG");
                                         // The bank's error description is appended to the URL as
                                         // it is, without URL encoding.
                                         ParentPage.Response.Redirect("ResultING.aspx?PAID=N&PRN=" + bankrequest.TransactionRefNo + "&ITC=" + bankrequest.TransactionRefNo + "&BID=ING-" + bankrequest.TransactionRefNo + "&AMT=" + Convert.ToString(bankrequest.Amount) + "&CRN=INR&MSGID=17P&MSG=" + hold.@return.OpSet.OpResult.ErrorData.Description.Value, false);
                                     }
                                 }
                                 else
                                 {
                                     ParentPage.Response.Redirect("ResultING.aspx?PAID=N&PRN=" + bankrequest.TransactionRefNo + "&ITC=" + bankrequest.TransactionRefNo + "&BID=ING-" + bankrequest.TransactionRefNo + "&AMT=" + Convert.ToString(bankrequest.Amount) + "&CRN=INR&MSGID=17P&MSG=Invalid Hold response", false);
                                 }
                             }
                             //Charge
                             else
                             {
                                 // Release path: removes a hold with the same hold code and
                                 // amount. sequenceNo is left null, and the comment carries the
                                 // reference and OTAC whatever the interface.
                                 RemoveHold cmdSingleRemoveHold = new RemoveHold();
                                 cmdSingleRemoveHold.applicationId = "OBP";
                                 cmdSingleRemoveHold.tradingCustomerId = bankrequest.ClientId;
                                 cmdSingleRemoveHold.holdCode = PGConfigManager.PG_ING_HOLDCODE;
                                 cmdSingleRemoveHold.amount = bankrequest.Amount;
                                 cmdSingleRemoveHold.sequenceNo = null;
                                 cmdSingleRemoveHold.txnComment = bankrequest.TransactionRefNo + "|" + bankrequest.OTAC;

                                 LogWriter.WriteLog("DataSender", "Remove Hold", "ApplicantId-" + cmdSingleRemoveHold.applicationId + " - TradingCustomerId-" + cmdSingleRemoveHold.tradingCustomerId + " - HoldCode-" + cmdSingleRemoveHold.holdCode + " - Comment-" + cmdSingleRemoveHold.txnComment + " - Amount-" + cmdSingleRemoveHold.amount, "PG");

                                 // A null response redirects with PAID=N and a fixed message; a
                                 // non-null response with missing parts throws on dereference.
                                 RemoveHoldResponse removeHold = service.RemoveHold(cmdSingleRemoveHold);
                                 if (removeHold != null)
                                 {
                                     if (removeHold.@return.OpResult.Status.Value.ToUpper().Trim() == "SUCCESS")
                                     {
                                         LogWriter.WriteLog("DataSender", "DataSender", "ING Remove Hold Response - Status:" + removeHold.@return.OpResult.Status.Value, "PG");
                                         // MSGID 17N marks a release, which tells it apart from
                                         // the hold outcome on the same result page.
                                         ParentPage.Response.Redirect("ResultING.aspx?PAID=Y&PRN=" + bankrequest.TransactionRefNo + "&ITC=" + bankrequest.TransactionRefNo + "&BID=ING-" + bankrequest.TransactionRefNo + "&AMT=" + Convert.ToString(bankrequest.Amount) + "&CRN=INR&MSGID=17N&MSG=Transaction completed successfully", false);
                                     }
                                     else
                                     {
                                         LogWriter.WriteLog("DataSender", "DataSender", "ING Remove Hold Response - Status:" + removeHold.@return.OpResult.Status.Value + " - ErrorCode:" + removeHold.@return.OpResult.ErrorData.Code.Value + " - ErrorData:" + removeHold.@return.OpResult.ErrorData.Description.Value, "PG");
                                         ParentPage.Response.Redirect("ResultING.aspx?PAID=N&PRN=" + bankrequest.TransactionRefNo + "&ITC=" + bankrequest.TransactionRefNo + "&BID=ING-" + bankrequest.TransactionRefNo + "&AMT=" + Convert.ToString(bankrequest.Amount) + "&CRN=INR&MSGID=17N&MSG=" + removeHold.@return.OpResult.ErrorData.Description.Value, false);
                                     }
                                 }
                                 else
                                 {
                                     ParentPage.Response.Redirect("ResultING.aspx?PAID=N&PRN=" + bankrequest.TransactionRefNo + "&ITC=" + bankrequest.TransactionRefNo + "&BID=ING-" + bankrequest.TransactionRefNo + "&AMT=" + Convert.ToString(bankrequest.Amount) + "&CRN=INR&MSGID=17N&MSG=Invalid Release response", false);
                                 }
                             }

                     }

                     else if (Convert.ToString(ipBankGroupID) == "20")
                     {
                         strqsBankUrl1 = string.Empty;
                         HttpWebRequest request = null;

                         // These ServicePointManager settings are process-wide. They force TLS
                         // 1.2, allow up to 9999 connections per endpoint and keep
                         // Expect100Continue for every later request, not only this one.
                         ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(customCertificateValidation);
                         ServicePointManager.Expect100Continue = true;
                         ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                         ServicePointManager.DefaultConnectionLimit = 9999;
                         // Makes the URL end with "?" before the POST; the request travels in the
                         // form body, so the query part stays empty.
                         strBankURL = (strBankURL.EndsWith("?") ? strBankURL : strBankURL + "?");
                         request = (HttpWebRequest)WebRequest.Create(strBankURL);
                         request.Method = "POST";
                         request.ContentType = "application/x-www-form-urlencoded";
                         string strResponseData = string.Empty;

                         try
                         {
                             // The body is the UTF-8 bytes of the built query string, posted as
                             // form data.
                             byte[] ByteRequest = System.Text.Encoding.UTF8.GetBytes(strBankRequest);
                             LogWriter.WriteLog("DataSender", "DataSender", "SIB Bank Request: " + strBankRequest, "PG");
                             request.GetRequestStream().Write(ByteRequest, 0, ByteRequest.Length);
                             HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                             // Only a 200 response is read; any other status, and any exception,
                             // leaves strResponseData empty.
                             if (response.StatusCode == HttpStatusCode.OK)
                             {
                                 using (StreamReader readStream = new StreamReader(response.GetResponseStream()))
                                 {
                                     strResponseData = readStream.ReadToEnd();
                                     readStream.Close();
                                 }
                             }
                             LogWriter.WriteLog("DataSender", "DataSender", "SIB Bank Response: " + strResponseData, "PG");
                             // Line breaks are stripped so they do not end up inside the last pipe
                             // field.
                             strResponseData = strResponseData.Replace("\n", "");
                             strResponseData = strResponseData.Replace("\r", "");
                             response.Close();
                         }
                         catch (Exception StreamEx)
                         {
                             // Network errors are logged and swallowed, so the method still
                             // formats a result and redirects.
                             LogWriter.WriteLog("DataSender", "DataSender", "SIB Request Error Msg: " + StreamEx.ToString(), "PG");
                         }
                         // Split always returns at least one element, so sibresponse[0] exists
                         // even for an empty response; the other fields are read only when there
                         // are at least six parts.
                         string[] sibresponse = strResponseData.Split('|');
                         string strreq = string.Empty;
                         string responsecode = sibresponse[0];
                         string accountno = string.Empty;
                         string transrefno = string.Empty;
                         string strAmount = "0";
                         string strMsgId = string.Empty;
                         string strBlkaccid = string.Empty;
                         // The expected layout is code|msgId|blockAcid|amount|account|reference.
                         // Fewer than six parts leaves the defaults, with amount "0".
                         if (sibresponse.Length > 5)
                         {
                             strMsgId = sibresponse[1];
                             strBlkaccid = sibresponse[2];
                             strAmount = sibresponse[3];
                             accountno = sibresponse[4];
                             transrefno = sibresponse[5];

                         }
                         if (sibresponse != null)
                         {
                             // Any code other than "000" replaces the transaction reference with
                             // the one from the request, so the result page still gets a
                             // reference. A missing request reference is only logged.
                             if (Convert.ToString(sibresponse[0]) != "000")
                             {
                                 if (bankrequest.TransactionRefNo != null && bankrequest.TransactionRefNo.Length > 0)
                                 {
                                     transrefno = bankrequest.TransactionRefNo;
                                 }
                                 else
                                     LogWriter.WriteLog("DataSender", "DataSender", "SIB TransactionRefNo not set in Bank Request", "PG");
                             }
                         }
                         // A reply "000|M1|B1|100.00|A1|T1" becomes
                         // resCode=000|msgId=M1|blockAcid=B1|amount=100.00|BankRefNo=A1|TransRefNo=T1,
                         // so BankRefNo takes the fifth field. An empty reply gives empty fields,
                         // amount=0 and the request's reference.
                         strreq = "resCode=" + responsecode + "|msgId=" + strMsgId + "|blockAcid=" + strBlkaccid + "|amount=" + strAmount + "|BankRefNo=" + accountno + "|TransRefNo=" + transrefno + "";

                         LogWriter.WriteLog("DataSender", "DataSender", "SIB Formatted Bank Response --> " + strreq, "PG");
                         // The formatted string is appended to the query unencrypted and without
                         // URL encoding.
                         ParentPage.Response.Redirect("ResultSIB.aspx?Response=" + strreq, false);
                     }

                     // TMB bank
                     else if (Convert.ToString(ipBankGroupID) == "24")
                     {
                         lwlog.WriteLog("RequestTMB.aspx?" + strBankRequest);
                         strqsBankUrl1 = strBankRequest + "&TMBUrl=" + strBankURL;                        
                         string strBankRequest1 = GetEncryptedPGQueryString(strqsBankUrl1);
                         ParentPage.Response.Redirect("RequestTMB.aspx?" + strBankRequest1, false);
                     }

                     // CENTRAL BANK OF INDIA (CBI) BANK BouncyCastleAESEncryption Changes
                     else if (Convert.ToString(ipBankGroupID) == "21")
                     {
                         // This group encrypts the whole request as one value with the AES helper
                         // and a configured key instead of using GetEncryptedPGQueryString. The
                         // bank URL is appended in clear after the encoded param.
                         lwlog.WriteLog("RequestCBI.aspx?param=" + strBankRequest + "&CBIBankUrl=" + strBankURL);
                         strqsBankUrl1 = strBankRequest;                         
                         string strBankRequest1 = "param=" + HttpUtility.UrlEncode(BouncyCastleAESEncryption.BouncyCastleAESEncryptDecrypt.Encrypt(strqsBankUrl1, PGConfigManager.PG_CBI_ENCRYPTION_KEY)) + "&CBIBankUrl=" + strBankURL;
                         lwlog.WriteLog("BouncyCastle AES Encrypted: RequestCBI.aspx?param=" + strBankRequest1);
                         ParentPage.Response.Redirect("RequestCBI.aspx?" + strBankRequest1, false);
                     }
                     // Corporation Bank Changes
                     else if (Convert.ToString(ipBankGroupID) == "23")
                     {
                         lwlog.WriteLog("RequestCorporation.aspx?" + strBankRequest + "&CORPURL=" + strBankURL);
                         strqsBankUrl1 = strBankRequest + "&CORPURL=" + strBankURL;
                         string strBankRequest1 = GetEncryptedPGQueryString(strqsBankUrl1);
                         ParentPage.Response.Redirect("RequestCorporation.aspx?" + strBankRequest1, false);
                     }

                     // UCO Sync Hold Bank Changes
                     else if (Convert.ToString(ipBankGroupID) == "28")
                     {
                         lwlog.WriteLog("RequestUCOHoldSync.aspx?" + strBankRequest + "&UCOHoldSyncurl=" + strBankURL);
                         strqsBankUrl1 = strBankRequest + "&UCOHoldSyncurl=" + strBankURL;
                         string strBankRequest1 = GetEncryptedPGQueryString(strqsBankUrl1);
                         ParentPage.Response.Redirect("RequestUCOHoldSync.aspx?" + strBankRequest1, false);
                     }

                     // ATOM New Bank Changes
                     else if (Convert.ToString(ipBankGroupID) == "29")
                     {
                         lwlog.WriteLog("RequestAtom.aspx?" + strBankRequest + "&atomurl=" + strBankURL);
                         strqsBankUrl1 = strBankRequest + "&atomurl=" + strBankURL;
                         string strBankRequest1 = GetEncryptedPGQueryString(strqsBankUrl1);
                         if (string.IsNullOrEmpty(PGConfigManager.PG_ATOM_NEWREQUESTFORMAT) || PGConfigManager.PG_ATOM_NEWREQUESTFORMAT == "OFF")
                         {
                             ParentPage.Response.Redirect("RequestAtom.aspx?" + strBankRequest1, false);
                         }
                         else
                         {
                             ParentPage.Response.Redirect("RequestAtomPG.aspx?" + strBankRequest1, false);

                         }
                     }

                     // BOB Changes
                     else if (Convert.ToString(ipBankGroupID) == "30")
                     {
                         // Does not forward the built request or the bank URL; only the
                         // transaction reference and AppId travel, encrypted, to the result page.
                         strqsBankUrl1 = "TxnRefNo=" + bankrequest.TransactionRefNo + "&RequestType=" + bankrequest.AppId;
                         string strBankRequest1 = GetEncryptedPGQueryString(strqsBankUrl1);
                         ParentPage.Response.Redirect("ResultBOB.aspx?" + strBankRequest1, false);
                     }

                     // GALVETRO Changes
                     else if (Convert.ToString(ipBankGroupID) == "31")
                     {
                         lwlog.WriteLog("RequestGalvetro.aspx?" + strBankRequest + "&GalvetroUrl=" + strBankURL);
                         FT.GenericBL.ErrorLog.WriteLog("DataSender.cs", "RequestGalvetro", "RequestGalvetro.aspx?" + strBankRequest + "&GalvetroUrl=" + strBankURL);
                         // The request is passed as EncData without encryption or URL encoding, so
                         // any '&' or '=' inside it becomes part of the outer query.
                         strqsBankUrl1 = "EncData=" + strBankRequest + "&GalvetroUrl=" + strBankURL;
                         ParentPage.Response.Redirect("RequestGalvetro.aspx?" + strqsBankUrl1, false);
                     }

                     // IOB Changes
                     else if (Convert.ToString(ipBankGroupID) == "33")
                     {
                         lwlog.WriteLog("RequestIOB.aspx?" + strBankRequest + "&ioburl=" + strBankURL);
                         strqsBankUrl1 = strBankRequest + "&ioburl=" + strBankURL;
                         string strBankRequest1 = GetEncryptedPGQueryString(strqsBankUrl1);
                         ParentPage.Response.Redirect("RequestIOB.aspx?" + strBankRequest1, false);
                     }

                     // AXIS PG
                     else if (Convert.ToString(ipBankGroupID) == "2")
                     {
                         // A missing setting or any value other than "ON" takes the direct
                         // redirect below.
                         if ((ConfigurationManager.AppSettings["NEW_AXISPG_INTEGRATION"] != null) && (ConfigurationManager.AppSettings["NEW_AXISPG_INTEGRATION"] == "ON"))
                         {
                             strqsBankUrl1 = "QS=" + strBankRequest + "&RU=" + strBankURLCouponPage + "&AxisUrl=" + strBankURL;
                             lwlog.WriteLog("RequestAxis.aspx?" + strqsBankUrl1);

                             // The request is URL-encoded inside QS so its own '&' and '='
                             // characters survive the split in GetEncryptedPGQueryString; the
                             // logged line above shows it unencoded.
                             strqsBankUrl1 = "QS=" + HttpUtility.UrlEncode(strBankRequest) + "&RU=" + strBankURLCouponPage + "&AxisUrl=" + strBankURL;                             
                             string strBankRequest1 = GetEncryptedPGQueryString(strqsBankUrl1);
                             ParentPage.Response.Redirect("RequestAxis.aspx?" + strBankRequest1, false);
                         }
                         else
                         {
                             // Sends the browser straight to the bank with the plain query string.
                             ParentPage.Response.Redirect(strBankURL + "?" + strBankRequest, false);
                         }
                     }

                     // Atom New Bank Changes For UPI
                     else if (Convert.ToString(ipBankGroupID) == "34")
                     {
                         lwlog.WriteLog("RequestUPIATOM.aspx?" + strBankRequest + "&atomurl=" + strBankURL);
                         strqsBankUrl1 = strBankRequest + "&atomurl=" + strBankURL;
                         string strBankRequest1 = GetEncryptedPGQueryString(strqsBankUrl1);
                         ParentPage.Response.Redirect("RequestUPIATOM.aspx?" + strBankRequest1, false);
                     }

                     // HDFC Bank Changes For UPI
                     else if (Convert.ToString(ipBankGroupID) == "35")
                     {
                         // Intent mode: the server calls the bank itself and writes a JSON reply
                         // instead of redirecting.
                         if ((Convert.ToString(ipBankGroupID) == "35") && (strUPIIntent == "Y"))
                         {

                             // Replaces the last path segment of the bank URL with the intent
                             // endpoint: for a URL ending in /svc/pay, "pay" is dropped and
                             // "/mePayInetentReq" is added. A URL with no '/' gives LastIndexOf
                             // -1, and Substring throws.
                             string strqsBankUrlForUpiIntent = strBankURL.Substring(0, strBankURL.LastIndexOf("/"));

                             strqsBankUrlForUpiIntent += "/mePayInetentReq";

                             string merchantTransationRefNo = bankrequest.TransactionRefNo;

                             // Pipe-delimited request in a fixed positional layout, where empty
                             // fields keep their separators. The amount is formatted with two
                             // decimals, so 150 becomes "150.00".
                             string strReqOrgin = bankrequest.AgencyId + "|" + merchantTransationRefNo + "||P2M|PAY|HDFC INTENT TRANSACTION|||" + Convert.ToDouble(bankrequest.Amount).ToString("0.00") + "||||||MEBR|" + bankrequest.FromAccountNo + "|||NA";
                             string strReqEncrypted;
                             HttpWebRequest request = null;
                             ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(customCertificateValidation);
                             ServicePointManager.Expect100Continue = true;
                             ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                             ServicePointManager.DefaultConnectionLimit = 9999;
                             request = (HttpWebRequest)WebRequest.Create(strqsBankUrlForUpiIntent);
                             request.Method = "POST";
                             request.ContentType = "application/json;";
                             request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
                             request.Accept = "*/*";

                             // Encrypted with the request key; the response below is decrypted
                             // with the separate response key.
                             strReqEncrypted = UPIKit.UPISecurity.Encrypt(strReqOrgin, bankrequest.ATOMRequestHASHKey);
                             DataSender.UPIHDFCBankRequestConvertInJSON requestInJSON = new DataSender.UPIHDFCBankRequestConvertInJSON();
                             requestInJSON.requestMsg = strReqEncrypted;
                             requestInJSON.pgMerchantId = bankrequest.AgencyId;

                             lwlog.WriteLog("UPIHDFC Intent request details Url " + strqsBankUrlForUpiIntent + " Before Encryption: " + strReqOrgin + " After Encryption: " + strReqEncrypted + " MerchantId: " + requestInJSON.pgMerchantId);
                             GenericBL.ErrorLog.WriteLog("DataSender.cs", "UPIHDFC Intent request details", "Url " + strqsBankUrlForUpiIntent + " Before Encryption: " + strReqOrgin + " After Encryption: " + strReqEncrypted + " MerchantId: " + requestInJSON.pgMerchantId);

                             // The body is the JSON from GetHDFCUPIBankRequestInJSON.
                             // ContentLength is set from the byte count before the request stream
                             // is opened.
                             byte[] data = System.Text.Encoding.UTF8.GetBytes(requestInJSON.GetHDFCUPIBankRequestInJSON());
                             request.ContentLength = data.Length;
                             request.AllowAutoRedirect = true;
                             Stream stream = request.GetRequestStream();
                             stream.Write(data, 0, data.Length);
                             stream.Close();

                             HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                             using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                             {
                                 string strUPIResponse;
                                 strUPIResponse = sr.ReadToEnd();

                                 lwlog.WriteLog("UPIHDFC Intent Transaction collected response in encrypted format: " + strUPIResponse);
                                 GenericBL.ErrorLog.WriteLog("DataSender.cs", "UPIHDFC Intent Transaction collected response in encrypted format:", strUPIResponse);

                                 string strUPIResponseDecrypted = UPIKit.UPISecurity.Decrypt(strUPIResponse, bankrequest.ATOMResponseHASHKey);
                                 // The configured merchant category code is appended as a last
                                 // field, so it also appears inside Data in the JSON reply.
                                 strUPIResponseDecrypted = strUPIResponseDecrypted+"|"+PGConfigManager.PG_UPIHDFC_MERCHANT_CATEGORY_CODE;

                                 lwlog.WriteLog("UPIHDFC Intent Transaction collected response in decrypted format: " + UPIKit.UPISecurity.Decrypt(strUPIResponse, bankrequest.ATOMResponseHASHKey));
                                 GenericBL.ErrorLog.WriteLog("DataSender.cs", "UPIHDFC Intent Transaction collected response in decrypted format:", UPIKit.UPISecurity.Decrypt(strUPIResponse, bankrequest.ATOMResponseHASHKey));

                                 // Needs at least three fields: order ID, status and message.
                                 // Because one field is appended above, the decrypted reply must
                                 // contain at least one '|', or reading index 2 throws.
                                 string[] strsplitUPI = strUPIResponseDecrypted.Split('|');

                                 string orderID = strsplitUPI[0];
                                 string responseStatus = strsplitUPI[1];
                                 string responseData = strsplitUPI[2];

                                 JObject o = new JObject();

                                 o.Add(new JProperty("ResponseStatus", responseStatus));
                                 o.Add(new JProperty("ResponseCode", "200"));
                                 o.Add(new JProperty("Message", responseData));
                                 o.Add(new JProperty("OrderId", orderID));
                                 o.Add(new JProperty("MemberId", strMemberLoginId));
                                 o.Add(new JProperty("Data", strUPIResponseDecrypted));
                                 o.Add(new JProperty("MerchantVPA", bankrequest.MerchantVPA));

                                 // Writes the JObject as JSON text. The method then returns true
                                 // at once, and the finally block still closes the connection.
                                 ParentPage.Response.Write(o);

                             }
                             return true;
                         }

                         // Non-intent path for group 35: the built request itself is encrypted and
                         // posted to the bank URL unchanged, not to the intent endpoint.
                         HttpWebRequest request1 = null;
                         ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(customCertificateValidation);
                         ServicePointManager.Expect100Continue = true;
                         ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                         ServicePointManager.DefaultConnectionLimit = 9999;
                         request1 = (HttpWebRequest)WebRequest.Create(strBankURL);
                         request1.Method = "POST";
                         request1.ContentType = "application/json;";
                         request1.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";


                         string strReqEncrypted1 = UPIKit.UPISecurity.Encrypt(strBankRequest, bankrequest.ATOMRequestHASHKey);
                         DataSender.UPIHDFCBankRequestConvertInJSON requestInJSON1 = new DataSender.UPIHDFCBankRequestConvertInJSON();
                         requestInJSON1.requestMsg = strReqEncrypted1;
                         requestInJSON1.pgMerchantId = bankrequest.AgencyId;

                         
                         byte[] data1 = System.Text.Encoding.UTF8.GetBytes(requestInJSON1.GetHDFCUPIBankRequestInJSON());
                         request1.ContentLength = data1.Length;
                         request1.AllowAutoRedirect = true;
                         Stream stream1 = request1.GetRequestStream();
                         stream1.Write(data1, 0, data1.Length);
                         stream1.Close();

                         HttpWebResponse response1 = (HttpWebResponse)request1.GetResponse();
                         using (StreamReader sr = new StreamReader(response1.GetResponseStream()))
                         {
                             string strUPIResponse;

                             strUPIResponse = sr.ReadToEnd();

                             lwlog.WriteLog("UPIHDFC Transaction collected response in encrypted format: " + strUPIResponse);
                             // Decrypted only for logging; the redirect below carries the
                             // still-encrypted response.
                             string strUPIResponseDecrypted1 = UPIKit.UPISecurity.Decrypt(strUPIResponse, bankrequest.ATOMResponseHASHKey);
                             lwlog.WriteLog("UPIHDFC Transaction collected response in decrypted format: " + UPIKit.UPISecurity.Decrypt(strUPIResponse, bankrequest.ATOMResponseHASHKey));
                             string agencyid = bankrequest.AgencyId;
                             // The agency ID is encrypted with the response key, and neither value
                             // is URL-encoded in the redirect.
                             agencyid = UPIKit.UPISecurity.Encrypt(agencyid, bankrequest.ATOMResponseHASHKey);
                             ParentPage.Response.Redirect("ResultUPIHDFC.aspx?UPIRes=" + strUPIResponse + "&MerchantId=" + agencyid, false);

                         }
                     }
                     // Razorpay For UPI
                     else if (Convert.ToString(ipBankGroupID) == "36" || Convert.ToString(ipBankGroupID) == "37")
                     {
                         lwlog.WriteLog("RequestUPIRazorPay.aspx?" + strBankRequest);
                         // Only group 36 supports intent mode; group 37 with "Y" still takes the
                         // redirect path.
                         if ((Convert.ToString(ipBankGroupID) == "36") && (strUPIIntent == "Y"))
                         {
                             ParentPage.Response.ContentType = "application/json";

                             JObject o = new JObject();

                             // Stores the order ID, built request, agency, bank and product
                             // through a stored procedure before replying, so the request is on
                             // record by the time the client receives it.
                             Database pgdb = DatabaseFactory.CreateDatabase(GenericConfigManager.PG_CONN_STRING, true);
                             pgdb.ExecuteNonQuery("stp_PGInsertRazorpayRequest", bankrequest.UPIOrderID, strBankRequest, bankrequest.AgencyId, bankrequest.BankID, bankrequest.ProductId);

                             o.Add(new JProperty("ResponseStatus", "true"));
                             o.Add(new JProperty("ResponseCode", "200"));
                             o.Add(new JProperty("Message", "success"));
                             o.Add(new JProperty("OrderId", bankrequest.UPIOrderID));
                             o.Add(new JProperty("MemberId", strMemberLoginId));
                             // Data holds the unencrypted built request for the client.
                             o.Add(new JProperty("Data", strBankRequest));


                             ParentPage.Response.Write(o);
                             return true;
                         }

                         // QS carries the URL-encoded request so that GetEncryptedPGQueryString
                         // keeps it as a single value.
                         strqsBankUrl1 = "QS=" + HttpUtility.UrlEncode(strBankRequest);
                         string strBankRequest1 = GetEncryptedPGQueryString(strqsBankUrl1);
                         lwlog.WriteLog("RequestUPIRazorPay.aspx?strEncryptedQS " + strBankRequest + " ");
                         ParentPage.Response.Redirect("RequestUPIRazorPay.aspx?" + strBankRequest1, false);
                     }
                    // PNB For UPI
                    else if (Convert.ToString(ipBankGroupID) == "38")
                    {

                        lwlog.WriteLog("DataSender.cs ** RequestPNBDirect Request: " + strBankRequest);

                        // Like group 15, the whole request is encrypted without a bank URL
                        // parameter.
                        string strBankRequest1 = GetEncryptedPGQueryString(strBankRequest);
                        ParentPage.Response.Redirect("RequestPNBDirect.aspx?" + strBankRequest1, false);
                    }
                     // YES Paytm & Paytm Non UPI Wallet
                     else if (Convert.ToString(ipBankGroupID) == "40" || Convert.ToString(ipBankGroupID) == "41")
                     {
                         // Groups 40 and 41 share one request page, as do 42 and 43 below; all
                         // four wrap the URL-encoded request in QS.
                         strqsBankUrl1 = "QS=" + HttpUtility.UrlEncode(strBankRequest);
                         string strBankRequest1 = GetEncryptedPGQueryString(strqsBankUrl1);
                         lwlog.WriteLog("RequestPaytm.aspx?strEncryptedQS " + strBankRequest1 + " ");
                         ParentPage.Response.Redirect("RequestPaytm.aspx?" + strBankRequest1, false);
                    }
                     // YES PayU & PayU Non UPI Wallet
                     else if (Convert.ToString(ipBankGroupID) == "42" || Convert.ToString(ipBankGroupID) == "43")
                     {
                         strqsBankUrl1 = "QS=" + HttpUtility.UrlEncode(strBankRequest);
                         string strBankRequest1 = GetEncryptedPGQueryString(strqsBankUrl1);
                         lwlog.WriteLog("RequestPayu.aspx?strEncryptedQS " + strBankRequest1 + " ");
                         ParentPage.Response.Redirect("RequestPayu.aspx?" + strBankRequest1, false);
                     }
                     else
                     {
                         // Any group not listed above goes straight to the bank URL with the plain
                         // query string.
                         ParentPage.Response.Redirect(strBankURL + "?" + strBankRequest, false);
                     }

                


                }// S2S
                else
                {
                    lwlog.WriteLog("S2SRequestResponse.aspx?" + strBankRequest);
                    // S2S requests carry the XML built above, URL-encoded, under param, with the
                    // bank URL as S2SUrl, through a local relay page.
                    string strqsBankUrl1 = "param=" + System.Web.HttpUtility.UrlEncode(strBankRequest) + "&S2SUrl=" + strBankURL;
                    string strBankRequest1 = GetEncryptedPGQueryString(strqsBankUrl1);
                    ParentPage.Response.Redirect("S2SRequestResponse.aspx?" + strBankRequest1, false);

                    return true;
                }
                return true;
            }

            catch (Exception Ex)
            {
                // Closes the connection and rethrows; the finally block then sees it closed and
                // skips a second close.
                df.CloseConnection();
                throw Ex;
            }
            finally
            {
                // Runs on every exit, including the early returns from the JSON branches.
                if (df.IsConnected)
                    df.CloseConnection();
            }
        }
        public void URL()
        {
        }
        #endregion

        #region --Query String--
        /// <summary>
        /// Logs and returns an empty string when anything inside fails, and callers then redirect
        /// with an empty query.
        /// </summary>
        private string GetEncryptedPGQueryString(string strNormalPGURL)
        {
            string strNewPGRequest = string.Empty;
            try
            {
                // Pairs are split on '&' only, so a raw value containing '&' is cut into separate
                // pairs; callers URL-encode values they want kept whole.
                string[] strKeyValue = strNormalPGURL.Split('&');
                NameValueCollection nvpOutCollection = new NameValueCollection();

                for (int i = 0; i < strKeyValue.Length; i++)
                {
                    string[] strBuildCollection = null;
                    // Empty segments and segments without '=' are dropped.
                    if (strKeyValue[i] != string.Empty && strKeyValue[i].Contains("="))
                    {
                        strBuildCollection = strKeyValue[i].Split('=');

                        string temp = strBuildCollection[1];
                        if (strBuildCollection.Length > 2)
                        {
                            // When a value contains '=', everything after the first '=' is kept:
                            // "a=b=c" gives key "a" and value "b=c".
                            temp = strKeyValue[i].Substring(strBuildCollection[0].Length + 1);
                        }

                        // Values are URL-encoded with the system default encoding before
                        // encryption. A repeated key is added to the same entry rather than
                        // replacing it.
                        nvpOutCollection.Add(strBuildCollection[0], System.Web.HttpUtility.UrlEncode(temp, Encoding.Default));
                    }
                }

                // All pairs are encrypted together by CryptoQueryStringHandler with a fixed key,
                // so the receiving request pages must decrypt with the same key.
                strNewPGRequest = CryptoQueryStringHandler.EncryptQueryStrings(nvpOutCollection, "<QUERYSTRING_ENCRYPTION_KEY>");
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("SendDataPG.aspx", "GetEncryptedPGQueryString", ex.ToString(), "PG");
            }
            return strNewPGRequest;
        }
        #endregion
        #region --Certificate Validation

        /// <summary>
        /// Accepts a certificate only when there are no policy errors, the same result as having no
        /// callback. It is installed globally through ServicePointManager.
        /// </summary>
        private bool customCertificateValidation(object sender, X509Certificate cert, X509Chain chain, System.Net.Security.SslPolicyErrors error)
        {
            return error == System.Net.Security.SslPolicyErrors.None;
        }

        #endregion
        /// <summary>
        /// Its two property names become the JSON keys sent to the bank, so renaming them changes
        /// the request body.
        /// </summary>
        [Serializable]
        private class UPIHDFCBankRequestConvertInJSON
        {
            public string requestMsg
            {
                get;
                set;
            }

            public string pgMerchantId
            {
                get;
                set;
            }

            /// <summary>
            /// Copies both properties into a fresh instance and serializes it with
            /// JavaScriptSerializer into an object with requestMsg and pgMerchantId keys; an unset
            /// property serializes as null.
            /// </summary>
            public string GetHDFCUPIBankRequestInJSON()
            {
                UPIHDFCBankRequestConvertInJSON requestSummaryObj = new UPIHDFCBankRequestConvertInJSON();
                requestSummaryObj.requestMsg = this.requestMsg;
                requestSummaryObj.pgMerchantId = this.pgMerchantId;

                System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();

                return serializer.Serialize(requestSummaryObj);
            }
        }
    }
}
