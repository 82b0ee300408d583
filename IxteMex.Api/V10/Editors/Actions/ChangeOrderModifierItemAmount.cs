/*
 * Edit action that sets the amount of a modifier on a product order item, and home of
 * CheckArgumentsCore, the validation it shares with the compound-item action. WriteChanges
 * resolves the order, item and modifier builders, validates the request against the stored
 * amounts, applies the scaled amount and registers the order as changed. The requested amount is
 * per parent unit: it is multiplied by the parent item's amount unless the modifier is
 * parent-independent.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10.Editors.Actions
{
    [Serializable]
    internal sealed class ChangeOrderModifierItemAmount : IEditActionBase
    {
        /// <summary>
        /// parentAmount is the owning item's amount. modifier.Amount is read as the currently
        /// stored value, so this must run before Apply overwrites it.
        /// </summary>
        internal static void CheckArgumentsCore(int amount, decimal parentAmount,
            IBaseOrderBuilder order, ICookingOrderItemBuilder cookingItem,
            IChoiceBindingEntryBuilder modifier, SessionContext context)
        {
            // A deleted modifier is rejected before any other check runs.
            if (modifier.IsDeleted())
            {
                throw new ConstraintViolationException("Modifier item “{0}” ({1}) is deleted. Amount can be changed only for non-deleted items.", modifier.GetEntryName(), modifier.Id);
            }
            decimal modifierAmountMultiplier = modifier.IsAmountIndependentOfParentAmount()
                ? Decimal.One
                : parentAmount;

            // Example: amount 1 with parent amount 3 gives 3. If the modifier currently holds 6
            // and the item has no PrintTime, that decrease needs CAN_DELETE_NOT_PRINTED_ITEMS.
            decimal modifierResultAmount = amount * modifierAmountMultiplier;
            if (!cookingItem.PrintTime.HasValue && modifier.Amount > modifierResultAmount)
            {
                EditSessionWriter.CheckPermission(context.User, "decrease modifiers", Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
            }

            // The remaining checks are delegated to EditSessionWriter: the total and per-item
            // modifier amounts, the order's status and the user's access to the order.
            EditSessionWriter.CheckModifierTotalAmount(parentAmount, modifier, amount);
            EditSessionWriter.CheckModifierAmount(amount, cookingItem, modifier.Id, modifier.GetEntryName());
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);

            var productAmount = modifierResultAmount;
            // The stop list is consulted only when the cafe setup makes it strict. Even then it
            // applies only to an increase of a parent-dependent modifier, and the scaled amount is
            // passed as the quantity.
            if (ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict)
            {
                // Check product stoplist if we want to increase the modifier amount
                if (productAmount > modifier.Amount && !modifier.IsAmountIndependentOfParentAmount() && ServiceFactory.Instance.StopList.IsInStopList(modifier.Dish, null, productAmount))
                {
                    EditSessionWriter.CheckPermission(
                        context.User,
                        Permission.CAN_SELL_STOP_LIST,
                        $"Add product from stop list.{Environment.NewLine}Product “{modifier.GetEntryName()}” ({modifier.Dish.Id})");
                }
            }
        }

        /// <summary>
        /// Same write as the compound action, except the multiplier is the product item's Amount
        /// property.
        /// </summary>
        private static void Apply(int amount, int? payableAmount,
            IBaseOrderBuilder order, IProductOrderItemBuilder orderItem,
            IChoiceBindingEntryBuilder modifier, SessionContext context)
        {
            decimal parentAmountMultiplier = modifier.IsAmountIndependentOfParentAmount()
                ? Decimal.One
                : orderItem.Amount;

            modifier.Amount = amount * parentAmountMultiplier;
            modifier.PredefinedPayableAmount = payableAmount;
            orderItem.Waiter = context.User;
        }

        public int Amount { get; set; }

        public int? PayableAmount { get; set; }

        public IOrderStub Order { get; set; }

        public IOrderProductItemStub OrderItem { get; set; }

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
            // Null stubs are rejected before the value checks, which take them as non-null.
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

            PreCheckArguments(Amount, PayableAmount, Order, OrderItem, Modifier);
        }

        /// <summary>
        /// Runs on stub values before any builder exists, and only the amount and payable amount
        /// are checked.
        /// </summary>
        private void PreCheckArguments([NotNull] int amount, [CanBeNull] int? payableAmount, 
            [NotNull] IOrderStub order, [NotNull] IOrderProductItemStub orderItem, [NotNull] IOrderModifierItemStub modifier)
        {
            EditSessionWriter.PreCheckModifierAmount(amount, payableAmount);
        }

        private void CheckArguments([NotNull] int amount, [CanBeNull] int? payableAmount,
            [NotNull] IBaseOrderBuilder order, [NotNull] IProductOrderItemBuilder orderItem,
            [NotNull] IChoiceBindingEntryBuilder modifier, SessionContext context)
        {
            // The product item's Amount serves as the parent amount, matching the multiplier used
            // in Apply.
            ChangeOrderModifierItemAmount.CheckArgumentsCore(amount, orderItem.Amount, order, orderItem, modifier, context);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            int modifierAmount = Amount;
            int? predefinedPayableAmount = PayableAmount;

            // The item's factory lambda needs the resolved order and the modifier's needs the
            // resolved item, so these lookups must run in this order.
            IBaseOrderBuilder order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            IProductOrderItemBuilder orderProductItem = EditSessionWriter.GetOrderProductItem(createdEntities, OrderItem, () => EditSessionWriter.ConvertOrderProductItem(OrderItem, order));
            IChoiceBindingEntryBuilder orderModifierItem = EditSessionWriter.GetOrderModifierItem(createdEntities, Modifier, () => EditSessionWriter.ConvertOrderModifierItem(Modifier, orderProductItem));

            // Checks come before Apply because CheckArgumentsCore compares the stored modifier
            // amount with the new scaled amount to detect decreases and increases.
            CheckArguments(modifierAmount, predefinedPayableAmount, order, orderProductItem, orderModifierItem, context);
            Apply(modifierAmount, predefinedPayableAmount, order, orderProductItem, orderModifierItem, context);

            // The order is registered as changed only after both the checks and the write have
            // completed.
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // The order stub is checked whether it is new or existing, but the item and modifier
            // are checked only when they are new stubs.
            if(Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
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
