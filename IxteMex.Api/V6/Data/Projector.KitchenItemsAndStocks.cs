/*
 * Converts cash-server kitchen order items, preliminary orders and product stock data into the V6
 * API's own objects through a family of CreateFrom overloads that call one another for nested
 * parts. Each overload returns null for a null source. The overloads for types with an Id first
 * look the Id up in the shared cache. On a miss they create the result and add it to the cache
 * before filling its properties, so a nested conversion that meets the same Id gets that same,
 * partly filled instance instead of building a second one. Comments, preliminary order lines,
 * batches and stocks have no cache step and are built fresh on every call.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System.Linq;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Kitchen;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.PreliminaryOrders;
using IxteMexApiV6::IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.V6.Extensions;

namespace IxteMex.Api.V6.Data
{
    internal sealed partial class Projector
    {
        /// <summary>
        /// Dispatches on the runtime interface of source. The product check runs first, so a source
        /// implementing both the product and compound interfaces becomes a product item. Anything
        /// else falls back to a plain cooking item. The two typed branches repeat the mapping of
        /// the dedicated product and compound overloads, so a field change must be made in both
        /// places.
        /// </summary>
        internal IKitchenOrderCookingItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCookingItem source)
        {
            if (source == null)
                return null;

            Entity cachedEntity;
            // A hit is cast to the requested interface. If the Id was cached earlier as an entity
            // of another kind, this cast throws InvalidCastException instead of returning null.
            if (cache.TryGetValue(source.Id, out cachedEntity))
                return (IKitchenOrderCookingItem)cachedEntity;

            if (source is Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItem)
            {
                var productItem = (Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItem)source;
                var result = new V6.Data.Kitchen.KitchenOrderItemProduct(productItem.Id);
                // Added before any nested CreateFrom call, because children converted below may
                // look up this Id and must receive this instance. Add is only reached after
                // TryGetValue missed, so the Id is not yet present.
                cache.Add(result.Id, result);
                result.Amount = productItem.Amount;
                result.Product = CreateFrom(productItem.Dish);
                // ToList runs every modifier conversion now, while this item is already cached. An
                // empty source collection gives an empty list.
                result.Modifiers = productItem.Modifiers.Select(item => CreateFrom(item)).ToList();
                result.Course = (OrderItemCourse)productItem.Course;
                result.IsCookingStarted = productItem.IsCookingStarted;
                result.PrintTime = productItem.PrintTime;
                result.EstimatedCookingBeginTime = productItem.EstimatedCookingBeginTime;
                result.Processing1BeginTime = productItem.Processing1BeginTime;
                result.Processing2BeginTime = productItem.Processing2BeginTime;
                result.Processing3BeginTime = productItem.Processing3BeginTime;
                result.Processing4BeginTime = productItem.Processing4BeginTime;
                // The source property is ProcessingCompletedTime and the API property is
                // ProcessingCompleteTime; the names differ on purpose of mapping, not by a copy
                // slip in this line.
                result.ProcessingCompleteTime = productItem.ProcessingCompletedTime;
                result.ServeTime = productItem.ServeTime;
                result.ProcessingStatus = productItem.ProcessingStatus.ToApiProcessingStatus();
                // Cooking time is computed by GetCookingTime at conversion time rather than copied
                // from a stored field, so it reflects the source state at the moment of
                // projection.
                result.CookingTime = productItem.GetCookingTime();
                result.Kitchen = CreateFrom(productItem.Kitchen);
                result.Size = CreateFrom(productItem.ProductSize);
                result.Deleted = productItem.Deleted;
                result.ServeGroupNumber = productItem.ServeGroupNumber;
                result.Comment = CreateFrom(productItem.Comment);
                return result;
            }
            if (source is Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCompoundItem)
            {
                var compoundItem = (Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCompoundItem)source;
                var compoundApiItem = new V6.Data.Kitchen.KitchenOrderCompoundItem(compoundItem.Id);
                cache.Add(compoundApiItem.Id, compoundApiItem);
                // The API Template is taken from the source ModifierSchema through its own
                // CreateFrom overload.
                compoundApiItem.Template = CreateFrom(compoundItem.ModifierSchema);
                compoundApiItem.PrimaryComponent = CreateFrom(compoundItem.PrimaryComponent);
                // A compound item with no secondary component yields null here through the
                // component overload's null guard.
                compoundApiItem.SecondaryComponent = CreateFrom(compoundItem.SecondaryComponent);
                compoundApiItem.CommonModifiers = compoundItem.CommonModifiers.Select(item => CreateFrom(item)).ToList();
                compoundApiItem.Course = (OrderItemCourse)compoundItem.Course;
                compoundApiItem.IsCookingStarted = compoundItem.IsCookingStarted;
                compoundApiItem.PrintTime = compoundItem.PrintTime;
                compoundApiItem.EstimatedCookingBeginTime = compoundItem.EstimatedCookingBeginTime;
                compoundApiItem.Processing1BeginTime = compoundItem.Processing1BeginTime;
                compoundApiItem.Processing2BeginTime = compoundItem.Processing2BeginTime;
                compoundApiItem.Processing3BeginTime = compoundItem.Processing3BeginTime;
                compoundApiItem.Processing4BeginTime = compoundItem.Processing4BeginTime;
                compoundApiItem.ProcessingCompleteTime = compoundItem.ProcessingCompletedTime;
                compoundApiItem.ServeTime = compoundItem.ServeTime;
                compoundApiItem.ProcessingStatus = compoundItem.ProcessingStatus.ToApiProcessingStatus();
                compoundApiItem.CookingTime = compoundItem.GetCookingTime();
                compoundApiItem.Kitchen = CreateFrom(compoundItem.Kitchen);
                compoundApiItem.Size = CreateFrom(compoundItem.ProductSize);
                compoundApiItem.Deleted = compoundItem.Deleted;
                compoundApiItem.ServeGroupNumber = compoundItem.ServeGroupNumber;
                compoundApiItem.Comment = CreateFrom(compoundItem.Comment);
                return compoundApiItem;
            }
            // Fallback for items that are neither products nor compounds. Only the shared cooking
            // fields are copied; there is no Amount, Product or modifier list to map.
            var result2 = new V6.Data.Kitchen.KitchenOrderCookingItem(source.Id);
            cache.Add(result2.Id, result2);
            result2.Course = (OrderItemCourse)source.Course;
            result2.IsCookingStarted = source.IsCookingStarted;
            result2.PrintTime = source.PrintTime;
            result2.EstimatedCookingBeginTime = source.EstimatedCookingBeginTime;
            result2.Processing1BeginTime = source.Processing1BeginTime;
            result2.Processing2BeginTime = source.Processing2BeginTime;
            result2.Processing3BeginTime = source.Processing3BeginTime;
            result2.Processing4BeginTime = source.Processing4BeginTime;
            result2.ProcessingCompleteTime = source.ProcessingCompletedTime;
            result2.ServeTime = source.ServeTime;
            result2.ProcessingStatus = source.ProcessingStatus.ToApiProcessingStatus();
            result2.CookingTime = source.GetCookingTime();
            result2.Kitchen = CreateFrom(source.Kitchen);
            result2.Size = CreateFrom(source.ProductSize);
            result2.Deleted = source.Deleted;
            result2.ServeGroupNumber = source.ServeGroupNumber;
            result2.Comment = CreateFrom(source.Comment);
            return result2;
        }

        /// <summary>
        /// Typed entry point for product items, used when the caller already holds the product
        /// interface. Its mapping matches the product branch of the general cooking-item overload
        /// field for field.
        /// </summary>
        internal IKitchenOrderItemProduct CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItem source)
        {
            if (source == null)
                return null;

            Entity cachedEntity;
            if (cache.TryGetValue(source.Id, out cachedEntity))
                return (IKitchenOrderItemProduct)cachedEntity;

            var result = new V6.Data.Kitchen.KitchenOrderItemProduct(source.Id);
            cache.Add(result.Id, result);
            result.Amount = source.Amount;
            result.Product = CreateFrom(source.Dish);
            // Each modifier goes through the modifier overload, which caches it by its own Id. A
            // modifier shared by two items therefore maps to one API object.
            result.Modifiers = source.Modifiers.Select(item => CreateFrom(item)).ToList();
            result.Course = (OrderItemCourse)source.Course;
            result.IsCookingStarted = source.IsCookingStarted;
            result.PrintTime = source.PrintTime;
            result.EstimatedCookingBeginTime = source.EstimatedCookingBeginTime;
            result.Processing1BeginTime = source.Processing1BeginTime;
            result.Processing2BeginTime = source.Processing2BeginTime;
            result.Processing3BeginTime = source.Processing3BeginTime;
            result.Processing4BeginTime = source.Processing4BeginTime;
            result.ProcessingCompleteTime = source.ProcessingCompletedTime;
            result.ServeTime = source.ServeTime;
            result.ProcessingStatus = source.ProcessingStatus.ToApiProcessingStatus();
            result.CookingTime = source.GetCookingTime();
            result.Kitchen = CreateFrom(source.Kitchen);
            result.Size = CreateFrom(source.ProductSize);
            result.Deleted = source.Deleted;
            result.ServeGroupNumber = source.ServeGroupNumber;
            result.Comment = CreateFrom(source.Comment);
            return result;
        }

        /// <summary>
        /// Builds a compound item from a modifier schema, a primary and a secondary component, and
        /// the modifiers common to both. The shared cooking fields are copied the same way as for
        /// product items.
        /// </summary>
        internal IKitchenOrderCompoundItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCompoundItem source)
        {
            if (source == null)
                return null;

            Entity cachedEntity;
            if (cache.TryGetValue(source.Id, out cachedEntity))
                return (IKitchenOrderCompoundItem)cachedEntity;

            var result = new V6.Data.Kitchen.KitchenOrderCompoundItem(source.Id);
            cache.Add(result.Id, result);
            result.Template = CreateFrom(source.ModifierSchema);
            result.PrimaryComponent = CreateFrom(source.PrimaryComponent);
            result.SecondaryComponent = CreateFrom(source.SecondaryComponent);
            // Common modifiers belong to the compound as a whole. The per-component modifiers are
            // mapped inside the component overload instead.
            result.CommonModifiers = source.CommonModifiers.Select(item => CreateFrom(item)).ToList();
            result.Course = (OrderItemCourse)source.Course;
            result.IsCookingStarted = source.IsCookingStarted;
            result.PrintTime = source.PrintTime;
            result.EstimatedCookingBeginTime = source.EstimatedCookingBeginTime;
            result.Processing1BeginTime = source.Processing1BeginTime;
            result.Processing2BeginTime = source.Processing2BeginTime;
            result.Processing3BeginTime = source.Processing3BeginTime;
            result.Processing4BeginTime = source.Processing4BeginTime;
            result.ProcessingCompleteTime = source.ProcessingCompletedTime;
            result.ServeTime = source.ServeTime;
            result.ProcessingStatus = source.ProcessingStatus.ToApiProcessingStatus();
            result.CookingTime = source.GetCookingTime();
            result.Kitchen = CreateFrom(source.Kitchen);
            result.Size = CreateFrom(source.ProductSize);
            result.Deleted = source.Deleted;
            result.ServeGroupNumber = source.ServeGroupNumber;
            result.Comment = CreateFrom(source.Comment);
            return result;
        }

        /// <summary>
        /// Components carry only product, amount and their own modifiers. Timing, status and
        /// kitchen live on the owning compound item, so none are copied here.
        /// </summary>
        internal IKitchenOrderCompoundItemComponent CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenCompoundItemComponent source)
        {
            if (source == null)
                return null;

            Entity cachedEntity;
            if (cache.TryGetValue(source.Id, out cachedEntity))
                return (IKitchenOrderCompoundItemComponent)cachedEntity;

            var result = new V6.Data.Kitchen.KitchenOrderCompoundItemComponent(source.Id);
            cache.Add(result.Id, result);
            result.Product = CreateFrom(source.Dish);
            result.Amount = source.Amount;
            result.Modifiers = source.Modifiers.Select(item => CreateFrom(item)).ToList();
            return result;
        }

        /// <summary>
        /// Comments have no Id and are not cached. Each call creates a new object even for the same
        /// source comment.
        /// </summary>
        internal IKitchenOrderItemProductComment CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItemComment source)
        {
            if (source == null) return null;
            return new V6.Data.Kitchen.KitchenOrderItemProductComment
                   {
                       Comment = source.Comment,
                       Deleted = source.Deleted
                   };
        }

        /// <summary>
        /// Modifiers get their own kitchen and processing timeline but no Course, PrintTime, Size,
        /// Comment or IsCookingStarted.
        /// </summary>
        internal IKitchenOrderItemModifier CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderModifierItem source)
        {
            if (source == null)
                return null;

            Entity cachedEntity;
            if (cache.TryGetValue(source.Id, out cachedEntity))
                return (IKitchenOrderItemModifier)cachedEntity;

            var result = new V6.Data.Kitchen.KitchenOrderItemModifier(source.Id);
            cache.Add(result.Id, result);
            result.Amount = source.Amount;
            // Copied as is, without adjusting Amount. Any scaling by the parent item's amount is
            // left to the consumer of the API object.
            result.AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount;
            result.Product = CreateFrom(source.Dish);
            result.Kitchen = CreateFrom(source.Kitchen);
            result.Deleted = source.Deleted;
            result.EstimatedCookingBeginTime = source.EstimatedCookingBeginTime;
            result.Processing1BeginTime = source.Processing1BeginTime;
            result.Processing2BeginTime = source.Processing2BeginTime;
            result.Processing3BeginTime = source.Processing3BeginTime;
            result.Processing4BeginTime = source.Processing4BeginTime;
            result.ProcessingCompleteTime = source.ProcessingCompletedTime;
            result.ServeTime = source.ServeTime;
            result.ProcessingStatus = source.ProcessingStatus.ToApiProcessingStatus();
            // Cooking time is only reported for a modifier cooked separately. For example,
            // IsSeparate false gives null even when the source could compute a time, while
            // IsSeparate true gives the value of GetCookingTime.
            result.CookingTime = source.IsSeparate ? source.GetCookingTime() : null;
            result.IsSeparate = source.IsSeparate;
            return result;
        }

        /// <summary>
        /// Preliminary modifier lines have no Id in this mapping and are not cached, so each call
        /// returns a new object.
        /// </summary>
        internal IPreliminaryOrderModifierItem CreateFrom(Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderModifierItem source)
        {
            if (source == null)
                return null;

            return new V6.Data.PreliminaryOrders.PreliminaryOrderModifierItem
                   {
                       Dish = CreateFrom(source.Dish),
                       Amount = source.Amount,
                       IsChildModifier = source.IsChildModifier
                   };
        }

        /// <summary>
        /// Like the modifier line, a preliminary product line is rebuilt on every call. Its
        /// modifiers are converted eagerly by ToList.
        /// </summary>
        internal IPreliminaryOrderProductItem CreateFrom(Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderProductItem source)
        {
            if (source == null)
                return null;

            return new V6.Data.PreliminaryOrders.PreliminaryOrderProductItem
                   {
                       Dish = CreateFrom(source.Dish),
                       Amount = source.Amount,
                       ProductSize = CreateFrom(source.ProductSize),
                       Modifiers = source.Modifiers.Select(item => CreateFrom(item)).ToList(),
                   };
        }

        /// <summary>
        /// Preliminary orders are cached by Id. Repeated or nested requests for one order therefore
        /// share a single API instance.
        /// </summary>
        internal IPreliminaryOrder CreateFrom(Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder source)
        {
            if (source == null)
                return null;

            Entity cachedEntity;
            if (cache.TryGetValue(source.Id, out cachedEntity))
                return (IPreliminaryOrder)cachedEntity;

            var result = new V6.Data.PreliminaryOrders.PreliminaryOrder(source.Id);
            cache.Add(result.Id, result);
            result.CreateTime = source.CreateTime;
            result.Number = source.Number;
            result.OriginName = source.OriginName;
            // Products are converted after the order is cached. Because the line overloads do not
            // cache, each call for an uncached order builds a fresh set of lines.
            result.Products = source.Products.Select(item => CreateFrom(item)).ToList();
            return result;
        }

        /// <summary>
        /// Batches carry only their cooking time and amount, and are not cached.
        /// </summary>
        internal IProductBatch CreateFrom(Brarovo.CashServer.Services.Data.ProductStocks.ProductBatch source)
        {
            if (source == null)
                return null;

            return new V6.Data.ProductStocks.ProductBatch()
            {
                CookingTime = source.CookingTime,
                Amount = source.Amount
            };
        }

        internal IProductStock CreateFrom(Brarovo.CashServer.Services.Data.ProductStocks.ProductStock source)
        {
            if (source == null)
                return null;

            return new V6.Data.ProductStocks.ProductStock()
            {
                Product = CreateFrom(source.Product),
                Batches = source.Batches.Select(item => CreateFrom(item)).ToList(),
                CookDebt = source.GetTotalUndistributedAmount(),
            };
        }
        /// <summary>
        /// Caches the list by the container's Id. The stocks themselves are not cached
        /// individually, so a cache hit returns the list as first projected.
        /// </summary>
        internal IProductStocksList CreateFrom(Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer source)
        {
            if (source == null)
                return null;

            Entity cachedEntity;
            if (cache.TryGetValue(source.Id, out cachedEntity))
                return (IProductStocksList)cachedEntity;

            var result = new V6.Data.ProductStocks.ProductStocksList(source.Id);

            cache.Add(result.Id, result);
            // The stocks are read through the container's ProductStocks.Stocks chain, and each one
            // is mapped by the uncached stock overload.
            result.Stocks = source.ProductStocks.Stocks.Select(item => CreateFrom(item)).ToList();
            return result;
        }
    }
}
