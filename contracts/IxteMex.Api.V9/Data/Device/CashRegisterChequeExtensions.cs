using System;

namespace IxteMex.Api.Data.Device
{
    public class CashRegisterChequeExtensions
    {
        public CashRegisterChequeExtensions(object beforeCheque, object afterCheque, Guid? pastOrderId, int? pastOrderNumber)
        {
            BeforeCheque = beforeCheque;
            AfterCheque = afterCheque;
            PastOrderId = pastOrderId;
            PastOrderNumber = pastOrderNumber;
        }

        public object BeforeCheque { get; set; }

        public object AfterCheque { get; set; }

        public Guid? PastOrderId { get; set; }

        public int? PastOrderNumber { get; set; }
    }
}
