/*
 * Immutable data for the main product line of a cooking-complete sticker, covering price, barcode,
 * naming, nutrition, allergens, size and schema details and a shelf-life span. All values are
 * passed into one constructor and exposed through get-only properties. Nothing is validated or
 * derived, so null strings and zero figures are kept unchanged. Modifiers and CommonModifiers are
 * plain strings rather than collections of modifier objects.
 */
using System;
namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class CookingCompleteStickerPrimaryItem
    {
        public CookingCompleteStickerPrimaryItem(
            string name, string barcode, decimal price, string comment, decimal fat, decimal protein,
            decimal carbohydrate, decimal caloricity, string fullName, string fullNameEnglish, string kitchenName,
            string description, string descriptionEnglish, string modifiers, string sizeName, bool isDivided,
            string schemaName, string commonModifiers, string allergens, string allergenCodes, TimeSpan expirationTime,
            decimal? unitWeight, string nutritions)
        {
            Name = name;
            Barcode = barcode;
            Price = price;
            Comment = comment;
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
            SizeName = sizeName;
            IsDivided = isDivided;
            SchemaName = schemaName;
            CommonModifiers = commonModifiers;
            Allergens = allergens;
            AllergenCodes = allergenCodes;
            // ExpirationTime is a TimeSpan, so it holds a duration rather than a point in time; it
            // is the reason System is imported.
            ExpirationTime = expirationTime;
            // UnitWeight is nullable, so an item may carry no weight at all; null is stored as
            // given.
            UnitWeight = unitWeight;
            Nutritions = nutritions;
        }

        public string Name { get; }
        public string Barcode { get; }
        public decimal Price { get; }
        public string Comment { get; }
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
        public string SizeName { get; }
        public bool IsDivided { get; }
        public string SchemaName { get; }
        public string CommonModifiers { get; }
        public string Allergens { get; }
        public string AllergenCodes { get; }
        public TimeSpan ExpirationTime { get; }
        public decimal? UnitWeight { get; }
        public string Nutritions { get; }
    }
}
