/*
 * Restricts a discount already on an order to chosen product, modifier and compound-component
 * entries, or resets it to its default entries when no lists are given. PreCheckArguments works on
 * the raw stubs and rejects discount types that are not card discounts or that disallow selective
 * application. CheckEntityStubs validates stub references against the session. WriteChanges
 * resolves the stubs to builders, checks the order status and user permissions, applies the change
 * through the discounts service and marks the order changed in the session cache. Only the order
 * id is reported for locking.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IDiscountType = IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountType;

namespace IxteMex.Api.V8.Editors.Actions
{
    [Serializable]
    internal sealed class ChangeSelectiveDiscount : IEditActionBase
    {
        /// <summary>
        /// Finds the order's one discount item of the given type. SingleOrDefault throws if the
        /// order holds two items of that type, and a missing item becomes an ArgumentException. The
        /// item must be an ISimpleDiscountItem, because only that kind is handed to the services
        /// that set applicable entries.
        /// </summary>
        private static void Apply(IBaseOrderBuilder order,
                                  IBaseDiscountType discountType,
                                  IReadOnlyList<IProductOrderItemBuilder> products,
                                  IReadOnlyList<IChoiceBindingEntryBuilder> modifiers,
                                  IReadOnlyList<ICompoundItemComponentBuilder> components,
                                  SessionContext context)
        {
            var discount = order.Discounts.Items.SingleOrDefault(d => d.Type == discountType);
            if (discount == null)
            {
                throw new ArgumentException(
                    $"Order №{order.Number} ({order.Id}) doesn't contain discount item of type “{discountType.Name}” ({discountType.Id})");
            }

            var simpleDiscount = discount as ISimpleDiscountItem;
            if (simpleDiscount == null)
            {
                throw new ArgumentException(
                    $"Discount of type “{discountType.Name}” ({discountType.Id}) doesn't support selective application.",
                    nameof(discountType));
            }

            // All three lists being null is the reset signal. An empty list is not null, so empty
            // products with null modifiers and components takes the update path with an empty id
            // sequence instead of resetting.
            if (products == null && modifiers == null && components == null)
            {
                ServiceFactory.Instance.Discounts.ResetApplicableEntries(order, simpleDiscount);
            }
            else
            {
                // A null list counts as empty. For example, 2 products, null modifiers and 1
                // component give 3 ids, ordered products first, then components, then modifiers.
                var entries =
                    (products ?? Enumerable.Empty<IProductOrderItemBuilder>()).AsEnumerable<IDishOrderEntry>()
                            .Concat(components ?? Enumerable.Empty<ICompoundItemComponent>())
                            .Concat(modifiers ?? Enumerable.Empty<IChoiceBindingEntry>());
                // The id sequence is lazy and is only enumerated inside
                // UpdateApplicableEntriesWithUserSum.
                var ids = entries.Select(orderItem => orderItem.Id);
                ServiceFactory.Instance.Discounts.UpdateApplicableEntriesWithUserSum(order, simpleDiscount, ids);
            }
        }

        /// <summary>
        /// Stub naming the target order. WriteChanges resolves it through the session's created
        /// entities and cache.
        /// </summary>
        public IOrderStub Order { get; set; }

        public IDiscountType DiscountType { get; set; }

        /// <summary>
        /// Null means not given. When Products, Modifiers and Components are all null, the
        /// discount's applicable entries are reset instead of replaced.
        /// </summary>
        public IReadOnlyList<IOrderProductItemStub> Products { get; set; }

        public IReadOnlyList<IOrderModifierItemStub> Modifiers { get; set; }

        public IReadOnlyList<IOrderCompoundItemComponentStub> Components { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Yields the order id only when the stub implements IEntity; otherwise nothing is locked.
        /// Item entries are never offered for locking.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity orderEntity)
            {
                yield return orderEntity.Id;
            }
        }

        /// <summary>
        /// No permissions are declared up front. CheckArguments checks order access and the
        /// add-discount right against the session user once the order is resolved.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Enumerable.Empty<Permission>();

        /// <summary>
        /// The null checks run before the overload below because that overload reads
        /// DiscountType.Id. The exception names the qualified property, such as
        /// ChangeSelectiveDiscount.DiscountType.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null) throw new ArgumentNullException(nameof(ChangeSelectiveDiscount) + '.' + nameof(Order));
            if (DiscountType == null) throw new ArgumentNullException(nameof(ChangeSelectiveDiscount) + '.' + nameof(DiscountType));

            PreCheckArguments(Order, DiscountType, Products, Modifiers, Components);
        }

        private void PreCheckArguments([AutoGenerated] IOrderStub order,
                                       [AutoGenerated] IDiscountType discountType,
                                       [AutoGenerated] IReadOnlyList<IOrderProductItemStub> products,
                                       [AutoGenerated] IReadOnlyList<IOrderModifierItemStub> modifiers,
                                       [AutoGenerated] IReadOnlyList<IOrderCompoundItemComponentStub> components)
        {
            // Looks up the discount type by id among server entities. The is-not pattern also
            // matches null, so a lookup that returns null throws the same kind-related exception
            // as a type that is not a card discount.
            if (ServiceFactory
                    .Instance
                    .ServerEntities
                    .Get<IBaseDiscountType>(discountType.Id) is not ICardDiscountType cardDiscountType)
            {
                throw new EntityUsingException(discountType.Id,
                    "Discount items of type “{0}” ({1}) cannot be applied selectively because of their kind.",
                    discountType.Name, discountType.Id);
            }

            // Even a card discount type is refused unless its settings allow selective
            // application.
            if (!cardDiscountType.CanBeAppliedSelectively)
            {
                throw new EntityUsingException(discountType.Id,
                    "Discount items of type “{0}” ({1}) cannot be applied selectively due to the current settings.",
                    discountType.Name, discountType.Id);
            }
        }

        /// <summary>
        /// Runs on resolved builders, so it can read the live order status. The order must still be
        /// new, the user must be allowed to access this order, and the user must hold the right to
        /// add discounts.
        /// </summary>
        private void CheckArguments([AutoGenerated] IBaseOrderBuilder order,
                                    [AutoGenerated] IBaseDiscountType discountType,
                                    [AutoGenerated] IReadOnlyList<IProductOrderItemBuilder> products,
                                    [AutoGenerated] IReadOnlyList<IChoiceBindingEntryBuilder> modifiers,
                                    [AutoGenerated] IReadOnlyList<ICompoundItemComponentBuilder> components,
                                    SessionContext context)
        {
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            EditSessionWriter.CheckAddDiscountPermission(context.User);
        }

        void IEditActionBase.WriteChanges(SessionContext context,
                                          IDictionary<int, object> createdEntities,
                                          IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
                                          int i)
        {
            // The order may have been created by an earlier action in the same session, so it is
            // resolved through createdEntities as well as the cached entities.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var discountType = EditSessionWriter.GetDiscountType(DiscountType);
            // Each list is mapped element by element, and a null list stays null so Apply can tell
            // reset from update. Null elements stay null. The lambda passed in converts the stub
            // against the resolved order. ToList forces every conversion to happen here, before
            // the checks run.
            var products = Products == null
                               ? null
                               : Products.Select(s => s == null
                                                          ? null
                                                          : EditSessionWriter.GetOrderProductItem(
                                                              createdEntities,
                                                              s,
                                                              () => EditSessionWriter.ConvertOrderProductItem(s,
                                                                  order))).ToList();
            var modifiers = Modifiers == null
                                ? null
                                : Modifiers.Select(s => s == null
                                                            ? null
                                                            : EditSessionWriter.GetOrderModifierItem(createdEntities,
                                                                s,
                                                                () => EditSessionWriter.ConvertOrderModifierItem(s,
                                                                    order))).ToList();
            var components = Components == null
                                 ? null
                                 : Components.Select(s => s == null
                                                              ? null
                                                              : EditSessionWriter.GetOrderCompoundItemComponent(
                                                                  createdEntities,
                                                                  s,
                                                                  () => EditSessionWriter.ConvertOrderCompoundItemComponent(
                                                                      s,
                                                                      order))).ToList();

            // The checks come before Apply, so a failed status or permission check leaves the
            // discount entries unchanged.
            CheckArguments(order, discountType, products, modifiers, components, context);

            Apply(order, discountType, products, modifiers, components, context);

            // Registers the order as changed in the session cache only after its discount entries
            // were updated.
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// New-entity stubs, whether for the order or for list items, are checked against the
        /// session number and action index. Among the rest, only the order stub gets the
        /// existing-entity check. A null list element matches no is-test and is skipped.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);

            if (Products != null)
            {
                foreach (var productStub in Products)
                {
                    if (productStub is INewEntityStub)
                        EditSessionWriter.CheckNewEntityStub((NewEntityStub)productStub, sessionNumber, actionIndex);
                }
            }

            if (Modifiers != null)
            {
                foreach (var modifierStub in Modifiers)
                {
                    if (modifierStub is INewEntityStub)
                        EditSessionWriter.CheckNewEntityStub((NewEntityStub)modifierStub, sessionNumber, actionIndex);
                }
            }

            if (Components != null)
            {
                foreach (var componentStub in Components)
                {
                    if (componentStub is INewEntityStub)
                        EditSessionWriter.CheckNewEntityStub((NewEntityStub)componentStub, sessionNumber, actionIndex);
                }
            }
        }

        /// <summary>
        /// Shows entity ids where the stubs are entities and falls back to the stub's own text
        /// otherwise. Lists appear only as counts, for example "Products within 3 items", or "null"
        /// when a list is absent.
        /// </summary>
        public override string ToString() =>
            $"{GetType().Name}: " +
            $"Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", " +
            $"DiscountType=\"{((IEntity)DiscountType)?.Id.ToString() ?? DiscountType?.ToString() ?? "null"}\", " +
            $"Products within {Products?.Count.ToString() ?? "null"} items, " +
            $"Modifiers within {Modifiers?.Count.ToString() ?? "null"} items, " +
            $"Components within {Components?.Count.ToString() ?? "null"} items";
    }
}
