/*
 * Holds one payment's values, which SendDataPG sets from request parameters of the same names, and
 * renders them for a bank as a query string, a pipe-delimited message (35), an AES-encrypted query
 * string (31) or one-line XML. GetBankCredentials reads credentials through a stored procedure.
 */
using System.Data;
using System.Globalization;
using System.Web;
using System.Xml.Linq;
using BouncyCastleAESEncryption;
using FT.GenericBL;
using GenericDBManipulation;

namespace FT.PG.SendRequest
{
    public class BankRequest
    {
        #region --Properties--
        public string BankURL { get; set; }
        public string BankID { get; set; }
        public string ClientId { get; set; }
        public decimal Amount { get; set; }
        public string TransactionRefNo { get; set; }
        public string OTAC { get; set; }
        public string ExpiryDate { get; set; }
        public string Description { get; set; }
        public string AppId { get; set; }
        public string AgencyId { get; set; }
        public string FromAccountNo { get; set; }
        public string ATOMRequestHASHKey { get; set; }
        public string ATOMResponseHASHKey { get; set; }
        public string MerchantVPA { get; set; }
        public string UPIOrderID { get; set; }
        public string ProductId { get; set; }
        #endregion

        #region --Bank Request Formats--
        /// <summary>
        /// The EPI request: the query string, HDFC UPI's pipe-delimited collect message (35), or Galvetro's AES-encrypted query string (31)
        /// </summary>
        public string FormQueryString(string strBankGroupID, string strReturnURL)
        {
            // Invariant culture gives a dot separator and keeps the decimal's own scale, so
            // 1500.5m becomes 1500.5.
            string strAmount = Amount.ToString(CultureInfo.InvariantCulture);
            string strQueryString = "PID=" + AgencyId + "&PRN=" + TransactionRefNo + "&ITC=" + ClientId + "&AMT=" + strAmount + "&CRN=INR&RU=" + strReturnURL;
            switch (strBankGroupID)
            {
                case "35":
                    // This branch always writes two decimals, so 1500.5m becomes 1500.50; the
                    // empty fields between pipes keep their positions.
                    return AgencyId + "|" + TransactionRefNo + "|" + FromAccountNo + "|P2M|PAY|HDFC COLLECT TRANSACTION|||" + Amount.ToString("0.00", CultureInfo.InvariantCulture) + "||||||MEBR||||NA";
                case "31":
                    // ATOMRequestHASHKey is the AES key here, so it must be 16, 24 or 32 UTF-8
                    // bytes; URL-encoding keeps the Base64 + / = from being read as URL syntax.
                    return HttpUtility.UrlEncode(BouncyCastleAESEncryptDecrypt.Encrypt(strQueryString, ATOMRequestHASHKey));
                default:
                    return strQueryString;
            }
        }

        public string FormXMLString(string strBankGroupID)
        {
            // XElement escapes the values, and DisableFormatting writes it all on one line without
            // indentation.
            return new XElement("BankRequest", new XElement("PID", AgencyId), new XElement("PRN", TransactionRefNo), new XElement("ITC", ClientId),
                new XElement("AMT", Amount.ToString(CultureInfo.InvariantCulture)), new XElement("CRN", "INR")).ToString(SaveOptions.DisableFormatting);
        }
        #endregion

        public static DataTable GetBankCredentials(string strBankID)
        {
            int RecordsAffected = 0;
            string MessageOut = "";
            DataFetcher df = new DataFetcher(GenericConfigManager.PG_CONN_STRING);
            // Single quotes in the ID are doubled inside the SQL literal, and a null ID becomes an
            // empty one.
            DataSet dsCredentials = df.ExecuteDataSet("CALL stp_GetBankCredentials('" + (strBankID ?? string.Empty).Replace("'", "''") + "')", ref RecordsAffected, ref MessageOut);
            df.CloseConnection();
            // A failed call leaves the data set with no tables, so null is returned and the error
            // message is dropped.
            return dsCredentials.Tables.Count > 0 ? dsCredentials.Tables[0] : null;
        }
    }
}
