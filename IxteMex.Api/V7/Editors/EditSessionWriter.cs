extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Customers;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV7::IxteMex.Api;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using IDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IDiscountItem;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using IRemovalType = Brarovo.CashServer.Services.Data.IRemovalType;
using WriteoffType = Brarovo.CashServer.Services.Data.WriteoffType;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
// ReSharper disable UseNameofExpression

namespace IxteMex.Api.V7.Editors
{
	internal sealed partial class EditSessionWriter : IDisposable
	{
		#region Services
#if REPEAT_OF_EditSessionWriter
		// a repeat: the built copy stands in Editors/EditSessionWriter.Submission.cs
		private static IServiceFactory Services { get { return ServiceFactory.Instance; } }
#endif
		#endregion

		private readonly EditSession session;
		private readonly SessionContext context;
		private readonly Dictionary<int, IActionResult> actionNumbersToCreatedApiEntities;

		internal static void AddDiscountItem(IBaseOrderBuilder order, IDiscountItem discountItem)
		{
			try
			{
				Services.Discounts.AddOrderDiscountItem(order, discountItem);
			}
			catch (DiscountOrIncreaseAlreadyExistsException)
			{
				// Both service exceptions are rethrown as EntityUsingException keyed by the
				// discount type id.
				throw new EntityUsingException(discountItem.Type.Id, $"Such discount or increase already in the order (Id = {order.Id})");
			}
			catch (ServiceFeeAlreadyExistsException)
			{
				throw new EntityUsingException(discountItem.Type.Id, $"Such discount or increase belongs to service fee which is already in the order (Id = {order.Id})");
			}
		}

		internal static void DeleteCustomersWithDiscountsIfRequired(IBaseOrderBuilder orderBuilder, IAuthData authData, SessionContext context = null)
		{
			// With multiple customers allowed per order, customers and their discounts are kept
			// untouched.
			if (Services.RmsConfig.CanBindMultipleCustomersToOrder.Value)
			{
				return;
			}

			// ToArray takes a snapshot because removing discounts changes the collection being
			// enumerated.
			foreach (var discount in orderBuilder.Discounts.Items.Select(item => item as ICardDiscountItem).Where(item => item != null).ToArray())
			{
				Services.Discounts.RemoveOrderDiscountItem(orderBuilder, discount, authData.User);
			}

			// The price category is cleared together with the card discounts, then the customer
			// list is emptied.
			if (orderBuilder.AppliedPriceCategory != null)
			{
				Services.Orders.AssignPriceCategory(orderBuilder, null);
			}

			orderBuilder.CustomerIds.Clear();
			// The context is optional; without it the cache of clients to update is left as is.
			context?.CachedEntities.ClearClientsFromOrderToUpdateInBraratroCard(orderBuilder);
		}

		internal static void SetClientPhones(IEnumerable<PhoneDto> phones, ICustomerBuilder client)
		{
			client.SetPhones(phones.Select(p => new Phone(p.PhoneValue, p.IsMain)));
		}

		internal static void UpdateReserveModificationInfo(IReserveBuilder reserve, IUser user, DateTime? now = null)
		{
			// Local time is used unless the caller passes its own timestamp.
			reserve.Modified = now ?? DateTime.Now;
			reserve.ModifiedBy = user;
		}

