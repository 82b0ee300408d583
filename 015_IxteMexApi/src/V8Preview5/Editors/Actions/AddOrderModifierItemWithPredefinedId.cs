/*
 * Adds a modifier entry with a caller-supplied Guid to a product item of an order, as one action
 * of an edit session. The session first runs PreCheckArguments on the API-level stubs and
 * CheckEntityStubs on the stub references. WriteChanges then resolves the stubs to cash-server
 * builders, runs the state checks in CheckArguments and calls Apply. Apply uses CreateModifier to
 * find the modifier's fixed simple or group binding, build the entry and set its amounts, then
 * attaches the entry to the product item. The created entity and its result are stored under the
 * action index in the two dictionaries the session passes in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Editors;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V8Preview5.Data;
using CashServerProduct = Brarovo.CashServer.Services.Data.IProduct;
using CashServerProductSize = Brarovo.CashServer.Services.Data.IProductSize;
using CashServerProductGroup = Brarovo.CashServer.Services.Data.IProductGroup;
using ApiProduct = IxteMex.Api.Data.Assortment.IProduct;
using ApiProductGroup = IxteMex.Api.Data.Assortment.IProductGroup;
using IxteMex.Api.V8Preview5.Extensions;

namespace IxteMex.Api.V8Preview5.Editors.Actions
{
    /// <summary>
    /// Serializable action whose public properties carry the request. Validation and writing go
    /// through the IEditActionBase members below.
    /// </summary>
    [Serializable]
    internal sealed class AddOrderModifierItemWithPredefinedId : IEditActionBase
    {
        /// <summary>
        /// Rejects the addition when the modifier product is deleted, the order is not new, the
        /// user lacks access to the order, or the item's computed status is not None. apiModifier
        /// is used only to build the exception.
        /// </summary>
        internal static void CheckArguments(IBaseOrderBuilder order, CashServerProduct modifier, ICookingOrderItemBuilder cookingItem, SessionContext context, ApiProduct apiModifier)
        {
            if (modifier.Deleted)
                throw new CannotAddInactiveProductException(apiModifier);

            EditSessionWriter.CheckOrderStatusIsNew(order.Status);

            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);

            OrderItemStatus status = cookingItem.CalculateOrderItemStatus();

            // Only an item in None status accepts modifiers; the message reports the item's name,
            // Id and actual status.
            if (status != OrderItemStatus.None)
            {
                throw new ConstraintViolationException(
                    "Order item product “{0}” ({1}) is in “{2}” status. Modifier can be added only to product in “{3}” status.",
                    cookingItem.GetName(), cookingItem.Id, status, OrderItemStatus.None);
            }
        }

        /// <summary>
        /// Passes the item's own Amount as the parent amount, its fixed bindings as the allowed
        /// choices, and false for the secondary event id. The entry is added to
        /// ChoiceBindingEntries only after CreateModifier returns without throwing.
        /// </summary>
        internal static ActionResult<IChoiceBindingEntryBuilder> Apply(
            Guid id,
            int amount,
            int? payableAmount,
            decimal? predefinedPrice,
            CashServerProduct modifier,
            CashServerProductGroup parentGroup,
            IBaseOrderBuilder order,
            IProductOrderItemBuilder productItem,
            SessionContext context)
        {
            var res = CreateModifier(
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
                context);
            productItem.ChoiceBindingEntries.Add(res.Entity);
            return res;
        }

        /// <summary>
        /// Builds and returns the entry but does not attach it anywhere; the caller must add it to
        /// a collection. cookingItem is used only in error messages.
        /// </summary>
        internal static ActionResult<IChoiceBindingEntryBuilder> CreateModifier(
            Guid id,
            int amount,
            int? payableAmount,
            decimal parentAmount,
            decimal? predefinedPrice,
            CashServerProduct modifier,
            CashServerProductGroup parentGroup,
            IBaseOrderBuilder order,
            ICollection<IFixedSimpleChoiceBinding> simpleBindings,
            ICollection<IFixedGroupChoiceBinding> groupBindings,
            ICookingOrderItemBuilder cookingItem,
            bool generateItemSaleEventIdSecondary,
            SessionContext context)
        {
            CashServerProduct modifierProduct = modifier;
            // The stop-list check runs only when strict mode is on. It asks about one unit with no
            // size, and a listed modifier then requires CAN_EDIT_MENU rather than being refused
            // outright.
            if (ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict &&
                ServiceFactory.Instance.StopList.IsInStopList(modifierProduct, (CashServerProductSize)null, 1))
            {
                EditSessionWriter.CheckPermission(context.User, Permission.CAN_EDIT_MENU,
                    "Add modifier from stop list." + Environment.NewLine + "Modifier: " + modifier.Name);
            }

            IChoiceBindingEntryBuilder newModifier;
            // A non-null parentGroup means a group modifier: the group binding is found first,
            // then the product inside it. Otherwise the product must be one of the simple
            // bindings.
            if (parentGroup != null)
            {
                // SingleOrDefault throws if more than one binding matches the group, and returns
                // null when none does, which is turned into EntityNotFoundException.
                IFixedGroupChoiceBinding groupBinding = groupBindings.SingleOrDefault(g => g.ProductGroup == parentGroup);
                if (groupBinding == null)
                {
                    throw new EntityNotFoundException(parentGroup.Id,
                        "Cannot find fixed group modifiers '{0}' in order item '{1}' (Id = {2})",
                        parentGroup.Name, cookingItem.GetName(), cookingItem.Id);
                }

                IFixedChildChoiceBinding modifierBinding = groupBinding.ChildBindings.SingleOrDefault(m => m.Product == modifierProduct);
                if (modifierBinding == null)
                {
                    throw new EntityNotFoundException(modifierProduct.Id,
                        "Cannot find fixed group modifiers item '{0}' in order item '{1}' (Id = {2})",
                        modifierProduct.Name, cookingItem.GetName(), cookingItem.Id);
                }

                // The group binding's Rank is passed so the new entry carries the group's
                // position.
                newModifier = ServiceFactory.Instance.Orders.GetNewChoiceBindingEntry(id, modifierBinding, parentGroup, groupBinding.Rank, generateItemSaleEventIdSecondary);
            }
            else
            {
                IFixedSimpleChoiceBinding modifierBinding = simpleBindings.SingleOrDefault(m => m.Product == modifierProduct);
                if (modifierBinding == null)
                {
                    throw new EntityNotFoundException(modifierProduct.Id,
                        "Cannot find fixed simple modifiers item '{0}' in order item '{1}' (Id = {2})",
                        modifierProduct.Name, cookingItem.GetName(), cookingItem.Id);
                }

                newModifier = ServiceFactory.Instance.Orders.GetNewChoiceBindingEntry(id, modifierBinding, generateItemSaleEventIdSecondary);
            }
            // The requested amount is validated against the parent amount and the new entry before
            // Amount is assigned.
            EditSessionWriter.CheckModifierAmount(parentAmount, newModifier, amount);
            // Example: amount 2 on a parent item with amount 3 gives Amount 6. If the entry's
            // amount is independent of the parent, the multiplier is 1 and Amount is 2.
            var modifierParentAmount = newModifier.IsAmountIndependentOfParentAmount() ? 1 : parentAmount;
            newModifier.Amount = (decimal)amount * modifierParentAmount;
            newModifier.PredefinedPayableAmount = payableAmount;
            newModifier.PredefinedPrice = predefinedPrice;
            // The result records which order the entry belongs to and how it was created, for use
            // by later actions.
            return ActionResult.FromOrderElement(order, newModifier, p => p.CreateFrom, context);
        }

        public Guid Id { get; set; }

        public int Amount { get; set; }

        public int? PayableAmount { get; set; }

        public decimal? PredefinedPrice { get; set; }

        public ApiProduct Modifier { get; set; }

        public ApiProductGroup ParentGroup { get; set; }

        public IOrderStub Order { get; set; }

        public IOrderProductItemStub ProductItem { get; set; }

        /// <summary>
        /// Only the order is locked, and only when its stub is an IEntity; a stub for a
        /// not-yet-created order yields no id.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var order = Order as IEntity;
            if (order != null)
                yield return order.Id;
        }

        /// <summary>
        /// No permissions are demanded up front. Access and stop-list permissions are checked while
        /// writing, in CheckArguments and CreateModifier.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        /// <summary>
        /// Modifier, Order and ProductItem are required; ParentGroup may be null, which selects a
        /// simple modifier.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Modifier == null)
                throw new ArgumentNullException("AddOrderModifierItem.Modifier");

            if (Order == null)
                throw new ArgumentNullException("AddOrderModifierItem.Order");

            if (ProductItem == null)
                throw new ArgumentNullException("AddOrderModifierItem.ProductItem");

            PreCheckArguments(Id, Amount, PayableAmount, PredefinedPrice, Modifier, ParentGroup, Order,
                ProductItem);
        }

        private void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] int amount, [AutoGenerated] int? payableAmount, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] IxteMex.Api.Data.Assortment.IProduct modifier, [AutoGenerated] IxteMex.Api.Data.Assortment.IProductGroup parentGroup, [AutoGenerated] IxteMex.Api.Editors.Stubs.IOrderStub order, [AutoGenerated] IxteMex.Api.Editors.Stubs.IOrderProductItemStub productItem)
        {
            // The id becomes the new entry's Id through GetNewChoiceBindingEntry, so an empty Guid
            // is refused here.
            if (id == Guid.Empty)
                throw new ArgumentOutOfRangeException("id", id, "Id of order modifier item cannot be Guid.Empty.");
			// Range rules for amount, payable amount and price are shared with
			// AddOrderModifierItem.
			AddOrderModifierItem.PreCheckArguments(amount, payableAmount, predefinedPrice);
        }

        /// <summary>
        /// Forwards to the static check and passes the Modifier property, not the resolved product,
        /// for the exception text. The remaining parameters are not read here.
        /// </summary>
        private void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] int amount, [AutoGenerated] int? payableAmount, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] Brarovo.CashServer.Services.Data.IProduct modifier, [AutoGenerated] Brarovo.CashServer.Services.Data.IProductGroup parentGroup, [AutoGenerated] Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder order, [AutoGenerated] Brarovo.CashServer.Services.EntityBuilders.Orders.IProductOrderItemBuilder productItem, SessionContext context)
        {
            CheckArguments(order, modifier, productItem, context, Modifier);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            Guid id = Id;
            int amount = Amount;
            int? payableAmount = PayableAmount;
            decimal? predefinedPrice = PredefinedPrice;
            CashServerProduct modifier = EditSessionWriter.GetProduct(Modifier);
            // ParentGroup stays null when absent, so CreateModifier takes the simple-binding path.
            CashServerProductGroup parentGroup = ParentGroup == null
                ? null
                : EditSessionWriter.GetProductGroup(ParentGroup);
            // The order is resolved before the product item because the conversion lambda for the
            // item needs the order builder.
            IBaseOrderBuilder order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            IProductOrderItemBuilder productItem = EditSessionWriter.GetOrderProductItem(
                createdEntities, ProductItem, () => EditSessionWriter.ConvertOrderProductItem(ProductItem, order));
            // State checks run against the resolved builders immediately before Apply, so nothing
            // is added when a check fails.
            CheckArguments(id, amount, payableAmount, predefinedPrice, modifier, parentGroup, order, productItem, context);
            var modifierResult = Apply(id, amount, payableAmount, predefinedPrice, modifier, parentGroup,
                order, productItem, context);
            // Both dictionaries are keyed by this action's index i; GetOrder and
            // GetOrderProductItem also read createdEntities.
            createdEntities[i] = modifierResult.Entity;
            actionNumbersToCreatedApiEntities[i] = modifierResult;
            // The order is registered in the session cache as changed after the entry is added.
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// A new-entity order stub is checked against the session and action numbers, while any
        /// other order stub must be an existing order entity. ProductItem is checked only when it
        /// is a new-entity stub.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>((IEntity)Order);
            if (ProductItem is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)ProductItem, sessionNumber, actionIndex);
        }
    }
}
