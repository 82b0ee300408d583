extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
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
	}
}
