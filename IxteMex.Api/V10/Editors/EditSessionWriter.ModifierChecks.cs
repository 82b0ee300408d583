/*
 * Validates the modifiers on an order's items before an edit session is written, and throws
 * ConstraintViolationException on the first rule that fails. The static checks cover three things:
 * whether an item in an RMS combo is allowed by the combo price list, whether each modifier
 * binding's minimum and maximum amounts are met, and whether the same modifier dish appears more
 * than once under one parent. For product items, each check works on the item's own choice
 * entries. For compound items, each check runs once for the common modifiers and once for each
 * component. When the group config's fiscal-group override is COOKING_PLACE_TYPE, bindings whose
 * cooking place type differs from the dish's are relaxed or skipped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AdvancedRpcLib;
using AdvancedRpcLib.Server;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors;
using IxteMex.Api.Exceptions;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using PriceListItemKey = Brarovo.CashServer.Services.Data.PriceList.PriceListItemKey;


namespace IxteMex.Api.V10.Editors
{
	internal sealed partial class EditSessionWriter: IDisposable
	{
		/// <summary>
		/// Returns without checking when no RMS combo lists the item's id among its root items.
		/// Otherwise the group the item fills is the key of the first entry holding that id, and a
		/// null answer from the price list counts as not included.
		/// </summary>
		private static void CheckRmsComboItemAvailability( IProductOrderItem item, IBaseOrder order )
		{
			var rmsCombo = order.Combos.FirstOrDefault( c => c.IsRmsCombo && c.OrderRootItemsByGroups.Values.Contains( item.Id ) );
			if( rmsCombo == null )
				return;

			var groupId = rmsCombo.OrderRootItemsByGroups.First( kv => kv.Value == item.Id ).Key.GroupId;
			var key = new PriceListItemKey( item.Dish, item.ProductSize, groupId, rmsCombo.Size?.Id );
			var priceCategory = order.GetPriceCategory();
			if( !Services.PriceList.GetComboItemIncludedInMenu( key, priceCategory, order.PricingTime ).GetValueOrDefault() )
			{
				throw new ConstraintViolationException( "Product \"{0}\" ({1}) with size \"{2}\" is not available in combo price list.", item.Dish.Name, item.Dish.Id, item.ProductSize?.Name );
			}
		}

		/// <summary>
		/// Items marked deleted are skipped, and simple bindings are checked before group bindings,
		/// so the simple-modifier error is reported first.
		/// </summary>
		private static void CheckMandatoryModifiers( IBaseOrder order )
		{
			foreach( var cookingItem in order.Items.OfType<ICookingOrderItem>().Where( x => !x.IsDeleted() ) )
			{
				CheckMandatorySimpleModifiers( cookingItem );
				CheckMandatoryGroupModifiers( cookingItem );
			}
		}

		/// <summary>
		/// A product item is checked against its own entries. For a compound item, the common
		/// modifiers use the compound amount and the primary dish, and each component is checked
		/// against the same splittable bindings using its own amount and dish. Any other item kind
		/// passes unchecked.
		/// </summary>
		private static void CheckMandatorySimpleModifiers( ICookingOrderItem item )
		{
			var productItem = item as IProductOrderItem;
			if( productItem != null )
			{
				CheckMandatorySimpleModifiers( productItem.ChoiceBindingEntries, productItem.FixedSimpleModifiers, productItem.Amount, productItem.Dish );
				return;
			}

			var compoundOrderItem = item as ICompoundOrderItem;
			if( compoundOrderItem == null )
				return;

			CheckMandatorySimpleModifiers( compoundOrderItem.CommonModifiers, compoundOrderItem.FixedCommonSimpleModifiers, compoundOrderItem.GetAmount(), compoundOrderItem.PrimaryComponent.Dish );
			CheckMandatorySimpleModifiers( compoundOrderItem.PrimaryComponent.Modifiers, compoundOrderItem.FixedSplittableSimpleModifiers, compoundOrderItem.PrimaryComponent.Amount, compoundOrderItem.PrimaryComponent.Dish );
			if( compoundOrderItem.SecondaryComponent != null )
			{
				CheckMandatorySimpleModifiers( compoundOrderItem.SecondaryComponent.Modifiers, compoundOrderItem.FixedSplittableSimpleModifiers, compoundOrderItem.SecondaryComponent.Amount, compoundOrderItem.SecondaryComponent.Dish );
			}
		}

		/// <summary>
		/// Simple modifiers are the entries with no parent group; deleted ones are ignored. Child
		/// modifiers are matched to a binding by the binding's Product.
		/// </summary>
		private static void CheckMandatorySimpleModifiers( IReadOnlyList<IChoiceBindingEntry> modifiers, IReadOnlyList<IFixedSimpleChoiceBinding> simpleBindings, decimal parentAmount, IProduct dish )
		{
			var validModifiers = modifiers.Where( modifier => modifier.ParentGroupModifer == null && !modifier.IsDeleted() ).ToList();
			var allowFiscalGroupOverrideTypeCookingPlaceType = Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.COOKING_PLACE_TYPE;

			foreach( var simpleBinding in simpleBindings )
			{
				var childModifiers = validModifiers.Where( x  => x.Dish == simpleBinding.Product ).ToList();

				// A required modifier may be absent only in override mode when the binding's
				// cooking place type differs from the dish's.
				if( simpleBinding.MinimumAmount > 0 && !childModifiers.Any() && !( allowFiscalGroupOverrideTypeCookingPlaceType && simpleBinding.CookingPlaceType != dish.CookingPlaceType ) )
					throw new ConstraintViolationException( ConstraintViolationExceptionReason.ORDER_CREATION_ERROR, "Mandatory simple modifier “{0}” ({1}) with minimum amount {2} is missing in product “{3}” ({4}). Mandatory modifier should have been added within the same edit session.", simpleBinding.Product.Name, simpleBinding.Product.Id, simpleBinding.MinimumAmount, dish.Name, dish.Id );

				// For dependent bindings the summed amount is divided by the parent amount. For
				// example, modifiers of 1 and 3 on a parent amount of 2 give 2 per unit. A parent
				// amount of zero makes this decimal division throw DivideByZeroException, even
				// with no modifiers.
				var amount = simpleBinding.AmountIndependentOfParentAmount ? childModifiers.Sum( x => x.Amount ) : childModifiers.Sum( x => x.Amount ) / parentAmount;

				if( amount < simpleBinding.MinimumAmount || amount > simpleBinding.MaximumAmount )
				{
					// An out-of-range amount is tolerated under the same cooking-place exception
					// as a missing modifier.
					if( !allowFiscalGroupOverrideTypeCookingPlaceType || simpleBinding.CookingPlaceType == dish.CookingPlaceType )
						throw new ConstraintViolationException( ConstraintViolationExceptionReason.ORDER_CREATION_ERROR,
							"Order item modifier “{0}” ({1}) has invalid amount in product “{5}” ({6}): min = {2}, max = {3}, actual = {4}.", simpleBinding.Product.Name,
							simpleBinding.Product.Id, simpleBinding.MinimumAmount, simpleBinding.MaximumAmount, amount, dish.Name, dish.Id );
				}
			}
		}

		/// <summary>
		/// A compound item's group bindings are validated by CheckCompoundOrderItem. Any non-empty
		/// result it returns is put into the error message.
		/// </summary>
		private static void CheckMandatoryGroupModifiers( ICookingOrderItem item )
		{
			var productItem = item as IProductOrderItem;
			if( productItem != null )
			{
				CheckMandatoryGroupModifiers( productItem.ChoiceBindingEntries, productItem.FixedGroupModifiers, productItem.Amount, productItem.Dish );
				return;
			}
			var compoundOrderItem = item as ICompoundOrderItem;
			if( compoundOrderItem == null )
				return;

			var invalidGroup = compoundOrderItem.CheckCompoundOrderItem( compoundOrderItem.FixedCommonGroupModifiers, compoundOrderItem.FixedSplittableGroupModifiers );

			if( !invalidGroup.IsNullOrEmpty() )
				throw new ConstraintViolationException( ConstraintViolationExceptionReason.ORDER_CREATION_ERROR, "Compound product “{0}” ({1}) has invalid modifier amount: {2}", compoundOrderItem.PrimaryComponent.Dish.Name, compoundOrderItem.PrimaryComponent.Dish.Id
					, invalidGroup );
		}

		/// <summary>
		/// Unlike the simple check, each modifier is scaled by its own independence flag rather
		/// than the binding's. For example, with a parent amount of 2, a dependent modifier of 2
		/// counts as 1 and an independent modifier of 1 counts as 1, giving a group total of 2.
		/// </summary>
		private static void CheckMandatoryGroupModifiers( IReadOnlyCollection<IChoiceBindingEntry> modifiers, IEnumerable<IFixedGroupChoiceBinding> groupBindings, decimal parentAmount, IProduct dish )
		{
			var allowFiscalGroupOverrideTypeCookingPlaceType = Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.COOKING_PLACE_TYPE;
			foreach( var fixedGroupModifier in groupBindings )
			{
				var childModifiers = modifiers
					.Where( modifier => modifier.ParentGroupModifer == fixedGroupModifier.ProductGroup && !modifier.IsDeleted() )
					.Select( modifier => new { Modifier = modifier, Amount = modifier.IsAmountIndependentOfParentAmount() ? modifier.Amount : modifier.Amount / parentAmount } ).ToList();

				decimal totalAmount = childModifiers.Sum( childModifier => childModifier.Amount );
				if( totalAmount < fixedGroupModifier.MinimumAmount || totalAmount > fixedGroupModifier.MaximumAmount )
				{
					// In override mode the group range is not enforced if any child binding has a
					// different cooking place type from the dish.
					if( !allowFiscalGroupOverrideTypeCookingPlaceType || !fixedGroupModifier.ChildBindings.Any( x => x.CookingPlaceType != dish.CookingPlaceType ) )
						throw new ConstraintViolationException( ConstraintViolationExceptionReason.ORDER_CREATION_ERROR,
							"Order item modifier “{0}” ({1}) in product “{5}” ({6}) has invalid group amount: min = {2}, max = {3}, actual = {4}. " +
							"Ensure that interconnected product and modifier changes are in the same edit session.", fixedGroupModifier.ProductGroup.Name,
							fixedGroupModifier.ProductGroup.Id, fixedGroupModifier.MinimumAmount, fixedGroupModifier.MaximumAmount, totalAmount, dish.Name,
							dish.Id );
				}

				// In override mode only child bindings on the dish's cooking place type get
				// per-child checks. Outside that mode, every child binding does.
				foreach( var childBinding in fixedGroupModifier.ChildBindings.Where( childBinding => !allowFiscalGroupOverrideTypeCookingPlaceType || dish.CookingPlaceType == childBinding.CookingPlaceType ) )
				{
					var currentItems = childModifiers.Where( x => x.Modifier.Dish == childBinding.Product ).ToList();

					// This check comes before the range check so a missing required child gets its
					// own message rather than an "actual = 0" range error.
					if( childBinding.MinimumAmount > 0 && !currentItems.Any() )
						throw new ConstraintViolationException( ConstraintViolationExceptionReason.ORDER_CREATION_ERROR, "Mandatory child modifier “{0}” ({1}) with minimum amount {2} is missing in product “{3}” ({4}). Mandatory modifier should have been added within the same edit session.", childBinding.Product.Name, childBinding.Product.Id, childBinding.MinimumAmount, dish.Name, dish.Id );

					var childModifierAmount = currentItems.Sum( x => x.Amount );
					if( childModifierAmount < childBinding.MinimumAmount || childModifierAmount > childBinding.MaximumAmount )
					{
						throw new ConstraintViolationException( ConstraintViolationExceptionReason.ORDER_CREATION_ERROR, "Сhild modifier “{0}” ({1}) has invalid amount in product “{5}” ({6}): min = {2}, max = {3}, actual = {4}.", childBinding.Product.Name, childBinding.Product.Id, childBinding.MinimumAmount, childBinding.MaximumAmount, childModifierAmount, dish.Name, dish.Id );
					}
				}
			}
		}

		/// <summary>
		/// Deleted order items are not filtered out here, unlike in CheckMandatoryModifiers.
		/// Deleted modifiers are filtered out in the per-list overload.
		/// </summary>
		private static void CheckDuplicatedModifiers( IBaseOrder order )
		{
			foreach( var item in order.Items.OfType<IProductOrderItem>() )
			{
				CheckDuplicatedModifiers( item.ChoiceBindingEntries, item );
			}

			foreach( ICompoundOrderItem compoundItem in order.Items.OfType<ICompoundOrderItem>() )
			{
				CheckDuplicatedModifiers( compoundItem.CommonModifiers, compoundItem );
				CheckDuplicatedModifiers( compoundItem.PrimaryComponent.Modifiers, compoundItem );
				if( compoundItem.SecondaryComponent != null )
				{
					CheckDuplicatedModifiers( compoundItem.SecondaryComponent.Modifiers, compoundItem );
				}
			}
		}

		private static void CheckDuplicatedModifiers( IReadOnlyCollection<IChoiceBindingEntry> modifiers, ICookingOrderItem cookingItem )
		{
			// Modifiers are grouped by parent group, with null meaning simple modifiers, and
			// projected to their dish. Dishes for which CanSetMark is true are left out, so they
			// may repeat without error.
			foreach( var modifiersGroup in modifiers.Where( m => !m.IsDeleted() && !m.Dish.CanSetMark() ).GroupBy( m => m.ParentGroupModifer, m => m.Dish ) )
			{
				var duplicatedProduct = modifiersGroup.FirstDuplicateOrDefault();

				if( duplicatedProduct != null )
				{
					// The id list is built from the unfiltered list, so it can also include
					// deleted entries with the same parent and dish.
					var duplicatedModifiersIds = modifiers.Where( modifier => modifier.ParentGroupModifer == modifiersGroup.Key && modifier.Dish == duplicatedProduct ).Select( modifier => modifier.Id.ToString() ).Join( ", " );

					if( modifiersGroup.Key == null ) // simple modifiers
					{
						throw new ConstraintViolationException( "Order item “{0}” ({1}) has duplicated simple modifiers “{2}” ({3}): {4}.", cookingItem.GetName(), cookingItem.Id, duplicatedProduct.Name, duplicatedProduct.Id, duplicatedModifiersIds );
					}

					throw new ConstraintViolationException( "Order item “{0}” ({1}) has duplicated “{2}” ({3}) group child modifiers “{4}” ({5}): {6}.", cookingItem.GetName(), cookingItem.Id, modifiersGroup.Key.Name, modifiersGroup.Key.Id, duplicatedProduct.Name, duplicatedProduct.Id, duplicatedModifiersIds );
				}
			}
		}
	}
}
