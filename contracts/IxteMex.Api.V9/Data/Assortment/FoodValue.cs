using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Assortment
{
    [Serializable]
    public class FoodValue
    {
        public decimal Fat { get; set; }
        public decimal Protein { get; set; }
        public decimal Carbohydrate { get; set; }
        public decimal Caloricity { get; set; }
        public IReadOnlyCollection<FoodValueComponent> Components { get; set; }
    }
}
