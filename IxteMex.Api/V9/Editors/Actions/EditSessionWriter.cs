/*
 * Defines three serializable edit actions that an edit session runs against orders and streets:
 * setting per-item sums of a selective flexible-sum discount, renaming a street, and converting an
 * order to table service. Each implements the same IEditActionBase members. CheckEntityStubs
 * validates the stubs, PreCheckArguments rejects missing or unusable arguments, and WriteChanges
 * does the real work. WriteChanges resolves the stubs to builders through EditSessionWriter, runs
 * state and permission checks, applies the change and then registers the builder as changed in the
 * session's cached entities.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Common;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PrintTemplates;
using Brarovo.CashServer.Services.Delivery;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reservations;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using IEntity = IxteMexApiV9::IxteMex.Api.Data.Common.IEntity;
using Brarovo.Framework.Data;
using Brarovo.Framework.Security;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Helpers;
using Brarovo.Telemetry;
#pragma warning disable 1591

namespace IxteMex.Api.V9.Editors.Actions {
    /// <summary>
    /// Replaces the list of order items a card discount applies to, with an explicit discount sum
    /// for each item.
    /// </summary>
    [Serializable]
    internal sealed class ChangeSelectiveDiscountWithSeparateSums : IEditActionBase {
        /// <summary>
        /// The discount must already be on the order: SingleOrDefault finds it by card discount
        /// type, and it throws if more than one item matches. Every pair is validated before
        /// UpdateApplicableEntries runs, so one bad entry leaves the discount unchanged. For
        /// example, with included entries A and B, the list [(A, 10), (C, 5)] throws for C and
        /// writes nothing.
        /// </summary>
        private static void Apply(IReadOnlyList<(Guid itemId, decimal sum)> itemsIdWithSum, IBaseOrderBuilder order, IBaseDiscountType discountType, SessionContext context)
        {
            ISimpleDiscountItem discountItem = order.Discounts.Items.OfType<ISimpleDiscountItem>().SingleOrDefault(d => d.CardDiscountType != null && d.CardDiscountType.Equals(discountType));
            if (discountItem == null)
                throw new ArgumentException($"Order doesn't contain this discount item, add it to order first", discountType.Name);

            // A null list means resetting the discount to its default applicable entries rather
            // than assigning explicit sums.
            if (itemsIdWithSum == null)
            {
                ServiceFactory.Instance.Discounts.ResetApplicableEntries(order, discountItem);
                return;
            }

            // Ids are collected into a set so that each pair is checked in constant time. Any id
            // that is not among the order's included entries is rejected.
            HashSet<Guid> includedItemIds = ServiceFactory.Instance.Orders.GetIncludedEntries(order).ToHashSet(i => i.Id);
            foreach ((Guid itemId, decimal sum) in itemsIdWithSum)
            {
                EditSessionWriter.CheckDiscountSumIsValid(sum);
                if (!includedItemIds.Contains(itemId))
                {
                    throw new ArgumentException($"{itemId} is not present in the order or deleted");
                }
            }

            // The tuples are converted into the key-value form that the discount service expects.
            // The order of the pairs is kept.
            IEnumerable<KeyValuePair<Guid, decimal>> entriesWithSums = itemsIdWithSum.Select(itemWithSum => new KeyValuePair<Guid, decimal>(itemWithSum.itemId, itemWithSum.sum));
            ServiceFactory.Instance.Discounts.UpdateApplicableEntries(order, discountItem, entriesWithSums);
        }
        
        /// <summary>
        /// When null, Apply resets the applicable entries instead of replacing them.
        /// </summary>
        public IReadOnlyList<(Guid itemId, decimal sum)> ItemsIdWithSum { get; set; }

        public IxteMexApiV9::IxteMex.Api.Editors.Stubs.IOrderStub Order { get; set; }

        public IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountType DiscountType { get; set; }


        string IEditActionBase.Description { get { return this.GetType().Name; } }

        [ItemNotNull]
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            // Only an order stub that is an existing entity has an id to lock. A stub for an order
            // created in the same session yields nothing.
            if (this.Order is IEntity e) yield return e.Id;
        }

        [ItemNotNull]
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if (this.Order == null)
                throw new ArgumentNullException("ChangeSelectiveDiscount.Order");
            if (this.DiscountType == null)
                throw new ArgumentNullException("ChangeSelectiveDiscount.DiscountType");
            this.PreCheckArguments(this.ItemsIdWithSum == null ? null : this.ItemsIdWithSum, this.Order, this.DiscountType);
        }

        /// <summary>
        /// The server-side discount type must be a card discount type and must also allow selective
        /// application. Either failure raises EntityUsingException, with the type's name and id in
        /// the message.
        /// </summary>
        private void PreCheckArguments([AutoGenerated] IReadOnlyList<(Guid itemId, decimal sum)> itemsIdWithSum, [AutoGenerated] IOrderStub order, [AutoGenerated] IDiscountType discountType) {
            var discountTypeServiceObject = ServiceFactory.Instance.ServerEntities.Get<IBaseDiscountType>(discountType.Id) as ICardDiscountType;
            if (discountTypeServiceObject == null)
            {
                throw new EntityUsingException(discountType.Id, "Discount items of type “{0}” ({1}) cannot be applied selectively because of their kind.", discountType.Name, discountType.Id);
            }

            if (!discountTypeServiceObject.CanBeAppliedSelectively)
            {
                throw new EntityUsingException(discountType.Id, "Discount items of type “{0}” ({1}) cannot be applied selectively due to the current settings.", discountType.Name, discountType.Id);
            }
        }

        /// <summary>
        /// These checks run against the resolved builder: the order must be in New status, the user
        /// needs access to the order and permission to add discounts, and the discount type must be
        /// a flexible-sum discount.
        /// </summary>
        private void CheckArguments([AutoGenerated] IReadOnlyList<(Guid itemId, decimal sum)> itemsIdWithSum, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] IBaseDiscountType discountType, SessionContext context)
        {
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            EditSessionWriter.CheckAddDiscountPermission(context.User);
            if (!discountType.DiscountByFlexibleSum())
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): only flexible sum discounts can be added with sum.", discountType.Name, discountType.Id);
        }

        /// <summary>
        /// Checks run before Apply, so a rejected action does not modify the order builder. The
        /// stubs are resolved first, because the checks need the builder's status and the server
        /// discount type.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
            IReadOnlyList<(Guid, decimal)> itemsIdWithSum = this.ItemsIdWithSum;
            IBaseOrderBuilder order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, this.Order);
            IBaseDiscountType discountType = EditSessionWriter.GetDiscountType(this.DiscountType);
            this.CheckArguments(itemsIdWithSum, order, discountType, context);
            Apply(itemsIdWithSum, order, discountType, context);
            // The order is recorded as changed only after a successful Apply.
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// A new-entity stub is checked against the session number and action index. Any other stub
        /// must refer to an existing order entity.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            if (this.Order is INewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)this.Order, sessionNumber, actionIndex);
            } else {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }
        }

        public override string ToString() {
            // Only the number of item-sum pairs is logged, not their contents. Entities appear by
            // id, falling back to the stub's own ToString or "null".
            return $"{this.GetType().Name}: ItemsIdWithSum within {(this.ItemsIdWithSum == null ? "null" : this.ItemsIdWithSum.Count().ToString())} items, Order=\"{((this.Order as IEntity)?.Id.ToString() ?? this.Order?.ToString() ?? "null")}\", DiscountType=\"{((this.DiscountType as IEntity)?.Id.ToString() ?? this.DiscountType?.ToString() ?? "null")}\"";
        }
    }

    [Serializable]
    internal sealed class ChangeStreetName : IEditActionBase {
        /// <summary>
        /// Plain assignment. Length and null constraints are enforced earlier, in
        /// PreCheckArguments.
        /// </summary>
        private void Apply(string name, IStreetBuilder street, SessionContext context) {
            street.Name = name;
        }

        /// <summary>
        /// Limited to 60 characters by the precheck below.
        /// </summary>
        public string Name { get; set; }

        public IxteMexApiV9::IxteMex.Api.Editors.Stubs.IStreetStub Street { get; set; }


        string IEditActionBase.Description { get { return this.GetType().Name; } }

        [ItemNotNull]
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            // Renaming a street locks no entities, including existing streets.
            yield break;
        }

        [ItemNotNull]
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if (this.Name == null)
                throw new ArgumentNullException("ChangeStreetName.Name");
            if (this.Street == null)
                throw new ArgumentNullException("ChangeStreetName.Street");
            this.PreCheckArguments(this.Name == null ? null : this.Name, this.Street == null ? null : this.Street);
        }

        /// <summary>
        /// Limits the name to 60 characters before any street builder is resolved.
        /// </summary>
        private void PreCheckArguments([AutoGenerated] string name, [AutoGenerated] IStreetStub street) {
            EditSessionWriter.PrecheckStringPropertyConstraints(name, "name", true, 60);
        }

        /// <summary>
        /// Unlike the order actions, there is no separate CheckArguments step. The street is
        /// resolved, renamed and marked as changed.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
            string name = this.Name;
            IStreetBuilder street = EditSessionWriter.GetStreet(createdEntities, context.CachedEntities, this.Street);
            Apply(name, street, context);
            context.CachedEntities.AddChangedStreet(street);
        }

        /// <summary>
        /// Only new-entity stubs are verified here. An existing street stub gets no extra check in
        /// this method.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            if (this.Street is INewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)this.Street, sessionNumber, actionIndex);
            }
        }

        public override string ToString() {
            return $"{this.GetType().Name}: Name=\"{this.Name}\", Street=\"{((this.Street as IEntity)?.Id.ToString() ?? this.Street?.ToString() ?? "null")}\"";
        }
    }
    /// <summary>
    /// Turns an open non-delivery order into a table service order.
    /// </summary>
    [Serializable]
    internal sealed class ConvertToTableServiceOrder : IEditActionBase {
        /// <summary>
        /// The service method converts only if needed. CheckArguments has already rejected orders
        /// that are table service orders.
        /// </summary>
        private void Apply(IBaseOrderBuilder orderBuilder, SessionContext context) {
            ServiceFactory.Instance.Orders.ConvertToTableServiceOrderIfNeed(orderBuilder);
        }

        public IxteMexApiV9::IxteMex.Api.Editors.Stubs.IOrderStub Order { get; set; }


        string IEditActionBase.Description { get { return this.GetType().Name; } }

        [ItemNotNull]
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            // As in the discount action, only an existing order contributes a lock id.
            if (this.Order is IEntity e) yield return e.Id;
        }

        [ItemNotNull]
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if (this.Order == null)
                throw new ArgumentNullException("ConvertToTableServiceOrder.Order");
        }

        /// <summary>
        /// The order of checks decides which error the caller sees. A delivery order raises
        /// ConstraintViolationException. An order that is already table service, or any order while
        /// the cash server routine is FastFood, raises ArgumentException. The status and access
        /// checks run after these.
        /// </summary>
        private void CheckArguments([AutoGenerated] IBaseOrderBuilder order, SessionContext context) {
            if (order is IDeliveryOrderBuilder)
                throw new ConstraintViolationException($"Operation {nameof(ConvertToTableServiceOrder)} cannot be applied to a {"delivery"} order.");
            if (order.IsTableServiceOrder())
                throw new ArgumentException("Order is TableService order already.", nameof(order));
            if (ServiceFactory.Instance.Config.Routine == CashServerRoutine.FastFood)
                throw new ArgumentException($"Cannot convert FastFood order to TableService order in “{CashServerRoutine.FastFood}” terminals group service mode.", nameof(order));
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
        }

        /// <summary>
        /// The order is checked before conversion, and it is marked changed only if the conversion
        /// step returns normally.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
            IBaseOrderBuilder order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, this.Order);
            this.CheckArguments(order, context);
            Apply(order, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            if (this.Order is INewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)this.Order, sessionNumber, actionIndex);
            } else {
                // Stubs that are not new must refer to an existing order entity.
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }
        }

        public override string ToString() {
            // Shows the order id when the stub is an entity, otherwise the stub's own text or
            // "null".
            return $"{this.GetType().Name}: Order=\"{((this.Order as IEntity)?.Id.ToString() ?? this.Order?.ToString() ?? "null")}\"";
        }
    }

}
