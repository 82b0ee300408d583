/*
 * Turns a flat list of past order items into returned products grouped by main dish, and works out
 * which kitchen cooking statuses a status scenario turns on. Both methods are lazy iterators:
 * their checks, conversions and configuration reads run only when the result is enumerated. The
 * order of the input items sets the grouping, since each non-main item goes to the nearest main
 * dish before it.
 */
extern alias IxteMexApiV8;
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Extensions;

#endregion

namespace IxteMex.Api.V8 {
    using IxteMexApiV8::IxteMex.Api;

    /// <summary>
    /// <para>Сервис работы с заказами</para>
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Argument checks run on the first MoveNext, not at the call. For [A main, b, c, D main,
        /// e] the result is A with children b and c, then D with child e.
        /// </summary>
        private IEnumerable<ReturnProductData> ConvertReturnItems(IList<PastOrderItem> items, CashStationSection section, CashRegister cashRegister, PaymentType paymentType, bool withWriteoff, OrderType orderType, TaxationSystem taxationSystem)
        {
            var firstItem = items.FirstOrDefault();
            if (firstItem == null)
            {
                throw new ArgumentOutOfRangeException("items", "Collection of past order items cannot be empty.");
            }
            // A leading item that is not a main dish would have no parent to attach to, so it is
            // rejected.
            if (!firstItem.IsMainDish)
            {
                throw new ConstraintViolationException("First of past order items must be marked as a main dish.");
            }

            var currentMainDish = ConvertPastOrderItem(firstItem, null, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
            // The dish is yielded before its children are added, so its Children list is only
            // complete once enumeration has moved past it.
            yield return currentMainDish;
                    
            foreach (var item in items.Skip(1))
            {
                // Child items are converted with the current main dish passed in as their parent;
                // main dishes get null.
                var product = ConvertPastOrderItem(item, item.IsMainDish ? null : currentMainDish, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
                if (item.IsMainDish)
                {
                    currentMainDish = product;
                    yield return currentMainDish;
                }
                else
                {
                    currentMainDish.Children.Add(product);
                }
            }
        }

        /// <summary>
        /// Checks a fixed set of seven statuses and yields them in the order Begin, End, Reopen,
        /// KdsMenu, DeliverBegin, ClientColor, Served, skipping those that are not active.
        /// </summary>
        private static IEnumerable<KitchenProductCookingStatus> GetCookingStatuses(ISet<KitchenProductStatus> scenario)
        {
            // The regular and recall filters are combined with bitwise OR, so a status passes if
            // either setting enables it.
            var filter = Services.Config.KitchenSettings.ProductRegularStatusesFilter | Services.Config.KitchenSettings.ProductRecallStatusesFilter;

            if (scenario.IsStatusActive(filter, (KitchenProductStatusFilter.Begin, KitchenProductCookingStatus.Begin)))
                yield return KitchenProductCookingStatus.Begin;

            if (scenario.IsStatusActive(filter, (KitchenProductStatusFilter.End, KitchenProductCookingStatus.End)))
                yield return KitchenProductCookingStatus.End;

            if (scenario.IsStatusActive(filter, (KitchenProductStatusFilter.Reopen, KitchenProductCookingStatus.Reopen)))
                yield return KitchenProductCookingStatus.Reopen;

            if (scenario.IsStatusActive(filter, (KitchenProductStatusFilter.KdsMenu, KitchenProductCookingStatus.KdsMenu)))
                yield return KitchenProductCookingStatus.KdsMenu;

            if (scenario.IsStatusActive(filter, (KitchenProductStatusFilter.DeliverBegin, KitchenProductCookingStatus.DeliverBegin)))
                yield return KitchenProductCookingStatus.DeliverBegin;

            if (scenario.IsStatusActive(filter, (KitchenProductStatusFilter.ClientColor, KitchenProductCookingStatus.ClientColor)))
                yield return KitchenProductCookingStatus.ClientColor;

            if (scenario.IsStatusActive(filter, (KitchenProductStatusFilter.Served, KitchenProductCookingStatus.Served)))
                yield return KitchenProductCookingStatus.Served;
        }
    }
}
