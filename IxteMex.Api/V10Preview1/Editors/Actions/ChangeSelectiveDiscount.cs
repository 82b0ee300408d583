extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Editors;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    // This file is auto-generated.
    // ReSharper disable once UseNameofExpression
    [Serializable]
    sealed class ChangeSelectiveDiscount : IEditActionBase
    {
        static void Apply(
            IBaseOrderBuilder order,
            IBaseDiscountType discountType,
            IReadOnlyList<IProductOrderItemBuilder> products,
            IReadOnlyList<IChoiceBindingEntryBuilder> modifiers,
            IReadOnlyList<ICompoundItemComponentBuilder> components,
            SessionContext context)
        {
            // SingleOrDefault throws InvalidOperationException, not ArgumentException, if the
            // order holds more than one discount item of this type.
            var discountItem = order.Discounts.Items.SingleOrDefault(d => d.Type == discountType);
            if (discountItem == null)
                throw new ArgumentException($"Order №{order.Number} ({order.Id}) doesn't contain discount " +
                                            $"item of type “{discountType.Name}” ({discountType.Id})");

            // No support for co-discounts.
            var simpleDiscountItem = discountItem as ISimpleDiscountItem;
            // Only ISimpleDiscountItem supports selective application; any other discount item
            // kind is rejected before the service is called.
            if (simpleDiscountItem == null)
                throw new ArgumentException($"Discount of type “{discountType.Name}” ({discountType.Id}) " +
                                            "doesn't support selective application.", nameof(discountType));

            // All three lists must be null to reset the discount to the whole order; an empty list
            // is not null, so passing [] for each narrows coverage to nothing instead of
            // resetting.
            if (products == null && modifiers == null && components == null)
            {
                ServiceFactory.Instance.Discounts.ResetApplicableEntries(
                    order,
                    simpleDiscountItem);
                return;
            }

            // Null lists are treated as empty here, so with Products = [p1] and Modifiers = null
            // the discount covers p1 alone. Concatenation is lazy; the id sequence is evaluated
            // inside the service call.
            var applicableEntitiesIds = (products ?? Enumerable.Empty<IProductOrderItem>())
                .Concat<IDishOrderEntry>(components ?? Enumerable.Empty<ICompoundItemComponent>())
                .Concat(modifiers ?? Enumerable.Empty<IChoiceBindingEntry>())
                .Select(orderItem => orderItem.Id);

            ServiceFactory.Instance.Discounts.UpdateApplicableEntriesWithUserSum(
                order,
                simpleDiscountItem,
                applicableEntitiesIds);
        }

        /// <summary>
        /// Order.
        /// </summary>
        public IOrderStub Order { get; set; }

        /// <summary>
        /// Type of discount to change.
        ///
        /// The discount of this type must already present in the order and support selective application.
        /// </summary>
        public IDiscountType DiscountType { get; set; }

        /// <summary>
        /// New list of product items to which the discount is applicable (alteration quests, or set menus portions
        /// are not allowed; to account for modifiers, use <see cref="Modifiers"/>) or just [] to remove
        /// all products from the list.
        ///
        /// Note that if the property is null, the discount is applicable to the whole order. For compatibility with
        /// compound items components, use <see cref="Components"/>.
        /// </summary>
        public IReadOnlyList<IOrderProductItemStub> Products { get; set; }

        /// <summary>
        /// New list of modifiers to which the discount is applicable or just [] to remove all modifiers from the list.
        ///
        /// Note that if the property is null, the discount is applicable to the whole order. For compatibility with
        /// compound items components, use <see cref="Components"/>.
        /// </summary>
        public IReadOnlyList<IOrderModifierItemStub> Modifiers { get; set; }

        /// <summary>
        /// New list of compound items components to which the discount is applicable or just [] to remove all
        /// components from the list.
        ///
        /// Note that if the property is null, the discount is applicable to the whole order. For compatibility with
        /// compound items components, use <see cref="Components"/>.
        /// </summary>
        public IReadOnlyList<IOrderCompoundItemComponentStub> Components { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <inheritdoc />
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity)
                yield return Order.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // No permissions are declared up front; add-discount and order access rights are
            // checked in CheckArguments against the session user.
            return Array.Empty<Permission>();
        }

        /// <summary>
        /// Order and DiscountType are required; the three lists may be null, which the description
        /// above documents as applying the discount to the whole order.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
                throw new ArgumentNullException($"{GetType().Name}.Order");
            if (DiscountType == null)
                throw new ArgumentNullException($"{GetType().Name}.DiscountType");

            PreCheckArguments(Order, DiscountType, Products, Modifiers, Components);
        }

        // ReSharper disable once UnusedParameter.Local
        void PreCheckArguments(
            [AutoGenerated] IOrderStub order,
            [AutoGenerated] IDiscountType discountType,
            [AutoGenerated] IReadOnlyList<IOrderProductItemStub> products,
            [AutoGenerated] IReadOnlyList<IOrderModifierItemStub> modifiers,
            [AutoGenerated] IReadOnlyList<IOrderCompoundItemComponentStub> components)
        {
            // This check runs before WriteChanges against the server's discount type entity, so an
            // ineligible type is refused whether or not it is present in the order.
            var discountTypeEntity = ServiceFactory.Instance.ServerEntities.Get<IBaseDiscountType>(discountType.Id);
            // Only card discount types carry the CanBeAppliedSelectively flag; every other kind is
            // rejected outright.
            var cardDiscountType = discountTypeEntity as ICardDiscountType;
            if (cardDiscountType == null)
                throw new EntityUsingException(discountType.Id,
                    "Discount items of type “{0}” ({1}) cannot be applied selectively because of their kind.",
                    discountType.Name, discountType.Id);
            if (!cardDiscountType.CanBeAppliedSelectively)
                throw new EntityUsingException(discountType.Id,
                    "Discount items of type “{0}” ({1}) cannot be applied selectively due to the current settings.",
                    discountType.Name, discountType.Id);
        }

        /// <summary>
        /// Products, modifiers and components are not validated here; only order status and the
        /// user's permissions are.
        /// </summary>
        void CheckArguments(
            [AutoGenerated] IBaseOrderBuilder order,
            [AutoGenerated] IBaseDiscountType discountType,
            [AutoGenerated] IReadOnlyList<IProductOrderItemBuilder> products,
            [AutoGenerated] IReadOnlyList<IChoiceBindingEntryBuilder> modifiers,
            [AutoGenerated] IReadOnlyList<ICompoundItemComponentBuilder> components,
            SessionContext context)
        {
            // Coverage can only change while the order status is new.
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            EditSessionWriter.CheckAddDiscountPermission(context.User);
        }

        /// <summary>
        /// Stubs are resolved to builders first, then checked, then applied; the order is
        /// registered as changed only after Apply returns without throwing.
        /// </summary>
        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
            int i)
        {
            // Stubs created by earlier actions in the same session are looked up in
            // createdEntities; the convert callback is used otherwise.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, this.Order);
            var discountType = EditSessionWriter.GetDiscountType(DiscountType);
            // A null entry stays null instead of being resolved, and would fail later when Apply
            // reads its Id. A null list stays null so that Apply can tell "not given" from
            // "empty".
            var products = Products?
                .Select(s => s == null
                    ? null
                    : EditSessionWriter.GetOrderProductItem(createdEntities, s, () => EditSessionWriter.ConvertOrderProductItem(s, order)))
                .ToList();
            var modifiers = Modifiers?
                .Select(s => s == null
                    ? null
                    : EditSessionWriter.GetOrderModifierItem(createdEntities, s, () => EditSessionWriter.ConvertOrderModifierItem(s, order)))
                .ToList();
            var components = Components?
                .Select(s => s == null
                    ? null
                    : EditSessionWriter.GetOrderCompoundItemComponent(createdEntities, s, () => EditSessionWriter.ConvertOrderCompoundItemComponent(s, order)))
                .ToList();
            
            // Checks run after stub resolution because they need the order builder's status and
            // access rules.
            CheckArguments(order, discountType, products, modifiers, components, context);
            Apply(order, discountType, products, modifiers, components, context);

            // Marks the order for saving once the discount coverage has changed.
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <inheritdoc />
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            if (Products != null)
                foreach (var orderItem in Products)
                    if (orderItem is INewEntityStub)
                        EditSessionWriter.CheckNewEntityStub((NewEntityStub) orderItem, sessionNumber, actionIndex);
            if (Modifiers != null)
                foreach (var orderItem in Modifiers)
                    if (orderItem is INewEntityStub)
                        EditSessionWriter.CheckNewEntityStub((NewEntityStub) orderItem, sessionNumber, actionIndex);
            if (Components != null)
                foreach (var orderItem in Components)
                    if (orderItem is INewEntityStub)
                        EditSessionWriter.CheckNewEntityStub((NewEntityStub) orderItem, sessionNumber, actionIndex);
        }

        /// <summary>
        /// Lists are summarized by count so the log line stays short; "null" marks a list that was
        /// not given.
        /// </summary>
        public override string ToString() => $"{GetType().Name}: " +
                                             $"Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", " +
                                             $"DiscountType=\"{(DiscountType as IEntity)?.Id.ToString() ?? DiscountType?.ToString() ?? "null"}\", " +
                                             $"Products within {(Products == null ? "null" : Products.Count)} items, " +
                                             $"Modifiers within {(Modifiers == null ? "null" : Modifiers.Count)} items, " +
                                             $"Components within {(Components == null ? "null" : Components.Count)} items";
    }
}
