namespace IxteMex.Api.Data.Device.Tasks
{
    public class UzChequeSaleData
    {
        public UzChequeSaleData(string fiscalCode)
        {
            FiscalCode = fiscalCode;
        }

        public string FiscalCode { get; set; }
    }
}
