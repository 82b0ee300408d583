/*
 * Helpers for the API operation service that turn API kitchen orders into cash-server kitchen
 * DTOs, open and close personal sessions after permission and role checks, look up allergen groups
 * for order items, and run plugin callbacks against the current order, payment screen or UI.
 * CreateKitchenOrder checks permission, maps items through GetKitchenOrderItems, rejects duplicate
 * item ids and hands the DTO to the kitchen service. OpenPersonalSession and ClosePersonalSession
 * share CheckPersonalSessionManagementPermission, and opening also goes through CheckSessionRole.
 * The three Try methods share one pattern: the callback runs inside a screen handler, its
 * exception is captured rather than thrown there, and the caller waits on the returned task before
 * rethrowing it.
 */
extern alias IxteMexApiV8;
namespace IxteMex.Api.V8 {
    using IxteMexApiV8::IxteMex.Api;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
    using IxteMexApiV8::IxteMex.Api.Data.Orders;
    using Microsoft.Extensions.Logging;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.Data;
    using IxteMexApiV8::IxteMex.Api.Exceptions;
    using Brarovo.Framework.Data;
    using IxteMexApiV8::IxteMex.Api.UI;
    using IxteMex.Api.V8.Extensions;
    using IxteMex.Api.V8.Editors;
    using Brarovo.Framework.Common;
    using System.Runtime.ExceptionServices;
    using log4net;
    using IxteMexApiV8::IxteMex.Api.OperationContexts;
    using Brarovo.Framework.Exceptions;
    using Brarovo.CashServer.Services.Extensions;
    using IxteMex.Api.Common;

    // ReSharper disable once AccessToModifiedClosure
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// The permission check runs before any mapping, so a user without
        /// CAN_CREATE_KITCHEN_ORDERS is rejected even if the order data is malformed.
        /// </summary>
        private Guid CreateKitchenOrder(IUser user, KitchenOrderDto apiKitchenOrder) {
            EditSessionWriter.CheckPermission(user, "create kitchen order", Permission.CAN_CREATE_KITCHEN_ORDERS);

            var kitchenOrderItems = GetKitchenOrderItems(apiKitchenOrder.Items);

            // Only top-level product and compound item ids are checked here; modifier ids are not.
            // Example: two items that both have BaseOrderItemId X form one group of count 2, so
            // the whole order is rejected before the service is called.
            if(kitchenOrderItems.GroupBy(i => i.BaseOrderItemId).Any(g => g.Count() > 1)) {
                throw new InvalidOperationException("There are several items with the same BaseOrderItemId");
            }

            // OrderType and Waiter may be null and pass a null id, but Table is dereferenced
            // directly, so it must be set. The five values after ActualGuestsCount are fixed as 0,
            // false and three nulls for every order created through this path.
            var kitchenOrderDto = new Brarovo.CashServer.Services.Kitchen.KitchenOrderDto(
                apiKitchenOrder.BaseOrderId,
                apiKitchenOrder.Number,
                apiKitchenOrder.OrderType?.Id,
                apiKitchenOrder.Table.Id,
                apiKitchenOrder.Waiter?.Id,
                apiKitchenOrder.OrderOpenTime,
                apiKitchenOrder.InitialGuestsCount,
                apiKitchenOrder.ActualGuestsCount,
                0,
                false,
                null,
                null,
                null,
                kitchenOrderItems
            );

            try {
                // The item list and DTO are built outside this try, so mapping errors and the
                // duplicate-id error reach the caller unwrapped.
                return Services.Kitchen.CreateKitchenOrderFromApi(kitchenOrderDto);
            } catch (OperationFaultException<Brarovo.CashServer.Services.Kitchen.EntityNotFound> ex) {
                // A not-found fault from the kitchen service is turned into the API's
                // EntityNotFoundException, keeping the id of the missing entity.
                throw new EntityNotFoundException(ex.Detail.EntityId, ex.Message);
            } catch (Exception ex) {
                // Any other failure is wrapped with only its message; the original exception is
                // not attached as an inner exception.
                throw new ExternalOperationFailedException($"Could not create kitchen order: {ex.Message}");
            }
        }

