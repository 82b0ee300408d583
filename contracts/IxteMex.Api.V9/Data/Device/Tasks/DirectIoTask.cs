using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class DirectIoTask : CashRegisterTask
    {
        public DirectIoTask(string commandCode, Dictionary<string, string> parameters, Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
            CommandCode = commandCode;
            Parameters = parameters;
        }

        public string CommandCode { get; set; }

        public Dictionary<string, string> Parameters { get; set; }
    }
}
