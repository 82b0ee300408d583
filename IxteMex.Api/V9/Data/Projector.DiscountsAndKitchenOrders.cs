/*
 * Turns cash-server discount types, discount cards, allergen groups and kitchen orders with their
 * cooking items into V9 API objects. Each CreateFrom overload returns null for a null source. All
 * of them except the allergen-group one look up the shared this.cache by source Id first and
 * return the stored API object on a hit. On a miss, the new object is added to the cache right
 * after construction, before its properties are filled. Nested references, such as a card's
 * discount type or an order's items, go through the same cache, so an entity met twice during one
 * projection maps to a single API instance.
 */
extern alias IxteMexApiV9;
namespace IxteMex.Api.V9.Data
{
    using System;
    using System.Linq;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Kitchen;
    using Brarovo.CashServer.Services.Extensions;
    using IxteMexApiV9::IxteMex.Api.Data;
    using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
    using IxteMex.Api.V9.Extensions;

    internal sealed partial class Projector
    {
        internal IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountType CreateFrom(IBaseDiscountType source)
        {
            // A null discount type yields a null API reference rather than an empty object.
            if (source == null)
                return null;
            IxteMex.Api.Data.Entity cachedApiDiscountTypeEntity;
            // A hit returns the object built earlier for this Id. If that Id was cached as a
            // different entity kind, the cast throws InvalidCastException.
            if (this.cache.TryGetValue(source.Id, out cachedApiDiscountTypeEntity))
                return (IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountType)cachedApiDiscountTypeEntity;

            var result = new IxteMex.Api.V9.Data.Orders.DiscountType(source.Id);
            // Lookups use source.Id but the entry is stored under result.Id, so later hits depend
            // on the constructor keeping the Id it was given. Caching before filling means a
            // nested call that comes back to this Id gets this instance instead of building
            // another.
            this.cache.Add(result.Id, result);
            {
                var typeSource = source;
                result.Name = typeSource.Name;
                result.Deleted = typeSource.Deleted;
                result.IsActive = typeSource.IsActive;
                result.IsAutomatic = typeSource.IsAutomatic;
                // The API flag takes its value from the source's IsManual.
                result.CanApplyManually = typeSource.IsManual;
                // Both conditions must hold. For example, IsCard true with CanApplyByCardNumber
                // false gives false.
                result.CanApplyByCardNumber = typeSource.IsCard && source.CanApplyByCardNumber;
                // This flag and the next three are computed by extension methods on the source,
                // not copied from stored fields.
                result.DiscountByFlexibleSum = typeSource.DiscountByFlexibleSum();
                result.CanApplyByDiscountCard = typeSource.CanApplyByDiscountCard();
                result.CanApplySelectively = typeSource.CanApplySelectively();
                // IsCardLoyalty is taken from the IsBraratroCard51 extension result.
                result.IsCardLoyalty = typeSource.IsBraratroCard51();
            }
            return result;
        }
        
        /// <summary>
        /// Projects a discount card, reusing the cache so cards that share a discount type or price
        /// category point to the same nested API objects.
        /// </summary>
        internal IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountCard CreateFrom(Brarovo.CashServer.Services.Data.IDiscountCard source)
        {
            if (source == null)
                return null;
            IxteMex.Api.Data.Entity cachedApiEntity;
            if (this.cache.TryGetValue(source.Id, out cachedApiEntity))
                return (IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountCard)cachedApiEntity;

            var result = new IxteMex.Api.V9.Data.Orders.DiscountCard(source.Id);
            // Caching before the nested projections below means any path from them back to this
            // card Id returns this object.
            this.cache.Add(result.Id, result);
            {
                var discountCardSource = source;
                result.OwnerName = discountCardSource.OwnerName;
                // Goes through the discount-type overload above, so a null type stays null and a
                // type already projected is reused.
                result.DiscountType = this.CreateFrom(discountCardSource.Type);
                // Price category is projected by another CreateFrom overload of this class.
                result.PriceCategory = this.CreateFrom(discountCardSource.PriceCategory);
                // The source property Card becomes CardNumber in the API.
                result.CardNumber = discountCardSource.Card;
            }
            return result;
        }
        
        /// <summary>
        /// Allergen groups are neither looked up in nor stored in the cache, so each call returns a
        /// fresh object, even for equal Code values.
        /// </summary>
        internal IxteMexApiV9::IxteMex.Api.Data.Orders.IAllergenGroup CreateFrom(Brarovo.CashServer.Services.Data.IAllergenGroup source)
        {
            if (source == null)
                return null;            

            var result = new IxteMex.Api.V9.Data.Orders.AllergenGroup();
            {
                var apiAllergenGroupSource = source;
                result.Code = apiAllergenGroupSource.Code;
                result.Name = apiAllergenGroupSource.Name;
            }
            return result;
        }

