namespace IxteMex.Api.Data.Device
{
    public class BeforeDoChequeActionResult
    {
        public string CashierName { get; set; }

        public string CustomerTin { get; set; }

        public object BeforeCheque { get; set; }

        public object AfterCheque { get; set; }

        public object Sales { get; set; }

        public object FiscalTags { get; set; }
    }
}
