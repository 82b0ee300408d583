using System;

namespace IxteMex.Api.Data.Brd.WebDeliveryRestrictions
{
    public class CheckConditionResult
    {
        public object Allow { get; set; }

        public object Error { get; set; }

        public object Attention { get; set; }

        public int DeliveryDurationInMinutes { get; set; }

        public Coordinates Coordinates { get; set; }

        public decimal DeliveryCost { get; set; }

        public Guid DeliveryServiceProductId { get; set; }

        public object Zone { get; set; }
    }
}
