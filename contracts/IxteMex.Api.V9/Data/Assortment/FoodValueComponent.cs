using System;

namespace IxteMex.Api.Data.Assortment
{
    [Serializable]
    public class FoodValueComponent
    {
        public Guid NutritionComponentId { get; set; }
        public decimal Amount { get; set; }
        public int Priority { get; set; }
    }
}
