using System;
using System.Reflection;
using System.Web.UI;
using FT.PG.DataSender;
using FT.PG.SendRequest;

namespace FT
{
    /// <summary>
    /// The gateway's start page: fills the bank request from the request's parameters and sends it to the bank
    /// </summary>
    public class SendDataPG : Page
    {
        protected override void OnLoad(EventArgs e)
        {
            BankRequest bankrequest = new BankRequest();
            foreach (PropertyInfo property in typeof(BankRequest).GetProperties())
            {
                if (Request[property.Name] != null)
                    property.SetValue(bankrequest, Convert.ChangeType(Request[property.Name], property.PropertyType));
            }
            new DataSender().SendDataToBank(Convert.ToString(Request["InterfaceType"]), Convert.ToString(Request["BankID"]), Convert.ToInt32(Request["BankGroupID"]),
                bankrequest, this, Convert.ToString(Request["Interface"]), Request["UPIIntent"] ?? "N", Convert.ToString(Request["MemberLoginId"]));
        }
    }
}
