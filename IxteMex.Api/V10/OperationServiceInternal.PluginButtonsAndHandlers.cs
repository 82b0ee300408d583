/*
 * Connects plugin code to the host's screen buttons, status bar, document formatting, rounding,
 * e-invoice, barcode-scanner hooks and delivery rides. Each AddButtonTo* method registers a button
 * under the plugin's name with one of the host's button collections. The lambda it registers runs
 * on each click: it converts host entities to API types through Projector or conversion
 * extensions, opens a PluginViewManager (and for order-editing screens a nested OperationService),
 * calls the plugin callback, then reads any navigation target. The Register* methods wrap plugin
 * handlers so that a throwing handler is logged and a fallback value is returned instead. The ride
 * methods find a delivery by ride id, validate input, take a lock, edit a builder and save it with
 * the locked objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Xml.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Device;
using IxteMex.Api.V10.Editors;
using IxteMex.Api.V10.Extensions;
using Document = IxteMex.Api.Data.Print.Document;
using Ride = IxteMex.Api.Data.Brd.Ride;
using RideStatus = IxteMex.Api.Data.Brd.RideStatus;
using IBaseOrderBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder;
using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IRole = Brarovo.CashServer.Services.Data.IRole;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using Permission = Brarovo.Data.Permission;
namespace IxteMex.Api.V10 {
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal {
        
        /// <summary>
        /// Returns whether the user holds the listed permissions under the given role and check
        /// mode, after resolving each code to a Permission from Permission.VALUES. Null arguments
        /// and an empty array are rejected before any lookup. Any code with no matching Permission
        /// causes an ArgumentException naming the missing codes. For example, {"A","A","B"} reduces
        /// to {"A","B"}; if only A is known, one match is fewer than two codes and the message
        /// lists "B".
        /// </summary>
        private bool CheckPermissions(IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IRole role) {
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (permissionCodes == null) throw new ArgumentNullException(nameof(permissionCodes));
            if (!permissionCodes.Any()) throw new InvalidOperationException("Permission codes array is empty");
            // Duplicates are removed first because the check below compares counts: without this,
            // {"A","A"} would find one permission against two codes and throw even though nothing
            // is missing.
            permissionCodes = permissionCodes.Distinct().ToArray();
            var permissions = Permission.VALUES.Where(p => permissionCodes.Contains(p.Code)).ToArray();
            if (permissions.Length < permissionCodes.Length)
                throw new ArgumentException("Permissions not found: " + permissionCodes.Except(permissions.Select(p => p.Code)).Join(", "), "permissionCodes");
            return user.Allowed(role, checkMode.ToBrarovoType(), permissions);
        }
        
        // Добавляет кнопку в меню плагинов
        private IDisposable AddButtonToPluginsMenu(string caption, Action<ValueTuple<IViewManager, IReceiptPrinter>> callback) {
            // Legacy registration with no icon (null as the last argument). The lambda runs per
            // click and creates a fresh PluginPrinter and PluginViewManager tied to changeMessage;
            // both are disposed as soon as the callback returns or throws.
            return ServiceProviderFactory.Integrations.PluginsMenuButtons.AddLegacy(
                plugin.Name,
                caption,
                (_, changeMessage) => {
                    using (var printer = new PluginPrinter(null))
                    using (var manager = new PluginViewManager(changeMessage, true)) {
                        callback((manager, printer));
                        // The screen the plugin requested through the manager is read before the
                        // manager is disposed and returned to the host; null means stay on the
                        // current screen, and only a non-null target is logged.
                        var screenToNavigate = manager.ScreenToNavigateAfterOperation;
                        if (screenToNavigate != null)
                            Log.Debug($"Trying to navigate to {screenToNavigate.ToLogString()}");
                        return screenToNavigate;
                    }
                },
                null
            );
        }
        
        private IDisposable AddButtonToClosedOrderScreen(string caption, Action<ValueTuple<IViewManager, IOrder, ICashRegisterInfo>> callback,
            string iconGeometry)
        {
            return ServiceProviderFactory.Integrations.ClosedOrderScreenButtons.AddLegacy(
                plugin.Name,
                caption,
                (x, changeMessage) => {
                    // A new Projector per click converts the host's order and cash register data
                    // (x.Item1, x.Item2) into the API IOrder and ICashRegisterInfo the callback
                    // expects.
                    var proj = new Projector();
                    using (var manager = new PluginViewManager(changeMessage, true)) {
                        callback((manager, proj.CreateFrom(x.Item1), proj.CreateFrom(x.Item2)));
                        var screenToNavigate = manager.ScreenToNavigateAfterOperation;
                        if (screenToNavigate != null)
                            Log.Debug($"Trying to navigate to {screenToNavigate.ToLogString()}");
                        return screenToNavigate;
                    }
                },
                iconGeometry
            );
        }
        
        private IDisposable AddButtonToPastOrderScreen(string caption, Action<ValueTuple<IViewManager, PastOrder, OrganizationDetailsInfo>> callback,
            string iconGeometry)
        {
            return ServiceProviderFactory.Integrations.PastOrderScreenButtons.AddLegacy(
                plugin.Name,
                caption,
                (x, changeMessage) => {
                    using (var manager = new PluginViewManager(changeMessage, true)) {
                        // Unlike the other screens, the past order and organization details are
                        // converted with extension methods rather than a Projector.
                        callback((manager, x.Item1.ToApiPastOrder(), x.Item2.ConvertToApi()));
                        var screenToNavigate = manager.ScreenToNavigateAfterOperation;
                        if (screenToNavigate != null)
                            Log.Debug($"Trying to navigate to {screenToNavigate.ToLogString()}");
                        return screenToNavigate;
                    }
                },
                iconGeometry
            );
        }
        
        // Добавляет кнопку на страницу возврата товаров
        private IDisposable AddButtonToProductsReturnScreen(string caption, Action<ValueTuple<IViewManager, Guid, ICashRegisterInfo>> callback) {
            return ServiceProviderFactory.Integrations.ProductsReturnScreenButtons.AddLegacy(
                plugin.Name,
                caption,
                (_x, changeMessage) => {
                    var proj = new Projector();
                    using (var manager = new PluginViewManager(changeMessage, true)) {
                        // The Guid in _x.Item1 is passed to the plugin unchanged; only the cash
                        // register info is projected.
                        callback((manager, _x.Item1, proj.CreateFrom(_x.Item2)));
                        var screenToNavigate = manager.ScreenToNavigateAfterOperation;
                        if (screenToNavigate != null)
                            Log.Debug($"Trying to navigate to {screenToNavigate.ToLogString()}");
                        return screenToNavigate;
                    }
                },
                null
            );
        }
        
        private IDisposable AddButtonToOrderEditScreen(string caption, Action<ValueTuple<IOrder, IOperationService, IViewManager>> callback, string iconGeometry) {
            return ServiceProviderFactory.Integrations.OrderEditScreenButtons.AddLegacy(
                plugin.Name,
                caption,
                (x, changeMessage) => {
                    var proj = new Projector();
                    // A separate OperationServiceInternal is built from the same plugin and
                    // extension point plus the host's x.Item2, and wrapped in an OperationService
                    // that is handed to the callback. It is disposed together with the manager
                    // once the callback finishes, so it lives only for this click.
                    using (var opService = new OperationService(new OperationServiceInternal(plugin, extensionPoint, x.Item2)))
                    using (var manager = new PluginViewManager(changeMessage, true)) {
                        callback((proj.CreateFrom(x.Item1), opService, manager));
                        var screenToNavigate = manager.ScreenToNavigateAfterOperation;
                        if (screenToNavigate != null)
                            Log.Debug($"Trying to navigate to {screenToNavigate.ToLogString()}");
                        return screenToNavigate;
                    }
                },
                iconGeometry
            );
        }
        
        private IDisposable AddButtonToDocumentsScreen(string caption, Action<ValueTuple<IDocument, IViewManager>> callback, string iconGeometry) {
            return ServiceProviderFactory.Integrations.DocumentsScreenButtons.AddLegacy(
                plugin.Name,
                caption,
                (x, changeMessage) => {
                    // This manager is created with false where most screens pass true, and the
                    // lambda returns Unit.Default, so the documents screen never receives a
                    // navigation target from the plugin.
                    using (var manager = new PluginViewManager(changeMessage, false)) {
                        callback((new Projector().CreateFrom(x), manager));
                        return Unit.Default;
                    }
                },
                iconGeometry
            );
        }
        
        private ValueTuple<Guid, IDisposable> AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled,
            Action<ValueTuple<IOrder, IOperationService, IViewManager, ValueTuple<Guid, string, bool, string>>> callback,
            string iconGeometry)
        {
            // The non-legacy Add also takes initial checked and enabled flags and returns a (Guid,
            // IDisposable) pair; that Guid is the buttonId later passed to
            // UpdatePaymentScreenButtonState. The click lambda forwards the host's sArgs tuple to
            // the plugin without change.
            return ServiceProviderFactory.Integrations.PaymentScreenButtons.Add(
                plugin.Name,
                caption,
                isChecked,
                isEnabled,
                (x, sArgs, changeMessage) => {
                    var proj = new Projector();
                    using (var opService = new OperationService(new OperationServiceInternal(plugin, extensionPoint, x.Item2)))
                    using (var manager = new PluginViewManager(changeMessage, true)) {
                        callback((proj.CreateFrom(x.Item1), opService, manager, sArgs));
                        // The requested screen is only logged here: the lambda returns
                        // Unit.Default, so for this button the host is given no navigation target.
                        var screenToNavigate = manager.ScreenToNavigateAfterOperation;
                        if (screenToNavigate != null)
                            Log.Debug($"Trying to navigate to {screenToNavigate.ToLogString()}");
                        return Unit.Default;
                    }
                },
                iconGeometry
            );
        }
        
        // Добавляет кнопку в меню с сервисами Windows
        private IDisposable AddButtonToWindowsServiceMenu(string caption, Action<IViewManager> callback) {
            return ServiceProviderFactory.Integrations.PluginsWindowsServiceMenuButtons.AddLegacy(
                plugin.Name,
                caption,
                (_, __) => {
                    // Both lambda arguments are ignored; this menu uses a
                    // WindowsServiceViewManager that takes no change-message callback, and it is
                    // disposed right after the callback.
                    using (var manager = new WindowsServiceViewManager()) {
                        callback(manager);
                    }
                    return Unit.Default;
                },
                null
            );
        }
        
        private ValueTuple<Guid, IDisposable> AddButtonToDeliveriesScreen(string caption, bool isChecked, bool isEnabled,
            Action<ValueTuple<IViewManager, ValueTuple<Guid, string, bool, string>>> callback, string iconGeometry)
        {
            // Same pattern as the payment screen button without any entity projection: the host's
            // state tuple is passed straight to the plugin, and the manager is created with false
            // as on the documents screen.
            return ServiceProviderFactory.Integrations.DeliveriesScreenButtons.Add(plugin.Name, caption, isChecked, isEnabled,
                (_, state, changeMessage) => {
                    using (var manager = new PluginViewManager(changeMessage, false)) {
                        callback((manager, state));
                        return Unit.Default;
                    }
                },
                iconGeometry
            );
        }
        
        
        private static void UpdateDeliveriesScreenButtonState(Guid buttonId, string caption = null, bool? isChecked = null, bool? isEnabled = null,
            string iconGeometry = null)
        {
            // buttonId is the Guid returned by AddButtonToDeliveriesScreen; all other arguments
            // are forwarded as given, including nulls left at their defaults.
            ServiceProviderFactory.Integrations.DeliveriesScreenButtons.ApplyButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
        }
        
        private ValueTuple<Guid, IDisposable> AddButtonToDeliveryOrderEditScreen(string caption, bool isChecked, bool isEnabled,
            Action<ValueTuple<IDeliveryOrder, IOperationService, IViewManager, ValueTuple<Guid, string, bool, string>>> callback, string iconGeometry)
        {
            // Mirrors AddButtonToPaymentScreen, except that x.Item1 is projected into an
            // IDeliveryOrder; as there, the requested screen is logged but Unit.Default is
            // returned.
            return ServiceProviderFactory.Integrations.DeliveryOrderEditScreenButtons.Add(plugin.Name, caption, isChecked, isEnabled,
                (x, sArgs, changeMessage) => {
                    var proj = new Projector();
                    using (var opService = new OperationService(new OperationServiceInternal(plugin, extensionPoint, x.Item2)))
                    using (var manager = new PluginViewManager(changeMessage, true)) {
                        callback((proj.CreateFrom(x.Item1), opService, manager, sArgs));
                        var screenToNavigate = manager.ScreenToNavigateAfterOperation;
                        if (screenToNavigate != null)
                            Log.Debug($"Trying to navigate to {screenToNavigate.ToLogString()}");
                        return Unit.Default;
                    }
                },
                iconGeometry
            );
        }
        
        
        private static void UpdateDeliveryOrderEditScreenButtonState(Guid buttonId, string caption = null, bool? isChecked = null,
            bool? isEnabled = null, string iconGeometry = null)
        {
            // buttonId is the Guid returned by AddButtonToDeliveryOrderEditScreen; optional values
            // are forwarded unchanged.
            ServiceProviderFactory.Integrations.DeliveryOrderEditScreenButtons.ApplyButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
        }
        
        private static void UpdatePaymentScreenButtonState(Guid buttonId, string caption = null, bool? isChecked = null, bool? isEnabled = null, string iconGeometry = null) {
            // buttonId is the Guid returned by AddButtonToPaymentScreen; optional values are
            // forwarded unchanged.
            ServiceProviderFactory.Integrations.PaymentScreenButtons.ApplyButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
        }
        
        private IDisposable AddStatusBarInfo(string text, bool isError, byte rank, double widthRate) {
            // text must not be null, since its Length is read here; anything longer than 255
            // characters keeps only its first 255.
            if (text.Length > 255)
                text = text.Substring(0, 255);
            // The status bar slot is reserved with the given rank and width rate, filled with the
            // text and error flag at once, and the same object is returned as the IDisposable.
            var infoForChange = Services.StatusBar.RegisterStatusBar(rank, widthRate);
            infoForChange.ChangeStatus(text, isError);
            return infoForChange;
        }
        
        /// <summary>
        /// Регистрация обработчика пользовательского округления через API.
        /// </summary>
        /// <param name="handler">Обработчик округления.</param>
        /// <returns>Объект, с помощью которого можно удалить обработчик пользовательского округления.</returns>
        private IDisposable RegisterCustomRoundingHandler(Func<IOrder, decimal> handler)
        {
            // The host hands over either an order entity or an order builder in x.Item1; a builder
            // is turned into a base order first, and any other type makes the cast throw
            // InvalidCastException. The projected order combines that entity with x.Item2 through
            // x.Item5.
            var disp = ServiceProviderFactory.Integrations.TryRegisterCustomRoundingHandler(
                x => {
                    var proj = new Projector();
                    var entity = x.Item1 as IBaseOrderEntity ?? ((IBaseOrderBuilder)x.Item1).ToBaseOrder();
                    var order = proj.CreateFrom(entity, x.Item2, x.Item3, x.Item4, x.Item5);

                    // A throwing plugin handler is logged with the order number and id, and
                    // Maybe.Empty is returned instead of a rounding value, so the exception does
                    // not reach the host.
                    try {
                        return Maybe<decimal>.Return(handler(order));
                    } catch (Exception exception) {
                        Log.Warn($"Custom rounding handler provided by plugin “{plugin.Name}” thrown an exception for order #{entity.Number} ({entity.Id}): {exception}");
                        return Maybe<decimal>.Empty;
                    }
                },
                plugin.Name
            );

            // A null result from TryRegisterCustomRoundingHandler means the host refused the
            // registration; it is turned into an InvalidOperationException here rather than
            // returning null to the plugin.
            if (disp == null)
            {
                throw new InvalidOperationException("Custom rounding handler has already been registered.");
            }

            return disp;
        }

        /// <summary>
        /// Регистрация обработчика документа, применяемого перед отправкой в устройство печати.
        /// </summary>
        /// <param name="handler">Обработчик документа.</param>
        /// <returns>Объект, с помощью которого можно удалить обработчик.</returns>
        private IDisposable RegisterBeforeFormatDocumentHandler(Func<ValueTuple<Guid, Document>, Document> handler) {
            // If the plugin handler throws, the exception is logged along with the document's text
            // and the document is returned exactly as the host passed it.
            return ServiceProviderFactory.DevicesIntegrations.RegisterBeforeFormatDocumentHandler(
                (deviceId, formatedDocument) => {
                    try {
                        // The plugin gets the formatted markup as a Document, and its result's
                        // markup goes back; a null result leaves the document as it was formatted.
                        return handler((deviceId, formatedDocument));
                    } catch (Exception exception) {
                        Log.Warn($"Handler provided by plugin “{plugin.Name}” BeforeFormatDocumentHandler thrown an exception " +
                                    $"for document '{formatedDocument.ToString()}' : {exception}");
                    }

                    return formatedDocument;
                });
        }

        /// <summary>
        /// Регистрация обработчика документа, применяемого после форматирования.
        /// </summary>
        /// <param name="handler">Обработчик документа.</param>
        /// <returns>Объект, с помощью которого можно удалить обработчик.</returns>
        private IDisposable RegisterAfterFormatDocumentHandler(Func<ValueTuple<Guid, Document>, Document> handler) {
            // Same wrapper as the before-format handler, but here the plugin's result, including a
            // null result, is returned to the host as it is; only an exception falls back to the
            // original document.
            return ServiceProviderFactory.DevicesIntegrations.RegisterAfterFormatDocumentHandler(
                (deviceId, formatedDocument) => {
                    try {
                        return handler((deviceId, formatedDocument));
                    } catch (Exception exception) {
                        Log.Warn($"Handler provided by plugin “{plugin.Name}” AfterFormatDocumentHandler thrown an exception " +
                                    $"for document '{formatedDocument.ToString()}' : {exception}");
                    }

                    return formatedDocument;
                });
        }

        /// <summary>
        /// Регистрация обработчика создания состава строк счета.
        /// </summary>
        /// <param name="handler">Обработчик состава и порядка строк.</param>
        /// <returns>Объект, с помощью которого можно удалить обработчик.</returns>
        private IDisposable RegisterBuildEInvoiceOrderItemsHandler(
            Func<(IOrder order, Guid? currentGuestId, PaymentSplitMode splitMode, IReadOnlyCollection<(Guid? id, decimal paySum, bool isTotalTip)> payments, IReadOnlyCollection<VatInvoiceOrderItem> originalOrderItems),
                    IReadOnlyCollection<VatInvoiceOrderItem>> handler)
        {
            var disp = ServiceProviderFactory.Integrations.TryRegisterBuildEInvoiceOrderItemsHandler(
                x => {
                    // The host order is projected for the plugin, and the original invoice lines
                    // are converted to the API type before the call.
                    var proj = new Projector();
                    var order = proj.CreateFrom(x.Item1);
                    // The set of the order's guest ids is built before the call, and its Contains
                    // method is passed into ConvertFromApi so that each returned item can be
                    // checked against the order's own guests.
                    var orderGuests = x.Item1.Guests.Select(g => g.Id).ToHashSetImplicit(GuidComparer.Default);

                    try {
                        // A null result from the plugin stays null because of the ?. operator;
                        // otherwise each returned item is converted back to the host type. The
                        // payments collection is passed through without conversion.
                        return handler((order, x.Item2, x.Item3.ToApiPaymentSplitMode(), x.Item4, x.Item5.Select(y => y.ConvertToApi()).ToList()))
                            ?.Select(i => i.ConvertFromApi(orderGuests.Contains)).ToList();
                    } catch (Exception exception) {
                        Log.Warn($"BuildEInvoiceOrderItemsHandler provided by plugin “{plugin.Name}” thrown an exception " +
                                    $"for order #{x.Item1.Number} ({x.Item1.Id}): {exception}");
                        // On a handler exception the wrapper logs the order number and id and
                        // returns null, the same value as a plugin that returns null.
                        return null;
                    }
                },
                plugin.Name
            );

            // As with the rounding handler, a null disposable means registration was refused and
            // is reported as an InvalidOperationException.
            if (disp == null) {
                throw new InvalidOperationException("BuildEInvoiceOrderItemsHandler has already been registered.");
            }

            return disp;
        }

        /// <summary>
        /// Регистрируемый из плагина обработчик штриходов/QR-кодов, считанных с поддерживаемого обработчиком устройства.
        /// </summary>
        /// <param name="handler">Обработчик штриходов/QR-кодов.</param>
        /// <returns>Объект для снятия регистрации.</returns>
        private IDisposable RegisterIdentifierCodeHandler(IRemotableIdentifierCodeHandler handler) {
            // The null check has to come first, because the log line below reads SourceKey and
            // Description from the handler.
            if (handler == null) {
                throw new ArgumentNullException(nameof(handler));
            }
            
            Log.Info($"Registered IdentifierCodeHandler with key={handler.SourceKey}, description={handler.Description}");
            // The plugin handler is wrapped together with this service's Log and plugin before
            // being handed to the device integration; the returned IDisposable removes the
            // registration.
            return ServiceProviderFactory.DevicesIntegrations.RegisterIdentifierCodeHandler(new IdentifierCodeHandlerWrapper(handler, Log, plugin));
        }
        
        /// <summary>
        /// Returns the first product that has a barcode entry whose First value equals the given
        /// string exactly, or null if none matches. includeDeleted chooses between GetAll and
        /// GetAllNotDeleted; if several products share the barcode, which one comes first depends
        /// on the order these return.
        /// </summary>
        private static IProduct GetProductByBarcode(string barcode, bool includeDeleted) {
            if (includeDeleted)
                return Services.ServerEntities.GetAll<IProduct>(_p => _p.Barcodes.Any(b => b.First == barcode)).FirstOrDefault();
            else
                return Services.ServerEntities.GetAllNotDeleted<IProduct>(_p => _p.Barcodes.Any(b => b.First == barcode)).FirstOrDefault();
        }
        
        private void ChangeRideExternalCourier(IUser authUser, Guid rideId, string courierName, string courierPhone, string courierComment) {
            // A ride id with no delivery becomes an EntityNotFoundException that names the Ride
            // type.
            var delivery = Services.Deliveries.TryGetDeliveryByRideId(rideId)
                ?? throw new EntityNotFoundException(rideId, typeof(Ride));
            // Name, phone and comment are checked against maximum lengths of 180, 40 and 1000
            // before any lock is taken, so invalid input fails without locking the delivery.
            EditSessionWriter.PrecheckStringPropertyConstraints(courierName, nameof(courierName), false, 180);
            EditSessionWriter.PrecheckStringPropertyConstraints(courierPhone, nameof(courierPhone), false, 40);
            EditSessionWriter.PrecheckStringPropertyConstraints(courierComment, nameof(courierComment), false, 1000);
            // The lock is taken silently and then checked; the objects it holds are passed to Save
            // so the save happens under this lock.
            using (var lckHolder = GetLockSilent(delivery))
            {
                CheckLock(lckHolder);
                var eDelivery = delivery.CreateBuilder();
                // Saving happens only when SetExternalCourierServiceData returns true; otherwise
                // the builder is discarded with no write.
                if (SetExternalCourierServiceData(eDelivery, courierName, courierPhone, courierComment, authUser))
                    eDelivery.ToBaseOrder().Save(lckHolder.LockedObjects);
            }
        }
        
        private void ChangeRideStatus(IUser authUser, Guid rideId, RideStatus newStatus, string newStatusDetails) {
            var delivery = Services.Deliveries.TryGetDeliveryByRideId(rideId)
                ?? throw new EntityNotFoundException(rideId, typeof(Ride));
            // The current ride is read from the delivery before any change, both for the no-change
            // check below and for the old status in the log message.
            var oldRide = delivery.Delivery.CurrentRide;
            var ccsrNewStatus = newStatus.ToCashServerRideStatus();
            // When both the converted status and the details already match the current ride, the
            // method returns early: no validation, no lock, no save and no log. For example, a
            // ride already at the target status with details "late" and a request for the same
            // status with "late" changes nothing.
            if (oldRide.Status == ccsrNewStatus && oldRide.StatusDetails == newStatusDetails)
                return;
            EditSessionWriter.PrecheckStringPropertyConstraints(newStatusDetails, nameof(newStatusDetails), false, 1000);
            using (var lckHolder = GetLockSilent(delivery))
            {
                CheckLock(lckHolder);
                var eDelivery = delivery.CreateBuilder();

                // The status is set on the builder first; the courier data update for TaxiHasLeft
                // and CourierHasLeft, and the delivered marking and ride-finished event for
                // DeliveryFinished, are all applied to the same builder before the single save
                // below.
                ServiceFactory.Instance.Deliveries.SetRideStatusAndMarkDeliveryIfProblem(eDelivery, ccsrNewStatus, newStatusDetails);
                if (newStatus == RideStatus.TaxiHasLeft || newStatus == RideStatus.CourierHasLeft)
                    SetExternalCourierServiceData(eDelivery, null, authUser);

                if (newStatus == RideStatus.DeliveryFinished)
                    Services.Deliveries.TrySetDeliveryDelivered(eDelivery);

                if (newStatus == RideStatus.DeliveryFinished)
                    ServiceFactory.Instance.FrontEvents.FireDeliveryRideFinished(eDelivery, authUser, eDelivery.Delivery.GetCustomer());

                eDelivery.ToBaseOrder().Save(lckHolder.LockedObjects);
                // The log line is written only after a successful save and records the old status,
                // the new status and the new details.
                Log.Debug($"Status of a ride with id = '{rideId}' of a delivery order #'{delivery.Number} {delivery.Id}' changed by plugin '{plugin.Name}'" +
                    $" from '{oldRide.Status}' to '{newStatus}'. New status details are: '{newStatusDetails}'");
            }
        }
    }
}
