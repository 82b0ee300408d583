/*
 * Carries the data for one modifier printed on a cooking-complete sticker: product name, nutrition
 * figures, full names and descriptions in two fields each, kitchen name and a nutrition string.
 * The class is sealed and every property is get-only, so an instance cannot change after
 * construction.
 */
namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class CookingCompleteStickerModifier
    {
        public CookingCompleteStickerModifier(
            string productName, decimal fat, decimal protein, decimal carbohydrate, decimal caloricity,
            string fullName, string fullNameEnglish, string kitchenName, string description, string descriptionEnglish,
            string nutritions)
        {
            ProductName = productName;
            Fat = fat;
            Protein = protein;
            Carbohydrate = carbohydrate;
            // Fat, Protein, Carbohydrate and Caloricity are separate decimals, and Caloricity is
            // not derived from the other three here.
            Caloricity = caloricity;
            FullName = fullName;
            FullNameEnglish = fullNameEnglish;
            KitchenName = kitchenName;
            Description = description;
            DescriptionEnglish = descriptionEnglish;
            Nutritions = nutritions;
        }

        public string ProductName { get; }
        public decimal Fat { get; }
        public decimal Protein { get; }
        public decimal Carbohydrate { get; }
        public decimal Caloricity { get; }
        public string FullName { get; }
        public string FullNameEnglish { get; }
        public string KitchenName { get; }
        public string Description { get; }
        public string DescriptionEnglish { get; }
        public string Nutritions { get; }
    }
}
