/*
 * Converts plugin kitchen item DTOs into cash-server kitchen DTOs, opens and closes personal
 * sessions after permission and role checks, collects allergen groups for order items, checks
 * permission codes, sends delivery SMS, and runs plugin callbacks on the current order, payment
 * screen or UI. The three Try methods share one pattern: they hand a delegate to a screen handler,
 * and the delegate builds a PluginViewManager, runs the plugin callback, stores any exception in a
 * captured ExceptionDispatchInfo and returns a result. The caller then blocks on the returned
 * task, turns cancellation into OperationCanceledException and rethrows the stored callback
 * exception with its original stack. Instance members rely on the plugin and extensionPoint
 * fields, and static members rely on the shared Services facade.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using log4net;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.V3;
using IxteMex.Api.Common;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.OperationContexts;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Api.V9.Extensions;
using Brarovo.Framework.Common;

using CashServerServices = Brarovo.CashServer.Services;
using CashServerServicesDataKitchen = Brarovo.CashServer.Services.Kitchen;
using ApiDtoKitchen = IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Splits the input by concrete type and maps each part separately. Elements that are
        /// neither product nor compound items, including nulls, are left out of the result. The
        /// output keeps all product items first, then all compound items, so the original
        /// interleaving is lost: for [compound A, product B, compound C] the result is [B, A, C].
        /// </summary>
        private static List<CashServerServicesDataKitchen.IKitchenOrderCookingItemDto> GetKitchenOrderItems(IReadOnlyCollection<ApiDtoKitchen.IKitchenOrderCookingItemDto> apiItems)
        {
            List<ApiDtoKitchen.KitchenOrderProductItemDto> apiProductItems = apiItems.OfType<ApiDtoKitchen.KitchenOrderProductItemDto>().ToList();
            List<ApiDtoKitchen.KitchenOrderCompoundItemDto> apiCompoundItems = apiItems.OfType<ApiDtoKitchen.KitchenOrderCompoundItemDto>().ToList();
            // The Select is deferred, so none of these constructors run until the ToList at the
            // end of the method. CookingPlace, CookingPlaceType and Product are dereferenced and
            // must be set, while a missing Comment or ProductSize maps to null. Each item's
            // modifier list is materialized on its own.
            IEnumerable<CashServerServicesDataKitchen.KitchenOrderProductItemDto> cashProductItems =
                apiProductItems.Select(pi =>
                    new CashServerServicesDataKitchen.KitchenOrderProductItemDto(
                        pi.BaseOrderItemId,
                        pi.CookingPlace.Id,
                        pi.CookingPlaceType.Id,
                        pi.CookingTime,
                        pi.PrintTime,
                        pi.ServeGroupNumber,
                        pi.OrderRank,
                        pi.GuestName,
                        pi.Comment == null ? null : new CashServerServicesDataKitchen.KitchenOrderItemCommentDto(pi.Comment.Comment, pi.Comment.Deleted),
                        pi.ProductSize?.Id,
                        pi.Product.Id,
                        pi.ItemSaleEventId,
                        pi.ItemCookingEventId,
                        pi.Amount,
                        pi.Product.FastCode,
                        pi.Modifiers.Select(mi =>
                            new CashServerServicesDataKitchen.KitchenOrderModifierItemDto(
                                mi.BaseOrderItemId,
                                mi.CookingPlace.Id,
                                mi.CookingPlaceType.Id,
                                mi.CookingTime,
                                mi.IsSeparate,
                                mi.OrderRank,
                                mi.AmountIndependentOfParentAmount,
                                mi.IsHidden,
                                mi.Product.Id,
                                mi.ItemSaleEventId,
                                mi.ItemCookingEventId,
                                mi.Amount)
                            ).ToList()));

            // Compound items carry the template id where product items carry a product id. They
            // map the common modifiers and the required primary component, and they map the
            // secondary component only when it exists. The fast code is taken from the primary
            // component's product.
            IEnumerable<CashServerServicesDataKitchen.KitchenOrderCompoundItemDto> cashCompoundItems =
                apiCompoundItems.Select(ci =>
                    new CashServerServicesDataKitchen.KitchenOrderCompoundItemDto(
                        ci.BaseOrderItemId,
                        ci.CookingPlace.Id,
                        ci.CookingPlaceType.Id,
                        ci.CookingTime,
                        ci.PrintTime,
                        ci.ServeGroupNumber,
                        ci.OrderRank,
                        ci.GuestName,
                        ci.Comment == null ? null : new CashServerServicesDataKitchen.KitchenOrderItemCommentDto(ci.Comment.Comment, ci.Comment.Deleted),
                        ci.ProductSize?.Id,
                        ci.CompoundItemTemplate.Id,
                        ci.CommonModifiers.Select(mi =>
                            new CashServerServicesDataKitchen.KitchenOrderModifierItemDto(
                                mi.BaseOrderItemId,
                                mi.CookingPlace.Id,
                                mi.CookingPlaceType.Id,
                                mi.CookingTime,
                                mi.IsSeparate,
                                mi.OrderRank,
                                mi.AmountIndependentOfParentAmount,
                                mi.IsHidden,
                                mi.Product.Id,
                                mi.ItemSaleEventId,
                                mi.ItemCookingEventId,
                                mi.Amount)).ToList(),
                        new CashServerServicesDataKitchen.KitchenOrderCompoundItemComponentDto(
                            ci.PrimaryComponent.BaseCompoundItemComponentId,
                            ci.PrimaryComponent.Product.Id,
                            ci.PrimaryComponent.ItemSaleEventId,
                            ci.PrimaryComponent.ItemCookingEventId,
                            ci.PrimaryComponent.Amount,
                            ci.PrimaryComponent.Modifiers.Select(mi =>
                                new CashServerServicesDataKitchen.KitchenOrderModifierItemDto(
                                    mi.BaseOrderItemId,
                                    mi.CookingPlace.Id,
                                    mi.CookingPlaceType.Id,
                                    mi.CookingTime,
                                    mi.IsSeparate,
                                    mi.OrderRank,
                                    mi.AmountIndependentOfParentAmount,
                                    mi.IsHidden,
                                    mi.Product.Id,
                                    mi.ItemSaleEventId,
                                    mi.ItemCookingEventId,
                                    mi.Amount)).ToList()),
                        ci.SecondaryComponent == null
                            ? null
                            : new CashServerServicesDataKitchen.KitchenOrderCompoundItemComponentDto(
                                ci.SecondaryComponent.BaseCompoundItemComponentId,
                                ci.SecondaryComponent.Product.Id,
                                ci.SecondaryComponent.ItemSaleEventId,
                                ci.SecondaryComponent.ItemCookingEventId,
                                ci.SecondaryComponent.Amount,
                                ci.SecondaryComponent.Modifiers.Select(mi =>
                                    new CashServerServicesDataKitchen.KitchenOrderModifierItemDto(
                                        mi.BaseOrderItemId,
                                        mi.CookingPlace.Id,
                                        mi.CookingPlaceType.Id,
                                        mi.CookingTime,
                                        mi.IsSeparate,
                                        mi.OrderRank,
                                        mi.AmountIndependentOfParentAmount,
                                        mi.IsHidden,
                                        mi.Product.Id,
                                        mi.ItemSaleEventId,
                                        mi.ItemCookingEventId,
                                        mi.Amount)).ToList()),
                        ci.PrimaryComponent.Product.FastCode));

            // The explicit type argument lets the two concrete sequences be joined as the common
            // interface. ToList forces both deferred projections to run exactly once.
            return cashProductItems.Concat<CashServerServicesDataKitchen.IKitchenOrderCookingItemDto>(cashCompoundItems).ToList();
        }

        /// <summary>
        /// A null user means the authorized user is opening their own session. The order of steps
        /// is permission, then main cash connection, then role, then the open itself, so a caller
        /// without permission fails before any connection or schedule check runs. The result is
        /// whatever Users.OpenPersonalSession returns.
        /// </summary>
        private static bool OpenPersonalSession(CashServerServices.Data.IUser authorizedUser, CashServerServices.Data.IRole role, CashServerServices.Data.IUser user = null)
        {
            user = user ?? authorizedUser;
            CheckPersonalSessionManagementPermission(user, isOpeningSession: true, authorizedUser: authorizedUser);
            Services.MainCash.CheckMainCashConnected();

            // Read once so the role availability check and the session opening use the same
            // instant.
            DateTime now = DateTime.Now;
            CheckSessionRole(user, now, role);

            return Services.Users.OpenPersonalSession(user, now, role);
        }

        /// <summary>
        /// Enforces that a role is given exactly when the StrictScheduleCheck salary setting is on.
        /// With the setting off, any non-null role is rejected. With it on, the role must be
        /// non-null and must be among the roles the user has available at `now`. For example, a
        /// cashier role that is scheduled for a later shift is rejected.
        /// </summary>
        private static void CheckSessionRole(CashServerServices.Data.IUser user, DateTime now, CashServerServices.Data.IRole role)
        {
            bool useRoles = Services.ServerEntities.GetSingleton<ISalarySettings>().StrictScheduleCheck;
            if (!useRoles)
            {
                if (role != null)
                {
                    throw new ArgumentException("The restaurant doesn't use roles (UsePersonalRoles is false), therefore the role parameter must be null.", "role");
                }

                return;
            }

            if (role == null)
            {
                throw new ArgumentException("The restaurant uses roles (UsePersonalRoles is true), therefore the role must be specified", "role");
            }

            // Membership is tested with Contains on the user's available roles for this moment.
            bool isRoleAvalible = user.GetAvailableRoles(now).Contains(role);
            if (!isRoleAvalible)
            {
                throw new ArgumentException($"The role {role.Name} ({role.Id}) isn't available for the user {user.Name} ({user.Id}).", "role");
            }
        }

        /// <summary>
        /// The checks use == on interface references, so the same user held in two different
        /// objects counts as another user. Opening one's own session requires the open-by-PIN
        /// permission. Opening or closing someone else's session requires the kick permission.
        /// Closing one's own session needs no permission at all.
        /// </summary>
        private static void CheckPersonalSessionManagementPermission(CashServerServices.Data.IUser user, bool isOpeningSession, CashServerServices.Data.IUser authorizedUser)
        {
            if ((user == authorizedUser) && isOpeningSession)
            {
                Editors.EditSessionWriter.CheckPermission(authorizedUser, "open his personal session by pin", Permission.CAN_OPEN_PESONAL_SESSION_BY_PIN);
            }

            if (user != authorizedUser)
            {
                Editors.EditSessionWriter.CheckPermission(authorizedUser, "manage personal session of another user", Permission.CAN_KICK_FROM_SESSION);
            }
        }

        /// <summary>
        /// Mirrors OpenPersonalSession without a role. A null user closes the authorized user's own
        /// session, and the connection to the main cash is checked before closing.
        /// </summary>
        private static bool ClosePersonalSession(CashServerServices.Data.IUser authorizedUser, CashServerServices.Data.IUser user = null)
        {
            user = user ?? authorizedUser;
            CheckPersonalSessionManagementPermission(user, isOpeningSession: false, authorizedUser: authorizedUser);
            Services.MainCash.CheckMainCashConnected();

            DateTime now = DateTime.Now;
            return Services.Users.ClosePersonalSession(user, now, false);
        }

        /// <summary>
        /// Builds the set of product ids an order root item is made of and asks the allergen
        /// service for their groups. Root item types other than product and compound items yield an
        /// empty sequence rather than an error.
        /// </summary>
        private static IEnumerable<CashServerServices.Data.IAllergenGroup> GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem)
        {
            if (orderRootItem == null)
            {
                throw new ArgumentNullException(nameof(orderRootItem));
            }

            if (orderRootItem is IOrderProductItem pi)
            {
                // StartWith puts the item's own product first, and Distinct drops repeated
                // modifier products: product P with modifiers M1, M1 and M2 gives [P, M1, M2].
                Guid[] productIds = pi.AssignedModifiers.Select(m => m.Product.Id).StartWith(pi.Product.Id).Distinct().ToArray();
                return Services.AllergenGroup.GetAllergenGroupsForProducts(productIds);
            }

            if (orderRootItem is IOrderCompoundItem ci)
            {
                // The ids are collected in this order: primary component product and its
                // modifiers, secondary component and its modifiers when present, then common
                // modifiers. Duplicates across parts are removed only at the end.
                List<Guid> allProductIds = new List<Guid>();

                Guid primaryComponentProductId = ci.PrimaryComponent.Product.Id;
                IEnumerable<Guid> primaryComponentModifiersProductIds = ci.PrimaryComponent.Modifiers.Select(m => m.Product.Id);
                allProductIds.Add(primaryComponentProductId);
                allProductIds.AddRange(primaryComponentModifiersProductIds);

                if (ci.SecondaryComponent != null)
                {
                    Guid secondaryComponentProductId = ci.SecondaryComponent.Product.Id;
                    IEnumerable<Guid> secondaryComponentModifiersProductIds = ci.SecondaryComponent.Modifiers.Select(m => m.Product.Id);
                    allProductIds.Add(secondaryComponentProductId);
                    allProductIds.AddRange(secondaryComponentModifiersProductIds);
                }

                IEnumerable<Guid> commonModifiersProductIds = ci.CommonModifiers.Select(m => m.Product.Id);
                allProductIds.AddRange(commonModifiersProductIds);

                return Services.AllergenGroup.GetAllergenGroupsForProducts(allProductIds.Distinct().ToArray());
            }

            return Array.Empty<CashServerServices.Data.IAllergenGroup>();
        }

        /// <summary>
        /// Passes the ids straight through with no null check or deduplication, unlike the
        /// order-item path above.
        /// </summary>
        private static IEnumerable<CashServerServices.Data.IAllergenGroup> GetAllergenGroupsByProductIds(Guid[] productIds)
        {
            return Services.AllergenGroup.GetAllergenGroupsForProducts(productIds);
        }

        /// <summary>
        /// Runs a plugin callback against the current order through the screen handler and blocks
        /// until the handler's task finishes. The callback's exceptions are caught inside the
        /// delegate, so they never fault the task. They are rethrown here, on the calling thread,
        /// after the wait.
        /// </summary>
        private void TryEditCurrentOrder(Action<(IOrder currentOrder, IOperationService operationService, IViewManager viewManager)> callback)
        {
            ExceptionDispatchInfo exceptionFromCallback = null;
            var task = IxteMex.Api.Common.ServiceProviderFactory.Integrations.ScreenHandlers.OnCurrentOrderEdit(
                (baseOrder, lockedObjectsToken, changeMessage) =>
                {
                    // Each invocation gets a fresh operation service bound to the handler's
                    // lockedObjectsToken and a view manager for the change message. Both are
                    // disposed when the delegate returns, so the callback must not keep them.
                    using (var operationService = new OperationService(new OperationServiceInternal(plugin, extensionPoint, lockedObjectsToken)))
                    using (var viewManager = new PluginViewManager(changeMessage))
                    {
                        try
                        {
                            Log.Debug($"Begin calling “{plugin.Name}” plugin's callback for TryEditCurrentOrder operation");
                            // The handler's order object is projected into the API order type
                            // before the plugin sees it.
                            callback.Invoke((new Data.Projector().CreateFrom(baseOrder), operationService, viewManager));
                            if (viewManager.ScreenToNavigateAfterOperation is { } screenToNavigate)
                            {
                                Log.Debug($"Trying to navigate to {screenToNavigate.ToLogString()}");
                            }
                            Log.Debug($"End calling “{plugin.Name}” plugin's callback for TryEditCurrentOrder operation");
                            // The screen the plugin asked for is returned to the handler. A failed
                            // callback returns null instead of a screen.
                            return viewManager.ScreenToNavigateAfterOperation;
                        }
                        catch (Exception exc)
                        {
                            Log.Warn($"Exception in “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation: {exc}");
                            exceptionFromCallback = ExceptionDispatchInfo.Capture(exc);
                            return null;
                        }
                    }
                }
            );
            // A null task means there is nothing to wait on. Any exception already captured by the
            // delegate is still rethrown, and otherwise the method just returns.
            if (task is null)
            {
                exceptionFromCallback?.Throw();
                return;
            }
            try
            {
                Log.Debug($"Begin waiting current screen to execute “{plugin.Name}” plugin's callback for TryEditCurrentOrder operation");
                // Wait wraps both faults and cancellation in AggregateException, which is why the
                // catch below tests IsCanceled to tell them apart.
                task.Wait();
                Log.Debug($"End waiting current screen to execute “{plugin.Name}” plugin's callback for TryEditCurrentOrder operation");
                // Rethrown only after the task completes, keeping the plugin's original stack
                // trace. A captured exception that is itself an AggregateException lands in the
                // catch below.
                exceptionFromCallback?.Throw();
            }
            catch (AggregateException aggregateException)
            {
                if (task.IsCanceled)
                {
                    Log.Debug($"Canceled waiting current screen to execute “{plugin.Name}” plugin's callback for TryEditCurrentOrder operation");
                    // Cancellation surfaces as a plain OperationCanceledException, so callers do
                    // not need to unwrap an AggregateException.
                    throw new OperationCanceledException();
                }
                else
                {
                    Log.Error($"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation: {aggregateException}");
                    // Any other failure is rethrown as the original AggregateException, still
                    // wrapped.
                    throw;
                }
            }
        }

        /// <summary>
        /// Like TryEditCurrentOrder, but the callback also receives the payment screen context and
        /// returns (methodId, amount) pairs, which are handed back to the screen handler instead of
        /// a screen. Failures of the task are unwrapped before rethrowing.
        /// </summary>
        private void TryEditCurrentPaymentScreen(Func<(IOrder currentOrder, IPaymentScreenUpdatedContext paymentScreenContext, IOperationService operationService, IViewManager viewManager), IReadOnlyCollection<(Guid methodId, decimal amount)>> callback)
        {
            ExceptionDispatchInfo exceptionFromCallback = null;
            var task = IxteMex.Api.Common.ServiceProviderFactory.Integrations.ScreenHandlers.OnCurrentPaymentScreenEdit(
                (baseOrder, context, lockedObjectsToken, changeMessage) =>
                {
                    // Built up front so the warning and finally log lines can name the order and
                    // split mode. The null-conditional keeps this safe when there is no context.
                    string contextLogString = $"order number {baseOrder.Id}; screen context {context?.PaymentSplitMode}";
                    var projector = new Data.Projector();
                    // A null handler context gives the plugin a null context. Otherwise the
                    // payments are projected with the same projector and base order, and the split
                    // mode and guest infos are converted to their API forms.
                    var operationServiceToPluginContext = context == null ? null : new IxteMexApiV9::IxteMex.Api.OperationContexts.PaymentScreenUpdatedContext(baseOrder.Id,
                        context.Payments.Select(item => projector.CreateFrom(item, baseOrder)).ToList(), context.PaymentSplitMode.ToApiPaymentSplitMode(),
                        context.PaymentSplitGuestInfos.ToApiPaymentScreenGuestInfo(), context.PaymentSplitSelectedGuestId);
                    using (var operationService = new OperationService(new OperationServiceInternal(plugin, extensionPoint, lockedObjectsToken)))
                    using (var viewManager = new PluginViewManager(changeMessage))
                    {
                        try
                        {
                            Log.Debug($"Begin calling “{plugin.Name}” plugin's callback for TryEditCurrentPaymentScreen operation");
                            return callback.Invoke((projector.CreateFrom(baseOrder), operationServiceToPluginContext, operationService, viewManager));
                        }
                        catch (Exception exc)
                        {
                            Log.Warn($"Exception in “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation for {contextLogString}: {exc}");
                            exceptionFromCallback = ExceptionDispatchInfo.Capture(exc);
                            // A null payment list is returned to the handler when the callback
                            // throws.
                            return null;
                        }
                        finally
                        {
                            if (viewManager.ScreenToNavigateAfterOperation is { } screenToNavigate)
                            {
                                Log.Debug($"Trying to navigate to {screenToNavigate.ToLogString()} after call of “{plugin.Name}” plugin's callback for TryEditCurrentPaymentScreen operation for {contextLogString}");
                            }
                            // Runs in finally, so any screen the plugin requested is only logged
                            // and then cleared on both success and failure. This delegate returns
                            // payments, not a screen.
                            viewManager.ScreenToNavigateAfterOperation = null;
                            Log.Debug($"End calling “{plugin.Name}” plugin's callback for TryEditCurrentPaymentScreen operation for {contextLogString}");
                        }
                    }
                }
            );
            if (task is null)
            {
                exceptionFromCallback?.Throw();
                return;
            }
            try
            {
                Log.Debug($"Begin waiting current screen to execute “{plugin.Name}” plugin's callback for TryEditCurrentPaymentScreen operation");
                task.Wait();
                Log.Debug($"End waiting current screen to execute “{plugin.Name}” plugin's callback for TryEditCurrentPaymentScreen operation");
                exceptionFromCallback?.Throw();
            }
            catch (AggregateException)
            {
                if (task.IsCanceled)
                {
                    Log.Debug($"Canceled waiting current screen to execute “{plugin.Name}” plugin's callback for TryEditCurrentPaymentScreen operation");
                    throw new OperationCanceledException();
                }
                else
                {
                    // Flatten merges nested aggregates. A single inner exception is rethrown on
                    // its own through ExceptionHelper, and several are rethrown as the flattened
                    // aggregate. For example, an aggregate wrapping an aggregate that holds only X
                    // throws X itself.
                    AggregateException aggregate = task.Exception.Flatten();
                    if (aggregate.InnerExceptions.Count > 1)
                    {
                        Log.Error($"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation: {aggregate}");
                        throw ExceptionHelper.PrepareForRethrow(aggregate);
                    }
                    else
                    {
                        Log.Error($"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation: {aggregate.InnerException}");
                        throw ExceptionHelper.PrepareForRethrow(aggregate.InnerException);
                    }
                }
            }
        }

        /// <summary>
        /// Runs a UI-only plugin callback through the screen handler, with no order and no
        /// operation service. The view manager allows a single action. Waiting, cancellation and
        /// rethrow follow the same scheme as TryEditCurrentOrder.
        /// </summary>
        private void TryExecuteUiOperation(Action<IViewManager> callback)
        {
            ExceptionDispatchInfo exceptionFromCallback = null;
            Task uiTask = IxteMex.Api.Common.ServiceProviderFactory.Integrations.ScreenHandlers.OnTryExecuteUiOperation(changeMessage =>
            {
                // The single-action restriction is set here, unlike the order and payment screen
                // edits.
                using (var viewManager = new PluginViewManager(changeMessage, singleActionRestriction: true))
                {
                    try
                    {
                        Log.Debug($"Begin calling “{plugin.Name}” plugin's callback for TryExecuteUiOperation operation");
                        callback.Invoke(viewManager);
                        if (viewManager.ScreenToNavigateAfterOperation is { } screenToNavigate)
                        {
                            Log.Debug($"Trying to navigate to {screenToNavigate.ToLogString()}");
                        }
                        Log.Debug($"End calling “{plugin.Name}” plugin's callback for TryExecuteUiOperation operation");
                        // The requested screen, or null when none was requested, is returned to
                        // the handler.
                        return viewManager.ScreenToNavigateAfterOperation;
                    }
                    catch (Exception exc)
                    {
                        Log.Warn($"Exception in “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation: {exc}");
                        exceptionFromCallback = ExceptionDispatchInfo.Capture(exc);
                        return null;
                    }
                }

            });
            // With no task to wait on, only an exception already captured from the callback is
            // rethrown.
            if (uiTask is null)
            {
                exceptionFromCallback?.Throw();
                return;
            }
            try
            {
                Log.Debug($"Begin waiting current screen to execute “{plugin.Name}” plugin's callback for TryExecuteUiOperation operation");
                // Blocks the calling thread until the screen has run the delegate or the task ends
                // by cancellation or fault.
                uiTask.Wait();
                Log.Debug($"End waiting current screen to execute “{plugin.Name}” plugin's callback for TryExecuteUiOperation operation");
                // The stored callback exception is thrown after the wait with its original stack.
                exceptionFromCallback?.Throw();
            }
            catch (AggregateException aggregateException)
            {
                if (uiTask.IsCanceled)
                {
                    Log.Debug($"Canceled waiting current screen to execute “{plugin.Name}” plugin's callback for TryExecuteUiOperation operation");
                    throw new OperationCanceledException();
                }
                else
                {
                    Log.Error($"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation: {aggregateException}");
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends an SMS for a delivery order through the SMS service and turns the outcome into the
        /// API result type. Phone and message are required, while deliveryOrder is dereferenced
        /// without a check.
        /// </summary>
        private IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects.SmsSendingResultDto SendDeliverySms(string phone, string message, int orderNumber, Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder deliveryOrder)
        {
            if (phone == null)
            {
                throw new ArgumentNullException(nameof(phone));
            }
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            // The invariant culture keeps the number free of culture-specific formatting, so 1234
            // is sent as "1234". The same string is used for both the delivery number and the
            // order number fields.
            string deliveryNumber = orderNumber.ToString(CultureInfo.InvariantCulture);

            CashServerServices.Data.IDelivery delivery = deliveryOrder.Delivery;

            try
            {
                // The order sum is computed inside the try, so service failures while summing get
                // the same handling as failures while sending.
                decimal deliverySum = Services.Orders.GetFullSum(deliveryOrder);
                // CallSync blocks until the SMS service answers. The service's error flag and text
                // are copied into the API result.
                Brarovo.Data.SmsSendingResultDto sendingResult = ServiceClientFactory.SmsSendingService.SendSms(
                    new SmsSendingRequest(
                        text: message,
                        receiver: phone,
                        deliveryNumber: deliveryNumber,
                        orderNumber: deliveryNumber,
                        orderId: delivery.Id,
                        deliveryStatus: delivery.Status.ToServerStatus(),
                        sum: deliverySum,
                        comment: delivery.Comment,
                        orderType: deliveryOrder.OrderType.Name,
                        source: deliveryOrder.OriginName,
                        verificationSms: false)
                    ).CallSync();

                return new IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects.SmsSendingResultDto{IsError = sendingResult.IsError, ErrorText = sendingResult.ErrorText};
            }
            catch (BrarovoServiceConnectionException e)
            {
                // Connection failures reach the caller as ServerConnectionException, keeping only
                // the message.
                throw new ServerConnectionException(e.Message);
            }
            catch (BrarovoServiceException e)
            {
                // Other service failures are reported as an error result instead of being thrown.
                return new IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects.SmsSendingResultDto{IsError = true, ErrorText = e.Message};
            }
        }

        /// <summary>
        /// Returns null when there is no active session.
        /// </summary>
        private CashServerServices.Data.IUser GetCurrentUser()
        {
            return Services.CurrentUser.ActiveSession?.User;
        }

        /// <summary>
        /// Requires a user and returns whatever TryGetCurrentRole gives for them.
        /// </summary>
        private CashServerServices.Data.IRole GetStrictAccordanceToScheduleUserRole(CashServerServices.Data.IUser user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            return Services.Users.TryGetCurrentRole(user);
        }

        /// <summary>
        /// The code is checked for null here because wrapping a null in the array would pass the
        /// null check on the array in CheckPermissions.
        /// </summary>
        private Boolean CheckPermission(CashServerServices.Data.IUser user, String permissionCode, CashServerServices.Data.IRole role)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (permissionCode == null)
            {
                throw new ArgumentNullException(nameof(permissionCode));
            }

            // A single code is checked in at-least-one mode with no choice of mode.
            return CheckPermissions(user, new [] { permissionCode }, IxteMexApiV9::IxteMex.Api.Common.Security.PermissionsCheckMode.AtLeastOneMode, role);
        }

        /// <summary>
        /// Resolves permission codes to known Permission values and asks the user whether they are
        /// allowed in the given mode and role. A null array throws ArgumentNullException, an empty
        /// array throws InvalidOperationException, and unknown codes throw ArgumentException
        /// listing them.
        /// </summary>
        private Boolean CheckPermissions(CashServerServices.Data.IUser user, String[] permissionCodes, IxteMexApiV9::IxteMex.Api.Common.Security.PermissionsCheckMode checkMode, CashServerServices.Data.IRole role)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (permissionCodes == null)
            {
                throw new ArgumentNullException(nameof(permissionCodes));
            }

            if (permissionCodes.Length == 0)
            {
                throw new InvalidOperationException("Permission codes array is empty");
            }

            // Deduplicating first keeps the count comparison below correct: for ["A", "A"] with A
            // known, one permission would be found against two codes and be wrongly reported as
            // missing.
            permissionCodes = permissionCodes.Distinct().ToArray();

            Permission[] permissions = Permission.VALUES.Where(p => permissionCodes.Contains(p.Code)).ToArray();
            // Fewer matches than distinct codes means some codes match no Permission, and the
            // Except lists exactly those.
            if (permissions.Length < permissionCodes.Length)
            {
                throw new ArgumentException("Permissions not found: " + permissionCodes.Except(permissions.Select(p => p.Code)).Join(", "), nameof(permissionCodes));
            }

            // The API check mode is converted to the server's type, and the role is passed through
            // unchanged.
            return user.Allowed(role, checkMode.ToBrarovoType(), permissions);
        }

        /// <summary>
        /// Registers a plugins-menu button under the plugin's name through the legacy API and
        /// returns the IDisposable from that registration. Each press creates a receipt printer and
        /// a single-action view manager, disposes both after the callback, and returns the
        /// requested screen.
        /// </summary>
        private IDisposable AddButtonToPluginsMenu(String caption, Action<(IViewManager viewManager, IxteMexApiV9::IxteMex.Api.UI.IReceiptPrinter receiptPrinter)> callback)
        {
            return
                IxteMex.Api.Common.ServiceProviderFactory.Integrations.PluginsMenuButtons.AddLegacy(plugin.Name, caption, (_, changeMessage) =>
                {
                    using (var receiptPrinter = new V10.PluginPrinter(null))
                    using (var viewManager = new PluginViewManager(changeMessage, singleActionRestriction: true))
                    {
                        // Unlike the Try methods, exceptions from this callback are not caught or
                        // logged here, so they pass to the menu handler.
                        callback.Invoke((viewManager, receiptPrinter));
                        if (viewManager.ScreenToNavigateAfterOperation is { } screenToNavigate)
                        {
                            Log.Debug($"Trying to navigate to {screenToNavigate.ToLogString()}");
                        }
                        return viewManager.ScreenToNavigateAfterOperation;
                    }
                });
        }
    }
}
