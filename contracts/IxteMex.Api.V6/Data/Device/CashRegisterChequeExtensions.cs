using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxteMex.Api.Data.Print;

namespace IxteMex.Api.Data.Device
{
    /// <summary>
    /// What a cheque task processor adds to a cheque: documents before and after it, and the cashier name.
    /// </summary>
    [Serializable]
    public sealed class CashRegisterChequeExtensions
    {
        public CashRegisterChequeExtensions()
        {
            BeforeCheque = new List<Document>();
            AfterCheque = new List<Document>();
        }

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

        public string CashierName { get; set; }

        public List<Document> BeforeCheque { get; set; }

        public List<Document> AfterCheque { get; set; }

        public Guid? PastOrderId { get; set; }

        public int? PastOrderNumber { get; set; }
    }
}
