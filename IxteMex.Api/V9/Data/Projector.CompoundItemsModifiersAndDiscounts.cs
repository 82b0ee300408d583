/*
 * Converts cash-server order data (rate schedule entries, compound items and their components,
 * modifiers, fixed modifier bindings, removed items and discounts) into API V9 objects. Builders
 * for entries with an Id check the shared cache first. They register the new target in the cache
 * before filling its properties, so a later or nested request for the same Id returns that same
 * instance. Price, cost, tax and result sum come from the order-level price, tax and discount
 * collections. These are handed down from a compound item to its components and modifiers,
 * together with the item's size. Fixed bindings, removed items and discounts are built anew on
 * every call, without the cache.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV9::IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMex.Api.V9.Data.Kitchen;
using IxteMex.Api.V9.Data.Orders;
using IxteMex.Api.V9.Data.Payments;
using IxteMex.Api.V9.Data.Security;
using IxteMex.Api.V9.Extensions;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;
using IBaseOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrder;

namespace IxteMex.Api.V9.Data {
	/// <summary>
	/// Class for API objects construction.
	/// </summary>
	internal sealed partial class Projector {
		/// <summary>
		/// Builds a service period from a rate schedule entry; its price and cost are read from the
		/// order price table indexed by this entry, not from the entry itself.
		/// </summary>
		internal IOrderServiceItemPeriod CreateFrom(IRateScheduleEntry source, IOrderPrices orderPrices) {
			if (source == null) {
				return null;
			}

			// The cache is keyed by source Id and shared by every cached builder, so the cast
			// assumes the object stored under this Id is of this kind; a different kind would make
			// the cast throw.
			if (cache.TryGetValue(source.Id, out var result)) {
				return (IOrderServiceItemPeriod)result;
			}

			var src = source;

			var target = new OrderServiceItemPeriod(src.Id);
			// Registering before the properties are filled lets any nested builder that reaches
			// the same Id get this partly built object instead of creating a second one.
			cache.Add(target.Id, target);

			target.Service = CreateFrom(src.Dish);
			target.ServiceCustomName = src.DishCustomName;
			target.Price = orderPrices[src].Price;
			target.Cost = orderPrices[src].Cost;
			target.ElapsedTime = src.ElapsedTime;

			return target;
		}

		/// <summary>
		/// Create <see cref="IOrderCompoundItem" />.
		/// </summary>
		/// <param name="source"><see cref="ICompoundOrderItem" />-object.</param>
		/// <param name="sourceOrder"><see cref="IBaseOrderEntity" />-object.</param>
		/// <param name="orderPrices">Order prices.</param>
		/// <param name="orderDiscounts">Collection of order discounts.</param>
		/// <param name="orderTaxes">Order taxes.</param>
		/// <returns><see cref="IOrderCompoundItem" />-object.</returns>
		internal IOrderCompoundItem CreateFrom(ICompoundOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes) {
			if (source == null) {
				return null;
			}

			if (cache.TryGetValue(source.Id, out var result)) {
				return (IOrderCompoundItem)result;
			}

			var src = source;

			var target = new OrderCompoundItem(src.Id);
			cache.Add(target.Id, target);

			target.Template = CreateFrom(src.ModifierSchema);

			// The same size from TryGetOrderItemSize is passed to both components and to every
			// common modifier, so their food values are computed for the compound item's size. A
			// missing secondary component returns null from the component builder.
			target.PrimaryComponent = CreateFrom(src.PrimaryComponent, src.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);
			target.SecondaryComponent = CreateFrom(src.SecondaryComponent, src.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes);

			target.CommonModifiers =
				src.CommonModifiers.Select(item => CreateFrom(item, src.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();

			// The method group picks the one-parameter overload for each binding type, so these
			// available-modifier lists hold fresh uncached objects.
			target.AvailableCommonSimpleModifiers = src.FixedCommonSimpleModifiers.Select(CreateFrom).ToList();
			target.AvailableCommonGroupModifiers = src.FixedCommonGroupModifiers.Select(CreateFrom).ToList();

			target.AvailableComponentSimpleModifiers = src.FixedSplittableSimpleModifiers.Select(CreateFrom).ToList();
			target.AvailableComponentGroupModifiers = src.FixedSplittableGroupModifiers.Select(CreateFrom).ToList();

			target.Amount = src.GetAmount();
			target.CookingStartTime = src.CookingStartTime;
			target.CookingFinishTime = src.CookingFinishTime;
			target.CookingTime = src.CookingRequiredTime;
			target.ServeTime = src.ServeTime;
			target.Comment = CreateFrom(src.Comment);
			// The course is converted by its underlying value, with no range check.
			target.Course = (OrderItemCourse)src.Course;
			target.Size = CreateFrom(src.ProductSize);
			target.Kitchen = CreateFrom(src.CookingPlace);
			// Single throws unless exactly one guest of the order has the item's GuestId, so the
			// item's guest must be present in sourceOrder.Guests.
			target.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == src.GuestId));

			target.PrintTime = src.PrintTime;

			target.Status = src.CalculateOrderItemStatus();
			target.Deleted = src.IsDeleted();
			target.DeletionMethod = CreateFrom(src.DeletionMethod);
			target.Waiter = CreateFrom(src.Waiter);

			return target;
		}

		/// <summary>
		/// Create <see cref="IOrderCompoundItemComponent" />.
		/// </summary>
		/// <param name="source"><see cref="ICompoundItemComponent" />-object.</param>
		/// <param name="size">Dish size.</param>
		/// <param name="sourceOrder"><see cref="IBaseOrderEntity" />-object.</param>
		/// <param name="orderPrices">Order prices.</param>
		/// <param name="orderDiscounts">Collection of order discounts.</param>
		/// <param name="orderTaxes">Order taxes.</param>
		/// <returns><see cref="IOrderCompoundItemComponent" />-object.</returns>
		internal IOrderCompoundItemComponent CreateFrom(ICompoundItemComponent source, IProductSize size, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes) {
			if (source == null) {
				return null;
			}

			if (cache.TryGetValue(source.Id, out var result)) {
				return (IOrderCompoundItemComponent)result;
			}

			var src = source;

			var target = new OrderCompoundItemComponent(src.Id);
			cache.Add(target.Id, target);

			target.Product = CreateFrom(src.Dish);
			target.ProductCustomName = src.DishCustomName;
			target.Price = orderPrices[src].Price;
			// IsPricePredefined only records whether a predefined price exists; Price itself still
			// comes from orderPrices.
			target.IsPricePredefined = src.PredefinedPrice != null;
			target.Cost = orderPrices[src].Cost;
			// The result sum is computed from the whole order together with its prices, discounts
			// and taxes.
			target.ResultSum = src.CalculateOrderItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
			// TaxPercent stays null when the tax entry for this component has no tax category.
			target.TaxPercent = orderTaxes[src].TaxCategory?.VatPercent;
			target.Modifiers =
				src.Modifiers.Select(item => CreateFrom(item, size, sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();

			// Components pass false as the second flag to TryGetFoodValue, while modifiers pass
			// true.
			target.FoodValue = src.Dish.TryGetFoodValue(size, false).ToApiFoodValue();

			return target;
		}

		/// <summary>
		/// Turns a fixed simple binding into an available modifier; Rank is exposed as MenuIndex,
		/// and the amount limits are copied unchanged.
		/// </summary>
		internal IFixedSimpleModifier CreateFrom(IFixedSimpleChoiceBinding source) {
			if (source == null) {
				return null;
			}

			return new FixedSimpleModifier {
				Product = CreateFrom(source.Product),
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				DefaultAmount = source.DefaultAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount,
				AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount,
				MenuIndex = source.Rank
			};
		}

		internal IFixedGroupModifier CreateFrom(IFixedGroupChoiceBinding source) {
			if (source == null) {
				return null;
			}

			// Child bindings are converted by the IFixedChildChoiceBinding overload, keeping their
			// order; the group's own limits apply to the group as a whole.
			return new FixedGroupModifier {
				ProductGroup = CreateFrom(source.ProductGroup),
				Items = source.ChildBindings.Select(CreateFrom).ToList(),
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount
			};
		}

		internal IFixedChildModifier CreateFrom(IFixedChildChoiceBinding source) {
			if (source == null) {
				return null;
			}

			return new FixedChildModifier {
				Product = CreateFrom(source.Product),
				DefaultAmount = source.DefaultAmount,
				HideIfDefaultAmount = source.HideIfDefaultAmount,
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount,
				AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount
			};
		}

		/// <summary>
		/// Builds an ordered modifier; size and the order-level collections come from the owning
		/// component or compound item.
		/// </summary>
		internal IOrderModifierItem CreateFrom(IChoiceBindingEntry source, IProductSize size, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes) {
			if (source == null) {
				return null;
			}

			if (cache.TryGetValue(source.Id, out var result)) {
				return (IOrderModifierItem)result;
			}

			var src = source;

			var target = new OrderModifierItem(src.Id);
			cache.Add(target.Id, target);

			target.Product = CreateFrom(src.Dish);
			target.ProductCustomName = src.DishCustomName;
			target.ProductGroup = CreateFrom(src.ParentGroupModifer);
			// Amount is taken from the entry, while PayableAmount comes from the price table, so
			// the two can differ.
			target.Amount = src.Amount;
			target.PayableAmount = orderPrices[src].PayableAmount;
			target.Price = orderPrices[src].Price;
			target.IsPricePredefined = src.PredefinedPrice != null;
			target.Cost = orderPrices[src].Cost;
			target.ResultSum = src.CalculateOrderItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
			target.TaxPercent = orderTaxes[src].TaxCategory?.VatPercent;
			target.Deleted = src.IsDeleted();
			target.DeletionMethod = CreateFrom(src.DeletionMethod);
			target.Kitchen = CreateFrom(src.GetCookingPlace());
			// IsSeparate is the negation of GetCookWithMainDish: a modifier cooked with the main
			// dish is not separate.
			target.IsSeparate = !src.GetCookWithMainDish();
			target.AmountIndependentOfParentAmount = src.IsAmountIndependentOfParentAmount();
			target.FoodValue = src.Dish.TryGetFoodValue(size, true).ToApiFoodValue();

			// CommodityMark is null when the entry carries no mark.
			target.CommodityMark = src.CommodityMark?.MarkBarcode;
			target.Codes = src.CodesConvertToApi();

			return target;
		}

		/// <summary>
		/// Builds a removed item from values stored on the source itself, including price, cost and
		/// tax percent, rather than from price or tax tables. RemovedOrderItemId is used as its Id,
		/// and it is not cached.
		/// </summary>
		internal IxteMexApiV9::IxteMex.Api.Data.Orders.IRemovedOrderItem CreateFrom(Brarovo.CashServer.Services.Data.Orders.IRemovedOrderItem source) {
			if (source == null) {
				return null;
			}

			return new RemovedOrderItem {
				Id = source.RemovedOrderItemId,
				Product = CreateFrom(source.Dish),
				ProductCustomName = source.DishCustomName,
				Price = source.Price,
				Amount = source.Amount,
				Cost = source.Cost,
				Waiter = CreateFrom(source.Waiter),
				TaxPercent = source.VatPercent,
				CookingPlaceType = CreateFrom(source.CookingPlaceType),
				CookingPlace = CreateFrom(source.CookingPlace),
				Comment = source.Comment,
				Size = CreateFrom(source.ProductSize),
				ParentId = source.ParentId
			};
		}

		/// <summary>
		/// The order is passed on so the discount payment item, if TryGetDiscountPaymentItem yields
		/// one, can be built against it.
		/// </summary>
		internal IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountItem CreateFrom(Brarovo.CashServer.Services.Data.Discounts.IDiscountItem source, IBaseOrder order) {
			if (source == null) {
				return null;
			}

			return new DiscountItem {
				DiscountType = CreateFrom(source.Type),
				IsSelectivelyApplied = source.IsSelectivelyApplied(),
				DiscountPaymentItem = CreateFrom(source.TryGetDiscountPaymentItem(), order)
			};
		}

		/// <summary>
		/// Wraps an applied discount; its total sum and the per-entry sums come from the source.
		/// DiscountSumByOrderItemId keeps only entries with non-zero sums.
		/// </summary>
		internal IxteMexApiV9::IxteMex.Api.Data.Orders.IAppliedDiscountItem CreateFrom(IAppliedDiscountItem source, IBaseOrder order) {
			if (source == null) {
				return null;
			}

			return new AppliedDiscountItem {
				Discount = CreateFrom(source.Discount, order),
				DiscountSum = source.GetDiscountSum(),
				DiscountSumByOrderItemId = source.GetNonZeroDiscountSumsByOrderEntry(),
				IsRounding = source.IsRoundDiscount()
			};
		}
	}
}
