using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Print;

namespace IxteMex.Api.Data.Device
{
    public class CashRegisterChequeExtensions
    {
        public CashRegisterChequeExtensions(IReadOnlyList<Document> beforeCheque, IReadOnlyList<Document> afterCheque, Guid? pastOrderId, int? pastOrderNumber)
        {
            BeforeCheque = beforeCheque;
            AfterCheque = afterCheque;
            PastOrderId = pastOrderId;
            PastOrderNumber = pastOrderNumber;
        }

        /// <summary>Documents printed before the cheque.</summary>
        public IReadOnlyList<Document> BeforeCheque { get; }

        /// <summary>Documents printed after the cheque.</summary>
        public IReadOnlyList<Document> AfterCheque { get; }

        public Guid? PastOrderId { get; }

        public int? PastOrderNumber { get; }
    }
}
