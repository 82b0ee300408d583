/*
 * Immutable data for a secondary product line on a cooking-complete sticker. Compared with the
 * primary item, it has no comment, size, divided flag, schema, common modifiers or expiration
 * time. It keeps price, barcode, nutrition, allergens and kitchen name, and every property is
 * get-only and set once in the constructor.
 */
namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class CookingCompleteStickerSecondaryItem
    {
        /// <summary>
        /// Nutritions comes first in this parameter list, whereas the primary item takes it last,
        /// so positional calls must follow this order exactly.
        /// </summary>
        public CookingCompleteStickerSecondaryItem(
            string nutritions, string name, string barcode, decimal price, decimal fat, decimal protein,
            decimal carbohydrate, decimal caloricity, string fullName, string fullNameEnglish, string kitchenName,
            string description, string descriptionEnglish, string modifiers, string allergens,
            string allergenCodes, decimal? unitWeight)
        {
            Nutritions = nutritions;
            Name = name;
            Barcode = barcode;
            Price = price;
            Fat = fat;
            Protein = protein;
            Carbohydrate = carbohydrate;
            Caloricity = caloricity;
            FullName = fullName;
            FullNameEnglish = fullNameEnglish;
            KitchenName = kitchenName;
            Description = description;
            DescriptionEnglish = descriptionEnglish;
            Modifiers = modifiers;
            Allergens = allergens;
            AllergenCodes = allergenCodes;
            // UnitWeight is nullable and stored exactly as passed, null included.
            UnitWeight = unitWeight;
        }

        public string Nutritions { get; }
        public string Name { get; }
        public string Barcode { get; }
        public decimal Price { get; }
        public decimal Fat { get; }
        public decimal Protein { get; }
        public decimal Carbohydrate { get; }
        public decimal Caloricity { get; }
        public string FullName { get; }
        public string FullNameEnglish { get; }
        public string KitchenName { get; }
        public string Description { get; }
        public string DescriptionEnglish { get; }
        public string Modifiers { get; }
        public string Allergens { get; }
        public string AllergenCodes { get; }
        public decimal? UnitWeight { get; }
    }
}
