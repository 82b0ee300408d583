/*
 * Defines an edit-session action that validates and creates one delivery order. Its validation
 * runs in two stages. PreCheckArguments works on the API-level stubs: it checks for nulls, the
 * order service type, date ranges, the phone, and the address against the configured delivery
 * mode. WriteChanges then resolves the stubs into service entities, runs Check against the
 * resolved order type, and hands creation to CreateDeliveryOrderWithPredefinedId. It finally
 * records the resulting lock and entity in the session context so that later actions can find
 * them.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV6::IxteMex.Api.Data.Brd;
using AddressDto = IxteMexApiV6::IxteMex.Api.Data.Brd.AddressDto;
using DeliverySettingsServiceType = Brarovo.Data.DeliverySettingsServiceType;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.Data.Security;
using IxteMexApiV6::IxteMex.Api.Editors.Stubs;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V6.Data;
using IxteMex.Api.V6.Extensions;

namespace IxteMex.Api.V6.Editors.Actions
{
	[Serializable]
	internal sealed class CreateDeliveryOrder : IEditActionBase
	{
		/// <summary>
		/// Runs on unresolved API types. The presence of an address is what separates a courier
		/// order from a self-service order. With an address, a SELF_SERVICE_ONLY configuration
		/// rejects the call; without one, COURIER_ONLY rejects it. Number, duration, client and
		/// deliveryOperator are accepted here without inspection.
		/// </summary>
		internal static void PreCheck(
			int? number, DateTime creationTime, string phone, AddressDto address, TimeSpan? duration, DateTime expectedDeliverTime,
			IOrderType type, IClientStub client, IUser deliveryOperator)
		{
			if (type.OrderServiceType == IxteMexApiV6::IxteMex.Api.Data.Common.OrderServiceType.Common)
				throw new ConstraintViolationException("Order service type of order type cannot be 'Common'.");
			// The second argument labels which value failed, so each date is checked separately
			// under its own name.
			EditSessionWriter.CheckDateTimeIsSqlCompatible(creationTime, "creationTime");
			EditSessionWriter.CheckDateTimeIsSqlCompatible(expectedDeliverTime, "expectedDeliverTime");
			EditSessionWriter.PrecheckPhone(phone);
			if (address != null)
			{
				if (ServiceFactory.Instance.Config.DeliverySettings.ServiceType == DeliverySettingsServiceType.SELF_SERVICE_ONLY)
					throw new ConstraintViolationException("Cannot create courier delivery: current delivery service mode is self-service only.");
				EditSessionWriter.PrecheckAddress(address);
			}
			else
			{
				if (ServiceFactory.Instance.Config.DeliverySettings.ServiceType == DeliverySettingsServiceType.COURIER_ONLY)
					throw new ConstraintViolationException("Cannot create self-service delivery: current delivery service mode is courier-service only.");
			}
		}

		/// <summary>
		/// Matches the address against the resolved order type, which PreCheck cannot see. A
		/// DeliveryByCourier type with a null address throws, and so does a DeliveryPickup type
		/// with an address. Any other service type passes whether or not an address is given.
		/// </summary>
		internal static void Check(
			int? number, DateTime creationTime, string phone, AddressDto address, TimeSpan? duration, DateTime expectedDeliverTime,
			Brarovo.CashServer.Services.Data.IOrderType type, ICustomerBuilder client, Brarovo.CashServer.Services.Data.IUser deliveryOperator, SessionContext context)
		{
			if (address == null && type.OrderServiceType == Brarovo.CashServer.Services.Data.OrderServiceTypes.DeliveryByCourier)
				throw new ConstraintViolationException("Cannot create courier-service delivery without address.");
			if (address != null && type.OrderServiceType == Brarovo.CashServer.Services.Data.OrderServiceTypes.DeliveryPickup)
				throw new ConstraintViolationException("Cannot create self-service delivery with address.");
		}

		private static LockedActionResult<IDeliveryOrderBuilder> Apply(
			int? number, DateTime creationTime, string phone, AddressDto address, TimeSpan? duration, DateTime expectedDeliverTime,
			Brarovo.CashServer.Services.Data.IOrderType type, ICustomerBuilder client, Brarovo.CashServer.Services.Data.IUser deliveryOperator, SessionContext context)
		{
			// Two fresh GUIDs are made on every call, so each execution of this action yields new
			// ids rather than reusing any.
			return CreateDeliveryOrderWithPredefinedId.Apply(Guid.NewGuid(), Guid.NewGuid(), number, creationTime, phone, address, duration, expectedDeliverTime,
				type, client, deliveryOperator, context);
		}

		public int? Number { get; set; }
		public DateTime CreationTime { get; set; }
		public string Phone { get; set; }
		public AddressDto Address { get; set; }
		public TimeSpan? Duration { get; set; }
		public DateTime ExpectedDeliverTime { get; set; }
		public IOrderType Type { get; set; }
		public IClientStub Client { get; set; }
		public IUser DeliveryOperator { get; set; }

		/// <summary>
		/// No existing entity is reported for locking; the lock on the new order is instead
		/// returned by Apply and registered in WriteChanges.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			return Enumerable.Empty<Guid>();
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			yield return Permission.CAN_EDIT_DELIVERY;
		}

		/// <summary>
		/// Phone, Type and Client are null-checked first because PreCheck reads
		/// type.OrderServiceType directly. Number, Address, Duration and DeliveryOperator may
		/// legitimately be null.
		/// </summary>
		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Phone == null)
				throw new ArgumentNullException("CreateDeliveryOrder.Phone");
			if (Type == null)
				throw new ArgumentNullException("CreateDeliveryOrder.Type");
			if (Client == null)
				throw new ArgumentNullException("CreateDeliveryOrder.Client");
			PreCheckArguments(Number, CreationTime, Phone, Address, Duration, ExpectedDeliverTime, Type, Client, DeliveryOperator);
		}

		private void PreCheckArguments(
			[AutoGenerated] int? number, [AutoGenerated] DateTime creationTime, [AutoGenerated] string phone, [AutoGenerated] AddressDto address,
			[AutoGenerated] TimeSpan? duration, [AutoGenerated] DateTime expectedDeliverTime, [AutoGenerated] IOrderType type, [AutoGenerated] IClientStub client,
			[AutoGenerated] IUser deliveryOperator)
		{
			PreCheck(number, creationTime, phone, address, duration, expectedDeliverTime, type, client, deliveryOperator);
		}

		private void CheckArguments(
			[AutoGenerated] int? number, [AutoGenerated] DateTime creationTime, [AutoGenerated] string phone, [AutoGenerated] AddressDto address,
			[AutoGenerated] TimeSpan? duration, [AutoGenerated] DateTime expectedDeliverTime, [AutoGenerated] Brarovo.CashServer.Services.Data.IOrderType type, [AutoGenerated] ICustomerBuilder client,
			[AutoGenerated] Brarovo.CashServer.Services.Data.IUser deliveryOperator, SessionContext context)
		{
			Check(number, creationTime, phone, address, duration, expectedDeliverTime, type, client, deliveryOperator, context);
		}

		/// <summary>
		/// The client is resolved through createdEntities as well as the cache, so it can point at
		/// an entity created by an earlier action in the same session. Check must run only after
		/// resolution, because it relies on the service-side order type.
		/// </summary>
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var number = Number;
			var creationTime = CreationTime;
			var phone = Phone;
			var address = Address;
			var duration = Duration;
			var expectedDeliverTime = ExpectedDeliverTime;
			var type = EditSessionWriter.GetOrderType(Type);
			var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
			// A null operator stays null instead of being passed to GetUser.
			var deliveryOperator = DeliveryOperator == null ? null : EditSessionWriter.GetUser(DeliveryOperator);
			CheckArguments(number, creationTime, phone, address, duration, expectedDeliverTime, type, client, deliveryOperator, context);

			var result = Apply(number, creationTime, phone, address, duration, expectedDeliverTime, type, client, deliveryOperator, context);

			// The lock holder is kept in the context so the lock on the new order outlives this
			// call.
			context.LocksOnEntities.Add(result.LockHolder);
			// Storing the entity under index i lets later actions in the session refer to this
			// order by action number.
			createdEntities[i] = result.Entity;
			// The order is cached by id and then marked as changed, so later lookups by id find it
			// and it is tracked as modified.
			context.CachedEntities.DeliveryOrders[result.Entity.Id] = result.Entity;
			actionNumbersToCreatedApiEntities[i] = result;
			context.CachedEntities.AddChangedDeliveryOrder(result.Entity);
		}

		/// <summary>
		/// Only a client given as a new-entity stub is checked against the session number and
		/// action index; a stub for an existing client passes through unchecked here.
		/// </summary>
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Client is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
		}
	}
}
