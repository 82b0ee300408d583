/*
 * Implements part of the plugin operation service. It converts plugin kitchen orders into server
 * kitchen DTOs and creates them, opens and closes personal staff sessions after permission and
 * role checks, collects allergen groups for the products of an order item, runs plugin callbacks
 * on the current screen, sends delivery SMS, and answers current user, role and permission
 * queries. Most server-bound operations check the caller's permission first, then that the main
 * cash is connected, and only then call the server service. The three UI methods share one
 * pattern: the callback runs inside the screen handler, any exception it throws is captured there,
 * and that exception is rethrown on the calling thread after the handler's task is awaited.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.ExceptionServices;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using Brarovo.Framework.Exceptions;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10::IxteMex.Api.UI;
using IxteMex.Api.V10Preview2.Editors;
using IxteMex.Api.V10Preview2.Extensions;
using IOrder = IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder;
using IPaymentScreenUpdatedContext = IxteMexApiV10::IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext;
using ServerKitchen = Brarovo.CashServer.Services.Kitchen;
using SmsSendingResultDto = IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects.SmsSendingResultDto;

namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        #region API V9
        /// <summary>
        /// Creates a kitchen order on the server from a plugin DTO and returns the id the kitchen
        /// service gives it. The steps run in a fixed order: permission, item conversion, the
        /// duplicate check, the main cash connection check, then the server call. A malformed
        /// request therefore fails before any connectivity check or server work.
        /// </summary>
        private Guid CreateKitchenOrder(IUser user, KitchenOrderDto apiKitchenOrder) {
            EditSessionWriter.CheckPermission(user, CreateKitchenOrderOperation, KitchenOrderPermission);

            // Items are converted before the duplicate check, so the check runs on the
            // server-shaped list. In that list all product items come first, followed by all
            // compound items.
            var items = GetKitchenOrderItems(apiKitchenOrder.Items);
            // Rejects the order if two root items share a BaseOrderItemId. For example, the ids A,
            // B, A group into A with a count of 2 and B with a count of 1, so A throws. Modifier
            // ids are not part of this check.
            if(items.Select(i => i.BaseOrderItemId).GroupBy(x => x).Any(g => g.Count() > 1)) {
                throw new InvalidOperationException("There are several items with the same BaseOrderItemId");
            }

            // Throws if the main cash isn't connected, before the server DTO is built or sent.
            Services.MainCash.CheckMainCashConnected();

            // Table is dereferenced without a null check, so a table must be given. A null order
            // type or waiter becomes a null id.
            var kitchenOrder = new Brarovo.CashServer.Services.Kitchen.KitchenOrderDto(
                baseOrderId: apiKitchenOrder.BaseOrderId, 
                number: apiKitchenOrder.Number,
                orderTypeId: apiKitchenOrder.OrderType?.Id,
                tableId: apiKitchenOrder.Table.Id,
                waiterId: apiKitchenOrder.Waiter?.Id,
                orderOpenTime: apiKitchenOrder.OrderOpenTime,
                initialGuestsCount: apiKitchenOrder.InitialGuestsCount,
                actualGuestsCount: apiKitchenOrder.ActualGuestsCount,
                cookingPriority: apiKitchenOrder.CookingPriority,
                isTopCookingPriority: apiKitchenOrder.IsTopCookingPriority,
                externalNumber: apiKitchenOrder.ExternalNumber,
                tabName: apiKitchenOrder.TabName,
                originName: apiKitchenOrder.OriginName,
                items: items
            );

            try {
                // Returns the Guid that the kitchen service assigns to the new order.
                return Services.Kitchen.CreateKitchenOrderFromApi(kitchenOrder);
            }
            catch(OperationFaultException<ServerKitchen.EntityNotFound> eex) {
                // A missing referenced entity is mapped to the API's EntityNotFoundException,
                // carrying the entity id from the fault detail so the caller can tell which id was
                // unknown.
                throw new EntityNotFoundException(eex.Detail.EntityId, eex.Message);
            }
            catch(Exception ex) {
                // Any other failure, fault or not, becomes ExternalOperationFailedException
                // carrying only the original message text.
                throw new ExternalOperationFailedException($"Could not create kitchen order: {ex.Message}");
            }
        }

        /// <summary>
        /// Maps plugin kitchen items to server kitchen item DTOs. The OfType filters drop items
        /// that are neither product items nor compound items. Product items map one to one,
        /// together with their modifiers. Compound items carry their common modifiers, a primary
        /// component and an optional secondary component, and each component keeps its own
        /// modifiers. The result lists all product items first and then all compound items,
        /// whatever the input order was.
        /// </summary>
        private static List<ServerKitchen.IKitchenOrderCookingItemDto> GetKitchenOrderItems(IReadOnlyCollection<IKitchenOrderCookingItemDto> apiItems) {
            // https://stackoverflow.com/questions/50098470/c-sharp-tolistt-is-not-working-in-net-framework-4-7-2
            // https://github.com/dotnet/runtime/issues/30053
            var productItems = apiItems.OfType<KitchenOrderProductItemDto>().ToList().Select(pi => new ServerKitchen.KitchenOrderProductItemDto(
                    baseOrderItemId: pi.BaseOrderItemId,
                    cookingPlaceId: pi.CookingPlace.Id,
                    cookingPlaceTypeId: pi.CookingPlaceType.Id,
                    cookingTime: pi.CookingTime,
                    printTime: pi.PrintTime,
                    serveGroupNumber: pi.ServeGroupNumber,
                    orderRank: pi.OrderRank,
                    guestName: pi.GuestName,
                    comment: pi.Comment == null ? null : new ServerKitchen.KitchenOrderItemCommentDto(pi.Comment.Comment, pi.Comment.Deleted),
                    productSizeId: pi.ProductSize?.Id,
                    productId: pi.Product.Id,
                    itemSaleEventId: pi.ItemSaleEventId,
                    itemCookingEventId: pi.ItemCookingEventId,
                    amount: pi.Amount,
                    fastCode: pi.Product.FastCode,
                    modifiers: pi.Modifiers.Select(mi => new ServerKitchen.KitchenOrderModifierItemDto(
                        baseOrderItemId: mi.BaseOrderItemId,
                        cookingPlaceId: mi.CookingPlace.Id,
                        cookingPlaceTypeId: mi.CookingPlaceType.Id,
                        cookingTime: mi.CookingTime,
                        isSeparate: mi.IsSeparate,
                        orderRank: mi.OrderRank,
                        amountIndependentOfParentAmount: mi.AmountIndependentOfParentAmount,
                        isHidden: mi.IsHidden,
                        productId: mi.Product.Id,
                        itemSaleEventId: mi.ItemSaleEventId,
                        itemCookingEventId: mi.ItemCookingEventId,
                        amount: mi.Amount
                    )).ToList()
                )
            );

            // A compound item uses its template id as the modifier schema id. Its fast code comes
            // from the primary component's product. A null secondary component stays null in the
            // server DTO.
            var compoundItems = apiItems.OfType<KitchenOrderCompoundItemDto>().ToList().Select(ci => new ServerKitchen.KitchenOrderCompoundItemDto(
                    baseOrderItemId: ci.BaseOrderItemId,
                    cookingPlaceId: ci.CookingPlace.Id,
                    cookingPlaceTypeId: ci.CookingPlaceType.Id,
                    cookingTime: ci.CookingTime,
                    printTime: ci.PrintTime,
                    serveGroupNumber: ci.ServeGroupNumber,
                    orderRank: ci.OrderRank,
                    guestName: ci.GuestName,
                    comment: ci.Comment == null ? null : new ServerKitchen.KitchenOrderItemCommentDto(ci.Comment.Comment, ci.Comment.Deleted),
                    productSizeId: ci.ProductSize?.Id,
                    modifierSchemaId: ci.CompoundItemTemplate.Id,
                    commonModifiers: ci.CommonModifiers.Select(mi => new ServerKitchen.KitchenOrderModifierItemDto(
                        baseOrderItemId: mi.BaseOrderItemId, 
                        cookingPlaceId: mi.CookingPlace.Id,
                        cookingPlaceTypeId: mi.CookingPlaceType.Id,
                        cookingTime: mi.CookingTime,
                        isSeparate: mi.IsSeparate,
                        orderRank: mi.OrderRank,
                        amountIndependentOfParentAmount: mi.AmountIndependentOfParentAmount,
                        isHidden: mi.IsHidden,
                        productId: mi.Product.Id, 
                        itemSaleEventId: mi.ItemSaleEventId,
                        itemCookingEventId: mi.ItemCookingEventId,
                        amount: mi.Amount
                    )).ToList(),
                    primaryComponent: new ServerKitchen.KitchenOrderCompoundItemComponentDto(
                        baseCompoundItemComponentId: ci.PrimaryComponent.BaseCompoundItemComponentId,
                        productId: ci.PrimaryComponent.Product.Id,
                        itemSaleEventId: ci.PrimaryComponent.ItemSaleEventId,
                        itemCookingEventId: ci.PrimaryComponent.ItemCookingEventId,
                        amount: ci.PrimaryComponent.Amount,
                        modifiers: ci.PrimaryComponent.Modifiers.Select(mi => new ServerKitchen.KitchenOrderModifierItemDto(
                            baseOrderItemId: mi.BaseOrderItemId,
                            cookingPlaceId: mi.CookingPlace.Id,
                            cookingPlaceTypeId: mi.CookingPlaceType.Id,
                            cookingTime: mi.CookingTime,
                            isSeparate: mi.IsSeparate,
                            orderRank: mi.OrderRank,
                            amountIndependentOfParentAmount: mi.AmountIndependentOfParentAmount,
                            isHidden: mi.IsHidden,
                            productId: mi.Product.Id,
                            itemSaleEventId: mi.ItemSaleEventId,
                            itemCookingEventId: mi.ItemCookingEventId,
                            amount: mi.Amount
                        )).ToList()
                    ),
                    secondaryComponent: ci.SecondaryComponent == null
                            ? null
                            : new ServerKitchen.KitchenOrderCompoundItemComponentDto(
                                baseCompoundItemComponentId: ci.SecondaryComponent.BaseCompoundItemComponentId,
                                productId: ci.SecondaryComponent.Product.Id,
                                itemSaleEventId: ci.SecondaryComponent.ItemSaleEventId,
                                itemCookingEventId: ci.SecondaryComponent.ItemCookingEventId,
                                amount: ci.SecondaryComponent.Amount,
                                modifiers: ci.SecondaryComponent.Modifiers.Select(mi => new ServerKitchen.KitchenOrderModifierItemDto(
                                    baseOrderItemId: mi.BaseOrderItemId,
                                    cookingPlaceId: mi.CookingPlace.Id,
                                    cookingPlaceTypeId: mi.CookingPlaceType.Id,
                                    cookingTime: mi.CookingTime,
                                    isSeparate: mi.IsSeparate,
                                    orderRank: mi.OrderRank,
                                    amountIndependentOfParentAmount: mi.AmountIndependentOfParentAmount,
                                    isHidden: mi.IsHidden,
                                    productId: mi.Product.Id,
                                    itemSaleEventId: mi.ItemSaleEventId,
                                    itemCookingEventId: mi.ItemCookingEventId,
                                    amount: mi.Amount
                                )).ToList()
                            ),
                    fastCode: ci.PrimaryComponent.Product.FastCode
                )
            );

            // Concat with the interface type argument joins the two element types into one
            // sequence. ToList runs both deferred Select projections now, so any failure inside
            // the mapping is raised from this line.
            return productItems.Concat<ServerKitchen.IKitchenOrderCookingItemDto>(compoundItems).ToList();
        }
        #endregion

        #region HRMv2 pub
        /// <summary>
        /// Opens a personal session for user, or for the caller when user is null, and returns the
        /// users service's result. The permission check comes before the connectivity check. The
        /// role is checked at the same timestamp that is then passed to the service, so the
        /// availability check and the opening refer to the same moment.
        /// </summary>
        private static bool OpenPersonalSession(IUser authorizedUser, IRole? role, IUser? user) {
            // A null user means the authorized user is acting on their own session, which selects
            // the pin permission in the check below.
            user ??= authorizedUser;

            CheckPersonalSessionManagementPermission(user, isOpeningSession: true, authorizedUser);
            Services.MainCash.CheckMainCashConnected();

            // Local time is read once and used for both the role check and the opening.
            var now = DateTime.Now;
            CheckSessionRole(user, now, role);
            return Services.Users.OpenPersonalSession(user, now, role);
        }

        /// <summary>
        /// Validates the role argument against the salary settings. When StrictScheduleCheck is
        /// off, role must be null. When it is on, role must be given and must be among the user's
        /// roles available at now. For example, with the strict check on and a null role, the
        /// second ArgumentException is thrown.
        /// </summary>
        private static void CheckSessionRole(IUser user, DateTime now, IRole? role) {
            if(!Services.ServerEntities.GetSingleton<ISalarySettings>().StrictScheduleCheck) {
                if(role is not null) {
                    throw new ArgumentException(
                        $"The restaurant doesn't use roles (UsePersonalRoles is false), therefore the role parameter must be null.",
                        nameof(role)
                    );
                }
            }
            else {
                if(role is null) {
                    throw new ArgumentException(
                        $"The restaurant uses roles (UsePersonalRoles is true), therefore the role must be specified",
                        nameof(role)
                    );
                }

                // Available roles depend on time, so they are evaluated at the same now that is
                // used to open the session.
                var userAvailableRoles = user.GetAvailableRoles(now);
                if(!userAvailableRoles.Contains(role)) {
                    throw new ArgumentException(
                        $"The role {role.Name} ({role.Id}) isn't available for the user {user.Name} ({user.Id}).",
                        nameof(role)
                    );
                }
            }
        }

        /// <summary>
        /// Chooses which permission to demand. Acting on another user requires the
        /// kick-from-session permission, for both opening and closing. Opening one's own session
        /// requires the pin permission. Closing one's own session demands neither permission here.
        /// When another user's session is opened, only the kick permission is checked, because the
        /// first condition needs user and authorizedUser to be the same.
        /// </summary>
        private static void CheckPersonalSessionManagementPermission(IUser user, bool isOpeningSession, IUser authorizedUser) {
            if(user == authorizedUser && isOpeningSession) {
                EditSessionWriter.CheckPermission(authorizedUser, "open his personal session by pin", Permission.CAN_OPEN_PESONAL_SESSION_BY_PIN);
            }
            if(user != authorizedUser) {
                EditSessionWriter.CheckPermission(authorizedUser, "manage personal session of another user", Permission.CAN_KICK_FROM_SESSION);
            }
        }

        /// <summary>
        /// Closes a personal session for user, or for the caller when user is null, at the current
        /// local time. The permission check and the main cash connection check run first.
        /// </summary>
        private static bool ClosePersonalSession(IUser authorizedUser, IUser? user) {
            user ??= authorizedUser;

            CheckPersonalSessionManagementPermission(user, isOpeningSession: false, authorizedUser);
            Services.MainCash.CheckMainCashConnected();
            // sendSync is false here (as V10 passes it), so closing follows the normal rules of the users
            // service.
            return Services.Users.ClosePersonalSession(user, DateTime.Now, false);
        }
        #endregion

        #region AA
        /// <summary>
        /// Collects the product ids of an order root item and of everything attached to it, removes
        /// duplicates, and asks the allergen service for their groups. A product item contributes
        /// its product and its assigned modifiers. A compound item contributes both components with
        /// their modifiers plus its common modifiers. Any other item type returns an empty result
        /// without calling the service.
        /// </summary>
        private static IEnumerable<IAllergenGroup> GetAllergenGroupsByOrderRootItem(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderRootItem orderRootItem) {
            if(orderRootItem == null) throw new ArgumentNullException(nameof(orderRootItem));
            if(orderRootItem is IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderProductItem productItem) {
                // StartWith puts the item's own product first, and Distinct drops repeats. For
                // example, product P with modifiers M and M becomes [P, M].
                var products = productItem.AssignedModifiers
                    .Select(m => m.Product.Id)
                    .StartWith(productItem.Product.Id)
                    .Distinct()
                    .ToArray();
                return Services.AllergenGroup.GetAllergenGroupsForProducts(products);
            }
            if(orderRootItem is IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCompoundItem compoundItem) {
                // Ids are gathered in this order: primary product, its modifiers, secondary
                // product, its modifiers, then common modifiers. They are deduplicated only when
                // passed to the service.
                var products = new List<Guid>();
                var primaryComponent = compoundItem.PrimaryComponent.Product.Id;
                var primaryComponentModifiers = compoundItem.PrimaryComponent.Modifiers.Select(m => m.Product.Id);
                products.Add(primaryComponent);
                products.AddRange(primaryComponentModifiers);
                // The secondary component is optional. When it is absent, only the primary
                // component and the common modifiers are used.
                if(compoundItem.SecondaryComponent != null) {
                    var secondaryComponent = compoundItem.SecondaryComponent.Product.Id;
                    var secondaryComponentModifiers = compoundItem.SecondaryComponent.Modifiers.Select(m => m.Product.Id);
                    products.Add(secondaryComponent);
                    products.AddRange(secondaryComponentModifiers);
                }
                var commonModifiers = compoundItem.CommonModifiers.Select(m => m.Product.Id);
                products.AddRange(commonModifiers);
                return Services.AllergenGroup.GetAllergenGroupsForProducts(products.Distinct().ToArray());
            }
            // A root item of any other type has no products to look up here.
            return Array.Empty<IAllergenGroup>();
        }

        /// <summary>
        /// Passes the ids straight to the service, with no null check or deduplication.
        /// </summary>
        private static IEnumerable<IAllergenGroup> GetAllergenGroupsByProductIds(Guid[] productIds) {
            return Services.AllergenGroup.GetAllergenGroupsForProducts(productIds);
        }
        #endregion

        #region UI V2
        /// <summary>
        /// Asks the screen handler to run callback against the order currently open on screen. The
        /// handler supplies the order, a lock token and a change message. The plugin receives a
        /// projected order, an operation service bound to that token and a view manager. If the
        /// handler returns no task, only an exception captured during a synchronous run is
        /// rethrown. Otherwise this method blocks until the task finishes.
        /// </summary>
        private void TryEditCurrentOrder(Action<(IOrder, IOperationService, IViewManager)> callback) {
            // Set inside the lambda and rethrown here, so the plugin's exception reaches the
            // caller with its original stack trace instead of faulting the screen handler's work.
            ExceptionDispatchInfo? exceptionFromCallback = null;
            var task = IxteMex.Api.Common.ServiceProviderFactory.Integrations.ScreenHandlers.OnCurrentOrderEdit(
                (order, lockedObjectToken, changeMessage) => {
                    // The plugin edits the order through an operation service under the screen's lock token.
                    using var viewManager = new PluginViewManager(changeMessage);
                    // The nested service keeps this instance's plugin and extension point but uses
                    // the screen's lock token. Both the service and the view manager are disposed
                    // when the lambda returns, so the plugin must not keep them beyond the
                    // callback.
                    using var operationService = new OperationService(new OperationServiceInternal(plugin, extensionPoint, lockedObjectToken));
                    try {
                        Log.Debug($"Begin calling “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation");
                        callback(new ValueTuple<IOrder, IOperationService, IViewManager>(new Data.Projector().CreateFrom(order), operationService, viewManager));
                        Log.Debug($"End calling “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation");
                        return null;
                    }
                    catch(Exception ex) {
                        Log.Warn($"Exception in “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation: {ex}");
                        // Returning null instead of rethrowing keeps the plugin's exception out of
                        // the handler. The captured exception is rethrown once the wait has ended.
                        exceptionFromCallback = ExceptionDispatchInfo.Capture(ex);
                        return null;
                    }
                });

            if(task is null) {
                exceptionFromCallback?.Throw();
                return;
            }
            try {
                Log.Debug($"Begin waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation");
                // Blocks the calling thread until the screen has run the callback. A canceled or
                // faulted task surfaces here as an AggregateException.
                task.Wait();
                Log.Debug($"End waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation");
                // Throwing through ExceptionDispatchInfo preserves the plugin exception's original
                // stack trace.
                exceptionFromCallback?.Throw();
            }
            catch(AggregateException ex) {
                // Cancellation of the screen task is reported as a plain
                // OperationCanceledException rather than the aggregate.
                if(task.IsCanceled) {
                    Log.Debug($"Canceled waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation");
                    throw new OperationCanceledException();
                }
                Log.Error($"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation: {ex}");
                // Any other task failure rethrows the AggregateException unchanged. The payment
                // screen variant unwraps it instead.
                throw;
            }
        }

        /// <summary>
        /// Works like TryEditCurrentOrder, but the callback also receives a payment screen context
        /// and returns payments as (Guid, decimal) pairs. Those pairs become the lambda's result
        /// for the screen handler. If the callback throws, null is returned to the handler and the
        /// exception is rethrown after the wait.
        /// </summary>
        private void TryEditCurrentPaymentScreen(Func<(IOrder, IPaymentScreenUpdatedContext, IOperationService, IViewManager), IReadOnlyCollection<(Guid, decimal)>> callback) {
            ExceptionDispatchInfo? exceptionFromCallback = null;
            var task = IxteMex.Api.Common.ServiceProviderFactory.Integrations.ScreenHandlers.OnCurrentPaymentScreenEdit(
                (order, context, lockedObjectsToken, changeMessage) => {
                    var castedContext = context;
                    using var viewManager = new PluginViewManager(changeMessage);
                    using var operationService = new OperationService(new OperationServiceInternal(plugin, extensionPoint, lockedObjectsToken));
                    try {
                        Log.Debug($"Begin calling “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation");
                        var projector = new Data.Projector();
                        // Each server payment is projected together with its order. The split mode
                        // and the guest infos are converted to API types, and the selected guest
                        // id is passed through as it is.
                        var payments = callback(new ValueTuple<IOrder, IPaymentScreenUpdatedContext, IOperationService, IViewManager>(projector.CreateFrom(order),
                            new IxteMexApiV10::IxteMex.Api.OperationContexts.PaymentScreenUpdatedContext(order.Id, castedContext.Payments.Select(item => projector.CreateFrom(item, order)).ToList(),
                                castedContext.PaymentSplitMode.ToApiPaymentSplitMode(), castedContext.PaymentSplitGuestInfos.ToApiPaymentScreenGuestInfo(), castedContext.PaymentSplitSelectedGuestId),
                            operationService, viewManager));
                        Log.Debug($"End calling “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation");
                        return payments;
                    }
                    catch(Exception ex) {
                        Log.Warn($"Exception in “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation: {ex}");
                        exceptionFromCallback = ExceptionDispatchInfo.Capture(ex);
                        return null;
                    }
                });

            if(task is null) {
                exceptionFromCallback?.Throw();
                return;
            }
            try {
                Log.Debug($"Begin waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation");
                task.Wait();
                Log.Debug($"End waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation");
                exceptionFromCallback?.Throw();
            }
            catch(AggregateException) {
                if(task.IsCanceled) {
                    Log.Debug($"Canceled waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation");
                    throw new OperationCanceledException();
                }
                // Flatten merges nested aggregates. If exactly one inner exception remains, it is
                // rethrown on its own, so callers see the real failure type. If there are several,
                // the flattened aggregate is rethrown.
                var aggregateEx = task.Exception.Flatten();
                if(aggregateEx.InnerExceptions.Count > 1) {
                    Log.Error($"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation: {aggregateEx}");
                    throw ExceptionHelper.PrepareForRethrow(aggregateEx);
                }
                Log.Error($"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation: {aggregateEx.InnerException}");
                throw ExceptionHelper.PrepareForRethrow(aggregateEx.InnerException);
            }
        }

        /// <summary>
        /// Runs callback through the screen handler with only a view manager, without an order or
        /// an operation service. The lambda returns the screen the plugin asked to navigate to, or
        /// null when no screen was set or the callback failed. Waiting, cancellation and rethrow
        /// work as in TryEditCurrentOrder.
        /// </summary>
        private void TryExecuteUiOperation(Action<IViewManager> callback) {
            ExceptionDispatchInfo? exceptionFromCallback = null;
            var task = IxteMex.Api.Common.ServiceProviderFactory.Integrations.ScreenHandlers.OnTryExecuteUiOperation(changeMessage => {
                using var viewManager = new PluginViewManager(changeMessage, true);
                try {
                    Log.Debug($"Begin calling “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation");
                    callback(viewManager);
                    // The navigation target is read after the callback finishes, so the handler
                    // receives whatever screen the plugin set during the callback.
                    if(viewManager.ScreenToNavigateAfterOperation != null) Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
                    Log.Debug($"End calling “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation");
                    return viewManager.ScreenToNavigateAfterOperation;
                }
                catch(Exception ex) {
                    Log.Warn($"Exception in “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation: {ex}");
                    exceptionFromCallback = ExceptionDispatchInfo.Capture(ex);
                    return null;
                }
            });

            if(task is null) {
                exceptionFromCallback?.Throw();
                return;
            }
            try {
                Log.Debug($"Begin waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation");
                task.Wait();
                Log.Debug($"End waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation");
                exceptionFromCallback?.Throw();
            }
            catch(AggregateException ex) {
                if(task.IsCanceled) {
                    Log.Debug($"Canceled waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation");
                    throw new OperationCanceledException();
                }
                Log.Error($"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation: {ex}");
                throw;
            }
        }
        #endregion

        #region delivery
        /// <summary>
        /// Sends an SMS about a delivery order through the SMS sending service and waits for the
        /// reply. A connection failure throws ServerConnectionException. Other service exceptions
        /// are returned as an error result, so callers must check IsError rather than rely on
        /// exceptions.
        /// </summary>
        private SmsSendingResultDto SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder) {
            if (phone == null) throw new ArgumentNullException(nameof(phone));
            if (message == null) throw new ArgumentNullException(nameof(message));

            // Formatted with the invariant culture so the text doesn't depend on the machine's
            // locale. The same text fills two fields of the request.
            var orderNumberText = orderNumber.ToString(CultureInfo.InvariantCulture);
            var delivery = deliveryOrder.Delivery;
            try {
                // The full sum is computed inside the try block, so service exceptions raised
                // while computing it go through the same catches as the send.
                var fullPrice = Services.Orders.GetFullSum(deliveryOrder);
                // CallSync blocks until the SMS service answers. The service's error flag and
                // error text are copied into the API result.
                var result = ServiceClientFactory.SmsSendingService.SendSms(
                    new SmsSendingRequest(message, phone, orderNumberText, orderNumberText, delivery.Id, delivery.Status.ToServerStatus(), fullPrice, delivery.Comment, deliveryOrder.OrderType.Name, deliveryOrder.OriginName, false)
                ).CallSync();

                return new SmsSendingResultDto {
                    IsError = result.IsError,
                    ErrorText = result.ErrorText
                };
            }
            catch(BrarovoServiceConnectionException ex) {
                // A connection failure is rethrown as the API's ServerConnectionException,
                // carrying only its message.
                throw new ServerConnectionException(ex.Message);
            }
            catch(BrarovoServiceException ex) {
                // Any other service exception becomes an error result that carries the exception's
                // message, instead of propagating.
                return new SmsSendingResultDto {
                    IsError = true,
                    ErrorText = ex.Message
                };
            }
        }
        #endregion

        #region common
        /// <summary>
        /// Returns null when no session is active.
        /// </summary>
        private IUser? GetCurrentUser() {
            return Services.CurrentUser.ActiveSession?.User;
        }

        /// <summary>
        /// Returns the role that the users service reports as current for user, which may be null.
        /// </summary>
        private IRole? GetStrictAccordanceToScheduleUserRole(IUser user) {
            if(user is null) throw new ArgumentNullException(nameof(user));
            return Services.Users.TryGetCurrentRole(user);
        }

        /// <summary>
        /// Single-permission form of CheckPermissions. The code is wrapped in a one-element array
        /// and checked in Any mode, which for a single code means exactly that code must be
        /// granted.
        /// </summary>
        private bool CheckPermission(
            IUser user,
            string permissionCode,
            IRole? role
        ) {
            if(user is null) throw new ArgumentNullException(nameof(user));
            if(permissionCode is null) throw new ArgumentNullException(nameof(permissionCode));
            return CheckPermissions(user, new[] { permissionCode }, PermissionsCheckMode.Any, role);
        }
        #endregion
    }
}
