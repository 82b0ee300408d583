/*
 * An edit action that sets an order's cheque additional info from the API value. PreCheckArguments
 * rejects a missing order stub, and CheckEntityStubs validates the stub as new or existing.
 * WriteChanges then resolves the stub to an order builder through EditSessionWriter.GetOrder,
 * checks that the order is open and that the session user may access it, applies the converted
 * value and records the order as changed in the session cache. GetLockableEntitiesIds yields an id
 * only when the stub is an entity.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Extensions;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Collections;

namespace IxteMex.Api.V8.Editors.Actions
{
    [Serializable]
    sealed class SetChequeAdditionalInfo : IEditActionBase
    {
        /// <summary>
        /// Called from WriteChanges only after CheckArguments has passed, so order is non-null
        /// here.
        /// </summary>
        private static void Apply(ChequeAdditionalInfo chequeAdditionalInfo, IBaseOrderBuilder order, SessionContext context)
        {
            order.ChequeAdditionalInfo = chequeAdditionalInfo.ConvertFromApi();
        }

        #region Properties

        public ChequeAdditionalInfo ChequeAdditionalInfo { get; set; }

        public IOrderStub Order { get; set; }

        #endregion

        #region Implementation of IEditActionBase

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // A stub that does not implement IEntity yields nothing, so the action then requests
            // no lock.
            var orderData = Order as IEntity;
            if (orderData != null)
            {
                yield return orderData.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // No permission is demanded up front; access is checked per order in CheckArguments
            // instead.
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
            {
                throw new ArgumentNullException("SetChequeAdditionalInfo.Order");
            }
        }

        private void CheckArguments(IBaseOrderBuilder order, SessionContext context)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            // Both checks run against the resolved builder, which may be an order created earlier
            // in the same session.
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var chequeAdditionalInfo = ChequeAdditionalInfo;
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);

            CheckArguments(order, context);

            Apply(chequeAdditionalInfo, order, context);

            // Reached only when both checks pass, since they throw; a rejected action leaves the
            // cache unchanged.
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // New stubs are checked against the session number and action index; any other stub
            // must refer to an existing IBaseOrderEntity.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub(((NewEntityStub)Order), sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
        }

        #endregion

        #region Overrides of Object

        public override string ToString()
        {
            // An entity stub prints its id; otherwise the stub's own ToString is used, or the text
            // null when no order is set.
            return string.Format("{0}: ChequeAdditionalInfo=\"{1}\", Order=\"{2}\"", GetType().Name,
                ChequeAdditionalInfo,
                Order is IEntity ? Order.Id.ToString() : ((object)Order ?? "null").ToString());
        }

        #endregion
    }
}
