/*
 * Validates input and enforces commit-time rules for an edit session, and builds order deletion
 * methods from write-off options. The static prechecks reject bad client, phone, discount-card and
 * address input with argument exceptions before the input is applied. The private checks run over
 * the context's changed orders and delivery orders before commit and throw
 * ConstraintViolationException when order type, guests, tables, delivery times or compound items
 * break the rules. Several checks read global configuration, licensing and stored entities through
 * ServiceFactory and Services, so their outcome depends on current server settings.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using Brarovo.Framework.Attributes.Debug;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Security;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using Brarovo.Framework.Data.ServiceOperationResult;
using Brarovo.Framework.Deprecated;
using IxteMexApiV5::IxteMex.Api.V5.Data.DataTransferObjects;
using IxteMexApiV5::IxteMex.Api.V5.Data.View;
using IxteMexApiV5::IxteMex.Api.V5.Exceptions;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using EditSessionId = System.Guid;
using IRemovalType = Brarovo.CashServer.Services.Data.IRemovalType;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using AddressDto = IxteMexApiV5::IxteMex.Api.V5.Data.DataTransferObjects.AddressDto;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using WriteoffType = Brarovo.CashServer.Services.Data.WriteoffType;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Api.V5.Editors {
	internal sealed partial class EditSessionWriter : IDisposable {
		/// <summary>
		/// Maps the chosen write-off option to a deletion method from the order service. For
		/// DoNotSet the removal type decides: no account means no write-off, the Cafe flag is
		/// tested before the User flag, the User flag uses the default user, and anything else uses
		/// the selected user. For example, a removal type with an account and both Cafe and User
		/// flags gets the cafe deletion method. An unlisted enum value throws
		/// InvalidEnumArgumentException.
		/// </summary>
		internal static IOrderDeletionMethod CreateDeletionMethod(string comment, WriteoffOptions writeoffOptions, IRemovalType removalType, IUser selectedUser, IUser defaultUser) {
			switch (writeoffOptions.WriteoffType)
			{
				case WriteoffOptions.Type.DoNotSet:
					if (removalType.Account == null)
					{
						return ServiceFactory.Instance.Orders.CreateNowriteoffDeletionMethod(removalType, comment);
					}
					if (removalType.WriteoffType.HasFlag(WriteoffType.Cafe))
					{
						return ServiceFactory.Instance.Orders.CreateCafeDeletionMethod(removalType, comment);
					}
					if (removalType.WriteoffType.HasFlag(WriteoffType.User))
					{
						return ServiceFactory.Instance.Orders.CreateUserDeletionMethod(removalType, comment, ServiceFactory.Instance.Config.Group.Current, defaultUser);
					}
					return ServiceFactory.Instance.Orders.CreateUserDeletionMethod(removalType, comment, ServiceFactory.Instance.Config.Group.Current, selectedUser);
				case WriteoffOptions.Type.NoWriteoff:
					return ServiceFactory.Instance.Orders.CreateNowriteoffDeletionMethod(removalType, comment);
				case WriteoffOptions.Type.BusinessAccount:
					return ServiceFactory.Instance.Orders.CreateCafeDeletionMethod(removalType, comment);
				case WriteoffOptions.Type.UserAccountDefault:
					return ServiceFactory.Instance.Orders.CreateUserDeletionMethod(removalType, comment, ServiceFactory.Instance.Config.Group.Current, defaultUser);
				case WriteoffOptions.Type.UserAccountSelected:
					return ServiceFactory.Instance.Orders.CreateUserDeletionMethod(removalType, comment, ServiceFactory.Instance.Config.Group.Current, selectedUser);
				default:
					throw new InvalidEnumArgumentException("writeoffOptions", (int)writeoffOptions.WriteoffType, typeof(WriteoffOptions.Type));
			}
		}

		/// <summary>
		/// Gets delivery duration default value. Because of back-end restricts duration setting, we have two DeliveryDuration setting:
		/// One is global delivery restriction (for User managed delivery), and the second is local delivery restriction (for Self service delivery).
		/// </summary>
		internal static TimeSpan GetDefaultDeliveryDuration(bool isDeliveryByCourier)
		{
			return isDeliveryByCourier
				? ServiceFactory.Instance.Config.DeliveryRestrictions.DefaultDeliveryDuration
				: ServiceFactory.Instance.Config.DeliverySettings.DefaultSelfServiceDeliveryDuration;
		}

		#region checks

		/// <summary>
		/// Client name is required (not null, empty or whitespace) and at most 60 characters;
		/// violations surface as ArgumentOutOfRangeException from
		/// PrecheckStringPropertyConstraints.
		/// </summary>
		internal static void PrecheckClientName(string name)
		{
			PrecheckStringPropertyConstraints(name, "name", true, 60);
		}

		/// <summary>
		/// Phone is required and at most 40 characters.
		/// </summary>
		internal static void PrecheckPhone(string phone)
		{
			PrecheckStringPropertyConstraints(phone, "phone", true, 40);
		}

		internal static void PrecheckDiscountCard(string cardNumber, IPriceCategory priceCategory, IDiscountType discountType)
		{
			// Emptiness is not enforced here, only the 60-character limit; the number must still
			// match CardUtils.AnySymbolsRegex below.
			PrecheckStringPropertyConstraints(cardNumber, "cardNumber", false, 60);

			if (!CardUtils.AnySymbolsRegex.IsMatch(cardNumber))
				throw new InvalidOperationException("The card's number has invalid format.");

			// A card may carry a price category or a discount type, or neither, but never both.
			if (priceCategory != null && discountType != null)
				throw new InvalidOperationException("Client discount card can have either a discount type or price category.");

			if (discountType != null)
			{
				// The discount type is resolved by id among server entities, and the card is
				// rejected unless that entity is an ICardDiscountType.
				var discount = Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id);
				if (!(discount is ICardDiscountType))
					throw new InvalidOperationException("The card has invalid discount type.");
			}
		}

		/// <summary>
		/// Checks run in this order and stop at the first failure: null items, empty list, null
		/// PhoneValue, no main phone, more than one main phone, then each value must be non-blank
		/// and at most 40 characters. For example, two phones both marked IsMain make AtLeast(2)
		/// true and throw ArgumentOutOfRangeException.
		/// </summary>
		internal static void PrecheckClientPhones(List<PhoneDto> phones)
		{
			CheckCollectionDoesNotContainNullItems(phones, "phones");
			if (phones.Count == 0)
				throw new ArgumentOutOfRangeException("phones", "phones collection should contain at least one item");
			if (phones.Any(phone => phone.PhoneValue == null))
				throw new ArgumentException(@"collection contains item which PhoneValue property is null.", "phones");
			if (phones.Any() && phones.All(phone => !phone.IsMain))
				throw new ArgumentException("phones does not contain a main phone");
			if (phones.Where(p => p.IsMain).AtLeast(2))
				throw new ArgumentOutOfRangeException("phones", "phones collection can contain at most one main phone (Property IsMain = true)");
			phones.ForEach(phone => PrecheckStringPropertyConstraints(phone.PhoneValue, "phone.PhoneValue", true, 40));
		}

		/// <summary>
		/// Null detection uses Contains, so the whole sequence is enumerated when no null is
		/// present.
		/// </summary>
		internal static void CheckCollectionDoesNotContainNullItems<T>(IEnumerable<T> collection, string collectionName) where T : class
		{
			if (collection.Contains(null))
			{
				throw new ArgumentOutOfRangeException(collectionName + " collection cannot contain null values");
			}
		}

		/// <summary>
		/// A null index means no main address and always passes. With 3 addresses, indexes 0 to 2
		/// pass and 3 or -1 throw; with 0 addresses, any non-null index throws.
		/// </summary>
		internal static void CheckMainAddressIndexIsInAddressesRange(int? mainAddressIndex, int addressesCount)
		{
			if (mainAddressIndex.HasValue && (mainAddressIndex.Value < 0 || mainAddressIndex.Value >= addressesCount))
			{
				throw new ArgumentOutOfRangeException("mainAddressIndex", mainAddressIndex, string.Format("Main address index doesn't correspond to addresses count ({0}).", addressesCount));
			}
		}

		/// <summary>
		/// Street id and house are required; every other part is optional but length-limited. When
		/// the UAE addressing regional feature is licensed, the house limit rises from 10 to 500
		/// and the flat limit from 10 to 100.
		/// </summary>
		internal static void PrecheckAddress(AddressDto address)
		{
			if (address == null)
			{
				throw new ArgumentNullException("address");
			}
			if (address.StreetId == Guid.Empty)
			{
				throw new ArgumentOutOfRangeException("address", "address.StreetId cannot be Guid.Empty.");
			}
			bool uae = Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.UAE_ADDRESSING_SYSTEM);
			PrecheckStringPropertyConstraints(address.House, "address.House", true, maxLength: uae ? 500 : 10);
			PrecheckStringPropertyConstraints(address.Building, "address.Building", false, maxLength: 10);
			PrecheckStringPropertyConstraints(address.Flat, "address.Flat", false, maxLength: uae ? 100 : 10);
			PrecheckStringPropertyConstraints(address.Entrance, "address.Entrance", false, maxLength: 10);
			PrecheckStringPropertyConstraints(address.Floor, "address.Floor", false, maxLength: 10);
			PrecheckStringPropertyConstraints(address.Doorphone, "address.Doorphone", false, maxLength: 10);
			PrecheckStringPropertyConstraints(address.Index, "address.Index", false, maxLength: 10);
			PrecheckStringPropertyConstraints(address.ExternalCartographyId, "address.ExternalCartographyId", false, maxLength: 100);
			PrecheckStringPropertyConstraints(address.AdditionalInfo, "address.AdditionalInfo", false, maxLength: 500);
		}

		/// <summary>
		/// With the required flag set, null, empty and whitespace values throw. Otherwise null
		/// passes, because the length check only applies to non-null values. For example, "abc"
		/// with maxLength 2 produces "name length is 3, but it cannot be greater than 2".
		/// </summary>
		internal static void PrecheckStringPropertyConstraints(string parameterValue, string parameterName, bool checkForNullEmptyAndWhitespaces, int maxLength)
		{
			if (checkForNullEmptyAndWhitespaces && parameterValue.IsNullOrWhiteSpace())
			{
				throw new ArgumentOutOfRangeException(parameterName + " cannot be null or empty or whitespace");
			}
			if (parameterValue != null && parameterValue.Length > maxLength)
			{
				throw new ArgumentOutOfRangeException(string.Format("{0} length is {1}, but it cannot be greater than {2}", parameterName, parameterValue.Length, maxLength));
			}
		}

		/// <summary>
		/// Passes silently when a primary component exists. isPostCheck only changes the hint in
		/// the message: at commit it says the component should have been added in the same session,
		/// before that it says to add it first.
		/// </summary>
		internal static void CheckPrimaryComponent(ICompoundOrderItemBuilder compoundItem, bool isPostCheck = false)
		{
			if (compoundItem.PrimaryComponent != null)
			{
				return;
			}
			string whenToCheck = isPostCheck
				? "Primary component should have been added within the same session."
				: "Add a primary component first.";
			throw new ConstraintViolationException(string.Format("Compound item “{0}” ({1}) doesn't have primary component. {2}",
				compoundItem.ModifierSchema.Name, compoundItem.Id, whenToCheck));
		}

		#endregion

		#region checks before commit

		/// <summary>
		/// Enforced only when the setting is Always and at least one non-deleted order type has the
		/// Common service type; otherwise it returns. Delivery orders are skipped, and only the
		/// first changed order without a type is reported.
		/// </summary>
		private void CheckOrdersTypes()
		{
			bool checkOrderTypeFillRequirement = Services.Config.CafeSetup.Instance.OrderTypeFillRequirements == OrderTypeFillRequirements.Always;

			if (!checkOrderTypeFillRequirement || Services.ServerEntities.GetAllNotDeleted<IOrderType>(orderType => orderType.OrderServiceType == OrderServiceTypes.Common).IsEmpty())
				return;

			var newOrderWithOrderTypeMissing = context.CachedEntities.ChangedOrders
				.Where(order => !(order is IDeliveryOrderBuilder))
				.FirstOrDefault(o => o.OrderType == null);

			if (newOrderWithOrderTypeMissing != null)
				throw new ConstraintViolationException(string.Format("Order #{0} ({1}) doesn't have order type, which is mandatory according to the settings. {2} should have been called within the same edit session.",
					newOrderWithOrderTypeMissing.Number, newOrderWithOrderTypeMissing.Id, "SetOrderType"));
		}

		/// <summary>
		/// Returns when the order is a delivery or already has a type. It also returns when the
		/// configured requirement compares greater than the passed requirement, or when no
		/// non-deleted order type has the Common service type. Otherwise it throws.
		/// </summary>
		public static void CheckOrderTypeFilledIfRequired(IBaseOrderBuilder order, OrderTypeFillRequirements requirements)
		{
			if (order is IDeliveryOrderBuilder || order.OrderType != null)
				return;

			if (Services.Config.CafeSetup.Instance.OrderTypeFillRequirements > requirements
				|| Services.ServerEntities.GetAllNotDeleted<IOrderType>().All(orderType => orderType.OrderServiceType != OrderServiceTypes.Common))
				return;

			throw new ConstraintViolationException("Order type cannot be null.");
		}

		/// <summary>
		/// Only orders without a reserve, or with a waiter, are considered on both sides. Newly
		/// occupied tables are all tables of changed orders not yet stored, plus tables an existing
		/// order gained compared with its stored version. The full outer join then takes each
		/// order's changed version when present, or else its stored one, and counts orders per
		/// newly occupied table. For example, stored A on T1 changed to T1 and T2, with stored B on
		/// T2, gives new tables {T2}; T2 then has two orders, so the OPEN_MULTIPLE_ORDERS_ON_TABLE
		/// permission is checked.
		/// </summary>
		private void CheckMultipleOrdersOnTable()
		{
			var changedOrders = context.CachedEntities.ChangedOrders.Where(order => order.ReserveId == Guid.Empty || order.Waiter != null).ToList();

			if (changedOrders.IsEmpty())
				return;

			var notDeletedOrders = Services.Orders.GetAllNotDeletedOrders().Where(order => order.Status.NotIn(OrderStatus.CLOSED, OrderStatus.Cancelled) &&
				!(order is IDeliveryOrder) && (order.ReserveId == Guid.Empty || order.Waiter != null)).ToList();

			var newOccupiedTables = changedOrders.LeftOuterJoin(notDeletedOrders, order => order.Id, order => order.Id).
				SelectMany(pair => pair.Second.IsEmpty ? pair.First.Tables : pair.First.Tables.Except(pair.Second.Value.Tables)).
				ToHashSet();

			if (newOccupiedTables.IsEmpty())
				return;

			if (
				changedOrders.FullOuterJoin(notDeletedOrders, order => order.Id, order => order.Id).
				Select(pair => pair.First.HasValue
					? new { Id = pair.First.Value.Id, Tables = pair.First.Value.Tables }
					: new { Id = pair.Second.Value.Id, Tables = pair.Second.Value.Tables }).
				SelectMany(order => order.Tables.Select(table => new Pair<ITable, Guid>(table, order.Id))).
				Where(pair => newOccupiedTables.Contains(pair.First)).
				GroupBy(pair => pair.First).
				Select(group => group.Count()).
				Any(ordersOnTable => ordersOnTable > 1))
				CheckPermission(context.User, "Access denied. User must have {0} permission to open multiple orders on table", Brarovo.Data.Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE);
		}

		/// <summary>
		/// Applies to regular and delivery orders alike; the first violating order aborts the
		/// commit.
		/// </summary>
		private void CheckOrdersHaveGuests()
		{
			context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders)
				.ForEach(CheckOrderHasGuests);
		}

		/// <summary>
		/// Each order needs at least one guest, and its estimated guest count must not be below the
		/// guests actually added; for example, InitialGuestsAmount 2 with 3 guests throws.
		/// </summary>
		private static void CheckOrderHasGuests(IBaseOrderBuilder order)
		{
			if (order.Guests.Count == 0)
			{
				throw new ConstraintViolationException(string.Format("Order #{0} ({1}) doesn't have guests. Each order must contain at least one guest, which should be added within the same edit session.",
					 order.Number, order.Id));
			}
			if (order.InitialGuestsAmount < order.Guests.Count)
			{
				throw new ConstraintViolationException("Estimated guests count {0} is less than added guests count {1}.", order.InitialGuestsAmount, order.Guests.Count);
			}
		}

		private void CheckDeliveriesStatusAndTimeConstraints()
		{
			context.CachedEntities.ChangedDeliveryOrders.ForEach(CheckDeliveryStatusAndTimeConstraints);
		}

		/// <summary>
		/// Keeps two invariants on the delivery: ConfirmTime is set exactly when the status is not
		/// Unconfirmed, and ActualTime is set exactly when the status is Closed.
		/// </summary>
		private static void CheckDeliveryStatusAndTimeConstraints(IDeliveryOrderBuilder deliveryOrder)
		{
			if (deliveryOrder == null)
			{
				throw new ArgumentNullException("deliveryOrder");
			}
			if (deliveryOrder.Delivery.Status != DeliveryStatus.Unconfirmed && deliveryOrder.Delivery.ConfirmTime == null)
			{
				throw new ConstraintViolationException("Confirm time should be specified for confirmed delivery {0}.", deliveryOrder.Id);
			}
			if (deliveryOrder.Delivery.Status == DeliveryStatus.Unconfirmed && deliveryOrder.Delivery.ConfirmTime != null)
			{
				throw new ConstraintViolationException("Confirm time should not be specified for unconfirmed delivery {0}.", deliveryOrder.Id);
			}
			if (deliveryOrder.Delivery.Status == DeliveryStatus.Closed && deliveryOrder.Delivery.ActualTime == null)
			{
				throw new ConstraintViolationException("Actual deliver time should be specified for delivered delivery {0}.", deliveryOrder.Id);
			}
			if (deliveryOrder.Delivery.Status != DeliveryStatus.Closed && deliveryOrder.Delivery.ActualTime != null)
			{
				throw new ConstraintViolationException("Actual deliver time should not be specified for not delivered delivery {0}.", deliveryOrder.Id);
			}
		}

		/// <summary>
		/// At commit, every compound item in changed regular and delivery orders must have a
		/// primary component; passing true selects the same-session hint in the message.
		/// </summary>
		private void CheckCompoundItemsHavePrimaryComponents()
		{
			context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders)
				.SelectMany(order => order.Items)
				.OfType<ICompoundOrderItemBuilder>()
				.ForEach(compoundItem => CheckPrimaryComponent(compoundItem, true));
		}

		/// <summary>
		/// For each changed order, mandatory modifiers are checked before duplicated ones, and the
		/// first exception stops the loop.
		/// </summary>
		private void CheckModifiers()
		{
			foreach (var order in context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders))
			{
				CheckMandatoryModifiers(order);
				CheckDuplicatedModifiers(order);
			}
		}

		#endregion
	}
}
