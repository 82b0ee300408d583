using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxteMex.Api.Data.Print;

namespace IxteMex.Api.Data.Device
{
    /// <summary>
    /// Documents printed before and after a cheque, and the past order it is printed for.
    /// </summary>
    [Serializable]
    public sealed class CashRegisterChequeExtensions
    {
        /// <summary>
        /// Takes the markup of each document.
        /// </summary>
        public CashRegisterChequeExtensions(IEnumerable<XElement> beforeCheque, IEnumerable<XElement> afterCheque, Guid? pastOrderId, int? pastOrderNumber)
        {
            BeforeCheque = beforeCheque.Select(markup => new Document { Markup = markup }).ToList();
            AfterCheque = afterCheque.Select(markup => new Document { Markup = markup }).ToList();
            PastOrderId = pastOrderId;
            PastOrderNumber = pastOrderNumber;
        }

        public List<Document> BeforeCheque { get; }

        public List<Document> AfterCheque { get; }

        public Guid? PastOrderId { get; }

        public int? PastOrderNumber { get; }
    }
}
