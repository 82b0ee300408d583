/*
 * Edit action that writes one boolean onto the BraratroCard51Info of an order. PreCheckArguments
 * and CheckEntityStubs validate only the order stub. WriteChanges resolves it into a builder,
 * checks access, sets the flag and records the order as changed.
 */
extern alias IxteMexApiV10Preview1;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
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

namespace IxteMex.Api.V10Preview1.Editors.Actions {
	using IxteMexApiV10Preview1::IxteMex.Api;
    using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;

    /// <summary>
    /// Edit action that sets whether loyalty-card discounts on the order are fixed; it checks only
    /// the user's access to the order, so the flag can be set whatever the order status.
    /// </summary>
    [Serializable]
    internal sealed class SetOrderHasFixedBraratroCardDiscounts : IEditActionBase {
        string IEditActionBase.Description => GetType().Name;

        public bool HasFixedBraratroCardDiscounts { get; set; }

        public IOrderStub Order { get; set; }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            // An order stub that is not an IEntity yields no lock id.
            if (Order is IEntity orderWithId) {
                yield return orderWithId.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
            // No permissions are listed; access is enforced per order in WriteChanges.
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if (Order == null) {
                // Thrown with the name "SetOrderHasFixedBraratroCardDiscounts.Order"; the boolean
                // needs no check because it cannot be null.
                throw new ArgumentNullException(nameof(SetOrderHasFixedBraratroCardDiscounts) + "." + nameof(Order));
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
            bool hasFixedBraratroCardDiscounts = HasFixedBraratroCardDiscounts;
            // The stub is resolved using both the created entities and the session cache, and the
            // access check runs on that builder before anything is written.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);

            Apply(hasFixedBraratroCardDiscounts, order, context);
            // Recording the order as changed after Apply keeps the cache in step with the written
            // flag.
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            // A new order stub is validated against this session and action index; any other stub
            // must refer to an existing IBaseOrderEntity.
            switch (Order) {
                case INewEntityStub _:
                    EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
                    break;
                default:
                    EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
                    break;
            }
        }

        // Returns string representation of current object for debug purpose
        public override string ToString() {
            return $"{GetType().Name}: HasFixedBraratroCardDiscounts=\"{HasFixedBraratroCardDiscounts}\"" +
                $", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
        }

        private static void Apply(bool hasFixedBraratroCardDiscounts, IBaseOrderBuilder order, SessionContext context) {
            // Plain assignment: setting the same value again leaves the flag unchanged, but the
            // order is still recorded as changed.
            order.BraratroCard51Info.HasFixedDiscounts = hasFixedBraratroCardDiscounts;
        }
    }
}
