/*
 * Assigns a courier to a delivery order, or clears it, and records whether the courier was chosen
 * manually, as one action in an edit session. CheckEntityStubs validates the order stub, and
 * PreCheckArguments rejects a missing order or a manual flag without a courier. WriteChanges
 * resolves the stub and courier to service-side objects, checks that the courier is not deleted
 * and holds the courier permission, and applies both values. WriteChanges does not reject a null
 * Order itself; that check lives only in PreCheckArguments.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [Serializable]
    internal sealed partial class ChangeDeliveryCourier : IEditActionBase
    {
        /// <summary>
        /// Applies both values together, so clearing the courier also overwrites the manual flag
        /// with whatever was passed. The context parameter is not used.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        private static void Apply(bool isCourierSelectedManually, 
                                  IDeliveryOrderBuilder order,
                                  Brarovo.CashServer.Services.Data.IUser courier,
                                  SessionContext context)
        {
            order.Delivery.Courier = courier;
            order.Delivery.IsCourierSelectedManually = isCourierSelectedManually;
        }

        #region IEditActionBase members

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only an existing entity has an Id to lock. A stub for an order created earlier in
            // the same session is not an IEntity, so nothing is yielded for it.
            var orderEntity = Order as IEntity;
            if (orderEntity != null)
                yield return orderEntity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // Returns an empty sequence because the action demands no permission of the caller.
            // The courier's own permission is checked later, in CheckArguments.
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
            {
                throw new ArgumentNullException(@"ChangeDeliveryCourier.Order");
            }
            // Runs the generated cross-field check after the null check, so it never sees a null
            // Order.
            PreCheckArguments(IsCourierSelectedManually, Order, Courier);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        void IEditActionBase.WriteChanges(SessionContext context,
                                          IDictionary<int, Object> createdEntities,
                                          IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
                                          int i)
        {
            var isCourierSelectedManually = IsCourierSelectedManually;
            // Passes both the entities created earlier in this session and the session cache, so a
            // stub for a new or an existing order can be resolved.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            // A null Courier stays null rather than going through GetUser, which means the courier
            // is being removed.
            var courier = Courier == null ? null : EditSessionWriter.GetUser(Courier);
            CheckArguments(isCourierSelectedManually, order, courier, context);
            Apply(isCourierSelectedManually, order, courier, context);
            // Records the modified order as changed in the session cache once the new values are
            // set.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
            {
                // A new-entity stub is checked against the session and action position it is used
                // in.
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
            }
        }

        #endregion IEditActionBase members

        public override String ToString()
        {
            // The order is shown by Id when it is an existing entity, otherwise by the stub's own
            // ToString, otherwise as "null".
            return $@"{GetType().Name}: IsCourierSelectedManually=""{IsCourierSelectedManually}"", Order=""{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}"", Courier=""{Courier?.Id.ToString() ?? "null"}""";
        }

        private void CheckArguments(bool isCourierSelectedManually, IDeliveryOrderBuilder order, Brarovo.CashServer.Services.Data.IUser courier, SessionContext context)
        {
            // Clearing the courier skips both checks, because there is no user whose state or
            // rights could matter.
            if (courier == null)
                return;
            EditSessionWriter.CheckUserIsNotDeleted(courier);
            // Checks the courier's rights, not the caller's: a live user who lacks
            // CAN_DELIVERY_COURIER fails with a constraint violation naming the user and the order
            // Id.
            if (!Brarovo.CashServer.Services.Extensions.UserExtensions.Allowed(courier, Permission.CAN_DELIVERY_COURIER))
                throw new IxteMexApiV10Preview1::IxteMex.Api.Exceptions.ConstraintViolationException("User “{0}” is not a courier and can't be assigned to delivery {1}.", courier.Name, order.Id);
        }

        #region Auto-generated
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2208:Instantiate argument exceptions correctly")]
        private void PreCheckArguments([AutoGenerated] Boolean isCourierSelectedManually,
                                       [AutoGenerated] IDeliveryOrderStub order,
                                       [AutoGenerated] IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser courier)
        {
            // Uses a non-short-circuit &, so both sides are evaluated. Example: courier null with
            // flag true throws, courier null with flag false passes and clears the courier, and
            // any non-null courier passes whatever the flag is.
            if ((courier == null) & isCourierSelectedManually)
            {
                throw new InvalidOperationException(@"Can set manual selection only if courier is also specified");
            }
        }

        public Boolean IsCourierSelectedManually { get; set; }

        public IDeliveryOrderStub Order { get; set; }

        public IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser Courier { get; set; }
        #endregion Auto-generated
    }
}
