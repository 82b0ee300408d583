/*
 * Bridges the plugin API and the cash-server services: it converts kitchen order items, looks up
 * allergen groups, opens and closes personal sessions after permission and role checks, checks
 * permissions, sends delivery SMS, and runs plugin callbacks on the current screen. Each of the
 * three screen-callback methods hands a lambda to a screen handler that returns a task. The lambda
 * logs any exception from the plugin callback, stores it in a local and returns null. After
 * waiting on the task, the caller rethrows that exception with its original stack trace. A
 * cancelled task becomes an OperationCanceledException.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Runtime.ExceptionServices;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.OperationContexts;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Api.V10Preview1.Editors;
using IxteMex.Api.V10Preview1.Extensions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Kitchen;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Sorts API cooking items by runtime type and rebuilds each as a server DTO, copying ids,
        /// timings and nested modifiers field by field. The result holds all product items first
        /// and then all compound items, each group in input order. For example, input [compound A,
        /// product B, compound C] yields [B, A, C], so the original interleaving is not kept.
        /// </summary>
        private static List<IKitchenOrderCookingItemDto> GetKitchenOrderItems(IReadOnlyCollection<IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItemDto> apiItems)
        {
            // OfType filters by runtime type, so an item that is neither a product item nor a
            // compound item is dropped without an error.
            var apiProductItems = apiItems.OfType<IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.KitchenOrderProductItemDto>().ToList();
            var apiCompoundItems = apiItems.OfType<IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.KitchenOrderCompoundItemDto>().ToList();

            // The comment DTO is built only when a comment exists, and a missing product size
            // gives a null size id. CookingPlace, CookingPlaceType, Product and Modifiers are
            // dereferenced without checks, so a null there throws during ToList.
            var serverProductItems = apiProductItems.Select(pi => new KitchenOrderProductItemDto(pi.BaseOrderItemId, pi.CookingPlace.Id, pi.CookingPlaceType.Id, pi.CookingTime, pi.PrintTime,
                pi.ServeGroupNumber, pi.OrderRank, pi.GuestName,
                pi.Comment != null ? new KitchenOrderItemCommentDto(pi.Comment.Comment, pi.Comment.Deleted) : null, pi.ProductSize?.Id, pi.Product.Id, pi.ItemSaleEventId,
                pi.ItemCookingEventId, pi.Amount, pi.Product.FastCode,
                pi.Modifiers.Select(mi => new KitchenOrderModifierItemDto(mi.BaseOrderItemId, mi.CookingPlace.Id, mi.CookingPlaceType.Id, mi.CookingTime, mi.IsSeparate, mi.OrderRank, mi.AmountIndependentOfParentAmount, mi.IsHidden, mi.Product.Id, mi.ItemSaleEventId, mi.ItemCookingEventId, mi.Amount)).ToList()));
            // A compound item always maps its primary component, maps the secondary component only
            // when it is non-null, and takes its fast code from the primary component's product.
            var serverCompoundItems = apiCompoundItems.Select(ci => new KitchenOrderCompoundItemDto(ci.BaseOrderItemId, ci.CookingPlace.Id, ci.CookingPlaceType.Id, ci.CookingTime, ci.PrintTime,
                ci.ServeGroupNumber, ci.OrderRank, ci.GuestName, ci.Comment != null ? new KitchenOrderItemCommentDto(ci.Comment.Comment, ci.Comment.Deleted) : null,
                ci.ProductSize?.Id, ci.CompoundItemTemplate.Id,
                ci.CommonModifiers.Select(mi => new KitchenOrderModifierItemDto(mi.BaseOrderItemId, mi.CookingPlace.Id, mi.CookingPlaceType.Id, mi.CookingTime, mi.IsSeparate, mi.OrderRank, mi.AmountIndependentOfParentAmount, mi.IsHidden, mi.Product.Id, mi.ItemSaleEventId, mi.ItemCookingEventId, mi.Amount)).ToList(),
                new KitchenOrderCompoundItemComponentDto(ci.PrimaryComponent.BaseCompoundItemComponentId, ci.PrimaryComponent.Product.Id, ci.PrimaryComponent.ItemSaleEventId,
                   ci.PrimaryComponent.ItemCookingEventId, ci.PrimaryComponent.Amount,
                   ci.PrimaryComponent.Modifiers.Select(mi => new KitchenOrderModifierItemDto(mi.BaseOrderItemId, mi.CookingPlace.Id, mi.CookingPlaceType.Id, mi.CookingTime, mi.IsSeparate, mi.OrderRank, mi.AmountIndependentOfParentAmount, mi.IsHidden, mi.Product.Id, mi.ItemSaleEventId, mi.ItemCookingEventId, mi.Amount)).ToList()),
                ci.SecondaryComponent == null ? null :
                 new KitchenOrderCompoundItemComponentDto(ci.SecondaryComponent.BaseCompoundItemComponentId, ci.SecondaryComponent.Product.Id, ci.SecondaryComponent.ItemSaleEventId,
                   ci.SecondaryComponent.ItemCookingEventId, ci.SecondaryComponent.Amount,
                   ci.SecondaryComponent.Modifiers.Select(mi => new KitchenOrderModifierItemDto(mi.BaseOrderItemId, mi.CookingPlace.Id, mi.CookingPlaceType.Id, mi.CookingTime, mi.IsSeparate, mi.OrderRank, mi.AmountIndependentOfParentAmount, mi.IsHidden, mi.Product.Id, mi.ItemSaleEventId, mi.ItemCookingEventId, mi.Amount)).ToList()),
                ci.PrimaryComponent.Product.FastCode));

            // Concat with an explicit type argument upcasts both sequences to the shared interface
            // so they can be joined into one list.
            return serverProductItems.Concat<IKitchenOrderCookingItemDto>(serverCompoundItems).ToList();
        }

        /// <summary>
        /// Opens a session for the given user, or for the authorized user when none is given.
        /// Checks run in this order: permission, main cash connection, role. A failure at any step
        /// throws before the session is opened.
        /// </summary>
        private static bool OpenPersonalSession(Brarovo.CashServer.Services.Data.IUser authorizedUser, Brarovo.CashServer.Services.Data.IRole role, Brarovo.CashServer.Services.Data.IUser user)
        {
            user = user ?? authorizedUser;
            CheckPersonalSessionManagementPermission(user, isOpeningSession: true, authorizedUser: authorizedUser);
            Services.MainCash.CheckMainCashConnected();
            // One timestamp is captured so that the role availability check and the session
            // opening use the same instant.
            var now = DateTime.Now;
            CheckSessionRole(user, now, role);
            return Services.Users.OpenPersonalSession(user, now, role);
        }

        /// <summary>
        /// Whether a role is required comes only from the StrictScheduleCheck flag of the singleton
        /// salary settings. When the flag is false, any role passed in is rejected. When it is
        /// true, the role must be given and must be among the roles available to the user at the
        /// given time.
        /// </summary>
        private static void CheckSessionRole(Brarovo.CashServer.Services.Data.IUser user, DateTime now, Brarovo.CashServer.Services.Data.IRole role)
        {
            if (!Services.ServerEntities.GetSingleton<Brarovo.CashServer.Services.Data.ISalarySettings>().StrictScheduleCheck)
            {
                if (role != null)
                    throw new ArgumentException("The restaurant doesn't use roles (UsePersonalRoles is false), therefore the role parameter must be null.", "role");

                return;
            }

            if (role == null)
                throw new ArgumentException("The restaurant uses roles (UsePersonalRoles is true), therefore the role must be specified", "role");

            var availableRoles = user.GetAvailableRoles(now);
            // Contains relies on the equality of the collection returned for the user, so the role
            // instance must compare equal to one in that collection.
            if (!availableRoles.Contains(role))
                throw new ArgumentException($"The role {role.Name} ({role.Id}) isn't available for the user {user.Name} ({user.Id}).", "role");
        }

        /// <summary>
        /// There are three cases. A user opening their own session needs the open-by-PIN
        /// permission. A user closing their own session needs no permission. Acting on another
        /// user's session, whether opening or closing, needs the kick-from-session permission. The
        /// user comparisons are reference comparisons on the interface, so two distinct objects for
        /// the same person count as "another user".
        /// </summary>
        private static void CheckPersonalSessionManagementPermission(Brarovo.CashServer.Services.Data.IUser user, bool isOpeningSession, Brarovo.CashServer.Services.Data.IUser authorizedUser)
        {
            if (user == authorizedUser && isOpeningSession)
                EditSessionWriter.CheckPermission(authorizedUser, "open his personal session by pin", Brarovo.Data.Permission.CAN_OPEN_PESONAL_SESSION_BY_PIN);

            if (user != authorizedUser)
                EditSessionWriter.CheckPermission(authorizedUser, "manage personal session of another user", Brarovo.Data.Permission.CAN_KICK_FROM_SESSION);
        }

        /// <summary>
        /// Uses the same null-user defaulting as opening, so by default the authorized user's own
        /// session is closed, and that needs no permission.
        /// </summary>
        private static bool ClosePersonalSession(Brarovo.CashServer.Services.Data.IUser authorizedUser, Brarovo.CashServer.Services.Data.IUser user)
        {
            user = user ?? authorizedUser;
            CheckPersonalSessionManagementPermission(user, isOpeningSession: false, authorizedUser: authorizedUser);
            Services.MainCash.CheckMainCashConnected();
            return Services.Users.ClosePersonalSession(user, DateTime.Now, false);
        }

        /// <summary>
        /// Gathers the product ids of an order root item and its modifiers, removes duplicates, and
        /// asks the allergen service once for all of them. Root item types other than product and
        /// compound items return an empty sequence.
        /// </summary>
        private static IEnumerable<Brarovo.CashServer.Services.Data.IAllergenGroup> GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem)
        {
            if (orderRootItem == null)
                throw new ArgumentNullException(nameof(orderRootItem));

            if (orderRootItem is IOrderProductItem productItem)
            {
                // StartWith puts the main product id before the modifier ids. Distinct then drops
                // repeats, for example a modifier that uses the same product as the dish.
                var productIds = productItem.AssignedModifiers.Select(m => m.Product.Id).StartWith(productItem.Product.Id).Distinct().ToArray();
                return Services.AllergenGroup.GetAllergenGroupsForProducts(productIds);
            }

            if (orderRootItem is IOrderCompoundItem compoundItem)
            {
                // A compound item contributes, in order, its primary component and that
                // component's modifiers, then the secondary component and its modifiers if a
                // secondary component exists, then the common modifiers.
                var productIds = new List<Guid>();

                var primaryProductId = compoundItem.PrimaryComponent.Product.Id;
                var primaryModifiersProductIds = compoundItem.PrimaryComponent.Modifiers.Select(m => m.Product.Id);
                productIds.Add(primaryProductId);
                productIds.AddRange(primaryModifiersProductIds);

                if (compoundItem.SecondaryComponent != null)
                {
                    var secondaryProductId = compoundItem.SecondaryComponent.Product.Id;
                    var secondaryModifiersProductIds = compoundItem.SecondaryComponent.Modifiers.Select(m => m.Product.Id);
                    productIds.Add(secondaryProductId);
                    productIds.AddRange(secondaryModifiersProductIds);
                }

                var commonProductIds = compoundItem.CommonModifiers.Select(m => m.Product.Id);
                productIds.AddRange(commonProductIds);

                var productIdsArray = productIds.Distinct().ToArray();
                return Services.AllergenGroup.GetAllergenGroupsForProducts(productIdsArray);
            }

            return Array.Empty<Brarovo.CashServer.Services.Data.IAllergenGroup>();
        }

        /// <summary>
        /// Passes the caller's id array to the allergen service unchanged, with no null check or
        /// de-duplication.
        /// </summary>
        private static IEnumerable<Brarovo.CashServer.Services.Data.IAllergenGroup> GetAllergenGroupsByProductIds(Guid[] productIds)
        {
            return Services.AllergenGroup.GetAllergenGroupsForProducts(productIds);
        }

        /// <summary>
        /// Runs a plugin callback against the order open on the current screen and blocks until the
        /// screen has executed it.
        /// </summary>
        private void TryEditCurrentOrder(Action<(IOrder editingOrder, IOperationService operationService, IViewManager viewManager)> callback)
        {
            // Written by the lambda and read after the wait. The lambda swallows callback failures
            // and returns null, so this variable is the only way those exceptions reach the
            // caller.
            ExceptionDispatchInfo exceptionFromCallback = null;

            var task = ServiceProviderFactory.Integrations.ScreenHandlers.OnCurrentOrderEdit((editingOrder, lockedObjectsToken, changeMessage) =>
            {
                // Each callback gets a new operation service bound to the screen's locked-objects
                // token, so any edits made from inside the callback run under the locks the screen
                // already holds.
                var service = new OperationService(new OperationServiceInternal(plugin, extensionPoint, lockedObjectsToken));
                using (var viewManager = new PluginViewManager(changeMessage))
                {
                    try
                    {
                        Log.Debug($"Begin calling “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation");
                        callback((new Data.Projector().CreateFrom(editingOrder), service, viewManager));
                        if (viewManager.ScreenToNavigateAfterOperation != null)
                            Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
                        Log.Debug($"End calling “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation");
                        // The screen the plugin chose through the view manager is returned as the
                        // navigation target; null leaves the current screen as it is.
                        return viewManager.ScreenToNavigateAfterOperation;
                    }
                    catch (Exception e)
                    {
                        Log.Warn($"Exception in “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation: {e}");
                        exceptionFromCallback = ExceptionDispatchInfo.Capture(e);
                        return null;
                    }
                }
            });

            // A null task means the handler scheduled nothing. If the lambda still ran and failed,
            // its exception is rethrown here; otherwise the method returns quietly.
            if (task == null)
            {
                exceptionFromCallback?.Throw();
                return;
            }
            try
            {
                Log.Debug($"Begin waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation");
                // Wait blocks the caller and wraps a faulted or cancelled task in an
                // AggregateException.
                task.Wait();
                Log.Debug($"End waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation");
                // The stored exception is rethrown with its original stack trace. It is not an
                // AggregateException in the usual case, so it passes through the catch below
                // unchanged.
                exceptionFromCallback?.Throw();
            }
            catch (AggregateException exception)
            {
                // Cancellation is turned into a plain OperationCanceledException and carries no
                // inner details.
                if (task.IsCanceled)
                {
                    Log.Debug($"Canceled waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation");
                    throw new OperationCanceledException();
                }

                Log.Error($"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation: {exception}");
                // The wrapped AggregateException is rethrown as is. The payment-screen variant
                // unwraps it instead.
                throw;
            }
        }

        /// <summary>
        /// Like the order variant, except that the callback receives a payment-screen context and
        /// returns (id, contribution) pairs, which are passed back to the screen handler as the
        /// lambda's result.
        /// </summary>
        private void TryEditCurrentPaymentScreen(Func<(IOrder editingOrder, IPaymentScreenUpdatedContext updateContext, IOperationService operationService, IViewManager viewManager), IReadOnlyCollection<(Guid id, decimal contribution)>> callback)
        {
            ExceptionDispatchInfo exceptionFromCallback = null;

            var task = ServiceProviderFactory.Integrations.ScreenHandlers.OnCurrentPaymentScreenEdit((editingOrder, updateContext, lockedObjectsToken, changeMessage) =>
            {
                var service = new OperationService(new OperationServiceInternal(plugin, extensionPoint, lockedObjectsToken));
                using (var viewManager = new PluginViewManager(changeMessage))
                {
                    try
                    {
                        Log.Debug($"Begin calling “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation");
                        // A single projector converts both the order and each of its payments, and
                        // each payment is projected together with its order.
                        var projector = new Data.Projector();
                        var result = callback((projector.CreateFrom(editingOrder),
                            new PaymentScreenUpdatedContext(editingOrder.Id, updateContext.Payments.Select(item => projector.CreateFrom(item, editingOrder)).ToList(),
                                updateContext.PaymentSplitMode.ToApiPaymentSplitMode(), updateContext.PaymentSplitGuestInfos.ToApiPaymentScreenGuestInfo(), updateContext.PaymentSplitSelectedGuestId),
                            service, viewManager));
                        Log.Debug($"End calling “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation");
                        return result;
                    }
                    catch (Exception e)
                    {
                        Log.Warn($"Exception in “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation: {e}");
                        exceptionFromCallback = ExceptionDispatchInfo.Capture(e);
                        return null;
                    }
                }
            });

            if (task == null)
            {
                exceptionFromCallback?.Throw();
                return;
            }
            try
            {
                Log.Debug($"Begin waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation");
                task.Wait();
                Log.Debug($"End waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation");
                exceptionFromCallback?.Throw();
            }
            catch (AggregateException)
            {
                if (task.IsCanceled)
                {
                    Log.Debug($"Canceled waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation");
                    throw new OperationCanceledException();
                }

                // Flattening unwraps nested aggregates. A single inner exception is rethrown by
                // itself, and several are rethrown together as the flattened aggregate, so the
                // caller sees the real exception type whenever possible.
                var flattenTaskException = task.Exception.Flatten();
                if (flattenTaskException.InnerExceptions.Count > 1)
                {
                    Log.Error($"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation: {flattenTaskException}");
                    throw ExceptionHelper.PrepareForRethrow(flattenTaskException);
                }

                Log.Error($"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation: {flattenTaskException.InnerException}");
                throw ExceptionHelper.PrepareForRethrow(flattenTaskException.InnerException);
            }
        }

        /// <summary>
        /// Runs a UI-only plugin callback on the current screen. No order is projected and no
        /// operation service is created; the view manager is built with the same extra flag that
        /// the plugins-menu button uses.
        /// </summary>
        private void TryExecuteUiOperation(Action<IViewManager> callback)
        {
            ExceptionDispatchInfo exceptionFromCallback = null;

            var task = ServiceProviderFactory.Integrations.ScreenHandlers.OnTryExecuteUiOperation(changeMessage =>
            {
                using (var viewManager = new PluginViewManager(changeMessage, true))
                {
                    try
                    {
                        Log.Debug($"Begin calling “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation");
                        callback(viewManager);
                        if (viewManager.ScreenToNavigateAfterOperation != null)
                            Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
                        Log.Debug($"End calling “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation");
                        return viewManager.ScreenToNavigateAfterOperation;
                    }
                    catch (Exception e)
                    {
                        Log.Warn($"Exception in “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation: {e}");
                        exceptionFromCallback = ExceptionDispatchInfo.Capture(e);
                        return null;
                    }
                }
            });

            if (task == null)
            {
                exceptionFromCallback?.Throw();
                return;
            }

            try
            {
                Log.Debug($"Begin waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation");
                task.Wait();
                Log.Debug($"End waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation");
                exceptionFromCallback?.Throw();
            }
            catch (AggregateException exception)
            {
                if (task.IsCanceled)
                {
                    Log.Debug($"Canceled waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation");
                    throw new OperationCanceledException();
                }

                Log.Error($"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation: {exception}");
                throw;
            }
        }

        /// <summary>
        /// Sends an SMS about a delivery order through the SMS service and reports the outcome as a
        /// result DTO. Only phone and message are null-checked; the delivery order is dereferenced
        /// directly.
        /// </summary>
        private IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects.SmsSendingResultDto SendDeliverySms(string phone, string message, int orderNumber, Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder deliveryOrder)
        {
            if (phone == null)
                throw new ArgumentNullException(nameof(phone));
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            // The order number is formatted with the invariant culture so that its digits do not
            // depend on the server's locale. It is passed twice to the request.
            var orderNumberStr = orderNumber.ToString(CultureInfo.InvariantCulture);
            var delivery = deliveryOrder.Delivery;
            try
            {
                // The full sum is computed inside the try, so service exceptions raised while
                // computing it are mapped in the same way as exceptions from the sending call.
                var displayedSum = Services.Orders.GetFullSum(deliveryOrder);

                var result = ServiceClientFactory.SmsSendingService.SendSms(new SmsSendingRequest(
                        message,
                        phone,
                        orderNumberStr,
                        orderNumberStr,
                        delivery.Id,
                        delivery.Status.ToServerStatus(),
                        displayedSum,
                        delivery.Comment,
                        deliveryOrder.OrderType.Name,
                        deliveryOrder.OriginName,
                        false))
                    .CallSync();
                // On the normal path the service's own error flag and text are copied through, so
                // the method can return an error result without any exception being thrown.
                return new IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects.SmsSendingResultDto { IsError = result.IsError, ErrorText = result.ErrorText };
            }
            catch (BrarovoServiceConnectionException e)
            {
                // A connection failure is caught in the clause before the general service
                // exception. It becomes the API's ServerConnectionException, which keeps only the
                // message.
                throw new ServerConnectionException(e.Message);
            }
            catch (BrarovoServiceException e)
            {
                // Any other service exception becomes an error result carrying the exception's
                // message instead of propagating to the caller.
                return new IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects.SmsSendingResultDto { IsError = true, ErrorText = e.Message };
            }
        }

        private Brarovo.CashServer.Services.Data.IUser GetCurrentUser()
        {
            // Returns null when there is no active session.
            return Services.CurrentUser.ActiveSession?.User;
        }

        /// <summary>
        /// Rejects a null user, then returns whatever the user service reports as the user's
        /// current role.
        /// </summary>
        private Brarovo.CashServer.Services.Data.IRole GetStrictAccordanceToScheduleUserRole(Brarovo.CashServer.Services.Data.IUser user)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            return Services.Users.TryGetCurrentRole(user);
        }

        /// <summary>
        /// A single permission code is checked in Any mode, which for one code just means that code
        /// must be granted.
        /// </summary>
        private bool CheckPermission(Brarovo.CashServer.Services.Data.IUser user, string permissionCode, Brarovo.CashServer.Services.Data.IRole role)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            if (permissionCode == null)
                throw new ArgumentNullException(nameof(permissionCode));
            return CheckPermissions(user, new[] { permissionCode }, PermissionsCheckMode.Any, role);
        }

        private bool CheckPermissions(Brarovo.CashServer.Services.Data.IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, Brarovo.CashServer.Services.Data.IRole role)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            if (permissionCodes == null)
                throw new ArgumentNullException(nameof(permissionCodes));
            // An empty list is rejected, because Any and All checks over zero permissions would
            // have no clear meaning.
            if (permissionCodes.Length <= 0)
                throw new InvalidOperationException("Permission codes array is empty");

            // Duplicates are removed first so that the count comparison below is valid. For
            // example, ["A","A","B"] becomes ["A","B"]; if only A is a known permission, 1 < 2 and
            // the exception lists "B".
            permissionCodes = permissionCodes.Distinct().ToArray();
            var permissions =
                Brarovo.Data.Permission.VALUES.Where(p => permissionCodes.Contains(p.Code)).ToArray();
            if (permissions.Length < permissionCodes.Length)
                throw new ArgumentException("Permissions not found: " + permissionCodes.Except(permissions.Select(p => p.Code)).Join(", "), nameof(permissionCodes));
            // The API check mode is converted to the server's enum, and the role is passed
            // through, so the result may depend on the role given.
            return user.Allowed(role, checkMode.ToBrarovoType(), permissions);
        }

        /// <summary>
        /// Registers a plugins-menu button under the plugin's name and returns the registration
        /// handle. On each click, a new printer and view manager are created and disposed after the
        /// callback. Exceptions from the callback are not caught here, unlike in the
        /// screen-callback methods.
        /// </summary>
        private IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager viewManager, IReceiptPrinter printer)> callback)
        {
            return ServiceProviderFactory.Integrations.PluginsMenuButtons.AddLegacy(plugin.Name, caption, (_, changeMessage) =>
            {
                using (var printer = new PluginPrinter(null))
                using (var viewManager = new PluginViewManager(changeMessage, true))
                {
                    callback((viewManager, printer));
                    if (viewManager.ScreenToNavigateAfterOperation != null)
                        Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
                    return viewManager.ScreenToNavigateAfterOperation;
                }
            });
        }
    }
}
