namespace IxteMex.Api.Data.Kitchen
{
    public class KitchenStatusInfo
    {
        public KitchenStatusInfo(KitchenOrderItemProcessingStatus x, object x1)
        {
            X = x;
            X1 = x1;
        }

        public KitchenOrderItemProcessingStatus X { get; set; }

        public object X1 { get; set; }
    }
}
