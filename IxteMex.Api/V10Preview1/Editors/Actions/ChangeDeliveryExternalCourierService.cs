/*
 * Assigns an external courier service, given by id and name, to a delivery order as one action in
 * an edit session. PreCheckArguments rejects a missing name or order, and CheckEntityStubs
 * validates the order stub as either new or existing. WriteChanges resolves the stub to an order
 * builder from the session's created and cached entities. It then checks and applies the courier
 * change, and finally records the order as changed in the cache.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using Brarovo.Framework.Common;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	internal sealed class ChangeDeliveryExternalCourierService : IEditActionBase
	{
		public Guid ServiceId { get; set; }

		public string ServiceName { get; set; }

		public IDeliveryOrderStub Order { get; set; }

		string IEditActionBase.Description => GetType().Name;

		/// <summary>
		/// Only an order stub that is an IEntity yields an id to lock, so a stub without an entity
		/// id locks nothing.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			{
				if (this.Order is IEntity entity)
				{
					yield return entity.Id;
				}
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => new Permission[] { };

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if(this.ServiceName == null) throw new ArgumentNullException("ChangeDeliveryExternalCourierService.ServiceName");
			if(this.Order == null) throw new ArgumentNullException("ChangeDeliveryExternalCourierService.Order");
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var serviceId = this.ServiceId;
			var serviceName = this.ServiceName;
			// The stub is looked up among entities created in this session as well as in the
			// cache, so it can refer to an order created earlier in the session.
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities,context.CachedEntities, this.Order);
			Apply(serviceId, serviceName, order, context);
			// This runs after Apply, so a failed check throws before the order is registered as
			// changed.
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		static void Apply(Guid serviceId, string serviceName, IDeliveryOrderBuilder order, SessionContext context)
		{
            // All checks come before the service call: the status must be Unconfirmed, New or
            // Waiting, the order must have a type, and that type must be courier delivery. Any
            // failure throws, and the courier data is not set.
            if(!order.Delivery.Status.In(DeliveryStatus.Unconfirmed, DeliveryStatus.New, DeliveryStatus.Waiting))
				throw new EntityUsingException(order.Id, "Can change courier only if delivery is Unconfirmed, New or Waiting");
			if(order.OrderType == null)
				throw new ConstraintViolationException("Can not change courier on delivery without type, id = {0}.", order.Id);
			if(order.OrderType.OrderServiceType != OrderServiceTypes.DeliveryByCourier)
				throw new ConstraintViolationException("Can change courier only if delivery OrderServiceType is DeliveryByCourier, id = {0}.", order.Id);
            ServiceFactory.Instance.Deliveries.SetExternalCourierServiceData(order, new ExternalCourierServiceData(new ExternalCourierService(serviceId, serviceName)), context.User);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// A new-entity stub is checked against the session and action numbers. Any other stub
			// is cast to IEntity and checked as an existing delivery order.
			if(Order is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			}
			else
			{
				var stub = (IEntity)Order;
				EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(stub);
			}
		}

		public override string ToString()
		{
			// Order is shown by its entity id if it has one, otherwise by its own text, otherwise
			// as "null".
			return $"{this.GetType().Name}: ServiceId=\"{this.ServiceId}\", ServiceName=\"{this.ServiceName}\", Order=\"{(this.Order as IEntity)?.Id.ToString() ?? this.Order?.ToString() ?? "null"}\"";
		}
	}
}
