using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;

namespace Brarovo.CashServer.Services.Helpers
{
    /// <summary>
    /// Helper для проверки совместимости модификаторов блюда
    /// </summary>
    public static class ModifiersCompabilityChecker
    {
        /// <summary>
        /// Возвращает true, если модификаторы позиции заказа существуют для заданного блюда
        /// </summary>
        /// <param name="orderItem">Позиция заказа</param>
        /// <param name="product">Блюдо (для получения актуальных связей)</param>
        /// <param name="selectedPriceListDocumentBySchedule">Документ ценового расписания, выбранный для заказа</param>
        /// <param name="useBasePriceListDocument"><code>true</code> - текущее расписание согласовано, используем его,
        /// <code>false</code> - текущее расписание изменилось и не согласовано</param>
        /// <param name="priceCategory">Ценовая категория для проверки</param>
        public static bool AreModifiersCompatible(IProductOrderItem orderItem, IProduct product, IPriceListDocument selectedPriceListDocumentBySchedule, bool useBasePriceListDocument, IClientPriceCategory priceCategory)
        {
            if(orderItem == null)
            {
                throw new ArgumentNullException(nameof(orderItem));
            }

            if(product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            // Reference comparison: the product must be the very instance the order item points
            // at, not just an equal dish, or the argument is rejected.
            if(orderItem.Dish != product)
            {
                throw new ArgumentException("Product must be equal to order item dish.", nameof(product));
            }

            // Сравниваем простые модификаторы на основе заказанных и доступных для блюда
            var fixedSimpleModifiers = orderItem.FixedSimpleModifiers;
            // Only modifiers that are valid for the ordered size, price category and schedule
            // document count as current, so a modifier hidden by the price list makes the item
            // incompatible.
            var currentSimpleModifiers = product.SimpleModifiers.Where(cbe => ServiceFactory.Instance.Products.IsValid(
                                                                           cbe,
                                                                           orderItem.ProductSize,
                                                                           priceCategory,
                                                                           selectedPriceListDocumentBySchedule,
                                                                           useBasePriceListDocument))
                                                                .ToList();
            // Simple modifiers are checked first; a mismatch here returns false without evaluating
            // group modifiers.
            if(!AreSequencesEquivalent(fixedSimpleModifiers, currentSimpleModifiers, AreModifiersEqual))
            {
                return false;
            }

            // Сравниваем сложные модификаторы на основе заказанных и доступных для блюда
            var fixedGroupModifiers = orderItem.FixedGroupModifiers;
            var currentGroupModifiers = product.GroupModifiers.Where(cbe => ServiceFactory.Instance.Products.IsValid(
                                                                     cbe,
                                                                     orderItem.ProductSize,
                                                                     priceCategory,
                                                                     selectedPriceListDocumentBySchedule,
                                                                     useBasePriceListDocument))
                                                              .ToList();
            return AreSequencesEquivalent(
                fixedGroupModifiers,
                currentGroupModifiers,
                (left, right)
                    => AreModifiersEqual(
                        left,
                        right,
                        priceCategory,
                        selectedPriceListDocumentBySchedule,
                        useBasePriceListDocument,
                        orderItem.ProductSize));
        }

        /// <summary>
        /// Recommended amount is deliberately not compared; only product, amount limits, default
        /// amount and the amount-independence flag must match.
        /// </summary>
        private static bool AreModifiersEqual(IFixedSimpleChoiceBinding left, ISimpleChoiceBinding right)
        {
            // Рекомендованное количество на данный момент может отличаться в текущем и в заказе
            // Не будем обращать внимания на это и сравнивать только базовые данные
            return left.Product == right.Product
                   && left.MinimumAmount == right.MinimumAmount
                   && left.MaximumAmount == right.MaximumAmount
                   && left.DefaultAmount == right.DefaultAmount
                   // Another check: may be that list key of modifier was changed.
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
            // Рекомендованное количество на данный момент может отличаться в текущем и в заказе
            // Не будем обращать внимания на это и сравнивать только базовые данные
            if(left.ProductGroup != right.ProductGroup
               || left.MinimumAmount != right.MinimumAmount
               || left.MaximumAmount != right.MaximumAmount)
            {
                // Child bindings are compared only when the group itself and its limits still
                // match.
                return false;
            }
            // Сбрасываем связи сложного модификатора до видимых
            var visibleChildBindings = ServiceFactory.Instance.Products.GetChildBindings(
                    right,
                    productSize,
                    priceCategory,
                    selectedPriceListDocumentBySchedule,
                    useBasePriceListDocument);
            // Сравниваем модификаторы спец. блюда на основе заказанных и доступных для блюда
            return AreSequencesEquivalent(left.ChildBindings, visibleChildBindings, (l, r) => AreModifiersEqual(l, r));
        }

        /// <summary>
        /// Same as the simple-modifier comparison plus HideIfDefaultAmount, which only child
        /// bindings carry.
        /// </summary>
        private static bool AreModifiersEqual(IFixedChildChoiceBinding left, IChildChoiceBinding right)
        {
            // Рекомендованное количество на данный момент может отличаться в текущем и в заказе
            // Не будем обращать внимания на это и сравнивать только базовые данные
            return left.Product == right.Product
                   && left.MinimumAmount == right.MinimumAmount
                   && left.MaximumAmount == right.MaximumAmount
                   && left.DefaultAmount == right.DefaultAmount
                   && left.HideIfDefaultAmount == right.HideIfDefaultAmount
                   // Another check: may be that list key of modifier was changed.
                   && left.AmountIndependentOfParentAmount == right.Product.AmountIndependentOfParentAmount;
        }

        /// <summary>
        /// Возвращает <code>true</code>, если коллекции равны по составу и количеству элементов.
        /// </summary>
        private static bool AreSequencesEquivalent<TLeft, TRight>(IReadOnlyCollection<TLeft> left, IReadOnlyCollection<TRight> right, Func<TLeft, TRight, bool> equalityComparer)
        {
            // Count equality plus "every left has some match on the right" is not a strict
            // multiset check: left {A, A} and right {A, B} pass when A matches both A entries. Two
            // empty collections are equivalent.
            return left.Count == right.Count && left.All(l => right.Any(r => equalityComparer(l, r)));
        }
    }
}
