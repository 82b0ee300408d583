namespace IxteMex.Api.Data.Kitchen
{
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
