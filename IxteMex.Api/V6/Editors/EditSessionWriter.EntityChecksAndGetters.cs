extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV6::IxteMex.Api.Data.Brd;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Editors.Stubs;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.V6.Extensions;
using IEntity = IxteMexApiV6::IxteMex.Api.Data.Common.IEntity;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using IRegion = Brarovo.CashServer.Services.Data.IRegion;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using IRemovalType = Brarovo.CashServer.Services.Data.IRemovalType;
using WriteoffType = Brarovo.CashServer.Services.Data.WriteoffType;
using WriteoffOptions = IxteMexApiV6::IxteMex.Api.Data.Orders.WriteoffOptions;
using AddressDto = IxteMexApiV6::IxteMex.Api.Data.Brd.AddressDto;

namespace IxteMex.Api.V6.Editors
{
	/// <summary>
	/// The checks, lookups and conversions V6's edit actions call, in the shape of V7's (the V6
	/// contract's stubs carry no id of their own: an existing entity's stub is its IEntity, a new
	/// one's is an INewEntityStub).
	/// </summary>
	internal sealed partial class EditSessionWriter
	{
		internal static void CheckExistingEntityStub<TFrontEntity>(object entity) where TFrontEntity : class, ISynchronizedFrontEntity
		{
			var versionedEntity = entity as IVersionedEntity;
			if (versionedEntity != null)
			{
				TFrontEntity frontEntity = ServiceFactory.Instance.FrontEntities.Get<TFrontEntity>(versionedEntity.Id);
				// A stale revision means the entity was changed elsewhere after this stub was
				// taken; the edit is rejected rather than overwriting it.
				if (frontEntity.SyncRevision != versionedEntity.Revision)
				{
					throw new EntityModifiedException(versionedEntity, frontEntity.SyncRevision);
				}
			}
		}

		internal static void CheckNewEntityStub(NewEntityStub entityStub, int sessionNumber, int actionNumber)
		{
			// Stubs are valid only inside the edit session that created them.
			if (entityStub.SessionNumber != sessionNumber)
			{
				throw new EntityStubUsingException("Entity " + entityStub.GetType().FullName + " was created in another edit session.");
			}

			// The stub's action number must be strictly less than the current one, so a stub
			// cannot be used in the same action that creates it.
			if (entityStub.ActionNumber >= actionNumber)
			{
				throw new EntityStubUsingException("Entity " + entityStub.GetType().FullName + " was used before creation.");
			}
		}

		internal static void CheckDeliveryIsNewOrUnconfirmedForChangingProperty(IDeliveryOrder order, string propertyName)
		{
			if (order.Delivery.Status.NotIn(DeliveryStatus.Unconfirmed, DeliveryStatus.New))
			{
				throw new EntityUsingException(order.Id, "Can change property {0} only if delivery is in Unconfirmed or New status", propertyName);
			}
		}

		internal static void CheckOrderHasNoFiscalizationError(IBaseOrder order)
		{
			if (!ServiceFactory.Instance.Orders.CanEditOrderWithFiscalizationError(order))
			{
				throw new ArgumentException(
					$"Order {order.Number} ({order.Id}) cannot be edited. The fiscalization of the order failed or was interrupted.");
			}
		}

		/// <summary>
		/// Only New and OnPayment count as open; every other status, including closed ones, is
		/// rejected.
		/// </summary>
		public static void CheckOrderStatusIsOpen(OrderStatus orderStatus)
		{
			if (orderStatus.NotIn(OrderStatus.NEW, OrderStatus.BILL))
			{
				throw new ConstraintViolationException(
					"Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}” or “{2}”.",
					orderStatus.ToApiOrderStatus(), OrderStatus.NEW.ToApiOrderStatus(), OrderStatus.BILL.ToApiOrderStatus());
			}
		}