        /// <summary>
        /// Кухонный заказ.
        /// </summary>
        /// <param name="source">Источник данных.</param>
        /// <returns>Кухонный заказ.</returns>
        internal IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder source)
        {
            if (source == null)
                return null;
            IxteMex.Api.Data.Entity cachedApiEntity;
            // Same cache rule as the other entities: an order already projected in this
            // Projector's cache is returned unchanged, including its Items list.
            if (this.cache.TryGetValue(source.Id, out cachedApiEntity))
                return (IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder)cachedApiEntity;

            var result = new IxteMex.Api.V9.Data.Kitchen.KitchenOrder(source.Id);
            // Registered before Table, Waiter and Items are projected so that nested projections
            // reaching this order Id find it.
            this.cache.Add(result.Id, result);
            {
                var orderSource = source;
                result.Number = orderSource.Number;
                result.Table = this.CreateFrom(orderSource.Table);
                result.Waiter = this.CreateFrom(orderSource.Waiter);
                // Items are projected eagerly with ToList, so the API list is a snapshot taken at
                // projection time. A null Items collection would make Select throw
                // ArgumentNullException.
                result.Items = orderSource.Items.Select(this.CreateFrom).ToList();
                result.BaseOrderId = orderSource.BaseOrderId;
                result.OrderType = this.CreateFrom(orderSource.OrderType);
                result.IsTopCookingPriority = orderSource.IsTopCookingPriority;
                result.CookingPriority = orderSource.CookingPriority;
                result.TabName = orderSource.TabName;
                result.OriginName = orderSource.OriginName;
                result.ExternalNumber = orderSource.ExternalNumber;
                result.GroupKitchenOrderId = orderSource.GroupKitchenOrderId;
                result.IsExternal = orderSource.IsExternal;
                // ProcessingStatus is derived by an extension method over the order, not copied
                // from a stored field.
                result.ProcessingStatus = orderSource.GetKitchenOrderProcessingStatus();
                // Revision is filled from the source's LocalRevision.
                result.Revision = orderSource.LocalRevision;
            }
            return result;
        }
        
