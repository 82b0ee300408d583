namespace Brarovo.Common
{
    /// <summary>
    /// The Uzbek fiscalization data of a cheque line: the product's fiscal code (IKPU).
    /// </summary>
    public class UzChequeSaleData
    {
        public UzChequeSaleData(string fiscalCode)
        {
            FiscalCode = fiscalCode;
        }

        public string FiscalCode { get; set; }
    }
}
