/*
 * An edit action that limits a discount already on an order to chosen products, modifiers and
 * compound-item components, or resets it to its default entries when none of the three lists is
 * given. CheckEntityStubs and PreCheckArguments validate the stub properties. WriteChanges
 * resolves those stubs into builders, reusing entities created earlier in the session through
 * createdEntities. It then runs the status and permission checks, applies the change and records
 * the order as changed in the session cache. The order is the only entity reported for locking.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

using IDiscountType = IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountType;

namespace IxteMex.Api.V9.Editors.Actions
{
    [Serializable]
    internal sealed class ChangeSelectiveDiscount : IEditActionBase
    {
        /// <summary>
        /// Finds the order's discount item of the given type and rewrites which entries it applies
        /// to, using the ids of the resolved items.
        /// </summary>
        private static void Apply(
            IBaseOrderBuilder order,
            IBaseDiscountType discountType,
            IReadOnlyList<IProductOrderItemBuilder> products,
            IReadOnlyList<IChoiceBindingEntryBuilder> modifiers,
            IReadOnlyList<ICompoundItemComponentBuilder> components,
            SessionContext context
        )
        {
            // SingleOrDefault returns null when no item matches, which is reported below, but it
            // throws if the order holds two items of the same type.
            var discountItem = order.Discounts.Items.SingleOrDefault(d => d.Type == discountType);
            if (discountItem == null)
            {
                throw new ArgumentException($@"Order №{order.Number} ({order.Id}) doesn't contain discount item of type “{discountType.Name}” ({discountType.Id})");
            }

            // Only simple discount items carry an applicable-entry list, so any other kind of item
            // is rejected here.
            var simpleDiscountItem = discountItem as ISimpleDiscountItem;
            if (simpleDiscountItem == null)
            {
                throw new ArgumentException($@"Discount of type “{discountType.Name}” ({discountType.Id}) doesn't support selective application.", nameof(discountType));
            }
            // Reset happens only when all three lists are null. An empty list, for example
            // Products empty with Modifiers and Components null, takes the else branch and passes
            // an empty id sequence instead.
            if ((products == null) && (modifiers == null) && (components == null))
            {
                ServiceFactory.Instance.Discounts.ResetApplicableEntries(order, simpleDiscountItem);
            }
            else
            {
                // A null list counts as empty here. The ids are ordered products, then components,
                // then modifiers.
                var applicableEntries = Enumerable.Concat<IDishOrderEntry>(
                    Enumerable.Concat<IDishOrderEntry>(products ?? Enumerable.Empty<IProductOrderItem>(), components ?? Enumerable.Empty<ICompoundItemComponent>()),
                    modifiers ?? Enumerable.Empty<IChoiceBindingEntry>())
                    .Select(orderItem => orderItem.Id);
                ServiceFactory.Instance.Discounts.UpdateApplicableEntriesWithUserSum(order, simpleDiscountItem, applicableEntries);
            }
        }

        public IOrderStub Order { get; set; }
        public IDiscountType DiscountType { get; set; }
        /// <summary>
        /// Null and empty mean different things for these three lists: all null resets the
        /// discount, while any non-null list replaces the entries.
        /// </summary>
        public IReadOnlyList<IOrderProductItemStub> Products { get; set; }
        public IReadOnlyList<IOrderModifierItemStub> Modifiers { get; set; }
        public IReadOnlyList<IOrderCompoundItemComponentStub> Components { get; set; }

        /// <summary>
        /// The action is described by its runtime class name, "ChangeSelectiveDiscount".
        /// </summary>
        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Only an order stub that is already an IEntity yields an id. A stub for an order created
        /// in this session yields nothing to lock.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity entity)
            {
                yield return entity.Id;
            }
        }

        /// <summary>
        /// No permissions are declared up front. The user's rights are checked at write time in
        /// CheckArguments.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Array.Empty<Permission>();

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // The exception names the property in qualified form, for example
            // "ChangeSelectiveDiscount.Order".
            if (Order == null) throw new ArgumentNullException(nameof(ChangeSelectiveDiscount) + '.' + nameof(Order));
            if (DiscountType == null) throw new ArgumentNullException(nameof(ChangeSelectiveDiscount) + '.' + nameof(DiscountType));
            PreCheckArguments(Order, DiscountType, Products, Modifiers, Components);
        }

        /// <summary>
        /// Looks the discount type up among server entities by id. The lists are accepted but not
        /// inspected here.
        /// </summary>
        private void PreCheckArguments(
            [AutoGenerated] IOrderStub order,
            [AutoGenerated] IDiscountType discountType,
            [AutoGenerated] IReadOnlyList<IOrderProductItemStub> products,
            [AutoGenerated] IReadOnlyList<IOrderModifierItemStub> modifiers,
            [AutoGenerated] IReadOnlyList<IOrderCompoundItemComponentStub> components
        )
        {
            // Passes only when the type is a card discount type. Any other kind fails, as does a
            // lookup result that is not ICardDiscountType.
            if (!(ServiceFactory.Instance.ServerEntities.Get<IBaseDiscountType>(discountType.Id) is ICardDiscountType discountTypeData))
            {
                throw new EntityUsingException(discountType.Id, @"Discount items of type “{0}” ({1}) cannot be applied selectively because of their kind.", discountType.Name, discountType.Id);
            }
            // Even a card discount type is refused unless its settings allow selective
            // application.
            if (!discountTypeData.CanBeAppliedSelectively)
            {
                throw new EntityUsingException(discountType.Id, @"Discount items of type “{0}” ({1}) cannot be applied selectively due to the current settings.", discountType.Name, discountType.Id);
            }
        }

        /// <summary>
        /// Validates against the resolved builder: the order must still be new, and the session
        /// user needs both order access and the right to add discounts.
        /// </summary>
        private void CheckArguments(
            [AutoGenerated] IBaseOrderBuilder order,
            [AutoGenerated] IBaseDiscountType discountType,
            [AutoGenerated] IReadOnlyList<IProductOrderItemBuilder> products,
            [AutoGenerated] IReadOnlyList<IChoiceBindingEntryBuilder> modifiers,
            [AutoGenerated] IReadOnlyList<ICompoundItemComponentBuilder> components,
            SessionContext context
        )
        {
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            EditSessionWriter.CheckAddDiscountPermission(context.User);
        }

        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
            int i
        )
        {
            // The order may be one created earlier in the same session, so createdEntities and the
            // session cache are searched rather than only stored data.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var discountType = EditSessionWriter.GetDiscountType(DiscountType);
            // Null stubs stay null, and the conversion delegate is built against the resolved
            // order. ToList runs the mapping once, while a null list stays null so Apply can still
            // detect the reset case.
            var products = Products?.Select(s => s == null ? null : EditSessionWriter.GetOrderProductItem(createdEntities, s, () => EditSessionWriter.ConvertOrderProductItem(s, order))).ToList();
            var modifiers = Modifiers?.Select(s => s == null ? null : EditSessionWriter.GetOrderModifierItem(createdEntities, s, () => EditSessionWriter.ConvertOrderModifierItem(s, order))).ToList();
            var components = Components?.Select(s => s == null ? null : EditSessionWriter.GetOrderCompoundItemComponent(createdEntities, s, () => EditSessionWriter.ConvertOrderCompoundItemComponent(s, order))).ToList();
            CheckArguments(order, discountType, products, modifiers, components, context);
            Apply(order, discountType, products, modifiers, components, context);
            // Registers the order as changed in the session cache once the discount entries have
            // been updated.
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// New-entity stubs are validated against this session number and action index. Only the
        /// order is checked as an existing stub; existing item stubs pass here without a check.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            if (Products != null)
            {
                foreach (var subStub in Products)
                {
                    if (subStub is INewEntityStub)
                        EditSessionWriter.CheckNewEntityStub((NewEntityStub)subStub, sessionNumber, actionIndex);
                }
            }
            if (Modifiers != null)
            {
                foreach (var subStub in Modifiers)
                {
                    if (subStub is INewEntityStub)
                        EditSessionWriter.CheckNewEntityStub((NewEntityStub)subStub, sessionNumber, actionIndex);
                }
            }
            if (Components != null)
            {
                foreach (var subStub in Components)
                {
                    if (subStub is INewEntityStub)
                        EditSessionWriter.CheckNewEntityStub((NewEntityStub)subStub, sessionNumber, actionIndex);
                }
            }
        }

        public override string ToString()
        {
            // An order stub that is not an IEntity falls back to its own ToString, or "null" when
            // it is missing. An order with three products and no modifier list renders as
            // "Products within 3 items, Modifiers within null items".
            var orderText = Order is IEntity orderEntity ? orderEntity.Id.ToString() : Order?.ToString() ?? "null";
            var discountTypeText = DiscountType is IEntity discountTypeEntity ? discountTypeEntity.Id.ToString() : "null";
            var productsCount = Products == null ? "null" : Products.Count.ToString();
            var modifiersCount = Modifiers == null ? "null" : Modifiers.Count.ToString();
            var componentsCount = Components == null ? "null" : Components.Count.ToString();
            return $@"{GetType().Name}: Order=""{orderText}"", DiscountType=""{discountTypeText}"", Products within {productsCount} items, Modifiers within {modifiersCount} items, Components within {componentsCount} items";
        }
    }
}
