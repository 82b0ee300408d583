using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class DirectIoTask : CashRegisterTask
    {
        public DirectIoTask(string commandCode, decimal value, Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
        {
            CommandCode = commandCode;
            Value = value;
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public string CommandCode { get; set; }

        public object Parameters { get; set; }

        public string CashierName { get; set; }

        public Guid CashierId { get; set; }

        public string CashierTaxpayerId { get; set; }

        public decimal Value { get; set; }

        public Guid? Id { get; set; }
    }
}
