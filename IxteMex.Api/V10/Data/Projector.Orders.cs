/*
 * Converts cash-server discount, allergen and kitchen-order objects into the API's V10 data types,
 * with one CreateFrom overload per source type. Every overload returns null for null input. All
 * but the allergen overload first look the source Id up in the shared cache and hand back the
 * instance built earlier. Otherwise they create the target, register it in the cache, then fill
 * its properties, calling other CreateFrom overloads for nested objects such as types, tables,
 * waiters, items, modifiers and sizes. So within one cache, a source object reached along several
 * paths projects to a single shared API instance.
 */
using CashServerServices = Brarovo.CashServer.Services;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.V10.Data.Orders;
using IxteMex.Api.V10.Data.Kitchen;
using IxteMex.Api.V10.Extensions;
using Brarovo.CashServer.Services.Extensions;
using System.Linq;
using CashServerServicesKitchen = Brarovo.CashServer.Services.Data.Kitchen;

namespace IxteMex.Api.V10.Data
{
	internal sealed partial class Projector
	{
		/// <summary>
		/// Builds the API discount type, copying flags directly and working out the rest through
		/// extension methods on the source.
		/// </summary>
		internal IDiscountType CreateFrom(CashServerServices.Data.IBaseDiscountType source)
		{
			if (source == null)
				return null;

			// The cache is keyed by Id alone across all entity kinds, so the cast below relies on
			// that Id having been cached as a discount type.
			Entity cachedInstance;
			if (cache.TryGetValue(source.Id, out cachedInstance))
				return (IDiscountType)cachedInstance;

			var from = source;
			var instance = new DiscountType(from.Id);
			// Registering before any property is filled means a nested call that meets this Id
			// again gets this same instance from the lookup instead of building a second one.
			cache.Add(instance.Id, instance);


			instance.Name = from.Name;
			instance.Deleted = from.Deleted;
			instance.IsActive = from.IsActive;
			instance.IsAutomatic = from.IsAutomatic;
			instance.CanApplyManually = from.IsManual;
			// Both conditions must hold: a type with IsCard true but CanApplyByCardNumber false
			// projects as false here.
			instance.CanApplyByCardNumber = from.IsCard && source.CanApplyByCardNumber;
			instance.DiscountByFlexibleSum = from.DiscountByFlexibleSum();
			instance.CanApplyByDiscountCard = from.CanApplyByDiscountCard();
			instance.CanApplySelectively = from.CanApplySelectively();
			instance.IsCardLoyalty = from.IsBraratroCard51();
			return instance;
		}

		/// <summary>
		/// Projects a discount card; its discount type and price category go through their own
		/// overloads, so cards sharing a type share one API discount type.
		/// </summary>
		internal IDiscountCard CreateFrom(CashServerServices.Data.IDiscountCard source)
		{
			if (source == null)
				return null;

			Entity cachedInstance;
			if (cache.TryGetValue(source.Id, out cachedInstance))
				return (IDiscountCard)cachedInstance;

			var from = source;
			var instance = new DiscountCard(from.Id);
			cache.Add(instance.Id, instance);


			instance.OwnerName = from.OwnerName;
			instance.DiscountType = CreateFrom(from.Type);
			instance.PriceCategory = CreateFrom(from.PriceCategory);
			instance.CardNumber = from.Card;
			return instance;
		}

		/// <summary>
		/// Allergen groups are not cached and carry no Id here, so every call returns a fresh
		/// object even for the same source.
		/// </summary>
		internal IAllergenGroup CreateFrom(CashServerServices.Data.IAllergenGroup source)
		{
			if (source == null)
				return null;

			var from = source;
			var instance = new AllergenGroup
			{
				Code = from.Code,
				Name = from.Name
			};
			return instance;
		}

		/// <summary>
		/// Projects a whole kitchen order, pulling its table, waiter, order type and every item
		/// through the cached overloads.
		/// </summary>
		internal IKitchenOrder CreateFrom(CashServerServicesKitchen.IKitchenOrder source)
		{
			if (source == null)
				return null;

			Entity cachedInstance;
			if (cache.TryGetValue(source.Id, out cachedInstance))
				return (IKitchenOrder) cachedInstance;

			var from = source;

			var instance = new KitchenOrder(from.Id);
			cache.Add(instance.Id, instance);

			instance.Number = from.Number;
			instance.Table = CreateFrom(from.Table);
			instance.Waiter = CreateFrom(from.Waiter);
			// Each source item is projected in order, so the list keeps the source ordering; a
			// null element would become a null entry.
			instance.Items = from.Items.Select(CreateFrom).ToList();
#pragma warning disable 612
			instance.BaseOrderId = from.BaseOrderId;
#pragma warning restore 612
			instance.OrderType = CreateFrom(from.OrderType);
			instance.IsTopCookingPriority = from.IsTopCookingPriority;
			instance.CookingPriority = from.CookingPriority;
			instance.TabName = from.TabName;
			instance.OriginName = from.OriginName;
			instance.ExternalNumber = from.ExternalNumber;
			instance.GroupKitchenOrderId = from.GroupKitchenOrderId;
			instance.IsExternal = from.IsExternal;
			// The processing status is derived from the order by an extension method rather than
			// copied from a stored field.
			instance.ProcessingStatus = from.GetKitchenOrderProcessingStatus();
			// The API revision comes from the source's local revision counter.
			instance.Revision = from.LocalRevision;

			return instance;
		}

