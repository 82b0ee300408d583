using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Print;

namespace IxteMex.Api.Data.Device
{
    [Serializable]
    public class CashRegisterChequeExtensions
    {
        public CashRegisterChequeExtensions(IReadOnlyList<Document> beforeCheque, IReadOnlyList<Document> afterCheque, Guid? pastOrderId, int? pastOrderNumber)
        {
            BeforeCheque = beforeCheque;
            AfterCheque = afterCheque;
            PastOrderId = pastOrderId;
            PastOrderNumber = pastOrderNumber;
        }

        public Guid? PastOrderId { get; set; }
        public int? PastOrderNumber { get; set; }
        public IReadOnlyList<Document> BeforeCheque { get; set; }
        public IReadOnlyList<Document> AfterCheque { get; set; }
    }
}
