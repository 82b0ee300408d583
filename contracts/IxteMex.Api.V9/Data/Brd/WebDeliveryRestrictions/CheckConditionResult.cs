using System;

namespace IxteMex.Api.Data.Brd.WebDeliveryRestrictions
{
    public class CheckConditionResult
    {
        public object Allow { get; set; }

        public object Error { get; set; }

        public object Attention { get; set; }

        public object DeliveryDurationInMinutes { get; set; }

        public object Coordinates { get; set; }

        public object DeliveryCost { get; set; }

        public Guid DeliveryServiceProductId { get; set; }

        public object Zone { get; set; }
    }
}