		internal static IOrderDeletionMethod CreateDeletionMethod(string comment, WriteoffOptions writeoffOptions, IRemovalType removalType,
			IUser selectedUser, IUser defaultUser)
		{
			// Default lets the removal type decide: no account means no write-off, the Cafe flag
			// wins over User, User writes off against the default user, and any other case writes
			// off against the selected user.
			switch (writeoffOptions.WriteoffType)
			{
				case WriteoffOptions.Type.Default:
					if (removalType.Account == null)
						return ServiceFactory.Instance.Orders.CreateNowriteoffDeletionMethod(removalType, comment);
					if (removalType.WriteoffType.HasFlag(WriteoffType.Cafe))
						return ServiceFactory.Instance.Orders.CreateCafeDeletionMethod(removalType, comment);
					if (removalType.WriteoffType.HasFlag(WriteoffType.User))
						return ServiceFactory.Instance.Orders.CreateUserDeletionMethod(removalType, comment, ServiceFactory.Instance.Config.Group.Current, defaultUser);
					return ServiceFactory.Instance.Orders.CreateUserDeletionMethod(removalType, comment, ServiceFactory.Instance.Config.Group.Current, selectedUser);
				case WriteoffOptions.Type.NoWriteoff:
					return ServiceFactory.Instance.Orders.CreateNowriteoffDeletionMethod(removalType, comment);
				case WriteoffOptions.Type.Cafe:
					return ServiceFactory.Instance.Orders.CreateCafeDeletionMethod(removalType, comment);
				case WriteoffOptions.Type.User:
					return ServiceFactory.Instance.Orders.CreateUserDeletionMethod(removalType, comment, ServiceFactory.Instance.Config.Group.Current, defaultUser);
				case WriteoffOptions.Type.SpecifiedUser:
					return ServiceFactory.Instance.Orders.CreateUserDeletionMethod(removalType, comment, ServiceFactory.Instance.Config.Group.Current, selectedUser);
				default:
					throw new InvalidEnumArgumentException(nameof(writeoffOptions), (int)writeoffOptions.WriteoffType, typeof(WriteoffOptions.Type));
			}
		}

		internal static TimeSpan GetDefaultDeliveryDuration(bool isDeliveryByCourier)
		{
			return isDeliveryByCourier
				? Services.Config.DeliveryRestrictions.DefaultDeliveryDuration
				: Services.Config.DeliverySettings.DefaultSelfServiceDeliveryDuration;
		}

		internal static void NotifyBeforePaymentAdded(IBaseOrderBuilder order, IPaymentItem payment)
		{
			// Skipping here avoids calling the handlers when none are registered; any warning
			// returned blocks the payment.
			if (!Services.ApiExtensions.Notifications.HasBeforePaymentAddedHandlers)
			{
				return;
			}
			IReadOnlyCollection<string> warnings = Services.ApiExtensions.Notifications.OnBeforePaymentAdded(payment, order, null);
			if (warnings.Count > 0)
			{
				string message = warnings.Join(Environment.NewLine);
				throw new EntityUsingException(order.Id, $"Cannot add payment of type {payment.BaseType.Name}. {message}");
			}
		}

		internal static void PrecheckClientName(string name)
		{
			PrecheckStringPropertyConstraints(name, nameof(name), true, 60);
		}

		internal static void PrecheckPhone(string phone)
		{
			PrecheckStringPropertyConstraints(phone, nameof(phone), true, 40);
		}

		internal static void CheckCardNumber(string cardNumber)
		{
			PrecheckStringPropertyConstraints(cardNumber, nameof(cardNumber), false, 60);
			if (!CardUtils.AnySymbolsRegex.IsMatch(cardNumber))
			{
				throw new InvalidOperationException("The card's number has invalid format: " + cardNumber);
			}
		}

		internal static void PrecheckClientPhones(IReadOnlyCollection<PhoneDto> phones)
		{
			// Runs first so that the following lambdas never dereference a null item.
			CheckCollectionDoesNotContainNullItems(phones, nameof(phones));
			if (phones.Count == 0)
			{
				throw new ArgumentOutOfRangeException(nameof(phones), "phones collection should contain at least one item");
			}

			if (phones.Any(phone => phone.PhoneValue == null))
			{
				throw new ArgumentException("collection contains item which PhoneValue property is null.", nameof(phones));
			}

			// The Any() guard is redundant after the count check above, but keeps the main-phone
			// rule from failing on an empty collection.
			if (phones.Any() && phones.All(phone => !phone.IsMain))
			{
				throw new ArgumentException("phones does not contain a main phone");
			}

			// At most one phone may be marked as main; together with the check above, exactly one.
			if (phones.Where(p => p.IsMain).AtLeast(2))
			{
				throw new ArgumentOutOfRangeException(nameof(phones), "phones collection can contain at most one main phone (Property IsMain = true)");
			}

			// Each phone value must be non-blank and no longer than 40 characters, matching
			// PrecheckPhone.
			phones.ForEach(phone => PrecheckStringPropertyConstraints(phone.PhoneValue, $"{nameof(phone)}.{nameof(phone.PhoneValue)}", true, 40));
		}

		internal static void CheckCollectionDoesNotContainNullItems<T>(IEnumerable<T> collection, string collectionName)
			where T : class
		{
			if (collection.Contains(null))
			{
				throw new ArgumentOutOfRangeException($"{collectionName} collection cannot contain null values");
			}
		}