		/// <summary>
		/// Dates outside the SQL datetime range, which starts at 1753, would fail when stored, so
		/// they are rejected here with the ISO 8601 text of the value.
		/// </summary>
		internal static void CheckDateTimeIsSqlCompatible(DateTime dateTime, string argumentName)
		{
			if (dateTime < SqlDateTime.MinValue.Value)
			{
				throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O"),
					$"Date must be convertible to sql datetime and therefore cannot be less than SqlDateTime.MinValue ({SqlDateTime.MinValue.Value:O})");
			}
			if (dateTime > SqlDateTime.MaxValue.Value)
			{
				throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O"),
					$"Date must be convertible to sql datetime and therefore cannot be greater than SqlDateTime.MaxValue ({SqlDateTime.MaxValue.Value:O})");
			}
		}

		internal static TimeSpan GetDefaultDeliveryDuration(bool isDeliveryByCourier)
		{
			return isDeliveryByCourier
				? ServiceFactory.Instance.Config.DeliveryRestrictions.DefaultDeliveryDuration
				: ServiceFactory.Instance.Config.DeliverySettings.DefaultSelfServiceDeliveryDuration;
		}

		internal static void PrecheckPhone(string phone)
		{
			PrecheckStringPropertyConstraints(phone, nameof(phone), true, 40);
		}

		internal static void PrecheckAddress(AddressDto address)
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
			bool isUaeAddressingSystemAllowed = ServiceFactory.Instance.License.IsRegionalFeatureAllowed(Brarovo.Data.RegionalFeatureId.UAE_ADDRESSING_SYSTEM);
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

		internal static Brarovo.CashServer.Services.Data.Address ConvertAddress(AddressDto address)
		{
			if (address == null)
			{
				throw new ArgumentNullException(nameof(address));
			}

			// An empty region id means the address has no region, so the region is null rather
			// than a failed lookup.
			var region = address.RegionId == Guid.Empty ? null : ServiceFactory.Instance.ServerEntities.Get<IRegion>(address.RegionId);
			return new Brarovo.CashServer.Services.Data.Address(address.House, address.Building, address.Flat,
				address.Entrance,
				address.Floor, address.Doorphone, address.Index, address.ExternalCartographyId, address.AdditionalInfo,
				address.StreetId,
				region, false);
		}

		internal static IPaymentItem ConvertPaymentItem(IEntity entityStub, IBaseOrderBuilder order)
		{
			return order.Payments.SingleOrDefault(c => c.Id == entityStub.Id);
		}

		/// <summary>
		/// Resolves a reference to either an order created in this session or a stored order,
		/// delivery or not. It returns a builder that is shared for the rest of the session.
		/// </summary>
		internal static IBaseOrderBuilder GetOrder(IDictionary<int, object> entityStubs, CachedEntities cache, IOrderStub entityStub)
		{
			// New orders are the objects that earlier actions of this session created, keyed by
			// the action number that created them.
			if (entityStub is INewEntityStub)
			{
				return (IBaseOrderBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			return GetOrder(cache, ((IEntity)entityStub).Id);
		}

		/// <summary>
		/// Looks in the delivery cache before the plain order cache, so one id never produces two
		/// builders across the two caches.
		/// </summary>
		internal static IBaseOrderBuilder GetOrder(CachedEntities cache, Guid entityId)
		{
			if (cache.DeliveryOrders.ContainsKey(entityId)) return cache.DeliveryOrders[entityId];
			if (cache.Orders.ContainsKey(entityId)) return cache.Orders[entityId];

			IBaseOrderEntity entity = ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(entityId);
			if (entity == null)
			{
				throw new EntityNotFoundException(entityId, typeof(IxteMexApiV6::IxteMex.Api.Data.Orders.IOrder));
			}

			// Delivery orders are cached apart so that GetDeliveryOrder later returns this same
			// builder instance.
			if (entity is IDeliveryOrderEntity)
			{
				IDeliveryOrderBuilder deliveryEntity = ((IDeliveryOrderEntity)entity).CreateBuilder();
				cache.DeliveryOrders.Add(entityId, deliveryEntity);
				return deliveryEntity;
			}
			IBaseOrderBuilder entityBuilder = entity.CreateBuilder();
			cache.Orders.Add(entityId, entityBuilder);
			return entityBuilder;
		}

		internal static IDeliveryOrderBuilder GetDeliveryOrder(IDictionary<int, object> entityStubs, CachedEntities cache, IDeliveryOrderStub entityStub)
		{
			if (entityStub is INewEntityStub)
			{
				return (IDeliveryOrderBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			return GetDeliveryOrder(cache, ((IEntity)entityStub).Id);
		}

		internal static IDeliveryOrderBuilder GetDeliveryOrder(CachedEntities cache, Guid entityId)
		{
			// Only the delivery cache is consulted; a null result below means the id is missing
			// or is not a delivery order.
			if (cache.DeliveryOrders.ContainsKey(entityId)) return cache.DeliveryOrders[entityId];

			IDeliveryOrderEntity entity = ServiceFactory.Instance.FrontEntities.Get<IDeliveryOrderEntity>(entityId);
			if (entity == null)
			{
				throw new EntityNotFoundException(entityId, typeof(IxteMexApiV6::IxteMex.Api.Data.Orders.IDeliveryOrder));
			}

			IDeliveryOrderBuilder entityBuilder = entity.CreateBuilder();
			cache.DeliveryOrders.Add(entityId, entityBuilder);
			return entityBuilder;
		}

		internal static ICustomerBuilder GetClient(IDictionary<int, object> entityStubs, CachedEntities cache, IClientStub entityStub)
		{
			if (entityStub is INewEntityStub)
			{
				return (ICustomerBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			return GetClient(cache, ((IEntity)entityStub).Id);
		}

		/// <summary>
		/// A customer referenced several times in one session resolves to the single builder kept
		/// in cache.Clients.
		/// </summary>
		internal static ICustomerBuilder GetClient(CachedEntities cache, Guid entityId)
		{
			if (cache.Clients.ContainsKey(entityId)) return cache.Clients[entityId];

			ICustomerEntity entity = ServiceFactory.Instance.CommonEntities.Get<ICustomerEntity>(entityId);
			if (entity == null)
			{
				throw new EntityNotFoundException(entityId, typeof(IxteMexApiV6::IxteMex.Api.Data.Brd.IClient));
			}

			ICustomerBuilder entityBuilder = entity.CreateBuilder();
			cache.Clients.Add(entityId, entityBuilder);
			return entityBuilder;
		}

		/// <summary>
		/// A payment created in this session is taken from the created entities; a stored one is
		/// looked up by convert, and only a null result is turned into "not found".
		/// </summary>
		internal static IPaymentItem GetPaymentItem(IDictionary<int, object> entityStubs, IEntity entityStub, Func<IPaymentItem> convert)
		{
			if (entityStub is INewEntityStub)
			{
				return (IPaymentItem)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			IPaymentItem entity = convert();
			if (entity == null)
			{
				throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentItem));
			}
			return entity;
		}

		internal static IUser GetUser(IxteMexApiV6::IxteMex.Api.Data.Security.IUser entity)
		{
			return ServiceFactory.Instance.ServerEntities.Get<IUser>(entity.Id);
		}

		internal static IOrderType GetOrderType(IxteMexApiV6::IxteMex.Api.Data.Organization.IOrderType entity)
		{
			return ServiceFactory.Instance.ServerEntities.Get<IOrderType>(entity.Id);
		}

		/// <summary>Resolved on each read from the host's print manager.</summary>
		internal static IPrintManagerCore PrintManager => IxteMex.Api.PrintManager.Instance;

		internal static void PreCheckDeletionComment(string comment)
		{
			if (comment != null && comment.Length > 255)
			{
				throw new ConstraintViolationException("Length of order item deletion comment („{0}“) is greater than max comment length ({1}).", comment, 255);
			}
		}

		/// <summary>
		/// The removal type must be usable and consistent (an account goes with a write-off type),
		/// and the requested write-off kind must be one the removal type's flags allow.
		/// </summary>
		internal static void CheckWriteoffOptions(string comment, WriteoffOptions writeoffOptions, IRemovalType removalType, IUser user)
		{
			if (!removalType.IsAvailableForManualInFront)
			{
				throw new ConstraintViolationException("Removal type “{0}” ({1}) isn't allowed for usage.", removalType.Name, removalType.Id);
			}
			if (removalType.ReasonRequired && comment.IsNullOrWhiteSpace())
			{
				throw new ConstraintViolationException("Removal type “{0}” ({1}) hasn't a required comment.", removalType.Name, removalType.Id);
			}
			if (removalType.Account == null && removalType.WriteoffType != WriteoffType.None)
			{
				throw new EntityUsingException(removalType.Id, "Removal type “" + removalType.Name + "” fields are inconsistent: account is null, but some write-off types are available.");
			}
			if (removalType.Account != null && removalType.WriteoffType == WriteoffType.None)
			{
				throw new EntityUsingException(removalType.Id, "Removal type “" + removalType.Name + "” fields are inconsistent: account is not null, but there is no available write-off type.");
			}
			switch (writeoffOptions.WriteoffType)
			{
				case WriteoffOptions.Type.DoNotSet:
					// A removal type written off only on a user needs a user with an open personal session.
					if (removalType.WriteoffType == WriteoffType.User)
					{
						if (user == null)
						{
							throw new ConstraintViolationException("Removal type “{0}” has only available write-off type “{1}”, which has no required user.", removalType.Name, WriteoffType.User);
						}
						if (!ServiceFactory.Instance.Users.HasPersonalSession(user))
						{
							throw new ConstraintViolationException("Selected user “{0}” doesn't have open personal session.", user.Name);
						}
					}
					break;
				case WriteoffOptions.Type.NoWriteoff:
					if (removalType.WriteoffType != WriteoffType.None)
					{
						throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);
					}
					break;
				case WriteoffOptions.Type.BusinessAccount:
					if (!removalType.WriteoffType.HasFlag(WriteoffType.Cafe))
					{
						throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);
					}
					break;
				case WriteoffOptions.Type.UserAccountDefault:
					if (!removalType.WriteoffType.HasFlag(WriteoffType.Waiter))
					{
						throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);
					}
					break;
				case WriteoffOptions.Type.UserAccountSelected:
					if (!removalType.WriteoffType.HasFlag(WriteoffType.User))
					{
						throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);
					}
					if (user == null)
					{
						throw new ConstraintViolationException("Removal type “{0}” write-off type “{1}” requires a user.", removalType.Name, writeoffOptions.WriteoffType);
					}
					if (!ServiceFactory.Instance.Users.HasPersonalSession(user))
					{
						throw new ConstraintViolationException("Selected user “{0}” doesn't have open personal session.", user.Name);
					}
					break;
				default:
					throw new InvalidEnumArgumentException(nameof(writeoffOptions), (int)writeoffOptions.WriteoffType, typeof(WriteoffOptions.Type));
			}
		}

		/// <summary>
		/// DoNotSet lets the removal type decide: no account means no write-off, the Cafe flag wins
		/// over User, User writes off on the default user, any other case on the selected user.
		/// </summary>
		internal static IOrderDeletionMethod CreateDeletionMethod(string comment, WriteoffOptions writeoffOptions, IRemovalType removalType, IUser selectedUser, IUser defaultUser)
		{
			switch (writeoffOptions.WriteoffType)
			{
				case WriteoffOptions.Type.DoNotSet:
					if (removalType.Account == null)
						return ServiceFactory.Instance.Orders.CreateNowriteoffDeletionMethod(removalType, comment);
					if (removalType.WriteoffType.HasFlag(WriteoffType.Cafe))
						return ServiceFactory.Instance.Orders.CreateCafeDeletionMethod(removalType, comment);
					if (removalType.WriteoffType.HasFlag(WriteoffType.User))
						return ServiceFactory.Instance.Orders.CreateUserDeletionMethod(removalType, comment, ServiceFactory.Instance.Config.Group.Current, defaultUser);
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
					throw new InvalidEnumArgumentException(nameof(writeoffOptions), (int)writeoffOptions.WriteoffType, typeof(WriteoffOptions.Type));
			}
		}

		public static void CheckOrderStatusIsNew(OrderStatus orderStatus)
		{
			if (orderStatus != OrderStatus.NEW)
			{
				throw new ConstraintViolationException(
					"Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}”.",
					orderStatus.ToApiOrderStatus(), OrderStatus.NEW.ToApiOrderStatus());
			}
		}

		/// <summary>
		/// The first matching branch wins: delivery orders, banquet orders (a reserve and no
		/// waiter), other users' orders in sections where waiters can't open them, then the rest.
		/// </summary>
		public static void CheckOrderAccessPermissions(IBaseOrder order, IUser user)
		{
			if (order is IDeliveryOrderBuilder)
			{
				CheckPermission(user, "Access denied. User must have {0} permission to edit delivery orders.", Permission.CAN_EDIT_DELIVERY);
			}
			else if (order.ReserveId != Guid.Empty && order.Waiter == null)
			{
				CheckPermission(user, "Access denied. User must have {0} permission to edit banquet orders.", Permission.CAN_EDIT_RESERVES);
			}
			else if (order.Waiter != user && !order.RestaurantSection.WaiterCanOpenOthersOrders)
			{
				CheckPermission(user, "Access denied. User must have {0} permission to edit orders of other users.", Permission.CAN_ACCESS_OTHERS_TABLES);
			}
			else
			{
				CheckPermission(user, Brarovo.CashServer.Services.PermissionsCheckMode.Any, "Access denied. User must have {0} or {1} permission to edit orders.",
					Permission.CAN_HAVE_ORDERS, Permission.CAN_ACCESS_OTHERS_TABLES);
			}
		}

		/// <summary>
		/// Applies only when the bill was cancelled without confirmation: with an item, that item
		/// decides; with none, any affected entry of the order (children included) needs CAN_CANCEL_BILL.
		/// </summary>
		public static void CheckBillCancelledWithoutConfirmation(IBaseOrder order, IUser user, Either<IRootOrderItem, IChoiceBindingEntry> item = null)
		{
			if (order.BillCancelledWithoutConfirmation)
			{
				var editsItem = item != null
					? item.Case(
						rootOrderItem => rootOrderItem.BillCancelledWithoutConfirmation(),
						choiceBindingEntry => choiceBindingEntry.BillCancelledWithoutConfirmation())
					: ServiceFactory.Instance.Orders.GetIncludedItems(order)
						.SelectMany(i => i.WithIncludedChildren())
						.Any(e => e.BillCancelledWithoutConfirmation());
				if (editsItem)
				{
					CheckPermission(user, "Access denied. User must have {0} permission to edit orders which bill cancelled without confirmation.", Permission.CAN_CANCEL_BILL);
				}
			}
		}

		internal static void CheckPermission(IUser user, string messageFormat, Permission permission)
		{
			CheckPermission(user, Brarovo.CashServer.Services.PermissionsCheckMode.All, messageFormat, permission);
		}

		/// <summary>The permissions' local names fill the message's placeholders in order.</summary>
		internal static void CheckPermission(IUser user, Brarovo.CashServer.Services.PermissionsCheckMode checkMode, string messageFormat, params Permission[] permissions)
		{
			if (!user.Allowed(checkMode, permissions))
			{
				throw new PermissionDeniedException(string.Format(messageFormat, permissions.Select(p => p.LocalName).ToArray()));
			}
		}

		/// <summary>
		/// An item created in this session is taken from the created entities; a stored one is
		/// looked up by convert, and only a null result is turned into "not found".
		/// </summary>
		internal static IRootOrderItemBuilder GetOrderRootItem(IDictionary<int, object> entityStubs, IOrderRootItemStub entityStub, Func<IRootOrderItemBuilder> convert)
		{
			if (entityStub is INewEntityStub)
			{
				return (IRootOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			IRootOrderItemBuilder entity = convert();
			if (entity == null)
			{
				throw new EntityNotFoundException(((IEntity)entityStub).Id, typeof(IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderRootItem));
			}
			return entity;
		}

		internal static IRootOrderItemBuilder ConvertOrderRootItem(IOrderRootItemStub entityStub, IBaseOrderBuilder order)
			=> order.Items.SingleOrDefault(i => i.Id == ((IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderRootItem)entityStub).Id);
	}
}
