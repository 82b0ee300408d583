/*
 * Turns server-side order items into API order entities: cooking items, product items, compound
 * items, time-paid service items and their rate-schedule periods. Each method first looks up the
 * source Id in the shared cache and returns the entity already built for it. Otherwise it creates
 * a new entity, caches it, and only then fills its properties, so a nested conversion that reaches
 * the same Id gets that partly built object instead of a second copy. Price, cost and tax come
 * from the orderPrices lookup keyed by the source item, result sums from the order, its applied
 * discounts and those prices, and guests from the source order's guest list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.V9Preview2.Data.Orders;
using IxteMex.Api.V9Preview2.Extensions;
using ApiCourse = IxteMex.Api.Data.Orders.OrderItemCourse;

namespace IxteMex.Api.V9Preview2.Data
{
	internal sealed partial class Projector
	{
		/// <summary>
		/// Picks the concrete type to build: a product item becomes an OrderProductItem, and any
		/// other source is cast straight to ICompoundOrderItem. A source that is neither kind
		/// raises InvalidCastException at that cast.
		/// </summary>
		internal IOrderCookingItem CreateFrom(ICookingOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts)
		{
			// A null source maps to null, so callers can pass optional item references without
			// checking them first.
			if (source == null) return null;
			
			Entity result;
			// On a cache hit the cast assumes the entity stored under this Id was built as a
			// cooking item; an entity of another API type under the same Id makes the cast throw.
			if (this.cache.TryGetValue(source.Id, out result))
				return (IOrderCookingItem)result;
			
			if (source is IProductOrderItem orderProductItem)
			{
				var entity = new OrderProductItem(orderProductItem.Id);
				// The entity is cached before any child conversion runs, so a cycle back to this
				// Id ends at the cache lookup above instead of recursing again.
				this.cache.Add(entity.Id, entity);
				entity.Product = this.CreateFrom(orderProductItem.Dish);
				entity.ProductCustomName = orderProductItem.DishCustomName;
				entity.Price = orderPrices[orderProductItem].Price;
				entity.Cost = orderPrices[orderProductItem].Cost;
				entity.OpenPrice = orderProductItem.OpenPrice;
				// Marks the price as fixed when either a predefined price or an open price is
				// present; for example, a null PredefinedPrice with an OpenPrice of 5 still gives
				// true.
				entity.IsPricePredefined = orderProductItem.PredefinedPrice != null || orderProductItem.OpenPrice != null;
				entity.CommodityMark = orderProductItem.CommodityMark?.MarkBarcode;
				entity.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderDiscounts, orderPrices);
				entity.TaxPercent = orderPrices[orderProductItem].TaxCategory?.VatPercent;
				// Each assigned modifier entry is converted with the parent item's size and with
				// the same order, prices and discounts as the parent.
				entity.AssignedModifiers = orderProductItem.ChoiceBindingEntries.Select(item => this.CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts)).ToList();
				entity.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers.Select(item => this.CreateFrom(item)).ToList();
				entity.AvailableGroupModifiers = orderProductItem.FixedGroupModifiers.Select(item => this.CreateFrom(item)).ToList();
				entity.FoodValue = orderProductItem.Dish.TryGetFoodValue(source.TryGetOrderItemSize(), false).ToApiFoodValue();
				entity.Amount = orderProductItem.GetAmount();
				entity.CookingStartTime = orderProductItem.CookingStartTime;
				entity.CookingFinishTime = orderProductItem.CookingFinishTime;
				entity.CookingTime = orderProductItem.CookingRequiredTime;
				entity.ServeTime = orderProductItem.DeliverTime;
				entity.Comment = this.CreateFrom(orderProductItem.Comment);
				// The course is cast by its numeric value, so the server and API course enums must
				// keep matching underlying values.
				entity.Course = (ApiCourse)orderProductItem.Course;
				entity.Size = this.CreateFrom(orderProductItem.ProductSize);
				entity.Kitchen = this.CreateFrom(orderProductItem.CookingPlace);
				// Single throws if no guest, or more than one guest, in the source order has this
				// item's GuestId.
				entity.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderProductItem.GuestId));
				entity.PrintTime = orderProductItem.PrintTime;
				entity.Status = orderProductItem.CalculateOrderItemStatus();
				entity.Deleted = orderProductItem.IsDeleted();
				entity.DeletionMethod = this.CreateFrom(orderProductItem.DeletionMethod);
				entity.Waiter = this.CreateFrom(orderProductItem.Waiter);
				
				return entity;
			}

			// Reached only when the source is not a product item; the block below fills the
			// compound-specific template, components and modifier lists.
			var orderCompoundItem = (ICompoundOrderItem)source;
			
			{
				var entity = new OrderCompoundItem(orderCompoundItem.Id);
				this.cache.Add(entity.Id, entity);
				entity.Template = this.CreateFrom(orderCompoundItem.ModifierSchema);
				// Both components are converted through the modifier-entry overload with the
				// compound item's own size, as are the common modifiers below.
				entity.PrimaryComponent = this.CreateFrom(orderCompoundItem.PrimaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts);
				entity.SecondaryComponent = this.CreateFrom(orderCompoundItem.SecondaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts);
				entity.CommonModifiers = orderCompoundItem.CommonModifiers.Select(item => this.CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts)).ToList();
				entity.AvailableCommonSimpleModifiers = orderCompoundItem.FixedCommonSimpleModifiers.Select(item => this.CreateFrom(item)).ToList();
				entity.AvailableCommonGroupModifiers = orderCompoundItem.FixedCommonGroupModifiers.Select(item => this.CreateFrom(item)).ToList();
				// Splittable fixed modifiers of the compound item are exposed as the modifiers
				// available per component.
				entity.AvailableComponentSimpleModifiers = orderCompoundItem.FixedSplittableSimpleModifiers.Select(item => this.CreateFrom(item)).ToList();
				entity.AvailableComponentGroupModifiers = orderCompoundItem.FixedSplittableGroupModifiers.Select(item => this.CreateFrom(item)).ToList();
				entity.Amount = CompoundOrderItemExtensions.GetAmount(orderCompoundItem);
				entity.CookingStartTime = orderCompoundItem.CookingStartTime;
				entity.CookingFinishTime = orderCompoundItem.CookingFinishTime;
				entity.CookingTime = orderCompoundItem.CookingRequiredTime;
				entity.ServeTime = orderCompoundItem.DeliverTime;
				entity.Comment = this.CreateFrom(orderCompoundItem.Comment);
				entity.Course = (ApiCourse)orderCompoundItem.Course;
				entity.Size = this.CreateFrom(orderCompoundItem.ProductSize);
				entity.Kitchen = this.CreateFrom(orderCompoundItem.CookingPlace);
				// As in the product branch, exactly one guest with the matching Id must exist in
				// the order.
				entity.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderCompoundItem.GuestId));
				entity.PrintTime = orderCompoundItem.PrintTime;
				entity.Status = orderCompoundItem.CalculateOrderItemStatus();
				entity.Deleted = orderCompoundItem.IsDeleted();
				entity.DeletionMethod = this.CreateFrom(orderCompoundItem.DeletionMethod);
				entity.Waiter = this.CreateFrom(orderCompoundItem.Waiter);
				
				return entity;
			}
		}

		/// <summary>
		/// Builds the same fields in the same way as the product branch of the cooking-item
		/// overload, so a change to either mapping should be made in both to keep the two results
		/// alike.
		/// </summary>
		internal IOrderProductItem CreateFrom(IProductOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts)
		{
			if (source == null) return null;
			
			Entity result;
			if (this.cache.TryGetValue(source.Id, out result))
				return (IOrderProductItem)result;
			
			var entity = new OrderProductItem(source.Id);
			this.cache.Add(entity.Id, entity);
			entity.Product = this.CreateFrom(source.Dish);
			entity.ProductCustomName = source.DishCustomName;
			// The orderPrices indexer is keyed by the item itself and supplies price, cost and tax
			// category for it.
			entity.Price = orderPrices[source].Price;
			entity.Cost = orderPrices[source].Cost;
			entity.OpenPrice = source.OpenPrice;
			entity.IsPricePredefined = source.PredefinedPrice != null || source.OpenPrice != null;
			entity.CommodityMark = source.CommodityMark?.MarkBarcode;
			entity.ResultSum = source.CalculateOrderRootItemResultSum(sourceOrder, orderDiscounts, orderPrices);
			entity.TaxPercent = orderPrices[source].TaxCategory?.VatPercent;
			entity.AssignedModifiers = source.ChoiceBindingEntries.Select(item => this.CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts)).ToList();
			entity.AvailableSimpleModifiers = source.FixedSimpleModifiers.Select(item => this.CreateFrom(item)).ToList();
			entity.AvailableGroupModifiers = source.FixedGroupModifiers.Select(item => this.CreateFrom(item)).ToList();
			// Food value is looked up on the dish for this item's size and converted to the API
			// form.
			entity.FoodValue = source.Dish.TryGetFoodValue(source.TryGetOrderItemSize(), false).ToApiFoodValue();
			entity.Amount = source.GetAmount();
			entity.CookingStartTime = source.CookingStartTime;
			entity.CookingFinishTime = source.CookingFinishTime;
			entity.CookingTime = source.CookingRequiredTime;
			entity.ServeTime = source.DeliverTime;
			entity.Comment = this.CreateFrom(source.Comment);
			entity.Course = (ApiCourse)source.Course;
			entity.Size = this.CreateFrom(source.ProductSize);
			entity.Kitchen = this.CreateFrom(source.CookingPlace);
			entity.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
			entity.PrintTime = source.PrintTime;
			entity.Status = source.CalculateOrderItemStatus();
			entity.Deleted = source.IsDeleted();
			entity.DeletionMethod = this.CreateFrom(source.DeletionMethod);
			entity.Waiter = this.CreateFrom(source.Waiter);
			
			return entity;
		}

		/// <summary>
		/// Builds a time-paid service item, whose price and cost are worked out differently from a
		/// product's.
		/// </summary>
		internal IOrderServiceItem CreateFrom(ITimePayServiceOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts)
		{
			if (source == null) return null;
			
			Entity result;
			if (this.cache.TryGetValue(source.Id, out result))
				return (IOrderServiceItem)result;
			
			var entity = new OrderServiceItem(source.Id);
			this.cache.Add(entity.Id, entity);
			entity.Service = this.CreateFrom(source.Dish);
			entity.ServiceCustomName = source.DishCustomName;
			// Price is the rate per duration step rather than the flat price from orderPrices.
			entity.Price = source.GetPricePerDurationStep(orderPrices);
			// Cost includes the child entries, while RemainingLimitCost below takes only this
			// item's own cost from orderPrices.
			entity.Cost = source.CalculateCostWithChildren(orderPrices);
			entity.RemainingLimitCost = orderPrices[source].Cost;
			entity.ResultSum = source.CalculateOrderRootItemResultSum(sourceOrder, orderDiscounts, orderPrices);
			entity.TaxPercent = orderPrices[source].TaxCategory?.VatPercent;
			entity.TimeLimit = source.TimeLimit;
			entity.IsStarted = source.IsStarted();
			// The rate schedule is converted by an extension method that receives this projector,
			// so its nested entities go through the same cache.
			entity.RateSchedule = source.RateSchedule.ToApi(this);
			// Each rate-schedule entry becomes a period through the overload below, using the same
			// price table.
			entity.Periods = source.RateScheduleEntries.Select(item => this.CreateFrom(item, orderPrices)).ToList();
			entity.Kitchen = this.CreateFrom(source.CookingPlace);
			entity.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
			entity.PrintTime = source.PrintTime;
			entity.Status = source.CalculateOrderItemStatus();
			entity.Deleted = source.IsDeleted();
			entity.DeletionMethod = this.CreateFrom(source.DeletionMethod);
			entity.Waiter = this.CreateFrom(source.Waiter);
			
			return entity;
		}

		/// <summary>
		/// Periods need no order or discounts: their price and cost come straight from orderPrices,
		/// and no result sum or tax is computed here.
		/// </summary>
		internal IOrderServiceItemPeriod CreateFrom(IRateScheduleEntry source, IOrderPrices orderPrices)
		{
			if (source == null) return null;
			
			Entity result;
			// A cached entity under this Id is assumed to be a period; otherwise the cast throws.
			if (this.cache.TryGetValue(source.Id, out result))
				return (IOrderServiceItemPeriod)result;
			
			var entity = new OrderServiceItemPeriod(source.Id);
			this.cache.Add(entity.Id, entity);
			entity.Service = this.CreateFrom(source.Dish);
			entity.ServiceCustomName = source.DishCustomName;
			entity.Price = orderPrices[source].Price;
			entity.Cost = orderPrices[source].Cost;
			// Elapsed time is copied as given by the source entry.
			entity.ElapsedTime = source.ElapsedTime;
			
			return entity;
		}
	}
}
