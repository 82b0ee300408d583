/*
 * Projects order items that are being cooked into API order item entities: one CreateFrom overload
 * accepts any cooking item and builds either a product or a compound, and the other maps product
 * items only. Both overloads look up and register results in the shared cache keyed by the item
 * id, so an item reached again while the cache holds it yields the same entity. Prices, taxes and
 * discounts are not read from the item itself but from the order-wide collections passed in, which
 * are handed on to every nested modifier and component projection.
 */
namespace IxteMex.Api.V10.Data
{
	using System;
	using JetBrains.Annotations;
	using System.Collections.Generic;
	using System.Linq;

	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data.Discounts;
	using Brarovo.CashServer.Services.Data.Orders;
	using Brarovo.CashServer.Services.Data.PriceList;
	using Brarovo.CashServer.Services.Extensions;
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Data;
	using IxteMex.Api.Data;
	using IxteMex.Api.Data.Orders;
	using IxteMex.Api.Extensions;
	using IxteMex.Api.V10.Data.Orders;
	using IxteMex.Api.V10.Extensions;
	using IxteMex.Api.Exceptions;
	using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;
	using Entity = IxteMex.Api.Data.Entity;

	/// <summary>
	/// Orders projector.
	/// </summary>
	internal sealed partial class Projector
	{
		/// <summary>
		/// Create interface from source
		/// </summary>
		/// <param name="source">Source</param>
		/// <param name="sourceOrder">Source order</param>
		/// <param name="orderPrices">Order prices</param>
		/// <param name="orderTaxes">Order taxes</param>
		/// <param name="orderDiscounts">Order discounts</param>
		internal IOrderCookingItem CreateFrom(ICookingOrderItem source, IBaseOrderEntity sourceOrder, [NotNull] IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts,
			[NotNull] IOrderTaxes orderTaxes)
		{
			// A null item projects to null instead of throwing.
			if (source == null)
			{
				return null;
			}

			Entity result;
			// If any projection has already cached an entity under this id, it is returned as is;
			// the cast throws InvalidCastException if that entity is not a cooking item.
			if (this.cache.TryGetValue(source.Id, out result))
			{
				return (IOrderCookingItem) result;
			}

			// Product items are mapped here; any other source falls through to the compound branch
			// below.
			var orderProductItem = source as IProductOrderItem;
			if (orderProductItem != null)
			{
				var product = new OrderProductItem(orderProductItem.Id);
				// The entity is cached before its fields are filled, so a nested projection that
				// reaches this id again gets this same, partly filled instance instead of
				// recursing.
				this.cache.Add(product.Id, product);

				product.Product = this.CreateFrom(orderProductItem.Dish);
				product.ProductCustomName = orderProductItem.DishCustomName;
				// Price and cost come from the order's price table indexed by this item, not from
				// the dish, so they reflect the prices in effect for this order.
				product.Price = orderPrices[orderProductItem].Price;
				product.Cost = orderPrices[orderProductItem].Cost;
				product.OpenPrice = orderProductItem.OpenPrice;
				// The price counts as predefined when either a predefined price or an open price
				// is set; with neither, it is false.
				product.IsPricePredefined = orderProductItem.PredefinedPrice != null || orderProductItem.OpenPrice != null;
				product.CommodityMark = orderProductItem.CommodityMark?.MarkBarcode;
				product.Codes = orderProductItem.CodesConvertToApi();
				// The result sum is worked out over the whole order's prices, discounts and taxes,
				// so it can differ from the price above once discounts or taxes apply.
				product.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
				product.TaxPercent = orderTaxes[orderProductItem].TaxCategory?.VatPercent;
				product.VatSum = orderTaxes[orderProductItem].VatSum?.Total;
				// Null-conditional steps leave LocalTaxes null, rather than an empty list, when
				// the tax entry has no local taxes.
				product.LocalTaxes = orderTaxes[orderProductItem].LocalTaxes?.GetTaxes()?.Select(this.CreateFrom).ToList();
				// Each assigned modifier is projected with the item's size, if any, so
				// size-dependent modifier data matches the item; the same order-wide tables are
				// passed down.
				product.AssignedModifiers = orderProductItem.ChoiceBindingEntries.Select(item =>
					this.CreateFrom(item, orderProductItem.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
				product.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers.Select(this.CreateFrom).ToList();
				product.AvailableGroupModifiers = orderProductItem.FixedGroupModifiers.Select(this.CreateFrom).ToList();
				// Food value is looked up on the dish for the item's size and then converted to
				// the API form.
				product.FoodValue = orderProductItem.Dish.TryGetFoodValue(orderProductItem.TryGetOrderItemSize()).ToApiFoodValue();
				product.Amount = orderProductItem.GetAmount();
				product.CookingStartTime = orderProductItem.CookingStartTime;
				product.CookingFinishTime = orderProductItem.CookingFinishTime;
				product.CookingTime = orderProductItem.CookingRequiredTime;
				product.ServeTime = orderProductItem.ServeTime;
				product.Comment = this.CreateFrom(orderProductItem.Comment);
				// The enum cast keeps the numeric value and does not check that it is a defined
				// OrderItemCourse member.
				product.Course = (OrderItemCourse) orderProductItem.Course;
				product.Size = this.CreateFrom(orderProductItem.ProductSize);
				product.Kitchen = this.CreateFrom(orderProductItem.CookingPlace);
				// Single throws if no guest, or more than one guest, in the order has the item's
				// guest id, so every item must belong to exactly one guest of sourceOrder.
				product.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderProductItem.GuestId));
				product.PrintTime = orderProductItem.PrintTime;
				// Status and the deleted flag are computed from the item's state rather than
				// copied from a stored field.
				product.Status = orderProductItem.CalculateOrderItemStatus();
				product.Deleted = orderProductItem.IsDeleted();
				product.DeletionMethod = this.CreateFrom(orderProductItem.DeletionMethod);
				product.Waiter = this.CreateFrom(orderProductItem.Waiter);
				return product;
			}

			// This direct cast throws InvalidCastException for any source that is neither a
			// product nor a compound item.
			var orderCompoundItem = (ICompoundOrderItem) source;
			var compound = new OrderCompoundItem(orderCompoundItem.Id);
			// As with products, the compound is cached before its components are projected, so
			// references back to it resolve to this instance.
			this.cache.Add(compound.Id, compound);

			compound.Template = this.CreateFrom(orderCompoundItem.ModifierSchema);
			// Both components are projected with the compound's own size, not their own, so they
			// are priced and sized as parts of this compound; a missing secondary component yields
			// null through the null check in that overload.
			compound.PrimaryComponent = this.CreateFrom(orderCompoundItem.PrimaryComponent, orderCompoundItem.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);
			compound.SecondaryComponent = this.CreateFrom(orderCompoundItem.SecondaryComponent, orderCompoundItem.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);
			// Common modifiers apply to the whole compound and likewise receive the compound's
			// size and the order-wide tables.
			compound.CommonModifiers = orderCompoundItem.CommonModifiers
				.Select(item => this.CreateFrom(item, orderCompoundItem.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
			compound.AvailableCommonSimpleModifiers = orderCompoundItem.FixedCommonSimpleModifiers.Select(this.CreateFrom).ToList();
			compound.AvailableCommonGroupModifiers = orderCompoundItem.FixedCommonGroupModifiers.Select(this.CreateFrom).ToList();
			// The splittable fixed modifiers are exposed as the modifiers available per component,
			// separately from the common ones above.
			compound.AvailableComponentSimpleModifiers = orderCompoundItem.FixedSplittableSimpleModifiers.Select(this.CreateFrom).ToList();
			compound.AvailableComponentGroupModifiers = orderCompoundItem.FixedSplittableGroupModifiers.Select(this.CreateFrom).ToList();
			compound.Amount = orderCompoundItem.GetAmount();
			compound.CookingStartTime = orderCompoundItem.CookingStartTime;
			compound.CookingFinishTime = orderCompoundItem.CookingFinishTime;
			compound.CookingTime = orderCompoundItem.CookingRequiredTime;
			compound.ServeTime = orderCompoundItem.ServeTime;
			compound.Comment = this.CreateFrom(orderCompoundItem.Comment);
			compound.Course = (OrderItemCourse) orderCompoundItem.Course;
			compound.Size = this.CreateFrom(orderCompoundItem.ProductSize);
			compound.Kitchen = this.CreateFrom(orderCompoundItem.CookingPlace);
			// The same single-guest rule as for products applies: exactly one guest in the order
			// must match.
			compound.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderCompoundItem.GuestId));
			compound.PrintTime = orderCompoundItem.PrintTime;
			compound.Status = orderCompoundItem.CalculateOrderItemStatus();
			compound.Deleted = orderCompoundItem.IsDeleted();
			compound.DeletionMethod = this.CreateFrom(orderCompoundItem.DeletionMethod);
			compound.Waiter = this.CreateFrom(orderCompoundItem.Waiter);
			return compound;
		}

