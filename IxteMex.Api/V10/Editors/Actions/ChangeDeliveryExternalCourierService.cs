/*
 * Assigns an external courier service, given by id and name, to a delivery order during an edit
 * session. PreCheckArguments requires a name and an order, and CheckEntityStubs validates the
 * order stub. WriteChanges then resolves the stub to an order builder and passes it to Apply,
 * which checks the order's status and type before setting the service data. Finally the order is
 * recorded as changed.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Data;
using IEntity = IxteMex.Api.Data.Common.IEntity;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Api.V10.Editors.Actions
{
	[Serializable]
	internal sealed class ChangeDeliveryExternalCourierService : IEditActionBase
	{
		public Guid ServiceId { get; set; }

		public string ServiceName { get; set; }

		public IDeliveryOrderStub Order { get; set; }

		string IEditActionBase.Description { get { return GetType().Name; } }

		/// <summary>
		/// Only an order stub that implements IEntity contributes an id to lock; any other stub
		/// yields nothing.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			var deliveryOrder = Order as IEntity;
			if (deliveryOrder != null) yield return deliveryOrder.Id;
		}

		/// <summary>
		/// Yields nothing, so this action requires no permissions of its own.
		/// </summary>
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			yield break;
		}

		/// <summary>
		/// ServiceId is not checked here, so an empty Guid passes.
		/// </summary>
		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (ServiceName == null) throw new ArgumentNullException("ChangeDeliveryExternalCourierService.ServiceName");
			if (Order == null) throw new ArgumentNullException("ChangeDeliveryExternalCourierService.Order");
		}

		private static void Apply(Guid serviceId, string serviceName, IDeliveryOrderBuilder order, SessionContext context)
		{
			// Any status other than Unconfirmed, New or Waiting throws before anything is changed.
			if (ObjectExtensions.NotIn(order.Delivery.Status, DeliveryStatus.Unconfirmed, DeliveryStatus.New, DeliveryStatus.Waiting))
				throw new EntityUsingException(order.Id, "Can change courier only if delivery is Unconfirmed, New or Waiting");
			// The null check must come before reading OrderServiceType on the next check.
			if (order.OrderType == null)
				throw new ConstraintViolationException("Can not change courier on delivery without type, id = {0}.", order.Id);
			if (order.OrderType.OrderServiceType != OrderServiceTypes.DeliveryByCourier)
				throw new ConstraintViolationException("Can change courier only if delivery OrderServiceType is DeliveryByCourier, id = {0}.", order.Id);
			// The service record is built only from the given id and name and is marked active;
			// offer, provider, image and additional info are left null. The change is attributed to the session user.
			ServiceFactory.Instance.Deliveries.SetExternalCourierServiceData(order, new ExternalCourierServiceData(new ExternalCourierService(serviceId, serviceName, isActive:true)), context.User);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<Int32, Object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			Guid serviceId = ServiceId;
			String serviceName = ServiceName;
			// The stub may refer to an order created earlier in the same session or to one held in
			// the cached entities.
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			Apply(serviceId, serviceName, order, context);
			// Reached only if Apply did not throw, so a rejected order is never recorded as
			// changed.
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(Int32 sessionNumber, Int32 actionIndex)
		{
			// A new stub is checked against the session number and action index; any other stub
			// must be an existing delivery order.
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
		}

		public override string ToString()
		{
			// Order is shown by its entity id if it has one, otherwise by its ToString, otherwise
			// as "null".
			return String.Format("{0}: ServiceId=\"{1}\", ServiceName=\"{2}\", Order=\"{3}\"", GetType().Name, ServiceId, ServiceName, (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null");
		}
	}
}
