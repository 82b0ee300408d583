/*
 * Defines a serializable edit action that adds a modifier entry, under an Id the caller supplies,
 * to a product item of an order. The interface's PreCheckArguments validates the API-level
 * properties first. WriteChanges then resolves the order, product item, modifier and group stubs
 * into server builders through EditSessionWriter. It records the Id in the session context, runs
 * the server-side checks and calls Apply, which creates the modifier and attaches it to the
 * product item. The result is stored under the action index in both dictionaries, and the order is
 * marked as changed in the context's cache.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Editors;
using IxteMex.Api.V10.Extensions;

using R = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using ServerProduct = Brarovo.CashServer.Services.Data.IProduct;
using ServerProductGroup = Brarovo.CashServer.Services.Data.IProductGroup;
using IEntity = IxteMex.Api.Data.Common.IEntity;
using OrderItemStatus = IxteMex.Api.Data.Orders.OrderItemStatus;

namespace IxteMex.Api.V10.Editors
{
    namespace Actions
    {
        /// <summary>
        /// add  item to productItem of an order
        /// </summary>
        /// <remarks>
        /// <para>
        /// Works only on orders with status <see cref="IxteMex.Api.Data.Orders.OrderStatus.New" /> otherwise throws an exception.
        /// </para>
        /// <para>
        /// Predefined Id must be unique. Otherwise throws an exception.
        /// </para>
        /// </remarks>
        [Serializable]
        internal sealed class AddOrderModifierItemWithPredefinedId : IEditActionBase
        {
            /// <summary>
            /// Runs the server-side checks in a fixed order and stops at the first failure: deleted
            /// modifier, order status New, user's access to the order, modifier amount against the
            /// item, then the item's own status; apiModifier only feeds the exception for a deleted
            /// modifier.
            /// </summary>
            internal static void CheckArguments(
                int amount,
                IBaseOrderBuilder order,
                ServerProduct modifier,
                ICookingOrderItemBuilder cookingItem,
                SessionContext context,
                IProduct apiModifier)
            {
                if (modifier.Deleted)
                    throw new CannotAddInactiveProductException(apiModifier);

                EditSessionWriter.CheckOrderStatusIsNew(order.Status);
                EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
                EditSessionWriter.CheckModifierAmount(amount, cookingItem, modifier.Id, modifier.Name);

                // The item's status is computed from the builder, and modifiers may be attached
                // only while it is Added; an item in any other status gets a
                // ConstraintViolationException naming the item, its Id and both statuses.
                var itemStatus = cookingItem.CalculateOrderItemStatus();
                if (itemStatus != OrderItemStatus.Added)
                {
                    throw new ConstraintViolationException(
                        "Order item “{0}” ({1}) is in “{2}” status. Modifier can be added only to product in “{3}” status.",
                        cookingItem.GetName(),
                        cookingItem.Id,
                        itemStatus,
                        OrderItemStatus.Added);
                }
            }

            /// <summary>
            /// Builds the modifier through EditSessionWriter.CreateModifier, passing the product
            /// item's own amount and its fixed simple and group modifiers along with the requested
            /// values, and flags the entry as newly added; it does no validation itself, so
            /// CheckArguments must run first.
            /// </summary>
            internal static ActionResult<IChoiceBindingEntryBuilder> Apply(
                Guid id,
                int amount,
                int? payableAmount,
                decimal? predefinedPrice,
                ServerProduct modifier,
                ServerProductGroup parentGroup,
                IBaseOrderBuilder order,
                IProductOrderItemBuilder productItem,
                SessionContext context)
            {
                var result = EditSessionWriter.CreateModifier(
                    id,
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
                    newlyAdded: true);

                // Attaching the new entry to ChoiceBindingEntries is what makes it part of the
                // product item; the returned result carries the same entity for the caller's
                // bookkeeping.
                productItem.ChoiceBindingEntries.Add(result.Entity);
                return result;
            }

            #region Constructors

            
            #endregion

            #region Properties

            /// <summary>
            /// Returns id of added entry.
            /// </summary>
            public Guid Id { get; set; }

            /// <summary>
            /// Item's amount.
            /// </summary>
            public int Amount { get; set; }

            /// <summary>
            /// Payable item's amount.
            /// </summary>
            public int? PayableAmount { get; set; }

            /// <summary>
            /// Predefined price of the modifier. If set - modifier's price will not be recalculated during modifier applying, otherwise
            /// modifier's price will be calculated according to its price.
            /// </summary>
            public decimal? PredefinedPrice { get; set; }

            /// <summary>
            /// Modifier to add.
            /// </summary>
            public IProduct Modifier { get; set; }

            /// <summary>
            /// Modifier's parent group or <b>null</b> if group not specified.
            /// </summary>
            public IProductGroup ParentGroup { get; set; }

            /// <summary>
            /// Order.
            /// </summary>
            public IOrderStub Order { get; set; }

            /// <summary>
            /// Item in order.
            /// </summary>
            public IOrderProductItemStub ProductItem { get; set; }

            

            #endregion

            #region IEditActionBase Members

            /// <summary>
            /// The action's description is just its runtime class name.
            /// </summary>
            string IEditActionBase.Description => GetType().Name;

            /// <summary>
            /// Only the order is reported for locking, and only when the Order value implements
            /// IEntity; otherwise the sequence is empty.
            /// </summary>
            IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
            {
                if (Order is IEntity order) yield return order.Id;
            }

            /// <summary>
            /// No permissions are demanded up front; access to the order is checked later by
            /// CheckOrderAccessPermissions when changes are written.
            /// </summary>
            IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
            {
                yield break;
            }

            void IEditActionBase.PreCheckArguments(SessionContext context)
            {
                // Null Modifier, Order or ProductItem fail here, before any session work;
                // ParentGroup is left unchecked because null means no group.
                if (Modifier == null)
                    throw new ArgumentNullException($"{nameof(AddOrderModifierItem)}.{nameof(Modifier)}");
                if (Order == null)
                    throw new ArgumentNullException($"{nameof(AddOrderModifierItem)}.{nameof(Order)}");
                if (ProductItem == null)
                    throw new ArgumentNullException($"{nameof(AddOrderModifierItem)}.{nameof(ProductItem)}");

                PreCheckArguments(
                    Id,
                    Amount,
                    PayableAmount,
                    PredefinedPrice,
                    Modifier,
                    ParentGroup,
                    Order,
                    ProductItem
                );
            }

            /// <summary>
            /// Rejects Guid.Empty as the Id, then reuses AddOrderModifierItem's checks for amount,
            /// payable amount and predefined price.
            /// </summary>
            private void PreCheckArguments(
                [AutoGenerated] Guid id,
                [AutoGenerated] int amount,
                [AutoGenerated] int? payableAmount,
                [AutoGenerated] decimal? predefinedPrice,
                [AutoGenerated] IProduct modifier,
                [AutoGenerated] IProductGroup parentGroup,
                [AutoGenerated] IOrderStub order,
                [AutoGenerated] IOrderProductItemStub productItem
            )
            {
                if (id == Guid.Empty)
                    throw new ArgumentOutOfRangeException(nameof(id), id, "Id of order modifier item cannot be Guid.Empty.");

                AddOrderModifierItem.PreCheckArguments(
                    amount,
                    payableAmount,
                    predefinedPrice
                );
            }

            /// <summary>
            /// The Id is added to context.UsedPredefinedId before the shared checks run, so it is
            /// recorded even when a later check throws.
            /// </summary>
            private void CheckArguments(
                [AutoGenerated] Guid id,
                [AutoGenerated] int amount,
                [AutoGenerated] int? payableAmount,
                [AutoGenerated] decimal? predefinedPrice,
                [AutoGenerated] ServerProduct modifier,
                [AutoGenerated] ServerProductGroup parentGroup,
                [AutoGenerated] IBaseOrderBuilder order,
                [AutoGenerated] IProductOrderItemBuilder productItem,
                SessionContext context)
            {
                context.UsedPredefinedId.Add(id);
                // Passes the product item builder as the cooking item, and the API-level Modifier
                // property for exception messages.
                CheckArguments(amount, order, modifier, productItem, context, Modifier);
            }

            /// <summary>
            /// The parameter i is this action's index; results are keyed by it so later actions in
            /// the same session can refer to what this one created.
            /// </summary>
            void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
                IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
            {
                var id = Id;
                var amount = Amount;
                var payableAmount = PayableAmount;
                var predefinedPrice = PredefinedPrice;
                var modifier = EditSessionWriter.GetProduct(Modifier);
                // A missing parent group stays null rather than being looked up.
                var parentGroup = (ParentGroup == null ? null : EditSessionWriter.GetProductGroup(ParentGroup));
                // The order is resolved first, from entities created earlier in the session or
                // from the context cache, because the product item fallback below needs it.
                var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
                // When the product item was not created by an earlier action, the stub is
                // converted against the already resolved order.
                var productItem = EditSessionWriter.GetOrderProductItem(createdEntities, ProductItem, () => EditSessionWriter.ConvertOrderProductItem(ProductItem, order));
                
                this.CheckArguments(id, amount, payableAmount, predefinedPrice, modifier, parentGroup, order, productItem, context);
                var result = Apply(id, amount, payableAmount, predefinedPrice, modifier, parentGroup, order, productItem, context);
                // Both the raw entity and the full result are stored under i, so the entry can be
                // found by later actions and returned to the caller.
                createdEntities[i] = result.Entity;
                actionNumbersToCreatedApiEntities[i] = result;
                // Registering the order as changed lets the session pick up the modified order
                // when it persists changes.
                context.CachedEntities.AddChangedOrder(order);
            }

            /// <summary>
            /// New-entity stubs are checked against the session number and action index; an Order
            /// that is not a new stub is checked as an existing base order entity.
            /// </summary>
            void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
            {
                if (Order is INewEntityStub)
                    EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
                else
                    EditSessionWriter.CheckExistingEntityStub<R>(Order);

                // Only a new-stub ProductItem is checked here; other ProductItem values pass this
                // step unchanged.
                if (ProductItem is INewEntityStub)
                    EditSessionWriter.CheckNewEntityStub((NewEntityStub)ProductItem, sessionNumber, actionIndex);
            }

            public override string ToString()
            {
                // Each reference prints its Id when it implements IEntity, otherwise its own
                // ToString, and "null" when absent.
                var s = $"{this.GetType().Name}: {nameof(Id)}=\"{this.Id}\", {nameof(Amount)}=\"{this.Amount}\", {nameof(PayableAmount)}=\"{this.PayableAmount}\", {nameof(PredefinedPrice)}=\"{this.PredefinedPrice}\", {nameof(Modifier)}=\"{(Modifier as IEntity)?.Id.ToString() ?? Modifier?.ToString() ?? "null"}\", {nameof(ParentGroup)}=\"{(ParentGroup as IEntity)?.Id.ToString() ?? ParentGroup?.ToString() ?? "null"}\", {nameof(Order)}=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", {nameof(ProductItem)}=\"{(ProductItem as IEntity)?.Id.ToString() ?? ProductItem?.ToString() ?? "null"}\"";
                return s;
            }
            #endregion
        }
    }
}
