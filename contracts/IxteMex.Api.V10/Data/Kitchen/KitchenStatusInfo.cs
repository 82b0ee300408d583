using System;

namespace IxteMex.Api.Data.Kitchen
{
    [Serializable]
    public class KitchenStatusInfo
    {
        public KitchenStatusInfo(KitchenOrderItemProcessingStatus value1, string value2)
        {
            Value1 = value1;
            Value2 = value2;
        }
        public KitchenOrderItemProcessingStatus Value1 { get; }
        public string Value2 { get; }
    }
}