		/// <summary>
		/// Dispatches a cooking item by its runtime type: product items take the first branch, and
		/// everything else is treated as a compound item.
		/// </summary>
		internal IKitchenOrderCookingItem CreateFrom(CashServerServicesKitchen.IKitchenOrderCookingItem source)
		{
			if (source == null)
				return null;

			Entity cachedInstance;
			if (cache.TryGetValue(source.Id, out cachedInstance))
				return (IKitchenOrderCookingItem)cachedInstance;

			// The as-cast gives null rather than throwing, which is what selects the compound
			// branch below.
			var from = source as CashServerServicesKitchen.IKitchenOrderProductItem;
			if (from != null)
			{
				var instance =
					new KitchenOrderProductItem(from.Id);
				cache.Add(instance.Id, instance);

				instance.Amount = from.Amount;
				instance.Product = CreateFrom(from.Dish);
				// The order-item size is looked up again for each modifier and passed along so
				// every modifier is projected against the same item size.
				instance.Modifiers = from.Modifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize())).ToList();
				instance.ZeroAmountModifiersData = from.ZeroAmountModifiersData.Select(CreateFrom).ToList();
				// The dish is read directly here, and its food value is looked up for the item's
				// size before conversion to the API form.
				instance.FoodValue = from.Dish.TryGetFoodValue(source.TryGetOrderItemSize()).ToApiFoodValue();
				// The cast copies the numeric value, so it depends on the two course enumerations
				// sharing values; an unmatched number passes through as an unnamed value.
				instance.Course = (OrderItemCourse)from.Course;
				instance.IsCookingStarted = from.IsCookingStarted;
				instance.PrintTime = from.PrintTime;
				instance.EstimatedCookingBeginTime = from.EstimatedCookingBeginTime;
				instance.Processing1BeginTime = from.Processing1BeginTime;
				instance.Processing2BeginTime = from.Processing2BeginTime;
				instance.Processing3BeginTime = from.Processing3BeginTime;
				instance.Processing4BeginTime = from.Processing4BeginTime;
				instance.ProcessingCompleteTime = from.ProcessingCompletedTime;
				instance.ServeTime = from.ServeTime;
				instance.ProcessingStatus = from.ProcessingStatus.ToApi();
				instance.CookingTime = from.GetCookingTime();
				instance.Kitchen = CreateFrom(from.Kitchen);
				instance.Size = CreateFrom(from.ProductSize);
				instance.Deleted = from.Deleted;
				instance.ServeGroupNumber = from.ServeGroupNumber;
				instance.Comment = CreateFrom(from.Comment);
				instance.BaseOrderItemId = from.BaseOrderItemId;

