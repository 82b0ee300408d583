using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// A bill (pre-cheque) for a cash register: its sales, discounts, taxes and texts (front copy
    /// of AgentTasks.BillTask).
    /// </summary>
    public class BillTask : CashRegisterTask
    {
        // used for serialization
        protected BillTask()
        {
        }

        public List<ChequeSale> Sales { get; set; }

        public bool Storno { get; set; }

        public bool IsCancellation { get; set; }

        public int CancellingSaleNumber { get; set; }

        public decimal? Discount { get; set; }

        public decimal? Increase { get; set; }

        public decimal? DiscountSum { get; set; }

        public decimal? IncreaseSum { get; set; }

        public List<ChequeTaskDiscountIncreaseItem> Discounts { get; set; }

        public List<ChequeTaskDiscountIncreaseItem> Increases { get; set; }

        public List<ChequeTaskDiscountIncreaseItem> LocalTaxes { get; set; }

        public List<ChequeTaskDiscountIncreaseItem> LocalTaxVats { get; set; }

        public List<ChequeTaskDiscountIncreaseItem> Vats { get; set; }

        public decimal PrepaymentSum { get; set; }

        public decimal ResultSum { get; set; }

        public bool IsBuy { get; set; }

        public Guid? OrderId { get; set; }

        public int OrderNum { get; set; }

        public int TableNum { get; set; }

        public string TableNumber { get; set; }

        public bool PrintArticle { get; set; }

        public bool PrintNds { get; set; }

        public XElement TextAfterCheque { get; set; }

        public string TextAfterChequeString { get; set; }

        public XElement TextBeforeCheque { get; set; }

        public string TextBeforeChequeString { get; set; }

        public List<FiscalTag> FiscalTags { get; set; }
    }
}
