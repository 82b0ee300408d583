/*
 * Prices a compound item component and its modifiers as a lazy sequence of entry–price pairs, with
 * the component's own price first and then each modifier group in turn. Within a group, a
 * free-of-charge allowance is passed to the modifiers in order and reduced by what each one uses,
 * so the ordering decides which modifiers are paid for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис прайс-листа.
    /// </summary>
    internal sealed partial class PriceListService : ServiceBase, IPriceListService
    {
        /// <summary>
        /// As an iterator, this method prices nothing and throws nothing until its result is
        /// enumerated.
        /// </summary>
        public IEnumerable<KeyValuePair<IDishOrderEntry, IOrderEntryPrices>> GetComponentsPriceWithModifiers(
            ICompoundItemComponent component,
            IProductSize size,
            IClientPriceCategory? priceCategory,
            DateTime? pricingTime,
            bool isPrimaryComponent,
            bool updatePredefinedPrice,
            (Guid ComboItemId, Guid? ComboGroupId)? comboInfo)
        {
            var primaryComponentPrice = GetComponentPrice(component, size, priceCategory, pricingTime, updatePredefinedPrice, comboInfo);

            yield return CalculateOrderEntryPrices(component, component.Amount, primaryComponentPrice, !isPrimaryComponent);

            foreach (var group in component.Modifiers.Select(x => (item: x, price: GetComponentPriceRoundToItemCurrency(component, x, size, priceCategory, pricingTime, updatePredefinedPrice)))
                .GroupBy(y => y.item.Group))
            {
                // This is null when the group has no binding addition, and it stays null after the
                // subtraction below; SingleOrDefault throws if the group has more than one
                // addition.
                var freeOfChargeAmount = component.ModifierBindingAdditions.SingleOrDefault(_ => _.GroupId == group.Key.Id)?.FreeOfChargeAmount;

                // The dearest modifiers come first, with ties broken by default amount and then by
                // id, so the order is stable.
                foreach ((var componentModifier, var price) in group.OrderByDescending(_ => _.price).ThenBy(_ => GetDefaultAmount(_.item, component)).ThenBy(x => x.item.Id))
                {
                    var amount = GetPayableAmount(componentModifier, component, freeOfChargeAmount);

                    // This is the number of free units this modifier used, counted per parent unit
                    // unless its amount is independent of the parent; for example, amount 6,
                    // payable 2 and parent amount 2 give (6-2)/2 = 2.
                    var itemAmountToOffset = componentModifier.IsAmountIndependentOfParentAmount()
                        ? componentModifier.Amount - amount
                        : (componentModifier.Amount - amount) / component.Amount;

                    // A fractional count cannot be taken from the whole-number allowance.
                    if (!itemAmountToOffset.IsIntegral())
                    {
                        throw new InvalidOperationException();
                    }

                    freeOfChargeAmount -= (int) itemAmountToOffset;

                    yield return CalculateOrderEntryPrices(componentModifier, amount, price, !isPrimaryComponent);
                }
            }
        }
    }
}
