using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class UzChequeSaleData
    {
        public string FiscalCode { get; set; }
    }
}
