/*
 * Compares the modifiers fixed on an order item with the modifiers its product currently offers
 * under a given price context, and formats the amount label shown for a modifier. Compatibility
 * first filters the product's simple and group modifiers through Products.IsValid, then checks
 * each kind with a generic count-and-match test. Group modifiers recurse into their child
 * bindings, which are resolved with the same product size, price category and price list settings.
 * Amount labels also depend on a cafe setup flag for relative display.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Extensions;


namespace Brarovo.CashServer.Services.Helpers
{
    public static class ModifiersHelper
    {
        /// <summary>
        /// Проверяет, что модификаторы отфильтрованные данным фильтром соответствуют модификаторам,
        /// добавленным в блюдо.
        /// </summary>
        /// <param name="orderItem"> Позиция заказа. </param>
        /// <param name="product"> Блюдо или товар. </param>
        /// <param name="selectedPriceListDocumentBySchedule"> 
        /// Прайслист-документ, выбранный по расписанию.
        /// </param>
        /// <param name="useBasePriceListDocument"> Использовать цены из прайслиста-документа базового уровня. </param>
        /// <param name="priceCategory">Ценовая категория заказа.</param>
        /// <returns>True, если модификаторы блюда удовлетворяют фильтру.</returns>
        public static bool AreModifiersCompatible(
            [NotNull] IProductOrderItem orderItem,
            [NotNull] IProduct product,
            [CanBeNull] IPriceListDocument selectedPriceListDocumentBySchedule,
            bool useBasePriceListDocument,
            [CanBeNull] IClientPriceCategory priceCategory)
        {
            if (orderItem == null) throw new ArgumentNullException("orderItem");
            if (product == null) throw new ArgumentNullException("product");
            // Reference comparison: the product must be the very object the order item holds as
            // its dish.
            if (orderItem.Dish != product)
                throw new ArgumentException("Product must be equal to order item dish.", "product");

            var items = orderItem.FixedSimpleModifiers;
            var filters = product.SimpleModifiers.Where(cbe => ServiceFactory.Instance.Products.IsValid(
                cbe,
                orderItem.ProductSize,
                priceCategory,
                selectedPriceListDocumentBySchedule,
                useBasePriceListDocument)).ToList();
            // Simple modifiers are checked first, so a mismatch there ends the check before any
            // group bindings are resolved.
            if (!AreSequencesEquivalent(items, filters, AreModifiersEqual))
                return false;

            var groupItems = orderItem.FixedGroupModifiers;
            var groupFilters = product.GroupModifiers.Where(cbe => ServiceFactory.Instance.Products.IsValid(
                cbe,
                orderItem.ProductSize,
                priceCategory,
                selectedPriceListDocumentBySchedule,
                useBasePriceListDocument)).ToList();
            return AreSequencesEquivalent(
                groupItems,
                groupFilters,
                (left, right) => AreModifiersEqual(left, right, priceCategory, selectedPriceListDocumentBySchedule, useBasePriceListDocument, orderItem.ProductSize));
        }

        /// <summary>
        /// The fixed binding's parent-amount flag is compared with the product's own flag, not with
        /// a flag on the right-hand binding.
        /// </summary>
        private static bool AreModifiersEqual(IFixedSimpleChoiceBinding left, ISimpleChoiceBinding right)
        {
            return left.Product == right.Product
                && left.MinimumAmount == right.MinimumAmount
                && left.MaximumAmount == right.MaximumAmount
                && left.DefaultAmount == right.DefaultAmount
                && left.AmountIndependentOfParentAmount == right.Product.AmountIndependentOfParentAmount;
        }

        private static bool AreModifiersEqual(
            IFixedGroupChoiceBinding left,
            IGroupChoiceBinding right,
            IClientPriceCategory priceCategory,
            IPriceListDocument selectedPriceListDocumentBySchedule,
            bool useBasePriceListDocument,
            IProductSize productSize)
        {
            if (left.ProductGroup != right.ProductGroup
                || left.MinimumAmount != right.MinimumAmount
                || left.MaximumAmount != right.MaximumAmount)
            {
                return false;
            }

            // Child bindings are resolved only after the group, minimum and maximum match, and
            // resolution needs the full price context.
            var rightChildBindings = ServiceFactory.Instance.Products.GetChildBindings(
                right, productSize, priceCategory, selectedPriceListDocumentBySchedule, useBasePriceListDocument);

            // The method group resolves to the child-binding overload below.
            return AreSequencesEquivalent(left.ChildBindings, rightChildBindings, AreModifiersEqual);
        }

        private static bool AreModifiersEqual(IFixedChildChoiceBinding left, IChildChoiceBinding right)
        {
            return left.Product == right.Product
                && left.MinimumAmount == right.MinimumAmount
                && left.MaximumAmount == right.MaximumAmount
                && left.DefaultAmount == right.DefaultAmount
                && left.HideIfDefaultAmount == right.HideIfDefaultAmount
                && left.AmountIndependentOfParentAmount == right.Product.AmountIndependentOfParentAmount;
        }

        /// <summary>
        /// Equal counts plus every left item having some match on the right. Matching is not
        /// one-to-one: left [A, A] against right [A, B] passes, and two empty collections always
        /// match.
        /// </summary>
        private static bool AreSequencesEquivalent<TLeft, TRight>(
            IReadOnlyCollection<TLeft> left,
            IReadOnlyCollection<TRight> right,
            Func<TLeft, TRight, bool> equalityComparer)
        {
            return left.Count == right.Count
                && left.All(l => right.Any(r => equalityComparer(l, r)));
        }

        public static string CalculateModifierAmountString(decimal modifierAmount,
            int defaultAmount,
            bool hideIfDefaultAmount,
            bool isPaid,
            bool isAmountIndependentOfParentAmount)
        {
            var culture = CultureInfo.CurrentUICulture;
            var showAsRelativeNumber = ServiceFactory.Instance.Config.CafeSetup.Instance.DisplayRelativeNumberOfModifiers;

            // Amounts independent of the parent amount always show as an absolute plus, e.g. 2
            // gives "+2", whatever the other flags say.
            if (isAmountIndependentOfParentAmount)
                return "+" + modifierAmount.ToString(culture);

            var amountString = "×" + modifierAmount.ToString(culture);
            // Paid modifiers, or cafes not using relative display, get the multiplier form such as
            // "×2".
            if (isPaid || !showAsRelativeNumber)
                return amountString;

            // The amount is taken relative to the default. Amount 3 with default 1 gives 2, shown
            // as "+2" by the default branch. Amount 0 with default 1 gives -1, shown as "-".
            var relativeAmount = modifierAmount - defaultAmount;
            switch (relativeAmount)
            {
                case -1:
                    return "-";
                case 0:
                    // At the default amount the label is either hidden entirely or falls back to
                    // the multiplier form.
                    if (hideIfDefaultAmount)
                        return string.Empty;
                    return amountString;
                case 1:
                    return "+";
                default:
                    return string.Format("{0:+#;-#;0}", relativeAmount).ToString(culture);
            }
        }
    }
}
