/*
 * Edit action that overwrites the price of a combo in an order. PreCheckArguments rejects null
 * stubs and an invalid price. WriteChanges resolves the order and combo, then CheckArguments
 * requires the combo to belong to the order and the order to be neither closed nor deleted. Apply
 * stores the price on the combo and the order is marked as changed in the session cache. Unlike
 * the amount change, it leaves items and the stop list untouched.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.V10Preview1.Extensions;

using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class ChangeComboPrice : IEditActionBase
    {
        public decimal Price { get; set; }

        public IOrderComboStub Combo { get; set; }

        public IOrderStub Order { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Only an order stub that is also an IEntity yields an id to lock; otherwise the sequence
        /// is empty.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var order = Order as IEntity;
            if (order != null)
            {
                yield return order.Id;
            }
        }

        /// <summary>
        /// No permissions are required for a price change.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return new Permission[0];
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Combo == null)
            {
                throw new ArgumentNullException("ChangeComboPrice.Combo");
            }

            if (Order == null)
            {
                throw new ArgumentNullException("ChangeComboPrice.Order");
            }

            this.PreCheckArguments(this.Price, this.Combo, this.Order);
        }

        /// <summary>
        /// Only the price is checked here, since the combo and order are still stubs at this point.
        /// </summary>
        private void PreCheckArguments(decimal price, IOrderComboStub combo, IOrderStub order)
        {
            EditSessionWriter.CheckComboPrice(price);
        }

        private void CheckArguments(decimal price, IOrderCombo combo, IBaseOrderBuilder order, SessionContext context)
        {
            EditSessionWriter.CheckOrderContainsCombo(combo, order);

            // CLOSED and DELETED orders are rejected; any other status passes.
            if (order.Status.In(OrderStatus.CLOSED, OrderStatus.DELETED))
            {
                throw new Exceptions.ConstraintViolationException("Order {0} ({1}) is in {2} status. Combo`s price can be changed only for {3}, {4} statuses.", order.Number, order.Id, order.Status, OrderStatus.CLOSED, OrderStatus.DELETED);
            }
        }

        private static void Apply(decimal price, IOrderCombo combo, IBaseOrderBuilder order, SessionContext context)
        {
            // The combo is fetched from the order's own Combos by id, so the price is set on the
            // instance the order builder holds; Single throws if the id matches zero or several
            // combos.
            var existingCombo = order.Combos.Single(c => c.Id.Equals(combo.Id));
            existingCombo.Price = price;
        }

        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
            int i)
        {
            var price = this.Price;

            // The order is resolved first because the combo conversion lambda below takes it as
            // input.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, this.Order);

            var combo = EditSessionWriter.GetOrderCombo(
                createdEntities, this.Combo, () => EditSessionWriter.ConvertOrderCombo(this.Combo, order));

            // All checks run before Apply, so a rejected action leaves the combo's price
            // unchanged.
            this.CheckArguments(price, combo, order, context);

            Apply(price, combo, order, context);

            // Marks the order as changed in the session cache after the price is written.
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// New combo and order stubs are checked against the session number and action index; an
        /// existing order stub is checked as an IBaseOrderEntity.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (this.Combo is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub(((NewEntityStub)this.Combo), sessionNumber, actionIndex);
            }

            if (this.Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub(((NewEntityStub)this.Order), sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }
        }

        public override string ToString()
        {
            // Entities print as their id, other stubs through their own ToString, and missing ones
            // as "null".
            return string.Format(
                "{0}: Price=\"{1}\", Combo=\"{2}\", Order=\"{3}\"",
                this.GetType().Name,
                this.Price,
                this.Combo is IEntity ? Combo.Id.ToString() : this.Combo?.ToString() ?? "null",
                this.Order is IEntity ? Order.Id.ToString() : this.Order?.ToString() ?? "null"
            );
        }
    }
}
