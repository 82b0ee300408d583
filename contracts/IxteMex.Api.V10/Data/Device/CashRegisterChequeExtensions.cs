using System;

namespace IxteMex.Api.Data.Device
{
    [Serializable]
    public class CashRegisterChequeExtensions
    {
        public Guid? PastOrderId { get; set; }
        public int? PastOrderNumber { get; set; }
    }
}
