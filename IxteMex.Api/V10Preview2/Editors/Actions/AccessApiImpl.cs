extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Extensions;
using ApiDiscountCard = IxteMexApiV10::IxteMex.Api.Data.Orders.IDiscountCard;
using ApiOrderItemIdentifierCode = IxteMexApiV10::IxteMex.Api.Data.Orders.OrderItemIdentifierCode;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class AddFlexibleSumDiscountByCardNumber : IEditActionBase
    {
        private static void Apply(string cardNumber, decimal sum, IBaseOrderBuilder order, IDiscountCard discountCard, SessionContext context)
        {
            var customers = discountCard.GetAllCustomersByCardNumber().ToList();
            // An empty customer list passes: a card with no customers still gets a discount, just
            // without a customer id; only a non-empty list where every customer is deleted or
            // blacklisted is refused.
            if (customers.Any() && customers.All(c => c.IsDeleted || c.InBlackList))
                throw new EntityUsingException(discountCard.Id, "Card number " + cardNumber + " assigned to deleted customer or customer from black list");

            // Null only when the list is empty, because the check above guarantees at least one
            // usable customer otherwise.
            var customer = customers.FirstOrDefault(c => !c.IsDeleted && !c.InBlackList);
            var discountItem = discountCard.CreateDiscountItem(default(DiscountSource), context.AuthData, customer?.Id);
            var simpleDiscountItem = discountItem as ISimpleDiscountItem;
            // Only simple discount items can carry a free sum; any other item type from this card
            // type is refused before the order is touched.
            if (simpleDiscountItem == null)
                throw new EntityUsingException(discountCard.Id, "discountCard.Type (Id = {0}, Name = {1}) cannot be created.", discountCard.Type.Id, discountCard.Type.Name);

            // The sum is set before the item is added, so the order never holds the discount with
            // its default sum.
            simpleDiscountItem.SetSum(sum);
            EditSessionWriter.AddDiscountItem(order, discountItem);
            // Customer bookkeeping runs only when the card resolved to a usable customer; an
            // anonymous card adds just the discount.
            if (customer != null)
            {
                EditSessionWriter.DeleteCustomersWithDiscountsIfRequired(order, context.AuthData, context);
                context.CachedEntities.AddOrderWithClientToUpdateInBraratroCard(order, customer);
            }

            // A bill cancelled without confirmation keeps confirmed result sums, which go stale
            // once a discount is added, so they are recomputed here.
            if (order.BillCancelledWithoutConfirmation)
                ServiceFactory.Instance.Orders.RecalculateConfirmedResultSums(order);
        }

        public string CardNumber { get; set; }

        public decimal Sum { get; set; }

        public IOrderStub Order { get; set; }

        public ApiDiscountCard DiscountCard { get; set; }

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// Only an existing order has an id to lock; a new-entity stub yields nothing, as it is not
        /// yet stored.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var order = Order as IEntity;
            if (order != null)
                yield return order.Id;
        }

        /// <summary>
        /// Both permissions are yielded, so the caller is asked for each of them.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            yield return Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD;
            yield return Permission.CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER;
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Null checks run first so the inner check below can assume non-null arguments; an
            // empty card number is refused there with a constraint error instead.
            if (CardNumber == null)
                throw new ArgumentNullException("AddFlexibleSumDiscountByCardNumber.CardNumber");
            if (Order == null)
                throw new ArgumentNullException("AddFlexibleSumDiscountByCardNumber.Order");
            if (DiscountCard == null)
                throw new ArgumentNullException("AddFlexibleSumDiscountByCardNumber.DiscountCard");

            PreCheckArguments(CardNumber, Sum, Order, DiscountCard);
        }

        private void PreCheckArguments([AutoGenerated] string cardNumber, [AutoGenerated] decimal sum, [AutoGenerated] IOrderStub order, [AutoGenerated] ApiDiscountCard discountCard)
        {
            if (string.IsNullOrEmpty(cardNumber))
                throw new ConstraintViolationException("Card number cannot be null or empty.");
        }

        private void CheckArguments([AutoGenerated] string cardNumber, [AutoGenerated] decimal sum, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] IDiscountCard discountCard, SessionContext context)
        {
            // Checks run against the resolved order and card before Apply, so a failing check
            // leaves the order unchanged.
            EditSessionWriter.CheckCanAddDiscountByCard(discountCard, cardNumber);
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            EditSessionWriter.CheckDiscountIsNotFlyer(discountCard.Type);
            EditSessionWriter.CheckDiscountIsNotServiceFee(discountCard.Type);
            EditSessionWriter.CheckDiscountIsNotFullyAutomatic(discountCard.Type);
            EditSessionWriter.CheckDiscountIsActiveAndApplicable(discountCard.Type, order);
            // Validates the chosen sum against the discount type, since Apply sets it as given.
            EditSessionWriter.CheckDiscountIsFlexible(discountCard.Type, sum);
            EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, context.User, null);
        }

        /// <summary>
        /// Property values are read once into locals so the checks and Apply see the same values.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var cardNumber = CardNumber;
            var sum = Sum;
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var discountCard = EditSessionWriter.GetDiscountCard(DiscountCard);

            CheckArguments(cardNumber, sum, order, discountCard, context);
            Apply(cardNumber, sum, order, discountCard, context);
            // Registers the order as changed only after Apply succeeds; a throw above leaves it
            // unregistered.
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new order is checked against the session and action index, an existing one by
            // entity type; the cast through object is needed because the stub interface does not
            // convert to the class directly.
            if (Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)(object)Order, sessionNumber, actionIndex);
                return;
            }

            EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
        }

        public override string ToString()
        {
            return string.Format("{0}: CardNumber=\"{1}\", Sum=\"{2}\", Order=\"{3}\", DiscountCard=\"{4}\"",
                GetType().Name,
                CardNumber,
                Sum,
                (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null",
                DiscountCard?.Id.ToString() ?? "null");
        }
    }

    [Serializable]
    internal sealed class AddIdentifierCodesToModifierItemUnit : IEditActionBase
    {
        private static void Apply(List<ApiOrderItemIdentifierCode> codes, IBaseOrderBuilder order, IChoiceBindingEntryBuilder orderItem, SessionContext context)
        {
            // Codes are converted to the server type before being added to the unit.
            orderItem.AddIdentifierCodesToUnit(codes.Select(code => code.ConvertToBrarovo()).ToList());
            // Adding codes clears the skipped-scanning flag, so the item is treated as scanned.
            orderItem.IsCommodityMarkScanningSkipped = false;
        }

        public List<ApiOrderItemIdentifierCode> Codes { get; set; }

        public IOrderStub Order { get; set; }

        public IOrderModifierItemStub ModifierItem { get; set; }

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var order = Order as IEntity;
            if (order != null)
                yield return order.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // No permission is asked beyond the order access check made in CheckArguments.
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Codes == null)
                throw new ArgumentNullException("AddIdentifierCodesToModifierItemUnit.Codes");
            if (Order == null)
                throw new ArgumentNullException("AddIdentifierCodesToModifierItemUnit.Order");
            if (ModifierItem == null)
                throw new ArgumentNullException("AddIdentifierCodesToModifierItemUnit.ModifierItem");

            PreCheckArguments(Codes, Order, ModifierItem);
        }

        private void PreCheckArguments([AutoGenerated] List<ApiOrderItemIdentifierCode> codes, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderModifierItemStub modifierItem)
        {
            // Duplicates are refused before any entity is resolved, so a bad list fails early.
            EditSessionWriter.CheckNoDuplicateCodeIds(codes);
        }

        private void CheckArguments([AutoGenerated] List<ApiOrderItemIdentifierCode> codes, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] IChoiceBindingEntryBuilder modifierItem, SessionContext context)
        {
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            // The limit of 1 is passed here and is checked against the resolved modifier item.
            EditSessionWriter.CheckExcessIdentifierCodes(modifierItem, 1);
            EditSessionWriter.CheckProductCanSetMarkingCodes(modifierItem.Dish, codes);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var codes = Codes;
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // A modifier item created earlier in the same session is taken from the created
            // entities; otherwise the stub is converted within the resolved order.
            var modifierItem = EditSessionWriter.GetOrderModifierItem(createdEntities, ModifierItem, () => EditSessionWriter.ConvertOrderModifierItem(ModifierItem, order));

            CheckArguments(codes, order, modifierItem, context);
            Apply(codes, order, modifierItem, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)(object)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);

            // Only a new modifier item is checked here; an existing one is not checked in this
            // method.
            if (ModifierItem is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)(object)ModifierItem, sessionNumber, actionIndex);
        }

        public override string ToString()
        {
            return string.Format("{0}: Codes within {1} items, Order=\"{2}\", ModifierItem=\"{3}\"",
                GetType().Name,
                Codes == null ? "null" : Codes.Count,
                (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null",
                (ModifierItem as IEntity)?.Id.ToString() ?? ModifierItem?.ToString() ?? "null");
        }
    }

    /// <summary>
    /// Marks the order product item as not waiting for its marking code to be scanned (as V10's action of this name).
    /// </summary>
    [Serializable]
    internal sealed class SkipScanningOrderItemMarkingCode : IEditActionBase
    {
        public IOrderStub Order { get; set; }

        public IOrderProductItemStub OrderItem { get; set; }

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // A new order stub has no id to lock yet.
            if (Order is IEntity existingEntityOrder)
                yield return existingEntityOrder.Id;
        }

        IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
        {
            return new Brarovo.Data.Permission[0];
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
                throw new ArgumentNullException("SkipScanningOrderItemMarkingCode.Order");
            if (OrderItem == null)
                throw new ArgumentNullException("SkipScanningOrderItemMarkingCode.OrderItem");
        }

        private static void Apply(IBaseOrderBuilder order, IProductOrderItemBuilder item, SessionContext context)
        {
            // The stored mark is cleared before the skip flag is set.
            item.SetMark(null);
            item.IsCommodityMarkScanningSkipped = true;
        }

        private void CheckArguments(IBaseOrderBuilder order, IProductOrderItemBuilder item, SessionContext context)
        {
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            // A product with no nomenclature code counts the same as one whose code forbids skipping.
            var outerEconomicActivityNomenclatureCode = item.Dish.OuterEconomicActivityNomenclatureCode;
            if (outerEconomicActivityNomenclatureCode == null || !outerEconomicActivityNomenclatureCode.AllowSkipMarkScan)
                throw new ConstraintViolationException(String.Format("Product “{0}” ({1}) doesn't allow to skip mark scanning.", item.Dish.Name, item.Dish.Id));
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var item = EditSessionWriter.GetOrderProductItem(createdEntities, OrderItem, () => EditSessionWriter.ConvertOrderProductItem(OrderItem, order));
            CheckArguments(order, item, context);
            Apply(order, item, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            if (OrderItem is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)OrderItem, sessionNumber, actionIndex);
        }

        public override string ToString()
        {
            return GetType().Name + ": Order=\"" + ((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null") + "\", OrderItem=\"" + ((OrderItem as IEntity)?.Id.ToString() ?? OrderItem?.ToString() ?? "null") + "\"";
        }
    }

    /// <summary>
    /// Marks the order modifier item as not waiting for its marking code to be scanned (as V10's action of this name).
    /// </summary>
    [Serializable]
    internal sealed class SkipScanningOrderModifierItemMarkingCode : IEditActionBase
    {
        public IOrderStub Order { get; set; }

        public IOrderModifierItemStub ModifierItem { get; set; }

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // A new order stub has no id to lock yet.
            if (Order is IEntity existingEntityOrder)
                yield return existingEntityOrder.Id;
        }

        IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
        {
            return new Brarovo.Data.Permission[0];
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
                throw new ArgumentNullException("SkipScanningOrderModifierItemMarkingCode.Order");
            if (ModifierItem == null)
                throw new ArgumentNullException("SkipScanningOrderModifierItemMarkingCode.ModifierItem");
        }

        private static void Apply(IBaseOrderBuilder order, IChoiceBindingEntryBuilder item, SessionContext context)
        {
            // The stored mark is cleared before the skip flag is set.
            item.SetMark(null);
            item.IsCommodityMarkScanningSkipped = true;
        }

        private void CheckArguments(IBaseOrderBuilder order, IChoiceBindingEntryBuilder item, SessionContext context)
        {
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            // A product with no nomenclature code counts the same as one whose code forbids skipping.
            var outerEconomicActivityNomenclatureCode = item.Dish.OuterEconomicActivityNomenclatureCode;
            if (outerEconomicActivityNomenclatureCode == null || !outerEconomicActivityNomenclatureCode.AllowSkipMarkScan)
                throw new ConstraintViolationException(String.Format("Modifier \"{0}\" ({1}) doesn't allow skipping mark scan.", item.Dish.Name, item.Dish.Id));
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var item = EditSessionWriter.GetOrderModifierItem(createdEntities, ModifierItem, () => EditSessionWriter.ConvertOrderModifierItem(ModifierItem, order));
            CheckArguments(order, item, context);
            Apply(order, item, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            if (ModifierItem is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)ModifierItem, sessionNumber, actionIndex);
        }

        public override string ToString()
        {
            return GetType().Name + ": Order=\"" + ((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null") + "\", ModifierItem=\"" + ((ModifierItem as IEntity)?.Id.ToString() ?? ModifierItem?.ToString() ?? "null") + "\"";
        }
    }
}
