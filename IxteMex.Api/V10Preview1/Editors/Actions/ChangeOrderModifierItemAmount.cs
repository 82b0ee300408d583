/*
 * Changes the amount of a modifier attached to a product item in an order, as one action of an
 * edit session. Validation runs in stages. PreCheckArguments checks the raw input, and
 * CheckEntityStubs checks the stub references. WriteChanges then resolves the order, item and
 * modifier builders, runs CheckArgumentsCore against the live state, applies the change and marks
 * the order as changed. The stored modifier amount is the requested per-unit amount multiplied by
 * the parent item's amount, unless the modifier's amount does not depend on its parent.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal sealed class ChangeOrderModifierItemAmount : IEditActionBase
    {
        /// <summary>
        /// Runs every state-dependent check against resolved builders. The parent amount is passed
        /// in separately from cookingItem, so the caller decides which amount scales the modifier.
        /// Any failed check throws, so later checks and Apply never run.
        /// </summary>
        internal static void CheckArgumentsCore(
                                 int amount,
                                 decimal parentAmount,
                                 IBaseOrderBuilder order,
                                 ICookingOrderItemBuilder cookingItem,
                                 IChoiceBindingEntryBuilder modifier,
                                 SessionContext context)
        {
            if (modifier.IsDeleted())
            {
                throw new ConstraintViolationException("Modifier item “{0}” ({1}) is deleted. Amount can be changed only for non-deleted items.",
                                                       modifier.GetEntryName(), modifier.Id);
            }
            // Computes the total that Apply will store. For example, amount 2 on an item of amount
            // 3 gives 6 for a dependent modifier and 2 for an independent one.
            var propagatedAmount = modifier.IsAmountIndependentOfParentAmount()
                                       ? decimal.One
                                       : parentAmount;
            var updatedAmount = amount * propagatedAmount;
            // A decrease on an item with no PrintTime needs CAN_DELETE_NOT_PRINTED_ITEMS. For
            // example, a stored amount of 6 lowered to 4 triggers the check, while an item that is
            // already printed skips it here.
            if (cookingItem.PrintTime == null
                && modifier.Amount > updatedAmount)
            {
                EditSessionWriter.CheckPermission(context.User, "decrease modifiers", Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
            }
            // These checks receive the raw per-unit amount and the parent amount, not
            // updatedAmount, so they do their own scaling.
            EditSessionWriter.CheckModifierTotalAmount(parentAmount, modifier, amount);
            EditSessionWriter.CheckModifierAmount(amount, cookingItem, modifier.Id, modifier.GetEntryName());
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);

            // The stop-list permission is demanded only when all four conditions hold: strict mode
            // is on, the total grows (equal or smaller skips), the modifier scales with its
            // parent, and the dish is in the stop list for the new total quantity.
            if (ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict
                && !(updatedAmount <= modifier.Amount)
                && !modifier.IsAmountIndependentOfParentAmount()
                && ServiceFactory.Instance.StopList.IsInStopList(
                       modifier.Dish,
                       null,
                       updatedAmount))
            {
                EditSessionWriter.CheckPermission(
                    context.User,
                    Permission.CAN_SELL_STOP_LIST,
                    $@"Add product from stop list.{Environment.NewLine}Product “{modifier.GetEntryName()}” ({modifier.Dish.Id})");
            }
        }

        /// <summary>
        /// Uses orderItem.Amount as the multiplier, which is the same value that CheckArguments
        /// passed as parentAmount. The stored total therefore equals the updatedAmount that was
        /// validated.
        /// </summary>
        private static void Apply(
                              int amount,
                              int? payableAmount,
                              IBaseOrderBuilder order,
                              IProductOrderItemBuilder orderItem,
                              IChoiceBindingEntryBuilder modifier,
                              SessionContext context)
        {
            var propagatedAmount = modifier.IsAmountIndependentOfParentAmount()
                                       ? decimal.One
                                       : orderItem.Amount;
            modifier.Amount = amount * propagatedAmount;
            // A null payable amount is stored as is, with no fallback.
            modifier.PredefinedPayableAmount = payableAmount;

            // The acting user is recorded as the waiter on the parent item, not on the modifier.
            orderItem.Waiter = context.User;
        }

        #region Props

        [UsedImplicitly]
        public int Amount { get; set; }

        [UsedImplicitly]
        public int? PayableAmount { get; set; }

        public IOrderStub Order { get; set; }

        public IOrderProductItemStub OrderItem { get; set; }

        public IOrderModifierItemStub Modifier { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Locks only the order, and only when it is an existing entity. A new-entity stub yields
        /// nothing to lock.
        /// </summary>
        [ItemNotNull]
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity orderEntity)
            {
                yield return orderEntity.Id;
            }
        }

        [ItemNotNull]
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Array.Empty<Permission>();

        #endregion Props

        #region Apply

        /// <summary>
        /// Rejects missing stubs before any delegated validation, so the later steps can
        /// dereference them.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
            {
                throw new ArgumentNullException(nameof(ChangeOrderModifierItemAmount) + "." + nameof(Order));
            }
            if (OrderItem == null)
            {
                throw new ArgumentNullException(nameof(ChangeOrderModifierItemAmount) + "." + nameof(OrderItem));
            }
            if (Modifier == null)
            {
                throw new ArgumentNullException(nameof(ChangeOrderModifierItemAmount) + "." + nameof(Modifier));
            }

            PreCheckArguments(Amount, PayableAmount, Order, OrderItem, Modifier);
        }

        private void PreCheckArguments(
                         [AutoGenerated] int amount,
                         [AutoGenerated] int? payableAmount,
                         [AutoGenerated] IOrderStub order,
                         [AutoGenerated] IOrderProductItemStub orderItem,
                         [AutoGenerated] IOrderModifierItemStub modifier)
        {
            // Validates only the requested numbers, without entity state, which is not resolved at
            // this stage.
            EditSessionWriter.PreCheckModifierAmount(amount, payableAmount);
        }

        private void CheckArguments(
                         [AutoGenerated] int amount,
                         [AutoGenerated] int? payableAmount,
                         [AutoGenerated] IBaseOrderBuilder order,
                         [AutoGenerated] IProductOrderItemBuilder orderItem,
                         [AutoGenerated] IChoiceBindingEntryBuilder modifier,
                         SessionContext context)
        {
            // The product item serves both as the cooking item and, through its Amount, as the
            // parent amount.
            ChangeOrderModifierItemAmount.CheckArgumentsCore(amount, orderItem.Amount, order, orderItem, modifier, context);
        }

        void IEditActionBase.WriteChanges(
                                 SessionContext context,
                                 IDictionary<int, object> createdEntities,
                                 IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
                                 int i)
        {
            var amount = this.Amount;
            var payableAmount = this.PayableAmount;

            // The resolution order matters: the item's conversion delegate needs the resolved
            // order, and the modifier's delegate needs the resolved item.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var orderItem = EditSessionWriter.GetOrderProductItem(
                                                  createdEntities,
                                                  OrderItem,
                                                  () => EditSessionWriter.ConvertOrderProductItem(OrderItem, order));
            var modifier = EditSessionWriter.GetOrderModifierItem(
                                                 createdEntities,
                                                 Modifier,
                                                 () => EditSessionWriter.ConvertOrderModifierItem(Modifier, orderItem));
            // Checks run on the resolved builders immediately before Apply. A thrown violation
            // leaves the modifier unchanged and the order unregistered.
            CheckArguments(amount, payableAmount, order, orderItem, modifier, context);

            Apply(amount, payableAmount, order, orderItem, modifier, context);

            // Registers the order in the session cache as changed once the modifier and item have
            // been updated.
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// The order is checked either as a new stub or as an existing IBaseOrderEntity. OrderItem
        /// and Modifier are checked only when they are new stubs.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }
            if (OrderItem is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)OrderItem, sessionNumber, actionIndex);
            }
            if (Modifier is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Modifier, sessionNumber, actionIndex);
            }
        }

        #endregion Apply

        /// <summary>
        /// Each reference prints its entity Id when it is an IEntity, otherwise the stub's own
        /// ToString, otherwise the literal "null".
        /// </summary>
        public override string ToString()
        {
            // ReSharper disable StringLiteralTypo
            return $@"{GetType().Name}: Amount=""{Amount}"", PayableAmount=""{PayableAmount}"", Order=""{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}"", OrderItem=""{(OrderItem as IEntity)?.Id.ToString() ?? OrderItem?.ToString() ?? "null"}"", Modifier=""{(Modifier as IEntity)?.Id.ToString() ?? Modifier?.ToString() ?? "null"}""";
            // ReSharper restore StringLiteralTypo
        }
    }
}
