/*
 * Converts cash-server order entities (combos, card coupon and order info, and root order items)
 * into their API counterparts. Combo and root-item conversions share one cache keyed by source Id.
 * Each new result is added to the cache before its properties are filled, so a nested conversion
 * that reaches the same Id gets that same instance back instead of building another. Root items
 * are split by runtime type into product, compound and time-paid service items. Each branch reads
 * prices, taxes and discounts from the order-wide lookups passed in by the caller. Null input
 * gives null.
 */
using System.Collections.Generic;
using Brarovo.Framework.Common;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.View;
using IxteMex.Api.V10.Extensions;
using V10 = IxteMex.Api.V10.Data;
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data.Cooking;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.PaymentTypes;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Reserves;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.V10.Data.Orders;
using ICard51CouponInfo = Brarovo.CashServer.Services.Data.Orders.ICard51CouponInfo;
using ICard51OrderInfo = Brarovo.CashServer.Services.Data.Orders.ICard51OrderInfo;
using IOrderCombo = Brarovo.CashServer.Services.Data.Orders.IOrderCombo;
using Brarovo.CashServer.Services.Data.Entities;
using Brarovo.CashServer.Services.EntityBuilders.Loyalty;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;

namespace IxteMex.Api.V10.Data
{
	internal sealed partial class Projector
	{
		internal IxteMex.Api.Data.Orders.IOrderCombo CreateFrom(Brarovo.CashServer.Services.Data.Orders.IOrderCombo source)
		{
			if (source == null)
				return null;

			// The cache is keyed only by Id, so a hit returns whatever was stored under that Id,
			// cast to the combo type.
			if (cache.TryGetValue(source.Id, out var cachedEntity))
				return (IxteMex.Api.Data.Orders.IOrderCombo)cachedEntity;

			var sourceOrderCombo = source;

			var result = new OrderCombo(sourceOrderCombo.Id);

			// Registered before any property is copied, including the nested Size conversion, so a
			// re-entrant call with this Id sees this partly filled object.
			cache.Add(result.Id, result);

			result.SourceActionId = sourceOrderCombo.SourceActionId;

			result.ProgramId = sourceOrderCombo.ProgramId;

			result.Name = sourceOrderCombo.Name;

			result.Amount = sourceOrderCombo.Amount;

			result.Price = sourceOrderCombo.Price;

			result.GuestId = sourceOrderCombo.GuestId;

			// Re-keys the group map: each source key becomes a ComboGroupIdAndName built from its
			// GroupId and GroupName, and each value is kept as is.
			result.OrderRootItemsByGroups = sourceOrderCombo.OrderRootItemsByGroups.ToDictionary(k => new ComboGroupIdAndName(k.Key.GroupId, k.Key.GroupName), v => v.Value);

			result.Size = CreateFrom(sourceOrderCombo.Size);
			return result;
		}

		/// <summary>
		/// Not cached, so every call builds a new object from the three copied fields.
		/// </summary>
		internal IBraratroCard51CouponInfo CreateFrom(ICard51CouponInfo source)
		{
			if (source == null)
				return null;

			return new BraratroCard51CouponInfo
			{
				Series = source.Series,
				Number = source.Number,
				Applied = source.Applied
			};
		}

		internal IBraratroCard51OrderInfo CreateFrom(ICard51OrderInfo source)
		{
			if (source == null)
				return null;

			// Each coupon goes through the coupon overload above. The Cast turns the sequence into
			// a list of the API interface type.
			return new BraratroCard51OrderInfo
			{
				Coupons = source.Coupons.Select(CreateFrom).Cast<IBraratroCard51CouponInfo>().ToList(),

				AppliedManualConditions = source.AppliedManualConditions,

				HasFixedDiscounts = source.HasFixedDiscounts,

				DynamicDiscounts = source.DynamicDiscounts,
			};
		}

