/*
 * Turns cash-server order data for compound items into V7 API objects: the item itself, its
 * primary and secondary components, their modifiers, the fixed modifier schemes and discount
 * entries. The compound item, component and modifier-item overloads share this.cache, keyed by
 * source Id, so each such entity is built once per projector and later references get the same
 * object. Fixed schemes and discount entries are built anew on every call. Price, cost, result sum
 * and tax data come from orderPrices, orderTaxes and orderDiscounts, passed unchanged from the
 * compound item down to its components and modifiers. Every overload returns null for a null
 * source.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMex.Api.V7.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using BaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using IAppliedDiscountItem_Data = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;
using IAppliedDiscountItem_Api = IxteMexApiV7::IxteMex.Api.Data.Orders.IAppliedDiscountItem;
using IAppliedDiscountItem_Dto = IxteMex.Api.V7.Data.Orders.AppliedDiscountItem;
using IChildChoiceBindingEntry = Brarovo.CashServer.Services.Data.IFixedChildChoiceBinding;
using ICompoundOrderItem = Brarovo.CashServer.Services.Data.Orders.ICompoundOrderItem;
using ICompoundOrderItem_Api = IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderCompoundItem;
using ICompoundOrderItem_Dto = IxteMex.Api.V7.Data.Orders.OrderCompoundItem;
using ICompoundOrderItemComponent = Brarovo.CashServer.Services.Data.Orders.ICompoundItemComponent;
using ICompoundOrderItemComponent_Api = IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent;
using ICompoundOrderItemComponent_Dto = IxteMex.Api.V7.Data.Orders.OrderCompoundItemComponent;
using IDiscountItem_Data = Brarovo.CashServer.Services.Data.Discounts.IDiscountItem;
using IDiscountItem_Api = IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountItem;
using IDiscountItem_Dto = IxteMex.Api.V7.Data.Orders.DiscountItem;
using IFixedChildModifier_Api = IxteMexApiV7::IxteMex.Api.Data.Orders.IFixedChildModifier;
using IFixedChildModifier_Dto = IxteMex.Api.V7.Data.Orders.FixedChildModifier;
using IFixedGroupChoiceBinding = Brarovo.CashServer.Services.Data.IFixedGroupChoiceBinding;
using IFixedGroupModifier_Api = IxteMexApiV7::IxteMex.Api.Data.Orders.IFixedGroupModifier;
using IFixedGroupModifier_Dto = IxteMex.Api.V7.Data.Orders.FixedGroupModifier;
using IFixedSimpleChoiceBinding = Brarovo.CashServer.Services.Data.IFixedSimpleChoiceBinding;
using IFixedSimpleModifier_Api = IxteMexApiV7::IxteMex.Api.Data.Orders.IFixedSimpleModifier;
using IFixedSimpleModifier_Dto = IxteMex.Api.V7.Data.Orders.FixedSimpleModifier;
using IModifierItem_Data = Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry;
using IModifierItem_Api = IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderModifierItem;
using IModifierItem_Dto = IxteMex.Api.V7.Data.Orders.OrderModifierItem;
using Entity = IxteMex.Api.Data.Entity;

namespace IxteMex.Api.V7.Data
{
	internal sealed partial class Projector
	{
		internal ICompoundOrderItem_Api CreateFrom(ICompoundOrderItem source, BaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem_Data> orderDiscounts, IOrderTaxes orderTaxes)
		{
			if (source == null)
			{
				return null;
			}

			Entity entity;

			// A cache hit returns the stored object as is, even if it was built from a different
			// sourceOrder or pricing context.
			if (this.cache.TryGetValue(source.Id, out entity))
			{
				return (ICompoundOrderItem_Api)entity;
			}

			var result = new ICompoundOrderItem_Dto(source.Id);
			// The DTO goes into the cache before its children are mapped, so any nested call that
			// reaches this same Id gets the partly built object instead of building a second one.
			// The TryGetValue check above keeps Add from throwing on a duplicate key.
			this.cache.Add(result.Id, result);
			result.Template = this.CreateFrom(source.ModifierSchema);
			result.PrimaryComponent = this.CreateFrom(source.PrimaryComponent, sourceOrder, orderPrices, orderDiscounts, orderTaxes);
			// The secondary component gets the same order context as the primary; a null
			// SecondaryComponent maps to null.
			result.SecondaryComponent = this.CreateFrom(source.SecondaryComponent, sourceOrder, orderPrices, orderDiscounts, orderTaxes);
			// Common modifiers are mapped with the full pricing context. The four Available* lists
			// below are mapped from fixed schema bindings with no prices.
			result.CommonModifiers = source.CommonModifiers.Select(item => this.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();
			result.AvailableCommonSimpleModifiers = source.FixedCommonSimpleModifiers.Select(item => this.CreateFrom(item)).ToList();
			result.AvailableCommonGroupModifiers = source.FixedCommonGroupModifiers.Select(item => this.CreateFrom(item)).ToList();
			result.AvailableComponentSimpleModifiers = source.FixedSplittableSimpleModifiers.Select(item => this.CreateFrom(item)).ToList();
			result.AvailableComponentGroupModifiers = source.FixedSplittableGroupModifiers.Select(item => this.CreateFrom(item)).ToList();
			result.Amount = source.GetAmount();
			result.CookingStartTime = source.CookingStartTime;
			result.CookingFinishTime = source.CookingFinishTime;
			result.CookingTime = source.CookingRequiredTime;
			result.ServeTime = source.ServeTime;
			result.Comment = this.CreateFrom(source.Comment);
			result.Course = source.GetCourse();
			result.Size = this.CreateFrom(source.ProductSize);
			result.Kitchen = this.CreateFrom(source.CookingPlace);
			// Single throws unless sourceOrder.Guests holds exactly one guest whose Id equals
			// source.GuestId. The item's guest must therefore be present in the order passed in.
			result.Guest = this.CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
			result.PrintTime = source.PrintTime;
			// Status and Deleted are computed from the source by extension methods rather than
			// read from a stored field.
			result.Status = source.CalculateOrderItemStatus();
			result.Deleted = source.IsDeleted();
			result.DeletionMethod = this.CreateFrom(source.DeletionMethod);
			result.Waiter = this.CreateFrom(source.Waiter);

			return result;
		}

		internal ICompoundOrderItemComponent_Api CreateFrom(ICompoundOrderItemComponent source, BaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem_Data> orderDiscounts, IOrderTaxes orderTaxes)
		{
			if (source == null)
			{
				return null;
			}

			Entity entity;

			if (this.cache.TryGetValue(source.Id, out entity))
			{
				return (ICompoundOrderItemComponent_Api)entity;
			}

			// The component is cached by Id like the compound item, and for the same reason it is
			// registered before its modifiers are mapped.
			var result = new ICompoundOrderItemComponent_Dto(source.Id);
			this.cache.Add(result.Id, result);
			result.Product = this.CreateFrom(source.Dish);
			result.ProductCustomName = source.DishCustomName;
			// orderPrices is indexed by the component itself, so it must hold an entry for it. The
			// same entry supplies Price here and Cost below.
			result.Price = orderPrices[source].Price;
			// The flag only records that a PredefinedPrice exists. The Price shown still comes
			// from orderPrices, not from PredefinedPrice.
			result.IsPricePredefined = source.PredefinedPrice != null;
			result.Cost = orderPrices[source].Cost;
			result.ResultSum = source.CalculateOrderItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
			// TaxPercent is null when the component's tax entry has no TaxCategory.
			result.TaxPercent = orderTaxes[source].TaxCategory?.VatPercent;
			// Component modifiers use the same cached modifier overload as the common modifiers,
			// so one modifier Id maps to one shared DTO.
			result.Modifiers = source.Modifiers.Select(item => this.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts, orderTaxes)).ToList();

			return result;
		}

		/// <summary>
		/// Maps a fixed simple modifier binding with no cache lookup, so each call yields a new
		/// object. The binding's Rank becomes MenuIndex.
		/// </summary>
		internal IFixedSimpleModifier_Api CreateFrom(IFixedSimpleChoiceBinding source)
		{
			if (source == null)
			{
				return null;
			}

			return new IFixedSimpleModifier_Dto
			{
				Product = this.CreateFrom(source.Product),
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				DefaultAmount = source.DefaultAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount,
				AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount,
				MenuIndex = source.Rank
			};
		}

		/// <summary>
		/// Maps a fixed group binding along with its child bindings, each through the child
		/// overload below. The group's own min and max are copied alongside.
		/// </summary>
		internal IFixedGroupModifier_Api CreateFrom(IFixedGroupChoiceBinding source)
		{
			if (source == null)
			{
				return null;
			}

			return new IFixedGroupModifier_Dto
			{
				ProductGroup = this.CreateFrom(source.ProductGroup),
				Items = source.ChildBindings.Select(item => this.CreateFrom(item)).ToList(),
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount
			};
		}

		/// <summary>
		/// Maps one child entry of a fixed group. Like the other fixed bindings it carries amount
		/// limits but no price.
		/// </summary>
		internal IFixedChildModifier_Api CreateFrom(IChildChoiceBindingEntry source)
		{
			if (source == null)
			{
				return null;
			}

			return new IFixedChildModifier_Dto
			{
				Product = this.CreateFrom(source.Product),
				DefaultAmount = source.DefaultAmount,
				HideIfDefaultAmount = source.HideIfDefaultAmount,
				MinimumAmount = source.MinimumAmount,
				MaximumAmount = source.MaximumAmount,
				FreeOfChargeAmount = source.FreeOfChargeAmount,
				AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount
			};
		}

		internal IModifierItem_Api CreateFrom(IModifierItem_Data source, BaseOrderEntity sourceOrder, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem_Data> orderDiscounts, IOrderTaxes orderTaxes)
		{
			if (source == null)
			{
				return null;
			}

			Entity entity;
			if (this.cache.TryGetValue(source.Id, out entity))
			{
				return (IModifierItem_Api)entity;
			}

			// Modifier items are cached by Id and registered before Product and the other fields
			// are mapped.
			var result = new IModifierItem_Dto(source.Id);
			this.cache.Add(result.Id, result);
			result.Product = this.CreateFrom(source.Dish);
			result.ProductCustomName = source.DishCustomName;
			result.ProductGroup = this.CreateFrom(source.ParentGroupModifer);
			// Amount comes from the source, while PayableAmount comes from the pricing context, so
			// the two may differ.
			result.Amount = source.Amount;
			result.PayableAmount = orderPrices[source].PayableAmount;
			result.Price = orderPrices[source].Price;
			result.IsPricePredefined = source.PredefinedPrice != null;
			result.Cost = orderPrices[source].Cost;
			// ResultSum is computed from the whole order, prices, discounts and taxes, not just
			// from this modifier's own fields.
			result.ResultSum = source.CalculateOrderItemResultSum(sourceOrder, orderPrices, orderDiscounts, orderTaxes);
			result.TaxPercent = orderTaxes[source].TaxCategory?.VatPercent;
			result.Deleted = source.IsDeleted();
			result.DeletionMethod = this.CreateFrom(source.DeletionMethod);
			result.Kitchen = this.CreateFrom(source.GetCookingPlace());
			// IsSeparate is the inverse of GetCookWithMainDish. A modifier cooked with the main
			// dish gets false.
			result.IsSeparate = !source.GetCookWithMainDish();
			result.AmountIndependentOfParentAmount = source.IsAmountIndependentOfParentAmount();

			return result;
		}

		/// <summary>
		/// Maps a discount definition to its type and whether it is applied selectively. No cache
		/// is used, so each call builds a new object.
		/// </summary>
		internal IDiscountItem_Api CreateFrom(IDiscountItem_Data source)
		{
			if (source == null)
			{
				return null;
			}

			return new IDiscountItem_Dto
			{
				DiscountType = this.CreateFrom(source.Type),
				IsSelectivelyApplied = source.IsSelectivelyApplied()
			};
		}

		/// <summary>
		/// Maps an applied discount, including its total and a per-order-item breakdown. Uncached,
		/// like the other discount overload.
		/// </summary>
		internal IAppliedDiscountItem_Api CreateFrom(IAppliedDiscountItem_Data source)
		{
			if (source == null)
			{
				return null;
			}

			return new IAppliedDiscountItem_Dto
			{
				Discount = this.CreateFrom(source.Discount),
				DiscountSum = source.GetDiscountSum(),
				DiscountSumByOrderItemId = source.GetNonZeroDiscountSumsByOrderEntry(),
				IsRounding = source.IsRoundDiscount()
			};
		}
	}
}
