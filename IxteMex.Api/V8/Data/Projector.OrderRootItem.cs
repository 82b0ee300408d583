/*
 * Converts one root order item from the cash server's order model into its API counterpart,
 * picking a product, a compound item or a time-paid service by the source's runtime type. Nested
 * entities are built through other CreateFrom overloads of the same projector, which share a cache
 * keyed by entity id, so an item already projected is returned as it is. Prices, discounts and
 * taxes come from the order-wide collections passed in and are handed on to nested modifiers and
 * components, so they must all belong to the same order.
 */
extern alias IxteMexApiV8;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Api.V8.Extensions;
using Brarovo.CashServer.Services.Data.Discounts;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMex.Api.V8.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.View;

namespace IxteMex.Api.V8.Data {
	internal sealed partial class Projector {
		internal IOrderRootItem CreateFrom(IRootOrderItem source, IBaseOrderEntity sourceOrder,
			IOrderPrices orderPrices,
			IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderDiscounts,
			IOrderTaxes orderTaxes) {
			if (source == null)
				return null;

			Entity dest;
			// A hit returns the earlier projection, and it is cast to IOrderRootItem, so a cached
			// entity under this id that is not a root item would throw InvalidCastException.
			if (this.cache.TryGetValue(source.Id, out dest)) {
				return (IOrderRootItem) dest;
			}

			if (source is IProductOrderItem) {
				var orderProductItem = (IProductOrderItem) source;
				var orderProduct = new OrderProductItem(orderProductItem.Id);
				// The item is cached before its children are projected, so a nested reference back
				// to this id finds the partly built object instead of recursing again. Add throws
				// on a duplicate key, which the lookup above rules out for this id.
				this.cache.Add(orderProduct.Id, orderProduct);
				orderProduct.Product = this.CreateFrom(orderProductItem.Dish);
				orderProduct.ProductCustomName = orderProductItem.DishCustomName;
				// Price and Cost both come from this item's own entry in the order-wide price
				// table.
				orderProduct.Price = orderPrices[orderProductItem].Price;
				orderProduct.Cost = orderPrices[orderProductItem].Cost;
				orderProduct.OpenPrice = orderProductItem.OpenPrice;
				// True when either source is set: with no predefined price and a null open price
				// it is false; with either one present it is true.
				orderProduct.IsPricePredefined = orderProductItem.PredefinedPrice.HasValue || orderProductItem.OpenPrice != null;
				orderProduct.CommodityMark = orderProductItem.CommodityMark?.MarkBarcode;
				// The result sum takes the whole order, its discounts and its taxes, not just this
				// item's price.
				orderProduct.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices,
					orderDiscounts, orderTaxes);
				orderProduct.TaxPercent = orderTaxes[orderProductItem].TaxCategory?.VatPercent;
				// Chosen modifiers carry prices and taxes, so they get the order-wide arguments;
				// the fixed modifier lists below are projected from the item alone.
				orderProduct.AssignedModifiers =
					orderProductItem.ChoiceBindingEntries.Select(
							(item) => this.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts, orderTaxes))
						.ToList();
				orderProduct.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers
					.Select((item) => this.CreateFrom(item)).ToList();
				orderProduct.AvailableGroupModifiers =
					orderProductItem.FixedGroupModifiers.Select((item) => this.CreateFrom(item)).ToList();
				orderProduct.Amount = orderProductItem.GetAmount();
				orderProduct.CookingStartTime = orderProductItem.CookingStartTime;
				orderProduct.CookingFinishTime = orderProductItem.CookingFinishTime;
				orderProduct.CookingTime = orderProductItem.CookingRequiredTime;
				orderProduct.ServeTime = orderProductItem.ServeTime;
				orderProduct.Comment = this.CreateFrom(orderProductItem.Comment);
				// The enum is converted by its numeric value, so both course enums must keep
				// matching values.
				orderProduct.Course = (OrderItemCourse) orderProductItem.Course;
				orderProduct.Size = this.CreateFrom(orderProductItem.ProductSize);
				orderProduct.Kitchen = this.CreateFrom(orderProductItem.CookingPlace);
				// Single throws unless exactly one guest of the order has this item's GuestId.
				orderProduct.Guest = this.CreateFrom(sourceOrder.Guests.Single(
					(guest) => guest.Id == orderProductItem.GuestId));
				orderProduct.PrintTime = orderProductItem.PrintTime;
				orderProduct.Status = orderProductItem.CalculateOrderItemStatus();
				orderProduct.Deleted = orderProductItem.IsDeleted();
				orderProduct.DeletionMethod = this.CreateFrom(orderProductItem.DeletionMethod);
				orderProduct.Waiter = this.CreateFrom(orderProductItem.Waiter);
				return orderProduct;
			}

