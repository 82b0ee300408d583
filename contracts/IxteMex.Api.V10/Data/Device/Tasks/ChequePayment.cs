using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class ChequePayment
    {
        public string Name { get; set; }
        public decimal Sum { get; set; }
        public string Comment { get; set; }
        public Guid PaymentRegisterId { get; set; }
        public bool IsDefaultNonCash { get; set; }
    }
}
