using System;

namespace IxteMex.Api.Data.Kitchen
{
    [Serializable]
    public class KitchenStatusInfo
    {
        public KitchenStatusInfo(KitchenOrderItemProcessingStatus status, string name)
        {
            Status = status;
            Name = name;
        }

        public KitchenOrderItemProcessingStatus Status { get; }
        public string Name { get; }
    }
}
