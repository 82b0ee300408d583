/*
 * Passes order, payment-screen, navigation and kitchen data to plugin callbacks and returns their
 * results. Each plugin-facing helper makes a new Data.Projector to turn service entities into API
 * objects, wraps the call in a PluginViewManager (step-back also gets a PluginPrinter), and reads
 * the callback's return value or the screen the plugin chose once the callback finishes.
 * Payment-screen and rounding callbacks have their exceptions caught: the first hands the
 * exception back to the caller, the second logs it and returns an empty value.
 * KitchenOrderItemsConverter turns API kitchen DTOs into service DTOs through id lookups, dropping
 * modifiers that are not kitchen entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Extensions;
using IxteMex.Api.UI;
using IxteMex.Api.V8Preview7.Data;
using IxteMex.Api.V8Preview7.Extensions;
using ApiKitchen = IxteMex.Api.Data.Kitchen;
using ServicesKitchen = Brarovo.CashServer.Services.Kitchen;
using IOrder = IxteMex.Api.Data.Orders.IOrder;
using IPaymentScreenUpdatedContext = IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext;

namespace IxteMex.Api.V8Preview7 {
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Inner join on item id, so items with no matching revision yield no flag, and duplicate
        /// ids yield one flag per pair; flags follow the order of updatedItems. An item at revision
        /// 5 against a recorded revision 4 gives true, at revision 3 gives false.
        /// </summary>
        private static IEnumerable<bool> GetItemsUpToDateFlags(IEnumerable<IKitchenOrderItem> updatedItems, IEnumerable<ServicesKitchen.ItemIdAndRevision> revisions) {
            return updatedItems.Join(
                revisions,
                item => item.BaseOrderItemId,
                r => r.ItemId,
                (item, r) => item.Revision >= r.Revision);
        }

        /// <summary>
        /// Pairs the API form of the status with the display name that the section's own cooking
        /// scenario gives that status.
        /// </summary>
        private static ApiKitchen.KitchenStatusInfo CreateKitchenStatusInfo(IRestaurantSection restaurantSection, KitchenProductCookingStatus status) {
            return new ApiKitchen.KitchenStatusInfo(
                Extensions.CookingScenarioExtensions.ToApi(status),
                restaurantSection.CookingScenario.GetStatusName(status));
        }

        /// <summary>
        /// Default string equality, so the code must match exactly, including case.
        /// </summary>
        private static bool HasPermissionCode(Permission permission, IEnumerable<string> permissionCodes) {
            return permissionCodes.Contains(permission.Code);
        }

        /// <summary>
        /// Runs a plugin's payment-screen callback without letting its exception escape: on failure
        /// the exception is logged, stored in exceptionFromCallback and null is returned. On
        /// success the ref argument is left as the caller passed it.
        /// </summary>
        private static IReadOnlyCollection<(Guid orderId, decimal amount)> TryEditCurrentPaymentScreen(
            IBaseOrderEntity order,
            PaymentScreenUpdatedContext context,
            Action<string> changeMessage,
            string pluginName,
            Func<(IOrder order, IPaymentScreenUpdatedContext context, IViewManager viewManager), IReadOnlyCollection<(Guid orderId, decimal amount)>> callback,
            ref ExceptionDispatchInfo exceptionFromCallback) {
            // Every time we call a plugin callback, we create new projector to reset entity usage policy for plugin to
            // avoid situation when entity is requested by plugin after callback
            var projector = new Data.Projector();

            // Stays null when the callback or the building of its context throws.
            IReadOnlyCollection<(Guid orderId, decimal amount)> result = null;
            using (var viewManager = new PluginViewManager(changeMessage)) {
                try {
                    // Built inside the try, so a failure while projecting payments or split data
                    // is captured the same way as a callback failure.
                    var uiContext = new IxteMex.Api.OperationContexts.PaymentScreenUpdatedContext(
                        order.Id,
                        context.Payments
                            .Select(item => projector.CreateFrom(item, order))
                            .ToList(),
                        context.PaymentSplitMode.ToApiPaymentSplitMode(),
                        context.PaymentSplitGuestInfos.ToApiPaymentScreenGuestInfo(),
                        context.PaymentSplitSelectedGuestId
                    );
                    Log.Debug($"Begin calling “{pluginName}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation (order #{order.Number} id={order.Id} rev={order.SyncRevision})");
                    // The order is projected by the same projector as the payments, so both belong
                    // to one usage scope for this call.
                    result = callback((projector.CreateFrom(order), uiContext, viewManager));
                    Log.Debug($"End calling “{pluginName}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation");
                } catch (Exception ex) {
                    Log.Warn($"Exception in “{pluginName}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation: {ex}");
                    // Capturing keeps the original stack trace, so the exception can later be
                    // rethrown with ExceptionDispatchInfo.Throw as if it came from the callback.
                    exceptionFromCallback = ExceptionDispatchInfo.Capture(ex);
                }
            }

            // Returned only after the view manager has been disposed at the end of the using
            // block.
            return result;
        }

        /// <summary>
        /// Lets a plugin act on a step back with a view manager that accepts commands and a receipt
        /// printer, and returns the screen it asked to navigate to, or null. There is no try here,
        /// so a callback exception propagates once the view manager and then the printer are
        /// disposed.
        /// </summary>
        [CanBeNull]
        private static IScreenToNavigate StepBackInternal(Action<string> changeMessage, Action<(IViewManager viewManager, IReceiptPrinter printer)> callback) {
            IScreenToNavigate result;
            using (var printer = new PluginPrinter()) {
                using (var viewManager = new PluginViewManager(changeMessage, withCommands: true)) {
                    callback(((IViewManager) viewManager, (IReceiptPrinter) printer));
                    // Read while the view manager is still alive, before the inner using disposes
                    // it.
                    result = viewManager.ScreenToNavigateAfterOperation;

                    if (result != null) {
                        Log.Debug("Trying to navigate to " + viewManager.ScreenToNavigateAfterOperation.ToLogString());
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gives the plugin the projected order and cash register and returns the screen it asked
        /// for, or null. Exceptions from the callback are not caught; returning from inside the
        /// using still disposes the view manager.
        /// </summary>
        [CanBeNull]
        private static IScreenToNavigate CloseOrder(IBaseOrderEntity order, ICashRegister cashRegister, Action<string> changeMessage, Action<(IViewManager viewManager, IOrder order, ICashRegisterInfo cashRegister)> callback) {
            var projector = new Data.Projector();

            using (var viewManager = new PluginViewManager(changeMessage, withCommands: true)) {
                callback((viewManager, projector.CreateFrom(order), projector.CreateFrom(cashRegister)));
                // ScreenToNavigateAfterOperation stays null unless the plugin asked for a screen,
                // so null means no navigation.
                if (viewManager.ScreenToNavigateAfterOperation != null) {
                    Log.Debug("Trying to navigate to " + viewManager.ScreenToNavigateAfterOperation.ToLogString());
                    return viewManager.ScreenToNavigateAfterOperation;
                }

                return null;
            }
        }

        /// <summary>
        /// Same pattern as CloseOrder, but the employee is passed only by id; just the cash
        /// register goes through the projector.
        /// </summary>
        [CanBeNull]
        private static IScreenToNavigate GoToEmployeeProfile(Guid employeeId, ICashRegister cashRegister, Action<string> changeMessage, Action<(IViewManager viewManager, Guid employeeId, ICashRegisterInfo cashRegister)> callback) {
            var projector = new Data.Projector();

            using (var viewManager = new PluginViewManager(changeMessage, withCommands: true)) {
                callback((viewManager, employeeId, projector.CreateFrom(cashRegister)));
                if (viewManager.ScreenToNavigateAfterOperation != null) {
                    Log.Debug("Trying to navigate to " + viewManager.ScreenToNavigateAfterOperation.ToLogString());
                    return viewManager.ScreenToNavigateAfterOperation;
                }

                return null;
            }
        }

        /// <summary>
        /// Asks a plugin handler for a rounded order total. The handler's nullable result is cast
        /// to Maybe&lt;decimal&gt;; if the handler throws, the error is logged with the order
        /// number and id and Maybe&lt;decimal&gt;.Empty is returned.
        /// </summary>
        private static Maybe<decimal> ApplyCustomRounding(
            IBaseOrder order,
            IOrderPrices prices,
            IReadOnlyCollection<IAppliedDiscountItem> discountItems,
            IReadOnlyCollection<IAppliedDiscountItem> additionalDiscountItems,
            Func<IOrder, decimal?> handler,
            string pluginName) {
            var projector = new Data.Projector();
            // The order must be either an entity or a builder that can produce one; any other type
            // fails this cast with InvalidCastException, which is outside the try and so reaches
            // the caller.
            var orderEntity = order as IBaseOrderEntity ?? ((IBaseOrderBuilder) order).ToBaseOrder();
            // Prices and both sets of applied discounts go into the projection, so the handler
            // sees the totals being rounded and not only the stored order.
            var apiOrder = projector.CreateFrom(orderEntity, prices, discountItems, additionalDiscountItems);
            try {
                return (Maybe<decimal>) handler(apiOrder);
            } catch (Exception ex) {
                Log.Warn($"Custom rounding handler provided by plugin “{pluginName}” thrown an exception for order #{orderEntity.Number} ({orderEntity.Id}): {ex}");
                return Maybe<decimal>.Empty;
            }
        }

        /// <summary>
        /// Converts API kitchen items to service DTOs by resolving ids through dictionaries shared
        /// with the caller, not copied. Dictionary indexers throw KeyNotFoundException for an
        /// unknown id, so every referenced product, cooking place, cooking place type, size and
        /// schema must already be loaded.
        /// </summary>
        private sealed class KitchenOrderItemsConverter {
            private readonly Dictionary<Guid, IProduct> products;
            private readonly Dictionary<Guid, IRestaurantSection> cookingPlaces;
            private readonly Dictionary<Guid, ICookingPlaceType> cookingPlaceTypes;
            private readonly Dictionary<Guid, IProductSize> productSizes;
            private readonly Dictionary<Guid, IModifierSchema> modifierSchemas;

            public KitchenOrderItemsConverter(
                Dictionary<Guid, IProduct> products,
                Dictionary<Guid, IRestaurantSection> cookingPlaces,
                Dictionary<Guid, ICookingPlaceType> cookingPlaceTypes,
                Dictionary<Guid, IProductSize> productSizes,
                Dictionary<Guid, IModifierSchema> modifierSchemas) {
                this.products = products;
                this.cookingPlaces = cookingPlaces;
                this.cookingPlaceTypes = cookingPlaceTypes;
                this.productSizes = productSizes;
                this.modifierSchemas = modifierSchemas;
            }

            /// <summary>
            /// A product item counts if its own product at its cooking place is a kitchen entry or
            /// any of its modifiers is; the check stops at the first match.
            /// </summary>
            public bool IsKitchenOrderEntry(ApiKitchen.KitchenOrderProductItemDto pi) {
                return Services.Kitchen.IsKitchenOrderEntry(products[pi.ProductId], cookingPlaces[pi.CookingPlaceId]) ||
                       pi.Modifiers.Any(mi => IsKitchenOrderEntry(mi));
            }

            /// <summary>
            /// Checks common modifiers, then the primary component and its modifiers, then the
            /// optional secondary one. Both components are checked against the compound item's
            /// cooking place, since components carry none of their own.
            /// </summary>
            public bool IsKitchenOrderEntry(ApiKitchen.KitchenOrderCompoundItemDto ci) {
                return ci.CommonModifiers.Any(mi => IsKitchenOrderEntry(mi)) ||
                       Services.Kitchen.IsKitchenOrderEntry(products[ci.PrimaryComponent.ProductId], cookingPlaces[ci.CookingPlaceId]) ||
                       ci.PrimaryComponent.Modifiers.Any(mi => IsKitchenOrderEntry(mi)) ||
                       ci.SecondaryComponent != null && (Services.Kitchen.IsKitchenOrderEntry(products[ci.SecondaryComponent.ProductId], cookingPlaces[ci.CookingPlaceId]) ||
                                                         ci.SecondaryComponent.Modifiers.Any(mi => IsKitchenOrderEntry(mi)));
            }

            /// <summary>
            /// Modifiers are leaves here: only their own product and cooking place are checked.
            /// </summary>
            public bool IsKitchenOrderEntry(ApiKitchen.KitchenOrderModifierItemDto mi) {
                return Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]);
            }

            /// <summary>
            /// Optional comment and product size become null when absent; modifiers are filtered,
            /// so non-kitchen modifiers never reach the service DTO.
            /// </summary>
            public ServicesKitchen.KitchenOrderProductItemDto ToServiceDto(ApiKitchen.KitchenOrderProductItemDto pi) {
                return new ServicesKitchen.KitchenOrderProductItemDto(
                    pi.BaseOrderItemId,
                    cookingPlaces[pi.CookingPlaceId],
                    cookingPlaceTypes[pi.CookingPlaceTypeId],
                    pi.CookingTime,
                    pi.PrintTime,
                    pi.ServeGroupNumber,
                    pi.OrderRank,
                    pi.GuestName,
                    pi.Comment != null ? new ServicesKitchen.KitchenOrderItemCommentDto(pi.Comment.Comment, pi.Comment.Deleted) : null,
                    pi.ProductSizeId.HasValue ? productSizes[pi.ProductSizeId.Value] : null,
                    products[pi.ProductId],
                    pi.ItemSaleEventId,
                    pi.ItemCookingEventId,
                    pi.Amount,
                    ToServiceDtos(pi.Modifiers));
            }

            /// <summary>
            /// Unlike the optional product size, the modifier schema is looked up unconditionally,
            /// so an unknown schema id throws. A missing secondary component becomes null, while
            /// the primary is always converted.
            /// </summary>
            public ServicesKitchen.KitchenOrderCompoundItemDto ToServiceDto(ApiKitchen.KitchenOrderCompoundItemDto ci) {
                return new ServicesKitchen.KitchenOrderCompoundItemDto(
                    ci.BaseOrderItemId,
                    cookingPlaces[ci.CookingPlaceId],
                    cookingPlaceTypes[ci.CookingPlaceTypeId],
                    ci.CookingTime,
                    ci.PrintTime,
                    ci.ServeGroupNumber,
                    ci.OrderRank,
                    ci.GuestName,
                    ci.Comment != null ? new ServicesKitchen.KitchenOrderItemCommentDto(ci.Comment.Comment, ci.Comment.Deleted) : null,
                    ci.ProductSizeId.HasValue ? productSizes[ci.ProductSizeId.Value] : null,
                    modifierSchemas[ci.ModifierSchemaId],
                    ToServiceDtos(ci.CommonModifiers),
                    new ServicesKitchen.KitchenOrderCompoundItemComponentDto(
                        ci.PrimaryComponent.BaseCompoundItemComponentId,
                        products[ci.PrimaryComponent.ProductId],
                        ci.PrimaryComponent.ItemSaleEventId,
                        ci.PrimaryComponent.ItemCookingEventId,
                        ci.PrimaryComponent.Amount,
                        ToServiceDtos(ci.PrimaryComponent.Modifiers)),
                    ci.SecondaryComponent == null
                        ? null
                        : new ServicesKitchen.KitchenOrderCompoundItemComponentDto(
                            ci.SecondaryComponent.BaseCompoundItemComponentId,
                            products[ci.SecondaryComponent.ProductId],
                            ci.SecondaryComponent.ItemSaleEventId,
                            ci.SecondaryComponent.ItemCookingEventId,
                            ci.SecondaryComponent.Amount,
                            ToServiceDtos(ci.SecondaryComponent.Modifiers)));
            }

            /// <summary>
            /// Copies fields one to one and carries no nested modifiers, matching the leaf check
            /// above.
            /// </summary>
            public ServicesKitchen.KitchenOrderModifierItemDto ToServiceDto(ApiKitchen.KitchenOrderModifierItemDto mi) {
                return new ServicesKitchen.KitchenOrderModifierItemDto(
                    mi.BaseOrderItemId,
                    cookingPlaces[mi.CookingPlaceId],
                    cookingPlaceTypes[mi.CookingPlaceTypeId],
                    mi.CookingTime,
                    mi.IsSeparate,
                    mi.OrderRank,
                    mi.AmountIndependentOfParentAmount,
                    mi.IsHidden,
                    products[mi.ProductId],
                    mi.ItemSaleEventId,
                    mi.ItemCookingEventId,
                    mi.Amount);
            }

            /// <summary>
            /// Keeps only the modifiers that are kitchen entries; an empty or fully filtered input
            /// gives an empty list, never null.
            /// </summary>
            private List<ServicesKitchen.KitchenOrderModifierItemDto> ToServiceDtos(IEnumerable<ApiKitchen.KitchenOrderModifierItemDto> modifiers) {
                return modifiers
                    .Where(mi => IsKitchenOrderEntry(mi))
                    .Select(mi => ToServiceDto(mi))
                    .ToList();
            }
        }
    }
}
