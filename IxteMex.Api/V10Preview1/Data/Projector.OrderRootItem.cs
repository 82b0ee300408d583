/*
 * Converts a cash-server root order item into its API model in one of three shapes: a product
 * item, a compound item built from two components plus shared modifiers, or a time-billed service
 * item. Each conversion first checks a projector-wide cache keyed by item id. It registers the new
 * object there before filling any field, so nested conversions that reach the same id get that
 * same instance. Prices, discounts and taxes come from whole-order lookups passed in by the
 * caller, and guests are resolved from the source order.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Cards;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Products;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMex.Api.V10Preview1.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;

// ReSharper disable TooManyArguments
namespace IxteMex.Api.V10Preview1.Data
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal sealed partial class Projector
	{
		/// <summary>
		/// orderPrices and orderTaxes are indexed by the item itself, so they need entries for it.
		/// sourceOrder must contain exactly one guest with the item's guest id, because Single
		/// throws when there are none or several.
		/// </summary>
		internal IOrderRootItem CreateFrom(IRootOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
		{
			// A missing item maps to a null result instead of an exception.
			if(source == null) {
				return null;
			}

			IxteMex.Api.Data.Entity entity;
			// A cache hit returns the earlier object, which must also be an IOrderRootItem or the
			// cast throws.
			if(cache.TryGetValue(source.Id, out entity)) {
				return (IOrderRootItem)entity;
			}

			if(source is IProductOrderItem orderProductItem)
			{
				var result = new V10Preview1.Data.Orders.OrderProductItem(orderProductItem.Id);
				// The item is cached before its fields are set, so nested CreateFrom calls that
				// come back to this id return this instance rather than building another.
				cache.Add(result.Id, result);
				result.Product = CreateFrom(orderProductItem.Dish);
				result.ProductCustomName = orderProductItem.DishCustomName;
				result.Price = orderPrices[orderProductItem].Price;
				result.Cost = orderPrices[orderProductItem].Cost;
				result.OpenPrice = orderProductItem.OpenPrice;
				// An item counts as predefined when it has either a predefined price or an open
				// price; with both absent this is false.
				result.IsPricePredefined = orderProductItem.PredefinedPrice != null || orderProductItem.OpenPrice.HasValue;
				result.CommodityMark = orderProductItem.CommodityMark?.MarkBarcode;
				result.Codes = orderProductItem.CodesConvertToApi();
				result.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
				result.TaxPercent = orderTaxes[orderProductItem].TaxCategory?.VatPercent;
				result.VatSum = orderTaxes[orderProductItem].VatSum?.Total;
				result.LocalTaxes = orderTaxes[orderProductItem].LocalTaxes?.GetTaxes()?.Select(CreateFrom).ToList();
				// Modifiers get the parent item's size, so their size-dependent data follows the
				// parent, and they share the same order-wide price, discount and tax lookups.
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
				// This is a plain numeric cast, so the API course values must stay aligned with
				// the source course values.
				result.Course = (OrderItemCourse)orderProductItem.Course;
				result.Size = CreateFrom(orderProductItem.ProductSize);
				result.Kitchen = CreateFrom(orderProductItem.CookingPlace);
				result.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderProductItem.GuestId));
				result.PrintTime = orderProductItem.PrintTime;
				result.Status = orderProductItem.CalculateOrderItemStatus();
				result.Deleted = orderProductItem.IsDeleted();
				result.DeletionMethod = CreateFrom(orderProductItem.DeletionMethod);
				result.Waiter = CreateFrom(orderProductItem.Waiter);
				return result;
			}
			// A compound item has no price, tax or result-sum fields of its own here; these are
			// carried by its components.
			if(source is ICompoundOrderItem orderCompoundItem) {
				var result = new V10Preview1.Data.Orders.OrderCompoundItem(orderCompoundItem.Id);
				cache.Add(result.Id, result);
				result.Template = CreateFrom(orderCompoundItem.ModifierSchema);
				// Both components, like the common modifiers, are converted with the compound
				// item's own size.
				result.PrimaryComponent = CreateFrom(orderCompoundItem.PrimaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);
				result.SecondaryComponent = CreateFrom(orderCompoundItem.SecondaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);
				result.CommonModifiers = orderCompoundItem.CommonModifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
				result.AvailableCommonSimpleModifiers = orderCompoundItem.FixedCommonSimpleModifiers.Select(CreateFrom).ToList();
				result.AvailableCommonGroupModifiers = orderCompoundItem.FixedCommonGroupModifiers.Select(CreateFrom).ToList();
				result.AvailableComponentSimpleModifiers = orderCompoundItem.FixedSplittableSimpleModifiers.Select(CreateFrom).ToList();
				result.AvailableComponentGroupModifiers = orderCompoundItem.FixedSplittableGroupModifiers.Select(CreateFrom).ToList();
				result.Amount = CompoundOrderItemExtensions.GetAmount(orderCompoundItem);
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
			{
				var orderServiceItem = (ITimePayServiceOrderItem)source;
				var result = new V10Preview1.Data.Orders.OrderServiceItem(orderServiceItem.Id);
				cache.Add(result.Id, result);
				result.Service = CreateFrom(orderServiceItem.Dish);
				result.ServiceCustomName = orderServiceItem.DishCustomName;
				// Price is the rate for one duration step, and Cost adds in the item's children.
				// RemainingLimitCost takes only this item's own cost entry from orderPrices.
				result.Price = orderServiceItem.GetPricePerDurationStep(orderPrices);
				result.Cost = orderServiceItem.CalculateCostWithChildren(orderPrices);
				result.RemainingLimitCost = orderPrices[orderServiceItem].Cost;
				result.ResultSum = orderServiceItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
				result.TaxPercent = orderTaxes[orderServiceItem].TaxCategory?.VatPercent;
				result.VatSum = orderTaxes[orderServiceItem].VatSum?.Total;
				result.LocalTaxes = orderTaxes[orderServiceItem].LocalTaxes?.GetTaxes()?.Select(CreateFrom).ToList();
				result.TimeLimit = orderServiceItem.TimeLimit;
				result.IsStarted = orderServiceItem.IsStarted();
				// The projector is passed along so the schedule conversion shares this cache.
				result.RateSchedule = orderServiceItem.RateSchedule.ToApi(this);
				// Each rate schedule entry is priced against the same order-wide price lookup.
				result.Periods = orderServiceItem.RateScheduleEntries.Select(item => CreateFrom(item, orderPrices)).ToList();
				result.Kitchen = CreateFrom(orderServiceItem.CookingPlace);
				result.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderServiceItem.GuestId));
				result.PrintTime = orderServiceItem.PrintTime;
				result.Status = orderServiceItem.CalculateOrderItemStatus();
				result.Deleted = orderServiceItem.IsDeleted();
				result.DeletionMethod = CreateFrom(orderServiceItem.DeletionMethod);
				result.Waiter = CreateFrom(orderServiceItem.Waiter);
				return result;
			}
		}
	}
}
