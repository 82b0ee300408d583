using System;

namespace IxteMex.Api.Data.Payments
{
    [Serializable]
    public class CurrencyInfo
    {
        public decimal Sum { get; set; }
        public decimal Rate { get; set; }
    }
}
