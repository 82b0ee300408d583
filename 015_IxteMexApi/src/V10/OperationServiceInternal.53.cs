/*
 * Returns past order items as return product data, and lists the kitchen cooking statuses that a
 * scenario treats as active. ReturnByItems converts items in order, grouping each non-main item
 * under the main dish before it and yielding only main dishes. GetActiveCookingProductStatuses
 * merges the regular and recall status filters from the kitchen settings and checks each status
 * against the scenario in a fixed order. Both are iterators, so nothing runs until the result is
 * enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Extensions;
using Brarovo.Framework.Common;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using KitchenProductCookingStatus = Brarovo.CashServer.Services.KitchenProductCookingStatus;
using KitchenProductStatusFilter = Brarovo.CashServer.Services.Data.Kitchen.KitchenProductStatusFilter;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Because this is an iterator, the empty and first-item checks throw only when enumeration
        /// starts, not at the call.
        /// </summary>
        private IEnumerable<ReturnProductData> ReturnByItems(IEnumerable<PastOrderItem> items, PastOrder pastOrder, IRestaurantSection section, ICashRegister cashRegister, IPaymentType paymentType, bool withWriteoff, IOrderType orderType, Maybe<TaxationSystemType> taxationSystem)
        {
            var firstItem = items.FirstOrDefault();
            if (firstItem == null)
                throw new ArgumentOutOfRangeException(nameof(items), "Collection of past order items cannot be empty.");
            // The first item must be a main dish, since every following non-main item needs a main
            // dish to attach to.
            if (!firstItem.IsMainDish)
                throw new ConstraintViolationException("First of past order items must be marked as a main dish.");

            var mainDish = ConvertPastOrderItem(firstItem, pastOrder, null, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
            yield return mainDish;

            foreach (var item in items.Skip(1))
            {
                // Main dishes are converted with a null parent and other items with the current
                // main dish. For example, [A main, b, c, D main, e] yields A with children b and
                // c, then D with child e.
                var product = ConvertPastOrderItem(item, pastOrder, item.IsMainDish ? null : mainDish, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
                if (item.IsMainDish)
                {
                    mainDish = product;
                    yield return mainDish;
                }
                else
                {
                    // Children are added after their main dish has been yielded, so its Children
                    // list is complete only once enumeration moves past it.
                    mainDish.Children.Add(product);
                }
            }
        }

        public IEnumerable<KitchenProductCookingStatus> GetActiveCookingProductStatuses(IProductCookingScenario scenario)
        {
            // The bitwise OR merges both filters, so a status enabled in either the regular or the
            // recall settings is considered.
            var statusesFilter = Services.Config.KitchenSettings.ProductRegularStatusesFilter | Services.Config.KitchenSettings.ProductRecallStatusesFilter;

            // Each check pairs a filter flag with its matching status, so results always come out
            // in the order Idle, Cooking1 to Cooking4, Processed, Served.
            if (scenario.IsStatusActive(statusesFilter, (KitchenProductStatusFilter.Idle, KitchenProductCookingStatus.Idle)))
                yield return KitchenProductCookingStatus.Idle;
            if (scenario.IsStatusActive(statusesFilter, (KitchenProductStatusFilter.Cooking1, KitchenProductCookingStatus.Cooking1)))
                yield return KitchenProductCookingStatus.Cooking1;
            if (scenario.IsStatusActive(statusesFilter, (KitchenProductStatusFilter.Cooking2, KitchenProductCookingStatus.Cooking2)))
                yield return KitchenProductCookingStatus.Cooking2;
            if (scenario.IsStatusActive(statusesFilter, (KitchenProductStatusFilter.Cooking3, KitchenProductCookingStatus.Cooking3)))
                yield return KitchenProductCookingStatus.Cooking3;
            if (scenario.IsStatusActive(statusesFilter, (KitchenProductStatusFilter.Cooking4, KitchenProductCookingStatus.Cooking4)))
                yield return KitchenProductCookingStatus.Cooking4;
            if (scenario.IsStatusActive(statusesFilter, (KitchenProductStatusFilter.Processed, KitchenProductCookingStatus.Processed)))
                yield return KitchenProductCookingStatus.Processed;
            if (scenario.IsStatusActive(statusesFilter, (KitchenProductStatusFilter.Served, KitchenProductCookingStatus.Served)))
                yield return KitchenProductCookingStatus.Served;
        }
    }
}
