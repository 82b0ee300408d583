/*
 * Adapts plugin API requests into calls on the cash server services for kitchen orders, personal
 * sessions, allergen lookups, delivery SMS and permission checks. The kitchen-order and session
 * methods first check a permission, then confirm the main cash is connected, then convert API data
 * to service data and call the service, turning service faults into API exceptions. The three
 * screen methods share one pattern. Each hands a handler to the screen integration and runs the
 * plugin callback inside it, capturing any callback exception. After waiting on the returned task
 * it rethrows that exception with its original stack, and turns task cancellation into
 * OperationCanceledException. The instance methods rely on the plugin and extension point fields
 * of the enclosing class for logging and for the nested operation services they create.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.ExceptionServices;
using AdvancedRpcLib;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Aggregators;
using Brarovo.CashServer.Services.Data.Clients;
using Brarovo.CashServer.Services.Data.Cooking;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Loyalty;
using Brarovo.CashServer.Services.Data.Menus;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Discounts;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.BankPaymentProcessing;
using Brarovo.Data.V3;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Exceptions;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.View;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.UI;
using IxteMex.Api.V10.Data.Organization;
using IxteMex.Api.V10.Editors;
using IxteMex.Api.V10.Extensions;
using IxteMex.Api.V10.Data.Orders;
using Brarovo.ServiceClient;
using CashServicesEntities = Brarovo.CashServer.Services;
using FrontApiEntities = IxteMex.Api.Data.Organization;
using ApiKitchenOrder = IxteMex.Api.Data.Kitchen.KitchenOrderDto;
using CashServiceApiSmsSendingResultDto = Brarovo.Data.SmsSendingResultDto;
using SmsSendingResultDto = IxteMex.Api.Data.DataTransferObjects.SmsSendingResultDto;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Kitchen orders
        
        /// <summary>
        /// Checks the kitchen-order permission, converts the API items, rejects duplicates and
        /// verifies the main cash connection. It then asks the kitchen service to create the order
        /// and returns the Guid it gives back. A missing referenced entity reported by the service
        /// becomes EntityNotFoundException carrying the entity id; any other failure becomes
        /// ExternalOperationFailedException with the original message.
        /// </summary>
        private Guid CreateKitchenOrder(IUser user, ApiKitchenOrder apiKitchenOrder)
        {
            // Permission is checked before any conversion or connection check, so an unauthorised
            // caller fails without reaching the service.
            EditSessionWriter.CheckPermission(user, CreateKitchenOrderOperation, KitchenOrderPermission);

            var itemsToCook = GetKitchenOrderItems(apiKitchenOrder.Items);
            // Top-level items are grouped by BaseOrderItemId and any group of two or more aborts
            // the call, e.g. two product items pointing at the same base order item give a group
            // of count 2 and throw. Modifiers and components are not compared here.
            if (itemsToCook.GroupBy(i => i.BaseOrderItemId, guid => guid).Any(g => g.Count() > 1))
            {
                throw new InvalidOperationException("There are several items with the same BaseOrderItemId");
            }

            // Checked after validation, so malformed input is reported even when the main cash is
            // offline.
            Services.MainCash.CheckMainCashConnected();
            // Order type and waiter map to nullable ids when absent, while Table is dereferenced
            // directly, so the table must be set.
            var kitchenOrder = new CashServicesEntities.Kitchen.KitchenOrderDto(
                apiKitchenOrder.BaseOrderId,
                apiKitchenOrder.Number,
                apiKitchenOrder.OrderType?.Id,
                apiKitchenOrder.Table.Id,
                apiKitchenOrder.Waiter?.Id,
                apiKitchenOrder.OrderOpenTime,
                apiKitchenOrder.InitialGuestsCount,
                apiKitchenOrder.ActualGuestsCount,
                apiKitchenOrder.CookingPriority,
                apiKitchenOrder.IsTopCookingPriority,
                apiKitchenOrder.ExternalNumber,
                apiKitchenOrder.TabName,
                apiKitchenOrder.OriginName,
                itemsToCook
            );

            try
            {
                return Services.Kitchen.CreateKitchenOrderFromApi(kitchenOrder);
            }
            catch (OperationFaultException<CashServicesEntities.Kitchen.EntityNotFound> ex)
            {
                // Keeps the entity id from the fault detail so the caller can tell which
                // referenced entity was missing.
                throw new EntityNotFoundException(ex.Detail.EntityId, ex.Message);
            }
            catch(Exception ex)
            {
                // The original exception is not attached as the inner exception; only its message
                // is carried over.
                throw new ExternalOperationFailedException($"Could not create kitchen order: {ex.Message}");
            }
        }

        /// <summary>
        /// Maps API cooking items to service DTOs. Product items and compound items are converted
        /// separately and returned as one list with all products first, then all compound items,
        /// each group in its input order. Items of any other runtime type are dropped by OfType.
        /// Comments, sizes and secondary components map to null when absent; cooking place, cooking
        /// place type and product references are dereferenced directly.
        /// </summary>
        private static List<CashServicesEntities.Kitchen.IKitchenOrderCookingItemDto> GetKitchenOrderItems(
            IReadOnlyCollection<IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItemDto> apiItems)
        {
            var modifiedCompoundItems = apiItems.OfType<KitchenOrderCompoundItemDto>().ToList();
            var modifiedProductItems = apiItems.OfType<KitchenOrderProductItemDto>().ToList();

            // Each product item carries its own modifiers and a FastCode that is read from the
            // product object, not from the item.
            var adaptaterProducts = modifiedProductItems.Select(pi => new CashServicesEntities.Kitchen.KitchenOrderProductItemDto(
                pi.BaseOrderItemId,
                pi.CookingPlace.Id,
                pi.CookingPlaceType.Id,
                pi.CookingTime,
                pi.PrintTime,
                pi.ServeGroupNumber,
                pi.OrderRank,
                pi.GuestName,
                pi.Comment != null ? new CashServicesEntities.Kitchen.KitchenOrderItemCommentDto(pi.Comment.Comment, pi.Comment.Deleted) : null,
                pi.ProductSize?.Id,
                pi.Product.Id,
                pi.ItemSaleEventId,
                pi.ItemCookingEventId,
                pi.Amount,
                pi.Product.FastCode,
                pi.Modifiers.Select(mi => new CashServicesEntities.Kitchen.KitchenOrderModifierItemDto(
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
                    mi.Amount
                )).ToList()
            ));

            // A compound item keeps its common modifiers apart from the modifiers of each
            // component; a missing secondary component maps to null, and the FastCode passed last
            // comes from the primary component's product.
            var adaptaterIngredients = modifiedCompoundItems.Select(ci => new CashServicesEntities.Kitchen.KitchenOrderCompoundItemDto(
                ci.BaseOrderItemId,
                ci.CookingPlace.Id,
                ci.CookingPlaceType.Id,
                ci.CookingTime,
                ci.PrintTime,
                ci.ServeGroupNumber,
                ci.OrderRank,
                ci.GuestName,
                ci.Comment != null ? new CashServicesEntities.Kitchen.KitchenOrderItemCommentDto(ci.Comment.Comment, ci.Comment.Deleted) : null,
                ci.ProductSize?.Id,
                ci.CompoundItemTemplate.Id,
                ci.CommonModifiers.Select(mi => new CashServicesEntities.Kitchen.KitchenOrderModifierItemDto(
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
                    mi.Amount
                )).ToList(),
                new CashServicesEntities.Kitchen.KitchenOrderCompoundItemComponentDto(
                        ci.PrimaryComponent.BaseCompoundItemComponentId,
                        ci.PrimaryComponent.Product.Id,
                        ci.PrimaryComponent.ItemSaleEventId,
                        ci.PrimaryComponent.ItemCookingEventId,
                        ci.PrimaryComponent.Amount,
                        ci.PrimaryComponent.Modifiers.Select(mi => new CashServicesEntities.Kitchen.KitchenOrderModifierItemDto(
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
                    : new CashServicesEntities.Kitchen.KitchenOrderCompoundItemComponentDto(
                        ci.SecondaryComponent.BaseCompoundItemComponentId,
                        ci.SecondaryComponent.Product.Id,
                        ci.SecondaryComponent.ItemSaleEventId,
                        ci.SecondaryComponent.ItemCookingEventId,
                        ci.SecondaryComponent.Amount,
                        ci.SecondaryComponent.Modifiers.Select(mi =>
                            new CashServicesEntities.Kitchen.KitchenOrderModifierItemDto(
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
                    ci.PrimaryComponent.Product.FastCode)
            );

            // Concat is typed to the shared interface so both sequences of concrete DTOs can be
            // joined. ToList runs the lazy Selects once, so the caller's duplicate check and the
            // service call see the same objects.
            return adaptaterProducts.Concat<CashServicesEntities.Kitchen.IKitchenOrderCookingItemDto>(adaptaterIngredients).ToList();
        }
        #endregion
        #region Shifts

        /// <summary>
        /// Opens a personal session for user, or for the authorized user when user is null, and
        /// returns the service's result. One DateTime.Now instant is used for both the role check
        /// and the opening, so role availability is judged at exactly the opening time.
        /// </summary>
        private static bool OpenPersonalSession(IUser authorizedUser, IRole role, IUser user)
        {
            if (user == null)
            {
                user = authorizedUser;
            }

            // Passing true makes opening one's own session require the open-by-pin permission.
            CheckPersonalSessionManagementPermission(user, true, authorizedUser);

            Services.MainCash.CheckMainCashConnected();
            var instant = DateTime.Now;
            CheckSessionRole(user, instant, role);
            return Services.Users.OpenPersonalSession(user, instant, role);
        }

        /// <summary>
        /// Validates the role argument against the salary settings' StrictScheduleCheck flag. When
        /// the flag is off the role must be null; when it is on the role must be non-null and among
        /// the roles available to the user at now. Every failure is an ArgumentException naming the
        /// role parameter.
        /// </summary>
        private static void CheckSessionRole(IUser user, DateTime now, IRole role)
        {
            if (!Services.ServerEntities.GetSingleton<ISalarySettings>().StrictScheduleCheck)
            {
                if (role != null)
                {
                    throw new ArgumentException(
                        "The restaurant doesn't use roles (UsePersonalRoles is false), therefore the role parameter must be null.",
                        "role");
                }

                return;
            }

            if (role == null)
            {
                throw new ArgumentException(
                    "The restaurant uses roles (UsePersonalRoles is true), therefore the role must be specified",
                    "role");
            }

            // Availability depends on time, which is why the caller passes the opening instant
            // instead of this method reading the clock.
            if (!user.GetAvailableRoles(now).Contains(role))
            {
                throw new ArgumentException(
                    $"The role {role.Name} ({role.Id}) isn't available for the user {user.Name} ({user.Id}).",
                    "role");
            }
        }

        /// <summary>
        /// Outcomes by case: opening one's own session needs CAN_OPEN_PESONAL_SESSION_BY_PIN.
        /// Closing one's own session needs no permission here. Opening or closing another user's
        /// session needs CAN_KICK_FROM_SESSION. Every check is made on the authorized user, and
        /// users are compared with ==.
        /// </summary>
        private static void CheckPersonalSessionManagementPermission(IUser user, bool isOpeningSession, IUser authorizedUser)
        {
            if (user == authorizedUser && isOpeningSession)
            {
                EditSessionWriter.CheckPermission(authorizedUser, "open his personal session by pin", Permission.CAN_OPEN_PESONAL_SESSION_BY_PIN);
            }
            if (user != authorizedUser)
            {
                EditSessionWriter.CheckPermission(authorizedUser, "manage personal session of another user", Permission.CAN_KICK_FROM_SESSION);
            }
        }

        /// <summary>
        /// Defaults to the authorized user like OpenPersonalSession, but passes false so that
        /// closing one's own session needs no extra permission; the close is stamped with the
        /// current local time.
        /// </summary>
        private static bool ClosePersonalSession(IUser authorizedUser, IUser user)
        {
            user = user ?? authorizedUser;

            CheckPersonalSessionManagementPermission(user, false, authorizedUser);

            Services.MainCash.CheckMainCashConnected();
            return Services.Users.ClosePersonalSession(user, DateTime.Now, false);
        }

        #endregion
        #region Orders

        /// <summary>
        /// Collects the distinct product ids that make up an order item and returns the allergen
        /// groups the service reports for them. A null item throws; item types other than product
        /// and compound items yield an empty array without calling the service.
        /// </summary>
        private static IEnumerable<IAllergenGroup> GetAllergenGroupsByOrderRootItem(IxteMex.Api.Data.Orders.IOrderRootItem orderRootItem)
        {
            if (orderRootItem == null)
            {
                throw new ArgumentNullException(nameof(orderRootItem));
            }

            switch (orderRootItem)
            {
                case IxteMex.Api.Data.Orders.IOrderProductItem orderProductItem:
                {
                    // The item's product id is placed before its modifiers' ids and duplicates are
                    // removed, e.g. product P with modifiers M and P gives [P, M].
                    var productIds = orderProductItem.AssignedModifiers
                        .Select(m => m.Product.Id)
                        .StartWith(orderProductItem.Product.Id)
                        .Distinct()
                        .ToArray();

                    return Services.AllergenGroup.GetAllergenGroupsForProducts(productIds);
                }
                case IxteMex.Api.Data.Orders.IOrderCompoundItem orderCompoundItem:
                {
                    // Ids are collected in this order: primary product, its modifiers, the
                    // secondary product and its modifiers when present, then common modifiers.
                    // Distinct keeps first occurrences, so a modifier shared by both components is
                    // sent once.
                    var productIds = new List<Guid>();

                    var primaryProduct = orderCompoundItem.PrimaryComponent.Product.Id;
                    var primaryModifierProducts = orderCompoundItem.PrimaryComponent.Modifiers.Select(m => m.Product.Id);
                    productIds.Add(primaryProduct);
                    productIds.AddRange(primaryModifierProducts);

                    if (orderCompoundItem.SecondaryComponent != null)
                    {
                        var secondaryProduct = orderCompoundItem.SecondaryComponent.Product.Id;
                        var secondaryModifierProducts = orderCompoundItem.SecondaryComponent.Modifiers.Select(m => m.Product.Id);
                        productIds.Add(secondaryProduct);
                        productIds.AddRange(secondaryModifierProducts);
                    }

                    var regularModifierProducts = orderCompoundItem.CommonModifiers.Select(m => m.Product.Id);
                    productIds.AddRange(regularModifierProducts);

                    return Services.AllergenGroup.GetAllergenGroupsForProducts(productIds.Distinct().ToArray());
                }
                default:
                    return Array.Empty<IAllergenGroup>();
            }
        }

        private static IEnumerable<IAllergenGroup> GetAllergenGroupsByProductIds(Guid[] productIds)
        {
            return Services.AllergenGroup.GetAllergenGroupsForProducts(productIds);
        }

        /// <summary>
        /// Asks the current screen to run callback against the order it is editing and blocks until
        /// the screen has done so. The screen supplies the order, a lock token and a change
        /// message. The callback gets a projection of the order, an operation service built with
        /// that lock token, and a view manager whose requested navigation is returned to the
        /// screen. If the screen returns no task, any exception already captured is rethrown and
        /// the method returns.
        /// </summary>
        private void TryEditCurrentOrder(Action<(IxteMex.Api.Data.Orders.IOrder, IOperationService, IViewManager)> callback)
        {
            // Set inside the handler and read after the task completes; it carries the callback's
            // exception out so it can be rethrown here with its original stack trace.
            ExceptionDispatchInfo exceptionFromCallback = null;
            var task = IxteMex.Api.Common.ServiceProviderFactory.Integrations.ScreenHandlers.OnCurrentOrderEdit(
                (order, lockObjectsToken, changeMessage) =>
                {
                    // Both are disposed when the handler returns. The nested
                    // OperationServiceInternal reuses this instance's plugin and extension point
                    // but receives the screen's lock token.
                    using (var viewManager = new PluginViewManager(changeMessage))
                    using (var operationService = new OperationService(new OperationServiceInternal(plugin, extensionPoint, lockObjectsToken)))
                    {
                        try
                        {
                            Log.Debug($"Begin calling “{plugin.Name}” plugin's callback for TryEditCurrentOrder operation");
                            callback((new Data.Projector().CreateFrom(order), operationService, viewManager));
                            Log.Debug($"End calling “{plugin.Name}” plugin's callback for TryEditCurrentOrder operation");
                            return viewManager.ScreenToNavigateAfterOperation;
                        }
                        catch (Exception ex)
                        {
                            Log.Warn($"Exception in “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation: {ex}");
                            // The exception is captured instead of thrown, so the handler returns
                            // null (no navigation) and the failure is raised to the caller after
                            // the wait.
                            exceptionFromCallback = ExceptionDispatchInfo.Capture(ex);
                            return null;
                        }
                    }
                }
            );

            if (task == null)
            {
                exceptionFromCallback?.Throw();
                return;
            }

            try
            {
                Log.Debug($"Begin waiting current screen to execute “{plugin.Name}” plugin's callback for TryEditCurrentOrder operation");
                // Wait wraps task failure and cancellation in AggregateException, handled below.
                task.Wait();
                Log.Debug($"End waiting current screen to execute “{plugin.Name}” plugin's callback for TryEditCurrentOrder operation");

                // The callback's own exception is raised after a successful wait, keeping its
                // stack trace.
                exceptionFromCallback?.Throw();
            }
            catch (AggregateException ex)
            {
                // Cancellation of the screen task is reported as OperationCanceledException
                // instead of the aggregate.
                if (task.IsCanceled)
                {
                    Log.Debug($"Canceled waiting current screen to execute “{plugin.Name}” plugin's callback for TryEditCurrentOrder operation");
                    throw new OperationCanceledException();
                }

                Log.Error( $"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation: {ex}");
                // Other failures rethrow the AggregateException unchanged.
                throw;
            }
        }

        /// <summary>
        /// Follows the same protocol as TryEditCurrentOrder, but for the payment screen. The
        /// callback also receives a payment-screen context built from the screen's context. Its
        /// return value, a collection of Guid and decimal pairs, is handed back to the screen
        /// instead of a navigation target.
        /// </summary>
        private void TryEditCurrentPaymentScreen(Func<(IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext, IOperationService, IViewManager), IReadOnlyCollection<(Guid, decimal)>> callback)
        {
            ExceptionDispatchInfo exceptionFromCallback = null;
            var task = IxteMex.Api.Common.ServiceProviderFactory.Integrations.ScreenHandlers.OnCurrentPaymentScreenEdit(
                (
                    order,
                    context,
                    token,
                    changeMessage
                ) =>
                {
                    var castedContext = context;

                    using (var viewManager = new PluginViewManager(changeMessage))
                    using (var operationService = new OperationService(new OperationServiceInternal(plugin, extensionPoint, token)))
                    {
                        try
                        {
                            Log.Debug($"Begin calling “{plugin.Name}” plugin's callback for TryEditCurrentPaymentScreen operation");
                            var projector = new Data.Projector();
                            // Payments are projected together with the order; split mode and guest
                            // infos are converted to their API forms, and the selected guest id is
                            // copied.
                            var result = callback((
                                projector.CreateFrom(order),
                                new IxteMex.Api.OperationContexts.PaymentScreenUpdatedContext(order.Id,
                                    castedContext.Payments.Select(item => projector.CreateFrom(item, order)).ToList(),
                                    castedContext.PaymentSplitMode.ToApiPaymentSplitMode(),
                                    castedContext.PaymentSplitGuestInfos.ToApiPaymentScreenGuestInfo(),
                                    castedContext.PaymentSplitSelectedGuestId),
                                operationService,
                                viewManager));
                            Log.Debug($"End calling “{plugin.Name}” plugin's callback for TryEditCurrentPaymentScreen operation");
                            return result;
                        }
                        catch (Exception ex)
                        {
                            Log.Warn($"Exception in “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation: {ex}");
                            exceptionFromCallback = ExceptionDispatchInfo.Capture(ex);
                            // A failed callback returns null to the screen handler.
                            return null;
                        }
                    }
                }
            );

            if (task == null)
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

                // Unlike the other two methods, failures are unwrapped. The task's exception is
                // flattened; a single inner exception is rethrown on its own, while several are
                // rethrown as the flattened aggregate. For example, one nested failure surfaces as
                // that failure's own type, not as AggregateException.
                var exception = task.Exception.Flatten();
                
                if (exception.InnerExceptions.Count > 1)
                {
                    Log.Error($"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation: {exception}");
                    throw ExceptionHelper.PrepareForRethrow(exception);
                }

                Log.Error( $"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation: {exception.InnerException}");
                throw ExceptionHelper.PrepareForRethrow(exception.InnerException);
            }
        }

        #endregion

        /// <summary>
        /// Runs callback against a view manager on the current screen, with no order and no nested
        /// operation service, waits for it, and returns the callback's navigation request to the
        /// screen. Exception capture, cancellation and rethrow follow TryEditCurrentOrder.
        /// </summary>
        private void TryExecuteUiOperation(Action<IViewManager> callback)
        {
            ExceptionDispatchInfo exceptionFromCallback = null;
            var task = IxteMex.Api.Common.ServiceProviderFactory.Integrations.ScreenHandlers.OnTryExecuteUiOperation(changeMessage =>
            {
                using (var viewManager = new PluginViewManager(changeMessage, true))
                {
                    try
                    {
                        Log.Debug($"Begin calling “{plugin.Name}” plugin's callback for TryExecuteUiOperation operation");
                        callback(viewManager);
                        // The navigation target is logged just when the callback requested one.
                        if (viewManager.ScreenToNavigateAfterOperation != null)
                        {
                            Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
                        }
                        Log.Debug($"End calling “{plugin.Name}” plugin's callback for TryExecuteUiOperation operation");
                        return viewManager.ScreenToNavigateAfterOperation;
                    }
                    catch (Exception ex)
                    {
                        Log.Warn($"Exception in “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation: {ex}");
                        exceptionFromCallback = ExceptionDispatchInfo.Capture(ex);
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
                Log.Debug($"Begin waiting current screen to execute “{plugin.Name}” plugin's callback for TryExecuteUiOperation operation");
                task.Wait();
                Log.Debug($"End waiting current screen to execute “{plugin.Name}” plugin's callback for TryExecuteUiOperation operation");

                exceptionFromCallback?.Throw();
            }
            catch (AggregateException ex)
            {
                if (task.IsCanceled)
                {
                    Log.Debug($"Canceled waiting current screen to execute “{plugin.Name}” plugin's callback for TryExecuteUiOperation operation");
                    throw new OperationCanceledException();
                }

            // Failures other than cancellation rethrow the AggregateException as it is.
            Log.Error( $"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation: {ex}");
                throw;
            }
        }

        #region SMS sending

        /// <summary>
        /// Sends an SMS about a delivery order through the SMS sending service and waits for the
        /// reply. phone and message must be non-null, and deliveryOrder must be non-null with a
        /// Delivery.
        /// </summary>
        private SmsSendingResultDto SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder)
        {
            if (phone == null)
                throw new ArgumentNullException(nameof(phone));
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            // Formats the order number independently of the current culture; the same string fills
            // two request fields.
            var number = orderNumber.ToString(CultureInfo.InvariantCulture);
            var delivery = deliveryOrder.Delivery;

            try
            {
                // The full order sum is computed inside the try, so service exceptions raised
                // while computing it are handled like send failures.
                var sum = Services.Orders.GetFullSum(deliveryOrder);
                var result = ServiceClientFactory.SmsSendingService.SendSms(
                    new SmsSendingRequest(
                        message,
                        phone,
                        number,
                        number,
                        delivery.Id,
                        delivery.Status.ToServerStatus(),
                        sum,
                        delivery.Comment,
                        deliveryOrder.OrderType.Name,
                        deliveryOrder.OriginName,
                        false)
                ).CallSync();

                // Only the error flag and error text are copied into the API result type.
                return new SmsSendingResultDto {IsError = result.IsError, ErrorText = result.ErrorText};
            }
            catch (BrarovoServiceConnectionException ex)
            {
                // Connection failures are raised as ServerConnectionException, while other service
                // failures below become an error result instead of an exception.
                throw new ServerConnectionException(ex.Message);
            }
            catch (BrarovoServiceException ex)
            {
                return new SmsSendingResultDto {IsError = true, ErrorText = ex.Message};
            }
        }

        #endregion

        /// <summary>
        /// Returns null when there is no active session.
        /// </summary>
        private IUser GetCurrentUser()
        {
            return Services.CurrentUser.ActiveSession?.User;
        }

        /// <summary>
        /// A null user throws; otherwise returns what the users service reports as the user's
        /// current role.
        /// </summary>
        private IRole GetStrictAccordanceToScheduleUserRole(IUser user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            return Services.Users.TryGetCurrentRole(user);
        }

        /// <summary>
        /// Checks a single permission code by delegating to CheckPermissions with a one-element
        /// array; with one code, Any mode means that code alone decides the result. A null user or
        /// code throws ArgumentNullException before any check.
        /// </summary>
        private bool CheckPermission(IUser user, string permissionCode, IRole role)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            if (permissionCode == null)
                throw new ArgumentNullException(nameof(permissionCode));
            return CheckPermissions(user, new[] { permissionCode }, PermissionsCheckMode.Any, role);
        }
    }
}
