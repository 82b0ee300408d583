using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// One product of a scale's PLU file (numbers and price in the scale's own units).
    /// </summary>
    [Serializable]
    public class SendPluItem
    {
        public Guid PluItemId { get; set; }
        public long Department { get; set; }
        public long QuickNo { get; set; }
        public long ItemNo { get; set; }
        public string Name { get; set; }
        public long Price { get; set; }
        public long WeightTare { get; set; }
        public long ExpirationDate { get; set; }
        public string Description { get; set; }
        public string FoodValue { get; set; }

        /// <summary>Null when the product has no nutrition value.</summary>
        public SendPluItemNutritionValue NutritionValue { get; set; }
    }
}