				return instance;
			}
			else
			{
				// This direct cast throws if the item is neither a product nor a compound item.
				var from2 = (CashServerServicesKitchen.IKitchenOrderCompoundItem)source;
				var instance =
					new KitchenOrderCompoundItem(from2.Id);
				cache.Add(instance.Id, instance);

				// The compound item's template is projected from the source's modifier schema.
				instance.Template = CreateFrom(from2.ModifierSchema);
				// Both components are projected with the size of the compound item itself, not a
				// size of their own.
				instance.PrimaryComponent = CreateFrom(from2.PrimaryComponent, source.TryGetOrderItemSize());
				instance.SecondaryComponent = CreateFrom(from2.SecondaryComponent, source.TryGetOrderItemSize());
				instance.CommonModifiers = from2.CommonModifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize())).ToList();
				instance.ZeroAmountCommonModifiersData = from2.ZeroAmountModifiersData.Select(CreateFrom).ToList();
				instance.Course = (OrderItemCourse)from2.Course;
				instance.IsCookingStarted = from2.IsCookingStarted;
				instance.PrintTime = from2.PrintTime;
				instance.EstimatedCookingBeginTime = from2.EstimatedCookingBeginTime;
				instance.Processing1BeginTime = from2.Processing1BeginTime;
				instance.Processing2BeginTime = from2.Processing2BeginTime;
				instance.Processing3BeginTime = from2.Processing3BeginTime;
				instance.Processing4BeginTime = from2.Processing4BeginTime;
				instance.ProcessingCompleteTime = from2.ProcessingCompletedTime;
				instance.ServeTime = from2.ServeTime;
				instance.ProcessingStatus = from2.ProcessingStatus.ToApi();
				instance.CookingTime = from2.GetCookingTime();
				instance.Kitchen = CreateFrom(from2.Kitchen);
				instance.Size = CreateFrom(from2.ProductSize);
				instance.Deleted = from2.Deleted;
				instance.ServeGroupNumber = from2.ServeGroupNumber;
				instance.Comment = CreateFrom(from2.Comment);
				instance.BaseOrderItemId = from2.BaseOrderItemId;

				return instance;
			}
		}

		/// <summary>
		/// Same projection as the product branch of the dispatcher above; because both share the
		/// cache, an item reached through either path yields one instance.
		/// </summary>
		internal IKitchenOrderProductItem CreateFrom(CashServerServicesKitchen.IKitchenOrderProductItem source)
		{
			if (source == null)
				return null;

			Entity cachedInstance;
			if (cache.TryGetValue(source.Id, out cachedInstance))
				return (IKitchenOrderProductItem)cachedInstance;

			var from = source;

			var instance =
				new KitchenOrderProductItem(from.Id);
			cache.Add(instance.Id, instance);

			instance.Amount = from.Amount;
			instance.Product = CreateFrom(from.Dish);
			instance.Modifiers = from.Modifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize())).ToList();
			instance.ZeroAmountModifiersData = from.ZeroAmountModifiersData.Select(CreateFrom).ToList();
			instance.FoodValue = from.Dish.TryGetFoodValue(source.TryGetOrderItemSize()).ToApiFoodValue();
			instance.Course = (OrderItemCourse)from.Course;
			instance.IsCookingStarted = from.IsCookingStarted;
			instance.PrintTime = from.PrintTime;
			instance.EstimatedCookingBeginTime = from.EstimatedCookingBeginTime;
			instance.Processing1BeginTime = from.Processing1BeginTime;
			instance.Processing2BeginTime = from.Processing2BeginTime;
			instance.Processing3BeginTime = from.Processing3BeginTime;
			instance.Processing4BeginTime = from.Processing4BeginTime;
			instance.ProcessingCompleteTime = from.ProcessingCompletedTime;
			instance.ServeTime = from.ServeTime;
			instance.ProcessingStatus = from.ProcessingStatus.ToApi();
			instance.CookingTime = from.GetCookingTime();
			instance.Kitchen = CreateFrom(from.Kitchen);
			instance.Size = CreateFrom(from.ProductSize);
			instance.Deleted = from.Deleted;
			instance.ServeGroupNumber = from.ServeGroupNumber;
			instance.Comment = CreateFrom(from.Comment);
			instance.BaseOrderItemId = from.BaseOrderItemId;

			return instance;
		}

		/// <summary>
		/// Same projection as the compound branch of the dispatcher, reached when the caller
		/// already holds a compound item.
		/// </summary>
		internal IKitchenOrderCompoundItem CreateFrom(CashServerServicesKitchen.IKitchenOrderCompoundItem source)
		{
			if (source == null)
				return null;

			Entity cachedInstance;
			if (cache.TryGetValue(source.Id, out cachedInstance))
				return (IKitchenOrderCompoundItem)cachedInstance;

			var from = source;

			var instance =
				new KitchenOrderCompoundItem(from.Id);
			cache.Add(instance.Id, instance);

			instance.Template = CreateFrom(from.ModifierSchema);
			instance.PrimaryComponent = CreateFrom(from.PrimaryComponent, source.TryGetOrderItemSize());
			instance.SecondaryComponent = CreateFrom(from.SecondaryComponent, source.TryGetOrderItemSize());
			// Common modifiers, like the components above, all use the compound item's size.
			instance.CommonModifiers = from.CommonModifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize())).ToList();
			instance.ZeroAmountCommonModifiersData = from.ZeroAmountModifiersData.Select(CreateFrom).ToList();

			instance.Course = (OrderItemCourse)from.Course;
			instance.IsCookingStarted = from.IsCookingStarted;
			instance.PrintTime = from.PrintTime;
			instance.EstimatedCookingBeginTime = from.EstimatedCookingBeginTime;
			instance.Processing1BeginTime = from.Processing1BeginTime;
			instance.Processing2BeginTime = from.Processing2BeginTime;
			instance.Processing3BeginTime = from.Processing3BeginTime;
			instance.Processing4BeginTime = from.Processing4BeginTime;
			instance.ProcessingCompleteTime = from.ProcessingCompletedTime;
			instance.ServeTime = from.ServeTime;
			instance.ProcessingStatus = from.ProcessingStatus.ToApi();
			instance.CookingTime = from.GetCookingTime();
			instance.Kitchen = CreateFrom(from.Kitchen);
			instance.Size = CreateFrom(from.ProductSize);
			instance.Deleted = from.Deleted;
			instance.ServeGroupNumber = from.ServeGroupNumber;
			instance.Comment = CreateFrom(from.Comment);
			instance.BaseOrderItemId = from.BaseOrderItemId;

			return instance;
		}
	}
}
