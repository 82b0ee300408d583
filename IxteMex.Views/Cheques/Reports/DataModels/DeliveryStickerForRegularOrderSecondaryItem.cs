/*
 * Immutable data for a secondary product line on a delivery sticker for a regular order. It
 * mirrors the matching primary item without size, divided flag, schema and common modifiers, and
 * keeps quantity, price, sum, nutrition, modifiers, AllergenCodes and unit weight. Each property
 * is get-only.
 */
namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class DeliveryStickerForRegularOrderSecondaryItem
    {
        /// <summary>
        /// For the fields it shares with the primary item, the parameter order is the same, with
        /// Nutritions last.
        /// </summary>
        public DeliveryStickerForRegularOrderSecondaryItem(
            string name, string barcode, string unitName, decimal quantity, decimal price, decimal sum, decimal fat,
            decimal protein, decimal carbohydrate, decimal caloricity, string fullName, string fullNameEnglish,
            string description, string descriptionEnglish, string modifiers, string allergenCodes, decimal? unitWeight,
            string nutritions)
        {
            Name = name;
            Barcode = barcode;
            UnitName = unitName;
            Quantity = quantity;
            Price = price;
            // Sum is taken as passed, not as Quantity times Price, so 3 at 40 with a sum of 110 is
            // stored as 110.
            Sum = sum;
            Fat = fat;
            Protein = protein;
            Carbohydrate = carbohydrate;
            Caloricity = caloricity;
            FullName = fullName;
            FullNameEnglish = fullNameEnglish;
            Description = description;
            DescriptionEnglish = descriptionEnglish;
            Modifiers = modifiers;
            AllergenCodes = allergenCodes;
            // UnitWeight is nullable, so callers can leave out a weight by passing null.
            UnitWeight = unitWeight;
            Nutritions = nutritions;
        }

        public string Name { get; }
        public string Barcode { get; }
        public string UnitName { get; }
        public decimal Quantity { get; }
        public decimal Price { get; }
        public decimal Sum { get; }
        public decimal Fat { get; }
        public decimal Protein { get; }
        public decimal Carbohydrate { get; }
        public decimal Caloricity { get; }
        public string FullName { get; }
        public string FullNameEnglish { get; }
        public string Description { get; }
        public string DescriptionEnglish { get; }
        public string Modifiers { get; }
        public string AllergenCodes { get; }
        public decimal? UnitWeight { get; }
        public string Nutritions { get; }
    }
}
