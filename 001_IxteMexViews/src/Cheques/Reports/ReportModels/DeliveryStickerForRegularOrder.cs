/*
 * Turns the cooking items and separately printed modifiers of one order into delivery sticker
 * models, and supplies helpers that filter modifiers and format their text. Create computes the
 * order's prices, discounts and taxes once and passes the same results to every sticker it builds.
 * Each input entry produces as many stickers as its CopiesCount. Product stickers come before
 * modifier stickers. Modifier stickers get their own numbers after the given sticker number and a
 * total raised by the modifier copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Cheques;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates;
using IxteMex.Views.Cheques.Reports.DataModels;

namespace IxteMex.Views.Cheques.Reports.ReportModels
{
    /// <summary>
    /// Special sticker model for delivery order
    /// </summary>
    internal partial class DeliveryStickerForRegularOrder
    {
        /// <summary>
        /// Resolves ServiceFactory.Instance again on every access rather than holding a reference.
        /// </summary>
        private static IServiceFactory Services
        {
            get { return ServiceFactory.Instance; }
        }

        public DeliveryStickerForRegularOrderPrimaryItem PrimaryItem { get; }

        public DeliveryStickerForRegularOrderSecondaryItem SecondaryItem { get; }

        public DeliveryStickerForRegularOrderProperties Properties { get; }

        public DeliveryStickerForRegularOrderModifier SeparateModifier { get; }

        public IRestaurantSection CookingPlace { get; }

        internal static IEnumerable<DeliveryStickerForRegularOrder> Create(IOrderModel order, IReadOnlyCollection<Tuple<ICookingOrderItem, DeliveryStickerData>> productsToPrintWithChequeData, IReadOnlyCollection<Tuple<ICookingOrderItem, IChoiceBindingEntry, DeliveryStickerData>> separateModifiersWithChequeData, int stickerNumber, int count)
        {
            if (productsToPrintWithChequeData == null)
            {
                throw new ArgumentNullException(nameof(productsToPrintWithChequeData));
            }

            if (separateModifiersWithChequeData == null)
            {
                throw new ArgumentNullException(nameof(separateModifiersWithChequeData));
            }

            // Discounts and taxes both build on the price infos, so prices must be computed first.
            // One set of results serves the whole order.
            var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order.Builder);
            var orderDiscounts = Services.Discounts.GetAvailableAppliedDiscountItems(order.Builder, new List<IAppliedDiscountItem>()).ToList();
            var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order.Builder, orderPrices, orderDiscounts);

            // Total modifier copies, added to count below so that modifier stickers show the
            // larger total.
            var modifiersStickers = separateModifiersWithChequeData.Sum(tuple => tuple.Item3.CopiesCount);

            // Enumerable.Repeat emits one sticker per copy, and a CopiesCount of zero emits none.
            // Every product sticker gets the same stickerNumber and count and a null modifier.
            var products = productsToPrintWithChequeData
                .SelectMany(item => Enumerable.Repeat(item, item.Item2.CopiesCount))
                .Select(item => new DeliveryStickerForRegularOrder(order, item.Item1, null, orderPrices, orderTaxes, orderDiscounts, stickerNumber, count, item.Item2.CookingPlace));
            // The index i runs over the expanded copies. With stickerNumber 3, count 5 and two
            // modifiers of 2 and 1 copies, the stickers are numbered 4, 5 and 6, each with a total
            // of 8.
            var modifiers = separateModifiersWithChequeData
                .SelectMany(item => Enumerable.Repeat(item, item.Item3.CopiesCount))
                .Select((tuple, i) => new DeliveryStickerForRegularOrder(order, tuple.Item1, tuple.Item2, orderPrices, orderTaxes, orderDiscounts, i + 1 + stickerNumber, count + modifiersStickers, tuple.Item3.CookingPlace));

            // ToList runs the lazy queries once, so stickers are not built again each time the
            // result is enumerated.
            return products
                .Concat(modifiers)
                .ToList();
        }

        /// <summary>
        /// Drops deleted modifiers, and modifiers cooked apart from the main dish at a different
        /// cooking place type than the parent. A remaining modifier with no parent group modifier
        /// is always kept. Otherwise it is kept only if IsModifierThatMustBeHidden is false for the
        /// parent amount and the modifier's default amount.
        /// </summary>
        private static bool ModifiersFilterForProducts(IChoiceBindingEntry modifier, IProductOrderItem parentProduct)
        {
            if (modifier.IsDeleted() || (!modifier.Dish.CookWithMainDish && modifier.Dish.CookingPlaceType != parentProduct.CookingPlaceType))
            {
                return false;
            }

            return modifier.ParentGroupModifer == null || !modifier.IsModifierThatMustBeHidden(parentProduct.Amount, modifier.GetDefaultAmount(parentProduct));
        }

        /// <summary>
        /// Same rule as for products, but the parent amount is the primary component's amount.
        /// </summary>
        private static bool ModifiersFilterForCompounds(IChoiceBindingEntry modifier, ICompoundOrderItem parentProduct)
        {
            if (modifier.IsDeleted() || (!modifier.Dish.CookWithMainDish && modifier.Dish.CookingPlaceType != parentProduct.CookingPlaceType))
            {
                return false;
            }

            return modifier.ParentGroupModifer == null || !modifier.IsModifierThatMustBeHidden(parentProduct.PrimaryComponent.Amount, modifier.GetDefaultAmount(parentProduct));
        }

        /// <summary>
        /// Same rule for a component, whose cooking place type comes in as a separate argument.
        /// </summary>
        private static bool ModifiersFilterForComponents(IChoiceBindingEntry modifier, ICompoundItemComponent parentProduct, ICookingPlaceType parentCookingPlaceType)
        {
            if (modifier.IsDeleted() || (!modifier.Dish.CookWithMainDish && modifier.Dish.CookingPlaceType != parentCookingPlaceType))
            {
                return false;
            }

            return modifier.ParentGroupModifer == null || !modifier.IsModifierThatMustBeHidden(parentProduct.Amount, modifier.GetDefaultAmount(parentProduct));
        }

        private static string GetModifierString(IChoiceBindingEntry modifier, decimal parentAmount, bool useBalanceForSell)
        {
            // An amount independent of the parent prints as "name +amount". A parent-amount suffix
            // is added unless useBalanceForSell is set.
            if (modifier.IsAmountIndependentOfParentAmount())
            {
                var stringForIndependentModifierAmount = useBalanceForSell
                    ? string.Empty
                    : string.Format(ChequeLocalResources.IndependentModifierAmountForFormat, PrintUtils.FormatAmount(parentAmount));
                return modifier.GetEntryName() + " +" + PrintUtils.FormatAmount(modifier.Amount) + stringForIndependentModifierAmount;
            }

            // The amount per unit of parent, so parentAmount must not be zero because decimal
            // division by zero throws. For example, 2 for a parent of 1 gives "name x2", and 3 for
            // a parent of 3 gives just the name.
            var localAmount = modifier.Amount / parentAmount;
            return localAmount == 1
                ? modifier.GetEntryName()
                : $"{modifier.GetEntryName()} x{PrintUtils.FormatAmount(localAmount)}";
        }
    }
}
