/*
 * Clears the actual-bill-printed flag on one delivery order as a single edit action inside an edit
 * session. At write time, the order builder is resolved from entities created in the session or
 * from the cached entities. The builder then passes a property check, gets the flag set to false,
 * and is recorded among the cache's changed delivery orders. The action locks only that order's id
 * and adds no permission requirement.
 */
extern alias IxteMexApiV9;
namespace IxteMex.Api.V9.Editors.Actions
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.EntityBuilders.Payments;
    using Brarovo.CashServer.Services.Localization;
    using Brarovo.Data;
    using Brarovo.Framework.Common;
    using IEntity = IxteMexApiV9::IxteMex.Api.Data.Common.IEntity;
    using Brarovo.Framework.Data;
    using IxteMexApiV9::IxteMex.Api.Data.Common;
    using IxteMexApiV9::IxteMex.Api.Data.Orders;
    using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
    using IxteMexApiV9::IxteMex.Api.Exceptions;
    using IxteMex.Api.Extensions;
    using Brarovo.Framework.Common;

    using TimeSpan = System.TimeSpan;

    [Serializable]
    sealed class ResetIsPrintedDeliveryBillActual : IEditActionBase
    {
        /// <summary>
        /// The check call runs first, so the flag is written only after it returns without
        /// throwing.
        /// </summary>
        static void Apply(IDeliveryOrderBuilder order, SessionContext context)
        {
            EditSessionWriter.CheckDeliveryIsNewOrUnconfirmedForChangingProperty(order, "IsPrintedBillActual");
            order.Delivery.IsPrintedBillActual = false;
        }

        /// <summary> Заказ-доставка </summary>
        public IDeliveryOrderStub Order { get; set; }

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // A null Order yields an empty lock set instead of an exception; PreCheckArguments is
            // where a null Order is rejected.
            IEntity orderEntity = Order; if (orderEntity != null)
            {
                yield return orderEntity.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // An empty array means this action adds no permission requirement of its own.
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
            {
                throw new ArgumentNullException("ResetIsPrintedDeliveryBillActual.Order");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // The same stub is looked up among session-created entities and cached entities, so
            // both new and existing deliveries can be changed.
            IDeliveryOrderBuilder orderToChange = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(orderToChange, context);
            context.CachedEntities.AddChangedDeliveryOrder(orderToChange);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // New stubs are validated against the session number and action index; any other stub
            // is checked as an existing delivery order entity.
            if (Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
            }
        }

        public override string ToString()
        {
            // A null Order gives ResetIsPrintedDeliveryBillActual: Order="null"; otherwise the
            // order's Id is printed inside the quotes.
            return GetType().Name + ": Order=\"" + ((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null") + "\"";
        }
    }
}
