/*
 * Turns the cash server's order items into V6 API order item objects, filling in prices, costs,
 * discount-adjusted result sums, tax percent, modifiers, cooking times, guest and waiter. Each
 * method shares the Projector's cache, keyed by source Id: an entity already in the cache is
 * returned as is, and a new object is added right after construction, before its nested references
 * are projected. Cooking items are split by runtime type: product items are filled in place, and
 * anything else is treated as a compound item whose components go back through the same order
 * context. Service items project each rate schedule entry as a period.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System.Linq;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMex.Api.V6.Extensions;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;

namespace IxteMex.Api.V6.Data
{
    internal sealed partial class Projector
    {
        /// <summary>
        /// Returns null for a null source. Otherwise the result comes from the cache or is built
        /// here, with the product branch setting the same fields as the IProductOrderItem overload
        /// below.
        /// </summary>
        internal IOrderCookingItem CreateFrom(ICookingOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IAppliedDiscountItem[] orderDiscounts)
        {
            if (source == null)
                return null;
            Api.Data.Entity entity;
            // The cached entity is cast to IOrderCookingItem, so an Id cached earlier as a
            // different API type makes this cast throw.
            if (cache.TryGetValue(source.Id, out entity))
                return (IOrderCookingItem)entity;
            {
                var orderProductItem = source as IProductOrderItem;
                if (orderProductItem != null)
                {
                    var data = new V6.Data.Orders.OrderProductItem(orderProductItem.Id);
                    // Caching before the properties are set lets nested projections below that
                    // reach this same Id get this instance back instead of building a second one.
                    cache.Add(data.Id, data);
                    data.Product = CreateFrom(orderProductItem.Dish);
                    // Both Price and Cost come from the order's price table indexed by this item,
                    // so the table must contain an entry for it.
                    data.Price = orderPrices[orderProductItem].Price;
                    data.Cost = orderPrices[orderProductItem].Cost;
                    data.OpenPrice = orderProductItem.OpenPrice;
                    // True when either price source is set. For example, an item with an OpenPrice
                    // and no PredefinedPrice still counts as predefined.
                    data.PricePredefined = orderProductItem.PredefinedPrice != null || orderProductItem.OpenPrice != null;
                    // ResultSum is calculated from the item's prices together with the order-level
                    // discounts, so it can differ from Price times Amount.
                    data.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderDiscounts, orderPrices);
                    // Tax infos are computed or fetched for the whole order and then indexed by
                    // this item. A null TaxCategory leaves TaxPercent null instead of throwing.
                    data.TaxPercent = Services.PriceList.CalculateOrGetFixedTaxInfos(sourceOrder, orderPrices, orderDiscounts)[orderProductItem].TaxCategory?.VatPercent;
                    // Assigned modifiers are projected with the full order, price and discount
                    // context. The available simple and group modifiers below use the overloads
                    // that take only the item.
                    data.AssignedModifiers = orderProductItem.ChoiceBindingEntries.Select(item => CreateFrom(item, sourceOrder, orderPrices, orderDiscounts)).ToList();
                    data.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers.Select(item => CreateFrom(item)).ToList();
                    data.AvailableGroupModifiers = orderProductItem.FixedGroupModifiers.Select(item => CreateFrom(item)).ToList();
                    data.Amount = orderProductItem.GetAmount();
                    data.CookingStartTime = orderProductItem.CookingStartTime;
                    data.CookingFinishTime = orderProductItem.CookingFinishTime;
                    data.CookingTime = orderProductItem.CookingRequiredTime;
                    data.ServeTime = orderProductItem.ServeTime;
                    data.Comment = CreateFrom(orderProductItem.Comment);
                    data.Course = orderProductItem.GetCourse();
                    data.Size = CreateFrom(orderProductItem.ProductSize);
                    data.Kitchen = CreateFrom(orderProductItem.CookingPlace);
                    // Single throws unless exactly one guest in the order has this item's GuestId.
                    data.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderProductItem.GuestId));
                    data.PrintTime = orderProductItem.PrintTime;
                    data.Status = orderProductItem.CalculateOrderItemStatus();
                    data.Deleted = orderProductItem.IsDeleted();
                    data.DeletionMethod = CreateFrom(orderProductItem.DeletionMethod);
                    data.Waiter = CreateFrom(orderProductItem.Waiter);
                    return data;
                }
            }
            {
                // Any cooking item that is not a product item must be compound. Null was already
                // handled, and any other type makes this cast throw.
                var orderCompoundItem = (ICompoundOrderItem)source;
                var data = new V6.Data.Orders.OrderCompoundItem(orderCompoundItem.Id);
                cache.Add(data.Id, data);
                data.Template = CreateFrom(orderCompoundItem.ModifierSchema);
                // Both components are projected with the same order context. Through the shared
                // cache, a component already projected elsewhere is reused.
                data.PrimaryComponent = CreateFrom(orderCompoundItem.PrimaryComponent, sourceOrder, orderPrices, orderDiscounts);
                data.SecondaryComponent = CreateFrom(orderCompoundItem.SecondaryComponent, sourceOrder, orderPrices, orderDiscounts);
                // Common modifiers need the order context, like assigned modifiers on a product
                // item. The four available-modifier lists below separate common modifiers from
                // splittable, per-component ones.
                data.CommonModifiers = orderCompoundItem.CommonModifiers.Select(item => CreateFrom(item, sourceOrder, orderPrices, orderDiscounts)).ToList();
                data.AvailableCommonSimpleModifiers = orderCompoundItem.FixedCommonSimpleModifiers.Select(item => CreateFrom(item)).ToList();
                data.AvailableCommonGroupModifiers = orderCompoundItem.FixedCommonGroupModifiers.Select(item => CreateFrom(item)).ToList();
                data.AvailableComponentSimpleModifiers = orderCompoundItem.FixedSplittableSimpleModifiers.Select(item => CreateFrom(item)).ToList();
                data.AvailableComponentGroupModifiers = orderCompoundItem.FixedSplittableGroupModifiers.Select(item => CreateFrom(item)).ToList();
                data.Amount = orderCompoundItem.GetAmount();
                data.CookingStartTime = orderCompoundItem.CookingStartTime;
                data.CookingFinishTime = orderCompoundItem.CookingFinishTime;
                data.CookingTime = orderCompoundItem.CookingRequiredTime;
                data.ServeTime = orderCompoundItem.ServeTime;
                data.Comment = CreateFrom(orderCompoundItem.Comment);
                data.Course = orderCompoundItem.GetCourse();
                data.Size = CreateFrom(orderCompoundItem.ProductSize);
                data.Kitchen = CreateFrom(orderCompoundItem.CookingPlace);
                data.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderCompoundItem.GuestId));
                data.PrintTime = orderCompoundItem.PrintTime;
                data.Status = orderCompoundItem.CalculateOrderItemStatus();
                data.Deleted = orderCompoundItem.IsDeleted();
                data.DeletionMethod = CreateFrom(orderCompoundItem.DeletionMethod);
                data.Waiter = CreateFrom(orderCompoundItem.Waiter);
                return data;
            }
        }

        /// <summary>
        /// Projects a product item directly, with the same cache handling and field mapping as the
        /// product branch of the cooking item overload.
        /// </summary>
        internal IOrderProductItem CreateFrom(IProductOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IAppliedDiscountItem[] orderDiscounts)
        {
            if (source == null)
                return null;
            Api.Data.Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
                return (IOrderProductItem)entity;
            // The object is cached by the source Id before the dish, modifiers and other
            // references are projected.
            var data = new V6.Data.Orders.OrderProductItem(source.Id);
            cache.Add(data.Id, data);
            data.Product = CreateFrom(source.Dish);
            data.Price = orderPrices[source].Price;
            data.Cost = orderPrices[source].Cost;
            data.OpenPrice = source.OpenPrice;
            data.PricePredefined = source.PredefinedPrice != null || source.OpenPrice != null;
            data.ResultSum = source.CalculateOrderRootItemResultSum(sourceOrder, orderDiscounts, orderPrices);
            data.TaxPercent = Services.PriceList.CalculateOrGetFixedTaxInfos(sourceOrder, orderPrices, orderDiscounts)[source].TaxCategory?.VatPercent;
            data.AssignedModifiers = source.ChoiceBindingEntries.Select(item => CreateFrom(item, sourceOrder, orderPrices, orderDiscounts)).ToList();
            data.AvailableSimpleModifiers = source.FixedSimpleModifiers.Select(item => CreateFrom(item)).ToList();
            data.AvailableGroupModifiers = source.FixedGroupModifiers.Select(item => CreateFrom(item)).ToList();
            data.Amount = source.GetAmount();
            data.CookingStartTime = source.CookingStartTime;
            data.CookingFinishTime = source.CookingFinishTime;
            data.CookingTime = source.CookingRequiredTime;
            data.ServeTime = source.ServeTime;
            data.Comment = CreateFrom(source.Comment);
            data.Course = source.GetCourse();
            data.Size = CreateFrom(source.ProductSize);
            data.Kitchen = CreateFrom(source.CookingPlace);
            // Throws if no guest, or more than one guest, in the order matches the item's GuestId.
            data.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
            data.PrintTime = source.PrintTime;
            data.Status = source.CalculateOrderItemStatus();
            data.Deleted = source.IsDeleted();
            data.DeletionMethod = CreateFrom(source.DeletionMethod);
            data.Waiter = CreateFrom(source.Waiter);
            return data;
        }

        /// <summary>
        /// Projects a time-paid service item. Here Price is the price per duration step, Cost
        /// includes child items, and the item's own cost from the price table becomes
        /// RemainingLimitCost.
        /// </summary>
        internal IOrderServiceItem CreateFrom(ITimePayServiceOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IAppliedDiscountItem[] orderDiscounts)
        {
            if (source == null)
                return null;
            Api.Data.Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
                return (IOrderServiceItem)entity;
            var data = new V6.Data.Orders.OrderServiceItem(source.Id);
            cache.Add(data.Id, data);
            data.Service = CreateFrom(source.Dish);
            // Price is derived from orderPrices for one duration step, not read directly from the
            // price table as it is for products.
            data.Price = source.GetPricePerDurationStep(orderPrices);
            data.Cost = source.CalculateCostWithChildren(orderPrices);
            // The item's own table cost is stored as RemainingLimitCost, while Cost above is the
            // total that includes children.
            data.RemainingLimitCost = orderPrices[source].Cost;
            data.ResultSum = source.CalculateOrderRootItemResultSum(sourceOrder, orderDiscounts, orderPrices);
            data.TaxPercent = Services.PriceList.CalculateOrGetFixedTaxInfos(sourceOrder, orderPrices, orderDiscounts)[source].TaxCategory?.VatPercent;
            data.TimeLimit = source.TimeLimit;
            data.IsStarted = source.IsStarted();
            // The schedule is converted with this projector, so any entities it projects go
            // through the same cache.
            data.RateSchedule = source.RateSchedule.ToApi(this);
            // Each schedule entry becomes a period that needs only the price table, not the order
            // or its discounts.
            data.Periods = source.RateScheduleEntries.Select(item => CreateFrom(item, orderPrices)).ToList();
            data.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
            data.PrintTime = source.PrintTime;
            data.Status = source.CalculateOrderItemStatus();
            data.Deleted = source.IsDeleted();
            data.DeletionMethod = CreateFrom(source.DeletionMethod);
            data.Waiter = CreateFrom(source.Waiter);
            return data;
        }

        /// <summary>
        /// Projects one rate schedule entry. Its Price and Cost are looked up in the price table by
        /// the entry itself, and ElapsedTime is copied from the source.
        /// </summary>
        internal IOrderServiceItemPeriod CreateFrom(IRateScheduleEntry source, IOrderPrices orderPrices)
        {
            if (source == null)
                return null;
            Api.Data.Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
                return (IOrderServiceItemPeriod)entity;
            var data = new V6.Data.Orders.OrderServiceItemPeriod(source.Id);
            // Cached before the dish is projected, matching the order of steps in the other
            // overloads.
            cache.Add(data.Id, data);
            data.Service = CreateFrom(source.Dish);
            data.Price = orderPrices[source].Price;
            data.Cost = orderPrices[source].Cost;
            data.ElapsedTime = source.ElapsedTime;
            return data;
        }
    }
}
