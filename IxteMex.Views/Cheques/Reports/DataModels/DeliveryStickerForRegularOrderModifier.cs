/*
 * Immutable data for one modifier on a delivery sticker for a regular order: product name,
 * nutrition figures, names and descriptions. Its members match the cooking-complete modifier
 * except that it has no kitchen name, and all properties are get-only.
 */
namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class DeliveryStickerForRegularOrderModifier
    {
        public DeliveryStickerForRegularOrderModifier(
            string productName, decimal fat, decimal protein, decimal carbohydrate, decimal caloricity,
            string fullName, string fullNameEnglish, string description, string descriptionEnglish,
            string nutritions)
        {
            ProductName = productName;
            Fat = fat;
            Protein = protein;
            Carbohydrate = carbohydrate;
            Caloricity = caloricity;
            FullName = fullName;
            FullNameEnglish = fullNameEnglish;
            Description = description;
            DescriptionEnglish = descriptionEnglish;
            // Nutritions is a single string, separate from the four decimal nutrition values, and
            // is not built from them here.
            Nutritions = nutritions;
        }

        public string ProductName { get; }
        public decimal Fat { get; }
        public decimal Protein { get; }
        public decimal Carbohydrate { get; }
        public decimal Caloricity { get; }
        public string FullName { get; }
        public string FullNameEnglish { get; }
        public string Description { get; }
        public string DescriptionEnglish { get; }
        public string Nutritions { get; }
    }
}
