/*
 * Implements one edit-session action that adds a modifier with a caller-chosen Guid to a product
 * order item. The API-side members check the raw request. PreCheckArguments rejects missing
 * references and an empty Id. CheckEntityStubs validates the order and item stubs against the
 * session and action index. WriteChanges resolves those stubs into cash-server builders, then runs
 * CheckArguments and then Apply. It stores the new choice-binding entry under action index i in
 * createdEntities, in the cached modifiers and in the converter map, and marks the order as
 * changed. Apply takes the fixed-group path when ParentGroup is set and the fixed-simple path
 * otherwise.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Data;
using IxteMex.Api.Extensions;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;
using IxteMex.Api.V4.Data.Orders;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.V4.Editors;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using IxteMexApiV4::IxteMex.Api.V4.Editors.Stubs;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;
using IxteMex.Api.V4.Extensions;
using OrderItemStatus = IxteMexApiV4::IxteMex.Api.V4.Data.Orders.OrderItemStatus;

namespace IxteMex.Api.V4.Editors.Actions
{
    /// <summary>
    /// All request data arrives through the public properties. The static CheckArguments and Apply
    /// work only on resolved builders and are internal, so other code in the assembly can call them
    /// directly.
    /// </summary>
    [Serializable]
    sealed class AddOrderItemModifierWithPredefinedId: IEditActionBase
    {
        /// <summary>
        /// Empty constructor; the action is filled entirely through its property setters.
        /// </summary>
        public AddOrderItemModifierWithPredefinedId()
        {
        }

        /// <summary>
        /// Checks run in this order: the order must be in New status, the user must have access to
        /// it, and the product item's calculated status must be Waiting. The first failure throws,
        /// so a non-new order is reported before an item-status problem.
        /// </summary>
        internal static void CheckArguments(IBaseOrderBuilder order, IRootOrderItemBuilder orderItemProduct, SessionContext context)
        {
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            OrderItemStatus productOrderItemStatus = orderItemProduct.CalculateOrderItemProductStatus();
            if (productOrderItemStatus != OrderItemStatus.Waiting) {
                // The message casts the item to IDishOrderEntry to get the dish name, so this cast
                // must hold for any item that reaches here.
                throw new ConstraintViolationException("Order item product “{0}” ({1}) is in “{2}” status. Modifier can be added only to product in “{3}” status.",
                                                       ((IDishOrderEntry)orderItemProduct).Dish.Name, orderItemProduct.Id, productOrderItemStatus, OrderItemStatus.Waiting);
            }
        }

        /// <summary>
        /// Finds the matching fixed binding on the product's menu item, builds a new entry with the
        /// given id, and sets its amount. It appends the entry to the item's ChoiceBindingEntries
        /// and returns it. A missing binding throws EntityNotFoundException.
        /// </summary>
        internal static IChoiceBindingEntryBuilder Apply(Guid id, int amount, Brarovo.CashServer.Services.Data.IProduct modifier, Brarovo.CashServer.Services.Data.IProductGroup parentGroup, IBaseOrderBuilder order, IRootOrderItemBuilder orderItemProduct, SessionContext context)
        {
            Brarovo.CashServer.Services.Data.IProduct modifierProduct = modifier;
            // The stop list only matters when the config marks it strict; then a stopped modifier
            // needs CAN_EDIT_MENU instead of being refused outright.
            if (ServiceFactory.Instance.Config.StopListIsStrict && ServiceFactory.Instance.StopList.IsInStopList(modifierProduct)) {
                EditSessionWriter.CheckPermission(context.User, Permission.CAN_EDIT_MENU, "Add modifier from stop list");
            }

            // A non-null parentGroup means the modifier is chosen from a fixed group; null means
            // it is a standalone simple modifier.
            bool isGroup = (parentGroup != null);

            IChoiceBindingEntryBuilder addedModifier;

            // The item must be an IProductOrderItemBuilder; any other builder type throws
            // InvalidCastException here.
            IProductOrderItemBuilder menuItem = (IProductOrderItemBuilder)orderItemProduct;

            if (isGroup) {
                // Добавление модификатора-группы
                Brarovo.CashServer.Services.Data.IFixedGroupChoiceBinding parentFixedGroupChoiceBinding = menuItem.FixedGroupModifiers.SingleOrDefault(g => g.ProductGroup == parentGroup);
                // SingleOrDefault returns null when the group is not fixed on this item, and
                // throws if the item lists the same group twice.
                if (parentFixedGroupChoiceBinding == null) {
                    throw new EntityNotFoundException(parentGroup.Id, "Cannot find fixed group modifiers '{0}' in order item '{1}' (Id = {2})", parentGroup.Name,
                                                      ((IDishOrderEntry)orderItemProduct).Dish.Name, orderItemProduct.Id);
                }

                // The modifier has to be one of that group's child bindings; belonging to the
                // group in the assortment alone is not enough.
                Brarovo.CashServer.Services.Data.IFixedChildChoiceBinding fixedChildChoiceBinding = parentFixedGroupChoiceBinding.ChildBindings.SingleOrDefault(m => m.Product == modifierProduct);
                if (fixedChildChoiceBinding == null) {
                    throw new EntityNotFoundException(modifierProduct.Id, "Cannot find fixed group modifiers item '{0}' in order item '{1}' (Id = {2})", modifierProduct.Name,
                                                      ((IDishOrderEntry)orderItemProduct).Dish.Name, orderItemProduct.Id);
                }

                // The entry inherits the group binding's Rank.
                addedModifier = ServiceFactory.Instance.Orders.GetNewChoiceBindingEntry(id, fixedChildChoiceBinding, parentGroup,
                                                                                        parentFixedGroupChoiceBinding.Rank, false);
            } else {
                // Добавление модификатора-штуки
                Brarovo.CashServer.Services.Data.IFixedSimpleChoiceBinding simpleModifier = menuItem.FixedSimpleModifiers.SingleOrDefault(m => m.Product == modifierProduct);
                // Null means the product is not a fixed simple modifier of this item.
                if (simpleModifier == null) {
                    throw new EntityNotFoundException(modifierProduct.Id, "Cannot find fixed simple modifiers item '{0}' in order item '{1}' (Id = {2})", modifierProduct.Name,
                                                      ((IDishOrderEntry)orderItemProduct).Dish.Name, orderItemProduct.Id);
                }

                addedModifier = ServiceFactory.Instance.Orders.GetNewChoiceBindingEntry(id, simpleModifier, false);
            }

            // The amount is validated in its raw, per-unit form before any scaling by the product
            // amount.
            EditSessionWriter.CheckModifierAmount(menuItem, addedModifier, amount);
            // Example: amount 2 on an item whose Amount is 3 stores 6, unless the modifier is
            // independent of the parent amount, in which case it stores 2.
            addedModifier.Amount = addedModifier.IsAmountIndependentOfParentAmount() ? amount : amount * menuItem.Amount;
            // The entry is attached only after the amount check passes, so a rejected amount
            // leaves the item's entries unchanged.
            menuItem.ChoiceBindingEntries.Add(addedModifier);
            return addedModifier;
        }

        /// <summary>Gets id of new order modifier item.</summary>
        public Guid Id { get; set; }

        /// <summary>Gets amount of modifier in order item product.</summary>
        public int Amount { get; set; }

        /// <summary>Gets modifier (item or group with single binding with it) to be added.</summary>
        public IProduct Modifier { get; set; }

        /// <summary>Gets fixed group of order item product's menu item which include the <c>Modifier</c>, if there is one.</summary>
        public IProductGroup ParentGroup { get; set; }

        /// <summary>Gets order, in which to add order modifier item.</summary>
        public IOrderStub Order { get; set; }

        /// <summary>Gets modifier's parent order item product.</summary>
        public IOrderItemProductStub OrderItemProduct { get; set; }

        /// <summary>
        /// Only an order that already exists yields an id to lock; an order created earlier in the
        /// session yields nothing.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var existingOrderStub = Order as ExistingEntityStub;
            if (existingOrderStub != null) {
                yield return existingOrderStub.Id;
            }
        }

        /// <summary>
        /// Only the reference properties are null-checked. ParentGroup may legitimately be null,
        /// since that selects the simple-modifier path.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Modifier == null) {
                throw new ArgumentNullException("AddOrderItemModifier.Modifier");
            }
            if (Order == null) {
                throw new ArgumentNullException("AddOrderItemModifier.Order");
            }
            if (OrderItemProduct == null) {
                throw new ArgumentNullException("AddOrderItemModifier.OrderItemProduct");
            }
            PreCheckArguments(Id, Amount, Modifier, ParentGroup, Order, OrderItemProduct);
        }

        /// <summary>
        /// Only id is checked here. Amount and modifier rules are shared with
        /// AddOrderItemModifier.PreCheckArguments, and the remaining parameters are accepted but
        /// not inspected.
        /// </summary>
        private void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] int amount, [AutoGenerated] IProduct modifier, [AutoGenerated] IProductGroup parentGroup, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderItemProductStub orderItemProduct)
        {
            if (id == Guid.Empty) {
                throw new ArgumentOutOfRangeException("id", id, "Id of order modifier item cannot be Guid.Empty.");
            }
            AddOrderItemModifier.PreCheckArguments(amount, modifier);
        }

        /// <summary>
        /// Only the order, the item and the context take part in the checks.
        /// </summary>
        private void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] int amount, [AutoGenerated] Brarovo.CashServer.Services.Data.IProduct modifier, [AutoGenerated] Brarovo.CashServer.Services.Data.IProductGroup parentGroup, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] IRootOrderItemBuilder orderItemProduct, SessionContext context)
        {
            CheckArguments(order, orderItemProduct, context);
        }

        /// <summary>
        /// Resolution comes first, because the order and item may be entities created by earlier
        /// actions in the same session and looked up through createdEntities. Checks must then
        /// precede Apply so that nothing is added on invalid input.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities, int i)
        {
            // Convert parameters
            Guid arg_Id = Id;
            int arg_Amount = Amount;
            Brarovo.CashServer.Services.Data.IProduct arg_Modifier = EditSessionWriter.GetProduct(Modifier);
            // A null ParentGroup stays null so that Apply takes the simple-modifier path.
            Brarovo.CashServer.Services.Data.IProductGroup arg_ParentGroup = (ParentGroup == null) ? null : EditSessionWriter.GetProductGroup(ParentGroup);
            IBaseOrderBuilder arg_Order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            IRootOrderItemBuilder arg_OrderItemProduct = EditSessionWriter.GetOrderItemProduct(createdEntities, context.CachedEntities, OrderItemProduct);
            // Check aguments for errors
            CheckArguments(arg_Id, arg_Amount, arg_Modifier, arg_ParentGroup, arg_Order, arg_OrderItemProduct, context);
            // Perform 'Add'
            IChoiceBindingEntryBuilder addResult = Apply(arg_Id, arg_Amount, arg_Modifier, arg_ParentGroup, arg_Order, arg_OrderItemProduct, context);
            // Store result somehow
            createdEntities[i] = addResult;
            // Caching by the entry's Id lets later actions in the session resolve this modifier.
            context.CachedEntities.OrderItemModifiers[addResult.Id] = addResult;
            // The converter is stored under the same action index i as the created entity.
            actionNumbersToCreatedApiEntities[i] = EditSessionWriter.ConvertCreatedEntityToApiEntity(addResult);
            // Update changes-related stuff
            context.CachedEntities.AddChangedOrder(arg_Order);
        }

        /// <summary>
        /// Order must be either an existing or a new stub; any other stub type fails the cast.
        /// OrderItemProduct is only checked when it is a new stub.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is ExistingEntityStub) {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>((ExistingEntityStub)Order);
            } else {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            }
            if (OrderItemProduct is NewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)OrderItemProduct, sessionNumber, actionIndex);
            }
        }
    }
}