        /// <summary>
        /// Projects one kitchen cooking item by its run-time kind. A product item takes the first
        /// branch, and anything else is treated as a compound item.
        /// </summary>
        internal IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCookingItem source)
        {
            if (source == null)
                return null;
            IxteMex.Api.Data.Entity cachedApiEntity;
            if (this.cache.TryGetValue(source.Id, out cachedApiEntity))
                return (IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem)cachedApiEntity;

            // The as-cast yields null for non-product items, which sends them to the compound
            // branch below.
            var productSource = source as Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItem;
            if (productSource != null)
            {
                var result = new IxteMex.Api.V9.Data.Kitchen.KitchenOrderProductItem(productSource.Id);
                // Cached under the item Id before Product, Modifiers and Kitchen are projected,
                // like the other entities here.
                this.cache.Add(result.Id, result);
                {
                    result.Amount = productSource.Amount;
                    result.Product = this.CreateFrom(productSource.Dish);
                    // Every modifier is projected together with this item's size from
                    // TryGetOrderItemSize, which the lambda calls once per modifier.
                    result.Modifiers = productSource.Modifiers.Select(item => this.CreateFrom(item, source.TryGetOrderItemSize())).ToList();
                    // Zero-amount modifier data uses the single-argument CreateFrom overload,
                    // without the size.
                    result.ZeroAmountModifiersData = productSource.ZeroAmountModifiersData.Select(this.CreateFrom).ToList();
                    // Food value is computed from the dish for this item's size and then converted
                    // with ToApiFoodValue, so it is not a stored figure.
                    result.FoodValue = productSource.Dish.TryGetFoodValue(source.TryGetOrderItemSize(), false).ToApiFoodValue();
                    // A plain enum cast keeps the numeric value, so the source and API course
                    // values must line up number for number.
                    result.Course = (IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemCourse)productSource.Course;
                    result.IsCookingStarted = productSource.IsCookingStarted;
                    result.PrintTime = productSource.PrintTime;
                    result.EstimatedCookingBeginTime = productSource.EstimatedCookingBeginTime;
                    result.Processing1BeginTime = productSource.Processing1BeginTime;
                    result.Processing2BeginTime = productSource.Processing2BeginTime;
                    result.Processing3BeginTime = productSource.Processing3BeginTime;
                    result.Processing4BeginTime = productSource.Processing4BeginTime;
                    result.ProcessingCompleteTime = productSource.ProcessingCompletedTime;
                    result.ServeTime = productSource.ServeTime;
                    // The item status is converted with ToApi, while CookingTime below is computed
                    // by GetCookingTime.
                    result.ProcessingStatus = productSource.ProcessingStatus.ToApi();
                    result.CookingTime = productSource.GetCookingTime();
                    result.Kitchen = this.CreateFrom(productSource.Kitchen);
                    result.Size = this.CreateFrom(productSource.ProductSize);
                    result.Deleted = productSource.Deleted;
                    result.ServeGroupNumber = productSource.ServeGroupNumber;
                    result.Comment = this.CreateFrom(productSource.Comment);
                    result.BaseOrderItemId = productSource.BaseOrderItemId;
                }
                return result;
            }
            
            // Any source that is not a product item is cast directly, so a cooking item of some
            // third kind throws InvalidCastException here.
            var compoundSource = (Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCompoundItem)source;
            {
                var result = new IxteMex.Api.V9.Data.Kitchen.KitchenOrderCompoundItem(compoundSource.Id);
                this.cache.Add(result.Id, result);
                {
                    // The modifier schema becomes the API Template.
                    result.Template = this.CreateFrom(compoundSource.ModifierSchema);
                    // Both components are projected with the compound item's own size, not a size
                    // of their own.
                    result.PrimaryComponent = this.CreateFrom(compoundSource.PrimaryComponent, source.TryGetOrderItemSize());
                    result.SecondaryComponent = this.CreateFrom(compoundSource.SecondaryComponent, source.TryGetOrderItemSize());
                    result.CommonModifiers = compoundSource.CommonModifiers.Select(item => this.CreateFrom(item, source.TryGetOrderItemSize())).ToList();
                    // The source's ZeroAmountModifiersData fills ZeroAmountCommonModifiersData in
                    // the API.
                    result.ZeroAmountCommonModifiersData = compoundSource.ZeroAmountModifiersData.Select(this.CreateFrom).ToList();
                    result.Course = (IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemCourse)compoundSource.Course;
                    result.IsCookingStarted = compoundSource.IsCookingStarted;
                    result.PrintTime = compoundSource.PrintTime;
                    result.EstimatedCookingBeginTime = compoundSource.EstimatedCookingBeginTime;
                    result.Processing1BeginTime = compoundSource.Processing1BeginTime;
                    result.Processing2BeginTime = compoundSource.Processing2BeginTime;
                    result.Processing3BeginTime = compoundSource.Processing3BeginTime;
                    result.Processing4BeginTime = compoundSource.Processing4BeginTime;
                    result.ProcessingCompleteTime = compoundSource.ProcessingCompletedTime;
                    result.ServeTime = compoundSource.ServeTime;
                    result.ProcessingStatus = compoundSource.ProcessingStatus.ToApi();
                    result.CookingTime = compoundSource.GetCookingTime();
                    result.Kitchen = this.CreateFrom(compoundSource.Kitchen);
                    result.Size = this.CreateFrom(compoundSource.ProductSize);
                    result.Deleted = compoundSource.Deleted;
                    result.ServeGroupNumber = compoundSource.ServeGroupNumber;
                    result.Comment = this.CreateFrom(compoundSource.Comment);
                    result.BaseOrderItemId = compoundSource.BaseOrderItemId;
                }
                return result;
            }
        }

        /// <summary>
        /// Projects a product item when its static type is already known. The field mapping repeats
        /// the product branch of the cooking-item overload, so a change to one has to be made in
        /// the other for both paths to give the same object.
        /// </summary>
        internal IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrderProductItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItem source)
        {
            if (source == null)
                return null;
            IxteMex.Api.Data.Entity cachedApiEntity;
            if (this.cache.TryGetValue(source.Id, out cachedApiEntity))
                return (IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrderProductItem) cachedApiEntity;

            var productSource = source;

            var result = new IxteMex.Api.V9.Data.Kitchen.KitchenOrderProductItem(productSource.Id);
            // Uses the same cache as the cooking-item overload, so whichever path reaches an item
            // Id first builds the object that later calls return.
            this.cache.Add(result.Id, result);
            {
                result.Amount = productSource.Amount;
                result.Product = this.CreateFrom(productSource.Dish);
                result.Modifiers = productSource.Modifiers.Select(item => this.CreateFrom(item, source.TryGetOrderItemSize())).ToList();
                result.ZeroAmountModifiersData = productSource.ZeroAmountModifiersData.Select(this.CreateFrom).ToList();
                // Food value is computed for the item's size via TryGetOrderItemSize. The false
                // argument is passed through to TryGetFoodValue unchanged.
                result.FoodValue = productSource.Dish.TryGetFoodValue(source.TryGetOrderItemSize(), false).ToApiFoodValue();
                result.Course = (IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemCourse)productSource.Course;
                result.IsCookingStarted = productSource.IsCookingStarted;
                result.PrintTime = productSource.PrintTime;
                result.EstimatedCookingBeginTime = productSource.EstimatedCookingBeginTime;
                result.Processing1BeginTime = productSource.Processing1BeginTime;
                result.Processing2BeginTime = productSource.Processing2BeginTime;
                result.Processing3BeginTime = productSource.Processing3BeginTime;
                result.Processing4BeginTime = productSource.Processing4BeginTime;
                result.ProcessingCompleteTime = productSource.ProcessingCompletedTime;
                result.ServeTime = productSource.ServeTime;
                result.ProcessingStatus = productSource.ProcessingStatus.ToApi();
                result.CookingTime = productSource.GetCookingTime();
                result.Kitchen = this.CreateFrom(productSource.Kitchen);
                result.Size = this.CreateFrom(productSource.ProductSize);
                result.Deleted = productSource.Deleted;
                result.ServeGroupNumber = productSource.ServeGroupNumber;
                result.Comment = this.CreateFrom(productSource.Comment);
                result.BaseOrderItemId = productSource.BaseOrderItemId;
            }
            return result;
        }
        
        /// <summary>
        /// Projects a compound item when its static type is already known. The mapping matches the
        /// compound branch of the cooking-item overload and has to be kept in step with it.
        /// </summary>
        internal IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrderCompoundItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCompoundItem source)
        {
            if (source == null)
                return null;
            IxteMex.Api.Data.Entity cachedApiEntity;
            if (this.cache.TryGetValue(source.Id, out cachedApiEntity))
                return (IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrderCompoundItem)cachedApiEntity;

            var compoundSource = source;

            var result = new IxteMex.Api.V9.Data.Kitchen.KitchenOrderCompoundItem(compoundSource.Id);
            this.cache.Add(result.Id, result);
            {
                result.Template = this.CreateFrom(compoundSource.ModifierSchema);
                // The primary and secondary components both take the compound item's size, as in
                // the cooking-item overload.
                result.PrimaryComponent = this.CreateFrom(compoundSource.PrimaryComponent, source.TryGetOrderItemSize());
                result.SecondaryComponent = this.CreateFrom(compoundSource.SecondaryComponent, source.TryGetOrderItemSize());
                result.CommonModifiers = compoundSource.CommonModifiers.Select(item => this.CreateFrom(item, source.TryGetOrderItemSize())).ToList();
                result.ZeroAmountCommonModifiersData = compoundSource.ZeroAmountModifiersData.Select(this.CreateFrom).ToList();
                // The numeric enum cast needs the source and API course values to match.
                result.Course = (IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemCourse)compoundSource.Course;
                result.IsCookingStarted = compoundSource.IsCookingStarted;
                result.PrintTime = compoundSource.PrintTime;
                result.EstimatedCookingBeginTime = compoundSource.EstimatedCookingBeginTime;
                result.Processing1BeginTime = compoundSource.Processing1BeginTime;
                result.Processing2BeginTime = compoundSource.Processing2BeginTime;
                result.Processing3BeginTime = compoundSource.Processing3BeginTime;
                result.Processing4BeginTime = compoundSource.Processing4BeginTime;
                result.ProcessingCompleteTime = compoundSource.ProcessingCompletedTime;
                result.ServeTime = compoundSource.ServeTime;
                result.ProcessingStatus = compoundSource.ProcessingStatus.ToApi();
                result.CookingTime = compoundSource.GetCookingTime();
                result.Kitchen = this.CreateFrom(compoundSource.Kitchen);
                result.Size = this.CreateFrom(compoundSource.ProductSize);
                result.Deleted = compoundSource.Deleted;
                result.ServeGroupNumber = compoundSource.ServeGroupNumber;
                result.Comment = this.CreateFrom(compoundSource.Comment);
                result.BaseOrderItemId = compoundSource.BaseOrderItemId;
            }
            return result;
        }
    }
}
