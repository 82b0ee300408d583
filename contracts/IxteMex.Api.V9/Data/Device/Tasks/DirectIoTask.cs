using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class DirectIoTask : CashRegisterTask
    {
        public DirectIoTask(string commandCode, decimal value, Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
            CommandCode = commandCode;
            Value = value;
        }

        public string CommandCode { get; set; }

        public object Parameters { get; set; }

        public decimal Value { get; set; }
    }
}
