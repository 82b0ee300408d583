using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// The Uzbek fiscal data of a sale line.
    /// </summary>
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
