/*
 * Adds a modifier to an order item that has already been printed, or replaces that modifier when
 * its amount, payable amount or preset price changes. The public properties hold the action's
 * arguments as stubs. PreCheckArguments validates only those raw values, and CheckEntityStubs
 * validates the stubs against the session. WriteChanges turns the stubs into builders, runs
 * CheckArguments and then Apply. Apply swaps the matching entry for a new one, passes the change
 * in amount to the stop list and prints a service cheque for the item. The result is stored under
 * the action's index.
 */
extern alias IxteMexApiV10Preview1;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;

// System data types such as Product, ProductGroup, etc. must be prefixed with data types' namespaces
// due to name collisions with other APIs.
using Product = IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct;
using ProductGroup = IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductGroup;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class AddOrUpdateModifierForPrintedItem : IEditActionBase
    {
        /// <summary>
        /// Works on resolved builders, not stubs; amount is per single unit of the order item, so
        /// the stored entry amount is scaled by productItem.Amount.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
        internal static ActionResult<IChoiceBindingEntryBuilder> Apply(int amount, [CanBeNull] int? payableAmount, [CanBeNull] decimal? predefinedPrice,
            IBaseOrderBuilder order, IProductOrderItemBuilder productItem, IProduct modifier, [CanBeNull] IProductGroup parentGroup, SessionContext context)
        {
            // Stays zero when no matching entry exists, so the stop-list delta below is then the
            // full new amount, negated.
            decimal removedAmount = 0;
            // Example: amount 2 on an item with Amount 3 gives an entry amount of 6.
            decimal newEntryAmount = amount * productItem.Amount;

            // ищем модификатор для добавления
            IChoiceBindingEntryBuilder existingEntry = productItem.ChoiceBindingEntries.SingleOrDefault(
                e => e.Dish.Id == modifier.Id && !e.IsDeleted() && e.CommodityMark == null);
            // Only a live entry without a commodity mark can match; SingleOrDefault throws if more
            // than one such entry exists. If nothing changes, the early return below skips the
            // stop list and the printing.
            if (existingEntry != null)
            {
                // модификатор уже есть
                if (existingEntry.Amount == newEntryAmount && existingEntry.PredefinedPayableAmount == payableAmount && existingEntry.PredefinedPrice == predefinedPrice)
                {
                    // Количество не меняется - возвращаем существующий модификатор
                    return EditSessionWriter.CreateModifier(existingEntry.Id, amount, payableAmount, productItem.Amount, predefinedPrice,
                        modifier, parentGroup, order, productItem.FixedSimpleModifiers, productItem.FixedGroupModifiers, productItem, false, context, false);
                }
                
                // Количество меняется - старый модификатор нужно удалить
                removedAmount = existingEntry.Amount;
                // The old entry goes before the new one is added, so the item keeps a single live
                // entry for this modifier.
                productItem.ChoiceBindingEntries.Remove(existingEntry);
            }

            // Unlike the unchanged case, this call gets a fresh id and passes true as its final
            // flag.
            var result = EditSessionWriter.CreateModifier(Guid.NewGuid(), amount, payableAmount, productItem.Amount, predefinedPrice,
                modifier, parentGroup, order, productItem.FixedSimpleModifiers, productItem.FixedGroupModifiers, productItem, false, context, true);
            productItem.ChoiceBindingEntries.Add(result.Entity);

            // Positive when the amount shrinks. Example: an existing 4 replaced by 6 gives -2, and
            // reducing 6 to 4 gives +2.
            decimal delta = removedAmount - newEntryAmount;
            // A change of price or payable amount alone gives a zero delta, and the stop list is
            // left alone.
            if (delta != 0)
                ServiceFactory.Instance.StopList.ChangeProductsAmount(new[]
                {
                    new Brarovo.Framework.Common.Triplet<IProduct, IProductSize, decimal>(modifier, null, delta)
                });

            // печатаем
            PrintManager.Instance.PrintFirstServiceCheque(order, new[] { productItem }, order.Waiter, ServiceFactory.Instance.Orders.CreatePrinterCounter(order));

            // Printing has already happened by this point, so the returned entry matches what was
            // sent to the printer.
            return result;
        }

        /// <summary>
        /// Per-unit amount; Apply multiplies it by the item's amount.
        /// </summary>
        public int Amount { get; set; }
        public int? PayableAmount { get; set; }
        public decimal? PredefinedPrice { get; set; }

        /// <summary>
        /// Either an existing entity or a new-entity stub; CheckEntityStubs accepts both.
        /// </summary>
        public IOrderStub Order { get; set; }
        public IOrderProductItemStub OrderItemProduct { get; set; }
        public Product Modifier { get; set; }
        public ProductGroup ParentGroup { get; set; }

        /// <summary>
        /// The description is just the class name.
        /// </summary>
        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Only an order that is already an entity is locked; a new-entity stub yields no ids.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var idOrder = this.Order as IEntity;
            if (idOrder != null)
                yield return idOrder.Id;
        }

        /// <summary>
        /// No permission is declared here; order access is checked in CheckArguments instead.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Array.Empty<Permission>();

        /// <summary>
        /// ParentGroup is optional, so it is the only argument that is not null-checked.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (this.Order == null)
                throw new ArgumentNullException("AddOrUpdateModifierForPrintedItem.Order");

            if (this.OrderItemProduct == null)
                throw new ArgumentNullException("AddOrUpdateModifierForPrintedItem.OrderItemProduct");

            if (this.Modifier == null)
                throw new ArgumentNullException("AddOrUpdateModifierForPrintedItem.Modifier");

            PreCheckArguments(Amount, PayableAmount, PredefinedPrice, Order, OrderItemProduct, Modifier, ParentGroup);
        }

        /// <summary>
        /// Only the amounts and the price are checked at this stage; the remaining parameters are
        /// not read.
        /// </summary>
        private void PreCheckArguments([AutoGenerated]int amount, [AutoGenerated][CanBeNull]int? payableAmount, [AutoGenerated][CanBeNull]decimal? predefinedPrice,
            [AutoGenerated]IOrderStub order, [AutoGenerated]IOrderProductItemStub orderItemProduct, [AutoGenerated]Product modifier, [AutoGenerated]ProductGroup parentGroup)
        {
            EditSessionWriter.PreCheckModifierAmount(amount, payableAmount);
            EditSessionWriter.CheckPredefinedPrice(predefinedPrice);
        }

        /// <summary>
        /// Runs only from WriteChanges, after the stubs have been resolved to builders.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
        private void CheckArguments([AutoGenerated]int amount, [AutoGenerated][CanBeNull]int? payableAmount, [AutoGenerated][CanBeNull]decimal? predefinedPrice,
            [AutoGenerated]IBaseOrderBuilder order, [AutoGenerated]IProductOrderItemBuilder orderItemProduct, [AutoGenerated]IProduct modifier, [AutoGenerated]IProductGroup parentGroup, SessionContext context)
        {
            // Принт п. блюда уже состоялся
            if (!orderItemProduct.PrintTime.HasValue)
                throw new ConstraintViolationException("Order item {0} ({1}) wasn't printed and modifiers cannot be changed with “AddOrUpdateModifierForPrintedItem” method. Use “AddModifier” instead.", orderItemProduct.GetEntryName(), orderItemProduct.Id);

            // This runs after the print check, so an unprinted item fails with the hint to use
            // AddModifier before any amount check.
            EditSessionWriter.CheckModifierAmount(amount, orderItemProduct, modifier.Id, modifier.Name);
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
        }

        /// <summary>
        /// i is this action's index; results are stored under it in both dictionaries.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            int amount = Amount;
            int? payableAmount = PayableAmount;
            var predefinedPrice = PredefinedPrice;

            // Created entities are passed in, so an order created earlier in the same session can
            // be used.
            IBaseOrderBuilder order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // The conversion is handed over as a callback instead of being run here.
            IProductOrderItemBuilder orderItemProduct = EditSessionWriter.GetOrderProductItem(createdEntities, OrderItemProduct, () => EditSessionWriter.ConvertOrderProductItem(OrderItemProduct, order));
            Brarovo.CashServer.Services.Data.IProduct modifier = EditSessionWriter.GetProduct(Modifier);
            // A missing parent group passes through as null.
            Brarovo.CashServer.Services.Data.IProductGroup parentGroup = ParentGroup != null ? EditSessionWriter.GetProductGroup(ParentGroup) : null;

            CheckArguments(amount, payableAmount, predefinedPrice, order, orderItemProduct, modifier, parentGroup, context);
            
            var result = Apply(amount, payableAmount, predefinedPrice, order, orderItemProduct, modifier, parentGroup, context);

            // Later actions can find the new entry under the same index.
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;

            // Registers the order as changed in the session cache.
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // The order is checked whether it is new or existing; the item below is checked only
            // when it is new.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)(object)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);

            if (OrderItemProduct is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)(object)OrderItemProduct, sessionNumber, actionIndex);
        }

        /// <summary>
        /// Entities show their id, other stubs their own ToString, and missing values "null".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: Amount=\"{1}\", PayableAmount=\"{2}\", PredefinedPrice=\"{3}\", Order=\"{4}\", OrderItemProduct=\"{5}\", Modifier=\"{6}\", ParentGroup=\"{7}\"",
                GetType().Name,
                Amount,
                PayableAmount,
                PredefinedPrice,
                (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null",
                (OrderItemProduct as IEntity)?.Id.ToString() ?? OrderItemProduct?.ToString() ?? "null",
                (Modifier as IEntity)?.Id.ToString() ?? Modifier?.ToString() ?? "null",
                (ParentGroup as IEntity)?.Id.ToString() ?? ParentGroup?.ToString() ?? "null"
                );
        }
    }
}
