/*
 * Changes which order items a selective discount already on the order applies to, with a separate
 * sum for each item. PreCheckArguments rejects a missing order or discount type, and any discount
 * type the server cannot apply selectively. CheckEntityStubs validates the order reference.
 * WriteChanges resolves the order and discount type, then checks order status, permissions and
 * that the discount uses a flexible sum. Apply then rewrites the discount's applicable entries,
 * and the order is recorded as changed. A null item list resets the entries instead of replacing
 * them.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Common;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using IDiscountReason = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountReason;
using IDiscountType = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountType;
using IEntity = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity;
using IOrder = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder;
using IUser = IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser;
using IPaymentItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentItem;
using IPaymentType = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType;
using IxteMexApiV10Preview1::IxteMex.Api.Editors;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Изменить селективную скидку, выбрав список блюд (в случае столового заказа - рассаженных или нет)
    /// Прибавляемая к каждому блюду сумма может отличаться.
    /// </summary>
    [Serializable]
    internal sealed class ChangeSelectiveDiscountWithSeparateSums : IEditActionBase
    {
        /// <summary>
        /// Finds the one simple discount item on the order whose card discount type equals the
        /// requested type. SingleOrDefault throws if more than one item matches, and the null check
        /// rejects an order without one.
        /// </summary>
        private static void Apply(IReadOnlyList<(Guid itemId, decimal itemSum)> itemsIdWithSum, 
            IBaseOrderBuilder order, IBaseDiscountType discountType, SessionContext context)
        {
            var existingDiscountItem = order.Discounts.Items.OfType<ISimpleDiscountItem>().SingleOrDefault(d => Equals(d.CardDiscountType, discountType));

            if (existingDiscountItem == null)
            {
                throw new ArgumentException("Order doesn't contain this discount item, add it to order first", discountType.Name);
            }
            
            // A null list is not an error. It tells the discount service to reset the applicable
            // entries of the existing discount item, and no sums are checked.
            if (itemsIdWithSum == null)
            {
                ServiceFactory.Instance.Discounts.ResetApplicableEntries(order, existingDiscountItem);
                return;
            }
            
            // Ids of the entries the order service reports as included. An id outside this set,
            // such as a deleted item or one from another order, fails the loop below.
            var orderItemsIds = ServiceFactory.Instance.Orders.GetIncludedEntries(order).ToHashSet(i => i.Id);

            // Every pair is validated before UpdateApplicableEntries runs, so one bad sum or
            // unknown id aborts the whole change with nothing updated. Duplicate ids are not
            // rejected here.
            foreach (var itemIdWithSum in itemsIdWithSum)
            {
                EditSessionWriter.CheckDiscountSumIsValid(itemIdWithSum.itemSum);
                if (!orderItemsIds.Contains(itemIdWithSum.itemId))
                {
                    throw new ArgumentException($"{itemIdWithSum.itemId} is not present in the order or deleted");
                }
            }
            
            // Item1 and Item2 are the itemId and itemSum tuple fields. The Select is lazy and is
            // only enumerated inside UpdateApplicableEntries.
            var itemIdsWithSum = itemsIdWithSum.Select(itemWithSum => new KeyValuePair<Guid, decimal>(itemWithSum.Item1, itemWithSum.Item2));

            ServiceFactory.Instance.Discounts.UpdateApplicableEntries(order, existingDiscountItem, itemIdsWithSum);
        }
        
        /// <summary>
        /// Набор идентификаторов счетов блюд с соответствующими значениями денежной суммы
        /// </summary>
        public IReadOnlyList<(Guid itemId, decimal itemSum)> ItemsIdWithSum { get; set; }

        [NotNull]
        public IOrderStub Order { get; set; }

        [NotNull]
        public IDiscountType DiscountType { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Only an order stub that also implements IEntity yields an id to lock. Any other stub
        /// locks nothing.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity entity)
            {
                yield return entity.Id;
            }
        }

        /// <summary>
        /// No permissions are demanded up front. Order access and add-discount permissions are
        /// checked in CheckArguments against the session user at write time.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
            {   
                // The parameter name reported is built as "ChangeSelectiveDiscount.Order", and the
                // DiscountType check below uses the same prefix.
                throw new ArgumentNullException(nameof(ChangeSelectiveDiscount) + "." + nameof(Order));
            }
            if (DiscountType == null)
            {   
                throw new ArgumentNullException(nameof(ChangeSelectiveDiscount) + "." + nameof(DiscountType));
            }
            
            PreCheckArguments(ItemsIdWithSum, Order, DiscountType);
        }

        private void PreCheckArguments([AutoGenerated] IReadOnlyList<(Guid itemId, decimal itemSum)> itemsIdWithSum, 
            [AutoGenerated] IOrderStub order, [AutoGenerated] IDiscountType discountType)
        {
            // The cast gives null when the server entity for this id is not a card discount type,
            // and that case is rejected before the CanBeAppliedSelectively setting is read.
            var serverDiscountType = ServiceFactory.Instance.ServerEntities.Get<IBaseDiscountType>(discountType.Id) as ICardDiscountType;

            if (serverDiscountType == null)
            {
                throw new EntityUsingException(discountType.Id,
                    "Discount items of type “{0}” ({1}) cannot be applied selectively because of their kind.", discountType.Name, discountType.Id);
            }

            if (!serverDiscountType.CanBeAppliedSelectively)
            {
                throw new EntityUsingException(discountType.Id, 
                    "Discount items of type “{0}” ({1}) cannot be applied selectively due to the current settings.", discountType.Name, discountType.Id);
            }
        }

        /// <summary>
        /// Runs against the resolved order builder rather than the stub. The order must still be
        /// new, and the user needs access to it and the add-discount permission. Per-item sums are
        /// accepted only for flexible-sum discount types.
        /// </summary>
        private void CheckArguments([AutoGenerated] IReadOnlyList<(Guid itemId, decimal itemSum)> itemsIdWithSum, 
            [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] IBaseDiscountType discountType, SessionContext context)
        {
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            EditSessionWriter.CheckAddDiscountPermission(context.User);

            if (!discountType.DiscountByFlexibleSum())
            {
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): only flexible sum discounts can be added with sum.", discountType.Name, discountType.Id);
            }
        }

        /// <summary>
        /// The order is looked up in createdEntities as well as the cached entities, so an order
        /// created by an earlier action in the same session can be targeted. All checks run before
        /// Apply, so a failed check leaves the order untouched. AddChangedOrder runs only after
        /// Apply succeeds.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var itemsIdWithSum = this.ItemsIdWithSum;
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, this.Order);
            var discountType = EditSessionWriter.GetDiscountType(this.DiscountType);

            CheckArguments(itemsIdWithSum, order, discountType, context);
            Apply(itemsIdWithSum, order, discountType, context);

            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new-entity stub is checked against the session number and this action's index. Any
            // other stub must refer to an existing order entity.
            if (Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }
        }

        public override string ToString()
        {
            // With three pairs the output reads "ChangeSelectiveDiscountWithSeparateSums:
            // ItemsIdWithSum within 3 items, Order="…", DiscountType="…"". Casting "null" to
            // object lets the int count and the string share one null-coalescing expression.
            return $"{GetType().Name}: "
                   + $"{nameof(ItemsIdWithSum)} within {ItemsIdWithSum?.Count() ?? "null" as object} items, "
                   + $"{nameof(Order)}=\"{((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null")}\", "
                   + $"{nameof(DiscountType)}=\"{((DiscountType as IEntity)?.Id.ToString() ?? DiscountType?.ToString() ?? "null")}\"";
        }
    }
}
