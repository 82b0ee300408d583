/*
 * Immutable data for the main product line of a delivery sticker. It combines unit name, quantity,
 * price and line sum with naming, nutrition, modifiers, size, schema, allergen text and codes, an
 * expiration span and unit weight. It is the widest of the delivery item types, since the
 * regular-order primary item lacks Allergens and ExpirationTime. The constructor only stores its
 * arguments, so empty or null strings and negative numbers pass through unchanged.
 */
using System;
namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class DeliveryStickerPrimaryItem
    {
        public DeliveryStickerPrimaryItem(
            string name, string barcode, string unitName, decimal quantity, decimal price, decimal sum, decimal fat,
            decimal protein, decimal carbohydrate, decimal caloricity, string fullName, string fullNameEnglish,
            string description, string descriptionEnglish, string modifiers, string sizeName, bool isDivided,
            string schemaName, string commonModifiers, string allergens, string allergenCodes, TimeSpan expirationTime,
            decimal? unitWeight, string nutritions)
        {
            Name = name;
            Barcode = barcode;
            UnitName = unitName;
            Quantity = quantity;
            Price = price;
            // Sum is not derived from Quantity and Price, so 2 at 75 with Sum 150 and with Sum 140
            // are both stored as given.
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
            SizeName = sizeName;
            // IsDivided is stored independently of SizeName and SchemaName.
            IsDivided = isDivided;
            SchemaName = schemaName;
            CommonModifiers = commonModifiers;
            Allergens = allergens;
            AllergenCodes = allergenCodes;
            // ExpirationTime is a TimeSpan duration, which is why System is imported.
            ExpirationTime = expirationTime;
            // UnitWeight is nullable and may be null.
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