		/// <summary>
		/// Create interface from source
		/// </summary>
		/// <param name="source">Source</param>
		/// <param name="sourceOrder">Source order</param>
		/// <param name="orderPrices">Order prices</param>
		/// <param name="orderTaxes">Order taxes</param>
		/// <param name="orderDiscounts">Order discounts</param>
		internal IOrderProductItem CreateFrom(IProductOrderItem source, IBaseOrderEntity sourceOrder, [NotNull] IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts,
			[NotNull] IOrderTaxes orderTaxes)
		{
			// Null in, null out, matching the general overload above.
			if (source == null)
			{
				return null;
			}

			Entity result;
			// This overload shares the cache with the general one, so a product projected through
			// either returns the same entity; the cast throws if a different entity type is cached
			// under the id.
			if (this.cache.TryGetValue(source.Id, out result))
			{
				return (IOrderProductItem) result;
			}

			var orderProductItem = source;
			var product = new OrderProductItem(orderProductItem.Id);
			// Registering before filling in fields keeps recursive references to this item from
			// creating a second entity.
			this.cache.Add(product.Id, product);

			product.Product = this.CreateFrom(orderProductItem.Dish);
			product.ProductCustomName = orderProductItem.DishCustomName;
			product.Price = orderPrices[orderProductItem].Price;
			product.Cost = orderPrices[orderProductItem].Cost;
			product.OpenPrice = orderProductItem.OpenPrice;
			product.IsPricePredefined = orderProductItem.PredefinedPrice != null || orderProductItem.OpenPrice != null;
			product.CommodityMark = orderProductItem.CommodityMark?.MarkBarcode;
			product.Codes = orderProductItem.CodesConvertToApi();
			// The result sum depends on the whole order's prices, discounts and taxes.
			product.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
			product.TaxPercent = orderTaxes[orderProductItem].TaxCategory?.VatPercent;
			product.VatSum = orderTaxes[orderProductItem].VatSum?.Total;
			product.LocalTaxes = orderTaxes[orderProductItem].LocalTaxes?.GetTaxes()?.Select(this.CreateFrom).ToList();
			// Modifiers inherit the product's size, so size-specific modifier data lines up with
			// the product.
			product.AssignedModifiers = orderProductItem.ChoiceBindingEntries.Select(item =>
				this.CreateFrom(item, orderProductItem.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
			product.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers.Select(this.CreateFrom).ToList();
			product.AvailableGroupModifiers = orderProductItem.FixedGroupModifiers.Select(this.CreateFrom).ToList();
			product.FoodValue = orderProductItem.Dish.TryGetFoodValue(orderProductItem.TryGetOrderItemSize()).ToApiFoodValue();
			product.Amount = orderProductItem.GetAmount();
			product.CookingStartTime = orderProductItem.CookingStartTime;
			product.CookingFinishTime = orderProductItem.CookingFinishTime;
			product.CookingTime = orderProductItem.CookingRequiredTime;
			product.ServeTime = orderProductItem.ServeTime;
			product.Comment = this.CreateFrom(orderProductItem.Comment);
			product.Course = (OrderItemCourse) orderProductItem.Course;
			product.Size = this.CreateFrom(orderProductItem.ProductSize);
			product.Kitchen = this.CreateFrom(orderProductItem.CookingPlace);
			// Throws unless exactly one guest of sourceOrder has this item's guest id.
			product.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderProductItem.GuestId));
			product.PrintTime = orderProductItem.PrintTime;
			product.Status = orderProductItem.CalculateOrderItemStatus();
			product.Deleted = orderProductItem.IsDeleted();
			product.DeletionMethod = this.CreateFrom(orderProductItem.DeletionMethod);
			product.Waiter = this.CreateFrom(orderProductItem.Waiter);
			return product;
		}
	}
}
