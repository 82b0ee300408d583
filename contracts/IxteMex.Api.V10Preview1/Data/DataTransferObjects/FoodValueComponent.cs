using System;

namespace IxteMex.Api.Data.DataTransferObjects
{
    [Serializable]
    public class FoodValueComponent
    {
        public Guid NutritionComponentId { get; set; }
        public decimal Amount { get; set; }
        public int Priority { get; set; }
    }
}
