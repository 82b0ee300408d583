/*
 * Converts cash-server kitchen order objects into the API's kitchen order types, one CreateFrom
 * overload per source type. Each cached overload returns null for null input, returns any object
 * already stored under the source Id in the shared cache, and otherwise builds a new target and
 * stores it before filling any fields. It then copies the scalar fields and passes nested
 * references and lists to the other CreateFrom overloads, so a graph of orders, items, modifiers
 * and products becomes a graph of API objects. Each source Id maps to one API instance. Comments,
 * zero-amount modifier data and preliminary modifier items have no Id, so each call makes a new
 * object.
 */
extern alias IxteMexApiV8;
using System.Linq;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.V8.Extensions;
using ServiceData = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V8.Data
{
    internal sealed partial class Projector
    {
        /// <summary>
        /// Projects a whole kitchen order. Table, waiter, order type and each item are projected
        /// through their own CreateFrom overloads, so they come from and go into the same cache.
        /// </summary>
        internal IKitchenOrder CreateFrom(ServiceData.Kitchen.IKitchenOrder source)
        {
            // Null maps to null here and in every overload, so optional references such as a
            // missing table or waiter pass through without a check at the call site.
            if (source == null) return null;

            // The `as` cast means an entry stored under this Id by an object of a different type
            // yields null, not a fresh projection.
            if (cache.TryGetValue(source.Id, out var cached)) return cached as IKitchenOrder;

            var target = new Data.Kitchen.KitchenOrder(source.Id);
            // The order goes into the cache before its children are projected. If a nested
            // conversion reaches this Id again, it gets this same instance, partly filled, and the
            // recursion stops instead of looping.
            cache.Add(target.Id, target);

            target.Number = source.Number;
            target.Table = CreateFrom(source.Table);
            target.Waiter = CreateFrom(source.Waiter);
            // ToList converts every item now, while this order is already cached, rather than
            // lazily on a later enumeration. Items must not be null, because Select throws on a
            // null sequence.
            target.Items = source.Items.Select(item => CreateFrom(item)).ToList();
            target.BaseOrderId = source.BaseOrderId;
            target.OrderType = CreateFrom(source.OrderType);
            target.IsTopCookingPriority = source.IsTopCookingPriority;
            target.CookingPriority = source.CookingPriority;
            target.TabName = source.TabName;
            target.OriginName = source.OriginName;
            target.ExternalNumber = source.ExternalNumber;
            target.GroupKitchenOrderId = source.GroupKitchenOrderId;
            target.IsExternal = source.IsExternal;
            target.Revision = source.SyncRevision;

            return target;
        }

        /// <summary>
        /// Entry point for a cooking item of unknown concrete kind. It picks the product or
        /// compound shape by runtime type. Any other implementation fails the cast further down
        /// with an InvalidCastException.
        /// </summary>
        internal IKitchenOrderCookingItem CreateFrom(ServiceData.Kitchen.IKitchenOrderCookingItem source)
        {
            if (source == null) return null;

            if (cache.TryGetValue(source.Id, out var cached)) return cached as IKitchenOrderCookingItem;

            // This branch fills the same fields as the product-item overload below. A field added
            // to one should be added to the other.
            if (source is ServiceData.Kitchen.IKitchenOrderProductItem productItem)
            {
                var target = new Data.Kitchen.KitchenOrderProductItem(productItem.Id);
                cache.Add(target.Id, target);

                target.Amount = productItem.Amount;

                target.Product = CreateFrom(productItem.Dish);
                target.Modifiers = productItem.Modifiers.Select(item => CreateFrom(item)).ToList();
                target.ZeroAmountModifiersData = productItem.ZeroAmountModifiersData.Select(item => CreateFrom(item)).ToList();

                // A plain numeric enum cast. It only keeps its meaning while both course enums
                // share underlying values. An unmatched value passes through as an undefined
                // OrderItemCourse without an error.
                target.Course = (OrderItemCourse)productItem.Course;
                target.IsCookingStarted = productItem.IsCookingStarted;
                target.PrintTime = productItem.PrintTime;
                target.EstimatedCookingBeginTime = productItem.EstimatedCookingBeginTime;
                target.Processing1BeginTime = productItem.Processing1BeginTime;
                target.Processing2BeginTime = productItem.Processing2BeginTime;
                target.Processing3BeginTime = productItem.Processing3BeginTime;
                target.Processing4BeginTime = productItem.Processing4BeginTime;
                target.ProcessingCompleteTime = productItem.ProcessingCompletedTime;
                target.ServeTime = productItem.ServeTime;
                target.ProcessingStatus = productItem.ProcessingStatus.ToApi();
                // Cooking time is computed by GetCookingTime on the service item, not read from a
                // stored field.
                target.CookingTime = productItem.GetCookingTime();
                target.Kitchen = CreateFrom(productItem.Kitchen);
                target.Size = CreateFrom(productItem.ProductSize);
                target.Deleted = productItem.Deleted;
                target.ServeGroupNumber = productItem.ServeGroupNumber;
                target.Comment = CreateFrom(productItem.Comment);
                target.BaseOrderItemId = productItem.BaseOrderItemId;

                return target;
            }

            // Anything that is not a product item is assumed to be a compound item.
            var compoundItem = (ServiceData.Kitchen.IKitchenOrderCompoundItem)source;
            {
                var target = new Data.Kitchen.KitchenOrderCompoundItem(compoundItem.Id);
                cache.Add(target.Id, target);

                // The modifier schema becomes the compound item's Template.
                target.Template = CreateFrom(compoundItem.ModifierSchema);

                target.PrimaryComponent = CreateFrom(compoundItem.PrimaryComponent);
                target.SecondaryComponent = CreateFrom(compoundItem.SecondaryComponent);
                target.CommonModifiers = compoundItem.CommonModifiers.Select(item => CreateFrom(item)).ToList();
                // The source list ZeroAmountModifiersData fills the target property
                // ZeroAmountCommonModifiersData.
                target.ZeroAmountCommonModifiersData = compoundItem.ZeroAmountModifiersData.Select(item => CreateFrom(item)).ToList();

                target.Course = (OrderItemCourse)compoundItem.Course;
                target.IsCookingStarted = compoundItem.IsCookingStarted;
                target.PrintTime = compoundItem.PrintTime;
                target.EstimatedCookingBeginTime = compoundItem.EstimatedCookingBeginTime;
                target.Processing1BeginTime = compoundItem.Processing1BeginTime;
                target.Processing2BeginTime = compoundItem.Processing2BeginTime;
                target.Processing3BeginTime = compoundItem.Processing3BeginTime;
                target.Processing4BeginTime = compoundItem.Processing4BeginTime;
                target.ProcessingCompleteTime = compoundItem.ProcessingCompletedTime;
                target.ServeTime = compoundItem.ServeTime;
                target.ProcessingStatus = compoundItem.ProcessingStatus.ToApi();
                target.CookingTime = compoundItem.GetCookingTime();
                target.Kitchen = CreateFrom(compoundItem.Kitchen);
                target.Size = CreateFrom(compoundItem.ProductSize);
                target.Deleted = compoundItem.Deleted;
                target.ServeGroupNumber = compoundItem.ServeGroupNumber;
                target.Comment = CreateFrom(compoundItem.Comment);
                target.BaseOrderItemId = compoundItem.BaseOrderItemId;
                return target;
            }
        }

        /// <summary>
        /// Used when the caller already holds a product item by its static type. It skips the type
        /// check in the cooking-item overload but produces the same fields.
        /// </summary>
        internal IKitchenOrderProductItem CreateFrom(ServiceData.Kitchen.IKitchenOrderProductItem source)
        {
            if (source == null) return null;

            if (cache.TryGetValue(source.Id, out var cached)) return cached as IKitchenOrderProductItem;

            var target = new Data.Kitchen.KitchenOrderProductItem(source.Id);
            cache.Add(target.Id, target);

            target.Amount = source.Amount;

            target.Product = CreateFrom(source.Dish);
            target.Modifiers = source.Modifiers.Select(item => CreateFrom(item)).ToList();
            target.ZeroAmountModifiersData = source.ZeroAmountModifiersData.Select(item => CreateFrom(item)).ToList();

            target.Course = (OrderItemCourse)source.Course;
            target.IsCookingStarted = source.IsCookingStarted;
            target.PrintTime = source.PrintTime;
            target.EstimatedCookingBeginTime = source.EstimatedCookingBeginTime;
            target.Processing1BeginTime = source.Processing1BeginTime;
            target.Processing2BeginTime = source.Processing2BeginTime;
            target.Processing3BeginTime = source.Processing3BeginTime;
            target.Processing4BeginTime = source.Processing4BeginTime;
            target.ProcessingCompleteTime = source.ProcessingCompletedTime;
            target.ServeTime = source.ServeTime;
            target.ProcessingStatus = source.ProcessingStatus.ToApi();
            target.CookingTime = source.GetCookingTime();
            target.Kitchen = CreateFrom(source.Kitchen);
            target.Size = CreateFrom(source.ProductSize);
            target.Deleted = source.Deleted;
            target.ServeGroupNumber = source.ServeGroupNumber;
            target.Comment = CreateFrom(source.Comment);
            target.BaseOrderItemId = source.BaseOrderItemId;

            return target;
        }

        /// <summary>
        /// Compound counterpart of the overload above. Its two components go through the component
        /// overload, and its common modifiers go through the modifier overload.
        /// </summary>
        internal IKitchenOrderCompoundItem CreateFrom(ServiceData.Kitchen.IKitchenOrderCompoundItem source)
        {
            if (source == null) return null;

            if (cache.TryGetValue(source.Id, out var cached)) return cached as IKitchenOrderCompoundItem;

            var target = new Data.Kitchen.KitchenOrderCompoundItem(source.Id);
            cache.Add(target.Id, target);

            target.Template = CreateFrom(source.ModifierSchema);

            target.PrimaryComponent = CreateFrom(source.PrimaryComponent);
            target.SecondaryComponent = CreateFrom(source.SecondaryComponent);
            target.CommonModifiers = source.CommonModifiers.Select(item => CreateFrom(item)).ToList();
            target.ZeroAmountCommonModifiersData = source.ZeroAmountModifiersData.Select(item => CreateFrom(item)).ToList();

            target.Course = (OrderItemCourse)source.Course;
            target.IsCookingStarted = source.IsCookingStarted;
            target.PrintTime = source.PrintTime;
            target.EstimatedCookingBeginTime = source.EstimatedCookingBeginTime;
            target.Processing1BeginTime = source.Processing1BeginTime;
            target.Processing2BeginTime = source.Processing2BeginTime;
            target.Processing3BeginTime = source.Processing3BeginTime;
            target.Processing4BeginTime = source.Processing4BeginTime;
            target.ProcessingCompleteTime = source.ProcessingCompletedTime;
            target.ServeTime = source.ServeTime;
            target.ProcessingStatus = source.ProcessingStatus.ToApi();
            target.CookingTime = source.GetCookingTime();
            target.Kitchen = CreateFrom(source.Kitchen);
            target.Size = CreateFrom(source.ProductSize);
            target.Deleted = source.Deleted;
            target.ServeGroupNumber = source.ServeGroupNumber;
            target.Comment = CreateFrom(source.Comment);
            target.BaseOrderItemId = source.BaseOrderItemId;

            return target;
        }

        /// <summary>
        /// A compound item component carries only product, amount and modifier lists. It has no
        /// timing, status or kitchen fields.
        /// </summary>
        internal IKitchenOrderCompoundItemComponent CreateFrom(ServiceData.Kitchen.IKitchenCompoundItemComponent source)
        {
            if (source == null) return null;

            if (cache.TryGetValue(source.Id, out var cached)) return cached as IKitchenOrderCompoundItemComponent;

            var target = new Data.Kitchen.KitchenOrderCompoundItemComponent(source.Id);
            cache.Add(target.Id, target);

            target.Product = CreateFrom(source.Dish);
            target.Amount = source.Amount;
            target.Modifiers = source.Modifiers.Select(item => CreateFrom(item)).ToList();
            target.ZeroAmountModifiersData = source.ZeroAmountModifiersData.Select(item => CreateFrom(item)).ToList();
            return target;
        }

        /// <summary>
        /// Comments have no Id and are never cached. Two calls with the same source give two
        /// distinct objects.
        /// </summary>
        internal IKitchenOrderCookingItemComment CreateFrom(ServiceData.Kitchen.IKitchenOrderProductItemComment source)
        {
            return source == null
                ? null
                : new Data.Kitchen.KitchenOrderCookingItemComment
                {
                    Comment = source.Comment,
                    Deleted = source.Deleted,
                };
        }

        /// <summary>
        /// Projects one modifier of a product or component. It carries its own kitchen and
        /// processing timestamps because a modifier can be cooked separately.
        /// </summary>
        internal IKitchenOrderModifierItem CreateFrom(ServiceData.Kitchen.IKitchenOrderModifierItem source)
        {
            if (source == null) return null;

            if (cache.TryGetValue(source.Id, out var cached)) return cached as IKitchenOrderModifierItem;

            var target = new Data.Kitchen.KitchenOrderModifierItem(source.Id);
            cache.Add(target.Id, target);

            target.Amount = source.Amount;
            target.AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount;
            target.IsHidden = source.IsHidden;
            target.Product = CreateFrom(source.Dish);
            target.Kitchen = CreateFrom(source.Kitchen);
            target.Deleted = source.Deleted;

            target.EstimatedCookingBeginTime = source.EstimatedCookingBeginTime;
            target.Processing1BeginTime = source.Processing1BeginTime;
            target.Processing2BeginTime = source.Processing2BeginTime;
            target.Processing3BeginTime = source.Processing3BeginTime;
            target.Processing4BeginTime = source.Processing4BeginTime;
            target.ProcessingCompleteTime = source.ProcessingCompletedTime;
            target.ServeTime = source.ServeTime;
            target.ProcessingStatus = source.ProcessingStatus.ToApi();
            // Cooking time is only computed for separate modifiers. For example, with IsSeparate
            // false, CookingTime is null and GetCookingTime is not called at all.
            target.CookingTime = source.IsSeparate ? source.GetCookingTime() : null;
            target.IsSeparate = source.IsSeparate;
            // The source field BaseOrderItemId fills the target field BaseOrderModifierId.
            target.BaseOrderModifierId = source.BaseOrderItemId;

            return target;
        }

        /// <summary>
        /// Not cached. The product inside still goes through the product CreateFrom, so it shares
        /// the cached product instance.
        /// </summary>
        internal IKitchenOrderZeroAmountModifierData CreateFrom(ServiceData.Kitchen.IZeroAmountModifierData source)
        {
            return source == null
                ? null
                : new Data.Kitchen.KitchenOrderZeroAmountModifierData
                {
                    AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount,
                    Product = CreateFrom(source.Product),
                };
        }

        /// <summary>
        /// Takes a concrete preliminary-order class rather than a kitchen interface and is not
        /// cached. Each call builds a new modifier item whose Dish is projected through the product
        /// CreateFrom.
        /// </summary>
        internal IPreliminaryOrderModifierItem CreateFrom(ServiceData.PreliminaryOrders.PreliminaryOrderModifierItem source)
        {
            return source == null
                ? null
                : new Data.PreliminaryOrders.PreliminaryOrderModifierItem
                {
                    Dish = CreateFrom(source.Dish),
                    Amount = source.Amount,
                    IsChildModifier = source.IsChildModifier
                };
        }
    }
}
