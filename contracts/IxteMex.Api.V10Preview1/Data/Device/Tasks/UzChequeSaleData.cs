using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class UzChequeSaleData
    {
        public UzChequeSaleData(string fiscalCode)
        {
            FiscalCode = fiscalCode;
        }

        public string FiscalCode { get; set; }
    }
}
