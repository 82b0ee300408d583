using System;

namespace IxteMex.Api.Data.Brd.WebDeliveryRestrictions
{
    [Serializable]
    public class CheckConditionResult
    {
        public Coordinates Coordinates { get; set; }
        public bool Allow { get; set; }
        public string Error { get; set; }
        public string Attention { get; set; }
        public long? DeliveryDurationInMinutes { get; set; }
        public decimal? DeliveryCost { get; set; }
        public Guid? DeliveryServiceProductId { get; set; }
        public string Zone { get; set; }
    }
}
