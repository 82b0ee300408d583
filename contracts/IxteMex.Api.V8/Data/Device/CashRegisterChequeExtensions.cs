using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace IxteMex.Api.Data.Device
{
    /// <summary>
    /// Markup printed before and after a cheque, and the past order it is printed for.
    /// </summary>
    [Serializable]
    public sealed class CashRegisterChequeExtensions
    {
        public CashRegisterChequeExtensions(IList<XElement> beforeCheque, IList<XElement> afterCheque, Guid? pastOrderId, int? pastOrderNumber)
        {
            BeforeCheque = beforeCheque;
            AfterCheque = afterCheque;
            PastOrderId = pastOrderId;
            PastOrderNumber = pastOrderNumber;
        }

        public IList<XElement> BeforeCheque { get; }

        public IList<XElement> AfterCheque { get; }

        public Guid? PastOrderId { get; }

        public int? PastOrderNumber { get; }
    }
}
