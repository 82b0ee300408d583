/*
 * Creates a delivery order, together with its delivery, under ids supplied by the caller instead
 * of generated ones. PreCheckArguments validates the raw stub values: phone and type must be
 * present and both ids must be non-empty, and the remaining checks are shared with
 * CreateDeliveryOrder. WriteChanges resolves the order type, client and operator stubs into
 * service objects, runs CheckArguments to record both ids as used in the session, then calls Apply
 * to create and lock the delivery and fill its builder. The lock holder and resulting entity are
 * then stored in the session context and in the per-action maps under the action index.
 */
extern alias IxteMexApiV8;
namespace IxteMex.Api.V8.Editors.Actions
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using JetBrains.Annotations;

	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.Data.LockInfo;
	using Brarovo.CashServer.Services.EntityBuilders.Common;
	using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
	using Brarovo.CashServer.Services.Extensions;
	using IxteMexApiV8::IxteMex.Api.Data.Brd;
	using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
	using IxteMexApiV8::IxteMex.Api.Exceptions;
	using IxteMex.Api.Extensions;
	using IxteMexApiV8::IxteMex.Api.Extensions;
	using IxteMex.Api.V8.Data;
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Data;

	using Common = IxteMexApiV8::IxteMex.Api.Data.Common;
	using Organization = IxteMexApiV8::IxteMex.Api.Data.Organization;
	using Security = IxteMexApiV8::IxteMex.Api.Data.Security;

	/// <summary>
	/// CreateDeliveryOrder &lt;Guid&gt; id, Guid deliveryId, int number, DateTime creationTime, string phone, AddressDto address, TimeSpan duration, DateTime expectedDeliverTime, bool hasFixedBraratroCardDiscounts, IOrderType type, IClientStub client, IUser deliveryOperator
	/// </summary>
	[Serializable]
	sealed class CreateDeliveryOrderWithPredefinedId : IEditActionBase
	{
		#region Static Methods

		/// <summary>
		/// Takes the delivery lock and fills a fresh builder from the arguments; on success returns
		/// the builder paired with the lock, and on a failed lock throws before touching any
		/// builder.
		/// </summary>
		[NotNull]
		internal static LockedActionResult<IDeliveryOrderBuilder> Apply(
			Guid id,
			Guid deliveryId,
			int? number,
			DateTime creationTime,
			string phone,
			AddressDto address,
			TimeSpan? duration,
			DateTime expectedDeliverTime,
			bool hasFixedBraratroCardDiscounts,
			[NotNull] IOrderType type,
			[CanBeNull] ICustomerBuilder client,
			[CanBeNull] IUser deliveryOperator,
			[NotNull] SessionContext context)
		{	
				// Argument order differs from this method's parameters: both ids are passed last,
				// after the nullable number.
				var deliveryLock = ServiceFactory.Instance.Deliveries.CreateDelivery(
				creationTime,
				expectedDeliverTime,
				deliveryOperator,
				type,
				number,
				id,
				deliveryId);
			// A failed lock leaves no builder to fill, so creation is aborted with
			// CannotCreateEntityException.
			if (!deliveryLock.IsSuccessLock)
			{
				throw new CannotCreateEntityException();
			}
			
			// Only used to pick the default duration when none is given; courier delivery and
			// other service types can get different defaults.
			bool realDelivery = type.OrderServiceType == OrderServiceTypes.DeliveryByCourier;
			var builder = deliveryLock.Target.CreateBuilder();
			builder.Delivery.CustomerId = client?.Id;
			// Email is only taken when the client has at least one; GetMainEmail can still yield
			// null, leaving Email null.
			if (client != null && client.Emails.Any())
			{
				builder.Delivery.Email = client.GetMainEmail()?.Value;
			}
			builder.Delivery.Phone = phone;
			// A null address stays null rather than being converted.
			builder.Delivery.Address = address != null ? EditSessionWriter.ConvertAddress(address) : null;
				// Duration is truncated to whole minutes, e.g. 1 h 30 min 45 s gives TotalMinutes
				// 90.75, stored as 90; a null duration falls back to the default picked by
				// realDelivery.
				builder.Delivery.DeliveryDurationInMinutes = (long)(duration ?? EditSessionWriter.GetDefaultDeliveryDuration(realDelivery)).TotalMinutes;
			builder.BraratroCard51Info.HasFixedDiscounts = hasFixedBraratroCardDiscounts;
			if (client != null)
			{
				// Registers the builder with the customer so the order is queued for a
				// BraratroCard update; skipped when there is no client.
				context.CachedEntities.AddOrderWithClientToUpdateInBraratroCard(builder, client.ToCustomer());
			}

			// Wraps the builder with the same lock; the lambda tells the result how to rebuild a
			// builder from the stored entity.
			return ActionResult.FromLockedEntity<Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder, Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(deliveryLock.WrapWith(builder), (p, e) => p.CreateFrom(e));
		}

		#endregion

		#region Instructions

		/// <summary>
		/// Predefined id of the delivery order; Guid.Empty is rejected in PreCheckArguments.
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
		/// Predefined id of the delivery itself; Guid.Empty is rejected as well.
		/// </summary>
		public Guid DeliveryId { get; set; }

		/// <summary>
		/// Optional order number, passed through unchanged to the delivery service.
		/// </summary>
		public int? Number { get; set; }

		/// <summary>
		/// Время создания
		/// </summary>
		public DateTime CreationTime { get; set; }
			
		/// <summary>
		/// Телефон заказчика
		/// </summary>
		public string Phone { get; set; }
			
		/// <summary>
		/// Доставочный адрес
		/// </summary>
		public AddressDto Address { get; set; }
			
		/// <summary>
		/// Время доставки (в минутах).
		/// </summary>
		public TimeSpan? Duration { get; set; }
			
		/// <summary>
		/// Ожидаемое время доставки
		/// </summary>
		public DateTime ExpectedDeliverTime { get; set; }
			
		/// <summary>
		/// Признак фиксированных скидок braratroCard5.1
		/// </summary>
		public bool HasFixedBraratroCardDiscounts { get; set; }

		/// <summary>
		/// Required; a null value is rejected in PreCheckArguments.
		/// </summary>
		public Organization::IOrderType Type { get; set; }

		/// <summary>
		/// Optional; may be an existing client or a new-entity stub that resolves to an entity
		/// created by an earlier action.
		/// </summary>
		public IClientStub Client { get; set; }

		/// <summary>
		/// Сотрудник, работающий с доставками
		/// </summary>
		public Security::IUser DeliveryOperator { get; set; }

		string IEditActionBase.Description
		{
			get { return GetType().Name; }
		}

		/// <summary>
		/// Yields nothing, since the entities do not exist yet; the lock is taken in Apply when the
		/// delivery is created.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			yield break;
		}

		/// <summary>
		/// The single permission needed is CAN_EDIT_DELIVERY.
		/// </summary>
		IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
		{
			yield return Brarovo.Data.Permission.CAN_EDIT_DELIVERY;
		}

		/// <summary>
		/// Null phone and type are rejected here, reported under CreateDeliveryOrder's name rather
		/// than this class's.
		/// </summary>
		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Phone == null)
			{
				throw new ArgumentNullException($"{nameof(CreateDeliveryOrder)}.{nameof(Phone)}");
			}

			if (Type == null)
			{
				throw new ArgumentNullException($"{nameof(CreateDeliveryOrder)}.{nameof(Type)}");
			}

			PreCheckArguments(
				Id,
				DeliveryId,
				Number,
				CreationTime,
				Phone,
				Address,
				Duration,
				ExpectedDeliverTime,
				HasFixedBraratroCardDiscounts,
				Type,
				Client,
				DeliveryOperator);
		}

		/// <summary>
		/// Only the two ids are checked locally; all other arguments go to
		/// CreateDeliveryOrder.PreCheck.
		/// </summary>
		private void PreCheckArguments(
			[AutoGenerated] Guid id,
			[AutoGenerated] Guid deliveryId,
			[AutoGenerated] int? number,
			[AutoGenerated] DateTime creationTime,
			[AutoGenerated] string phone,
			[AutoGenerated] AddressDto address,
			[AutoGenerated] TimeSpan? duration,
			[AutoGenerated] DateTime expectedDeliverTime,
			[AutoGenerated] bool hasFixedBraratroCardDiscounts,
			[AutoGenerated] Organization::IOrderType type,
			[AutoGenerated] IClientStub client,
			[AutoGenerated] Security::IUser deliveryOperator)
		{
			if (id == Guid.Empty)
			{
				throw new ArgumentOutOfRangeException(nameof(id), id, "Id of delivery order cannot be Guid.Empty.");
			}

			if (deliveryId == Guid.Empty)
			{
				throw new ArgumentOutOfRangeException(nameof(deliveryId), deliveryId, "Id of delivery cannot be Guid.Empty.");
			}

			CreateDeliveryOrder.PreCheck(
				number,
				creationTime,
				phone,
				address,
				duration,
				expectedDeliverTime,
				hasFixedBraratroCardDiscounts,
				type,
				client,
				deliveryOperator);
		}

		/// <summary>
		/// Both ids are added to UsedPredefinedId before delegating, so they stay recorded even if
		/// CreateDeliveryOrder.Check throws.
		/// </summary>
		private void CheckArguments(
			[AutoGenerated] Guid id,
			[AutoGenerated] Guid deliveryId,
			[AutoGenerated] int? number,
			[AutoGenerated] DateTime creationTime,
			[AutoGenerated] string phone,
			[AutoGenerated] AddressDto address,
			[AutoGenerated] TimeSpan? duration,
			[AutoGenerated] DateTime expectedDeliverTime,
			[AutoGenerated] bool hasFixedBraratroCardDiscounts,
			[AutoGenerated] IOrderType type,
			[AutoGenerated] ICustomerBuilder client,
			[AutoGenerated] IUser deliveryOperator,
			SessionContext context)
		{
			context.UsedPredefinedId.Add(id);
			context.UsedPredefinedId.Add(deliveryId);
			CreateDeliveryOrder.Check(
				number,
				creationTime,
				phone,
				address,
				duration,
				expectedDeliverTime,
				hasFixedBraratroCardDiscounts,
				type,
				client,
				deliveryOperator,
				context);
		}

		/// <summary>
		/// Parameter i is this action's index, used as the key in both createdEntities and
		/// actionNumbersToCreatedApiEntities.
		/// </summary>
		void IEditActionBase.WriteChanges(
			SessionContext context,
			IDictionary<int, object> createdEntities,
			IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
			int i)
		{
			var id = Id;
			var deliveryId = DeliveryId;
			var number = Number;
			var creationTime = CreationTime;
			var phone = Phone;
			var address = Address;
			var duration = Duration;
			var expectedDeliverTime = ExpectedDeliverTime;
			var hasFixedBraratroCardDiscounts = HasFixedBraratroCardDiscounts;
			// Type is not null-guarded here because PreCheckArguments already rejects a null type.
			var type = EditSessionWriter.GetOrderType(Type);
			// Resolution goes through createdEntities so a client created earlier in the same
			// session can be referenced.
			var client = (Client == null) ? null : EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
			var deliveryOperator = (DeliveryOperator == null) ? null : EditSessionWriter.GetUser(DeliveryOperator);

			CheckArguments(
				id,
				deliveryId,
				number,
				creationTime,
				phone,
				address,
				duration,
				expectedDeliverTime,
				hasFixedBraratroCardDiscounts,
				type,
				client,
				deliveryOperator,
				context);
			var result = Apply(
				id,
				deliveryId,
				number,
				creationTime,
				phone,
				address,
				duration,
				expectedDeliverTime,
				hasFixedBraratroCardDiscounts,
				type,
				client,
				deliveryOperator,
				context);
			// The lock holder is kept in the context so the delivery stays locked after this
			// method returns.
			context.LocksOnEntities.Add(result.LockHolder);
			createdEntities[i] = result.Entity;
			// Caching by entity id lets later actions find the new order by id as well as by
			// action index.
			context.CachedEntities.DeliveryOrders[result.Entity.Id] = result.Entity;
			actionNumbersToCreatedApiEntities[i] = result;
			context.CachedEntities.AddChangedDeliveryOrder(result.Entity);
		}

		/// <summary>
		/// Only new-entity client stubs are validated against the session and action numbers;
		/// existing clients need no check here.
		/// </summary>
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Client != null && Client is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
			}
		}

		#endregion

		#region Operator Overloading

		/// <summary>
		/// Referenced objects are printed by Id only, and absent ones as "null".
		/// </summary>
		public override string ToString()
		{
			return string.Format(
				"{0}: Id=\"{1}\"," +
				" DeliveryId=\"{2}\"," +
				" Number=\"{3}\"," +
				" CreationTime=\"{4}\"," +
				" Phone=\"{5}\"," +
				" Address=\"{6}\"," +
				" Duration=\"{7}\"," +
				" ExpectedDeliverTime=\"{8}\"," +
				" HasFixedBraratroCardDiscounts=\"{9}\"," +
				" Type=\"{10}\"," +
				" Client=\"{11}\"," +
				" DeliveryOperator=\"{12}\"",
				GetType().Name,
				Id,
				DeliveryId,
				Number,
				CreationTime,
				Phone,
				Address,
				Duration,
				ExpectedDeliverTime,
				HasFixedBraratroCardDiscounts.ToString(),
				Type == null ? ((IOrderType)null)?.ToString() ?? "null" : Type.Id.ToString(),
				Client == null ? Client?.ToString() ?? "null" : Client.Id.ToString(),
				DeliveryOperator == null ? ((IUser)null)?.ToString() ?? "null" : ((Common::IEntity)DeliveryOperator).Id.ToString());
		}

		#endregion
	}
}
