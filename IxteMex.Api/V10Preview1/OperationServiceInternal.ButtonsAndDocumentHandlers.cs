/*
 * Connects plugin callbacks to host integration points: screen buttons, a status bar item, order
 * rounding, print-document formatting, e-invoice item building, identifier-code handling, product
 * lookup by barcode and delivery ride edits. Each button method registers a lambda under the
 * plugin's name. When the button is pressed, the lambda converts host data into API types through
 * a Projector or conversion extensions, wraps the change message in a view manager that lives only
 * for that call, and returns either a navigation target or Unit.Default. Handlers that receive a
 * lock token give the plugin a new OperationService bound to that token. The delivery methods find
 * the delivery by ride id, validate strings, take a lock, edit one builder and save it once.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using JetBrains.Annotations;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Common;
using IxteMex.Api.Common.Devices;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Print;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Plugins;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Editors;
using IxteMex.Api.V10Preview1.Extensions;
using Document = IxteMexApiV10Preview1::IxteMex.Api.Data.Print.Document;
using Device = IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using PaymentScreenButtonState = System.ValueTuple<System.Guid, string, bool, string>;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    /// <summary>
    /// Реализация интерфейса доступа к сервисным функциям основных и внутренних операций
    /// </summary>
    internal sealed partial class OperationServiceInternal: DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region AddButtonToXXXScreen

        /// <summary>
        /// Registers a legacy button on the closed-order screen. On each press the order and cash
        /// register are projected into API objects and passed to the callback. The lambda returns
        /// whatever screen the callback asked for through the manager, which may be null.
        /// </summary>
        private IDisposable AddButtonToClosedOrderScreen(string caption,
            Action<(
                IxteMexApiV10Preview1::IxteMex.Api.UI.IViewManager vm,
                IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder order,
                IxteMexApiV10Preview1::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegisterInfo)> callback,
            string iconGeometry)
        {
            return ServiceProviderFactory.Integrations.ClosedOrderScreenButtons.AddLegacy(plugin.Name, caption,
                (item, changeMessage) =>
                {
                    // A new Projector is created for each press, so no projection state carries
                    // over between presses.
                    var projector = new Projector();
                    // This variant and the past-order and products-return variants pass true here.
                    // The order-edit, documents, payment and delivery variants pass false.
                    using (var manager = new PluginViewManager(changeMessage, true))
                    {
                        callback((manager, projector.CreateFrom(item.order), projector.CreateFrom(item.cashRegister)));
                        if (manager.ScreenToNavigateAfterOperation != null)
                            Log.Debug("Trying to navigate to " + manager.ScreenToNavigateAfterOperation.ToLogString());
                        // The target is read inside the using block, so it is taken before the
                        // manager is disposed.
                        return manager.ScreenToNavigateAfterOperation;
                    }
                },
                iconGeometry
                );
        }

        /// <summary>
        /// Same press flow as the closed-order button. Here the first item is converted with
        /// ToApiPastOrder and the second with ConvertToApi instead of going through a Projector.
        /// </summary>
        private IDisposable AddButtonToPastOrderScreen(string caption,
            Action<(
                IxteMexApiV10Preview1::IxteMex.Api.UI.IViewManager vm,
                IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrder order,
                IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo)> callback,
            string iconGeometry)
        {
            return ServiceProviderFactory.Integrations.PastOrderScreenButtons.AddLegacy(plugin.Name, caption,
                (item, changeMessage) =>
                {
                    using (var manager = new PluginViewManager(changeMessage, true))
                    {
                        callback((manager, item.Item1.ToApiPastOrder(), item.Item2.ConvertToApi()));
                        if (manager.ScreenToNavigateAfterOperation != null)
                            Log.Debug("Trying to navigate to " + manager.ScreenToNavigateAfterOperation.ToLogString());
                        return manager.ScreenToNavigateAfterOperation;
                    }
                },
                iconGeometry
                );
        }

        /// <summary>
        /// This registration passes no icon geometry. The cashier id in item.Item1 reaches the
        /// callback unchanged, and only the cash register is projected.
        /// </summary>
        private IDisposable AddButtonToProductsReturnScreen(
            string caption,
            Action<(IxteMexApiV10Preview1::IxteMex.Api.UI.IViewManager vm,
                Guid cashierId,
                IxteMexApiV10Preview1::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegisterInfo)> callback)
        {
            return ServiceProviderFactory.Integrations.ProductsReturnScreenButtons.AddLegacy(plugin.Name, caption,
                (item, changeMessage) =>
                {
                    using (var manager = new PluginViewManager(changeMessage, true))
                    {
                        callback((manager, item.Item1, new Projector().CreateFrom(item.Item2)));
                        if (manager.ScreenToNavigateAfterOperation != null)
                            Log.Debug("Trying to navigate to " + manager.ScreenToNavigateAfterOperation.ToLogString());
                        return manager.ScreenToNavigateAfterOperation;
                    }
                }
                );
        }

        /// <summary>
        /// The host hands over the order together with the lock token it holds for the edit screen.
        /// The plugin's OperationService is built over that token, so edits made from the callback
        /// run under the screen's lock rather than a new one.
        /// </summary>
        private IDisposable AddButtonToOrderEditScreen(string caption,
            Action<(
                IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder order,
                IOperationService operationService,
                IxteMexApiV10Preview1::IxteMex.Api.UI.IViewManager vm)> callback,
            string iconGeometry)
        {
            return ServiceProviderFactory.Integrations.OrderEditScreenButtons.AddLegacy(plugin.Name, caption,
                (item, changeMessage) =>
                {
                    var (order, lockToken) = item;

                    var projector = new Projector();

                    // A local function that builds a fresh OperationServiceInternal for the same
                    // plugin and extension point but with the screen's lock token. It is called
                    // once per press.
                    IOperationService CreateOperationService() => new OperationService(new OperationServiceInternal(plugin, extensionPoint, lockToken));

                    using (var manager = new PluginViewManager(changeMessage, false))
                    {
                        // The tuple order here is order, operation service, view manager, which
                        // differs from the screen-first order used by the closed-order and
                        // past-order buttons.
                        callback((projector.CreateFrom(order), CreateOperationService(), manager));
                        if (manager.ScreenToNavigateAfterOperation != null)
                            Log.Debug("Trying to navigate to " + manager.ScreenToNavigateAfterOperation.ToLogString());
                        return manager.ScreenToNavigateAfterOperation;
                    }
                },
                iconGeometry
                );
        }

        /// <summary>
        /// Documents-screen buttons cannot request navigation. The lambda always returns
        /// Unit.Default after the callback runs.
        /// </summary>
        private IDisposable AddButtonToDocumentsScreen(string caption,
            Action<(IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.IDocument document, IxteMexApiV10Preview1::IxteMex.Api.UI.IViewManager vm)> callback,
            string iconGeometry)
        {
            return ServiceProviderFactory.Integrations.DocumentsScreenButtons.AddLegacy(plugin.Name, caption,
                (document, changeMessage) =>
                {
                    using (var manager = new PluginViewManager(changeMessage, false))
                    {
                        callback((new Projector().CreateFrom(document), manager));
                        return Unit.Default;
                    }
                },
                iconGeometry
                );
        }

        /// <summary>
        /// Uses Add rather than AddLegacy, so the button has an initial checked and enabled state.
        /// It returns the button's Guid alongside the handle; that Guid is what
        /// UpdatePaymentScreenButtonState takes. On each press the callback also receives the
        /// current button state as a (Guid, string, bool, string) tuple.
        /// </summary>
        private (Guid, IDisposable) AddButtonToPaymentScreen(string caption,
            bool isChecked,
            bool isEnabled,
            Action<(
                IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder order,
                IOperationService operationService,
                IxteMexApiV10Preview1::IxteMex.Api.UI.IViewManager vm,
                PaymentScreenButtonState buttonState)> callback,
            string iconGeometry)
        {
            return ServiceProviderFactory.Integrations.PaymentScreenButtons.Add(plugin.Name, caption, isChecked, isEnabled,
                (item, buttonState, changeMessage) =>
                {
                    var (order, lockToken) = item;

                    var projector = new Projector();

                    IOperationService CreateOperationService() => new OperationService(new OperationServiceInternal(plugin, extensionPoint, lockToken));

                    using (var manager = new PluginViewManager(changeMessage, false))
                    {
                        callback((projector.CreateFrom(order), CreateOperationService(), manager, buttonState));
                        return Unit.Default;
                    }
                },
                iconGeometry
                );
        }

        /// <summary>
        /// The service-menu button ignores both arguments the host supplies. It uses a
        /// WindowsServiceViewManager with no change message, and the using declaration disposes it
        /// when the lambda returns.
        /// </summary>
        private IDisposable AddButtonToWindowsServiceMenu(
            string caption, 
            Action<IxteMexApiV10Preview1::IxteMex.Api.UI.IViewManager> callback)
        {
            return ServiceProviderFactory.Integrations.PluginsWindowsServiceMenuButtons.AddLegacy(plugin.Name, caption,
                (_, _) =>
                {
                    using var manager = new WindowsServiceViewManager();
                    callback(manager);
                    return Unit.Default;
                });
        }

        /// <summary>
        /// The item the host passes is discarded; the callback gets only the view manager and the
        /// button state. The returned Guid is the key for UpdateDeliveriesScreenButtonState.
        /// </summary>
        private (Guid, IDisposable) AddButtonToDeliveriesScreen(string caption,
            bool isChecked,
            bool isEnabled,
            Action<(IxteMexApiV10Preview1::IxteMex.Api.UI.IViewManager vm,
                PaymentScreenButtonState buttonState)> callback,
            string iconGeometry)
        {
            return ServiceProviderFactory.Integrations.DeliveriesScreenButtons.Add(plugin.Name, caption, isChecked, isEnabled,
                (_, state, changeMessage) =>
                {
                    using (var manager = new PluginViewManager(changeMessage, false))
                    {
                        callback((manager, state));
                        return Unit.Default;
                    }
                },
                iconGeometry
                );
        }

        /// <summary>
        /// Forwards each optional value to ApplyButtonState exactly as given, nulls included, for
        /// the button whose Guid AddButtonToDeliveriesScreen returned.
        /// </summary>
        private static void UpdateDeliveriesScreenButtonState(Guid buttonId, string caption = null, bool? isChecked = null,
            bool? isEnabled = null, string iconGeometry = null)
        {
            ServiceProviderFactory.Integrations.DeliveriesScreenButtons.ApplyButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
        }

        /// <summary>
        /// Combines the stateful-button pattern with the lock-token pattern. The delivery order is
        /// projected, an OperationService is bound to the screen's lock token, and the current
        /// button state is passed along.
        /// </summary>
        private (Guid, IDisposable) AddButtonToDeliveryOrderEditScreen(string caption,
            bool isChecked,
            bool isEnabled,
            Action<(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder order,
                IOperationService operationService,
                IxteMexApiV10Preview1::IxteMex.Api.UI.IViewManager vm,
                PaymentScreenButtonState buttonState)> callback,
            string iconGeometry)
        {
            return ServiceProviderFactory.Integrations.DeliveryOrderEditScreenButtons.Add(plugin.Name, caption, isChecked, isEnabled,
                (item, state, changeMessage) =>
                {
                    var (order, lockToken) = item;

                    var projector = new Projector();

                    IOperationService CreateOperationService() => new OperationService(new OperationServiceInternal(plugin, extensionPoint, lockToken));

                    using (var manager = new PluginViewManager(changeMessage, false))
                    {
                        callback((projector.CreateFrom(order), CreateOperationService(), manager, state));
                        return Unit.Default;
                    }
                },
                iconGeometry
                );
        }

        /// <summary>
        /// Updates a button created by AddButtonToDeliveryOrderEditScreen by forwarding every
        /// optional value unchanged to that screen's registry.
        /// </summary>
        private static void UpdateDeliveryOrderEditScreenButtonState(Guid buttonId, string caption = null, bool? isChecked = null,
           bool? isEnabled = null, string iconGeometry = null)
        {
            ServiceProviderFactory.Integrations.DeliveryOrderEditScreenButtons.ApplyButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
        }
        /// <summary>
        /// Updates a button created by AddButtonToPaymentScreen by forwarding every optional value
        /// unchanged to the payment-screen registry.
        /// </summary>
        private static void UpdatePaymentScreenButtonState(Guid buttonId, string caption = null, bool? isChecked = null,
           bool? isEnabled = null, string iconGeometry = null)
        {
            ServiceProviderFactory.Integrations.PaymentScreenButtons.ApplyButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
        }
        #endregion

        /// <summary>
        /// Text longer than 255 characters is cut to its first 255; for example, a 300-character
        /// message keeps characters 0 to 254. The text must not be null because Length is read
        /// directly. The returned disposable is the registered status bar item itself.
        /// </summary>
        private IDisposable AddStatusBarInfo([NotNull] string text, bool isError, byte rank, double widthRate)
        {
            if (text.Length > 255)
                text = text.Substring(0, 255);
            // Rank and width rate are passed straight to the status bar service. The status is set
            // only after registration, with the possibly truncated text and the error flag.
            var statusBarItem = Services.StatusBar.RegisterStatusBar(rank, widthRate);
            statusBarItem.ChangeStatus(text, isError);
            return statusBarItem;
        }

        /// <summary>
        /// Registration fails if a rounding handler is already registered, and then this method
        /// throws instead of returning null. Once registered, the plugin's handler is called with
        /// an API order built from the host's order, prices, taxes, discount items and included
        /// rounding discount items.
        /// </summary>
        private IDisposable RegisterCustomRoundingHandler(Func<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder, decimal> handler)
        {
            // We need to work with data of a special format, not Api. First convert to CashServer,
            // then to Projector for applying the plugin handler

            var res = ServiceProviderFactory.Integrations.TryRegisterCustomRoundingHandler(orderItems =>
                {
                    var projector = new Projector();
                    // The host supplies a five-part tuple. The order part may be either a finished
                    // order entity or a builder.
                    var (cashServerOrder, cashServerOrderPrices, cashServerOrderTaxes, discountItems, includedRoundingDiscountItems) = orderItems;
                    // A finished entity is used as it is; a builder is first turned into a base
                    // order with ToBaseOrder, so the projector always receives an
                    // IBaseOrderEntity.
                    var cashServerFullOrder = cashServerOrder as IBaseOrderEntity ??
                                              (cashServerOrder as IBaseOrderBuilder)?.ToBaseOrder();
                    var apiOrder = projector.CreateFrom(
                        cashServerFullOrder,
                        cashServerOrderPrices,
                        cashServerOrderTaxes,
                        discountItems,
                        includedRoundingDiscountItems
                    );
                    try
                    {
                        // A successful handler result is wrapped with Maybe.Return, so even a zero
                        // rounding value counts as a result.
                        return Maybe<decimal>.Return(handler(apiOrder));
                    }
                    catch (Exception ex)
                    {
                        // An exception from the plugin is logged with the plugin name and the
                        // order's number and id. It becomes Maybe.Empty instead of reaching the
                        // host.
                        Log.Warn(
                            $"Custom rounding handler provided by plugin “{plugin.Name}” thrown an exception for order #{cashServerFullOrder.Number} ({cashServerFullOrder.Id}): {ex}");
                        return Maybe<decimal>.Empty;
                    }
                },
                plugin.Name
            );

            // A null from TryRegisterCustomRoundingHandler means a handler is already registered.
            return res ??
                   throw new InvalidOperationException("Custom rounding handler has already been registered.");
        }

        /// <summary>
        /// The plugin's handler gets the device id and the document before it is formatted. Only
        /// the returned document's Markup goes back to the host.
        /// </summary>
        private IDisposable RegisterBeforeFormatDocumentHandler(
            Func<(Guid deviceId, Document document), Document> handler)
        {
            return ServiceProviderFactory.DevicesIntegrations.RegisterBeforeFormatDocumentHandler((deviceId, source) =>
            {
                var result = handler((deviceId, source));
                // A null document from the add-on is passed on as null; any other gives back its
                // markup (as V10's).
                return result?.Markup;
            });
        }

        /// <summary>
        /// Mirrors the before-format hook, but is registered on the after-format hook. The returned
        /// document is reduced to its Markup the same way.
        /// </summary>
        private IDisposable RegisterAfterFormatDocumentHandler(
            Func<(Guid deviceId, Document document), Document> handler)
        {
            return ServiceProviderFactory.DevicesIntegrations.RegisterAfterFormatDocumentHandler((deviceId, source) =>
            {
                var result = handler((deviceId, source));
                // A null document from the add-on is passed on as null; any other gives back its
                // markup (as V10's).
                return result?.Markup;
            });
        }

        /// <summary>
        /// Only one e-invoice items handler can be registered; a second attempt throws. On each
        /// call the host order, split mode and VAT invoice items are converted to API form. The
        /// qualified order items are passed through unchanged. The plugin's resulting items are
        /// converted back for the host.
        /// </summary>
        private IDisposable RegisterBuildEInvoiceOrderItemsHandler(
            Func<(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder order, Guid? payingGuestId, IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.PaymentSplitMode splitMode, IReadOnlyCollection<(Guid?, decimal, bool)> qualifiedOrderItems, IReadOnlyCollection<IxteMexApiV10Preview1::IxteMex.Api.UI.VatInvoiceOrderItem> vatInvoiceItems), IReadOnlyCollection<IxteMexApiV10Preview1::IxteMex.Api.UI.VatInvoiceOrderItem>> handler)
        {
            var result = ServiceProviderFactory.Integrations.TryRegisterBuildEInvoiceOrderItemsHandler(orderItems =>
                {
                    var projector = new Projector();
                    var (cashServerOrder, payingGuestId, cashServerSplitMode, qualifiedOrderItems, cashServerVatInvoiceOrderItems) = orderItems;
                    var apiOrder = projector.CreateFrom(cashServerOrder);
                    var apiSplitMode = cashServerSplitMode.ToApiPaymentSplitMode();
                    // The VAT items are copied into a new list, so the plugin never holds the
                    // host's collection.
                    var apiVatInvoiceOrderItems = cashServerVatInvoiceOrderItems.Select(y => y.ConvertToApi()).ToList();

                    // Collects the order's guest ids into a set that uses GuidComparer. Its
                    // Contains method is handed to ConvertFromApi as a predicate, so items from
                    // the plugin are checked against the guests that actually belong to this
                    // order.
                    var orderGuests = cashServerOrder.Guests
                        .Select(g => g.Id)
                        .ToHashSetImplicit(GuidComparer.Default);

                    try
                    {
                        // A null collection from the plugin stays null through the conditional
                        // access and is returned as null. Otherwise each item is converted back
                        // and collected into a list.
                        return handler((apiOrder, payingGuestId, apiSplitMode, qualifiedOrderItems, apiVatInvoiceOrderItems))
                            ?.Select(i => i.ConvertFromApi(orderGuests.Contains)).ToList();
                    }
                    catch (Exception ex)
                    {
                        // A failing handler is logged with the plugin name and the order's number
                        // and id, and the host receives null, the same result as a null
                        // collection.
                        Log.Warn(
                            $"BuildEInvoiceOrderItemsHandler provided by plugin “{plugin.Name}” thrown an exception for order #{cashServerOrder.Number} ({cashServerOrder.Id}): {ex}");
                        return null;
                    }
                },
                plugin.Name
            );

            // A null from TryRegisterBuildEInvoiceOrderItemsHandler means a handler is already
            // registered.
            return result ?? throw new InvalidOperationException("BuildEInvoiceOrderItemsHandler has already been registered.");
        }

        /// <summary>
        /// Rejects a null handler before logging, since the log line reads its SourceKey and
        /// Description. The handler is then wrapped together with the logger and the plugin before
        /// it is registered with the devices integration.
        /// </summary>
        private IDisposable RegisterIdentifierCodeHandler(IRemotableIdentifierCodeHandler handler)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));

            Log.Info($"Registered IdentifierCodeHandler with key={handler.SourceKey}, description={handler.Description}");

            return ServiceProviderFactory.DevicesIntegrations.RegisterIdentifierCodeHandler(
                new Device.IdentifierCodeHandlerWrapper(handler, Log, plugin));
        }

        /// <summary>
        /// Finds the first product with a barcode whose First value equals the given barcode under
        /// ordinal case-insensitive comparison, so "abc" matches "ABC". When includeDeleted is
        /// true, deleted products are searched too. Returns null when nothing matches.
        /// </summary>
        private static IProduct GetProductByBarcode([NotNull] string barcode, bool includeDeleted)
        {
            if (includeDeleted)
                return Services.ServerEntities.GetAll<IProduct>(item => item.Barcodes.Any(b => string.Equals(barcode, b.First, StringComparison.OrdinalIgnoreCase))).FirstOrDefault();
            return Services.ServerEntities.GetAllNotDeleted<IProduct>(item =>
                item.Barcodes.Any(b => string.Equals(barcode, b.First, StringComparison.OrdinalIgnoreCase))).FirstOrDefault();
        }

        #region Deliveries

        /// <summary>
        /// Sets or clears the external courier on the delivery that owns the ride, and throws
        /// EntityNotFoundException keyed by the ride id if there is none. Name, phone and comment
        /// may be empty or blank but are limited to 180, 40 and 1000 characters respectively. All
        /// three checks run before any lock is taken.
        /// </summary>
        private void ChangeRideExternalCourier(IUser authUser, Guid rideId, string courierName, string courierPhone, string courierComment)
        {
            var delivery = Services.Deliveries.TryGetDeliveryByRideId(rideId);
            if (delivery == null)
               throw new EntityNotFoundException(rideId, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Ride));

            // precheck constraints on strings
            EditSessionWriter.PrecheckStringPropertyConstraints(courierName, nameof(courierName), checkForNullEmptyAndWhitespaces: false, maxLength: 180);
            EditSessionWriter.PrecheckStringPropertyConstraints(courierPhone, nameof(courierPhone), checkForNullEmptyAndWhitespaces: false, maxLength: 40);
            EditSessionWriter.PrecheckStringPropertyConstraints(courierComment, nameof(courierComment), checkForNullEmptyAndWhitespaces: false, maxLength: 1000);

            // The lock is acquired without throwing and then checked by CheckLock. The locked
            // objects from that holder are what Save receives.
            using (var lockHolder = GetLockSilent(delivery))
            {
                CheckLock(lockHolder);
                var builder = delivery.CreateBuilder();
                // The order is saved only when SetExternalCourierServiceData reports that it
                // changed something. An unchanged courier causes no save.
                if (SetExternalCourierServiceData(builder, courierName, courierPhone, courierComment, authUser))
                    builder.ToBaseOrder().Save(lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Changes the current ride's status and details on the delivery that owns the ride. If
        /// neither the status nor the details differ from the current values, it returns at once.
        /// That return comes before the length check, so unchanged details longer than 1000
        /// characters are not rejected.
        /// </summary>
        private void ChangeRideStatus(IUser authUser, Guid rideId, IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.RideStatus newStatus, string newStatusDetails)
        {
            var delivery = Services.Deliveries.TryGetDeliveryByRideId(rideId);
            if (delivery == null)
                throw new EntityNotFoundException(rideId, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Ride));

            // The ride is captured before any edit, so the debug log below still shows the old
            // status.
            var currentRide = delivery.Delivery.CurrentRide;

            // The API status is mapped to the host's RideStatus, both for the no-change comparison
            // and for the builder update.
            RideStatus cashServerRideStatus = newStatus.ToCashServerRideStatus();
            if (currentRide.Status == cashServerRideStatus && currentRide.StatusDetails == newStatusDetails)
            {
                return;
            }

            // precheck constraints on strings
            EditSessionWriter.PrecheckStringPropertyConstraints(newStatusDetails, nameof(newStatusDetails), checkForNullEmptyAndWhitespaces: false, maxLength: 1000);

            using (var lockHolder = GetLockSilent(delivery))
            {
                CheckLock(lockHolder);
                var builder = delivery.CreateBuilder();

                // The status and details are written on the builder together; per the method name,
                // the delivery may also be marked if the status is a problem.
                ServiceFactory.Instance.Deliveries.SetRideStatusAndMarkDeliveryIfProblem(builder, cashServerRideStatus, newStatusDetails);

                // A CourierHasLeft or TaxiHasLeft ride clears the external courier data by
                // passing null.
                if (newStatus == IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.RideStatus.CourierHasLeft || newStatus == IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.RideStatus.TaxiHasLeft)
                    SetExternalCourierServiceData(builder, null, authUser);
                // A DeliveryFinished ride also marks the delivery as delivered and fires the ride-finished
                // front event. Both happen on the builder before the single save below.
                if (newStatus == IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.RideStatus.DeliveryFinished)
                    Services.Deliveries.TrySetDeliveryDelivered(builder);
                if (newStatus == IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.RideStatus.DeliveryFinished)
                    ServiceFactory.Instance.FrontEvents.FireDeliveryRideFinished(builder, authUser, builder.Delivery.GetCustomer());

                // All changes above, including the status, a cleared courier, the delivered mark
                // and the front event's builder state, are persisted in this single save under the
                // held lock.
                builder.ToBaseOrder().Save(lockHolder.LockedObjects);
                // The log shows the previous status as the host's value and the new one as the API
                // value. It runs only after the save succeeds.
                Log.Debug($"Status of a ride with id = '{rideId}' of a delivery order #'{delivery.Number} {delivery.Id}' changed by plugin '{plugin.Name}'" +
                          $" from '{currentRide.Status}' to '{newStatus}'. New status details are: '{newStatusDetails}'");
            }
        }

        /// <summary>
        /// Turns three optional strings into an ExternalCourier, or into null when every one of
        /// them is null, empty or whitespace. For example ("", " ", null) gives null, which clears
        /// the courier, while ("", "12345", null) gives a courier with only a phone. The other
        /// overload applies the value and reports whether anything changed.
        /// </summary>
        private bool SetExternalCourierServiceData(IDeliveryOrderBuilder orderBuilder, string courierName, string courierPhone, string courierComment,
            IUser authUser)
        {
            ExternalCourier externalCourier = courierName.IsNullOrWhiteSpace() && courierPhone.IsNullOrWhiteSpace() &&
                                              courierComment.IsNullOrWhiteSpace()
                ? null
                : new ExternalCourier(courierName, courierPhone, courierComment);

            return SetExternalCourierServiceData(orderBuilder, externalCourier, authUser);
        }
        #endregion
    }
}