        /// <summary>
        /// Splits the API items by concrete type, maps each to its cash-server counterpart, and
        /// returns product items followed by compound items. An item of any other type is silently
        /// dropped.
        /// </summary>
        private static List<Brarovo.CashServer.Services.Kitchen.IKitchenOrderCookingItemDto> GetKitchenOrderItems(IReadOnlyCollection<IKitchenOrderCookingItemDto> apiItems) {
            var apiProductItems = apiItems.OfType<KitchenOrderProductItemDto>().ToList();
            var apiCompoundItems = apiItems.OfType<KitchenOrderCompoundItemDto>().ToList();

            // This Select is deferred, so the mapping and any null dereference in it happen only
            // at the final ToList. Modifiers are mapped field by field in the same way for
            // products and both compound components.
            var productItems = apiProductItems.Select(pi => new Brarovo.CashServer.Services.Kitchen.KitchenOrderProductItemDto(
                pi.BaseOrderItemId,
                pi.CookingPlace.Id,
                pi.CookingPlaceType.Id,
                pi.CookingTime,
                pi.PrintTime,
                pi.ServeGroupNumber,
                pi.OrderRank,
                pi.GuestName,
                pi.Comment == null ? null : new Brarovo.CashServer.Services.Kitchen.KitchenOrderItemCommentDto(pi.Comment.Comment, pi.Comment.Deleted),
                pi.ProductSize?.Id,
                pi.Product.Id,
                pi.ItemSaleEventId,
                pi.ItemCookingEventId,
                pi.Amount,
                pi.Product.FastCode,
                pi.Modifiers.Select(mi => new Brarovo.CashServer.Services.Kitchen.KitchenOrderModifierItemDto(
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
                ).ToList())
            );

            // Compound items carry common modifiers plus a required primary component and an
            // optional secondary one, each component with its own modifiers.
            var compoundItems = apiCompoundItems.Select(ci => new Brarovo.CashServer.Services.Kitchen.KitchenOrderCompoundItemDto(
                ci.BaseOrderItemId,
                ci.CookingPlace.Id,
                ci.CookingPlaceType.Id,
                ci.CookingTime,
                ci.PrintTime,
                ci.ServeGroupNumber,
                ci.OrderRank,
                ci.GuestName,
                ci.Comment == null ? null : new Brarovo.CashServer.Services.Kitchen.KitchenOrderItemCommentDto(ci.Comment.Comment, ci.Comment.Deleted),
                ci.ProductSize?.Id,
                ci.CompoundItemTemplate.Id,
                ci.CommonModifiers.Select(mi => new Brarovo.CashServer.Services.Kitchen.KitchenOrderModifierItemDto(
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
                ).ToList(),
                new Brarovo.CashServer.Services.Kitchen.KitchenOrderCompoundItemComponentDto(
                    ci.PrimaryComponent.BaseCompoundItemComponentId,
                    ci.PrimaryComponent.Product.Id,
                    ci.PrimaryComponent.ItemSaleEventId,
                    ci.PrimaryComponent.ItemCookingEventId,
                    ci.PrimaryComponent.Amount,
                    ci.PrimaryComponent.Modifiers.Select(mi => new Brarovo.CashServer.Services.Kitchen.KitchenOrderModifierItemDto(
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
                    ).ToList()),
                    ci.SecondaryComponent == null ? null : new Brarovo.CashServer.Services.Kitchen.KitchenOrderCompoundItemComponentDto(
                    ci.SecondaryComponent.BaseCompoundItemComponentId,
                    ci.SecondaryComponent.Product.Id,
                    ci.SecondaryComponent.ItemSaleEventId,
                    ci.SecondaryComponent.ItemCookingEventId,
                    ci.SecondaryComponent.Amount,
                    ci.SecondaryComponent.Modifiers.Select(mi => new Brarovo.CashServer.Services.Kitchen.KitchenOrderModifierItemDto(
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
                    ).ToList()),
                    ci.PrimaryComponent.Product.FastCode
                )
            );

            // Input order is not kept across the two kinds. Example: input [compound C1, product
            // P1, compound C2] becomes [P1, C1, C2].
            return productItems.Concat<Brarovo.CashServer.Services.Kitchen.IKitchenOrderCookingItemDto>(compoundItems).ToList();
        }

        /// <summary>
        /// A null user means the authorized user is opening their own session. The permission check
        /// comes first, then the role check.
        /// </summary>
        private static bool OpenPersonalSession(IUser authorizedUser, IRole role, IUser user) {
            user = user ?? authorizedUser;
            CheckPersonalSessionManagementPermission(user, true, authorizedUser);
            // One timestamp is shared by the role check and the service call, so role availability
            // is judged at the same instant the session is opened.
            var now = DateTime.Now;
            CheckSessionRole(user, now, role);
            return Services.Users.OpenPersonalSession(user, now, role);
        }

        /// <summary>
        /// With StrictScheduleCheck off, a role must not be given. With it on, a role is required
        /// and must be among the roles available to the user at the given time.
        /// </summary>
        private static void CheckSessionRole(IUser user, DateTime now, IRole role) {
            if (!Services.ServerEntities.GetSingleton<ISalarySettings>().StrictScheduleCheck) {
                if (role != null) {
                    throw new ArgumentException("The restaurant doesn't use roles (UsePersonalRoles is false), therefore the role parameter must be null.", nameof(role));
                }
                return;
            }
            if (role == null) {
                throw new ArgumentException("The restaurant uses roles (UsePersonalRoles is true), therefore the role must be specified", nameof(role));
            }
            // Contains uses the default equality of the role objects returned by
            // GetAvailableRoles.
            if (!user.GetAvailableRoles(now).Contains(role)) {
                throw new ArgumentException($"The role {role.Name} ({role.Id}) isn't available for the user {user.Name} ({user.Id}).", nameof(role));
            }
        }

        /// <summary>
        /// Three cases: the user opening their own session needs CAN_OPEN_PESONAL_SESSION_BY_PIN;
        /// the user closing their own session needs no permission here; acting on another user,
        /// whether opening or closing, needs CAN_KICK_FROM_SESSION.
        /// </summary>
        private static void CheckPersonalSessionManagementPermission(IUser user, bool isOpeningSession, IUser authorizedUser) {
            // On interface types == compares references, so a different object for the same user
            // counts as another user.
            if (user == authorizedUser && isOpeningSession) {
                EditSessionWriter.CheckPermission(authorizedUser, "open his personal session by pin", Permission.CAN_OPEN_PESONAL_SESSION_BY_PIN);
            }
            if (user != authorizedUser) {
                EditSessionWriter.CheckPermission(authorizedUser, "manage personal session of another user", Permission.CAN_KICK_FROM_SESSION);
            }
        }

        /// <summary>
        /// Like opening, a null user means the authorized user's own session; closing skips the
        /// role check.
        /// </summary>
        private static bool ClosePersonalSession(IUser authorizedUser, IUser user) {
            user = user ?? authorizedUser;
            CheckPersonalSessionManagementPermission(user, false, authorizedUser);
            return Services.Users.ClosePersonalSession(user, DateTime.Now, false);
        }

        /// <summary>
        /// Collects the product ids of a root item and its modifiers, removes duplicates, and asks
        /// the allergen service for their groups. Root items that are neither product nor compound
        /// items yield an empty result without calling the service.
        /// </summary>
        private static IEnumerable<Brarovo.CashServer.Services.Data.IAllergenGroup> GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem) {
            if (orderRootItem == null) {
                throw new ArgumentNullException(nameof(orderRootItem));
            }
            var productItem = orderRootItem as IOrderProductItem;
            if (productItem != null) {
                // The item's own product is put first, followed by its modifiers' products.
                // Example: product A with modifiers on B and A gives [A, B, A], which Distinct
                // reduces to [A, B].
                var productIds = productItem.AssignedModifiers.Select(m => m.Product.Id).StartWith(productItem.Product.Id).Distinct().ToArray();
                return Services.AllergenGroup.GetAllergenGroupsForProducts(productIds);
            }
            var compoundItem = orderRootItem as IOrderCompoundItem;
            if (compoundItem != null) {
                // Compound ids are gathered in order: primary product and its modifiers, then the
                // secondary product and its modifiers if a secondary component exists, then the
                // common modifiers.
                var resultProductIds = new List<Guid>();
                var primaryProductId = compoundItem.PrimaryComponent.Product.Id;
                var primaryModifierProductIds = compoundItem.PrimaryComponent.Modifiers.Select(m => m.Product.Id);
                resultProductIds.Add(primaryProductId);
                resultProductIds.AddRange(primaryModifierProductIds);
                if (compoundItem.SecondaryComponent != null) {
                    var secondaryProductId = compoundItem.SecondaryComponent.Product.Id;
                    var secondaryModifierProductIds = compoundItem.SecondaryComponent.Modifiers.Select(m => m.Product.Id);
                    resultProductIds.Add(secondaryProductId);
                    resultProductIds.AddRange(secondaryModifierProductIds);
                }
                var commonModifierProductIds = compoundItem.CommonModifiers.Select(m => m.Product.Id);
                resultProductIds.AddRange(commonModifierProductIds);
                return Services.AllergenGroup.GetAllergenGroupsForProducts(resultProductIds.Distinct().ToArray());
            }
            return Array.Empty<Brarovo.CashServer.Services.Data.IAllergenGroup>();
        }

        /// <summary>
        /// Passes the ids to the allergen service unchanged; no deduplication or null check happens
        /// here.
        /// </summary>
        private static IEnumerable<Brarovo.CashServer.Services.Data.IAllergenGroup> GetAllergenGroupsByProductIds(Guid[] productIds) {
            return Services.AllergenGroup.GetAllergenGroupsForProducts(productIds);
        }

        /// <summary>
        /// Runs the callback on the current order through the screen handler, giving it a projected
        /// API order, this service and a view manager. Exceptions thrown by the callback are
        /// captured inside the handler and rethrown here after the wait, so they surface on the
        /// calling thread with their original stack trace.
        /// </summary>
        private void TryEditCurrentOrder(Action<(IOrder, IOperationService, IViewManager)> callback) {
            ExceptionDispatchInfo exceptionFromCallback = null;
            var task = ServiceProviderFactory.Integrations.ScreenHandlers.OnCurrentOrderEdit((order, _, changeMessage) => {
				Log.Debug(
					$"Begin calling “{plugin.Name}” plugin's callback for TryEditCurrentOrder operation (order #{order.Number} id={order.Id} rev={order.SyncRevision})");
				using (var viewManager = new PluginViewManager(changeMessage, false)) {
					try {
						// The callback gets a projection of the order, not the order object the
						// handler was given.
						callback((new Data.Projector().CreateFrom(order), this, viewManager));
						Log.Debug($"End calling “{plugin.Name}” plugin's callback for TryEditCurrentOrder operation");
					} catch(Exception e) {
						Log.Warn($"Exception in “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation: {e}");
                        exceptionFromCallback = ExceptionDispatchInfo.Capture(e);
					}
				}
				// The handler result is always null here; order edits return no value.
				return null;
            });
			// When the handler returns no task there is nothing to wait on, so only an exception
			// captured by the callback, if any, is rethrown.
			if (task == null) {
				exceptionFromCallback?.Throw();
			} else {
                try {
                    Log.Debug($"Begin waiting current screen to execute “{plugin.Name}” plugin's callback for TryEditCurrentOrder operation");
                    task.Wait();
                    Log.Debug($"End waiting current screen to execute “{plugin.Name}” plugin's callback for TryEditCurrentOrder operation");
                    // The callback's exception is rethrown only after the wait succeeds; being
                    // inside the try, it is not caught by the AggregateException clause unless it
                    // is itself an AggregateException.
                    exceptionFromCallback?.Throw();
                } catch(AggregateException ex) {
					// A canceled wait becomes a plain OperationCanceledException; any other
					// faulted wait rethrows the AggregateException unchanged.
					if(task.IsCanceled) {
						Log.Debug($"Canceled waiting current screen to execute “{plugin.Name}” plugin's callback for TryEditCurrentOrder operation");
						throw new OperationCanceledException();
					} else {
						Log.Error($"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation: {ex}");
						throw;
					}
				}
			}
        }

        /// <summary>
        /// Same pattern as TryEditCurrentOrder, but the callback also receives the payment screen
        /// state and returns pairs of an id to check in payments and an amount to add, which are
        /// handed back to the handler.
        /// </summary>
        private void TryEditCurrentPaymentScreen(Func<(IOrder, IPaymentScreenUpdatedContext, IViewManager),
            IReadOnlyCollection<(Guid idToCheckInPayments, decimal addAmountToPayment)>> callback)
        {
            ExceptionDispatchInfo exceptionFromCallback = null;
            var task = ServiceProviderFactory.Integrations.ScreenHandlers.OnCurrentPaymentScreenEdit((order, context, _, changeMessage) => {
                // Stays null if the callback throws, so the handler then gets no changes.
                IReadOnlyCollection<(Guid idToCheckInPayments, decimal addAmountToPayment)> result = null;
                using(var viewManager = new PluginViewManager(changeMessage, false)) {
					try {
                        var projector = new Data.Projector();
                        // Payments are projected per item with the order as context; split mode
                        // and guest infos are converted to their API forms.
                        var paymentScreenUpdatedContext = new PaymentScreenUpdatedContext(
                            order.Id,
                            context.Payments.Select(item => projector.CreateFrom(item, order)).ToList(),
                            context.PaymentSplitMode.ToApiPaymentSplitMode(),
                            context.PaymentSplitGuestInfos.ToApiPaymentScreenGuestInfo(),
                            context.PaymentSplitSelectedGuestId
                        );
                        Log.Debug($"Begin calling “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation (order #{order.Number} id={order.Id} rev={order.SyncRevision})");
						result = callback((projector.CreateFrom(order), paymentScreenUpdatedContext, viewManager));
						Log.Debug($"End calling “{plugin.Name}” plugin's callback for TryEditCurrentPaymentScreen operation");
					} catch(Exception e) {
						Log.Warn($"Exception in “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation: {e}");
                        exceptionFromCallback = ExceptionDispatchInfo.Capture(e);
					}
				}
				return result;
            });
			if (task == null) {
				exceptionFromCallback?.Throw();
			} else {
                try {
                    Log.Debug($"Begin waiting current screen to execute “{plugin.Name}” plugin's callback for TryEditCurrentPaymentScreen operation");
                    task.Wait();
                    Log.Debug($"End waiting current screen to execute “{plugin.Name}” plugin's callback for TryEditCurrentPaymentScreen operation");
                    exceptionFromCallback?.Throw();
                } catch(AggregateException) {
					if(task.IsCanceled) {
						Log.Debug($"Canceled waiting current screen to execute “{plugin.Name}” plugin's callback for TryEditCurrentPaymentScreen operation");
						throw new OperationCanceledException();
					} else {
						// Flattening merges nested aggregates. Example: one inner
						// InvalidOperationException gives a count of 1, so that exception is
						// rethrown alone; two or more are rethrown together as the flattened
						// aggregate.
						AggregateException flattenedAggregate = task.Exception.Flatten();
                        if(flattenedAggregate.InnerExceptions.Count > 1) {
							Log.Error($"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation: {flattenedAggregate}");
                            throw ExceptionHelper.PrepareForRethrow(flattenedAggregate);
						} else {
							Log.Error($"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation: {flattenedAggregate.InnerException}");
							throw ExceptionHelper.PrepareForRethrow(flattenedAggregate.InnerException);
						}
					}
                }
            }
        }

        /// <summary>
        /// Runs a UI-only callback through the screen handler and returns to the handler the screen
        /// the callback chose to navigate to, if any.
        /// </summary>
        private void TryExecuteUiOperation(Action<IViewManager> callback) {
            ExceptionDispatchInfo exceptionFromCallback = null;
            var task = ServiceProviderFactory.Integrations.ScreenHandlers.OnTryExecuteUiOperation(changeMessage => {
                // The view manager is created with true here, whereas the two edit helpers pass
                // false.
                using(var viewManager = new PluginViewManager(changeMessage, true)) {
					try {
						Log.Debug($"Begin calling “{plugin.Name}” plugin's callback for TryExecuteUiOperation operation");
						callback(viewManager);
                        if (viewManager.ScreenToNavigateAfterOperation != null) {
                            Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
                        }
						Log.Debug($"End calling “{plugin.Name}” plugin's callback for TryExecuteUiOperation operation");
						// The navigation target is read after the callback returns, so a screen
						// set during the callback is what the handler receives.
						return viewManager.ScreenToNavigateAfterOperation;
                    } catch(Exception e) {
						Log.Warn($"Exception in “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation: {e}");
                        exceptionFromCallback = ExceptionDispatchInfo.Capture(e);
						// On failure null is returned, so no navigation follows a failed callback.
						return null;
					}
				}
            });
			// Error handling after this point matches TryEditCurrentOrder: a captured callback
			// exception is rethrown after the wait, a canceled wait becomes
			// OperationCanceledException, and another wait failure rethrows the
			// AggregateException.
			if (task == null) {
				exceptionFromCallback?.Throw();
			} else {
                try {
                    Log.Debug($"Begin waiting current screen to execute “{plugin.Name}” plugin's callback for TryExecuteUiOperation operation");
                    task.Wait();
                    Log.Debug($"End waiting current screen to execute “{plugin.Name}” plugin's callback for TryExecuteUiOperation operation");
                    exceptionFromCallback?.Throw();
                } catch(AggregateException ex) {
					if(task.IsCanceled) {
						Log.Debug($"Canceled waiting current screen to execute “{plugin.Name}” plugin's callback for TryExecuteUiOperation operation");
						throw new OperationCanceledException();
					} else {
						Log.Error($"Failed waiting current screen to execute “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation: {ex}");
						throw;
					}
                }
            }
        }
    }
}
