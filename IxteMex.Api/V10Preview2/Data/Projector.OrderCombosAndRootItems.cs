/*
 * Converts cash-server order data into API-side objects: combos, card-51 coupon and order info,
 * and root order items. Combo and root-item conversions first look up the shared cache by source
 * Id. They register each new object there before filling its properties, so a later or nested
 * request for the same Id gets that same instance. Root items are dispatched by runtime type to
 * product, compound or time-paid service shapes. Prices, taxes and discounts come from the
 * order-wide lookups passed in with the item.
 */
extern alias IxteMexApiV10;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMex.Api.V10Preview2.Data.Orders;
using IxteMex.Api.V10Preview2.Extensions;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using CompoundOrderItem = IxteMex.Api.V10Preview2.Data.Orders.OrderCompoundItem;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;
using Entity = IxteMex.Api.Data.Entity;

namespace IxteMex.Api.V10Preview2.Data
{
    using IxteMexApiV10::IxteMex.Api;
	internal sealed partial class Projector
	{
		internal IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCombo CreateFrom(Brarovo.CashServer.Services.Data.Orders.IOrderCombo source)
		{
			if (source == null)
				return null;

			Entity cached;
			// A cached hit is returned unchanged; the cast throws InvalidCastException if the
			// entity stored under this Id is not a combo.
			if (cache.TryGetValue(source.Id, out cached))
				return (IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCombo)cached;

			var result = new Orders.OrderCombo(source.Id);
			// Registered before the properties are set, so conversions below that reach the same
			// Id find this object instead of building a second one.
			cache.Add(result.Id, result);

			result.SourceActionId = source.SourceActionId;
			result.ProgramId = source.ProgramId;
			result.Name = source.Name;
			result.Amount = source.Amount;
			result.Price = source.Price;
			result.GuestId = source.GuestId;
			// Re-keys the group map: each source key's GroupId and GroupName form an API
			// ComboGroupIdAndName key, and the values are kept as they are.
			result.OrderRootItemsByGroups = source.OrderRootItemsByGroups.ToDictionary(k => new IxteMexApiV10::IxteMex.Api.Data.Orders.ComboGroupIdAndName(k.Key.GroupId, k.Key.GroupName), v => v.Value);
			result.Size = CreateFrom(source.Size);

			return result;
		}

		/// <summary>
		/// Builds a new object on every call with no cache lookup, copying the three coupon fields.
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

			// Coupons go one by one through the coupon overload above; the other three values are
			// assigned directly from the source.
			return new BraratroCard51OrderInfo
			{
				Coupons = source.Coupons.Select(CreateFrom).ToList(),
				AppliedManualConditions = source.AppliedManualConditions,
				HasFixedDiscounts = source.HasFixedDiscounts,
				DynamicDiscounts = source.DynamicDiscounts
			};
		}

