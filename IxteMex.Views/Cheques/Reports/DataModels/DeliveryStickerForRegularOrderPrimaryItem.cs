/*
 * Immutable data for the main product line of a delivery sticker on a regular order. It adds unit
 * name, quantity and line sum to the naming, nutrition, modifier, size and schema fields. Unlike
 * the delivery-sticker primary item, it carries no Allergens text and no expiration time, only
 * AllergenCodes. Every value comes from the constructor and none is recalculated.
 */
namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class DeliveryStickerForRegularOrderPrimaryItem
    {
        public DeliveryStickerForRegularOrderPrimaryItem(
            string name, string barcode, string unitName, decimal quantity, decimal price, decimal sum,
            decimal fat, decimal protein, decimal carbohydrate, decimal caloricity, string fullName,
            string fullNameEnglish, string description, string descriptionEnglish, string modifiers,
            string sizeName, bool isDivided, string schemaName, string commonModifiers, string allergenCodes,
            decimal? unitWeight, string nutritions)
        {
            Name = name;
            Barcode = barcode;
            UnitName = unitName;
            // Quantity, Price and Sum are stored separately, and Sum is not computed here. For
            // quantity 2 at price 150 the caller supplies the sum, and a figure other than 300
            // would be kept as given.
            Quantity = quantity;
            Price = price;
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
            // IsDivided is a plain flag stored next to SizeName and SchemaName; nothing here links
            // it to them.
            IsDivided = isDivided;
            SchemaName = schemaName;
            CommonModifiers = commonModifiers;
            AllergenCodes = allergenCodes;
            // UnitWeight is nullable and passes through unchanged.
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
        public string AllergenCodes { get; }
        public decimal? UnitWeight { get; }
        public string Nutritions { get; }
    }
}
