/*
 * Holds the sticker sections printed when kitchen cooking is complete, with helpers that format a
 * modifier line and pick which modifiers to show.
 */
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates;
using IxteMex.Views.Cheques.Reports.DataModels;

namespace IxteMex.Views.Cheques.Reports.ReportModels
{
    internal class CookingCompleteSticker
    {
        public CookingCompleteStickerPrimaryItem CookingCompleteStickerPrimaryItem { get; }

        public CookingCompleteStickerSecondaryItem CookingCompleteStickerSecondaryItem { get; }

        public CookingCompleteStickerModifier SeparateModifier { get; }
        public CookingCompleteStickerProperties CookingCompleteStickerProperties { get; }

        private static string GetModifierString(IKitchenOrderModifierItem modifier, decimal parentAmount, bool useBalanceForSell)
        {
            // Amount-independent modifiers show their own amount after a plus sign, followed by
            // the parent amount unless useBalanceForSell is set.
            if (modifier.AmountIndependentOfParentAmount)
            {
                var independentDiscountTemplate = useBalanceForSell ? string.Empty : string.Format(ChequeLocalResources.IndependentModifierAmountForFormat, PrintUtils.FormatAmount(parentAmount));
                return modifier.GetDishName() + " +" + PrintUtils.FormatAmount(modifier.Amount) + independentDiscountTemplate;
            }

            // Dependent modifiers print per parent unit: amount 4 on parent amount 2 gives 2,
            // printed as name x2; a ratio of exactly 1 prints the name alone.
            var amount = modifier.Amount / parentAmount;
            return amount == 1 ? modifier.GetDishName() : (modifier.GetDishName() + " x" + PrintUtils.FormatAmount(amount));
        }

        private static bool ModifiersFilter(IKitchenOrderModifierItem modifier)
        {
            return !modifier.IsHidden && modifier.Dish.CookWithMainDish;
        }
    }
}
