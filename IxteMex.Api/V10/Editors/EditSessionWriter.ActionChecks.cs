/*
 * Validation checks used while an edit session writes changes: each method tests one rule about
 * orders, reserves, deliveries, products, combos, payment types or removal types. Each returns
 * normally when the rule holds and otherwise throws an exception describing the first rule broken,
 * so the order of checks inside a method decides which message the caller sees.
 * CheckReserveWithOrdersConstraints is the only instance member; it reads the session context's
 * cached changed orders and reserves and pairs each with its linked counterpart. The static checks
 * read settings through Services and ServiceFactory.Instance (cafe setup, license, payment and
 * user services), so their outcome can depend on configuration at call time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.V10.Extensions;
using IEntity=IxteMex.Api.Data.Common.IEntity;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Api.V10.Editors
{
	sealed partial class EditSessionWriter : IDisposable
	{
		#region Constraints checkers

		/// <summary>
		/// Validates every order and reserve linked to each other in which at least one side
		/// changed in this session, so editing either side alone cannot leave the pair
		/// inconsistent.
		/// </summary>
		private void CheckReserveWithOrdersConstraints()
		{
			// Both queries are deferred, so GetReserve and GetOrder run only while the loop below
			// enumerates them. Entities with an empty link id are skipped and never looked up.
			var changedOrdersWithReserves = context
				.CachedEntities
				.ChangedOrders
				.Where(order => order.ReserveId != Guid.Empty)
				.Select(order => new
				{
					Order = order,
					Reserve = GetReserve(context.CachedEntities, order.ReserveId)
				});

			var changedReservesWithOrders = context
				.CachedEntities
				.ChangedReserves
				.Where(reserve => reserve.OrderId != Guid.Empty)
				.Select(reserve => new
				{
					Order = GetOrder(context.CachedEntities, reserve.OrderId),
					Reserve = reserve
				});

			// Union drops pairs that compare equal (anonymous types compare by their property
			// values), so when both sides changed and both lookups yield equal entities, the pair
			// is checked only once.
			foreach (var pair in changedOrdersWithReserves.Union(changedReservesWithOrders))
			{
				// Guests are checked before tables, so a pair that breaks both rules reports only
				// the guest mismatch.
				CheckReserveGuestsCorrespondsToOrderGuests(pair.Reserve, pair.Order);
				CheckReserveTableCorrespondsToOrderTable(pair.Reserve, pair.Order);
			}
		}

		private static void CheckReserveGuestsCorrespondsToOrderGuests(Brarovo.CashServer.Services.Data.IReserve reserve, IBaseOrder order)
		{
			if (reserve == null) throw new ArgumentNullException("reserve");
			if (order == null) throw new ArgumentNullException("order");
			// The reserve is compared with the order's initial guest amount. For example, a
			// reserve with 4 guests and an order with InitialGuestsAmount 3 throws.
			if (reserve.GuestsCount != order.InitialGuestsAmount)
				throw new ConstraintViolationException(
					"Reserve {0} ({1}) has {2} guests, but corresponding order {3} ({4}) has {5} guests. " +
					"Use ChangeEstimatedOrderGuestsCount and ChangeReserveGuestsCount methods make them equal.",
					reserve.Number, reserve.Id, reserve.GuestsCount, order.Number, order.Id, order.InitialGuestsAmount);
		}

		private static void CheckReserveTableCorrespondsToOrderTable(Brarovo.CashServer.Services.Data.IReserve reserve, IBaseOrder order)
		{
			if (reserve == null) throw new ArgumentNullException("reserve");
			if (order == null) throw new ArgumentNullException("order");
			// The message lists table numbers and ids from both sides, joined with commas.
			if (reserve.ReservedTables != order.Tables)
				throw new ConstraintViolationException(
					"Reserve {0} ({1}) is placed on tables {2} ({3}), but corresponding order {4} ({5}) is placed on tables {6} ({7}).",
					reserve.Number, reserve.Id, string.Join(",", reserve.ReservedTables.Select(t => t.Num)),
					string.Join(",", reserve.ReservedTables.Select(t => t.Id)), order.Number, order.Id,
					string.Join(",", order.Tables.Select(t => t.Num)), string.Join(",", order.Tables.Select(t => t.Id)));
		}

		/// <summary>
		/// Checks run from the cheapest local flags to the service queries: deleted, then enabled
		/// (hidden types pass only when allowHidden is true), then usable for orders, then
		/// compatible with this kind of order. The first failure is the one reported.
		/// </summary>
		internal static void CheckPaymentTypeIsValidForOrder(IPaymentType paymentType, IBaseOrder order, bool allowHidden = false)
		{
			if (paymentType == null) throw new ArgumentNullException("paymentType");
			if (order == null) throw new ArgumentNullException("order");

			if (paymentType.Deleted)
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.EntityInvalid,
					"Payment type {0} ({1}) is deleted.", paymentType.Name, paymentType.Id);

			if (!Services.Payment.IsEnabled(paymentType, allowHidden))
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.EntityInvalid,
					"Using payment type {0} ({1}) is disabled.", paymentType.Name, paymentType.Id);

			if (!ServiceFactory.Instance.Payment.IsPaymentTypeValidForOrders(paymentType))
			{
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.EntityInvalid,
					"Using payment type {0} ({1}) is disabled for orders.", paymentType.Name, paymentType.Id);
			}

			// The compatibility query receives only whether the order is a delivery order, not the
			// order itself.
			if (!ServiceFactory.Instance.Payment.IsPaymentTypeCompatibleWithOrder(paymentType, order is IDeliveryOrder))
				throw new ConstraintViolationException(
					"Order ({0}) not compatible with payment type {1} ({2}) ", order.Id, paymentType.Name, paymentType.Id);
		}

		internal static void CheckDeliveryIsNewOrUnconfirmedForChangingProperty(IDeliveryOrder order, string propertyName)
		{
			// Only the Unconfirmed and New delivery statuses allow the property change; any other
			// status throws for the given order id.
			if (order.Delivery.Status.NotIn(DeliveryStatus.Unconfirmed, DeliveryStatus.New))
			{
				throw new EntityUsingException(order.Id,
					"Can change property {0} only if delivery is in Unconfirmed or New status", propertyName);
			}
		}

		/// <summary>
		/// General form of the status check above, where the caller supplies the allowed statuses.
		/// The message joins the enum names with commas.
		/// </summary>
		internal static void CheckDeliveryInSelectedStatuses(IDeliveryOrder order, string propertyName,
			params DeliveryStatus[] statuses)
		{
			if (order == null) throw new ArgumentNullException("order");
			if (statuses == null) throw new ArgumentNullException("statuses");

			if (order.Delivery.Status.NotIn(statuses))
			{
				throw new EntityUsingException(order.Id,
					"Can change property " + propertyName + " only if delivery is in " +
					string.Join(",", statuses));
			}
		}

		/// <summary>
		/// Only versioned entities are compared; any other entity returns without a lookup. The
		/// check throws when the front entity's current local revision differs from the revision
		/// the client holds, so a change based on stale data is refused and the exception carries
		/// the current revision.
		/// </summary>
		internal static void CheckExistingEntityStub<TFrontEntity>(IEntity entity) where TFrontEntity : class, IFrontEntity
		{
			var versioned = entity as IVersionedEntity;
			if (versioned == null)
				return;

			var cashEntity = Services.FrontEntities.Get<TFrontEntity>(versioned.Id);
			if (cashEntity.LocalRevision != versioned.Revision)
			{
				throw new EntityModifiedException(versioned, cashEntity.LocalRevision);
			}
		}

		/// <summary>
		/// A new-entity stub is valid only inside the session that created it, and only in an
		/// action after the one that created it. For example, a stub created by action 5 used by
		/// action 5 throws, while the same stub used by action 6 passes.
		/// </summary>
		internal static void CheckNewEntityStub(NewEntityStub entityStub, int sessionNumber, int actionNumber)
		{
			if (entityStub.SessionNumber != sessionNumber)
				throw new EntityStubUsingException("Entity " + entityStub.GetType().FullName + " was created in another edit session.");
			if (entityStub.ActionNumber >= actionNumber)
				throw new EntityStubUsingException("Entity " + entityStub.GetType().FullName + " was used before creation.");
		}

		/// <summary>
		/// Allowed amounts lie in [0.001, 999.999] with at most three decimal places.
		/// </summary>
		internal static void CheckProductAmount(decimal amount)
		{
			if (amount < 0.001m)
			{
				throw new ConstraintViolationException("Product amount {0} is too small, it cannot be less than {1}.", amount,
					0.001m);
			}

			if (amount > 999.999m)
			{
				throw new ConstraintViolationException("Product amount {0} is too large, it cannot be greater than {1}.", amount,
					999.999m);
			}

			// Any digits past the third decimal place make the difference non-zero. For example,
			// 1.2345 rounds to 1.234 and leaves 0.0005, so it throws, while 2.5 passes.
			if (amount - Math.Round(amount, 3) != 0)
			{
				throw new ConstraintViolationException("Product amount {0} has more than 3 decimal places.", amount);
			}
		}

		/// <summary>
		/// Whole amounts always pass, whatever the mode. For example, 3 returns at once, while 1.5
		/// throws under DENIED and, under WEIGHT_ONLY, passes only for products with
		/// UseBalanceForSell.
		/// </summary>
		internal static void CheckProductFractionalAmount(IProduct product, decimal amount)
		{
			var mode = Services.Config.CafeSetup.Instance.FractionalProductAmountMode;
			if (amount % 1 == 0)
			{
				return;
			}
			if (mode == FractionalProductAmountMode.DENIED)
			{
				throw new ConstraintViolationException(
					"Product amount {0} can not contain fractional part, because restaurant fractional product amount mode is {1}.",
					amount, FractionalProductAmountMode.DENIED);
			}

			if (mode == FractionalProductAmountMode.WEIGHT_ONLY && !product.UseBalanceForSell)
			{
				throw new ConstraintViolationException(
					"Product amount {0} can not contain fractional part, because restaurant fractional product amount mode is {1} and product is not sold by weight.",
					amount, FractionalProductAmountMode.WEIGHT_ONLY);
			}
		}

		internal static void CheckProductCanSetMark(IProduct product)
		{
			if (!product.CanSetMark())
			{
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.CommodityMarkRestriction,
					"Product {0}, id {1} can not set commodity mark.", product.Name, product.Id);
			}
		}

		/// <summary>
		/// Products that can be marked accept any codes. For other products, only codes carrying
		/// the MarkingCode flag are refused, so an empty collection passes.
		/// </summary>
		internal static void CheckProductCanSetMarkingCodes(IProduct product, IReadOnlyCollection<IxteMex.Api.Data.Orders.OrderItemIdentifierCode> codes)
		{
			if (product.CanSetMark())
			{
				return;
			}

			if (codes.Any(code => code.Flags.HasFlag(IxteMex.Api.Data.Orders.IdentifierCodeFlags.MarkingCode)))
			{
				throw new ConstraintViolationException(
					$"Product \"{product.Name}\" does not support marking codes, but one or more codes have the {nameof(IxteMex.Api.Data.Orders.IdentifierCodeFlags.MarkingCode)} flag.");
			}
		}

		internal static void CheckProductWithCommodityMarkAmount(IProduct product, decimal amount)
		{
			// No limit applies to products without per-unit marks, to an amount of exactly 1, or
			// to products sold by weight. Beyond that, the multi-quantity marks license lifts the
			// limit.
			if (!product.CanSetMarkPerUnit() || amount == 1 || product.UseBalanceForSell)
			{
				return;
			}

			if (Services.License.IsMultiQtyMarksActive)
			{
				return;
			}

			throw new ConstraintViolationException(ConstraintViolationExceptionReason.CommodityMarkRestriction,
				"Product {0}, id {1} with commodity mark amount {2} must be equal to {3}.", product.Name, product.Id, amount, 1m);
		}

		internal static void CheckProductWithCommodityMarkChangedAmount(IProduct product, decimal currentAmount, decimal changedAmount)
		{
			// Both amounts are rounded up to whole units so that only an increase into a new whole
			// unit is refused. For example, 1.2 to 1.8 gives 2 and 2 and passes, while 1.2 to 2.1
			// gives 2 and 3 and reaches the license check.
			var flooredCurrentAmount = Math.Ceiling(currentAmount);
			var flooredNewAmount = Math.Ceiling(changedAmount);
			// Decreases and unchanged amounts always pass, as do products for which
			// CanChangeAmountIfMarked is false.
			if (!product.CanChangeAmountIfMarked() || currentAmount >= changedAmount ||
				flooredNewAmount - flooredCurrentAmount <= 0)
			{
				return;
			}
			if (Services.License.IsMultiQtyMarksActive)
			{
				return;
			}

			throw new ConstraintViolationException(ConstraintViolationExceptionReason.CommodityMarkRestriction,
				"Product {0}, id {1} with commodity mark is unable to change amount from {2} to {3}. Add a new item instead.",
				product.Name, product.Id, currentAmount, changedAmount);
		}

		public static void CheckOrderContainsCombo(IOrderCombo combo, IBaseOrderBuilder order)
		{
			// All is true on an empty sequence, so an order with no combos always throws here.
			if (order.Combos.All(c => !c.Id.Equals(combo.Id)))
			{
				throw new ConstraintViolationException(
					string.Format("Order '{0}' does not contain combo '{1}'.",
					order.Id, combo.Id));
			}
		}

		internal static void CheckComboAmount(int amount)
		{
			if (amount < 0.001m)
			{
				throw new ConstraintViolationException("Combo amount {0} is too small, it cannot be less than {1}.", amount,
					0.001m);
			}

			if (amount > 999.999m)
			{
				throw new ConstraintViolationException("Combo amount {0} is too large, it cannot be greater than {1}.", amount,
					999.999m);
			}
		}

		internal static void CheckComboPrice(decimal price)
		{
			// The range check runs before CheckPriceForCurrencySettings, so an out-of-range price
			// never reaches the currency check.
			if (price < 0 || price > 9999999999.999999999m)
			{
				throw new ConstraintViolationException("Combo price must be between [{0}, {1}]",
					0,
					9999999999.999999999m);
			}

			CheckPriceForCurrencySettings(price, "price");
		}

		internal static void CheckSplittedCompoundItemAmount(decimal amount)
		{
			// The amount must split into two components, each at least 0.001 with at most three
			// decimals. For example, 0.001 halves to 0.0005 and throws, 0.003 halves to 0.0015 and
			// throws on the decimal test, and 0.004 halves to 0.002 and passes.
			var halfAmount = amount / 2m;
			if (halfAmount < 0.001m)
			{
				throw new ConstraintViolationException(
					"Compound item amount {0} is too small for two components, amount of each component cannot be less than {1}.",
					amount, 0.001m);
			}

			if (halfAmount - Math.Round(halfAmount, 3) != 0)
			{
				throw new ConstraintViolationException(
					"Compound item amount {0} is invalid for two components, because amount of each component has more than 3 decimal places.",
					amount);
			}
		}

		internal static void CheckProductCourse(IxteMex.Api.Data.Orders.OrderItemCourse course)
		{
			// Enum.IsDefined rejects numeric values cast to the enum that match no named member,
			// such as (OrderItemCourse)99.
			if (!Enum.IsDefined(typeof(IxteMex.Api.Data.Orders.OrderItemCourse), course))
			{
				throw new ArgumentOutOfRangeException("course", course, "Order item course must be one of the OrderItemCourse enum values");
			}
		}

		internal static void CheckProductCourseAndOrderTypeCompatibility(IxteMex.Api.Data.Orders.OrderItemCourse course, string productName, IBaseOrder order)
		{
			// NotSet is the only course allowed in delivery orders and fast-food orders. A
			// delivery order is tested first, so it gets the delivery message.
			if (order is IDeliveryOrder && course != IxteMex.Api.Data.Orders.OrderItemCourse.NotSet)
			{
				throw new ConstraintViolationException(
					string.Format(
						"Cannot use course {0} for product {1} in order №{2} ({3}) of type {4}. Delivery orders don't support cooking courses since all order items should be delivered together.",
						course, productName, order.Number, order.Id, "DeliveryOrder"));
			}

			if (order.IsFastFoodOrder() && course != IxteMex.Api.Data.Orders.OrderItemCourse.NotSet)
			{
				throw new ConstraintViolationException(
					string.Format(
						"Cannot use course {0} for product {1} in order №{2} ({3}) in FastFood service mode. FastFood orders don't support cooking courses since cooking of all order items should start immediately.",
						course, productName, order.Number, order.Id));
			}
		}

		internal static void CheckGender(IxteMex.Api.Data.Brd.Gender gender)
		{
			// Values cast from integers outside the named Gender members are rejected.
			if (!Enum.IsDefined(typeof(IxteMex.Api.Data.Brd.Gender), gender))
			{
				throw new ArgumentOutOfRangeException("gender", gender, "Client gender must be one of the Gender enum values");
			}
		}

		internal static void PreCheckDeletionComment(String comment)
		{
			// A null comment passes, and so does one of exactly 255 characters; 256 characters
			// throw.
			if (comment != null && comment.Length > 255)
			{
				throw new ConstraintViolationException(
					"Length of order item deletion comment („{0}“) is greater than max comment length ({1}).",
					comment, 255);
			}
		}

		/// <summary>
		/// The removal type is validated first (allowed in front, comment present when required,
		/// account and write-off type consistent), and only then is the requested write-off option
		/// matched against it.
		/// </summary>
		internal static void CheckWriteoffOptions(string comment, IxteMex.Api.Data.Orders.WriteoffOptions writeoffOptions,
			IRemovalType removalType, IUser user)
		{
			if (!removalType.IsAvailableForManualInFront)
			{
				throw new ConstraintViolationException("Removal type “{0}” ({1}) isn't allowed for usage.", removalType.Name,
					removalType.Id);
			}
			if (removalType.ReasonRequired && comment.IsNullOrWhiteSpace())
			{
				throw new ConstraintViolationException("Removal type “{0}” ({1}) hasn't a required comment.", removalType.Name,
					removalType.Id);
			}
			// These two checks together require that an account is present exactly when some
			// write-off type other than None is available.
			if (removalType.Account == null && removalType.WriteoffType != WriteoffType.None)
			{
				throw new EntityUsingException(removalType.Id,
					"Removal type “{0}” fields are inconsistent: account is null, but some write-off types are available.", removalType.Name);
			}
			if (removalType.Account != null && removalType.WriteoffType == WriteoffType.None)
			{
				throw new EntityUsingException(removalType.Id,
					"Removal type “{0}” fields are inconsistent: account is not null, but there is no available write-off type.", removalType.Name);
			}
			// WriteoffType is tested with HasFlag, so a removal type can allow several write-off
			// options at once. Any unnamed option value reaches the default branch and throws
			// InvalidEnumArgumentException.
			switch (writeoffOptions.WriteoffType)
			{
				case IxteMex.Api.Data.Orders.WriteoffOptions.Type.Default:
					// Default needs a user only when Waiter is the removal type's whole write-off
					// type. A combination that includes Waiter does not compare equal, so it needs
					// no user here.
					if (removalType.WriteoffType == WriteoffType.Waiter)
					{
						if (user == null)
						{
							throw new ConstraintViolationException(
								"Removal type “{0}” has only available write-off type “{1}”, which has no required user.",
								removalType.Name, WriteoffType.Waiter);
						}

						if (!ServiceFactory.Instance.Users.HasPersonalSession(user))
						{
							throw new ConstraintViolationException("Selected user “{0}” doesn't have open personal session.",
								user.Name);
						}
					}
					break;
				// NoWriteoff is accepted only when the removal type allows no write-off.
				case IxteMex.Api.Data.Orders.WriteoffOptions.Type.NoWriteoff:
					if (removalType.WriteoffType != WriteoffType.None)
					{
						throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.",
							removalType.Name, writeoffOptions.WriteoffType);
					}
					break;
				case IxteMex.Api.Data.Orders.WriteoffOptions.Type.AsEmployee:
					if (!removalType.WriteoffType.HasFlag(WriteoffType.Cafe))
					{
						throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.",
							removalType.Name, writeoffOptions.WriteoffType);
					}
					break;
				case IxteMex.Api.Data.Orders.WriteoffOptions.Type.AsExternalPerson:
					if (!removalType.WriteoffType.HasFlag(WriteoffType.User))
					{
						throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.",
							removalType.Name, writeoffOptions.WriteoffType);
					}
					break;
				// SelectedEmployee requires the Waiter flag, a user and an open personal session
				// for that user, checked in that order.
				case IxteMex.Api.Data.Orders.WriteoffOptions.Type.SelectedEmployee:
					if (!removalType.WriteoffType.HasFlag(WriteoffType.Waiter))
					{
						throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.",
							removalType.Name, writeoffOptions.WriteoffType);

					}
					if (user == null)
					{
						throw new ConstraintViolationException("Removal type “{0}” write-off type “{1}” requires a user.",
							removalType.Name, writeoffOptions.WriteoffType);
					}
					if (!ServiceFactory.Instance.Users.HasPersonalSession(user))
					{
						throw new ConstraintViolationException("Selected user “{0}” doesn't have open personal session.",
							user.Name);
					}
					break;
				default:
					throw new System.ComponentModel.InvalidEnumArgumentException(nameof(writeoffOptions),
						(int)writeoffOptions.WriteoffType, typeof(IxteMex.Api.Data.Orders.WriteoffOptions.Type));
			}
		}

		/// <summary>
		/// AssertionMethod tells JetBrains code analysis that the method does not return when the
		/// check fails. Statuses are compared in the cash-server enum and converted to the API enum
		/// only for the message.
		/// </summary>
		[AssertionMethod]
		public static void CheckOrderStatusIsNew(OrderStatus orderStatus)
		{
			if (orderStatus != OrderStatus.NEW)
			{
				throw new ConstraintViolationException(
					"Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}”.",
					orderStatus.ToApiOrderStatus(), IxteMex.Api.Data.Orders.OrderStatus.New);
			}
		}

		/// <summary>
		/// Same check as above, accepting only the closed status.
		/// </summary>
		[AssertionMethod]
		public static void CheckOrderStatusIsClosed(OrderStatus orderStatus)
		{
			if (orderStatus != OrderStatus.CLOSED)
			{
				throw new ConstraintViolationException(
					"Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}”.",
					orderStatus.ToApiOrderStatus(), IxteMex.Api.Data.Orders.OrderStatus.Closed);
			}
		}

		/// <summary>
		/// Checks run in order: printed, not yet deleted, not a service item, and not a running
		/// time-pay service. An unprinted item is refused first with a pointer to the method for
		/// unprinted items.
		/// </summary>
		public static void CheckDeletePrintedOrderItem(IRootOrderItem orderItem)
		{
			if (!orderItem.PrintTime.HasValue)
			{
				throw new ConstraintViolationException(
					"Order item product {0} ({1}) wasn't printed and cannot be deleted with “DeletePrintedOrderItemProduct” method. " +
					"Use “DeleteOrderItemProduct” instead.",
					orderItem.GetName(), orderItem.Id);
			}

			if (orderItem.IsDeleted())
			{
				throw new ConstraintViolationException(
					"Order item product {0} ({1}) has already been deleted and cannot be deleted again.",
					orderItem.GetName(), orderItem.Id);
			}

			// Printed service items throw NotSupportedException rather than a constraint
			// violation.
			if (orderItem is IServiceOrderItem serviceOrderItem)
			{
				throw new NotSupportedException(
					$"Cannot delete “{serviceOrderItem.GetName()}” ({orderItem.Id}). Deleting printed service order items is not supported.");
			}

			// A time-pay service item that is not started passes this check, so only a running
			// service blocks deletion.
			if (orderItem is ITimePayServiceOrderItem timePayServiceOrderItem && timePayServiceOrderItem.IsStarted())
			{
				throw new ConstraintViolationException(
					"Order item product {0} ({1}) is running service. Stop service before deleting.",
					orderItem.GetName(), orderItem.Id);
			}
		}

		#endregion
	}
}
