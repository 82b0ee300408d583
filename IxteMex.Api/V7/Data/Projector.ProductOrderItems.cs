/*
 * Converts order items from the cash server's service model into API v7 entities: cooking items
 * (products or compounds), product items, time-paid service items and their rate-schedule periods.
 * Each converter returns null for null input, reuses an entity already projected for the same
 * source Id from the shared cache, and otherwise creates the entity, registers it in the cache and
 * then fills it. Nested objects are filled by calling other CreateFrom overloads. Prices, costs,
 * result sums and tax percentages are read from the orderPrices, orderDiscounts and orderTaxes
 * passed in, so they must describe the same order as sourceOrder.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMex.Api.V7.Data.Orders;
using IxteMex.Api.V7.Extensions;
using Brarovo.Framework.Common;
using ApiIOrderModifierItem = IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderModifierItem;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;

namespace IxteMex.Api.V7.Data {
	sealed internal partial class Projector {

	    #region Methods

		/// <summary>
		/// Dispatches on the runtime type. Any IProductOrderItem becomes an OrderProductItem. Every
		/// other source is cast to ICompoundOrderItem, so callers may only pass those two kinds.
		/// </summary>
		internal IOrderCookingItem CreateFrom(ICookingOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices,
            IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
        {
			// Null input projects to null, so nested calls need no null checks of their own.
			if(source == null) {
				return null;
			} else {
				Entity entity;
				// A cache hit returns the very same instance. An item reached twice, for example
				// as a compound component and again directly, therefore maps to one entity. The
				// cast assumes the entity cached under that Id has the requested type.
				if(cache.TryGetValue(source.Id, out entity)) {
					return (IOrderCookingItem) entity;
				}
			}
			if(source is IProductOrderItem) {
				var sourceProductItem = (IProductOrderItem)source;
				var product = new OrderProductItem(sourceProductItem.Id);
				// The entity is cached before its fields are filled. A recursive CreateFrom that
				// reaches this Id again gets the partly built object instead of recursing without
				// end. The lookup above ensures the Id is not cached yet.
				cache.Add(product.Id, product);
				product.Product = this.CreateFrom(sourceProductItem.Dish);
				product.ProductCustomName = sourceProductItem.DishCustomName;
				// Price and Cost come from the order's price table, not from the item itself.
				product.Price = orderPrices[sourceProductItem].Price;
				product.Cost = orderPrices[sourceProductItem].Cost;
				product.OpenPrice = sourceProductItem.OpenPrice;
				// True when either price source is set. PredefinedPrice null with OpenPrice 5
				// gives true; both null gives false.
				product.IsPricePredefined = sourceProductItem.PredefinedPrice != null || sourceProductItem.OpenPrice != null;
				product.ResultSum = sourceProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
				product.TaxPercent = orderTaxes[sourceProductItem].TaxCategory?.VatPercent;
				// Assigned modifiers go through the overload that takes the order context, so they
				// get prices and sums. The fixed lists below use single-argument overloads with no
				// pricing context.
				product.AssignedModifiers = sourceProductItem.ChoiceBindingEntries.Select(item => this.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
				product.AvailableSimpleModifiers = sourceProductItem.FixedSimpleModifiers.Select(item => this.CreateFrom(item)).ToList();
				product.AvailableGroupModifiers = sourceProductItem.FixedGroupModifiers.Select(item => this.CreateFrom(item)).ToList();
				product.Amount = sourceProductItem.GetAmount();
				product.CookingStartTime = sourceProductItem.CookingStartTime;
				product.CookingFinishTime = sourceProductItem.CookingFinishTime;
				product.CookingTime = sourceProductItem.CookingRequiredTime;
				product.ServeTime = sourceProductItem.ServeTime;
				product.Comment = this.CreateFrom(sourceProductItem.Comment);
				product.Course = sourceProductItem.GetCourse();
				product.Size = this.CreateFrom(sourceProductItem.ProductSize);
				product.Kitchen = this.CreateFrom(sourceProductItem.CookingPlace);
				// Single needs exactly one guest in sourceOrder with the item's GuestId. No match,
				// or more than one, makes Single throw InvalidOperationException.
				product.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == sourceProductItem.GuestId));
				product.PrintTime = sourceProductItem.PrintTime;
				product.Status = sourceProductItem.CalculateOrderItemStatus();
				product.Deleted = sourceProductItem.IsDeleted();
				product.DeletionMethod = this.CreateFrom(sourceProductItem.DeletionMethod);
				product.Waiter = this.CreateFrom(sourceProductItem.Waiter);
				return product;
			} else {
				// The compound is cached before its components are projected. A component whose
				// projection leads back to this Id receives the compound instead of looping.
				var sourceCompoundItem = (ICompoundOrderItem)source;
				var compound = new OrderCompoundItem(sourceCompoundItem.Id);
				cache.Add(compound.Id, compound);
				compound.Template = this.CreateFrom(sourceCompoundItem.ModifierSchema);
				// Components are projected through this same dispatching overload. Each one is
				// handled as a product or a compound and shares the cache and the order context.
				compound.PrimaryComponent = this.CreateFrom(sourceCompoundItem.PrimaryComponent, sourceOrder, orderPrices, orderDiscounts, orderTaxes);
				compound.SecondaryComponent = this.CreateFrom(sourceCompoundItem.SecondaryComponent, sourceOrder, orderPrices, orderDiscounts, orderTaxes);
				// Common modifiers get the full order context. The four fixed lists below only
				// describe which modifiers are available, so they are projected without prices.
				compound.CommonModifiers = sourceCompoundItem.CommonModifiers.Select(item => this.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
				compound.AvailableCommonSimpleModifiers = sourceCompoundItem.FixedCommonSimpleModifiers.Select(item => this.CreateFrom(item)).ToList();
				compound.AvailableCommonGroupModifiers = sourceCompoundItem.FixedCommonGroupModifiers.Select(item => this.CreateFrom(item)).ToList();
				compound.AvailableComponentSimpleModifiers = sourceCompoundItem.FixedSplittableSimpleModifiers.Select(item => this.CreateFrom(item)).ToList();
				compound.AvailableComponentGroupModifiers = sourceCompoundItem.FixedSplittableGroupModifiers.Select(item => this.CreateFrom(item)).ToList();
				compound.Amount = CompoundOrderItemExtensions.GetAmount(sourceCompoundItem);
				compound.CookingStartTime = sourceCompoundItem.CookingStartTime;
				compound.CookingFinishTime = sourceCompoundItem.CookingFinishTime;
				compound.CookingTime = sourceCompoundItem.CookingRequiredTime;
				compound.ServeTime = sourceCompoundItem.ServeTime;
				compound.Comment = this.CreateFrom(sourceCompoundItem.Comment);
				compound.Course = sourceCompoundItem.GetCourse();
				compound.Size = this.CreateFrom(sourceCompoundItem.ProductSize);
				compound.Kitchen = this.CreateFrom(sourceCompoundItem.CookingPlace);
				// The same guest lookup applies, so a compound whose GuestId matches no guest, or
				// several, throws here.
				compound.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == sourceCompoundItem.GuestId));
				compound.PrintTime = sourceCompoundItem.PrintTime;
				compound.Status = sourceCompoundItem.CalculateOrderItemStatus();
				compound.Deleted = sourceCompoundItem.IsDeleted();
				compound.DeletionMethod = this.CreateFrom(sourceCompoundItem.DeletionMethod);
				compound.Waiter = this.CreateFrom(sourceCompoundItem.Waiter);
				return compound;
			}
		}

		/// <summary>
		/// Produces the same fields as the product branch of the cooking-item overload. Because the
		/// cache is shared, whichever overload first reaches an Id decides the entity's content.
		/// Keeping the two in step keeps the result independent of call order.
		/// </summary>
		internal IOrderProductItem CreateFrom(IProductOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices,
            IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
        {
			if(source == null) {
				return null;
			} else {
				Entity entity;
				if(cache.TryGetValue(source.Id, out entity)) {
					return (IOrderProductItem) entity;
				}
			}
			// Creation and caching happen before any nested projection, for the same recursion
			// reason as in the cooking-item overload.
			var product = new OrderProductItem(source.Id);
			cache.Add(product.Id, product);
			product.Product = this.CreateFrom(source.Dish);
			product.ProductCustomName = source.DishCustomName;
			product.Price = orderPrices[source].Price;
			product.Cost = orderPrices[source].Cost;
			product.OpenPrice = source.OpenPrice;
			product.IsPricePredefined = source.PredefinedPrice != null || source.OpenPrice != null;
			// ResultSum is computed from the whole order context, while Price and Cost above are
			// raw price-table values for this item alone.
			product.ResultSum = source.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
			product.TaxPercent = orderTaxes[source].TaxCategory?.VatPercent;
			product.AssignedModifiers = source.ChoiceBindingEntries.Select(item => this.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
			product.AvailableSimpleModifiers = source.FixedSimpleModifiers.Select(item => this.CreateFrom(item)).ToList();
			product.AvailableGroupModifiers = source.FixedGroupModifiers.Select(item => this.CreateFrom(item)).ToList();
			product.Amount = source.GetAmount();
			product.CookingStartTime = source.CookingStartTime;
			product.CookingFinishTime = source.CookingFinishTime;
			product.CookingTime = source.CookingRequiredTime;
			product.ServeTime = source.ServeTime;
			product.Comment = this.CreateFrom(source.Comment);
			product.Course = source.GetCourse();
			product.Size = this.CreateFrom(source.ProductSize);
			product.Kitchen = this.CreateFrom(source.CookingPlace);
			// The guest must exist exactly once in sourceOrder, otherwise Single throws.
			product.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
			product.PrintTime = source.PrintTime;
			product.Status = source.CalculateOrderItemStatus();
			product.Deleted = source.IsDeleted();
            product.DeletionMethod = this.CreateFrom(source.DeletionMethod);
            product.Waiter = this.CreateFrom(source.Waiter);

			return product;
		}

		/// <summary>
		/// Projects a service billed by time. Its price fields differ from a product's: a per-step
		/// price, a cost that includes children, and a remaining limit cost.
		/// </summary>
		internal IOrderServiceItem CreateFrom(ITimePayServiceOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices,
            IReadOnlyCollection<IAppliedDiscountItem> orderDiscounts, IOrderTaxes orderTaxes)
        {
			if(source == null) {
				return null;
			} else {
				Entity entity;
				if(cache.TryGetValue(source.Id, out entity)) {
					return (IOrderServiceItem) entity;
				}
			}
			var service = new OrderServiceItem(source.Id);
			cache.Add(service.Id, service);
			service.Service = this.CreateFrom(source.Dish);
			service.ServiceCustomName = source.DishCustomName;
			// Price is the rate for one duration step, derived from the price table.
			service.Price = source.GetPricePerDurationStep(orderPrices);
			// Cost covers the service together with its child entries, such as its rate-schedule
			// entries.
			service.Cost = source.CalculateCostWithChildren(orderPrices);
			// RemainingLimitCost is the price-table cost of the service entry alone, without
			// children.
			service.RemainingLimitCost = orderPrices[source].Cost;
			service.ResultSum = source.CalculateOrderRootItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
			service.TaxPercent = orderTaxes[source].TaxCategory?.VatPercent;
			service.TimeLimit = source.TimeLimit;
			// IsStarted is computed from the source, not copied from a stored field.
			service.IsStarted = source.IsStarted();
			// The schedule is converted by an extension that receives this projector, so any
			// entities it creates can share the same cache.
			service.RateSchedule = source.RateSchedule.ToApi(this);
			// Periods get only orderPrices. Discounts and taxes are not applied per period.
			service.Periods = source.RateScheduleEntries.Select(item => this.CreateFrom(item, orderPrices)).ToList();
			// The service's guest is resolved the same way as for products and must match exactly
			// one guest of sourceOrder.
			service.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
			service.PrintTime = source.PrintTime;
			service.Status = source.CalculateOrderItemStatus();
			service.Deleted = source.IsDeleted();
            service.DeletionMethod = this.CreateFrom(source.DeletionMethod);
            service.Waiter = this.CreateFrom(source.Waiter);
			return service;
		}

		/// <summary>
		/// Projects one rate-schedule entry of a time-paid service. It needs no order, discount or
		/// tax context because it carries only prices and elapsed time.
		/// </summary>
		internal IOrderServiceItemPeriod CreateFrom(IRateScheduleEntry source, IOrderPrices orderPrices) {
			if(source == null) {
				return null;
			} else {
				Entity entity;
				if(cache.TryGetValue(source.Id, out entity)) {
					return (IOrderServiceItemPeriod) entity;
				}
			}
			var period = new OrderServiceItemPeriod(source.Id);
			// The period is cached before its Service reference is projected, following the same
			// create-then-fill order as the other converters.
			cache.Add(period.Id, period);
			period.Service = this.CreateFrom(source.Dish);
			period.ServiceCustomName = source.DishCustomName;
			// Price and Cost are the raw values this entry has in the price table.
			period.Price = orderPrices[source].Price;
			period.Cost = orderPrices[source].Cost;
			period.ElapsedTime = source.ElapsedTime;
			return period;
		}

		#endregion
	}
}
