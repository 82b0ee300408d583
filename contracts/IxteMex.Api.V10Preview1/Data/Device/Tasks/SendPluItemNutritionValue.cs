using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class SendPluItemNutritionValue
    {
        public decimal? Calories { get; set; }
        public decimal? Protein { get; set; }
        public decimal? Fat { get; set; }
        public decimal? Carbohydrate { get; set; }
    }
}