			if (source is ICompoundOrderItem) {
				var orderCompoundItem = (ICompoundOrderItem) source;
				var orderCompound = new OrderCompoundItem(orderCompoundItem.Id);
				// Cached before the components and modifiers below, for the same reason as in the
				// product branch.
				this.cache.Add(orderCompound.Id, orderCompound);
				orderCompound.Template = this.CreateFrom(orderCompoundItem.ModifierSchema);
				// Each component is projected with the same order-wide prices, discounts and taxes
				// as the compound item itself.
				orderCompound.PrimaryComponent = this.CreateFrom(orderCompoundItem.PrimaryComponent, sourceOrder, orderPrices, orderDiscounts, orderTaxes);
				orderCompound.SecondaryComponent = this.CreateFrom(orderCompoundItem.SecondaryComponent, sourceOrder, orderPrices, orderDiscounts, orderTaxes);
				orderCompound.CommonModifiers = orderCompoundItem.CommonModifiers.Select((item) =>
					this.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
				orderCompound.AvailableCommonSimpleModifiers =
					orderCompoundItem.FixedCommonSimpleModifiers.Select((item) => this.CreateFrom(item)).ToList();
				orderCompound.AvailableCommonGroupModifiers =
					orderCompoundItem.FixedCommonGroupModifiers.Select((item) => this.CreateFrom(item)).ToList();
				orderCompound.AvailableComponentSimpleModifiers =
					orderCompoundItem.FixedSplittableSimpleModifiers.Select((item) => this.CreateFrom(item)).ToList();
				orderCompound.AvailableComponentGroupModifiers =
					orderCompoundItem.FixedSplittableGroupModifiers.Select((item) => this.CreateFrom(item)).ToList();
				orderCompound.Amount = CompoundOrderItemExtensions.GetAmount(orderCompoundItem);
				orderCompound.CookingStartTime = orderCompoundItem.CookingStartTime;
				orderCompound.CookingFinishTime = orderCompoundItem.CookingFinishTime;
				orderCompound.CookingTime = orderCompoundItem.CookingRequiredTime;
				orderCompound.ServeTime = orderCompoundItem.ServeTime;
				orderCompound.Comment = this.CreateFrom(orderCompoundItem.Comment);
				orderCompound.Course = (OrderItemCourse) orderCompoundItem.Course;
				orderCompound.Size = this.CreateFrom(orderCompoundItem.ProductSize);
				orderCompound.Kitchen = this.CreateFrom(orderCompoundItem.CookingPlace);
				orderCompound.Guest = this.CreateFrom(sourceOrder.Guests.Single(
					(guest) => guest.Id == orderCompoundItem.GuestId));
				orderCompound.PrintTime = orderCompoundItem.PrintTime;
				orderCompound.Status = orderCompoundItem.CalculateOrderItemStatus();
				orderCompound.Deleted = orderCompoundItem.IsDeleted();
				orderCompound.DeletionMethod = this.CreateFrom(orderCompoundItem.DeletionMethod);
				orderCompound.Waiter = this.CreateFrom(orderCompoundItem.Waiter);
				return orderCompound;
			}

			// Any source that is neither a product nor a compound item is cast straight to a
			// time-paid service, so any other type throws InvalidCastException here.
			var orderServiceItem = (ITimePayServiceOrderItem) source;
			var orderService = new OrderServiceItem(orderServiceItem.Id);
			this.cache.Add(orderService.Id, orderService);
			orderService.Service = this.CreateFrom(orderServiceItem.Dish);
			orderService.ServiceCustomName = orderServiceItem.DishCustomName;
			// Price is the rate for one duration step. Cost is computed together with the item's
			// children, while RemainingLimitCost is read from the service's own price-table entry
			// only.
			orderService.Price = orderServiceItem.GetPricePerDurationStep(orderPrices);
			orderService.Cost = orderServiceItem.CalculateCostWithChildren(orderPrices);
			orderService.RemainingLimitCost = orderPrices[orderServiceItem].Cost;
			orderService.ResultSum =
				orderServiceItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts,
					orderTaxes);
			orderService.TaxPercent = orderTaxes[orderServiceItem].TaxCategory?.VatPercent;
			orderService.TimeLimit = orderServiceItem.TimeLimit;
			orderService.IsStarted = orderServiceItem.IsStarted();
			orderService.RateSchedule = orderServiceItem.RateSchedule.ToApi(this);
			// Each rate schedule entry becomes a period, priced from the same order-wide price
			// table.
			orderService.Periods = orderServiceItem.RateScheduleEntries.Select(
				(item) => this.CreateFrom(item, orderPrices)).ToList();
			orderService.Kitchen = this.CreateFrom(orderServiceItem.CookingPlace);
			// As for the other item kinds, exactly one guest of the order must match this
			// service's GuestId, or Single throws.
			orderService.Guest = this.CreateFrom(sourceOrder.Guests.Single(
				(guest) => guest.Id == orderServiceItem.GuestId));
			orderService.PrintTime = orderServiceItem.PrintTime;
			orderService.Status = orderServiceItem.CalculateOrderItemStatus();
			orderService.Deleted = orderServiceItem.IsDeleted();
			orderService.DeletionMethod = this.CreateFrom(orderServiceItem.DeletionMethod);
			orderService.Waiter = this.CreateFrom(orderServiceItem.Waiter);
			return orderService;
		}

	}
}
