/*
 * Supports order operations with a few helpers. One checks that a product can be auto-added to an
 * order in a restaurant section. One lists which kitchen cooking statuses a cooking scenario
 * treats as active under the configured filters. One tells whether a cafe session still has
 * unfinished deliveries. One turns past order items into return data, where each main dish heads a
 * group of the non-main items that follow it.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Extensions;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Either returns true or throws, so it never returns false. The cooking place type is
        /// checked first, so the second message can safely read its name.
        /// </summary>
        private static bool CheckProductToAddValidity(IProduct product, IRestaurantSection section, IBaseOrderBuilder orderBuilder) {
            if (product.CookingPlaceType == null) {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.OtherConstraintViolation,
                    $"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) because the product doesn't have cooking place type.");
            }
            if (section.GetCookingPlaceByTypeAndProduct(product.CookingPlaceType, product) == null) {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.OtherConstraintViolation,
                    $"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) because “{product.CookingPlaceType.Name}” cooking place type settings are invalid.");
            }
            return true;
        }

        /// <summary>
        /// Lazy iterator: the kitchen settings are read and statuses are yielded only when the
        /// result is enumerated, and always in this fixed order.
        /// </summary>
        private static IEnumerable<KitchenProductCookingStatus> GetActiveCookingStatuses(ICookingScenario scenario) {
            // The regular and recall status filters are combined with a bitwise OR, so a status
            // flagged in either set counts toward the check.
            KitchenProductStatusFilter relatedEnumsMinifier = Services.Config.KitchenSettings.ProductRegularStatusesFilter |
                Services.Config.KitchenSettings.ProductRecallStatusesFilter;
            if (scenario.IsStatusActive(relatedEnumsMinifier, (KitchenProductStatusFilter.AwaitingCooking, KitchenProductCookingStatus.AwaitingCooking)))
                yield return KitchenProductCookingStatus.AwaitingCooking;
            if (scenario.IsStatusActive(relatedEnumsMinifier, (KitchenProductStatusFilter.Cooking, KitchenProductCookingStatus.Cooking)))
                yield return KitchenProductCookingStatus.Cooking;
            if (scenario.IsStatusActive(relatedEnumsMinifier, (KitchenProductStatusFilter.AwaitingServing, KitchenProductCookingStatus.AwaitingServing)))
                yield return KitchenProductCookingStatus.AwaitingServing;
            if (scenario.IsStatusActive(relatedEnumsMinifier, (KitchenProductStatusFilter.Served, KitchenProductCookingStatus.Served)))
                yield return KitchenProductCookingStatus.Served;
            if (scenario.IsStatusActive(relatedEnumsMinifier, (KitchenProductStatusFilter.Recalled, KitchenProductCookingStatus.Recalled)))
                yield return KitchenProductCookingStatus.Recalled;
            if (scenario.IsStatusActive(relatedEnumsMinifier, (KitchenProductStatusFilter.Ready, KitchenProductCookingStatus.Ready)))
                yield return KitchenProductCookingStatus.Ready;
            if (scenario.IsStatusActive(relatedEnumsMinifier, (KitchenProductStatusFilter.CancelledAndAwaitingRemake, KitchenProductCookingStatus.CancelledAndAwaitingRemake)))
                yield return KitchenProductCookingStatus.CancelledAndAwaitingRemake;
        }

        /// <summary>
        /// True when at least one delivery for the session is New, Cooking or Cooked, meaning it is
        /// not yet finished.
        /// </summary>
        private static bool AreDeliveriesForCloseCafeSessionExist(ICafeSession cafeSession) =>
            IxteMex.Common.MvcFramework.ModelFactoryForApi.Instance.GetDeliveriesForCloseCafeSessionForApi(cafeSession.Id)
                .Any(d => d.Status.In(OrderDeliveryCloseInfoStatus.New, OrderDeliveryCloseInfoStatus.Cooking,
                    OrderDeliveryCloseInfoStatus.Cooked));

        /// <summary>
        /// An iterator, so the empty-collection and main-dish checks throw only when enumeration
        /// begins, not at the call. The items sequence is enumerated twice, once by FirstOrDefault
        /// and once by Skip.
        /// </summary>
        private IEnumerable<ReturnProductData> ConvertReturnRequest(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrder pastOrder, IEnumerable<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrderItem> items, IRestaurantSection section,
            ICashRegister cashRegister, IPaymentType paymentType, bool withWriteoff, IOrderType orderType, ITaxationSystem taxationSystem) {

            var firstItem = items.FirstOrDefault();
            if (firstItem == null)
                throw new ArgumentOutOfRangeException(nameof(items), @"Collection of past order items cannot be empty.");

            if (!firstItem.IsMainDish)
                throw new ConstraintViolationException(@"First of past order items must be marked as a main dish.");

            // The first item becomes a top-level entry with no parent, and later non-main items
            // attach to it.
            var master = this.ConvertPastOrderItem(firstItem, pastOrder, null, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
            // The master is yielded before its children are added, so a caller sees its complete
            // Children only after the iterator moves past that group. For example, with items
            // A(main), B, C, D(main), E, the result is A with children B and C, then D with child
            // E.
            yield return master;
            foreach (var pi in items.Skip(1)) {
                // Main dishes get no parent and start a new group. Other items receive the current
                // master as their parent.
                var child = this.ConvertPastOrderItem(pi, pastOrder, pi.IsMainDish ? null : master, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
                if (pi.IsMainDish) {
                    master = child;
                    yield return master;
                }
                else
                    master.Children.Add(child);
            }
        }
    }
}
