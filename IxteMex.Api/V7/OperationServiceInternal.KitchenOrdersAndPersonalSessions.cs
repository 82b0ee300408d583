/*
 * Provides the V7 operation service helpers for kitchen orders, personal sessions, allergen
 * lookup, plugin order editing, delivery SMS and user or permission checks. API kitchen DTOs are
 * validated and mapped into service DTOs before being handed to the kitchen service. Session
 * requests pass a permission check and then a role check against the salary settings before the
 * users service acts. Most helpers reach shared state through the static Services accessor.
 * TryEditCurrentOrder also relies on the instance's plugin and extensionPoint fields.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.Data.V3;
using Brarovo.Data;
using IxteMex.Api.Common;
using Brarovo.Framework.Exceptions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data.DataTransferObject;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMex.Api.V7.Extensions;
using ApiKitchenOrderDto = IxteMexApiV7::IxteMex.Api.Data.Kitchen.KitchenOrderDto;
using ApiKitchenOrderCookingItemDto = IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItemDto;
using ApiKitchenOrderCompoundItemDto = IxteMexApiV7::IxteMex.Api.Data.Kitchen.KitchenOrderCompoundItemDto;
using ApiKitchenOrderCompoundItemComponentDto = IxteMexApiV7::IxteMex.Api.Data.Kitchen.KitchenOrderCompoundItemComponentDto;
using ApiKitchenOrderModifierItemDto = IxteMexApiV7::IxteMex.Api.Data.Kitchen.KitchenOrderModifierItemDto;
using ApiKitchenOrderProductItemDto = IxteMexApiV7::IxteMex.Api.Data.Kitchen.KitchenOrderProductItemDto;
using SmsSendingResultDto = IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects.SmsSendingResultDto;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using NRConverter = IxteMex.Api.V7.Editors.EditSessionWriter;
using Brarovo.Data.Survey;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Data.MoneyOperation;
using KitchenProductCookingStatus = Brarovo.CashServer.Services.KitchenProductCookingStatus;
using IAllergenGroup = Brarovo.CashServer.Services.Data.IAllergenGroup;

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
	using BrarovoServiceException = Brarovo.Data.BrarovoServiceException;
	using IDelivery = Brarovo.CashServer.Services.Data.IDelivery;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Yields the cooking statuses that the scenario reports as active, in this fixed order:
		/// ReadyForCooking, Paused, Cooking, Ready, Served, PRINTED and COOKED. It is an iterator,
		/// so the settings are read only when the caller enumerates the result, not when the method
		/// is called.
		/// </summary>
		private static IEnumerable<KitchenProductCookingStatus> GetAvailableKitchenStatusesCore(IProductCookingScenario scenario)
		{
			// The bitwise OR merges both filters, so a status that is visible in either the
			// regular or the recall filter counts as visible.
			var visibleStatuses = Services.Config.KitchenSettings.ProductRegularStatusesFilter |
				Services.Config.KitchenSettings.ProductRecallStatusesFilter;

			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.ReadyForCooking, KitchenProductCookingStatus.ReadyForCooking)))
				yield return KitchenProductCookingStatus.ReadyForCooking;

			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Paused, KitchenProductCookingStatus.Paused)))
				yield return KitchenProductCookingStatus.Paused;

			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Cooking, KitchenProductCookingStatus.Cooking)))
				yield return KitchenProductCookingStatus.Cooking;

			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Ready, KitchenProductCookingStatus.Ready)))
				yield return KitchenProductCookingStatus.Ready;

			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Served, KitchenProductCookingStatus.Served)))
				yield return KitchenProductCookingStatus.Served;

			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Printed, KitchenProductCookingStatus.PRINTED)))
				yield return KitchenProductCookingStatus.PRINTED;

			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Cooked, KitchenProductCookingStatus.COOKED)))
				yield return KitchenProductCookingStatus.COOKED;
		}

		/// <summary>
		/// Checks, in this order, that the kitchen order exists, that it is external and that it
		/// still has an undeleted item, and only then asks the kitchen service to delete its items.
		/// </summary>
		private void DeleteKitchenOrderItems(Guid baseOrderId)
		{
			// SingleOrDefault throws if more than one kitchen order shares this BaseOrderId, so
			// the lookup assumes the id is unique.
			var lKitchenOrder = ServiceFactory.Instance.FrontEntities
				.GetAll<IKitchenOrder>().SingleOrDefault(i => i.BaseOrderId == baseOrderId);
			if (lKitchenOrder == null)
			{
				throw new InvalidOperationException(
					$"Kitchen order doesn't exist. BaseOrderId [{baseOrderId}].");
			}

			if (!lKitchenOrder.IsExternal)
			{
				throw new InvalidOperationException("Cannot delete items from non-external kitchen order.");
			}

			// All returns true for an empty item list, so an order with no items also ends up
			// here.
			if (lKitchenOrder.Items.All(i => i.Deleted))
			{
				throw new InvalidOperationException("Kitchen order items already deleted.");
			}

			try
			{
				Services.Kitchen.DeleteKitchenOrderItemsFromApi(baseOrderId);
			}
			catch (Exception ex)
			{
				// Only the message text of the underlying failure is carried over; the original
				// exception is not attached.
				throw new ExternalOperationFailedException("Could not delete items from kitchen order: " + ex.Message);
			}
		}

		/// <summary>
		/// Maps the API order into a service KitchenOrderDto and returns the id that the kitchen
		/// service reports for the created order.
		/// </summary>
		private Guid CreateKitchenOrder(ApiKitchenOrderDto apiKitchenOrder)
		{
			var itemDtos = GetKitchenOrderItems(apiKitchenOrder.Items);
			// Only top-level items are compared here, not modifiers or compound components. For
			// example, two product items that both carry the same BaseOrderItemId form one group
			// of count 2, so the method throws before the service is called.
			if (itemDtos.Select(i => i.BaseOrderItemId).GroupBy(x => x).Any(g => g.Count() > 1))
			{
				throw new InvalidOperationException("There are several items with the same BaseOrderItemId");
			}

			// The literal arguments fill constructor positions that the API object does not
			// supply.
			var orderDto = new KitchenOrderDto(
				apiKitchenOrder.BaseOrderId,
				apiKitchenOrder.Number,
				apiKitchenOrder.OrderTypeId,
				apiKitchenOrder.TableId,
				apiKitchenOrder.WaiterId,
				apiKitchenOrder.OrderOpenTime,
				apiKitchenOrder.InitialGuestsCount,
				apiKitchenOrder.ActualGuestsCount,
				0,
				false,
				null,
				null,
				null,
				itemDtos);

			try
			{
				return Services.Kitchen.CreateKitchenOrderFromApi(orderDto);
			}
			catch (OperationFaultException<EntityNotFound> ex)
			{
				throw new EntityNotFoundException(ex.Detail.EntityId, ex.Message);
			}
			catch (Exception ex)
			{
				throw new ExternalOperationFailedException("Could not create kitchen order: " + ex.Message);
			}
		}

		/// <summary>
		/// Returns all product items first and then all compound items, each group in its input
		/// order. API items of any other runtime type are not mapped and are silently dropped.
		/// </summary>
		private static List<IKitchenOrderCookingItemDto> GetKitchenOrderItems(IReadOnlyCollection<ApiKitchenOrderCookingItemDto> apiItems)
		{
			var productItemDtos = apiItems.OfType<ApiKitchenOrderProductItemDto>().ToList();

			var compoutOrderItemDtos = apiItems.OfType<ApiKitchenOrderCompoundItemDto>().ToList();

			// Each modifier is copied field for field into a service modifier DTO, and each item
			// receives string.Empty for its trailing string parameter.
			var orderItemDtos
				= productItemDtos.Select(
					pi => new KitchenOrderProductItemDto(
						pi.BaseOrderItemId,
						pi.CookingPlaceId,
						pi.CookingPlaceTypeId,
						pi.CookingTime,
						pi.PrintTime,
						pi.ServeGroupNumber,
						pi.OrderRank,
						pi.GuestName,
						pi.Comment == null
							? null
							: new KitchenOrderItemCommentDto(pi.Comment.Comment, pi.Comment.Deleted),
						pi.ProductSizeId,
						pi.ProductId,
						pi.ItemSaleEventId,
						pi.ItemCookingEventId,
						pi.Amount,
						string.Empty,
						pi.Modifiers.Select(
							mi => new KitchenOrderModifierItemDto(
								mi.BaseOrderItemId,
								mi.CookingPlaceId,
								mi.CookingPlaceTypeId,
								mi.CookingTime,
								mi.IsSeparate,
								mi.OrderRank,
								mi.AmountIndependentOfParentAmount,
								mi.IsHidden,
								mi.ProductId,
								mi.ItemSaleEventId,
								mi.ItemCookingEventId,
								mi.Amount)).ToList()))
					.Concat<IKitchenOrderCookingItemDto>(compoutOrderItemDtos.Select(
						ci => new KitchenOrderCompoundItemDto(
							ci.BaseOrderItemId,
							ci.CookingPlaceId,
							ci.CookingPlaceTypeId,
							ci.CookingTime,
							ci.PrintTime,
							ci.ServeGroupNumber,
							ci.OrderRank,
							ci.GuestName,
							ci.Comment == null
								? null
								: new KitchenOrderItemCommentDto(ci.Comment.Comment, ci.Comment.Deleted),
							ci.ProductSizeId,
							ci.ModifierSchemaId,
							ci.CommonModifiers.Select(
								mi => new KitchenOrderModifierItemDto(
									mi.BaseOrderItemId,
									mi.CookingPlaceId,
									mi.CookingPlaceTypeId,
									mi.CookingTime,
									mi.IsSeparate,
									mi.OrderRank,
									mi.AmountIndependentOfParentAmount,
									mi.IsHidden,
									mi.ProductId,
									mi.ItemSaleEventId,
									mi.ItemCookingEventId,
									mi.Amount)).ToList(),
							new KitchenOrderCompoundItemComponentDto(
								ci.PrimaryComponent.BaseCompoundItemComponentId,
								ci.PrimaryComponent.ProductId,
								ci.PrimaryComponent.ItemSaleEventId,
								ci.PrimaryComponent.ItemCookingEventId,
								ci.PrimaryComponent.Amount,
								ci.PrimaryComponent.Modifiers.Select(
									mi => new KitchenOrderModifierItemDto(
										mi.BaseOrderItemId,
										mi.CookingPlaceId,
										mi.CookingPlaceTypeId,
										mi.CookingTime,
										mi.IsSeparate,
										mi.OrderRank,
										mi.AmountIndependentOfParentAmount,
										mi.IsHidden,
										mi.ProductId,
										mi.ItemSaleEventId,
										mi.ItemCookingEventId,
										mi.Amount)).ToList()),
							ci.SecondaryComponent == null
								? null
								: new KitchenOrderCompoundItemComponentDto(
									ci.SecondaryComponent.BaseCompoundItemComponentId,
									ci.SecondaryComponent.ProductId,
									ci.SecondaryComponent.ItemSaleEventId,
									ci.SecondaryComponent.ItemCookingEventId,
									ci.SecondaryComponent.Amount,
									ci.SecondaryComponent.Modifiers.Select(
										mi => new KitchenOrderModifierItemDto(
											mi.BaseOrderItemId,
											mi.CookingPlaceId,
											mi.CookingPlaceTypeId,
											mi.CookingTime,
											mi.IsSeparate,
											mi.OrderRank,
											mi.AmountIndependentOfParentAmount,
											mi.IsHidden,
											mi.ProductId,
											mi.ItemSaleEventId,
											mi.ItemCookingEventId,
											mi.Amount)).ToList()),
							string.Empty)));

			// The Concat chain is lazy, so materialising it once means the caller's duplicate
			// check and the service both work on the same DTO instances.
			var result = orderItemDtos.ToList();
			return result;
		}

		/// <summary>
		/// A null user means the authorized user is opening their own session. The permission
		/// check, the role check and the opening then run in that order, and the users service's
		/// bool is returned.
		/// </summary>
		internal static bool OpenPersonalSession(IUser authorizedUser, IRole role, IUser user)
		{
			user = user ?? authorizedUser;

			CheckPersonalSessionManagementPermission(user, true, authorizedUser);
			// One timestamp is shared by the role check and the opening, so both judge the same
			// instant.
			var date = DateTime.Now;

			CheckSessionRole(user, date, role);

			return Services.Users.OpenPersonalSession(user, date, role);
		}

		/// <summary>
		/// When StrictScheduleCheck is off, the role must be null. When it is on, the role must be
		/// given and must be among the roles available to the user at that moment. The messages
		/// mention UsePersonalRoles, but the flag actually read is StrictScheduleCheck.
		/// </summary>
		private static void CheckSessionRole(IUser user, DateTime now, IRole role)
		{
			if (!Services.ServerEntities.GetSingleton<ISalarySettings>().StrictScheduleCheck)
			{
				if (role != null)
					throw new ArgumentException("The restaurant doesn't use roles (UsePersonalRoles is false), therefore the role parameter must be null.", nameof(role));
				return;
			}

			if (role == null)
				throw new ArgumentException("The restaurant uses roles (UsePersonalRoles is true), therefore the role must be specified", nameof(role));

			if (!user.GetAvailableRoles(now).Contains(role))
				throw new ArgumentException($"The role {role.Name} ({role.Id}) isn't available for the user {user.Name} ({user.Id}).", nameof(role));
		}

		/// <summary>
		/// Opening one's own session requires the PIN permission, and acting on another user
		/// requires the kick permission whether opening or closing. Closing one's own session needs
		/// no permission. The == comparison on IUser is reference equality, so the same user passed
		/// as a different instance counts as another user.
		/// </summary>
		private static void CheckPersonalSessionManagementPermission(IUser user, bool isOpeningSession, IUser authorizedUser)
		{
			if (user == authorizedUser && isOpeningSession)
			{
				NRConverter.CheckPermission(authorizedUser,
					"open his personal session by pin",
					Brarovo.Data.Permission.CAN_OPEN_PESONAL_SESSION_BY_PIN);
			}

			if (user != authorizedUser)
			{
				NRConverter.CheckPermission(authorizedUser, "manage personal session of another user",
					Brarovo.Data.Permission.CAN_KICK_FROM_SESSION);
			}
		}

		/// <summary>
		/// A null user again means the caller's own session, which closes with no permission check
		/// at all.
		/// </summary>
		internal static bool ClosePersonalSession(IUser authorizedUser, IUser user)
		{
			user = user ?? authorizedUser;

			CheckPersonalSessionManagementPermission(user, false, authorizedUser);

			return Services.Users.ClosePersonalSession(user, DateTime.Now, false);
		}

		/// <summary>
		/// Gathers the product ids of the item and all its modifiers, removes duplicates, and asks
		/// the allergen service for their groups. Root items that are neither product nor compound
		/// items get an empty array, and the service is not called.
		/// </summary>
		internal static IEnumerable<IAllergenGroup> GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem)
		{
			if (orderRootItem == null)
				throw new ArgumentNullException(nameof(orderRootItem));

			if (orderRootItem is IOrderProductItem productItem)
			{
				// The product's own id goes in front of the modifier ids, and Distinct keeps first
				// occurrences. For example, product P with modifiers M1, M2 and M1 gives [P, M1,
				// M2].
				var productIds = productItem.AssignedModifiers
					.Select(m => m.Product.Id)
					.StartWith(productItem.Product.Id)
					.Distinct()
					.ToArray();

				return Services.AllergenGroup.GetAllergenGroupsForProducts(productIds);
			}

			if (orderRootItem is IOrderCompoundItem compoundItem)
			{
				// Ids are collected in this order: primary component and its modifiers, then the
				// optional secondary component and its modifiers, then the common modifiers.
				var allProductIds = new List<Guid>();

				Guid primaryComponentProductId = compoundItem.PrimaryComponent.Product.Id;
				var primaryComponentModifierProductIds = compoundItem.PrimaryComponent.Modifiers.Select(m => m.Product.Id);

				allProductIds.Add(primaryComponentProductId);
				allProductIds.AddRange(primaryComponentModifierProductIds);

				if (compoundItem.SecondaryComponent != null)
				{
					Guid secondaryComponentProductId = compoundItem.SecondaryComponent.Product.Id;
					var secondaryComponentModifierProductIds = compoundItem.SecondaryComponent.Modifiers.Select(m => m.Product.Id);
					allProductIds.Add(secondaryComponentProductId);
					allProductIds.AddRange(secondaryComponentModifierProductIds);
				}

				var commonModifierProductIds = compoundItem.CommonModifiers.Select(m => m.Product.Id);
				allProductIds.AddRange(commonModifierProductIds);

				return Services.AllergenGroup.GetAllergenGroupsForProducts(allProductIds.Distinct().ToArray());
			}

			return Array.Empty<IAllergenGroup>();
		}

		/// <summary>
		/// Hands the ids straight to the service without validation or deduplication.
		/// </summary>
		internal static IEnumerable<IAllergenGroup> GetAllergenGroupsByProductIds(Guid[] productIds)
		{
			return Services.AllergenGroup.GetAllergenGroupsForProducts(productIds);
		}

		/// <summary>
		/// Runs the callback on the current order edit screen and blocks until the screen handler's
		/// task finishes. An exception from the callback is rethrown here with its original stack
		/// trace.
		/// </summary>
		private void TryEditCurrentOrder(Action<(IOrder Order, IOperationService operationService, IViewManager viewManager)> callback)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo exceptionFromCallback = null;
			// The callback is wrapped so that an exception from plugin code is stored rather than
			// thrown. The screen handler still returns (to no screen), and the exception is
			// rethrown on this thread once the handler has finished.
			var task = ServiceProviderFactory.Integrations.ScreenHandlers.OnCurrentOrderEdit(
				(order, lockedObjectsToken, eMessageReceiver) =>
			{
				// The view manager and operation service are disposed as soon as the callback
				// returns or throws, so the callback must not keep them for later use. The
				// operation service is bound to the handler's locked-objects token.
				using (var viewManager = new PluginViewManager(eMessageReceiver))
				using (var operationService = new OperationService(plugin, extensionPoint, lockedObjectsToken))
				{
					try
					{
						// The service order is projected into the API order model before being
						// passed to the callback.
						callback((new Data.Projector().CreateFrom(order), operationService, viewManager));
					}
					catch (Exception e)
					{
						exceptionFromCallback = System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e);
					}
				}

				// V7's view manager asks for no screen to go to after the callback.
				return null;
			});

			// When there is no task to wait on, any exception captured so far is rethrown;
			// otherwise the method simply returns.
			if (task == null)
			{
				exceptionFromCallback?.Throw();
				return;
			}

			try
			{
				Log.Debug($"Begin waiting the order edit screen to execute “{plugin.Name}” plugin's callback for TryEditCurrentOrder operation");
				task.Wait();
				Log.Debug($"End waiting the order edit screen to execute “{plugin.Name}” plugin's callback for TryEditCurrentOrder operation");
				// The captured exception is rethrown only after Wait has returned, so it reaches
				// the caller from this thread.
				exceptionFromCallback?.Throw();
			}
			catch (AggregateException ex)
			{
				// A canceled task makes Wait throw an AggregateException, which is turned into
				// OperationCanceledException. Other failures are logged and the original
				// AggregateException is rethrown.
				if (task.IsCanceled)
				{
					Log.Debug($"Canceled waiting the order edit screen to execute “{plugin.Name}” plugin's callback for TryEditCurrentOrder operation");
					throw new OperationCanceledException();
				}

				Log.Error($"Failed waiting the order edit screen to execute “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentOrder)} operation: {ex}");
				throw;
			}
		}

		/// <summary>
		/// Sends an SMS about a delivery order, with the order number string filling two request
		/// fields. Connection failures are thrown as ServerConnectionException. Other service
		/// exceptions are returned as a result whose IsError is true and whose ErrorText is the
		/// exception message.
		/// </summary>
		private SmsSendingResultDto SendDeliverySms(string phone, string message, int orderNumber,
			IDeliveryOrder deliveryOrder)
		{
			if (phone == null)
				throw new ArgumentNullException(nameof(phone));
			if (message == null)
				throw new ArgumentNullException(nameof(message));

			// Invariant culture keeps the number's text the same whatever the current culture is.
			string orderNumberStr = orderNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
			IDelivery delivery = deliveryOrder.Delivery;
			try
			{
				// The full sum is computed inside the try, so exceptions of the caught types
				// raised here are handled the same way as those from sending.
				decimal fullSum = Services.Orders.GetFullSum(deliveryOrder);

				var smsResult = ServiceClientFactory.SmsSendingService.SendSms(
					new SmsSendingRequest(message, phone, orderNumberStr, orderNumberStr, delivery.Id, delivery.Status.ToServerStatus(),
						fullSum, delivery.Comment, deliveryOrder.OrderType.Name, deliveryOrder.OriginName, false)).CallSync();

				return new SmsSendingResultDto { IsError = smsResult.IsError, ErrorText = smsResult.ErrorText };
			}
			catch (BrarovoServiceConnectionException ex)
			{
				throw new ServerConnectionException(ex.Message);
			}
			catch (BrarovoServiceException ex)
			{
				return new SmsSendingResultDto { IsError = true, ErrorText = ex.Message };
			}
		}

		/// <summary>
		/// Returns null when there is no active session.
		/// </summary>
		private IUser GetCurrentUser()
		{
			return Services.CurrentUser.ActiveSession?.User;
		}

		/// <summary>
		/// Rejects a null user, then returns whatever the users service's TryGetCurrentRole gives
		/// for that user.
		/// </summary>
		private IRole GetStrictAccordanceToScheduleUserRole(IUser user)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			return Services.Users.TryGetCurrentRole(user);
		}

		/// <summary>
		/// Wraps the single code in a one-element array with PermissionsCheckMode.All. The result
		/// therefore matches CheckPermissions for that one permission under the given role.
		/// </summary>
		private bool CheckPermission(IUser user, string permissionCode, IRole role)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));
			if (permissionCode == null)
				throw new ArgumentNullException(nameof(permissionCode));
			return CheckPermissions(user, new [] { permissionCode }, PermissionsCheckMode.All, role);
		}
	}
}