		internal static void CheckMainAddressIndexIsInAddressesRange(int? mainAddressIndex, int addressesCount)
		{
			// A null index means no main address; otherwise it must be a valid zero-based index,
			// so with 3 addresses only 0 to 2 pass.
			if (mainAddressIndex.HasValue && (mainAddressIndex.Value < 0 || mainAddressIndex.Value >= addressesCount))
			{
				throw new ArgumentOutOfRangeException(nameof(mainAddressIndex), mainAddressIndex,
					$"Main address index doesn't correspond to addresses count ({addressesCount}).");
			}
		}

		internal static void PrecheckAddress(IxteMexApiV7::IxteMex.Api.Data.Brd.AddressDto address)
		{
			// A missing address is allowed and is not checked.
			if (address == null)
			{
				return;
			}

			if (address.StreetId == Guid.Empty)
			{
				throw new ArgumentOutOfRangeException(nameof(address), $"{nameof(address)}.{nameof(address.StreetId)} cannot be {nameof(Guid)}.{nameof(Guid.Empty)}.");
			}

			// the maximum length of the House field may vary depending on region's configuration
			bool isUaeAddressingSystemAllowed = Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.UAE_ADDRESSING_SYSTEM);
			PrecheckStringPropertyConstraints(address.House, $"{nameof(address)}.{nameof(address.House)}", true, isUaeAddressingSystemAllowed ? 500 : 10);
			PrecheckStringPropertyConstraints(address.Building, $"{nameof(address)}.{nameof(address.Building)}", false, 10);
			PrecheckStringPropertyConstraints(address.Flat, $"{nameof(address)}.{nameof(address.Flat)}", false, isUaeAddressingSystemAllowed ? 100 : 10);
			PrecheckStringPropertyConstraints(address.Entrance, $"{nameof(address)}.{nameof(address.Entrance)}", false, 10);
			PrecheckStringPropertyConstraints(address.Floor, $"{nameof(address)}.{nameof(address.Floor)}", false, 10);
			PrecheckStringPropertyConstraints(address.Doorphone, $"{nameof(address)}.{nameof(address.Doorphone)}", false, 10);
			PrecheckStringPropertyConstraints(address.Index, $"{nameof(address)}.{nameof(address.Index)}", false, 10);
			PrecheckStringPropertyConstraints(address.ExternalCartographyId, $"{nameof(address)}.{nameof(address.ExternalCartographyId)}", false, 100);
			PrecheckStringPropertyConstraints(address.AdditionalInfo, $"{nameof(address)}.{nameof(address.AdditionalInfo)}", false, 500);
		}

		internal static void PrecheckStringPropertyConstraints(string parameterValue, string parameterName, bool checkForNullEmptyAndWhitespaces, int maxLength)
		{
			// Null passes when the blank check is off; the length limit then applies only to
			// non-null values.
			if (checkForNullEmptyAndWhitespaces && parameterValue.IsNullOrWhiteSpace())
			{
				throw new ArgumentOutOfRangeException($"{parameterName} cannot be null or empty or whitespace");
			}
			if (parameterValue != null && parameterValue.Length > maxLength)
			{
				throw new ArgumentOutOfRangeException($"{parameterName} length is {parameterValue.Length}, but it cannot be greater than {maxLength}");
			}
		}

		internal static void CheckPrimaryComponent(ICompoundOrderItemBuilder compoundItem, bool isPostCheck = false)
		{
			if (compoundItem.PrimaryComponent != null)
			{
				return;
			}

			// The post-check message is used when the session is validated at its end rather than
			// before adding a component.
			var reasonMessage = isPostCheck
				? "Primary component should have been added within the same session."
				: "Add a primary component first.";
			throw new ConstraintViolationException($"Compound item “{compoundItem.ModifierSchema.Name}” ({compoundItem.Id}) doesn't have primary component. {reasonMessage}");
		}

