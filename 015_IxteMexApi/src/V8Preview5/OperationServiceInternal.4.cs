/*
 * Converts kitchen order data from API types into host types, and wraps calls into plugin-supplied
 * delegates. Each wrapper projects host data into API types through a fresh Projector, invokes the
 * delegate and maps the result back into host types. The wrappers handle failures in different
 * ways. Payment editing captures the exception for the caller, rounding and e-invoice log it and
 * return an empty result, printing rethrows cancellation and wraps other errors, and the UI
 * handlers let exceptions propagate. The UI and payment wrappers give the plugin a
 * PluginViewManager that is disposed when the call ends, and the UI wrappers return whatever
 * screen the plugin asked to navigate to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Extensions;
using IxteMex.Api.UI;
using IxteMex.Api.V8Preview5.Data;
using IxteMex.Api.V8Preview5.Extensions;

namespace IxteMex.Api.V8Preview5
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Kitchen Arrangement

        /// <summary>
        /// Builds the host compound-item DTO by resolving every id in the API DTO through the
        /// lookup dictionaries. The Dictionary indexer throws KeyNotFoundException for any missing
        /// id, so each cooking place, cooking place type, product, modifier schema and product size
        /// that is referenced must be present. PrimaryComponent is dereferenced without a check, so
        /// it must be non-null. A null Comment, ProductSizeId or SecondaryComponent becomes null in
        /// the result.
        /// </summary>
        private Brarovo.CashServer.Services.Kitchen.KitchenOrderCompoundItemDto ConvertKitchenOrderCompoundItem(
            KitchenOrderCompoundItemDto ci,
            Dictionary<Guid, Brarovo.CashServer.Services.Data.IProduct> products,
            Dictionary<Guid, Brarovo.CashServer.Services.Data.IRestaurantSection> cookingPlaces,
            Dictionary<Guid, Brarovo.CashServer.Services.Data.ICookingPlaceType> cookingPlaceTypes,
            Dictionary<Guid, Brarovo.CashServer.Services.Data.IProductSize> productSizes,
            Dictionary<Guid, Brarovo.CashServer.Services.Data.IModifierSchema> modifiersSchemas)
        {
            // Arguments are positional, so their order must match the host constructor exactly;
            // swapping two fields of the same type would compile without complaint.
            return new Brarovo.CashServer.Services.Kitchen.KitchenOrderCompoundItemDto(
                ci.BaseOrderItemId,
                cookingPlaces[ci.CookingPlaceId],
                cookingPlaceTypes[ci.CookingPlaceTypeId],
                ci.CookingTime,
                ci.PrintTime,
                ci.ServeGroupNumber,
                ci.OrderRank,
                ci.GuestName,
                ci.Comment == null
                    ? null
                    : new Brarovo.CashServer.Services.Kitchen.KitchenOrderItemCommentDto(
                        ci.Comment.Comment,
                        ci.Comment.Deleted),
                ci.ProductSizeId == null
                    ? null
                    : productSizes[ci.ProductSizeId.Value],
                modifiersSchemas[ci.ModifierSchemaId],
                ci.CommonModifiers
                    .Where(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                    .Select(mi => new Brarovo.CashServer.Services.Kitchen.KitchenOrderModifierItemDto(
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
                    .ToList(),
                new Brarovo.CashServer.Services.Kitchen.KitchenOrderCompoundItemComponentDto(
                    ci.PrimaryComponent.BaseCompoundItemComponentId,
                    products[ci.PrimaryComponent.ProductId],
                    ci.PrimaryComponent.ItemSaleEventId,
                    ci.PrimaryComponent.ItemCookingEventId,
                    ci.PrimaryComponent.Amount,
                    ci.PrimaryComponent.Modifiers
                        .Where(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                        .Select(mi => new Brarovo.CashServer.Services.Kitchen.KitchenOrderModifierItemDto(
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
                        .ToList()),
                ci.SecondaryComponent != null
                    ? new Brarovo.CashServer.Services.Kitchen.KitchenOrderCompoundItemComponentDto(
                        ci.SecondaryComponent.BaseCompoundItemComponentId,
                        products[ci.SecondaryComponent.ProductId],
                        ci.SecondaryComponent.ItemSaleEventId,
                        ci.SecondaryComponent.ItemCookingEventId,
                        ci.SecondaryComponent.Amount,
                        ci.SecondaryComponent.Modifiers
                            .Where(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                            .Select(mi => new Brarovo.CashServer.Services.Kitchen.KitchenOrderModifierItemDto(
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
                            .ToList())
                    : null);
        }

        #endregion Kitchen Arrangement

        #region Payment

        /// <summary>
        /// Returns the plugin callback's result. If the callback throws, it stores the exception in
        /// exceptionFromCallback and returns null, so the caller can rethrow it later with its
        /// original stack trace. On success the ref parameter is left untouched.
        /// </summary>
        private IReadOnlyCollection<ValueTuple<Guid, decimal>> TryEditCurrentPaymentScreen(
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order,
            Brarovo.CashServer.Services.Api.PaymentScreenUpdatedContext context,
            Action<string> changeMessage,
            Func<ValueTuple<IOrder, IxteMex.Api.OperationContexts.PaymentScreenUpdatedContext, IViewManager>, IReadOnlyCollection<ValueTuple<Guid, decimal>>> callback,
            string pluginName,
            ref ExceptionDispatchInfo exceptionFromCallback)
        {
            // The using block disposes the view manager on both the success path and the exception
            // path, before either return executes.
            using (var pluginViewManager = new PluginViewManager(changeMessage, false))
            {
                try
                {
                    // A single Projector instance is used for the payments and for the order
                    // passed to the callback.
                    var projector = new Projector();
                    // Each host payment is projected together with the order. The split mode and
                    // guest infos are converted to their API equivalents.
                    var eventContext = new IxteMex.Api.OperationContexts.PaymentScreenUpdatedContext(
                        order.Id,
                        context.Payments.
                            Select(item => projector.CreateFrom(item, order))
                            .ToList(),
                        context.PaymentSplitMode.ToApiPaymentSplitMode(),
                        context.PaymentSplitGuestInfos.ToApiPaymentScreenGuestInfo(),
                        context.PaymentSplitSelectedGuestId);

                    Log.Debug($"Begin calling “{pluginName}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation (order #{order.Number} id={order.Id} rev={order.SyncRevision})");
                    // The callback's result may be null, and it is returned unchanged.
                    var tempResult = callback(new ValueTuple<IOrder, IxteMex.Api.OperationContexts.PaymentScreenUpdatedContext, IViewManager>(
                        projector.CreateFrom(order),
                        eventContext,
                        pluginViewManager));
                    Log.Debug($"End calling “{pluginName}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation");
                    return tempResult;
                }
                catch (Exception e)
                {
                    Log.Warn($"Exception in “{pluginName}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation: {e}");
                    // The exception is captured rather than thrown, so execution falls out of the
                    // using block to the null return.
                    exceptionFromCallback = ExceptionDispatchInfo.Capture(e);
                }
            }

            return null;
        }

        #endregion Payment

        #region Permissions

        /// <summary>
        /// Matches only on the permission's Code, using Enumerable.Contains over the supplied
        /// sequence.
        /// </summary>
        private static bool HasPermissionCode(IEnumerable<string> permissionCodes, Permission p)
        {
            return permissionCodes.Contains(p.Code);
        }

        #endregion Permissions

        #region PluginContext / Printing

        /// <summary>
        /// Вызывает обработчик плагина и возвращает расширения (до/после) к тексту
        /// документа для устройства печати с заданным идентификатором.
        /// </summary>
        /// <exception cref="OperationCanceledException">
        /// Плагин отменил печать.
        /// </exception>
        private Brarovo.CashServer.Services.Data.TextDocumentExtensions CallBeforePrintDocumentHandlers(
            Guid printingDeviceId,
            XElement documentMarkup,
            Func<ValueTuple<Guid, Document>, IxteMex.Api.Data.Cheques.TextDocumentExtensions> handler,
            string pluginName)
        {
            try
            {
                // The plugin receives the raw markup wrapped in a new Document together with the
                // target device id.
                var result = handler(new ValueTuple<Guid, Document>(
                    printingDeviceId,
                    new Document { Markup = documentMarkup }));
                // A null result, or one with both parts null, means nothing to add, and null is
                // returned. If only one part is set, the other is passed on as null.
                if (result?.BeforeDocument == null && result?.AfterDocument == null)
                    return null;

                Log.Info($"BeforePrintDocumentHandler of the “{pluginName}” plugin added extensions for printing on device {printingDeviceId}");
                return new Brarovo.CashServer.Services.Data.TextDocumentExtensions(
                    result.BeforeDocument,
                    result.AfterDocument);
            }
            catch (OperationCanceledException)
            {
                Log.Info($"BeforePrintDocumentHandler of the “{pluginName}” plugin canceled printing on device {printingDeviceId}");
                // Cancellation is rethrown unchanged so that printing is stopped upstream, as the
                // summary states.
                throw;
            }
            catch (Exception e)
            {
                Log.Warn($"BeforePrintDocumentHandler of the “{pluginName}” plugin failed printing on device {printingDeviceId}", e);
                // Any other failure becomes a BrarovoException that carries only the message. The
                // original type and stack appear only in the log entry.
                throw new BrarovoException(e.Message);
            }
        }

        #endregion PluginContext / Printing

        #region UI

        /// <summary>
        /// Exceptions from the callback propagate to the caller. The printer and view manager are
        /// disposed in reverse order of creation once the method exits. The result is the screen
        /// the plugin requested through the view manager, or null if it requested none.
        /// </summary>
        private static Brarovo.CashServer.Services.Api.IScreenToNavigate InvokeApplicationAdminOperationRequestedHandler(
            Action<ValueTuple<IViewManager, IReceiptPrinter>> callback, Action<string> changeMessage)
        {
            using var printer = new PluginPrinter(null);
            using var pluginViewManager = new PluginViewManager(changeMessage, true);

            callback(new ValueTuple<IViewManager, IReceiptPrinter>(
                pluginViewManager,
                printer));
            // Logs only when the plugin actually asked for navigation.
            if (pluginViewManager.ScreenToNavigateAfterOperation != null)
            {
                Log.Debug($"Trying to navigate to {pluginViewManager.ScreenToNavigateAfterOperation.ToLogString()}");
            }

            return pluginViewManager.ScreenToNavigateAfterOperation;
        }

        /// <summary>
        /// Projects the order and the cash register with one Projector and hands both to the
        /// plugin. Exceptions propagate, and the requested screen or null is returned.
        /// </summary>
        private static Brarovo.CashServer.Services.Api.IScreenToNavigate InvokeCurrentOrderChangedByEmployeeHandler(
            Action<ValueTuple<IViewManager, IOrder, ICashRegisterInfo>> callback,
            ValueTuple<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity, Brarovo.CashServer.Services.Data.ICashRegister> x, Action<string> changeMessage)
        {
            var projector = new Projector();
            using var pluginViewManager = new PluginViewManager(changeMessage, true);
            callback(new ValueTuple<IViewManager, IOrder, ICashRegisterInfo>(
                pluginViewManager,
                projector.CreateFrom(x.Item1),
                projector.CreateFrom(x.Item2)));
            if (pluginViewManager.ScreenToNavigateAfterOperation != null)
            {
                Log.Debug($"Trying to navigate to {pluginViewManager.ScreenToNavigateAfterOperation.ToLogString()}");
            }

            return pluginViewManager.ScreenToNavigateAfterOperation;
        }

        /// <summary>
        /// Unlike the current-order handler, this one passes only the order's Guid to the plugin,
        /// together with the projected cash register.
        /// </summary>
        private static Brarovo.CashServer.Services.Api.IScreenToNavigate InvokeOrderClosedByEmployeeHandler(
            Action<ValueTuple<IViewManager, Guid, ICashRegisterInfo>> callback,
            (Guid, Brarovo.CashServer.Services.Data.ICashRegister) x, Action<string> changeMessage)
        {
            using var pluginViewManager = new PluginViewManager(changeMessage, true);
            callback(new ValueTuple<IViewManager, Guid, ICashRegisterInfo>(
                pluginViewManager,
                x.Item1,
                new Projector().CreateFrom(x.Item2)));
            if (pluginViewManager.ScreenToNavigateAfterOperation != null)
            {
                Log.Debug($"Trying to navigate to {pluginViewManager.ScreenToNavigateAfterOperation.ToLogString()}");
            }

            return pluginViewManager.ScreenToNavigateAfterOperation;
        }

        #endregion UI

        #region Rounding

        /// <summary>
        /// Returns the plugin's rounded value. If the handler throws, it logs the failure and
        /// returns Maybe.Empty. Projection happens outside the try, so failures while building the
        /// order propagate.
        /// </summary>
        private static Maybe<decimal> InvokeCustomRoundingHandler(
            Func<IOrder, Maybe<decimal>> handler,
            string pluginName,
            ValueTuple<Brarovo.CashServer.Services.Data.Orders.IBaseOrder, IOrderPrices, IReadOnlyCollection<IAppliedDiscountItem>, IReadOnlyCollection<IAppliedDiscountItem>> x)
        {
            var projector = new Projector();
            // x.Item1 may be either an order entity or an order builder, and a builder is
            // materialised with ToBaseOrder. Any other implementation fails the cast with
            // InvalidCastException.
            var orderEntity = x.Item1 as Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity
                              ?? ((Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder)x.Item1).ToBaseOrder();
            // Item3 and Item4 are two applied-discount collections, passed to the projector in
            // that order.
            var order = projector.CreateFrom(
                orderEntity,
                x.Item2,
                x.Item3,
                x.Item4);
            try
            {
                return handler(order);
            }
            catch (Exception e)
            {
                Log.Warn($"Custom rounding handler provided by plugin “{pluginName}” thrown an exception for order #{orderEntity.Number} ({orderEntity.Id}): {e}");
                return Maybe<decimal>.Empty;
            }
        }

        #endregion Rounding

        #region E-Invoice

        /// <summary>
        /// Projects the order and the host e-invoice items into API types, lets the plugin build
        /// its own items, and converts them back. A null result from the handler yields null
        /// through the null-conditional operator. An exception is logged and also yields null. The
        /// order projection and guest set are built before the try, so failures there propagate.
        /// </summary>
        private static IReadOnlyCollection<Brarovo.CashServer.Services.Data.VatInvoiceOrderItem> InvokeBuildEInvoiceOrderItemsHandler(
            Func<ValueTuple<IOrder, Guid?, IxteMex.Api.Data.Payments.PaymentSplitMode, IReadOnlyCollection<(Guid? OrderItemId, decimal Amount, bool IsNonMarkedAlcProduct)>, IReadOnlyCollection<VatInvoiceOrderItem>>, IReadOnlyCollection<VatInvoiceOrderItem>> handler,
            string pluginName,
            ValueTuple<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity, Guid?, Brarovo.CashServer.Services.Data.PaymentSplitMode, IReadOnlyCollection<(Guid? OrderItemId, decimal Amount, bool IsNonMarkedAlcProduct)>, IReadOnlyCollection<Brarovo.CashServer.Services.Data.VatInvoiceOrderItem>> x)
        {
            var projector = new Projector();

            var test = projector.CreateFrom(x.Item1);

            // Collects the order's guest ids so that ConvertFromApi can check each returned item's
            // guest against this order.
            var orderGuests = x.Item1.Guests.Select(g => g.Id).ToHashSet(GuidComparer.Default);

            try
            {
                // The API split mode and the converted input items are built inside the try, so a
                // conversion failure is logged and returns null like a handler failure.
                return handler(new ValueTuple<IOrder, Guid?, IxteMex.Api.Data.Payments.PaymentSplitMode, IReadOnlyCollection<(Guid? OrderItemId, decimal Amount, bool IsNonMarkedAlcProduct)>, IReadOnlyCollection<VatInvoiceOrderItem>>(
                    test,
                    x.Item2,
                    x.Item3.ToApiPaymentSplitMode(),
                    x.Item4,
                    x.Item5.Select(y => y.ConvertToApi()).ToList()))
                    ?.Select(i => i.ConvertFromApi(orderGuests.Contains))
                    .ToList();
            }
            catch (Exception e)
            {
                Log.Warn($"BuildEInvoiceOrderItemsHandler provided by plugin “{pluginName}” thrown an exception for order #{x.Item1.Number} ({x.Item1.Id}): {e}");
                return null;
            }
        }

        #endregion E-Invoice

        #region Stop-List

        /// <summary>
        /// Compares the barcode against the First element of each entry in product.Barcodes using
        /// exact string equality. Returns false when the product has no barcodes.
        /// </summary>
        private static bool HasBarcode(Brarovo.CashServer.Services.Data.IProduct product, string barcode)
        {
            return product.Barcodes.Select(b => b.First).Contains(barcode);
        }

        #endregion Stop-List
    }
}
