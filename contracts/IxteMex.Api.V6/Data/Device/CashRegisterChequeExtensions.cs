using System;
using System.Collections.Generic;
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

        public string CashierName { get; set; }

        public List<Document> BeforeCheque { get; set; }

        public List<Document> AfterCheque { get; set; }
    }
}
