/*
 * Adds a modifier to an order item that has already been printed, or replaces one, within an edit
 * session. The interface PreCheckArguments checks the request values first. WriteChanges then
 * resolves the stubs into builders, runs CheckArguments, calls Apply and records the result under
 * the action index. Apply looks for a live entry for the same modifier. It leaves that entry as it
 * is when nothing differs; otherwise it swaps in a new entry, corrects the stop list by the change
 * in amount and prints a service cheque for the item. CheckEntityStubs validates the order and
 * item stubs against the session and action numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;

namespace IxteMex.Api.V10.Editors.Actions
{
    /// <summary>
    /// The properties hold the request as received. Order and OrderItemProduct are stubs and may
    /// point to entities created by earlier actions of the same session.
    /// </summary>
    [Serializable]
    internal sealed class AddOrUpdateModifierForPrintedItem : IEditActionBase
    {
        /// <summary>
        /// This is a per-unit amount. Apply multiplies it by the parent item's amount, so Amount 2
        /// on an item of amount 3 gives an entry amount of 6.
        /// </summary>
        public int Amount { get; set; }

        public int? PayableAmount { get; set; }

        public decimal? PredefinedPrice { get; set; }

        public IOrderStub Order { get; set; }

        public IOrderProductItemStub OrderItemProduct { get; set; }

        public Api.Data.Assortment.IProduct Modifier { get; set; }

        public Api.Data.Assortment.IProductGroup ParentGroup { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Only an order stub that is already an entity yields an id to lock. A new-entity stub
        /// yields nothing.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is Api.Data.Common.IEntity orderEntity)
                yield return orderEntity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return System.Array.Empty<Permission>();
        }

        /// <summary>
        /// Returns a result built by EditSessionWriter.CreateModifier. It either reuses the id of
        /// an unchanged entry or uses a fresh Guid for a replacement entry that is added to
        /// productItem's entries.
        /// </summary>
        internal static ActionResult<IChoiceBindingEntryBuilder> Apply(
            int amount,
            int? payableAmount,
            decimal? predefinedPrice,
            IBaseOrderBuilder order,
            IProductOrderItemBuilder productItem,
            IProduct modifier,
            IProductGroup parentGroup,
            SessionContext context)
        {
            // Entries that are deleted or carry a commodity mark are ignored. SingleOrDefault
            // throws if two live unmarked entries reference the same modifier.
            var choiceBindingEntry =
                productItem.ChoiceBindingEntries.SingleOrDefault(
                    e => e.Dish.Id == modifier.Id && !e.IsDeleted() && e.CommodityMark == null);

            var oldAmount = 0m;
            // This is the entry-level amount compared with the stored entry, for example Amount 1
            // × item amount 4 = 4.
            var amountDelta = amount * productItem.Amount;
            if (choiceBindingEntry != null)
            {
                // When amount, payable amount and price all match, the method returns here. The
                // entry list is untouched, and there is no stop-list change and no printing.
                if (choiceBindingEntry.Amount == amountDelta &&
                    choiceBindingEntry.PredefinedPayableAmount == payableAmount &&
                    choiceBindingEntry.PredefinedPrice == predefinedPrice)
                {
                    return EditSessionWriter.CreateModifier(
                        choiceBindingEntry.Id,
                        amount,
                        payableAmount,
                        productItem.Amount,
                        predefinedPrice,
                        modifier,
                        parentGroup,
                        order,
                        productItem.FixedSimpleModifiers,
                        productItem.FixedGroupModifiers,
                        productItem,
                        false,
                        context,
                        false);
                }

                // The old amount is kept so the stop-list delta accounts for what was already
                // reserved. The old entry is removed so that only the replacement remains.
                oldAmount = choiceBindingEntry.Amount;
                productItem.ChoiceBindingEntries.Remove(choiceBindingEntry);
            }

            var result = EditSessionWriter.CreateModifier(
                Guid.NewGuid(),
                amount,
                payableAmount,
                productItem.Amount,
                predefinedPrice,
                modifier,
                parentGroup,
                order,
                productItem.FixedSimpleModifiers,
                productItem.FixedGroupModifiers,
                productItem,
                false,
                context,
                true);

            productItem.ChoiceBindingEntries.Add(result.Entity);

            // The delta is old minus new. Going from 6 to 4 gives +2; a new modifier at 10 gives
            // -10. A zero delta skips the stop-list call.
            var stopListDelta = oldAmount - amountDelta;
            if (stopListDelta != decimal.Zero)
            {
                ServiceFactory.Instance.StopList.ChangeProductsAmount(new[]
                    {new Triplet<IProduct, IProductSize, decimal>(modifier, null, stopListDelta)});
            }

            // This is reached on every replacement, after the stop-list change, and prints a
            // cheque covering only this item.
            PrintManager.Instance.PrintFirstServiceCheque(order, new[] {productItem}, order.Waiter, ServiceFactory.Instance.Orders.CreatePrinterCounter(order));

            return result;
        }

        /// <summary>
        /// ParentGroup is optional and not checked for null. The three stubs that Apply needs must
        /// be present.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
                throw new ArgumentNullException($"{nameof(AddOrUpdateModifierForPrintedItem)}.{nameof(Order)}");

            if (OrderItemProduct == null)
                throw new ArgumentNullException($"{nameof(AddOrUpdateModifierForPrintedItem)}.{nameof(OrderItemProduct)}");

            if (Modifier == null)
                throw new ArgumentNullException($"{nameof(AddOrUpdateModifierForPrintedItem)}.{nameof(Modifier)}");

            PreCheckArguments(Amount, PayableAmount, PredefinedPrice, Order, OrderItemProduct, Modifier, ParentGroup);
        }

        /// <summary>
        /// Only the amount pair and the predefined price are validated here. The other parameters
        /// are accepted but not used.
        /// </summary>
        private void PreCheckArguments([AutoGenerated] int amount,
            [AutoGenerated] int? payableAmount,
            [AutoGenerated] decimal? predefinedPrice,
            [AutoGenerated] IOrderStub order,
            [AutoGenerated] IOrderProductItemStub orderItemProduct,
            [AutoGenerated] Api.Data.Assortment.IProduct modifier,
            [AutoGenerated] Api.Data.Assortment.IProductGroup parentGroup)
        {
            EditSessionWriter.PreCheckModifierAmount(amount, payableAmount);
            EditSessionWriter.CheckPredefinedPrice(predefinedPrice);
        }

        private void CheckArguments([AutoGenerated] int amount,
            [AutoGenerated] int? payableAmount,
            [AutoGenerated] decimal? predefinedPrice,
            [AutoGenerated] IBaseOrderBuilder order,
            [AutoGenerated] IProductOrderItemBuilder orderItemProduct,
            [AutoGenerated] IProduct modifier,
            [AutoGenerated] IProductGroup parentGroup,
            SessionContext context
        )
        {
            // Runs before Apply, so a rejected item leaves the order unchanged. Items without a
            // print time must go through the other action named in the message.
            if (orderItemProduct.PrintTime == null)
                throw new ConstraintViolationException(
                    "Order item {0} ({1}) wasn't printed and modifiers cannot be changed with “AddOrUpdateModifierForPrintedItem” method. Use “AddModifier” instead.",
                    orderItemProduct.GetEntryName(), orderItemProduct.Id);

            EditSessionWriter.CheckModifierAmount(amount, orderItemProduct, modifier.Id, modifier.Name);
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
        }

        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
            int i)
        {
            var amount = Amount;
            var payableAmount = PayableAmount;
            var predefinedPrice = PredefinedPrice;

            // The order is resolved before the item because the item's conversion lambda needs the
            // order builder.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var orderProductItem = EditSessionWriter.GetOrderProductItem(
                createdEntities,
                OrderItemProduct,
                () => EditSessionWriter.ConvertOrderProductItem(OrderItemProduct, order));
            var modifier = EditSessionWriter.GetProduct(Modifier);
            var parentGroup = ParentGroup == null
                ? null
                : EditSessionWriter.GetProductGroup(ParentGroup);

            CheckArguments(
                amount,
                payableAmount,
                predefinedPrice,
                order,
                orderProductItem,
                modifier,
                parentGroup,
                context);

            var result = Apply(
                amount,
                payableAmount,
                predefinedPrice,
                order,
                orderProductItem,
                modifier,
                parentGroup,
                context);

            // Storing the entity under index i lets later actions in the session that refer to
            // this action number find the created modifier.
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;

            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new-entity order stub is checked against the session and action numbers, and an
            // existing one is checked as an order entity. The item stub is checked only when it is
            // new.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);

            if (OrderItemProduct is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) OrderItemProduct, sessionNumber, actionIndex);
        }

        /// <summary>
        /// Each reference is shown as its entity id when it has one, otherwise by its own ToString,
        /// or as "null".
        /// </summary>
        public override string ToString()
        {
            return
                $"{GetType().Name}: Amount=\"{Amount}\", PayableAmount=\"{PayableAmount}\", PredefinedPrice=\"{PredefinedPrice}\", Order=\"{(Order as Api.Data.Common.IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", OrderItemProduct=\"{(OrderItemProduct as Api.Data.Common.IEntity)?.Id.ToString() ?? OrderItemProduct?.ToString() ?? "null"}\", Modifier=\"{((Api.Data.Common.IEntity)Modifier)?.Id.ToString() ?? Modifier?.ToString() ?? "null"}\", ParentGroup=\"{((Api.Data.Common.IEntity)ParentGroup)?.Id.ToString() ?? ParentGroup?.ToString() ?? "null"}\"";
        }
    }
}
