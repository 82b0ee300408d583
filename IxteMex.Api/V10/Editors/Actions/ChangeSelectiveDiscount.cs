/*
 * Changes which entries of an order a selective discount is limited to, as one action of an edit
 * session. CheckEntityStubs and PreCheckArguments work on the raw stubs: they validate the stubs
 * and require the discount type, looked up on the server, to be a card discount type allowed to
 * apply selectively. WriteChanges resolves the stubs into order builders, checks order status and
 * user permissions, and then calls Apply. Apply either resets the discount's applicable entries or
 * replaces them with the listed entry ids, and the order is then registered as changed so it gets
 * saved.
 */
using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Data.Model.Discounts;
using Brarovo.Data.Model.Orders;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10.Editors.Actions
{
    /// <summary>Изменяет адресное скидочное мероприятие</summary>
    [Serializable]
    internal sealed class ChangeSelectiveDiscount : IEditActionBase
    {
        /// <summary>
        /// Runs after CheckArguments. The order must already hold a discount item of the given
        /// type; this action only narrows or resets its targets and never adds the discount.
        /// </summary>
        [SuppressMessage("ReSharper", "ExcessiveIndentation")]
        [SuppressMessage("ReSharper", "InvertIf")]
        [SuppressMessage("ReSharper", "TooWideLocalVariableScope")]
        private static void Apply(
            [NotNull] IBaseOrderBuilder order,
            [NotNull] IBaseDiscountType discountType,
            [CanBeNull] IReadOnlyList<IProductOrderItemBuilder> products,
            [CanBeNull] IReadOnlyList<IChoiceBindingEntryBuilder> modifiers,
            [CanBeNull] IReadOnlyList<ICompoundItemComponentBuilder> components,
            [NotNull] SessionContext context)
        {
            // SingleOrDefault returns null when no item matches, and throws
            // InvalidOperationException if the order holds more than one item of this type.
            var discountItem = order.Discounts.Items.SingleOrDefault(d => d.Type == discountType);
            if (discountItem == null)
            {
                throw new ArgumentException($"Order №{order.Number} ({order.Id}) doesn't contain discount item of type “{discountType.Name}” ({discountType.Id})");
            }

            // Only simple discount items keep a set of applicable entries, so any other item kind
            // is rejected with an ArgumentException naming discountType.
            var simpleDiscountItem = discountItem as ISimpleDiscountItem;
            if (simpleDiscountItem == null)
            {
                throw new ArgumentException($"Discount of type “{discountType.Name}” ({discountType.Id}) doesn't support selective application.", nameof(discountType));
            }

            // All three lists being null means no entries were specified at all, and the
            // discount's selection is reset. An empty but non-null list does not count as null:
            // products empty with modifiers and components null goes on to the update below with
            // no ids.
            if (products == null && modifiers == null && components == null)
            {
                ServiceFactory.Instance.Discounts.ResetApplicableEntries(order, simpleDiscountItem);
                return;
            }

            // Ids are collected in the order products, then components, then modifiers. A null
            // list contributes nothing, so products [A, B] with modifiers null and components [C]
            // gives A, B, C.
            var applicableEntriesIds = (products ?? Enumerable.Empty<IProductOrderItem>())
                .Concat<IDishOrderEntry>(components ?? Enumerable.Empty<ICompoundItemComponent>())
                .Concat(modifiers ?? Enumerable.Empty<IChoiceBindingEntry>())
                .Select(orderItem => orderItem.Id);

            // The resulting id set is handed to the discount service, which updates the item's
            // applicable entries.
            ServiceFactory.Instance.Discounts.UpdateApplicableEntriesWithUserSum(order, simpleDiscountItem, applicableEntriesIds);
        }

        #region Protocol fields

        /// <summary>Заказ со скидкой</summary>
        [SuppressMessage("ReSharper", "UnusedMember.Global")]
        public IOrderStub Order { get; set; }

        /// <summary>Тип скидки</summary>
        [SuppressMessage("ReSharper", "UnusedMember.Global")]
        public IDiscountType DiscountType { get; set; }

        /// <summary>Явно указанные позиции для выбранной скидки</summary>
        [SuppressMessage("ReSharper", "UnusedMember.Global")]
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public IReadOnlyList<IOrderProductItemStub> Products { get; set; }

        /// <summary>Явно указанные модификаторы для скидки</summary>
        [SuppressMessage("ReSharper", "UnusedMember.Global")]
        public IReadOnlyList<IOrderModifierItemStub> Modifiers { get; set; }

        /// <summary>Явно указанные комплексные компоненты для выбранной скидки</summary>
        [SuppressMessage("ReSharper", "UnusedMember.Global")]
        public IReadOnlyList<IOrderCompoundItemComponentStub> Components { get; set; }

        #endregion

        #region IEditAction interface

        /// <inheritdoc />
        string IEditActionBase.Description => GetType().Name;

        /// <summary>Возвращает id объектов, на которые необходимо залочиться перед выполнением действия</summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // The order id is yielded only when Order is an IEntity; otherwise nothing is locked.
            if (Order is IEntity entity)
                yield return entity.Id;
        }

        /// <summary>Возвращает набор прав, необходимых для выполнения действия</summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // No permissions are declared here; the order access and add-discount checks run later
            // in CheckArguments against the session user.
            return Array.Empty<Permission>();
        }

        /// <inheritdoc />
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // The parameter name is built as "ChangeSelectiveDiscount.Order" so the error points
            // at the action's field rather than a method argument.
            if (Order == null) throw new ArgumentNullException($"{nameof(ChangeSelectiveDiscount)}.{nameof(Order)}");
            if (DiscountType == null) throw new ArgumentNullException($"{nameof(ChangeSelectiveDiscount)}.{nameof(DiscountType)}");

            // Order and DiscountType are known to be non-null from here on.
            PreCheckArguments(Order, DiscountType, Products, Modifiers, Components);
        }

        /// <summary>
        /// Only the discount type takes part in this check; the order and the item lists are not
        /// inspected.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private void PreCheckArguments(
            [AutoGenerated] [NotNull] IOrderStub order,
            [AutoGenerated] [NotNull] IDiscountType discountType,
            [AutoGenerated] [CanBeNull] IReadOnlyList<IOrderProductItemStub> products,
            [AutoGenerated] [CanBeNull] IReadOnlyList<IOrderModifierItemStub> modifiers,
            [AutoGenerated] [CanBeNull] IReadOnlyList<IOrderCompoundItemComponentStub> components)
        {
            // The check uses the stored server entity fetched by id, not the stub, so the kind and
            // settings tested are the server's current ones.
            var discountTypeEntity = ServiceFactory.Instance.ServerEntities.Get<IBaseDiscountType>(discountType.Id);
            var cardDiscountType = discountTypeEntity as ICardDiscountType;
            if (cardDiscountType == null)
            {
                // A discount type that is not a card discount type can never be applied
                // selectively, whatever its settings.
                throw new EntityUsingException(discountType.Id, "Discount items of type “{0}” ({1}) cannot be applied selectively because of their kind.", discountType.Name, discountType.Id);
            }

            // A card discount type can still be barred from selective use by its
            // CanBeAppliedSelectively setting.
            if (!cardDiscountType.CanBeAppliedSelectively)
            {
                throw new EntityUsingException(discountType.Id, "Discount items of type “{0}” ({1}) cannot be applied selectively due to the current settings.", discountType.Name, discountType.Id);
            }
        }

        /// <summary>
        /// Works on the builders resolved in WriteChanges, so it sees the order's current status
        /// and the session user.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private void CheckArguments(
            [AutoGenerated] [NotNull] IBaseOrderBuilder order,
            [AutoGenerated] [NotNull] IBaseDiscountType discountType,
            [AutoGenerated] [CanBeNull] IReadOnlyList<IProductOrderItemBuilder> products,
            [AutoGenerated] [CanBeNull] IReadOnlyList<IChoiceBindingEntryBuilder> modifiers,
            [AutoGenerated] [CanBeNull] IReadOnlyList<ICompoundItemComponentBuilder> components,
            [NotNull] SessionContext context)
        {
            // Only orders still in the New status may have their discount selection changed.
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            EditSessionWriter.CheckAddDiscountPermission(context.User);
        }

        /// <inheritdoc />
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // Each stub is resolved either to an entity created earlier in the same session, taken
            // from createdEntities, or to a cached existing one.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var discountType = EditSessionWriter.GetDiscountType(DiscountType);
            // Null list elements stay null; a null list stays null, so Apply can still tell "not
            // given" apart from "given but empty".
            var products = Products?.Select(s => s == null ? null : EditSessionWriter.GetOrderProductItem(createdEntities, s, () => EditSessionWriter.ConvertOrderProductItem(s, order))).ToList();
            var modifiers = Modifiers?.Select(s => s == null ? null : EditSessionWriter.GetOrderModifierItem(createdEntities, s, () => EditSessionWriter.ConvertOrderModifierItem(s, order))).ToList();
            var components = Components?.Select(s => s == null ? null : EditSessionWriter.GetOrderCompoundItemComponent(createdEntities, s, () => EditSessionWriter.ConvertOrderCompoundItemComponent(s, order))).ToList();

            // Status and permission checks run before Apply, so a failing check throws before the
            // order is changed.
            CheckArguments(order, discountType, products, modifiers, components, context);
            Apply(order, discountType, products, modifiers, components, context);

            // Необходимо добавить заказ, чтобы он сохранился, а также чтобы открылся счет и расходный документ
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <inheritdoc />
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // The order stub may point to an order created earlier in this session or to an
            // existing one, and each kind is checked its own way.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);

            // Only item stubs that refer to newly created entities are checked here; existing-item
            // stubs and null elements pass through unchecked, since a null is never an
            // INewEntityStub.
            if (Products != null)
            {
                foreach (var orderProductItem in Products)
                {
                    if (orderProductItem is INewEntityStub)
                        EditSessionWriter.CheckNewEntityStub((NewEntityStub)orderProductItem, sessionNumber, actionIndex);
                }
            }
            // Same rule as for products: only new-entity modifier stubs are checked.
            if (Modifiers != null)
            {
                foreach (var orderModifierItem in Modifiers)
                {
                    if (orderModifierItem is INewEntityStub)
                        EditSessionWriter.CheckNewEntityStub((NewEntityStub)orderModifierItem, sessionNumber, actionIndex);
                }
            }
            // Same rule again for compound item components.
            if (Components != null)
            {
                foreach (var orderCompoundItemComponent in Components)
                {
                    if (orderCompoundItemComponent is INewEntityStub)
                        EditSessionWriter.CheckNewEntityStub((NewEntityStub)orderCompoundItemComponent, sessionNumber, actionIndex);
                }
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Entity stubs print their Id, other non-null stubs use their own ToString, and a
            // missing value prints "null". The lists show only their counts, so an action with 2
            // products and no modifiers or components reads "Products within 2 items, Modifiers
            // within null items, Components within null items".
            return $"{GetType().Name}: {nameof(Order)}=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", {nameof(DiscountType)}=\"{(DiscountType as IEntity)?.Id.ToString() ?? DiscountType?.ToString() ?? "null"}\", Products within {(Products == null ? "null" : Products.Count.ToString())} items, Modifiers within {(Modifiers == null ? "null" : Modifiers.Count.ToString())} items, Components within {(Components == null ? "null" : Components.Count.ToString())} items";
        }

        #endregion
    }
}
