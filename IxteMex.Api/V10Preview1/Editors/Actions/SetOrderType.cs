/*
 * Edit action that replaces the order type of an order or delivery. PreCheckArguments rejects
 * missing arguments and inactive API order types before data is loaded. WriteChanges converts the
 * API type into the service order type and resolves the order stub into a builder. It then checks
 * that the type's service type fits the kind of order and the delivery settings, assigns the type
 * and records the order as changed.
 */
extern alias IxteMexApiV10Preview1;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Editors;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using Brarovo.Localization;
using System;
using System.Collections.Generic;
using DeliverySettingsServiceType = Brarovo.Data.DeliverySettingsServiceType;
using OrderServiceTypes = Brarovo.CashServer.Services.Data.OrderServiceTypes;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
    using IOrderType = Brarovo.CashServer.Services.Data.IOrderType;
    using ApiOrderType = IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IOrderType;

    [Serializable]
    internal sealed class SetOrderType : IEditActionBase
    {
        string IEditActionBase.Description => GetType().Name;
            
        public ApiOrderType Type { get; set; }
        
        public IOrderStub Order { get; set; }
        
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only an order stub that is an IEntity is locked; other stubs yield nothing.
            if (Order is IEntity orderWithId)
            {
                yield return orderWithId.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Type == null)
            {
                throw new ArgumentNullException(nameof(SetOrderType) + "." + nameof(Type));
            }

            if (Order == null)
            {
                throw new ArgumentNullException(nameof(SetOrderType) + "." + nameof(Order));
            }

            // Both values are known to be non-null here, so the private overload can dereference
            // the type.
            PreCheckArguments(Type, Order);
        }

        private void PreCheckArguments([NotNull] ApiOrderType type, [NotNull] IOrderStub order)
        {
            // An inactive type is rejected before any data is loaded; the exception carries the
            // type id, and the message gets the name and id.
            if (!type.IsActive)
            {
                throw new EntityUsingException(type.Id, "Order type {0} ({1}) is inactive. Only active order types can be set to order.", type.Name, type.Id);
            }
        }

        private void CheckArguments([NotNull] IOrderType type, [NotNull] IBaseOrderBuilder order, SessionContext context)
        {
            // Whether the builder is an IDeliveryOrderBuilder decides which service types are
            // allowed: an ordinary order accepts only Common, and a delivery accepts only
            // non-Common types.
            var delivery = order as IDeliveryOrderBuilder;
            if (delivery == null && type.OrderServiceType != OrderServiceTypes.Common)
            {
                throw new ConstraintViolationException(
                    "Can not change order type for order({0}). Order service type of order type must be 'Common'.",
                    order.Id);
            }

            if (delivery != null && type.OrderServiceType == OrderServiceTypes.Common)
            {
                throw new ConstraintViolationException(
                    "Can not change order type for delivery({0}). Order service type of order type must not be 'Common'.",
                    delivery.Id);
            }

            // Switching a delivery between non-Common service types needs extra checks, while
            // keeping the same service type skips them. Example: settings are COURIER_ONLY, the
            // delivery's current type is DeliveryByCourier and the new type is DeliveryPickup. The
            // service types differ, so the delivery must be new or unconfirmed, and the
            // courier-only rule then throws. With a new DeliveryByCourier type the block is
            // skipped.
            if (delivery != null && type.OrderServiceType != delivery.OrderType.OrderServiceType)
            {
                EditSessionWriter.CheckDeliveryIsNewOrUnconfirmedForChangingProperty(delivery, nameof(delivery.OrderType));

                var settings = ServiceFactory.Instance.Config.DeliverySettings;
                if (settings.ServiceType == DeliverySettingsServiceType.COURIER_ONLY && type.OrderServiceType == OrderServiceTypes.DeliveryPickup)
                {
                    throw new EntityUsingException(type.Id,
                        "Can not change order type for delivery({0}). Current delivery service mode is courier-service only.",
                        delivery.Id);
                }

                // Mirror of the rule above: self-service-only mode forbids switching a delivery to
                // courier delivery.
                if (settings.ServiceType == DeliverySettingsServiceType.SELF_SERVICE_ONLY && type.OrderServiceType == OrderServiceTypes.DeliveryByCourier)
                {
                    throw new EntityUsingException(type.Id,
                        "Can not change order type for delivery({0}). Current delivery service mode is self-service only.",
                        delivery.Id);
                }
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // The API type is converted to the service IOrderType first because CheckArguments and
            // Apply work on the service type.
            var type = EditSessionWriter.GetOrderType(Type);
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            CheckArguments(type, order, context);
            Apply(type, order, context);
            // Recorded after the type is assigned so the cached order is marked as changed.
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            switch (Order)
            {
                case INewEntityStub _:
                    // A new order stub is validated against this session and action index;
                    // otherwise the stub must refer to an existing IBaseOrderEntity.
                    EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
                    break;
                default:
                    EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
                    break;
            }
        }

        /// <summary>
        /// Returns string representation of current object for debug purpose
        /// </summary>
        public override string ToString()
        {
            return $"{GetType().Name}: Type=\"{(Type as IEntity)?.Id.ToString() ?? Type?.ToString() ?? "null"}\"" +
                $", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
        }

        private static void Apply(IOrderType orderType, IBaseOrderBuilder order, SessionContext context)
        {
            // Only the type reference is assigned; the service type rules have already passed in
            // CheckArguments.
            order.OrderType = orderType;
        }
    }
}
