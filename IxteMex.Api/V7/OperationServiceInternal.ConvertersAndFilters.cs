extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Xml.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.Framework.Common;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Extensions;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    using IReceiptPrinter = IxteMexApiV7::IxteMex.Api.Extensions.IReceiptPrinter;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if OLDER_KITCHEN_DTO_API
        // an older form of the kitchen item conversion built in OperationServiceInternal.KitchenOrdersAndPersonalSessions.cs: it hands
        // entities where the DTOs take ids; nothing calls it
        /// <summary>
        /// Builds a converter from plugin-API kitchen items to service DTOs. Every id in an item
        /// (product, cooking place, place type, modifier schema) must be present in the given
        /// dictionaries, or the returned function throws KeyNotFoundException.
        /// </summary>
        private static Func<IxteMexApiV7::IxteMex.Api.Data.Kitchen.KitchenOrderCompoundItemDto, KitchenOrderCompoundItemDto> KitchenOrderItemCtor(
            Dictionary<Guid, IProduct> products,
            Dictionary<Guid, IRestaurantSection> cookingPlaces,
            Dictionary<Guid, ICookingPlaceType> cookingPlaceTypes,
            Dictionary<Guid, IProductSize> productSizes,
            Dictionary<Guid, IModifierSchema> modifiersSchemas)
        {
            return ci =>
            {
                var baseOrderItemId = ci.BaseOrderItemId;

                var cookingPlace = cookingPlaces[ci.CookingPlaceId];

                var cookingPlaceType = cookingPlaceTypes[ci.CookingPlaceTypeId];

                var cookingTime = ci.CookingTime;

                var printTime = ci.PrintTime;

                var serveGroupNumber = ci.ServeGroupNumber;

                var orderRank = ci.OrderRank;

                var guestName = ci.GuestName;

                // A missing comment stays null instead of becoming an empty comment DTO.
                var comment = ci.Comment == null
                    ? null
                    : new KitchenOrderItemCommentDto(ci.Comment.Comment, ci.Comment.Deleted);

                // ProductSizeId is optional: a null id gives a null size, but a non-null id must
                // be present in productSizes or the indexer throws KeyNotFoundException.
                var productSize = ci.ProductSizeId != null ? productSizes[ci.ProductSizeId.Value] : null;

                IModifierSchema modifiersSchema = modifiersSchemas[ci.ModifierSchemaId];

                // Modifiers that IsKitchenOrderEntry rejects for their product and cooking place
                // are dropped, so the kitchen DTO can hold fewer modifiers than the source item.
                // The same filter is applied to the component modifiers below.
                var commonModifiers = ci.CommonModifiers
                    .Where(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                    .Select(mi => new KitchenOrderModifierItemDto(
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
                        mi.Amount))
                    .ToList();

                var primaryComponent = new KitchenOrderCompoundItemComponentDto(
                    ci.PrimaryComponent.BaseCompoundItemComponentId,
                    products[ci.PrimaryComponent.ProductId],
                    ci.PrimaryComponent.ItemSaleEventId,
                    ci.PrimaryComponent.ItemCookingEventId,
                    ci.PrimaryComponent.Amount,
                    ci.PrimaryComponent.Modifiers
                        .Where(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                        .Select(mi => new KitchenOrderModifierItemDto(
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
                            mi.Amount))
                        .ToList());

                // A compound item may have no secondary component; null is carried through as
                // null.
                KitchenOrderCompoundItemComponentDto secondaryComponent;
                if (ci.SecondaryComponent != null)
                {
                    secondaryComponent = new KitchenOrderCompoundItemComponentDto(
                        ci.SecondaryComponent.BaseCompoundItemComponentId,
                        products[ci.SecondaryComponent.ProductId],
                        ci.SecondaryComponent.ItemSaleEventId,
                        ci.SecondaryComponent.ItemCookingEventId,
                        ci.SecondaryComponent.Amount,
                        ci.SecondaryComponent.Modifiers
                            .Where(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                            .Select(mi => new KitchenOrderModifierItemDto(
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
                                mi.Amount))
                            .ToList());
                }
                else
                {
                    secondaryComponent = null;
                }

                return new KitchenOrderCompoundItemDto(
                    baseOrderItemId,
                    cookingPlace,
                    cookingPlaceType,
                    cookingTime,
                    printTime,
                    serveGroupNumber,
                    orderRank,
                    guestName,
                    comment,
                    productSize,
                    modifiersSchema,
                    commonModifiers,
                    primaryComponent,
                    secondaryComponent);
            };
        }
#endif

        private static Func<Brarovo.Data.Permission, bool> PermissionCodeFilter(IEnumerable<string> permissionCodes)
        {
            // Contains is evaluated lazily against permissionCodes on each call, so a lazily
            // produced sequence is re-enumerated for every permission tested.
            return p => permissionCodes.Contains(p.Code);
        }

        /// <summary>
        /// Gives the callback a view manager and a receipt printer, both disposed when it returns.
        /// The plugin must not keep them for later use. No follow-up screen is ever returned.
        /// </summary>
        private static IScreenToNavigate OverChangeAndPillForCashDrawerChargerCoins(
            Action<(IViewManager, IReceiptPrinter)> callback, Unit _, Action<string> changeMessage)
        {
            using (var receiptPrinter = new PluginPrinter(null))
            using (var viewManager = new PluginViewManager(changeMessage))
            {
                callback((viewManager, receiptPrinter));
                return null;
            }
        }

        /// <summary>
        /// The order and cash register are projected into plugin-API objects before the callback
        /// runs; the view manager is valid only during the call.
        /// </summary>
        private static IScreenToNavigate OverChangeAndPillForCashDrawerChargerCoins(
            Action<(IViewManager, IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV7::IxteMex.Api.Data.Device.ICashRegisterInfo)> callback,
            (IBaseOrderEntity Order, ICashRegister CashRegister) x, Action<string> changeMessage)
        {
            var projector = new Projector();
            using (var viewManager = new PluginViewManager(changeMessage))
            {
                callback((viewManager, projector.CreateFrom(x.Order), projector.CreateFrom(x.CashRegister)));
                return null;
            }
        }

        private static IScreenToNavigate OverChangeAndPillForCashDrawerChargerCoins(
            Action<(IViewManager, Guid, IxteMexApiV7::IxteMex.Api.Data.Device.ICashRegisterInfo)> callback,
            (Guid, ICashRegister) x, Action<string> changeMessage)
        {
            // The view manager is disposed as soon as the callback returns, and the result is
            // always null, meaning no navigation.
            using (var viewManager = new PluginViewManager(changeMessage))
            {
                callback((viewManager, x.Item1, new Projector().CreateFrom(x.Item2)));
                return null;
            }
        }

#if OLDER_ROUNDING_API
        // an older form of RegisterCustomRoundingHandler's handler (OperationServiceInternal.PluginUiAndUserSources.cs): its order
        // tuple lacks the taxes the projection takes; nothing calls it
        private static Maybe<decimal> ExecuteCustomRoundingHandler(
            string pluginName,
            Func<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder, decimal?> handler,
            (IBaseOrder Order, IOrderPrices OrderPrices, IReadOnlyCollection<IAppliedDiscountItem> ItemDiscounts, IReadOnlyCollection<IAppliedDiscountItem> PositionOrAllOrderDiscounts) x)
        {
            var projector = new Projector();
            // The order arrives either as a built entity or as a builder; anything that is neither
            // fails the cast with InvalidCastException, which is outside the try block and so is
            // not logged here.
            var order = x.Order as IBaseOrderEntity ?? ((IBaseOrderBuilder) x.Order).ToBaseOrder();
            var adioOrder = projector.CreateFrom(order, x.OrderPrices, x.ItemDiscounts);
            // Only the plugin handler call is guarded; projecting the order happens before the
            // try, so projection errors reach the caller.
            try
            {
                // A null decimal? from the handler converts to an empty Maybe, the same result as
                // a handler failure.
                return handler(adioOrder);
            }
            catch (Exception ex)
            {
                Log.Warn($"Custom rounding handler provided by plugin “{pluginName}” thrown an exception for order #{order.Number} ({order.Id}): {ex}");
                return Maybe<decimal>.Empty;
            }
        }
#endif

        private static Brarovo.CashServer.Services.Data.TextDocumentExtensions BeforePrintDocumentCtor(
            string pluginName,
            Func<(Guid, IxteMexApiV7::IxteMex.Api.Data.Print.Document), IxteMexApiV7::IxteMex.Api.Data.Cheques.TextDocumentExtensions> handler,
            Guid printingDeviceId, XElement documentMarkup)
        {
            try
            {
                IxteMexApiV7::IxteMex.Api.Data.Cheques.TextDocumentExtensions extensions = handler((printingDeviceId, new IxteMexApiV7::IxteMex.Api.Data.Print.Document { Markup = documentMarkup }));
                // A null result, or one with neither BeforeDocument nor AfterDocument set, means
                // the plugin adds nothing; returning null here also skips the info log.
                if (extensions?.BeforeDocument == null && extensions?.AfterDocument == null)
                    return null;

                Log.Info($"BeforePrintDocumentHandler of the “{pluginName}” plugin added extensions for printing on device {printingDeviceId}");
                return new Brarovo.CashServer.Services.Data.TextDocumentExtensions(extensions.BeforeDocument, extensions.AfterDocument);
            }
            catch (OperationCanceledException)
            {
                Log.Info($"BeforePrintDocumentHandler of the “{pluginName}” plugin canceled printing on device {printingDeviceId}");
                throw;
            }
            catch (Exception ex)
            {
                Log.Warn($"BeforePrintDocumentHandler of the “{pluginName}” plugin failed printing on device {printingDeviceId}", ex);
                throw new BrarovoException(ex.Message);
            }
        }

        private static Func<IProduct, bool> ProductBarcodeFilter(string barcode)
        {
            // Only the first element of each barcode entry is compared, and the comparison is
            // exact and case-sensitive.
            return product => product.Barcodes.Select(b => b.First).Contains(barcode);
        }

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.KitchenOrdersAndPersonalSessions.cs (GetAvailableKitchenStatusesCore)
        private static IEnumerable<KitchenProductCookingStatus> GetActiveCookingStatuses(CookingScenario scenario)
        {
            // Regular and recall filters are combined with bitwise OR, so a status counts as
            // enabled if either filter enables it; the scenario then decides whether it is active.
            var result = OperationServiceInternal.Services.Config.KitchenSettings.ProductRegularStatusesFilter
                         | OperationServiceInternal.Services.Config.KitchenSettings.ProductRecallStatusesFilter;

            // Statuses are yielded in a fixed kitchen order, Queued through Served. Because the
            // method is an iterator, the settings are read only when the sequence is enumerated,
            // and again on each enumeration.
            if (scenario.IsStatusActive(result, (KitchenProductStatusFilter.Queued, KitchenProductCookingStatus.Queued)))
                yield return KitchenProductCookingStatus.Queued;
            if (scenario.IsStatusActive(result, (KitchenProductStatusFilter.Cooking1, KitchenProductCookingStatus.Cooking1)))
                yield return KitchenProductCookingStatus.Cooking1;
            if (scenario.IsStatusActive(result, (KitchenProductStatusFilter.Cooking2, KitchenProductCookingStatus.Cooking2)))
                yield return KitchenProductCookingStatus.Cooking2;
            if (scenario.IsStatusActive(result, (KitchenProductStatusFilter.Cooking3, KitchenProductCookingStatus.Cooking3)))
                yield return KitchenProductCookingStatus.Cooking3;
            if (scenario.IsStatusActive(result, (KitchenProductStatusFilter.Cooking4, KitchenProductCookingStatus.Cooking4)))
                yield return KitchenProductCookingStatus.Cooking4;
            if (scenario.IsStatusActive(result, (KitchenProductStatusFilter.CookingCompleted, KitchenProductCookingStatus.CookingCompleted)))
                yield return KitchenProductCookingStatus.CookingCompleted;
            if (scenario.IsStatusActive(result, (KitchenProductStatusFilter.Served, KitchenProductCookingStatus.Served)))
                yield return KitchenProductCookingStatus.Served;
        }
#endif
    }
}
