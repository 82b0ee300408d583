using System.Collections.Generic;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Print;

namespace IxteMex.Api.Data.Device
{
    /// <summary>
    /// What a plug-in changes in a cheque or correction before it is printed; null members keep the task's own.
    /// </summary>
    public class BeforeDoChequeActionResult
    {
        public string CashierName { get; set; }

        public string CustomerTin { get; set; }

        public List<FiscalTag> FiscalTags { get; set; }

        public List<Document> BeforeCheque { get; set; }

        public List<Document> AfterCheque { get; set; }

        public List<ChequeSale> Sales { get; set; }
    }
}