		private void CheckOrdersTypes()
		{
			// Only runs when the setting is NONE; other settings return here without checking.
			if (Services.Config.CafeSetup.Instance.OrderTypeFillRequirements != OrderTypeFillRequirements.NotRequired)
			{
				return;
			}
			// With no order type of the delivery service type, orders are not required to have an
			// order type.
			if (Services.ServerEntities.GetAllNotDeleted<IOrderType>(orderType => orderType.OrderServiceType == OrderServiceTypes.DeliveryByCourier).IsEmpty())
			{
				return;
			}
			// Delivery orders are exempt; only the first order found without a type is reported.
			var orderWithoutOrderType = context.CachedEntities.ChangedOrders.Where(order => !(order is IDeliveryOrderBuilder)).FirstOrDefault(o => o.OrderType == null);
			if (orderWithoutOrderType != null)
			{
				throw new OrderWithoutTypeException(orderWithoutOrderType.Id, $"Order #{orderWithoutOrderType.Number} ({orderWithoutOrderType.Id}) doesn't have order type, which is mandatory according to the settings. {nameof(IxteMexApiV7::IxteMex.Api.Editors.IEditSession.SetOrderType)} should have been called within the same edit session.");
			}
		}

		public static void CheckOrderTypeFilledIfRequired(IBaseOrder order, OrderTypeFillRequirements requirements)
		{
			if (order is IDeliveryOrder || order.OrderType != null)
			{
				return;
			}
			// Skips the check when the configured requirement is stricter than the one given, or
			// when no non-deleted order type has the delivery service type.
			if (Services.Config.CafeSetup.Instance.OrderTypeFillRequirements > requirements ||
				Services.ServerEntities.GetAllNotDeleted<IOrderType>().All(orderType => orderType.OrderServiceType != OrderServiceTypes.DeliveryByCourier))
			{
				return;
			}
			throw new OrderWithoutTypeException(order.Id, "Order type cannot be null.");
		}

		private void CheckMultipleOrdersOnTable()
		{
			// Orders bound to a reserve without a waiter are left out both here and among stored
			// orders, so they never make a table count as occupied.
			var ordersToEdit = context.CachedEntities.ChangedOrders
				.Where(order => order.ReserveId == Guid.Empty || order.Waiter != null)
				.ToList();
			if (ordersToEdit.IsEmpty())
			{
				return;
			}

			// Closed and deleted orders and delivery orders do not occupy a table for this rule.
			var allOrders = Services.Orders.GetAllNotDeletedOrders()
				.Where(order => order.Status.NotIn(OrderStatus.CLOSED, OrderStatus.DELETED) &&
					!(order is IDeliveryOrder) &&
					(order.ReserveId == Guid.Empty || order.Waiter != null))
				.ToList();
			var newOccupiedTables = ordersToEdit
				.LeftOuterJoin(allOrders,
					order => order.Id,
					order => order.Id)
				.SelectMany(pair =>
				{
					if (!pair.Second.IsEmpty)
					{
						// For an order that already existed, only tables it did not hold before
						// count as newly occupied; a new order (no match among stored orders)
						// contributes all its tables.
						return pair.First.Tables.Except(pair.Second.Value.Tables);
					}
					return pair.First.Tables;
				})
				.ToHashSetImplicit();

			// When no edited order gains a table, the permission is not checked even if tables
			// already hold several orders.
			if (newOccupiedTables.IsEmpty())
			{
				return;
			}

			// Counts distinct orders per newly occupied table, preferring the edited version of
			// each order over the stored one so that moved tables are seen at their new place.
			// Example: table T holds one open stored order and an edited order is moved onto T,
			// giving a count of 2 and requiring the permission.
			var ordersOnTablesCount = ordersToEdit
				.FullOuterJoin(allOrders,
					order => order.Id,
					order => order.Id)
				.Select(pair =>
				{
					if (!pair.First.HasValue)
					{
						// changed orders don't contain order with such id
						return new { id = pair.Second.Value.Id, tables = pair.Second.Value.Tables };
					}
					return new { id = pair.First.Value.Id, tables = pair.First.Value.Tables };
				})
				.SelectMany(
					order => order.tables.Select(table => new Pair<ITable, Guid>(table, order.id)))
				.Where(pair => newOccupiedTables.Contains(pair.First))
				.GroupBy(pair => pair.First)
				.Select(group => group.Count());

			if (ordersOnTablesCount.Any(ordersOnTable => ordersOnTable > 1))
			{
				CheckPermission(context.User, "open multiple orders on table", Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE);
			}
		}
	}
}
