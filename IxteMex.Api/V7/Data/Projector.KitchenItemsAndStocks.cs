/*
 * Converts the cash server's kitchen order items, modifiers, compound components, comments,
 * preliminary orders and product stocks into the V7 API data objects, as one part of the partial
 * Projector class. Entities that carry an Id go through the shared cache keyed by source Id: a
 * method returns any cached projection, otherwise it builds the target, registers it in the cache
 * before filling its properties, and then projects nested references through other CreateFrom
 * overloads. Because registration comes first, a nested reference back to an entity still being
 * built resolves to that same, partly filled object instead of recursing again. Comments,
 * preliminary product and modifier lines, and stock batches have no Id and are built anew on each
 * call. Every overload returns null for null input.
 */
extern alias IxteMexApiV7;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using System.Linq;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders;
using IxteMexApiV7::IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.V7.Extensions;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V7.Data
{
    internal sealed partial class Projector
    {
        /// <summary>
        /// Projects a cooking item whose concrete kind is not known to the caller. Product items
        /// and compound items are recognized by type tests and built as their API counterparts, and
        /// any other item becomes a plain KitchenOrderCookingItem that holds only the shared
        /// cooking fields.
        /// </summary>
        internal IKitchenOrderCookingItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCookingItem source)
        {
            if (source == null)
                return null;

            Entity result;
            // A cache hit returns the object already projected for this Id, so several references
            // to one source item share one API object. The cast assumes that the entry under this
            // Id was created as a cooking item, and an entity of another kind under the same Id
            // makes the cast throw.
            if (cache.TryGetValue(source.Id, out result))
                return (IKitchenOrderCookingItem)result;

            // The product test runs before the compound test. This branch sets the same fields as
            // the IKitchenOrderProductItem overload, so a change to that mapping has to be
            // repeated here.
            if (source is Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItem product)
            {
                var orderProductItem = new V7.Data.Kitchen.KitchenOrderProductItem(product.Id);

                // The item goes into the cache before the nested CreateFrom calls below, so a
                // modifier or other nested object that leads back to this Id reuses this instance.
                cache.Add(orderProductItem.Id, orderProductItem);
                orderProductItem.Amount = product.Amount;
                orderProductItem.Product = CreateFrom(product.Dish);
                // Each modifier goes through the modifier overload and is cached by its own Id.
                // ToList builds the list at projection time, and a null Modifiers collection makes
                // Select throw.
                orderProductItem.Modifiers = product.Modifiers.Select(item => CreateFrom(item)).ToList();
                // Course is converted by its numeric value, so the source and API course enums
                // must keep the same underlying number for each member.
                orderProductItem.Course = (OrderItemCourse)product.Course;
                orderProductItem.IsCookingStarted = product.IsCookingStarted;
                orderProductItem.PrintTime = product.PrintTime;
                orderProductItem.EstimatedCookingBeginTime = product.EstimatedCookingBeginTime;
                orderProductItem.Processing1BeginTime = product.Processing1BeginTime;
                orderProductItem.Processing2BeginTime = product.Processing2BeginTime;
                orderProductItem.Processing3BeginTime = product.Processing3BeginTime;
                orderProductItem.Processing4BeginTime = product.Processing4BeginTime;
                orderProductItem.ProcessingCompleteTime = product.ProcessingCompletedTime;
                orderProductItem.ServeTime = product.ServeTime;
                // Status is mapped by the ToApi extension rather than cast, unlike Course.
                orderProductItem.ProcessingStatus = product.ProcessingStatus.ToApi();
                // CookingTime is calculated from the source item by GetCookingTime rather than
                // copied from a stored field.
                orderProductItem.CookingTime = product.GetCookingTime();
                orderProductItem.Kitchen = CreateFrom(product.Kitchen);
                orderProductItem.Size = CreateFrom(product.ProductSize);
                orderProductItem.Deleted = product.Deleted;
                orderProductItem.ServeGroupNumber = product.ServeGroupNumber;
                orderProductItem.Comment = CreateFrom(product.Comment);
                orderProductItem.BaseOrderItemId = product.BaseOrderItemId;

                return orderProductItem;
            }
            else if (source is Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCompoundItem compound)
            {
                var orderCompoundItem = new V7.Data.Kitchen.KitchenOrderCompoundItem(compound.Id);

                cache.Add(orderCompoundItem.Id, orderCompoundItem);
                // The source ModifierSchema is exposed as the API Template.
                orderCompoundItem.Template = CreateFrom(compound.ModifierSchema);
                orderCompoundItem.PrimaryComponent = CreateFrom(compound.PrimaryComponent);
                orderCompoundItem.SecondaryComponent = CreateFrom(compound.SecondaryComponent);
                orderCompoundItem.CommonModifiers = compound.CommonModifiers.Select(item => CreateFrom(item)).ToList();
                orderCompoundItem.Course = (OrderItemCourse)compound.Course;
                orderCompoundItem.IsCookingStarted = compound.IsCookingStarted;
                orderCompoundItem.PrintTime = compound.PrintTime;
                orderCompoundItem.EstimatedCookingBeginTime = compound.EstimatedCookingBeginTime;
                orderCompoundItem.Processing1BeginTime = compound.Processing1BeginTime;
                orderCompoundItem.Processing2BeginTime = compound.Processing2BeginTime;
                orderCompoundItem.Processing3BeginTime = compound.Processing3BeginTime;
                orderCompoundItem.Processing4BeginTime = compound.Processing4BeginTime;
                orderCompoundItem.ProcessingCompleteTime = compound.ProcessingCompletedTime;
                orderCompoundItem.ServeTime = compound.ServeTime;
                orderCompoundItem.ProcessingStatus = compound.ProcessingStatus.ToApi();
                orderCompoundItem.CookingTime = compound.GetCookingTime();
                orderCompoundItem.Kitchen = CreateFrom(compound.Kitchen);
                orderCompoundItem.Size = CreateFrom(compound.ProductSize);
                orderCompoundItem.Deleted = compound.Deleted;
                orderCompoundItem.ServeGroupNumber = compound.ServeGroupNumber;
                orderCompoundItem.Comment = CreateFrom(compound.Comment);
                orderCompoundItem.BaseOrderItemId = compound.BaseOrderItemId;

                return orderCompoundItem;
            }

            // This fallback covers cooking items that are neither products nor compounds. It
            // carries no amount, dish or modifiers, only course, timestamps, status, kitchen,
            // size, comment and base item Id.
            var orderCookingItem = new V7.Data.Kitchen.KitchenOrderCookingItem(source.Id);

            cache.Add(orderCookingItem.Id, orderCookingItem);
            orderCookingItem.Course = (OrderItemCourse)source.Course;
            orderCookingItem.IsCookingStarted = source.IsCookingStarted;
            orderCookingItem.PrintTime = source.PrintTime;
            orderCookingItem.EstimatedCookingBeginTime = source.EstimatedCookingBeginTime;
            orderCookingItem.Processing1BeginTime = source.Processing1BeginTime;
            orderCookingItem.Processing2BeginTime = source.Processing2BeginTime;
            orderCookingItem.Processing3BeginTime = source.Processing3BeginTime;
            orderCookingItem.Processing4BeginTime = source.Processing4BeginTime;
            orderCookingItem.ProcessingCompleteTime = source.ProcessingCompletedTime;
            orderCookingItem.ServeTime = source.ServeTime;
            orderCookingItem.ProcessingStatus = source.ProcessingStatus.ToApi();
            orderCookingItem.CookingTime = source.GetCookingTime();
            orderCookingItem.Kitchen = CreateFrom(source.Kitchen);
            orderCookingItem.Size = CreateFrom(source.ProductSize);
            orderCookingItem.Deleted = source.Deleted;
            orderCookingItem.ServeGroupNumber = source.ServeGroupNumber;
            orderCookingItem.Comment = CreateFrom(source.Comment);
            orderCookingItem.BaseOrderItemId = source.BaseOrderItemId;

            return orderCookingItem;
        }

        /// <summary>
        /// Projects a product item directly when the caller already has the product type. It
        /// follows the same cache-then-fill order as the dispatching overload above.
        /// </summary>
        internal IKitchenOrderProductItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItem source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IKitchenOrderProductItem)result;

            var item = new V7.Data.Kitchen.KitchenOrderProductItem(source.Id);

            cache.Add(item.Id, item);
            item.Amount = source.Amount;
            item.Product = CreateFrom(source.Dish);
            // Each modifier is projected through the modifier overload, which caches by modifier
            // Id, so a modifier shared between items maps to one object.
            item.Modifiers = source.Modifiers.Select(x => CreateFrom(x)).ToList();
            item.Course = (OrderItemCourse)source.Course;
            item.IsCookingStarted = source.IsCookingStarted;
            item.PrintTime = source.PrintTime;
            item.EstimatedCookingBeginTime = source.EstimatedCookingBeginTime;
            item.Processing1BeginTime = source.Processing1BeginTime;
            item.Processing2BeginTime = source.Processing2BeginTime;
            item.Processing3BeginTime = source.Processing3BeginTime;
            item.Processing4BeginTime = source.Processing4BeginTime;
            item.ProcessingCompleteTime = source.ProcessingCompletedTime;
            item.ServeTime = source.ServeTime;
            item.ProcessingStatus = source.ProcessingStatus.ToApi();
            item.CookingTime = source.GetCookingTime();
            item.Kitchen = CreateFrom(source.Kitchen);
            item.Size = CreateFrom(source.ProductSize);
            item.Deleted = source.Deleted;
            item.ServeGroupNumber = source.ServeGroupNumber;
            item.Comment = CreateFrom(source.Comment);
            item.BaseOrderItemId = source.BaseOrderItemId;

            return item;
        }

        /// <summary>
        /// Projects a compound item, which is a template plus up to two components and modifiers
        /// common to both.
        /// </summary>
        internal IKitchenOrderCompoundItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCompoundItem source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IKitchenOrderCompoundItem)result;

            var item = new V7.Data.Kitchen.KitchenOrderCompoundItem(source.Id);

            cache.Add(item.Id, item);
            item.Template = CreateFrom(source.ModifierSchema);
            // Each component goes through the component overload, so a missing secondary component
            // stays null instead of failing.
            item.PrimaryComponent = CreateFrom(source.PrimaryComponent);
            item.SecondaryComponent = CreateFrom(source.SecondaryComponent);
            // CommonModifiers is projected the same way as a product's modifiers, and a null
            // collection makes Select throw.
            item.CommonModifiers = source.CommonModifiers.Select(x => CreateFrom(x)).ToList();
            item.Course = (OrderItemCourse)source.Course;
            item.IsCookingStarted = source.IsCookingStarted;
            item.PrintTime = source.PrintTime;
            item.EstimatedCookingBeginTime = source.EstimatedCookingBeginTime;
            item.Processing1BeginTime = source.Processing1BeginTime;
            item.Processing2BeginTime = source.Processing2BeginTime;
            item.Processing3BeginTime = source.Processing3BeginTime;
            item.Processing4BeginTime = source.Processing4BeginTime;
            item.ProcessingCompleteTime = source.ProcessingCompletedTime;
            item.ServeTime = source.ServeTime;
            item.ProcessingStatus = source.ProcessingStatus.ToApi();
            item.CookingTime = source.GetCookingTime();
            item.Kitchen = CreateFrom(source.Kitchen);
            item.Size = CreateFrom(source.ProductSize);
            item.Deleted = source.Deleted;
            item.ServeGroupNumber = source.ServeGroupNumber;
            item.Comment = CreateFrom(source.Comment);
            item.BaseOrderItemId = source.BaseOrderItemId;

            return item;
        }

        /// <summary>
        /// Builds the part of a compound item that holds one dish. A component carries no
        /// timestamps, status or kitchen of its own, only its dish, amount and modifiers.
        /// </summary>
        internal IKitchenOrderCompoundItemComponent CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenCompoundItemComponent source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IKitchenOrderCompoundItemComponent)result;

            var item = new V7.Data.Kitchen.KitchenOrderCompoundItemComponent(source.Id);

            // The component is cached by its own Id before its dish and modifiers are projected.
            cache.Add(item.Id, item);
            item.Product = CreateFrom(source.Dish);
            item.Amount = source.Amount;
            item.Modifiers = source.Modifiers.Select(x => CreateFrom(x)).ToList();

            return item;
        }

        /// <summary>
        /// A comment has no Id, so it is not cached, and each call returns a new object even for
        /// the same source comment.
        /// </summary>
        internal IKitchenOrderCookingItemComment CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItemComment source)
        {
            if (source == null)
                return null;

            return new V7.Data.Kitchen.KitchenOrderCookingItemComment {Comment = source.Comment, Deleted = source.Deleted};
        }

        /// <summary>
        /// Projects a modifier line of a kitchen item together with its own cooking timestamps and
        /// status.
        /// </summary>
        internal IKitchenOrderModifierItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderModifierItem source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IKitchenOrderModifierItem)result;

            var item = new V7.Data.Kitchen.KitchenOrderModifierItem(source.Id);

            cache.Add(item.Id, item);
            item.Amount = source.Amount;
            // This flag shows whether Amount stands alone or is relative to the parent item's
            // amount. It is copied as is, and no amount is recalculated here.
            item.AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount;
            item.Product = CreateFrom(source.Dish);
            item.Kitchen = CreateFrom(source.Kitchen);
            item.Deleted = source.Deleted;
            item.EstimatedCookingBeginTime = source.EstimatedCookingBeginTime;
            item.Processing1BeginTime = source.Processing1BeginTime;
            item.Processing2BeginTime = source.Processing2BeginTime;
            item.Processing3BeginTime = source.Processing3BeginTime;
            item.Processing4BeginTime = source.Processing4BeginTime;
            item.ProcessingCompleteTime = source.ProcessingCompletedTime;
            item.ServeTime = source.ServeTime;
            item.ProcessingStatus = source.ProcessingStatus.ToApi();
            // Cooking time is reported only for modifiers cooked separately. For example, a
            // modifier with IsSeparate false gets a null CookingTime even when its source has
            // timestamps.
            item.CookingTime = source.IsSeparate ? source.GetCookingTime() : null;
            item.IsSeparate = source.IsSeparate;
            // The source's BaseOrderItemId is exposed under the modifier-specific name
            // BaseOrderModifierId.
            item.BaseOrderModifierId = source.BaseOrderItemId;

            return item;
        }

        /// <summary>
        /// A preliminary modifier line has no Id, so it is built anew on each call and only its
        /// dish is projected through another overload.
        /// </summary>
        internal IPreliminaryOrderModifierItem CreateFrom(Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderModifierItem source)
        {
            if (source == null)
                return null;

            return new V7.Data.PreliminaryOrders.PreliminaryOrderModifierItem {Dish = CreateFrom(source.Dish), Amount = source.Amount, IsChildModifier = source.IsChildModifier};
        }

        /// <summary>
        /// A preliminary product line is not cached. Its dish, size and modifiers are each
        /// projected through their own overloads.
        /// </summary>
        internal IPreliminaryOrderProductItem CreateFrom(Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderProductItem source)
        {
            if (source == null)
                return null;

            return new V7.Data.PreliminaryOrders.PreliminaryOrderProductItem
            {
                Dish = CreateFrom(source.Dish),
                Amount = source.Amount,
                ProductSize = CreateFrom(source.ProductSize),
                Modifiers = source.Modifiers.Select(item => CreateFrom(item)).ToList()
            };
        }

        /// <summary>
        /// A preliminary order is cached by Id like kitchen items, so two lookups of the same order
        /// return one object.
        /// </summary>
        internal IPreliminaryOrder CreateFrom(
            Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IPreliminaryOrder)result;

            var preliminaryOrder = new V7.Data.PreliminaryOrders.PreliminaryOrder(source.Id);

            // The order is cached before its product lines are projected. The lines themselves
            // have no Id and are built anew on each projection of a new order.
            cache.Add(preliminaryOrder.Id, preliminaryOrder);
            preliminaryOrder.CreateTime = source.CreateTime;
            preliminaryOrder.Number = source.Number;
            preliminaryOrder.OriginName = source.OriginName;
            // A null Products collection makes Select throw, so the source must always supply a
            // list, even an empty one.
            preliminaryOrder.Products = source.Products.Select(item => CreateFrom(item)).ToList();

            return preliminaryOrder;
        }

        /// <summary>
        /// A batch is a plain value pair of cooking time and amount and is built anew on each call
        /// without caching.
        /// </summary>
        internal IProductBatch CreateFrom(Brarovo.CashServer.Services.Data.ProductStocks.ProductBatch source)
        {
            if (source == null)
                return null;

            return new V7.Data.ProductStocks.ProductBatch
            {
                CookingTime = source.CookingTime,
                Amount = source.Amount,
            };
        }

        /// <summary>
        /// Builds a stock view of one product: its projected product, its batches in source order,
        /// and the cook debt.
        /// </summary>
        internal IProductStock CreateFrom(Brarovo.CashServer.Services.Data.ProductStocks.ProductStock source)
        {
            if (source == null)
                return null;

            return new V7.Data.ProductStocks.ProductStock
            {
                Product = CreateFrom(source.Product),
                Batches = source.Batches.Select(item => CreateFrom(item)).ToList(),
                CookDebt = source.GetTotalUndistributedAmount(),
            };
        }
    }
}
