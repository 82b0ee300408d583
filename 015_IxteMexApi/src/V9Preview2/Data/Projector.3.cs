/*
 * Turns a server-side order line into its API form and picks the product, compound or time-priced
 * service shape from the item's runtime type. A shared cache keyed by item id lets repeat
 * conversions of one item return the same instance. Each new destination goes into that cache
 * before its fields and children are filled. Prices, costs and tax percent come from the
 * order-wide price table. Result sums are worked out against the source order and its applied
 * discounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxteMex.Api.Data.Guests;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.PriceLists;
using IxteMex.Api.Data.Views;
using IxteMex.Api.Data.Views.Structures;
using IxteMex.Api.Data.Visitor;
using IxteMex.Api.V9Preview2.Data;
using IxteMex.Api.V9Preview2.Data.Guests;
using IxteMex.Api.V9Preview2.Data.Orders;
using IxteMex.Api.V9Preview2.Data.PricesLists;
using IxteMex.Api.V9Preview2.Data.Taxes;
using IxteMex.Api.V9Preview2.Data.Transactions;
using IxteMex.Api.V9Preview2.Data.Views;
using IxteMex.Api.V9Preview2.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Clients;
using Brarovo.CashServer.Services.Data.Common;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Guests;
using Brarovo.CashServer.Services.Data.Notifications;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Views;
using Brarovo.CashServer.Services.Data.Views.Structures;
using Brarovo.CashServer.Services.Data.Visitor;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V9Preview2.Data {
	internal sealed partial class Projector {
		/// <summary>
		/// Returns null for a null source. It returns the cached object when the id was already
		/// converted, and the cast there assumes that entry is an order root item. Otherwise it
		/// builds exactly one of three shapes and returns it filled.
		/// </summary>
		internal IOrderRootItem CreateFrom(IRootOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts) {
			if (source is null) return null;
			if (cache.TryGetValue(source.Id, out var cachedInstance)) return (IOrderRootItem)cachedInstance;

			if (source is IProductOrderItem orderProductItem) {
				var destination = new OrderProductItem(orderProductItem.Id);
				// The instance is cached before any property is set. A lookup of the same id
				// through this method during the nested conversions below therefore gets this
				// object instead of building a second one.
				cache.Add(destination.Id, destination);

				destination.Product = CreateFrom(orderProductItem.Dish);
				destination.ProductCustomName = orderProductItem.DishCustomName;
				// The price table is indexed by the order item itself. Price and cost here are
				// what it holds for this line, not values recomputed from the dish.
				destination.Price = orderPrices[orderProductItem].Price;
				destination.Cost = orderPrices[orderProductItem].Cost;
				destination.OpenPrice = orderProductItem.OpenPrice;
				// True when either kind of fixed price exists. For example, an open price with no
				// predefined price still gives true.
				destination.IsPricePredefined = orderProductItem.PredefinedPrice != null || orderProductItem.OpenPrice != null;
				destination.CommodityMark = orderProductItem.CommodityMark?.MarkBarcode;
				// The result sum needs the whole source order and its discounts, not just this
				// line's price entry.
				destination.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderDiscounts, orderPrices);
				// A missing tax category leaves the tax percent null rather than zero.
				destination.TaxPercent = orderPrices[orderProductItem].TaxCategory?.VatPercent;
				// Each assigned modifier is converted with the parent item's size, order, prices
				// and discounts, so modifier pricing follows the size chosen for the product.
				destination.AssignedModifiers = orderProductItem.ChoiceBindingEntries.Select(item => CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts)).ToList();
				destination.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers.Select(item => CreateFrom(item)).ToList();
				destination.AvailableGroupModifiers = orderProductItem.FixedGroupModifiers.Select(item => CreateFrom(item)).ToList();
				// Food value is read from the dish at the item's size and then mapped to the API
				// type.
				destination.FoodValue = orderProductItem.Dish.TryGetFoodValue(source.TryGetOrderItemSize(), false).ToApiFoodValue();
				destination.Amount = orderProductItem.GetAmount();
				destination.CookingStartTime = orderProductItem.CookingStartTime;
				destination.CookingFinishTime = orderProductItem.CookingFinishTime;
				destination.CookingTime = orderProductItem.CookingRequiredTime;
				destination.ServeTime = orderProductItem.DeliverTime;
				destination.Comment = CreateFrom(orderProductItem.Comment);
				// The course is cast by numeric value, so both enums must keep matching numbers.
				destination.Course = (OrderItemCourse)orderProductItem.Course;
				destination.Size = CreateFrom(orderProductItem.ProductSize);
				destination.Kitchen = CreateFrom(orderProductItem.CookingPlace);
				// Single requires exactly one guest in the order with this item's guest id. No
				// match or several matches makes LINQ throw InvalidOperationException.
				destination.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderProductItem.GuestId));
				destination.PrintTime = orderProductItem.PrintTime;
				destination.Status = orderProductItem.CalculateOrderItemStatus();
				destination.Deleted = orderProductItem.IsDeleted();
				destination.DeletionMethod = CreateFrom(orderProductItem.DeletionMethod);
				destination.Waiter = CreateFrom(orderProductItem.Waiter);

				return destination;
			} else if (source is ICompoundOrderItem orderCompoundItem) {
				var destination = new OrderCompoundItem(orderCompoundItem.Id);
				cache.Add(destination.Id, destination);

				destination.Template = CreateFrom(orderCompoundItem.ModifierSchema);
				// Both components and the common modifiers below inherit the compound item's size,
				// as product modifiers do above.
				destination.PrimaryComponent = CreateFrom(orderCompoundItem.PrimaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts);
				destination.SecondaryComponent = CreateFrom(orderCompoundItem.SecondaryComponent, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts);
				destination.CommonModifiers = orderCompoundItem.CommonModifiers.Select(item => CreateFrom(item, source.TryGetOrderItemSize(), sourceOrder, orderPrices, orderDiscounts)).ToList();
				destination.AvailableCommonSimpleModifiers = orderCompoundItem.FixedCommonSimpleModifiers.Select(item => CreateFrom(item)).ToList();
				destination.AvailableCommonGroupModifiers = orderCompoundItem.FixedCommonGroupModifiers.Select(item => CreateFrom(item)).ToList();
				destination.AvailableComponentSimpleModifiers = orderCompoundItem.FixedSplittableSimpleModifiers.Select(item => CreateFrom(item)).ToList();
				destination.AvailableComponentGroupModifiers = orderCompoundItem.FixedSplittableGroupModifiers.Select(item => CreateFrom(item)).ToList();
				destination.Amount = orderCompoundItem.GetAmount();
				destination.CookingStartTime = orderCompoundItem.CookingStartTime;
				destination.CookingFinishTime = orderCompoundItem.CookingFinishTime;
				destination.CookingTime = orderCompoundItem.CookingRequiredTime;
				destination.ServeTime = orderCompoundItem.DeliverTime;
				destination.Comment = CreateFrom(orderCompoundItem.Comment);
				destination.Course = (OrderItemCourse)orderCompoundItem.Course;
				destination.Size = CreateFrom(orderCompoundItem.ProductSize);
				destination.Kitchen = CreateFrom(orderCompoundItem.CookingPlace);
				destination.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderCompoundItem.GuestId));
				destination.PrintTime = orderCompoundItem.PrintTime;
				destination.Status = orderCompoundItem.CalculateOrderItemStatus();
				destination.Deleted = orderCompoundItem.IsDeleted();
				destination.DeletionMethod = CreateFrom(orderCompoundItem.DeletionMethod);
				destination.Waiter = CreateFrom(orderCompoundItem.Waiter);

				return destination;
			} else {
				// Any source that is neither a product nor a compound item is treated as a
				// time-priced service. A source of some other type makes this cast throw
				// InvalidCastException.
				var orderServiceItem = (ITimePayServiceOrderItem)source;

				var destination = new OrderServiceItem(orderServiceItem.Id);
				cache.Add(destination.Id, destination);

				destination.Service = CreateFrom(orderServiceItem.Dish);
				destination.ServiceCustomName = orderServiceItem.DishCustomName;
				// Price is the rate for one duration step, and Cost adds in child items.
				// RemainingLimitCost takes only this item's own cost entry from the price table,
				// unlike Cost.
				destination.Price = orderServiceItem.GetPricePerDurationStep(orderPrices);
				destination.Cost = orderServiceItem.CalculateCostWithChildren(orderPrices);
				destination.RemainingLimitCost = orderPrices[orderServiceItem].Cost;
				destination.ResultSum = orderServiceItem.CalculateOrderRootItemResultSum(sourceOrder, orderDiscounts, orderPrices);
				destination.TaxPercent = orderPrices[orderServiceItem].TaxCategory?.VatPercent;
				destination.TimeLimit = orderServiceItem.TimeLimit;
				destination.IsStarted = orderServiceItem.IsStarted();
				// The schedule conversion is handed this projector, so anything it converts goes
				// through the same instance.
				destination.RateSchedule = orderServiceItem.RateSchedule.ToApi(this);
				// Each rate schedule entry becomes a period priced from the same order price
				// table.
				destination.Periods = orderServiceItem.RateScheduleEntries.Select(item => CreateFrom(item, orderPrices)).ToList();
				destination.Kitchen = CreateFrom(orderServiceItem.CookingPlace);
				// The same single-guest rule applies here: exactly one guest in the order must
				// carry this item's guest id.
				destination.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderServiceItem.GuestId));
				destination.PrintTime = orderServiceItem.PrintTime;
				destination.Status = orderServiceItem.CalculateOrderItemStatus();
				destination.Deleted = orderServiceItem.IsDeleted();
				destination.DeletionMethod = CreateFrom(orderServiceItem.DeletionMethod);
				destination.Waiter = CreateFrom(orderServiceItem.Waiter);
				return destination;
			}
		}
	}
}
