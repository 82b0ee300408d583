/*
 * Edit action that sets the split-between-persons flag on one delivery order within an edit
 * session. PreCheckArguments rejects a missing Order and CheckEntityStubs validates it as either a
 * stub created earlier in the session or an existing delivery order. GetLockableEntitiesIds
 * exposes the order's id for locking. WriteChanges resolves the order's builder from the session's
 * created and cached entities, sets the flag on its delivery and records the builder as changed.
 * No permissions are required.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class ChangeDeliverySplitBetweenPersons : IEditActionBase
    {
        /// <summary>
        /// SplitBetweenPersons flag.
        /// </summary>
        public bool SplitBetweenPersons { get; set; }

        /// <summary>
        /// Delivery.
        /// </summary>
        public IDeliveryOrderStub Order { get; set; }

        #region Implementation of IEditActionBase

        string IEditActionBase.Description { get { return GetType().Name; } }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // The stub is read through IEntity to get its Id; a null Order yields an empty
            // sequence, so nothing is locked.
            IEntity lockableEntity = Order;
            if (lockableEntity != null)
            {
                yield return lockableEntity.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // An empty sequence means this action asks for no permission of its own.
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
            {
                // The parameter name is reported as "ChangeDeliverySplitBetweenPersons.Order".
                throw new ArgumentNullException($"{nameof(ChangeDeliverySplitBetweenPersons)}.{nameof(Order)}");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var splitBetweenPersons = SplitBetweenPersons;
            IDeliveryOrderBuilder order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(splitBetweenPersons, order, context);
            // Registration comes after Apply, so the cached changed order already carries the new
            // flag.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // New stubs are checked against the session number and action index; any other stub is
            // checked as an existing IDeliveryOrderEntity.
            if (Order is INewEntityStub) EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
        }

        #endregion

        private static void Apply(bool splitBetweenPersons, IDeliveryOrderBuilder order, SessionContext context)
        {
            order.Delivery.SplitBetweenPersons = splitBetweenPersons;
        }

        public override string ToString()
        {
            // Order prints as its Id when it is an IEntity, otherwise as its own text or "null";
            // e.g. true gives SplitBetweenPersons="True".
            return string.Format("{0}: {1}=\"{2}\", {3}=\"{4}\"", GetType().Name, nameof(SplitBetweenPersons), SplitBetweenPersons, nameof(Order), ((Order as IEntity)?.Id.ToString()) ?? ((object)Order ?? "null"));
        }
    }
}
