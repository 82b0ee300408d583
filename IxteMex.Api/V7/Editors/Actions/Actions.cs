/*
 * Two serializable edit actions change the amount of a modifier attached to an order item: one for
 * a product item and one for a compound item. The caller first null-checks the stubs and
 * pre-validates the numbers through PreCheckArguments, and validates the stubs through
 * CheckEntityStubs. WriteChanges then resolves the order, the item and the modifier from entities
 * created earlier in the session or from the cache. It runs the shared checks in
 * CheckArgumentsCore before Apply mutates the modifier, and finally registers the order as
 * changed. The requested amount counts modifiers per unit of the parent item unless the modifier
 * is independent of the parent amount.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Orders;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using Brarovo.Framework.Attributes.JetBrains;
namespace IxteMex.Api.V7.Editors.Actions
{
    /// <summary>
    /// Edit action that sets the amount of a modifier on a product order item; its static check
    /// routine is also reused by the compound-item action below.
    /// </summary>
    [Serializable]
    internal sealed class ChangeOrderModifierItemAmount : IEditActionBase
    {
        /// <summary>
        /// Shared validation for both actions: amount is the per-parent-unit count requested, and
        /// parentAmount is the owning item's amount. It throws through the writer checks when a
        /// rule fails, so callers must run it before Apply.
        /// </summary>
        internal static void CheckArgumentsCore
        (
            int                       amount,
            decimal                   parentAmount,
            IBaseOrderBuilder              order,
            ICookingOrderItemBuilder     cookingItem,
            IChoiceBindingEntryBuilder modifier,
            SessionContext            context
        )
        {
            // Deleted modifiers are rejected first, so none of the permission or stop-list checks
            // below are evaluated for them.
            if(modifier.IsDeleted())
            {
                throw new ConstraintViolationException("Modifier item “{0}” ({1}) is deleted. Amount can be changed only for non-deleted items.", modifier.GetEntryName(), modifier.Id);
            }

            // The new total is the requested count scaled by the parent amount, e.g. amount 2 on
            // an item of amount 3 gives 6, while a parent-independent modifier gives 2.
            decimal modifierAmountToCheck = (modifier.IsAmountIndependentOfParentAmount()) ? Decimal.One : parentAmount;
            decimal modifierNewAmount = amount * modifierAmountToCheck;

            // A decrease needs the delete permission only while the item has no print time; once
            // printed, this check is skipped.
            if(!cookingItem.PrintTime.HasValue && modifier.Amount > modifierNewAmount)
            {
                EditSessionWriter.CheckPermission(context.User, "decrease modifiers", Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
            }
            
            // These two checks receive the unscaled per-unit amount rather than the total computed
            // above.
            EditSessionWriter.CheckModifierTotalAmount(parentAmount, modifier, amount);
            EditSessionWriter.CheckModifierAmount(amount, cookingItem, modifier.Id, modifier.GetEntryName());

            // Order status and access checks come after the amount rules, so an amount error is
            // reported before an access error.
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);

            // The stop list is consulted only in strict mode, only for an increase (e.g. from 4 to
            // 6), and only for parent-dependent modifiers. The full new total is passed as the
            // quantity, and a hit demands the stop-list sale permission rather than failing
            // outright.
            if(Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict &&
               modifierNewAmount > modifier.Amount &&
               !modifier.IsAmountIndependentOfParentAmount() &&
               Brarovo.CashServer.Services.ServiceFactory.Instance.StopList.IsInStopList(modifier.Dish, null, modifierNewAmount))
            {
                EditSessionWriter.CheckPermission(
                    context.User,
                    Permission.CAN_SELL_STOP_LIST,
                    String.Format(
                        "Add product from stop list.{0}Product “{1}” ({2})",
                        Environment.NewLine,
                        modifier.GetEntryName(),
                        modifier.Dish.Id
                        ));
            }
        }

        /// <summary>
        /// Writes the scaled total onto the modifier, using the same scaling rule as the check, so
        /// a value that was validated is the value that gets stored.
        /// </summary>
        private static void Apply(
            int                       amount,
            int?                      payableAmount,
            IBaseOrderBuilder              order,
            IProductOrderItemBuilder       orderItem,
            IChoiceBindingEntryBuilder modifier,
            SessionContext            context
        )
        {
            decimal modifierAmountToApply = (modifier.IsAmountIndependentOfParentAmount()) ? Decimal.One : orderItem.Amount;

            modifier.Amount = amount * modifierAmountToApply;

            // The payable amount is stored as given, including null, without scaling by the parent
            // amount.
            modifier.PredefinedPayableAmount = payableAmount;

            // The edited item is attributed to the user performing the edit.
            orderItem.Waiter = context.User;
        }

        /// <summary>
        /// Requested modifier count per unit of the parent item, or the absolute count for
        /// parent-independent modifiers.
        /// </summary>
        public int Amount { get; set; }

        /// <summary>
        /// Optional explicit payable amount; null is passed through to the modifier unchanged.
        /// </summary>
        [CanBeNull]
        public int? PayableAmount { get; set; }

        public IOrderStub Order { get; set; }

        public IOrderProductItemStub OrderItem { get; set; }

        public IOrderModifierItemStub Modifier { get; set; }

        /// <summary>
        /// Uses the runtime type name, so both action classes report distinct descriptions.
        /// </summary>
        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Only the order is locked, and only when its stub is an existing entity exposing an Id;
        /// otherwise nothing is yielded.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var order = Order as IxteMexApiV7::IxteMex.Api.Data.Common.IEntity;
            if(order != null)
            {
                yield return order.Id;
            }
        }

        /// <summary>
        /// No permissions are demanded up front; permission checks happen during WriteChanges, once
        /// the actual amounts are known.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        /// <summary>
        /// Rejects missing references before any lookup, then validates the raw numbers.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if(Order == null)
            {
                throw new ArgumentNullException("ChangeOrderModifierItemAmount.Order");
            }
            if(OrderItem == null)
            {
                throw new ArgumentNullException("ChangeOrderModifierItemAmount.OrderItem");
            }
            if(Modifier == null)
            {
                throw new ArgumentNullException("ChangeOrderModifierItemAmount.Modifier");
            }

            PreCheckArguments(Amount, PayableAmount, Order, OrderItem, Modifier);
        }

        /// <summary>
        /// Only amount and payable amount are validated here, before any entity is loaded.
        /// </summary>
        private void PreCheckArguments(
            [Api.Extensions.AutoGenerated] int                         amount,
            [Api.Extensions.AutoGenerated] int?                        payableAmount,
            [Api.Extensions.AutoGenerated] IOrderStub                  order,
            [Api.Extensions.AutoGenerated] IOrderProductItemStub       orderItem,
            [Api.Extensions.AutoGenerated] IOrderModifierItemStub      modifier
        )
        {
            EditSessionWriter.PreCheckModifierAmount(amount, payableAmount);
        }

        private void CheckArguments(
            [Api.Extensions.AutoGenerated] int                       amount,
            [Api.Extensions.AutoGenerated] int?                      payableAmount,
            [Api.Extensions.AutoGenerated] IBaseOrderBuilder              order,
            [Api.Extensions.AutoGenerated] IProductOrderItemBuilder       orderItem,
            [Api.Extensions.AutoGenerated] IChoiceBindingEntryBuilder modifier,
            SessionContext                                          context
        )
        {
            // A product item's own Amount property is the parent amount used for scaling.
            CheckArgumentsCore(
                amount,
                orderItem.Amount,
                order,
                orderItem,
                modifier,
                context
                );
        }

        /// <summary>
        /// Properties are copied to locals, and the entities are resolved in dependency order. The
        /// item's converter needs the resolved order, and the modifier's converter needs the
        /// resolved item.
        /// </summary>
        void IEditActionBase.WriteChanges(
            SessionContext                            context,
            IDictionary<int, object>                   createdEntities,
            IDictionary<int, IActionResult>            actionNumbersToCreatedApiEntities,
            int                                       i
            )
        {
            var amount        = Amount;
            var payableAmount = PayableAmount;

            // Entities created by earlier actions in the same session are found through
            // createdEntities; the lambdas convert a stub against its already resolved parent.
            var order   = EditSessionWriter.GetOrder           (createdEntities, context.CachedEntities, Order);
            var orderItem   = EditSessionWriter.GetOrderProductItem     (createdEntities, OrderItem,    () => EditSessionWriter.ConvertOrderProductItem(OrderItem, order));
            var modifier  = EditSessionWriter.GetOrderModifierItem(createdEntities, Modifier,   () => EditSessionWriter.ConvertOrderModifierItem(Modifier, orderItem));

            // Checks precede Apply, so a failing check throws before the modifier is mutated.
            CheckArguments(amount, payableAmount, order, orderItem, modifier, context);
            Apply         (amount, payableAmount, order, orderItem, modifier, context);

            // The order is registered as changed only after a successful apply.
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// A new order stub is validated against the session number and action index; any other
        /// order stub must refer to an existing order entity. The item and modifier stubs are
        /// checked only when they are new.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if(Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }

            if(OrderItem is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) OrderItem, sessionNumber, actionIndex);
            }

            if(Modifier is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Modifier, sessionNumber, actionIndex);
            }
        }

        /// <summary>
        /// Prints Ids instead of stub text, and "null" for a missing reference, because the null
        /// branch yields null before the coalescing fallback.
        /// </summary>
        public override string ToString()
        {
            //XXX Не использовать ни IEntity.ToString(), ни ToApi. Иначе AmbiguousMatchException, StackOverflowException или NullReferenceException при использовании магического ToString.
            return string.Format(
                "{0}: Amount=\"{1}\", PayableAmount=\"{2}\", Order=\"{3}\", OrderItem=\"{4}\", Modifier=\"{5}\"",
                GetType().Name,
                Amount,
                PayableAmount,
                Order == null ? Order?.ToString() ?? "null" : Order.Id.ToString(),
                OrderItem == null ? OrderItem?.ToString() ?? "null" : OrderItem.Id.ToString(),
                Modifier == null ? Modifier?.ToString() ?? "null" : Modifier.Id.ToString()
                );
        }
    }

    /// <summary>
    /// Same edit as the product variant, but for a modifier shared by a compound item; the parent
    /// amount comes from GetAmount() instead of a stored Amount.
    /// </summary>
    [Serializable]
    internal sealed class ChangeCompoundCommonModifierAmount : IEditActionBase
    {
        /// <summary>
        /// Scales by the compound item's GetAmount() result, matching the value passed to the
        /// shared check.
        /// </summary>
        private static void Apply(
           int                       amount,
           int?                      payableAmount,
           IBaseOrderBuilder              order,
           ICompoundOrderItemBuilder      orderItem,
           IChoiceBindingEntryBuilder modifier,
           SessionContext            context
            )
        {
            // Example: amount 2 with a compound amount of 1.5 stores 3; a parent-independent
            // modifier stores 2.
            decimal modifierAmountToApply = (modifier.IsAmountIndependentOfParentAmount()) ? Decimal.One : orderItem.GetAmount();
            modifier.Amount = amount * modifierAmountToApply;

            modifier.PredefinedPayableAmount = payableAmount;

            orderItem.Waiter = context.User;
        }

        public int Amount { get; set; }

        [CanBeNull]
        public int? PayableAmount { get; set; }

        public IOrderStub Order { get; set; }

        public IOrderCompoundItemStub OrderItem { get; set; }

        public IOrderModifierItemStub Modifier { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// As in the product action, only an existing order exposing an Id is yielded for locking.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var order = Order as IxteMexApiV7::IxteMex.Api.Data.Common.IEntity;
            if(order != null)
            {
                yield return order.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        /// <summary>
        /// Null references are rejected before the numeric pre-check.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if(Order == null)
            {
                throw new ArgumentNullException("ChangeOrderModifierItemAmount.Order");
            }
            if(OrderItem == null)
            {
                throw new ArgumentNullException("ChangeOrderModifierItemAmount.OrderItem");
            }
            if(Modifier == null)
            {
                throw new ArgumentNullException("ChangeOrderModifierItemAmount.Modifier");
            }

            PreCheckArguments(Amount, PayableAmount, Order, OrderItem, Modifier);
        }

        private void PreCheckArguments(
            [IxteMex.Api.Extensions.AutoGenerated] int                        amount,
            [IxteMex.Api.Extensions.AutoGenerated] int?                       payableAmount,
            [IxteMex.Api.Extensions.AutoGenerated] IOrderStub                 order,
            [IxteMex.Api.Extensions.AutoGenerated] IOrderCompoundItemStub     orderItem,
            [IxteMex.Api.Extensions.AutoGenerated] IOrderModifierItemStub     modifier
        )
        {
            EditSessionWriter.PreCheckModifierAmount(amount, payableAmount);
        }

        private void CheckArguments(
            [IxteMex.Api.Extensions.AutoGenerated] int                       amount,
            [IxteMex.Api.Extensions.AutoGenerated] int?                      payableAmount,
            [IxteMex.Api.Extensions.AutoGenerated] IBaseOrderBuilder              order,
            [IxteMex.Api.Extensions.AutoGenerated] ICompoundOrderItemBuilder     orderItem,
            [IxteMex.Api.Extensions.AutoGenerated] IChoiceBindingEntryBuilder modifier,
            SessionContext                                          context
        )
        {
            // Reuses the product action's shared checks, passing the compound item as the cooking
            // item so that the print-time rule applies to it.
            ChangeOrderModifierItemAmount.CheckArgumentsCore(
                amount,
                orderItem.GetAmount(),
                order,
                orderItem,
                modifier,
                context
                );
        }

        void IEditActionBase.WriteChanges(
            SessionContext                            context,
            IDictionary<int, object>                   createdEntities,
            IDictionary<int, IActionResult>            actionNumbersToCreatedApiEntities,
            int                                       i
            )
        {
            var amount        = Amount;
            var payableAmount = PayableAmount;

            // The order is resolved before the compound item, and the item before the modifier,
            // because each converter needs its resolved parent.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var orderItem = EditSessionWriter.GetOrderCompoundItem(createdEntities, OrderItem, () => EditSessionWriter.ConvertOrderCompoundItem(OrderItem, order));
            var modifier = EditSessionWriter.GetOrderModifierItem(createdEntities, Modifier, () => EditSessionWriter.ConvertOrderModifierItem(Modifier, orderItem));

            // Validation must finish before Apply changes the modifier.
            CheckArguments(amount, payableAmount, order, orderItem, modifier, context);
            Apply(amount, payableAmount, order, orderItem, modifier, context);

            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// Only the order stub is checked when it already exists; the item and modifier stubs are
        /// checked only when they are new.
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

        /// <summary>
        /// Ids are used instead of stub text, and a missing reference prints as "null".
        /// </summary>
        public override string ToString()
        {
            //XXX Не использовать ни IEntity.ToString(), ни ToApi. Иначе AmbiguousMatchException, StackOverflowException или NullReferenceException при использовании магического ToString.
            return string.Format(
                "{0}: Amount=\"{1}\", PayableAmount=\"{2}\", Order=\"{3}\", OrderItem=\"{4}\", Modifier=\"{5}\"",
                GetType().Name,
                Amount,
                PayableAmount,
                Order == null ? Order?.ToString() ?? "null" : Order.Id.ToString(),
                OrderItem == null ? OrderItem?.ToString() ?? "null" : OrderItem.Id.ToString(),
                Modifier == null ? Modifier?.ToString() ?? "null" : Modifier.Id.ToString()
                );
        }
    }

}
