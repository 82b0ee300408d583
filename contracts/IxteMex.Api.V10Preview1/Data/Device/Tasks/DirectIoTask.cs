using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class DirectIoTask
    {
        public DirectIoTask(string commandCode, Dictionary<string, string> parameters, Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
        {
            CommandCode = commandCode;
            Parameters = parameters;
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public string CommandCode { get; set; }
        public string CashierName { get; set; }
        public Guid? CashierId { get; set; }
        public string CashierTaxpayerId { get; set; }
        public Dictionary<string, string> Parameters { get; set; }
        public Guid? Id { get; set; }
    }
}
