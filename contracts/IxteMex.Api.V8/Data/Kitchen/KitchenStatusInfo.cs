using System;

namespace IxteMex.Api.Data.Kitchen
{
    /// <summary>
    /// A kitchen processing status and the name the cooking scenario gives it.
    /// </summary>
    [Serializable]
    public sealed class KitchenStatusInfo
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
