/*
 * Static guards for the edit session writer that throw when an order's modifiers, its reserve
 * link, a payment type, a delivery status, an entity stub or a product amount breaks a rule. The
 * modifier checks walk each order item's modifier collections, grouping entries by parent group
 * and comparing summed amounts with the group's and each child binding's limits. The reserve check
 * is the one instance method: it pairs changed orders and changed reserves from the session's
 * cached entities, then requires matching guest counts and tables. Each guard returns normally
 * when valid and throws on the first rule broken.
 */
extern alias IxteMexApiV8;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V8.Editors
{
	internal sealed partial class EditSessionWriter : IDisposable
	{
		/// <summary>
		/// Checks every fixed group binding of a dish against its non-deleted modifiers, first the
		/// group total and then each child binding's own total.
		/// </summary>
		private static void CheckMandatoryGroupModifiers(IReadOnlyCollection<IChoiceBindingEntry> modifiers,
			IEnumerable<IFixedGroupChoiceBinding> groupBindings, decimal parentAmount, IProduct dish)
		{
			// With the COOKING_PLACE_TYPE setting, a group total out of range can be tolerated,
			// and only child bindings whose cooking place type matches the dish's are checked.
			var fiscalGroupOverrideTypeCookingPlaceType =
				Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.COOKING_PLACE_TYPE;
			foreach (var fixedGroupModifier in groupBindings)
			{
				// Amounts are counted per one unit of the parent unless the modifier is
				// independent of the parent amount. For example, parent amount 2 and modifier
				// amount 4 counts as 2.
				var groupModifiers = modifiers
					.Where(modifier => modifier.ParentGroupModifer == fixedGroupModifier.ProductGroup
						&& !modifier.IsDeleted())
					.Select(modifier => new { modifier, amount = modifier.IsAmountIndependentOfParentAmount() ? modifier.Amount : modifier.Amount / parentAmount })
					.ToList();
				var groupModifiersAmount = groupModifiers.Sum(childModifier => childModifier.amount);

				// Both bounds are inclusive. For example, with min 1 and max 3, totals of 1 and 3
				// pass and 0.5 throws.
				if (groupModifiersAmount < fixedGroupModifier.MinimumAmount
					|| groupModifiersAmount > fixedGroupModifier.MaximumAmount)
				{
					// Throws when the setting is off, or when every child binding shares the
					// dish's cooking place type. It is skipped only when some child binding has a
					// different cooking place type.
					if (!fiscalGroupOverrideTypeCookingPlaceType
						|| !fixedGroupModifier.ChildBindings.Any(x => x.CookingPlaceType != dish.CookingPlaceType))
					{
						throw new ConstraintViolationException(
						@"Order item modifier “{0}” ({1}) in product “{5}” ({6}) has invalid group amount: min = {2}, max = {3}, actual = {4}. Ensure that interconnected product and modifier changes are in the same edit session.",
						fixedGroupModifier.ProductGroup.Name, fixedGroupModifier.ProductGroup.Id,
						fixedGroupModifier.MinimumAmount,
						fixedGroupModifier.MaximumAmount, groupModifiersAmount, dish.Name, dish.Id
						);
					}
				}

				// With the setting off, all child bindings pass this filter.
				var childBindings = fixedGroupModifier.ChildBindings.Where
					(childBinding => !fiscalGroupOverrideTypeCookingPlaceType || dish.CookingPlaceType == childBinding.CookingPlaceType);
				foreach (var childBinding in childBindings)
				{
					// Modifiers are matched to the binding by comparing the modifier's Dish with
					// the binding's Product using ==.
					var childModifiers = groupModifiers.Where(x => x.modifier.Dish == childBinding.Product).ToList();
					// A binding with a positive minimum and no matching modifier gets its own
					// message. Without this, it would fail below as a zero total.
					if (childBinding.MinimumAmount > 0 && !childModifiers.Any())
						throw new ConstraintViolationException
							("Mandatory child modifier “{0}” ({1}) with minimum amount {2} is missing in product “{3}” ({4}). Mandatory modifier should have been added within the same edit session.",
							childBinding.Product.Name, childBinding.Product.Id, childBinding.MinimumAmount, dish.Name, dish.Id);
					var childModifiersAmount = childModifiers.Sum(x => x.amount);

					// A child binding with minimum 0 and no modifiers sums to 0 and passes.
					if (childModifiersAmount < childBinding.MinimumAmount
						|| childModifiersAmount > childBinding.MaximumAmount)
						throw new ConstraintViolationException
							(@"Сhild modifier “{0}” ({1}) has invalid amount in product “{5}” ({6}): min = {2}, max = {3}, actual = {4}.",
							childBinding.Product.Name, childBinding.Product.Id, childBinding.MinimumAmount, childBinding.MaximumAmount,
							childModifiersAmount, dish.Name, dish.Id);
				}
			}
		}

		/// <summary>
		/// Compound items check their common modifiers and each component's modifiers as separate
		/// collections, so the same modifier on both components is not a duplicate. The secondary
		/// component may be null and is then skipped.
		/// </summary>
		private static void CheckDuplicatedModifiers(IBaseOrder order)
		{
			foreach (var item in order.Items.OfType<IProductOrderItem>())
				CheckDuplicatedModifiers(item.ChoiceBindingEntries, item);
			foreach (var item in order.Items.OfType<ICompoundOrderItem>())
			{
				CheckDuplicatedModifiers(item.CommonModifiers, item);
				CheckDuplicatedModifiers(item.PrimaryComponent.Modifiers, item);
				if (item.SecondaryComponent != null)
					CheckDuplicatedModifiers(item.SecondaryComponent.Modifiers, item);
			}
		}

		private static void CheckDuplicatedModifiers(IReadOnlyCollection<IChoiceBindingEntry> modifiers, ICookingOrderItem cookingItem)
		{
			// Deleted entries and products that can carry a commodity mark are left out. Entries
			// are grouped by parent group, where the key is null for simple modifiers, and only
			// their products are kept.
			foreach (var modifiersGroup in modifiers
				.Where(m => !m.IsDeleted() && !m.Dish.CanSetMark()).GroupBy(m => m.ParentGroupModifer, m => m.Dish))
			{
				// Only the first duplicated product found is reported, and the method throws on
				// it, so later groups are not examined.
				var duplicatedProduct = modifiersGroup.FirstDuplicateOrDefault();
				if (duplicatedProduct == null)
					continue;
				// The listed ids come from the unfiltered collection, so they can include deleted
				// entries with the same group and product.
				var duplicatedModifierIds = modifiers
							.Where(modifier => modifier.ParentGroupModifer == modifiersGroup.Key
								&& modifier.Dish == duplicatedProduct)
							.Select(modifier => modifier.Id.ToString()).Join(", ");
				// A null key means the duplicates are simple modifiers outside any group.
				if (modifiersGroup.Key == null)
				{
					throw new ConstraintViolationException(
						"Order item “{0}” ({1}) has duplicated simple modifiers “{2}” ({3}): {4}.",
						cookingItem.GetName(), cookingItem.Id, duplicatedProduct.Name, duplicatedProduct.Id, duplicatedModifierIds);
				}
				else
				{
					throw new ConstraintViolationException(
						"Order item “{0}” ({1}) has duplicated “{2}” ({3}) group child modifiers “{4}” ({5}): {6}.",
						cookingItem.GetName(), cookingItem.Id, modifiersGroup.Key.Name,
						modifiersGroup.Key.Id, duplicatedProduct.Name, duplicatedProduct.Id, duplicatedModifierIds);
				}
			}
		}

		/// <summary>
		/// Pairs are collected from both sides, so changing either the order or the reserve
		/// triggers the checks. If the lookup by id returns null, the checks below throw
		/// ArgumentNullException.
		/// </summary>
		private void CheckReserveWithOrdersConstraints()
		{
			var newOrUpdatedOrderReservePairs = context.CachedEntities.ChangedOrders
				.Where(order => order.ReserveId != Guid.Empty)
				.Select(order => new { Order = order, Reserve = GetReserve(context.CachedEntities, order.ReserveId) });

			var newOrUpdatedReserveOrderPairs = context.CachedEntities.ChangedReserves
				.Where(reserve => reserve.OrderId != Guid.Empty)
				.Select(reserve => new { Order = GetOrder(context.CachedEntities, reserve.OrderId), Reserve = reserve });

			// Union compares the anonymous pairs by their Order and Reserve values. A pair reached
			// from both sides is therefore checked once.
			var changes = newOrUpdatedOrderReservePairs.Union(newOrUpdatedReserveOrderPairs);
			foreach (var change in changes)
			{
				CheckReserveGuestsCorrespondsToOrderGuests(change.Reserve, change.Order);

				CheckReserveTableCorrespondsToOrderTable(change.Reserve, change.Order);
			}
		}

		private static void CheckReserveGuestsCorrespondsToOrderGuests(IReserve reserve, IBaseOrder order)
		{
			if (reserve == null)
			{
				throw new ArgumentNullException("reserve");
			}
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			// The reserve's guest count must equal the order's initial guests amount, not any
			// later guest count.
			if (reserve.GuestsCount != order.InitialGuestsAmount)
			{
				throw new ConstraintViolationException("Reserve {0} ({1}) has {2} guests, but corresponding order {3} ({4}) has {5} guests. Use ChangeEstimatedOrderGuestsCount and ChangeReserveGuestsCount methods make them equal.",
					reserve.Number, reserve.Id, reserve.GuestsCount, order.Number, order.Id, order.InitialGuestsAmount);
			}
		}

		private static void CheckReserveTableCorrespondsToOrderTable(IReserve reserve, IBaseOrder order)
		{
			if (reserve == null)
			{
				throw new ArgumentNullException("reserve");
			}
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			// TablesList's != compares the two lists' tables one by one in Num order, not the
			// collection references.
			if (reserve.ReservedTables != order.Tables)
			{
				throw new ConstraintViolationException("Reserve {0} ({1}) is placed on tables {2} ({3}), but corresponding order {4} ({5}) is placed on tables {6} ({7}).",
					reserve.Number, reserve.Id,
					string.Join(",", reserve.ReservedTables.Select(t => t.Num)), string.Join(",", reserve.ReservedTables.Select(t => t.Id)),
					order.Number, order.Id,
					string.Join(",", order.Tables.Select(t => t.Num)), string.Join(",", order.Tables.Select(t => t.Id)));
			}
		}

		/// <summary>
		/// The checks run in this order: deleted, enabled (honouring allowHidden), valid for
		/// orders, and compatible with the order kind. Only the last one depends on the order,
		/// through whether it is a delivery order.
		/// </summary>
		internal static void CheckPaymentTypeIsValidForOrder(IPaymentType paymentType, IBaseOrder order, bool allowHidden = false)
		{
			if (paymentType == null)
			{
				throw new ArgumentNullException("paymentType");
			}
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			if (paymentType.Deleted)
			{
				throw new EntityUsingException(paymentType.Id, "Payment type {0} ({1}) is deleted.", paymentType.Name,
					paymentType.Id);
			}
			if (!Services.Payment.IsEnabled(paymentType, allowHidden))
			{
				throw new EntityUsingException(paymentType.Id, "Using payment type {0} ({1}) is disabled.",
					paymentType.Name, paymentType.Id);
			}
			if (!ServiceFactory.Instance.Payment.IsPaymentTypeValidForOrders(paymentType))
			{
				throw new EntityUsingException(paymentType.Id, "Using payment type {0} ({1}) is disabled for orders.",
					paymentType.Name, paymentType.Id);
			}
			if (!ServiceFactory.Instance.Payment.IsPaymentTypeCompatibleWithOrder(paymentType, order is IDeliveryOrder))
			{
				throw new ConstraintViolationException("Order ({0}) not compatible with payment type {1} ({2}) ", order.Id, paymentType.Name, paymentType.Id);
			}
		}

		/// <summary>
		/// Only the Unconfirmed and New delivery statuses allow the change. The order is not
		/// checked for null here.
		/// </summary>
		internal static void CheckDeliveryIsNewOrUnconfirmedForChangingProperty(IDeliveryOrder order, string propertyName)
		{
			if (!order.Delivery.Status.In(DeliveryStatus.Unconfirmed, DeliveryStatus.New))
			{
				throw new EntityUsingException(order.Id, "Can change property {0} only if delivery is in Unconfirmed or New status",
					propertyName);
			}
		}

		/// <summary>
		/// The exception message lists the allowed statuses joined by commas.
		/// </summary>
		internal static void CheckDeliveryInSelectedStatuses(IDeliveryOrder order, string propertyName, params Brarovo.CashServer.Services.Data.DeliveryStatus[] statuses)
		{
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			if (statuses == null)
			{
				throw new ArgumentNullException("statuses");
			}
			if (!order.Delivery.Status.In(statuses))
			{
				throw new EntityUsingException(order.Id, "Can change property " + propertyName + " only if delivery is in " + string.Join(",", statuses));
			}
		}

		/// <summary>
		/// Only entities implementing IVersionedEntity are checked, and anything else passes. A
		/// stub whose revision differs from the stored SyncRevision was changed after the caller
		/// read it.
		/// </summary>
		internal static void CheckExistingEntityStub<TFrontEntity>(IEntity entity) where TFrontEntity : class, ISynchronizedFrontEntity
		{
			var stub = entity as IVersionedEntity;
			if (stub != null)
			{
				var entityInDb = Services.FrontEntities.Get<TFrontEntity>(stub.Id);
				if (entityInDb.SyncRevision != stub.Revision)
					throw new EntityModifiedException(stub, entityInDb.SyncRevision);
			}
		}

		/// <summary>
		/// The stub must come from the same session and from a strictly earlier action. For
		/// example, a stub created in action 3 fails when used in action 3.
		/// </summary>
		internal static void CheckNewEntityStub(NewEntityStub entityStub, int sessionNumber, int actionNumber)
		{
			if (entityStub.SessionNumber != sessionNumber)
				throw new EntityStubUsingException("Entity " + entityStub.GetType().FullName + " was created in another edit session.");
			if (entityStub.ActionNumber >= actionNumber)
				throw new EntityStubUsingException("Entity " + entityStub.GetType().FullName + " was used before creation.");
		}

		/// <summary>
		/// Accepts 0.001 to 999.999 inclusive, with at most three decimal places.
		/// </summary>
		internal static void CheckProductAmount(decimal amount)
		{
			if (amount < 0.001m)
				throw new ConstraintViolationException(
					"Product amount {0} is too small, it cannot be less than {1}.", amount, 0.001m);
			if (amount > 999.999m)
				throw new ConstraintViolationException(
					"Product amount {0} is too large, it cannot be greater than {1}.", amount,
					999.999m);
			// Math.Round on decimal rounds half to even, so 1.2345 rounds to 1.234. The difference
			// of 0.0005 is non-zero, so the amount is rejected.
			if (amount - Math.Round(amount, 3) != 0)
				throw new ConstraintViolationException(
					"Product amount {0} has more than 3 decimal places.", amount);
		}

		internal static void CheckProductFractionalAmount(IProduct product, decimal amount)
		{
			var fractionalProductAmountMode = Services.Config.CafeSetup.Instance.FractionalProductAmountMode;
			// For example, 2.5 % 1 is 0.5, which is fractional, while 3.000 % 1 is 0 and returns
			// early.
			var isFractionalAmount = amount % Decimal.One != 0;

			if (!isFractionalAmount)
				return;

			if (fractionalProductAmountMode == FractionalProductAmountMode.DENIED)
			{
				throw new ConstraintViolationException(
					"Product amount {0} can not contain fractional part, because restaurant fractional product amount mode is {1}.",
					amount, FractionalProductAmountMode.DENIED);
			}

			// WEIGHT_ONLY allows fractions only for products with UseBalanceForSell set. Any other
			// mode besides DENIED is not rejected here.
			if (fractionalProductAmountMode == FractionalProductAmountMode.WEIGHT_ONLY && !product.UseBalanceForSell)
				throw new ConstraintViolationException(
					"Product amount {0} can not contain fractional part, because restaurant fractional product amount mode is {1} and product is not sold by weight.",
					amount, FractionalProductAmountMode.WEIGHT_ONLY);
		}

		/// <summary>
		/// Throws for products that cannot carry a commodity mark.
		/// </summary>
		internal static void CheckProductCanSetMark(IProduct product)
		{
			if (!product.CanSetMark())
			{
				throw new ConstraintViolationException("Product {0}, id {1} can not set commodity mark.", product.Name, product.Id);
			}
		}
	}
}
