/*
 * Converts kitchen-order objects from the cash-server service layer into this API version's
 * kitchen types. Each overload returns null for null input, returns the object already in the
 * shared cache field of the partial Projector when the source Id is found there, and otherwise
 * builds a new API object. The new object is added to the cache before its nested members are
 * filled through other CreateFrom overloads, so a nested lookup of the same Id gets that instance
 * instead of starting a second copy. Comments are the one type built fresh on every call without
 * the cache.
 */
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.V9Preview2.Extensions;
using KitchenOrder = IxteMex.Api.V9Preview2.Data.Kitchen.KitchenOrder;
using KitchenOrderProductItem = IxteMex.Api.V9Preview2.Data.Kitchen.KitchenOrderProductItem;
using KitchenOrderCompoundItem = IxteMex.Api.V9Preview2.Data.Kitchen.KitchenOrderCompoundItem;
using KitchenOrderCompoundItemComponent = IxteMex.Api.V9Preview2.Data.Kitchen.KitchenOrderCompoundItemComponent;
using KitchenOrderCookingItemComment = IxteMex.Api.V9Preview2.Data.Kitchen.KitchenOrderCookingItemComment;

namespace IxteMex.Api.V9Preview2.Data
{
  internal sealed partial class Projector
  {
    #region Методы для кухонных объектов
    /// <summary>
    /// Projects a whole kitchen order. Its items go through the cooking-item overload, which picks
    /// the product or compound mapping for each item.
    /// </summary>
    internal IKitchenOrder CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder source)
    {
      if (source == null) return null;
      Entity entity;
      // A cache hit is cast to the order interface, so this relies on the entity stored under that
      // Id being an order; any other entity type there fails the cast.
      if (cache.TryGetValue(source.Id, out entity))
        return (IKitchenOrder)entity;

      var result = new KitchenOrder(source.Id);
      // Registration comes before table, waiter, items and order type are projected. Moving it
      // below them would let a nested path back to this Id miss the cache and build a duplicate.
      cache.Add(result.Id, result);
      result.Number = source.Number;
      result.Table = CreateFrom(source.Table);
      result.Waiter = CreateFrom(source.Waiter);
      // ToList runs every item projection now, while the cache holds this order. A lazy sequence
      // would instead run later against whatever the cache then holds. A null Items collection
      // makes Select throw.
      result.Items = source.Items.Select(item => CreateFrom(item)).ToList();
      result.BaseOrderId = source.BaseOrderId;
      result.OrderType = CreateFrom(source.OrderType);
      result.IsTopCookingPriority = source.IsTopCookingPriority;
      result.CookingPriority = source.CookingPriority;
      result.TabName = source.TabName;
      result.OriginName = source.OriginName;
      result.ExternalNumber = source.ExternalNumber;
      result.GroupKitchenOrderId = source.GroupKitchenOrderId;
      result.IsExternal = source.IsExternal;
      // The API revision is copied from the source's sync revision.
      result.Revision = source.SyncRevision;

      return result;
    }

