using System.Collections.Generic;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Print;

namespace IxteMex.Api.Data.Device
{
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
