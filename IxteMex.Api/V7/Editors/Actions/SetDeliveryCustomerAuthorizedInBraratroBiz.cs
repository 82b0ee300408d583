/*
 * Marks a delivery order's IsCustomerAuthorizedInBraratroBiz flag as true, as one action of an
 * edit session that implements IEditActionBase. PreCheckArguments rejects a null Order, and
 * CheckEntityStubs validates the stub either as a new-entity stub or as an existing delivery order
 * entity. WriteChanges gets the order builder from the created entities and the session cache,
 * sets the flag through Apply, and records the builder as changed in context.CachedEntities. Only
 * an Order that is an IEntity gives an id to lock, and no permissions are required.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;

namespace IxteMex.Api.V7.Editors.Actions
{
    /// <summary>
    /// Действие для обозначения заказа на доставку как прошедшего авторизацию в braratroBiz.
    /// </summary>
    [Serializable]
    internal sealed class SetDeliveryCustomerAuthorizedInBraratroBiz : IEditActionBase
    {
        private static void Apply(IDeliveryOrderBuilder order, SessionContext context)
        {
            // The check runs before the flag is set and is given the property name as a string;
            // since the flag is only ever set to true, repeating the action leaves the same state.
            EditSessionWriter.CheckDeliveryIsNewOrUnconfirmedForChangingProperty(order, "IsCustomerAuthorizedInBraratroBiz");
            order.Delivery.IsCustomerAuthorizedInBraratroBiz = true;
        }

        public IDeliveryOrderStub Order { get; set; }

        #region IEditActionBase

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Any stub that is not an IEntity, null included, yields nothing to lock.
            switch (Order) {
                case IEntity order:
                    yield return order.Id;
                    break;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Enumerable.Empty<Permission>();

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null) {
                // The parameter name reads "SetDeliveryCustomerAuthorizedInBraratroBiz.Order",
                // naming both the action and its property.
                throw new ArgumentNullException(nameof(SetDeliveryCustomerAuthorizedInBraratroBiz) + "." + nameof(Order));
            }
        }

        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
            int i)
        {
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(order, context);
            // Registration comes after Apply returns, so an exception from Apply leaves the
            // builder unregistered.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            switch (Order) {
                case INewEntityStub _:
                    // The cast expects every INewEntityStub here to be a NewEntityStub; any other
                    // implementation throws InvalidCastException.
                    EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
                    break;
                default:
                    EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
                    break;
            }
        }

        #endregion IEditActionBase

        public override string ToString()
        {
            // An existing order prints its Id, a non-entity stub uses its own ToString, and a
            // missing Order prints null.
            return
                GetType().Name + ": " +
                "Order=\"" + ((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null") + "\"";
        }
    }
}
