using System;

namespace IxteMex.Api.Data.Device.Settings
{
    [Serializable]
    public class UzChequeSaleData
    {
        public string FiscalCode { get; set; }
    }
}
