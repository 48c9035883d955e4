// Stand-in for ING's hold web service (INGService.OSTMRPCWSIService), which cannot be reached from here:
// it keeps, in this process, the amount held per trading customer and hold code.
using System;
using System.Collections.Generic;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace INGService
{
    [WebServiceBinding]
    public class OSTMRPCWSIService : SoapHttpClientProtocol
    {
        private static readonly Dictionary<string, decimal> dictHolds = new Dictionary<string, decimal>();

        /// <summary>
        /// A generated SoapHttpClientProtocol proxy would post a SOAP request to the service. This
        /// stub sends nothing and decides the result from a static in-process dictionary, so holds
        /// last only as long as the process.
        /// </summary>
        public CreateOrAddHoldResponse CreateOrAddHold(CreateOrAddHold request)
        {
            OpResult result;
            if (request.amount <= 0)
                result = OpResult.Failure("E01", "Amount must be greater than zero");
            else if (request.expiryDate < request.startDate)
                result = OpResult.Failure("E02", "Expiry date is before the start date");
            else
            {
                lock (dictHolds)
                {
                    string strHold = request.tradingCustomerId + "|" + request.holdCode;
                    decimal dHeld;
                    dictHolds.TryGetValue(strHold, out dHeld);
                    dictHolds[strHold] = dHeld + request.amount;
                }
                result = OpResult.Success();
            }
            return new CreateOrAddHoldResponse { @return = new HoldResult { OpSet = new OpSet { OpResult = result } } };
        }

        public RemoveHoldResponse RemoveHold(RemoveHold request)
        {
            OpResult result;
            lock (dictHolds)
            {
                string strHold = request.tradingCustomerId + "|" + request.holdCode;
                decimal dHeld;
                if (request.amount <= 0)
                    result = OpResult.Failure("E01", "Amount must be greater than zero");
                else if (!dictHolds.TryGetValue(strHold, out dHeld))
                    result = OpResult.Failure("E03", "No hold for this customer");
                else if (request.amount > dHeld)
                    result = OpResult.Failure("E04", "Amount is over the hold of " + dHeld);
                else
                {
                    if (request.amount == dHeld)
                        dictHolds.Remove(strHold);
                    else
                        dictHolds[strHold] = dHeld - request.amount;
                    result = OpResult.Success();
                }
            }
            return new RemoveHoldResponse { @return = new RemoveHoldResult { OpResult = result } };
        }
    }

    public class CreateOrAddHold
    {
        public string applicationId, tradingCustomerId, holdCode, txnComment;
        public decimal amount;
        public DateTime expiryDate, startDate;
    }

    public class RemoveHold
    {
        public string applicationId, tradingCustomerId, holdCode, sequenceNo, txnComment;
        public decimal amount;
    }

    public class CreateOrAddHoldResponse { public HoldResult @return; }
    public class HoldResult { public OpSet OpSet; }
    public class OpSet { public OpResult OpResult; }
    public class RemoveHoldResponse { public RemoveHoldResult @return; }
    public class RemoveHoldResult { public OpResult OpResult; }
    public class ErrorData { public Text Code, Description; }
    public class Text { public string Value; }

    public class OpResult
    {
        public Text Status;
        public ErrorData ErrorData;

        internal static OpResult Success()
        {
            return new OpResult { Status = new Text { Value = "SUCCESS" } };
        }

        internal static OpResult Failure(string strCode, string strDescription)
        {
            return new OpResult { Status = new Text { Value = "FAILURE" }, ErrorData = new ErrorData { Code = new Text { Value = strCode }, Description = new Text { Value = strDescription } } };
        }
    }
}