		/// <summary>
		/// Items already in the cache skip both the type checks and the price, tax and discount
		/// lookups.
		/// </summary>
		internal IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderRootItem CreateFrom(IRootOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
		{
			if (source == null)
				return null;

			Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderRootItem)cached;

			// Product is tested first, then compound; any other item is cast to
			// ITimePayServiceOrderItem in the last branch, which throws InvalidCastException if it
			// is none of the three.
			var orderProductItem = source as IProductOrderItem;

			if (orderProductItem != null)
			{
				var result = new OrderProductItem(orderProductItem.Id);
				cache.Add(result.Id, result);

				result.Product = CreateFrom(orderProductItem.Dish);
				result.ProductCustomName = orderProductItem.DishCustomName;
				// Price and Cost both come from the order-wide price lookup keyed by this item,
				// not from the item itself.
				result.Price = orderPrices[orderProductItem].Price;
				result.Cost = orderPrices[orderProductItem].Cost;
				result.OpenPrice = orderProductItem.OpenPrice;
				// True if either a predefined price or an open price is set; e.g. OpenPrice 150
				// with PredefinedPrice null gives true.
				result.IsPricePredefined = orderProductItem.PredefinedPrice != null || orderProductItem.OpenPrice != null;
				result.CommodityMark = orderProductItem.CommodityMark?.MarkBarcode;
				result.Codes = orderProductItem.CodesConvertToApi();
				result.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
				// Null-conditionals keep these null when the item has no tax category, no VAT sum
				// or no local taxes.
				result.TaxPercent = orderTaxes[orderProductItem].TaxCategory?.VatPercent;
				result.VatSum = orderTaxes[orderProductItem].VatSum?.Total;
				result.LocalTaxes = orderTaxes[orderProductItem].LocalTaxes?.GetTaxes()?.Select(CreateFrom).ToList();

				// Each bound modifier is converted with the root item's size and the same
				// order-wide prices, discounts and taxes.
				result.AssignedModifiers = orderProductItem.ChoiceBindingEntries.Select(item => CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
				result.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers.Select(CreateFrom).ToList();
				result.AvailableGroupModifiers = orderProductItem.FixedGroupModifiers.Select(CreateFrom).ToList();
				result.FoodValue = orderProductItem.Dish.TryGetFoodValue(source.TryGetOrderItemSize(), false).ToApiFoodValue();

				result.Amount = orderProductItem.GetAmount();
				result.CookingStartTime = orderProductItem.CookingStartTime;
				result.CookingFinishTime = orderProductItem.CookingFinishTime;
				result.CookingTime = orderProductItem.CookingRequiredTime;
				result.ServeTime = orderProductItem.ServeTime;
				result.Comment = CreateFrom(orderProductItem.Comment);
				// Numeric cast, so the source and API course enums must share underlying values.
				result.Course = (OrderItemCourse)orderProductItem.Course;
				result.Size = CreateFrom(orderProductItem.ProductSize);
				result.Kitchen = CreateFrom(source.CookingPlace);
				// Single throws unless exactly one order guest has this item's GuestId.
				result.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
				result.PrintTime = source.PrintTime;
				result.Status = source.CalculateOrderItemStatus();
				result.Deleted = source.IsDeleted();
				result.DeletionMethod = CreateFrom(source.DeletionMethod);
				result.Waiter = CreateFrom(source.Waiter);

				return result;
			}
			else
			{
				var orderCompoundItem = source as ICompoundOrderItem;

				if (orderCompoundItem != null)
				{
					var result = new CompoundOrderItem(orderCompoundItem.Id);
					cache.Add(result.Id, result);

					result.Template = CreateFrom(orderCompoundItem.ModifierSchema);
					// Both components take the root item's size, not a size of their own.
					result.PrimaryComponent =
						CreateFrom(orderCompoundItem.PrimaryComponent, source.TryGetOrderItemSize(), sourceOrder,
							orderPrices, orderDiscounts, orderTaxes);
					result.SecondaryComponent =
						CreateFrom(orderCompoundItem.SecondaryComponent, source.TryGetOrderItemSize(), sourceOrder,
							orderPrices, orderDiscounts, orderTaxes);

					// Common modifiers are converted like product modifiers. Fixed common and
					// splittable modifiers go to separate common and component lists.
					result.CommonModifiers = orderCompoundItem.CommonModifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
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
					result.Kitchen = CreateFrom(source.CookingPlace);
					result.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
					result.PrintTime = source.PrintTime;
					result.Status = source.CalculateOrderItemStatus();
					result.Deleted = source.IsDeleted();
					result.DeletionMethod = CreateFrom(source.DeletionMethod);
					result.Waiter = CreateFrom(source.Waiter);

					return result;
				}
				else
				{
					// Reaching this branch means the item is neither product nor compound, so a
					// direct cast is used.
					var orderServiceItem = (ITimePayServiceOrderItem)source;

					var result = new OrderServiceItem(orderServiceItem.Id);
					cache.Add(result.Id, result);

					result.Service = CreateFrom(orderServiceItem.Dish);
					result.ServiceCustomName = orderServiceItem.DishCustomName;
					
					// Price is per duration step and Cost includes child items, while
					// RemainingLimitCost is the item's own entry in the price lookup.
					result.Price = orderServiceItem.GetPricePerDurationStep(orderPrices);
					result.Cost = orderServiceItem.CalculateCostWithChildren(orderPrices);
					result.RemainingLimitCost = orderPrices[orderServiceItem].Cost;
					result.ResultSum = orderServiceItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
					result.TaxPercent = orderTaxes[orderServiceItem].TaxCategory?.VatPercent;
					result.VatSum = orderTaxes[orderServiceItem].VatSum?.Total;
					result.LocalTaxes = orderTaxes[orderServiceItem].LocalTaxes?.GetTaxes()?.Select(CreateFrom).ToList();
					
					result.TimeLimit = orderServiceItem.TimeLimit;
					result.IsStarted = orderServiceItem.IsStarted();
					// The projector itself is passed so the schedule conversion can use it.
					result.RateSchedule = orderServiceItem.RateSchedule.ToApi(this);
					// Each rate schedule entry is converted with the same order prices.
					result.Periods = orderServiceItem.RateScheduleEntries.Select(item => CreateFrom(item, orderPrices)).ToList();

					result.Kitchen = CreateFrom(source.CookingPlace);
					result.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
					result.PrintTime = source.PrintTime;
					result.Status = source.CalculateOrderItemStatus();
					result.Deleted = source.IsDeleted();
					// Deletion method and waiter are read through the service-item cast, unlike
					// the other two branches.
					result.DeletionMethod = CreateFrom(((ITimePayServiceOrderItem)source).DeletionMethod);
					result.Waiter = CreateFrom(((ITimePayServiceOrderItem)source).Waiter);

					return result;
				}
			}
		}
	}
}
