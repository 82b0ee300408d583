using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Print;

namespace IxteMex.Api.Data.Device
{
    /// <summary>
    /// What a cheque task processor changes in a cheque before it is printed: the cashier name,
    /// markup before and after the cheque, and the sales.
    /// </summary>
    [Serializable]
    public sealed class BeforeDoCheckActionResult
    {
        public string CashierName { get; set; }

        public string CustomerTin { get; set; }

        public List<Document> BeforeCheque { get; set; }

        public List<Document> AfterCheque { get; set; }

        public List<ChequeSale> Sales { get; set; }
    }
}