		/// <summary>
		/// The prices, discounts and taxes arguments cover the whole order and are indexed by item,
		/// so one set of lookups serves every item and nested modifier converted from this order.
		/// </summary>
		internal IOrderRootItem CreateFrom(
			Brarovo.CashServer.Services.Data.Orders.IRootOrderItem source,
			Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity sourceOrder,
			IOrderPrices orderPrices,
			IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts,
			IOrderTaxes orderTaxes)
		{
			if (source == null)
				return null;

			if (cache.TryGetValue(source.Id, out var cachedEntity))
				return (IOrderRootItem)cachedEntity;

			if (source is Brarovo.CashServer.Services.Data.Orders.IProductOrderItem orderProductItem)
			{
				var result = new OrderProductItem(orderProductItem.Id);

				cache.Add(result.Id, result);

				result.Product = CreateFrom(orderProductItem.Dish);
				result.ProductCustomName = orderProductItem.DishCustomName;
				// Price and Cost both come from the order-wide price entry for this item, not from
				// the item itself.
				result.Price = orderPrices[orderProductItem].Price;
				result.Cost = orderPrices[orderProductItem].Cost;
				result.OpenPrice = orderProductItem.OpenPrice;
				// True when either price is set. For example, an open price with no predefined
				// price still gives true.
				result.IsPricePredefined = orderProductItem.PredefinedPrice != null || orderProductItem.OpenPrice != null;
				// With no commodity mark, the barcode stays null.
				result.CommodityMark = orderProductItem.CommodityMark?.MarkBarcode;
				result.Codes = orderProductItem.CodesConvertToApi();
				result.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
				result.TaxPercent = orderTaxes[orderProductItem].TaxCategory?.VatPercent;
				result.VatSum = orderTaxes[orderProductItem].VatSum?.Total;
				// The null-conditional chain leaves LocalTaxes null when the tax entry has no
				// local taxes. Otherwise each tax is converted and collected.
				result.LocalTaxes = orderTaxes[orderProductItem].LocalTaxes?.GetTaxes()?.Select(CreateFrom).ToList();
				
				// Each chosen modifier is converted with the root item's size and the same
				// order-wide lookups, so its prices and taxes come from the same data as its
				// parent's.
				result.AssignedModifiers = orderProductItem.ChoiceBindingEntries.Select(item => CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder,
				orderPrices, orderDiscounts, orderTaxes)).ToList();

				result.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers.Select(CreateFrom).ToList();

				result.AvailableGroupModifiers = orderProductItem.FixedGroupModifiers.Select(CreateFrom).ToList();

				// Food value depends on the item's size, which is looked up again here rather than
				// reused from the modifier step.
				result.FoodValue = orderProductItem.Dish.TryGetFoodValue(source.TryGetOrderItemSize()).ToApiFoodValue();
				result.Amount = orderProductItem.GetAmount();

				result.CookingStartTime = orderProductItem.CookingStartTime;
				result.CookingFinishTime = orderProductItem.CookingFinishTime;
				result.CookingTime = orderProductItem.CookingRequiredTime;
				result.ServeTime = orderProductItem.ServeTime;
				result.Comment = CreateFrom(orderProductItem.Comment);
				result.Course = (OrderItemCourse)orderProductItem.Course;
				result.Size = CreateFrom(orderProductItem.ProductSize);
				result.Kitchen = CreateFrom(orderProductItem.CookingPlace);
				// Single throws unless exactly one guest in the order has this item's GuestId. The
				// item must therefore belong to a guest of sourceOrder.
				result.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderProductItem.GuestId));
				result.PrintTime = orderProductItem.PrintTime;
				result.Status = orderProductItem.CalculateOrderItemStatus();
				result.Deleted = orderProductItem.IsDeleted();
				result.DeletionMethod = CreateFrom(orderProductItem.DeletionMethod);
				result.Waiter = CreateFrom(orderProductItem.Waiter);
				return result;
			}

			// Compound items have no product or price fields of their own here. Their values live
			// in the two components and the common modifiers.
			if (source is Brarovo.CashServer.Services.Data.Orders.ICompoundOrderItem orderCompoundItem)
			{
				var result = new OrderCompoundItem(orderCompoundItem.Id);

				cache.Add(result.Id, result);

				result.Template = CreateFrom(orderCompoundItem.ModifierSchema);
				// Both components and the common modifiers are converted with the compound item's
				// own size and the order-wide lookups.
				result.PrimaryComponent = CreateFrom(orderCompoundItem.PrimaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);
				result.SecondaryComponent = CreateFrom(orderCompoundItem.SecondaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);
				result.CommonModifiers = orderCompoundItem.CommonModifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder,
				orderPrices, orderDiscounts, orderTaxes)).ToList();
				// The available lists come from the fixed modifier sets: common ones for the whole
				// item and splittable ones per component.
				result.AvailableCommonSimpleModifiers = orderCompoundItem.FixedCommonSimpleModifiers.Select(CreateFrom).ToList();

				result.AvailableCommonGroupModifiers = orderCompoundItem.FixedCommonGroupModifiers.Select(CreateFrom).ToList();

				result.AvailableComponentSimpleModifiers = orderCompoundItem.FixedSplittableSimpleModifiers.Select(CreateFrom).ToList();

				result.AvailableComponentGroupModifiers = orderCompoundItem.FixedSplittableGroupModifiers.Select(CreateFrom).ToList();

				result.Amount = orderCompoundItem.GetAmount();
				result.CookingStartTime = orderCompoundItem.CookingStartTime;
				result.CookingFinishTime = orderCompoundItem.CookingFinishTime;
				result.CookingTime = orderCompoundItem.CookingRequiredTime;
				result.ServeTime = orderCompoundItem.ServeTime;
				result.Comment = CreateFrom(orderCompoundItem.Comment);
				result.Course = (OrderItemCourse)orderCompoundItem.Course;
				result.Size = CreateFrom(orderCompoundItem.ProductSize);
				result.Kitchen = CreateFrom(orderCompoundItem.CookingPlace);
				result.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderCompoundItem.GuestId));
				result.PrintTime = orderCompoundItem.PrintTime;
				result.Status = orderCompoundItem.CalculateOrderItemStatus();
				result.Deleted = orderCompoundItem.IsDeleted();
				result.DeletionMethod = CreateFrom(orderCompoundItem.DeletionMethod);
				result.Waiter = CreateFrom(orderCompoundItem.Waiter);
				return result;
			}

			// Any source that is neither product nor compound is cast to the time-paid service
			// type. Another type makes this cast throw InvalidCastException.
			var orderServiceItem = (Brarovo.CashServer.Services.Data.Orders.ITimePayServiceOrderItem)source;
			var service = new OrderServiceItem(orderServiceItem.Id);

			cache.Add(service.Id, service);

			service.Service = CreateFrom(orderServiceItem.Dish);
			service.ServiceCustomName = orderServiceItem.DishCustomName;
			// Three values are taken differently. Price comes from the per-duration-step helper.
			// Cost comes from the helper that also counts child items. RemainingLimitCost is the
			// item's own Cost entry in orderPrices.
			service.Price = orderServiceItem.GetPricePerDurationStep(orderPrices);
            service.Cost = orderServiceItem.CalculateCostWithChildren(orderPrices);
			service.RemainingLimitCost = orderPrices[orderServiceItem].Cost;
			service.ResultSum = orderServiceItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
			service.TaxPercent = orderTaxes[orderServiceItem].TaxCategory?.VatPercent;
			service.VatSum = orderTaxes[orderServiceItem].VatSum?.Total;
			service.LocalTaxes = orderTaxes[orderServiceItem].LocalTaxes?.GetTaxes()?.Select(CreateFrom).ToList();
			service.TimeLimit = orderServiceItem.TimeLimit;
			service.IsStarted = orderServiceItem.IsStarted();
			// The schedule extension is given this projector, so it can build API objects through
			// the same instance.
			service.RateSchedule = orderServiceItem.RateSchedule.ToApi(this);
			// Each rate schedule entry is converted with the order's price lookup.
			service.Periods = orderServiceItem.RateScheduleEntries.Select(item => CreateFrom(item, orderPrices)).ToList();
			service.Kitchen = CreateFrom(orderServiceItem.CookingPlace);
			// The same single-guest rule as the other branches applies. A missing or duplicated
			// guest Id throws.
			service.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderServiceItem.GuestId));
			service.PrintTime = orderServiceItem.PrintTime;
			service.Status = orderServiceItem.CalculateOrderItemStatus();
			service.Deleted = orderServiceItem.IsDeleted();
			service.DeletionMethod = CreateFrom(orderServiceItem.DeletionMethod);
			service.Waiter = CreateFrom(orderServiceItem.Waiter);

			return service;
		}
	}
}
