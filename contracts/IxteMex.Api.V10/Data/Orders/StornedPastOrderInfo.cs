using System;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class StornedPastOrderInfo
    {
        public PastOrderPayment Payment { get; set; }
    }
}
