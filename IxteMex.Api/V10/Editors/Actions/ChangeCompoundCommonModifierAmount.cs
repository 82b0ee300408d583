/*
 * Edit action that sets the amount of a modifier attached to a compound order item.
 * PreCheckArguments checks the raw stub values. WriteChanges resolves the order, compound item and
 * modifier into builders, runs the shared ChangeOrderModifierItemAmount.CheckArgumentsCore checks,
 * writes the scaled amount and registers the order as changed.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10.Editors.Actions
{
    [Serializable]
    internal sealed class ChangeCompoundCommonModifierAmount : IEditActionBase
    {
        /// <summary>
        /// Stores the requested amount scaled by the compound item's amount and sets the payable
        /// amount as given, null included. It records the session user as the item's waiter and
        /// relies on CheckArguments having passed.
        /// </summary>
        private static void Apply(int amount, int? payableAmount,
            IBaseOrderBuilder order, ICompoundOrderItemBuilder orderItem,
            IChoiceBindingEntryBuilder modifier, SessionContext context)
        {
            // Example: amount 2 on a compound item with amount 3 stores 6, while a modifier
            // independent of its parent stores 2.
            decimal parentAmountMultiplier = modifier.IsAmountIndependentOfParentAmount()
                ? Decimal.One
                : orderItem.GetAmount();

            modifier.Amount = amount * parentAmountMultiplier;
            modifier.PredefinedPayableAmount = payableAmount;
            orderItem.Waiter = context.User;
        }

        public int Amount { get; set; }

        public int? PayableAmount { get; set; }

        public IOrderStub Order { get; set; }

        public IOrderCompoundItemStub OrderItem { get; set; }

        public IOrderModifierItemStub Modifier { get; set; }

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only an order stub that is also an IEntity yields an id to lock; for any other stub
            // the sequence is empty.
            var ent = Order as IEntity;
            if (ent != null)
                yield return ent.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
            {
                throw new ArgumentNullException("ChangeOrderModifierItemAmount.Order");
            }
            if (OrderItem == null)
            {
                throw new ArgumentNullException("ChangeOrderModifierItemAmount.OrderItem");
            }
            if (Modifier == null)
            {
                throw new ArgumentNullException("ChangeOrderModifierItemAmount.Modifier");
            }

            this.PreCheckArguments(Amount, PayableAmount, Order, OrderItem, Modifier);
        }

        /// <summary>
        /// Runs on stub values before any builder exists, and only the amount and payable amount
        /// are checked.
        /// </summary>
        private void PreCheckArguments([NotNull] int amount, [CanBeNull] int? payableAmount,
            [NotNull] IOrderStub order, [NotNull] IOrderCompoundItemStub orderItem, [NotNull] IOrderModifierItemStub modifier)
        {
            EditSessionWriter.PreCheckModifierAmount(amount, payableAmount);
        }

        private void CheckArguments([NotNull] int amount, [CanBeNull] int? payableAmount,
            [NotNull] IBaseOrderBuilder order, [NotNull] ICompoundOrderItemBuilder orderItem,
            [NotNull] IChoiceBindingEntryBuilder modifier, SessionContext context)
        {
            // The compound item's GetAmount() is passed as the parent amount, so the shared checks
            // scale the request the same way Apply does.
            ChangeOrderModifierItemAmount.CheckArgumentsCore(amount, orderItem.GetAmount(), order, orderItem, modifier, context);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            int modifierAmount = Amount;
            int? predefinedPayableAmount = PayableAmount;

            // The item's factory lambda needs the resolved order and the modifier's needs the
            // resolved item, so these lookups must run in this order.
            IBaseOrderBuilder order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            ICompoundOrderItemBuilder orderCompoundItem = EditSessionWriter.GetOrderCompoundItem(createdEntities, OrderItem, () => EditSessionWriter.ConvertOrderCompoundItem(OrderItem, order));
            IChoiceBindingEntryBuilder orderModifierItem = EditSessionWriter.GetOrderModifierItem(createdEntities, Modifier, () => EditSessionWriter.ConvertOrderModifierItem(Modifier, orderCompoundItem));

            // Checks must come before Apply because they compare the modifier's stored amount with
            // the new scaled amount, and after Apply the two would match.
            CheckArguments(modifierAmount, predefinedPayableAmount, order, orderCompoundItem, orderModifierItem, context);
            Apply(modifierAmount, predefinedPayableAmount, order, orderCompoundItem, orderModifierItem, context);

            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // The order stub is checked whether it is new or existing, but the item and modifier
            // are checked only when they are new stubs.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);

            if (OrderItem is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)OrderItem, sessionNumber, actionIndex);

            if (Modifier is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Modifier, sessionNumber, actionIndex);
        }
        public override string ToString()
        {
            // Each stub is shown by its Id when it is an IEntity, otherwise by its own ToString,
            // otherwise as "null".
            return $"{GetType().Name}: Amount=\"{Amount}\", PayableAmount=\"{PayableAmount}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", OrderItem=\"{(OrderItem as IEntity)?.Id.ToString() ?? OrderItem?.ToString() ?? "null"}\", Modifier=\"{(Modifier as IEntity)?.Id.ToString() ?? Modifier?.ToString() ?? "null"}\"";
        }
    }
}
