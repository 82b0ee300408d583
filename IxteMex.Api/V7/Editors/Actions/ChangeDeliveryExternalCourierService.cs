/*
 * Validates and applies an edit that sets the external courier service on a delivery order.
 * PreCheckArguments rejects a missing name or order, and CheckEntityStubs validates the order
 * stub. WriteChanges resolves the stub to a delivery-order builder from the session's created or
 * cached entities. It then runs the status and order-type rules in Apply, writes the courier data
 * through the deliveries service and registers the order as changed. GetLockableEntitiesIds gives
 * the order's Id only when the stub carries one.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using IEntity = IxteMexApiV7::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V7.Editors.Actions
{
    /// <summary>
    /// Меняет/устанавливает "Внешняя курьерская служба" в учетке доставки
    /// </summary>
    [Serializable]
    sealed class ChangeDeliveryExternalCourierService : IEditActionBase
    {
        /// <summary>
        /// Возвращает или задает Id меняемой Внешней курьерской службы.
        /// </summary>
        public Guid ServiceId { get; set; }

        /// <summary>
        /// Возвращает или задает название меняемой Внешней курьерской службы.
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Возвращает или задает доставку, у которой нужно изменить данные Внешней курьерской службы.
        /// </summary>
        public IDeliveryOrderStub Order { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Yields the order Id only when the stub implements IEntity; for any other stub the
        /// sequence is empty and no lock is requested.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity entity)
                yield return entity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        private static void Apply(Guid serviceId, string serviceName, IDeliveryOrderBuilder order, SessionContext context)
        {
            // Rules are checked cheapest-first: a delivery in any status other than Unconfirmed,
            // New or Waiting is rejected here, before its order type is looked at.
            if (order.Delivery.Status.NotIn(DeliveryStatus.Unconfirmed, DeliveryStatus.New, DeliveryStatus.Waiting))
                throw new EntityUsingException(order.Id, "Can change courier only if delivery is Unconfirmed, New or Waiting");

            // Guards the next check, which reads OrderServiceType from the order type and would
            // fail on a null type.
            if (order.OrderType == null)
                throw new ConstraintViolationException("Can not change courier on delivery without type, id = {0}.", order.Id);

            if (order.OrderType.OrderServiceType != OrderServiceTypes.DeliveryByCourier)
                throw new ConstraintViolationException("Can change courier only if delivery OrderServiceType is DeliveryByCourier, id = {0}.", order.Id);

            // Only the given id and name are supplied; the remaining constructor arguments are
            // passed as fixed values, and the acting user is taken from the session context.
            ServiceFactory.Instance.Deliveries.SetExternalCourierServiceData(
                order,
                new ExternalCourierServiceData(new ExternalCourierService(serviceId, serviceName, null, null, true, null, null)),
                context.User);
        }

        /// <summary>
        /// ServiceId is not validated here, so an unset Guid passes through to Apply unchanged.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (ServiceName == null)
                throw new ArgumentNullException($"{nameof(ChangeDeliveryExternalCourierService)}.{nameof(ServiceName)}");

            if (Order == null)
                throw new ArgumentNullException($"{nameof(ChangeDeliveryExternalCourierService)}.{nameof(Order)}");
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // The properties are read into locals before the order is resolved, and Apply receives
            // only these values and the resolved builder.
            var serviceId = ServiceId;
            var serviceName = ServiceName;
            // The stub may name an order created earlier in the same session, so lookup consults
            // the created-entities map as well as the session cache.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);

            Apply(serviceId, serviceName, order, context);

            // Runs only after Apply succeeds; if a rule throws, the order is not added to the
            // changed set.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new-entity stub is checked against the session number and action index; any other
            // stub is checked as an existing delivery-order entity.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
        }

        public override string ToString()
        {
            // The order is printed as its Id when it is an entity, otherwise through its own
            // ToString, or as the literal null.
            return $"{GetType().Name}: "
                   + $"{nameof(ServiceId)}=\"{ServiceId}\", "
                   + $"{nameof(ServiceName)}=\"{ServiceName}\", "
                   + $"{nameof(Order)}=\"{(Order is IEntity entity ? entity.Id.ToString() : Order?.ToString() ?? "null")}\"";
        }
    }
}
