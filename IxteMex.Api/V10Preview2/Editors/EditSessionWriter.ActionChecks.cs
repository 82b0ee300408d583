/*
 * Validation helpers for an edit session's actions: each method checks one precondition on orders,
 * reserves, payment types, deliveries, entity stubs, products, combos, removal types or order
 * items, and throws a specific exception on failure. On success it simply returns. Only
 * CheckReserveWithOrdersConstraints reads session state: it takes the changed orders and reserves
 * from the context's cached entities, pairs each with its counterpart and runs the guest and table
 * checks. The other methods are static and act only on their arguments. Some of them also consult
 * global services for configuration, licensing, payment rules and user sessions.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.V10Preview2.Extensions;
using Gender = IxteMexApiV10::IxteMex.Api.Data.Brd.Gender;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
using OrderItemCourse = IxteMexApiV10::IxteMex.Api.Data.Orders.OrderItemCourse;
using OrderItemIdentifierCode = IxteMexApiV10::IxteMex.Api.Data.Orders.OrderItemIdentifierCode;
using OrderItemIdentifierCodeFlags = IxteMexApiV10::IxteMex.Api.Data.Orders.IdentifierCodeFlags;
using WriteoffOptions = IxteMexApiV10::IxteMex.Api.Data.Orders.WriteoffOptions;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Api.V10Preview2.Editors
{
    using IxteMexApiV10::IxteMex.Api;
	internal sealed partial class EditSessionWriter : IDisposable
	{
		/// <summary>
		/// Pairs are collected from both sides, so a change to only the order or only the reserve
		/// still triggers the cross-checks. The first failing pair throws, and later pairs are not
		/// checked.
		/// </summary>
		private void CheckReserveWithOrdersConstraints()
		{
			// Orders whose ReserveId is Guid.Empty have no reserve and are skipped. The rest are
			// matched with their reserve through GetReserve.
			IEnumerable<(IBaseOrderBuilder Order, IReserveBuilder Reserve)> changedOrderReserveRelations =
				context.CachedEntities.ChangedOrders.Where(order => order.ReserveId != Guid.Empty)
					.Select(order => (Order: order, Reserve: GetReserve(context.CachedEntities, order.ReserveId)));
			// This is the same lookup run the other way: reserves with a non-empty OrderId are
			// matched with their order through GetOrder.
			IEnumerable<(IBaseOrderBuilder Order, IReserveBuilder Reserve)> changedReserveOrderRelations =
				context.CachedEntities.ChangedReserves.Where(reserve => reserve.OrderId != Guid.Empty)
					.Select(reserve => (Order: GetOrder(context.CachedEntities, reserve.OrderId), Reserve: reserve));

			// Union removes pairs that compare equal under the tuple's component equality. This
			// matters when both the order and its reserve changed, since each side then yields the
			// same pair.
			foreach (var (order, reserve) in changedOrderReserveRelations.Union(changedReserveOrderRelations))
			{
				// Guest counts are checked before tables. A pair that is wrong on both therefore
				// reports the guest mismatch.
				CheckReserveGuestsCorrespondsToOrderGuests(reserve, order);
				CheckReserveTableCorrespondsToOrderTable(reserve, order);
			}
		}

		private static void CheckReserveGuestsCorrespondsToOrderGuests(IReserve reserve, IBaseOrder order)
		{
			if (reserve == null) throw new ArgumentNullException(nameof(reserve));
			if (order == null) throw new ArgumentNullException(nameof(order));

			// The reserve's guest count must equal the order's initial guest amount. For example,
			// a reserve for 4 guests linked to an order started with 3 throws.
			if (reserve.GuestsCount != order.InitialGuestsAmount)
				throw new ConstraintViolationException("Reserve {0} ({1}) has {2} guests, but corresponding order {3} ({4}) has {5} guests. "
					+ "Use ChangeEstimatedOrderGuestsCount and ChangeReserveGuestsCount methods make them equal.",
						reserve.Number, reserve.Id, reserve.GuestsCount, order.Number, order.Id, order.InitialGuestsAmount);
		}

		private static void CheckReserveTableCorrespondsToOrderTable(IReserve reserve, IBaseOrder order)
		{
			if (reserve == null) throw new ArgumentNullException(nameof(reserve));
			if (order == null) throw new ArgumentNullException(nameof(order));

			// The message lists both table numbers and ids for each side, joined by commas, so the
			// two placements can be compared.
			if (reserve.ReservedTables != order.Tables)
				throw new ConstraintViolationException("Reserve {0} ({1}) is placed on tables {2} ({3}), but corresponding order {4} ({5}) is placed on tables {6} ({7}).",
					reserve.Number, reserve.Id, string.Join(",", reserve.ReservedTables.Select(t => t.Num)), string.Join(",", reserve.ReservedTables.Select(t => t.Id)),
					order.Number, order.Id, string.Join(",", order.Tables.Select(t => t.Num)), string.Join(",", order.Tables.Select(t => t.Id)));
		}

		/// <summary>
		/// The checks run in a fixed order: the payment type is not deleted, it is enabled, it is
		/// valid for orders, and it is compatible with this kind of order. The first three failures
		/// carry the InactivePaymentType reason; the last carries no reason.
		/// </summary>
		internal static void CheckPaymentTypeIsValidForOrder(IPaymentType paymentType, IBaseOrder order, bool allowHidden = false)
		{
			if (paymentType == null) throw new ArgumentNullException(nameof(paymentType));
			if (order == null) throw new ArgumentNullException(nameof(order));

			if (paymentType.Deleted)
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.InactivePaymentType,
					"Payment type {0} ({1}) is deleted.", paymentType.Name, paymentType.Id);

			// allowHidden is passed straight to IsEnabled, so callers can let hidden payment types
			// through this step.
			if (!Services.Payment.IsEnabled(paymentType, allowHidden))
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.InactivePaymentType,
					"Using payment type {0} ({1}) is disabled.", paymentType.Name, paymentType.Id);

			if (!ServiceFactory.Instance.Payment.IsPaymentTypeValidForOrders(paymentType))
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.InactivePaymentType,
					"Using payment type {0} ({1}) is disabled for orders."
					, paymentType.Name, paymentType.Id);

			// Compatibility depends only on whether the order is a delivery order.
			if (!ServiceFactory.Instance.Payment.IsPaymentTypeCompatibleWithOrder(paymentType, order is IDeliveryOrder))
				throw new ConstraintViolationException("Order ({0}) not compatible with payment type {1} ({2}) ",
					order.Id, paymentType.Name, paymentType.Id);
		}

		internal static void CheckDeliveryIsNewOrUnconfirmedForChangingProperty(IDeliveryOrder order, string propertyName)
		{
			// Only the Unconfirmed and New delivery statuses allow the change. Any other status
			// throws EntityUsingException, which carries the order id and the property name.
			if (order.Delivery.Status.NotIn(DeliveryStatus.Unconfirmed, DeliveryStatus.New))
			{
				throw new EntityUsingException(order.Id, "Can change property {0} only if delivery is in Unconfirmed or New status", new object[] { propertyName });
			}
		}

		/// <summary>
		/// This is the general form of the previous check, with the caller choosing the allowed
		/// statuses. The allowed statuses appear in the message, comma-separated.
		/// </summary>
		internal static void CheckDeliveryInSelectedStatuses(IDeliveryOrder order, string propertyName,
			params DeliveryStatus[] statuses)
		{
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (statuses == null) throw new ArgumentNullException(nameof(statuses));

			if (order.Delivery.Status.NotIn(statuses))
			{
				throw new EntityUsingException(order.Id, "Can change property " + propertyName
					+ " only if delivery is in " + string.Join(",", statuses));
			}
		}

		internal static void CheckExistingEntityStub<TFrontEntity>(IxteMexApiV10::IxteMex.Api.Data.Common.IEntity entity)
			where TFrontEntity : class, IFrontEntity
		{
			// Only versioned entities are compared; other entities pass without any lookup.
			if (entity is IxteMexApiV10::IxteMex.Api.Data.Common.IVersionedEntity versionedEntity)
			{
				var sourceEntity = Services.FrontEntities.Get<TFrontEntity>(versionedEntity.Id);
				// The stub is stale when the current front entity's LocalRevision differs from the
				// revision the stub carries. For example, a stub at revision 5 against a current
				// revision of 6 throws EntityModifiedException with revision 6.
				if (sourceEntity.LocalRevision != versionedEntity.Revision)
				{
					throw new EntityModifiedException(versionedEntity, sourceEntity.LocalRevision);
				}
			}
		}

		internal static void CheckNewEntityStub(NewEntityStub entityStub, int sessionNumber, int actionNumber)
		{
			// A new-entity stub is valid only inside the edit session that created it.
			if (entityStub.SessionNumber != sessionNumber)
				throw new EntityStubUsingException("Entity " + entityStub.GetType().FullName +
					" was created in another edit session.");

			// The stub must have been created by an earlier action. For example, a stub made in
			// action 3 and used in action 3 throws, while use in action 4 passes.
			if (entityStub.ActionNumber >= actionNumber)
				throw new EntityStubUsingException("Entity " + entityStub.GetType().FullName +
					" was used before creation.");
		}

		internal static void CheckProductAmount(decimal amount)
		{
			// Product amounts must lie in [0.001, 999.999], so zero and negative amounts are
			// rejected.
			if (amount < 0.001m)
				throw new ConstraintViolationException(
					"Product amount {0} is too small, it cannot be less than {1}.",
					amount, 0.001m);

			if (amount > 999.999m)
				throw new ConstraintViolationException(
					"Product amount {0} is too large, it cannot be greater than {1}.",
					amount, 999.999m);

			// Rounding to three places must not change the value. For example, 1.0004 rounds to
			// 1.000 and leaves 0.0004, so it throws. 1.5000 leaves 0 and passes, because trailing
			// zeros do not count.
			if (amount - Math.Round(amount, 3) != 0.0m)
				throw new ConstraintViolationException(
					"Product amount {0} has more than 3 decimal places.",
					amount);
		}

		internal static void CheckProductFractionalAmount(IProduct product, decimal amount)
		{
			FractionalProductAmountMode fractionalProductAmountMode = Services.Config.CafeSetup.Instance.FractionalProductAmountMode;

			// A zero remainder means a whole amount, which passes under every mode. A negative
			// fraction such as -1.5 leaves a non-zero remainder and goes on to the mode checks.
			if (amount % 1 == decimal.Zero)
				return; // целые числа всегда допустимы

			if (fractionalProductAmountMode == FractionalProductAmountMode.DENIED)
				throw new ConstraintViolationException(
					"Product amount {0} can not contain fractional part, because restaurant fractional product amount mode is {1}.", 
					amount, FractionalProductAmountMode.DENIED);

			// Under WEIGHT_ONLY, fractions are allowed only for products sold by balance. For
			// example, 0.5 of a product without UseBalanceForSell throws. Modes other than DENIED
			// and WEIGHT_ONLY accept fractions.
			if (fractionalProductAmountMode == FractionalProductAmountMode.WEIGHT_ONLY && !product.UseBalanceForSell)
				throw new ConstraintViolationException(
					"Product amount {0} can not contain fractional part, because restaurant fractional product amount mode is {1} and product is not sold by weight.", 
					amount, FractionalProductAmountMode.WEIGHT_ONLY);
		}

		internal static void CheckProductCanSetMark(IProduct product)
		{
			// Failure carries the WithCommodityMark reason so callers can tell it apart from other
			// constraint violations.
			if (!product.CanSetMark())
				throw new ConstraintViolationException(
					ConstraintViolationExceptionReason.WithCommodityMark,
					"Product {0}, id {1} can not set commodity mark.", product.Name, product.Id);
		}

		internal static void CheckProductCanSetMarkingCodes(IProduct product, IReadOnlyCollection<OrderItemIdentifierCode> codes)
		{
			// Products that can carry a mark accept any codes.
			if (product.CanSetMark())
				return;

			// For other products, only codes with the MarkingCode flag are rejected. An empty
			// collection passes.
			if (codes.Any(code => code.Flags.HasFlag(OrderItemIdentifierCodeFlags.MarkingCode)))
				throw new ConstraintViolationException(
					$"Product \"{product.Name}\" does not support marking codes, but one or more codes have the {nameof(OrderItemIdentifierCodeFlags.MarkingCode)} flag.");
		}

		internal static void CheckProductWithCommodityMarkAmount(IProduct product, decimal amount)
		{
			// Only products marked per unit are restricted. An amount of exactly 1, a product sold
			// by balance, or an active multi-quantity marks license each lets the amount through.
			// For example, 2 of a per-unit marked, non-weighed product without that license
			// throws.
			if (!product.CanSetMarkPerUnit())
				return;
			if (amount == 1m)
				return;
			if (product.UseBalanceForSell)
				return;
			if (Services.License.IsMultiQtyMarksActive)
				return;
			throw new ConstraintViolationException(
				ConstraintViolationExceptionReason.WithCommodityMark,
				"Product {0}, id {1} with commodity mark amount {2} must be equal to {3}.", product.Name, product.Id, amount, 1m);
		}

		internal static void CheckProductWithCommodityMarkChangedAmount(IProduct product, decimal currentAmount, decimal changedAmount)
		{
			// The ceilings count whole units, each of which would need its own mark.
			decimal prev = Math.Ceiling(currentAmount);
			decimal curr = Math.Ceiling(changedAmount);
			// The restriction applies only to products for which CanChangeAmountIfMarked returns
			// true.
			if (!product.CanChangeAmountIfMarked())
				return;
			// Decreases and unchanged amounts always pass.
			if (currentAmount >= changedAmount)
				return;
			// An increase within the same whole unit passes. For example, 1.2 to 1.8 gives
			// ceilings 2 and 2 and passes, while 1.2 to 2.1 gives 2 and 3 and throws unless the
			// multi-quantity marks license is active.
			if (curr - prev <= 0.0m)
				return;
			if (Services.License.IsMultiQtyMarksActive)
				return;
			throw new ConstraintViolationException(
				ConstraintViolationExceptionReason.WithCommodityMark,
				"Product {0}, id {1} with commodity mark is unable to change amount from {2} to {3}. Add a new item instead.", product.Name, product.Id, currentAmount, changedAmount);
		}

		public static void CheckOrderContainsCombo(IOrderCombo combo, IBaseOrderBuilder order)
		{
			// Combos are matched by Id only. An order with no combos always throws.
			if (order.Combos.All(c => !c.Id.Equals(combo.Id)))
				throw new ConstraintViolationException($"Order '{order.Id}' does not contain combo '{combo.Id}'.");
		}

		internal static void CheckComboAmount(int amount)
		{
			// The amount is an int compared against decimal bounds, so in effect only 1 through
			// 999 pass. For example, 0 and 1000 both throw.
			if (amount < 0.001m)
				throw new ConstraintViolationException(
					"Combo amount {0} is too small, it cannot be less than {1}.", amount, 0.001m);

			if (amount > 999.999m)
				throw new ConstraintViolationException(
					"Combo amount {0} is too large, it cannot be greater than {1}.", amount, 999.999m);

		}

		internal static void CheckComboPrice(decimal price)
		{
			// Negative prices and prices above 9999999999.999999999 are rejected before the
			// currency-specific check runs.
			if (price < decimal.Zero || price > 9999999999.999999999m)
				throw new ConstraintViolationException("Combo price must be between [{0}, {1}]", 0, 9999999999.999999999m);

			// The parameter name is passed so the currency check can report which value failed.
			CheckPriceForCurrencySettings(price, nameof(price));
		}

		internal static void CheckSplittedCompoundItemAmount(decimal amount)
		{
			// The amount is split evenly into two components, and each half must itself be a valid
			// amount.
			decimal halfAmount = amount / 2;
			// Each half must be at least 0.001. For example, 0.001 gives 0.0005 and throws.
			if (halfAmount < 0.001m)
				throw new ConstraintViolationException(
					"Compound item amount {0} is too small for two components, amount of each component cannot be less than {1}.",
					amount, 0.001m);

			// Each half must have at most three decimals. For example, 0.003 gives 0.0015 and
			// throws, while 0.004 gives 0.002 and passes.
			if (halfAmount - Math.Round(halfAmount, 3) != 0.0m)
				throw new ConstraintViolationException(
					"Compound item amount {0} is invalid for two components, because amount of each component has more than 3 decimal places.",
					amount);
		}

		internal static void CheckProductCourse(OrderItemCourse course)
		{
			// This rejects numeric values that name no member of the enum, such as an arbitrary
			// integer cast to OrderItemCourse.
			if (!Enum.IsDefined(typeof(OrderItemCourse), course))
				throw new ArgumentOutOfRangeException(nameof(course), course, $"Order item course must be one of the {nameof(OrderItemCourse)} enum values");
		}

		/// <summary>
		/// Delivery and fast-food orders accept only DontIncludeCourses. The delivery condition is
		/// tested first, so an order matching both reports the delivery message.
		/// </summary>
		internal static void CheckProductCourseAndOrderTypeCompatibility(OrderItemCourse course, string productName, IBaseOrder order)
		{
			if (order is IDeliveryOrder && course != OrderItemCourse.DontIncludeCourses)
				throw new ConstraintViolationException($"Cannot use course {course} for product {productName} in order №{order.Number} ({order.Id}) of type DeliveryOrder. " +
					$"Delivery orders don't support cooking courses since all order items should be delivered together.");

			if (order.IsFastFoodOrder() && course != OrderItemCourse.DontIncludeCourses)
				throw new ConstraintViolationException($"Cannot use course {course} for product {productName} in order №{order.Number} ({order.Id}) in FastFood service mode. " +
					$"FastFood orders don't support cooking courses since cooking of all order items should start immediately.");
		}

		internal static void CheckGender(Gender gender)
		{
			// As with courses, undefined numeric enum values are rejected with
			// ArgumentOutOfRangeException.
			if (!Enum.IsDefined(typeof(Gender), gender))
				throw new ArgumentOutOfRangeException(nameof(gender), gender, $"Client gender must be one of the {nameof(Gender)} enum values");
		}

		internal static void PreCheckDeletionComment(string comment)
		{
			// A null comment is allowed. The limit is 255 characters, so a 256-character comment
			// throws.
			if (comment != null && comment.Length > 255)
				throw new ConstraintViolationException("Length of order item deletion comment („{0}“) is greater than max comment length ({1}).", comment, 255);
		}

		/// <summary>
		/// The checks run in order: the removal type is usable manually, the required comment is
		/// present, and the removal type's account and write-off type agree. Only then is the
		/// requested write-off option matched against the removal type.
		/// </summary>
		internal static void CheckWriteoffOptions(string comment, WriteoffOptions writeoffOptions, IRemovalType removalType, IUser user)
		{
			if (!removalType.IsAvailableForManualInFront)
				throw new ConstraintViolationException("Removal type “{0}” ({1}) isn't allowed for usage.", removalType.Name, removalType.Id);

			if (removalType.ReasonRequired && comment.IsNullOrWhiteSpace())
				throw new ConstraintViolationException("Removal type “{0}” ({1}) hasn't a required comment.", removalType.Name, removalType.Id);

			// A removal type must have an account exactly when it allows some write-off. A
			// mismatch in either direction throws EntityUsingException with the removal type's id.
			if (removalType.Account == null && removalType.WriteoffType != WriteoffType.None)
				throw new EntityUsingException(removalType.Id, $"Removal type “{removalType.Name}” fields are inconsistent: account is null, but some write-off types are available.");
			if (removalType.Account != null && removalType.WriteoffType == WriteoffType.None)
				throw new EntityUsingException(removalType.Id, $"Removal type “{removalType.Name}” fields are inconsistent: account is not null, but there is no available write-off type.");

			switch (writeoffOptions.WriteoffType)
			{
				case WriteoffOptions.Type.Default:
					// For Default, a user is needed only when the removal type's write-off type is
					// exactly Waiter. That user must have an open personal session; every other
					// write-off type passes.
					if (removalType.WriteoffType == WriteoffType.Waiter)
					{
						if (user == null)
							throw new ConstraintViolationException("Removal type “{0}” has only available write-off type “{1}”, which has no required user.", removalType.Name, WriteoffType.Waiter);
						if (!Services.Users.HasPersonalSession(user))
							throw new ConstraintViolationException("Selected user “{0}” doesn't have open personal session.", user.Name);
					}
					break;
				case WriteoffOptions.Type.NoWriteoff:
					// NoWriteoff is allowed only when the removal type permits no write-off at
					// all.
					if (removalType.WriteoffType != WriteoffType.None)
						throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);
					break;
				case WriteoffOptions.Type.AsEmployee:
					// AsEmployee requires the removal type to include the Cafe flag.
					if (!removalType.WriteoffType.HasFlag(WriteoffType.Cafe))
						throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);
					break;
				case WriteoffOptions.Type.AsExternalPerson:
					// AsExternalPerson requires the removal type to include the User flag.
					if (!removalType.WriteoffType.HasFlag(WriteoffType.User))
						throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);
					break;
				case WriteoffOptions.Type.SelectedEmployee:
					// SelectedEmployee requires the Waiter flag, a non-null user, and an open
					// personal session for that user, checked in that order.
					if (!removalType.WriteoffType.HasFlag(WriteoffType.Waiter))
						throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);
					if (user == null)
						throw new ConstraintViolationException("Removal type “{0}” write-off type “{1}” requires a user.", removalType.Name, writeoffOptions.WriteoffType);
					if (!Services.Users.HasPersonalSession(user))
						throw new ConstraintViolationException("Selected user “{0}” doesn't have open personal session.", user.Name);
					break;
				default:
					// Any value outside the five handled options throws
					// InvalidEnumArgumentException with its numeric value.
					throw new InvalidEnumArgumentException(nameof(writeoffOptions), (int)writeoffOptions.WriteoffType, typeof(WriteoffOptions.Type));
			}
		}

		public static void CheckOrderStatusIsNew(OrderStatus orderStatus)
		{
			// The internal status is compared, but the message shows API status names. It converts
			// the current status and names New as the required status.
			if (orderStatus != OrderStatus.NEW)
				throw new ConstraintViolationException(
					"Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}”.",
					orderStatus.ToApiOrderStatus(),
					IxteMexApiV10::IxteMex.Api.Data.Orders.OrderStatus.New);
		}

		public static void CheckOrderStatusIsClosed(OrderStatus orderStatus)
		{
			// The required internal status is CLOSED, and the message presents it as the API Bill
			// status.
			if (orderStatus != OrderStatus.CLOSED)
				throw new ConstraintViolationException(
					"Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}”.",
					orderStatus.ToApiOrderStatus(),
					IxteMexApiV10::IxteMex.Api.Data.Orders.OrderStatus.Bill);
		}

		public static void CheckDeletePrintedOrderItem(IRootOrderItem orderItem)
		{
			// The checks run in order: the item was printed, is not already deleted, is not a
			// plain service item, and is not a running time-pay service. An unprinted item is
			// directed to DeleteOrderItemProduct instead.
			if (!orderItem.PrintTime.HasValue)
				throw new ConstraintViolationException($"Order item product {orderItem.GetName()} ({orderItem.Id}) wasn't printed and cannot be deleted with “DeletePrintedOrderItemProduct” method. Use “DeleteOrderItemProduct” instead.");
			if (orderItem.IsDeleted())
				throw new ConstraintViolationException($"Order item product {orderItem.GetName()} ({orderItem.Id}) has already been deleted and cannot be deleted again.");
			// Printed service items raise NotSupportedException rather than a constraint
			// violation.
			if (orderItem is IServiceOrderItem)
				throw new NotSupportedException($"Cannot delete “{((IServiceOrderItem)orderItem).GetName()}” ({orderItem.Id}). Deleting printed service order items is not supported.");
			// A time-pay service item that has started must be stopped before it can be deleted.
			if (orderItem is ITimePayServiceOrderItem serviceOrderItem && serviceOrderItem.IsStarted())
				throw new ConstraintViolationException(
					$"Order item product {orderItem.GetName()} ({orderItem.Id}) is running service. Stop service before deleting.");
		}
	}
}
