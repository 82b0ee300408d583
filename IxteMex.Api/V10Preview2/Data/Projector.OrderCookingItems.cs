/*
 * Converts cash-server cooking order items into V10 API order item objects, filling each field
 * from the item itself and from the order's prices, discounts and taxes. Both overloads first look
 * up the item's Id in the shared cache, and they register the new object there before filling it,
 * so a nested conversion that reaches the same Id gets that one instance back. The cooking-item
 * overload uses the product form when the source is an IProductOrderItem and otherwise treats it
 * as an ICompoundOrderItem. Modifiers and components are converted with the parent item's size
 * passed along.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;

namespace IxteMex.Api.V10Preview2.Data
{
    using IxteMexApiV10::IxteMex.Api;
	using System.Linq;

	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.Data.Discounts;
	using Brarovo.CashServer.Services.Data.Orders;
	using Brarovo.CashServer.Services.Data.PriceList;
	using Brarovo.CashServer.Services.Extensions;
	using IxteMex.Api.V10Preview2.Extensions;

	internal sealed partial class Projector
	{
		internal IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCookingItem CreateFrom(
			ICookingOrderItem source,
			IBaseOrderEntity sourceOrder,
			IOrderPrices orderPrices,
			IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts,
			IOrderTaxes orderTaxes)
		{
			// A null source yields null, so callers can map optional items without checking first.
			if (source == null)
			{
				return null;
			}

			// An item already converted in this projector is returned from the cache as is, cast
			// to the cooking-item interface, with no field filled again.
			if (this.cache.TryGetValue(source.Id, out IxteMex.Api.Data.Entity presentation))
			{
				return (IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCookingItem)presentation;
			}

			var orderProductItem = source as IProductOrderItem;
			if (orderProductItem != null)
			{
				var converted = new V10Preview2.Data.Orders.OrderProductItem(orderProductItem.Id);
				// The object is cached before its fields are set. Any nested CreateFrom that
				// resolves this same Id while the fields below are filled gets this partly filled
				// object instead of building a second one.
				this.cache.Add(converted.Id, converted);

				converted.Product = this.CreateFrom(orderProductItem.Dish);
				converted.ProductCustomName = orderProductItem.DishCustomName;
				// Price and Cost both come from the item's entry in orderPrices, looked up by the
				// item itself.
				converted.Price = orderPrices[orderProductItem].Price;
				converted.Cost = orderPrices[orderProductItem].Cost;
				converted.OpenPrice = orderProductItem.OpenPrice;
				// True when either price is set. For example, PredefinedPrice null and OpenPrice 5
				// gives true; both null gives false.
				converted.IsPricePredefined = (orderProductItem.PredefinedPrice ?? orderProductItem.OpenPrice) != null;
				converted.CommodityMark = orderProductItem.CommodityMark?.MarkBarcode;
				converted.Codes = orderProductItem.CodesConvertToApi();
				// ResultSum is computed from the whole order context (order, prices, discounts and
				// taxes), not from this item alone.
				converted.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
				converted.TaxPercent = orderTaxes[orderProductItem].TaxCategory?.VatPercent;
				converted.VatSum = orderTaxes[orderProductItem].VatSum?.Total;
				// The null-conditional chain stops early, so when LocalTaxes or GetTaxes() is null
				// the result is null rather than an empty list.
				converted.LocalTaxes = orderTaxes[orderProductItem].LocalTaxes?.GetTaxes()?.Select(this.CreateFrom).ToList();
				// Each assigned modifier is converted with this item's size from
				// TryGetOrderItemSize, so the modifier is projected in the parent's size context.
				converted.AssignedModifiers = orderProductItem.ChoiceBindingEntries.Select(x => this.CreateFrom(x, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
				converted.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers.Select(this.CreateFrom).ToList();
				converted.AvailableGroupModifiers = orderProductItem.FixedGroupModifiers.Select(this.CreateFrom).ToList();
				converted.FoodValue = orderProductItem.Dish.TryGetFoodValue(source.TryGetOrderItemSize(), false).ToApiFoodValue();
				converted.Amount = orderProductItem.GetAmount();
				converted.CookingStartTime = orderProductItem.CookingStartTime;
				converted.CookingFinishTime = orderProductItem.CookingFinishTime;
				converted.CookingTime = orderProductItem.CookingRequiredTime;
				converted.ServeTime = orderProductItem.ServeTime;
				converted.Comment = this.CreateFrom(orderProductItem.Comment);
				converted.Course = (IxteMexApiV10::IxteMex.Api.Data.Orders.OrderItemCourse)orderProductItem.Course;
				converted.Size = this.CreateFrom(orderProductItem.ProductSize);
				converted.Kitchen = this.CreateFrom(orderProductItem.CookingPlace);
				// Single throws if the order has no guest, or more than one guest, with the item's
				// GuestId.
				converted.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderProductItem.GuestId));
				converted.PrintTime = orderProductItem.PrintTime;
				converted.Status = orderProductItem.CalculateOrderItemStatus();
				converted.Deleted = orderProductItem.IsDeleted();
				converted.DeletionMethod = this.CreateFrom(orderProductItem.DeletionMethod);
				converted.Waiter = this.CreateFrom(orderProductItem.Waiter);

				return converted;
			}

			// Any source that is not a product item is cast as a compound item. A source of
			// neither type throws InvalidCastException here.
			var orderCompoundItem = (ICompoundOrderItem)source;

			{
				var converted = new V10Preview2.Data.Orders.OrderCompoundItem(orderCompoundItem.Id);
				// The compound item is cached before its components are converted, for the same
				// reason as the product item.
				this.cache.Add(converted.Id, converted);

				converted.Template = this.CreateFrom(orderCompoundItem.ModifierSchema);
				// The primary and secondary components, and the common modifiers below, all take
				// the compound item's size rather than a size of their own.
				converted.PrimaryComponent = this.CreateFrom(orderCompoundItem.PrimaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);
				converted.SecondaryComponent = this.CreateFrom(orderCompoundItem.SecondaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);
				converted.CommonModifiers = orderCompoundItem.CommonModifiers.Select(x => this.CreateFrom(x, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
				// The common lists are filled from the FixedCommon collections, and the component
				// lists from the FixedSplittable collections.
				converted.AvailableCommonSimpleModifiers = orderCompoundItem.FixedCommonSimpleModifiers.Select(this.CreateFrom).ToList();
				converted.AvailableCommonGroupModifiers = orderCompoundItem.FixedCommonGroupModifiers.Select(this.CreateFrom).ToList();
				converted.AvailableComponentSimpleModifiers = orderCompoundItem.FixedSplittableSimpleModifiers.Select(this.CreateFrom).ToList();
				converted.AvailableComponentGroupModifiers = orderCompoundItem.FixedSplittableGroupModifiers.Select(this.CreateFrom).ToList();
				converted.Amount = orderCompoundItem.GetAmount();
				converted.CookingStartTime = orderCompoundItem.CookingStartTime;
				converted.CookingFinishTime = orderCompoundItem.CookingFinishTime;
				converted.CookingTime = orderCompoundItem.CookingRequiredTime;
				converted.ServeTime = orderCompoundItem.ServeTime;
				converted.Comment = this.CreateFrom(orderCompoundItem.Comment);
				converted.Course = (IxteMexApiV10::IxteMex.Api.Data.Orders.OrderItemCourse)orderCompoundItem.Course;
				converted.Size = this.CreateFrom(orderCompoundItem.ProductSize);
				converted.Kitchen = this.CreateFrom(orderCompoundItem.CookingPlace);
				// The same single-guest rule applies: a missing GuestId match, or a duplicate
				// match, throws.
				converted.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderCompoundItem.GuestId));
				converted.PrintTime = orderCompoundItem.PrintTime;
				converted.Status = orderCompoundItem.CalculateOrderItemStatus();
				converted.Deleted = orderCompoundItem.IsDeleted();
				converted.DeletionMethod = this.CreateFrom(orderCompoundItem.DeletionMethod);
				converted.Waiter = this.CreateFrom(orderCompoundItem.Waiter);

				return converted;
			}
		}

		/// <summary>
		/// Performs the same conversion as the product branch of the cooking-item overload, for
		/// callers that already hold an IProductOrderItem. Both overloads use the same cache, so
		/// either one returns the instance the other built for the same Id.
		/// </summary>
		internal IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderProductItem CreateFrom(
			IProductOrderItem source,
			IBaseOrderEntity sourceOrder,
			IOrderPrices orderPrices,
			IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts,
			IOrderTaxes orderTaxes)
		{
			if (source == null)
			{
				return null;
			}

			if (this.cache.TryGetValue(source.Id, out IxteMex.Api.Data.Entity presentation))
			{
				return (IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderProductItem)presentation;
			}

			{
				var orderProductItem = source;
				var converted = new V10Preview2.Data.Orders.OrderProductItem(orderProductItem.Id);
				// The item is registered before filling, so nested conversions that reach this Id
				// reuse the partly filled object.
				this.cache.Add(converted.Id, converted);

				converted.Product = this.CreateFrom(orderProductItem.Dish);
				converted.ProductCustomName = orderProductItem.DishCustomName;
				converted.Price = orderPrices[orderProductItem].Price;
				converted.Cost = orderPrices[orderProductItem].Cost;
				converted.OpenPrice = orderProductItem.OpenPrice;
				converted.IsPricePredefined = (orderProductItem.PredefinedPrice ?? orderProductItem.OpenPrice) != null;
				converted.CommodityMark = orderProductItem.CommodityMark?.MarkBarcode;
				converted.Codes = orderProductItem.CodesConvertToApi();
				converted.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
				converted.TaxPercent = orderTaxes[orderProductItem].TaxCategory?.VatPercent;
				converted.VatSum = orderTaxes[orderProductItem].VatSum?.Total;
				// When LocalTaxes or GetTaxes() is null, LocalTaxes is left null rather than set
				// to an empty list.
				converted.LocalTaxes = orderTaxes[orderProductItem].LocalTaxes?.GetTaxes()?.Select(this.CreateFrom).ToList();
				converted.AssignedModifiers = orderProductItem.ChoiceBindingEntries.Select(x => this.CreateFrom(x, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
				converted.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers.Select(this.CreateFrom).ToList();
				converted.AvailableGroupModifiers = orderProductItem.FixedGroupModifiers.Select(this.CreateFrom).ToList();
				// The food value is read from the dish for this item's size, and the false
				// argument is passed through unchanged.
				converted.FoodValue = orderProductItem.Dish.TryGetFoodValue(source.TryGetOrderItemSize(), false).ToApiFoodValue();
				converted.Amount = orderProductItem.GetAmount();
				converted.CookingStartTime = orderProductItem.CookingStartTime;
				converted.CookingFinishTime = orderProductItem.CookingFinishTime;
				converted.CookingTime = orderProductItem.CookingRequiredTime;
				converted.ServeTime = orderProductItem.ServeTime;
				converted.Comment = this.CreateFrom(orderProductItem.Comment);
				converted.Course = (IxteMexApiV10::IxteMex.Api.Data.Orders.OrderItemCourse)orderProductItem.Course;
				converted.Size = this.CreateFrom(orderProductItem.ProductSize);
				converted.Kitchen = this.CreateFrom(orderProductItem.CookingPlace);
				// Single throws unless exactly one guest in the order has the item's GuestId.
				converted.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderProductItem.GuestId));
				converted.PrintTime = orderProductItem.PrintTime;
				converted.Status = orderProductItem.CalculateOrderItemStatus();
				converted.Deleted = orderProductItem.IsDeleted();
				converted.DeletionMethod = this.CreateFrom(orderProductItem.DeletionMethod);
				converted.Waiter = this.CreateFrom(orderProductItem.Waiter);

				return converted;
			}
		}
	}
}