    /// <summary>
    /// Takes an item typed only as a cooking item and picks the mapping by the runtime interface.
    /// Each branch repeats the matching dedicated overload below.
    /// </summary>
    internal IKitchenOrderCookingItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCookingItem source)
    {
      if (source == null) return null;
      Entity entity;
      if (cache.TryGetValue(source.Id, out entity))
        return (IKitchenOrderCookingItem)entity;

      if (source is Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItem)
      {
        var kproductItem = (Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItem)source;
        var result = new KitchenOrderProductItem(kproductItem.Id);
        cache.Add(result.Id, result);
        result.Amount = kproductItem.Amount;
        result.Product = CreateFrom(kproductItem.Dish);
        // Each modifier is projected with the item's order-item size, so size-dependent modifier
        // data follows the item's size.
        result.Modifiers = kproductItem.Modifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize())).ToList();
        result.ZeroAmountModifiersData = kproductItem.ZeroAmountModifiersData.Select(item => CreateFrom(item)).ToList();
        // Food value is looked up for the dish at the item's size, then converted to the API
        // food-value form.
        result.FoodValue = kproductItem.Dish.TryGetFoodValue(source.TryGetOrderItemSize()).ToApiFoodValue();
        // Course is converted by a numeric enum cast, so the source and API course enums must keep
        // matching underlying values.
        result.Course = (OrderItemCourse)kproductItem.Course;
        result.IsCookingStarted = kproductItem.IsCookingStarted;
        result.PrintTime = kproductItem.PrintTime;
        result.EstimatedCookingBeginTime = kproductItem.EstimatedCookingBeginTime;
        result.Processing1BeginTime = kproductItem.Processing1BeginTime;
        result.Processing2BeginTime = kproductItem.Processing2BeginTime;
        result.Processing3BeginTime = kproductItem.Processing3BeginTime;
        result.Processing4BeginTime = kproductItem.Processing4BeginTime;
        result.ProcessingCompleteTime = kproductItem.ProcessingCompletedTime;
        result.ServeTime = kproductItem.ServeTime;
        result.ProcessingStatus = kproductItem.ProcessingStatus.ToApi();
        // Cooking time is computed by the GetCookingTime extension on the source.
        result.CookingTime = kproductItem.GetCookingTime();
        result.Kitchen = CreateFrom(kproductItem.Kitchen);
        result.Size = CreateFrom(kproductItem.ProductSize);
        result.Deleted = kproductItem.Deleted;
        result.ServeGroupNumber = kproductItem.ServeGroupNumber;
        result.Comment = CreateFrom(kproductItem.Comment);
        result.BaseOrderItemId = kproductItem.BaseOrderItemId;

        return result;
      }
      else
      {
        // The cache was checked above under the same Id, so a compound item reaching here is new
        // to this projection.
        var kcompoundItem = (Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCompoundItem)source;
        var result = new KitchenOrderCompoundItem(kcompoundItem.Id);
        cache.Add(result.Id, result);
        // The API template is projected from the source's modifier schema.
        result.Template = CreateFrom(kcompoundItem.ModifierSchema);
        // Components are projected with the compound item's size, passed in explicitly. The
        // component overload uses that size for its modifiers and its food value.
        result.PrimaryComponent = CreateFrom(kcompoundItem.PrimaryComponent, source.TryGetOrderItemSize());
        result.SecondaryComponent = CreateFrom(kcompoundItem.SecondaryComponent, source.TryGetOrderItemSize());
        result.CommonModifiers = kcompoundItem.CommonModifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize())).ToList();
        // Zero-amount common modifiers come from the source's ZeroAmountModifiersData and are
        // projected without a size.
        result.ZeroAmountCommonModifiersData = kcompoundItem.ZeroAmountModifiersData.Select(item => CreateFrom(item)).ToList();
        result.Course = (OrderItemCourse)kcompoundItem.Course;
        result.IsCookingStarted = kcompoundItem.IsCookingStarted;
        result.PrintTime = kcompoundItem.PrintTime;
        result.EstimatedCookingBeginTime = kcompoundItem.EstimatedCookingBeginTime;
        result.Processing1BeginTime = kcompoundItem.Processing1BeginTime;
        result.Processing2BeginTime = kcompoundItem.Processing2BeginTime;
        result.Processing3BeginTime = kcompoundItem.Processing3BeginTime;
        result.Processing4BeginTime = kcompoundItem.Processing4BeginTime;
        result.ProcessingCompleteTime = kcompoundItem.ProcessingCompletedTime;
        result.ServeTime = kcompoundItem.ServeTime;
        result.ProcessingStatus = kcompoundItem.ProcessingStatus.ToApi();
        result.CookingTime = kcompoundItem.GetCookingTime();
        result.Kitchen = CreateFrom(kcompoundItem.Kitchen);
        result.Size = CreateFrom(kcompoundItem.ProductSize);
        result.Deleted = kcompoundItem.Deleted;
        result.ServeGroupNumber = kcompoundItem.ServeGroupNumber;
        result.Comment = CreateFrom(kcompoundItem.Comment);
        result.BaseOrderItemId = kcompoundItem.BaseOrderItemId;

        return result;
      }
    }

    /// <summary>
    /// Maps a product item whose static type is already known, with the same field mapping as the
    /// product branch above. Changes to either copy must be made in both to keep the output the
    /// same.
    /// </summary>
    internal IKitchenOrderProductItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItem source)
    {
      if (source == null) return null;
      Entity entity;
      if (cache.TryGetValue(source.Id, out entity))
        return (IKitchenOrderProductItem)entity;

      var result = new KitchenOrderProductItem(source.Id);
      cache.Add(result.Id, result);
      result.Amount = source.Amount;
      result.Product = CreateFrom(source.Dish);
      // The lambda reads TryGetOrderItemSize once per modifier, so a size-aware mapping repeats
      // that lookup for every element.
      result.Modifiers = source.Modifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize())).ToList();
      result.ZeroAmountModifiersData = source.ZeroAmountModifiersData.Select(item => CreateFrom(item)).ToList();
      result.FoodValue = source.Dish.TryGetFoodValue(source.TryGetOrderItemSize()).ToApiFoodValue();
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
      result.ProcessingStatus = source.ProcessingStatus.ToApi();
      result.CookingTime = source.GetCookingTime();
      result.Kitchen = CreateFrom(source.Kitchen);
      result.Size = CreateFrom(source.ProductSize);
      result.Deleted = source.Deleted;
      result.ServeGroupNumber = source.ServeGroupNumber;
      result.Comment = CreateFrom(source.Comment);
      result.BaseOrderItemId = source.BaseOrderItemId;

      return result;
    }

    /// <summary>
    /// Maps a compound item whose static type is already known, mirroring the compound branch of
    /// the dispatching overload above.
    /// </summary>
    internal IKitchenOrderCompoundItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCompoundItem source)
    {
      if (source == null) return null;
      Entity entity;
      if (cache.TryGetValue(source.Id, out entity))
        return (IKitchenOrderCompoundItem)entity;

      var result = new KitchenOrderCompoundItem(source.Id);
      cache.Add(result.Id, result);
      result.Template = CreateFrom(source.ModifierSchema);
      // Both components receive the same size from this item, and a null component comes back as
      // null from the component overload.
      result.PrimaryComponent = CreateFrom(source.PrimaryComponent, source.TryGetOrderItemSize());
      result.SecondaryComponent = CreateFrom(source.SecondaryComponent, source.TryGetOrderItemSize());
      result.CommonModifiers = source.CommonModifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize())).ToList();
      result.ZeroAmountCommonModifiersData = source.ZeroAmountModifiersData.Select(item => CreateFrom(item)).ToList();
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
      result.ProcessingStatus = source.ProcessingStatus.ToApi();
      result.CookingTime = source.GetCookingTime();
      result.Kitchen = CreateFrom(source.Kitchen);
      result.Size = CreateFrom(source.ProductSize);
      result.Deleted = source.Deleted;
      result.ServeGroupNumber = source.ServeGroupNumber;
      result.Comment = CreateFrom(source.Comment);
      result.BaseOrderItemId = source.BaseOrderItemId;

      return result;
    }

    /// <summary>
    /// Projects one component of a compound item. The component has no size of its own here, so the
    /// caller must pass the parent item's size. That size is used for both the modifiers and the
    /// food value.
    /// </summary>
    internal IKitchenOrderCompoundItemComponent CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenCompoundItemComponent source, Brarovo.CashServer.Services.Data.IProductSize size)
    {
      if (source == null) return null;
      Entity entity;
      // Components share the cache with orders and items, so this cast relies on component Ids not
      // clashing with other cached entity Ids.
      if (cache.TryGetValue(source.Id, out entity))
        return (IKitchenOrderCompoundItemComponent)entity;

      var result = new KitchenOrderCompoundItemComponent(source.Id);
      cache.Add(result.Id, result);
      result.Product = CreateFrom(source.Dish);
      result.Amount = source.Amount;
      result.Modifiers = source.Modifiers.Select(item => CreateFrom(item, size)).ToList();
      result.ZeroAmountModifiersData = source.ZeroAmountModifiersData.Select(item => CreateFrom(item)).ToList();
      // The size passed in, not a size read from the component, sets the food value.
      result.FoodValue = source.Dish.TryGetFoodValue(size).ToApiFoodValue();

      return result;
    }

    /// <summary>
    /// Copies only the comment text and its deleted flag.
    /// </summary>
    internal IKitchenOrderCookingItemComment CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItemComment source)
    {
      if (source == null) return null;

      // Comments are never cached: each call returns a new instance, so two items pointing at the
      // same source comment get separate API objects.
      return new KitchenOrderCookingItemComment() { Comment = source.Comment, Deleted = source.Deleted };
    }
    #endregion
  }
}
