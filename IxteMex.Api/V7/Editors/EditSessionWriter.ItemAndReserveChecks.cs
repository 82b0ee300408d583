/*
 * Validation checks used by the edit-session writer: each method returns nothing when the data is
 * acceptable and throws a typed exception at the first broken rule, so callers only have to call
 * them before applying a change. Most are static and work only on their arguments plus the
 * payment, user, license and front-entity services. The one instance method reads the session
 * context's cached changed orders and reserves, pairs each order with its reserve, and runs the
 * guest-count and table checks on every pair. The modifier checks walk order items down to their
 * component modifiers.
 */
extern alias IxteMexApiV7;
namespace IxteMex.Api.V7.Editors {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;

	using JetBrains.Annotations;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.EntityBuilders.Reserves;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Data;
    using IxteMexApiV7::IxteMex.Api.Data.Brd;
    using IxteMexApiV7::IxteMex.Api.Data.Common;
    using IxteMexApiV7::IxteMex.Api.Data.Orders;
    using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
    using IxteMexApiV7::IxteMex.Api.Exceptions;
    using IxteMex.Api.V7.Extensions;

    using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
    using IReserve = Brarovo.CashServer.Services.Data.IReserve;
    using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
    using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
    using Gender = IxteMexApiV7::IxteMex.Api.Data.Brd.Gender;
    using IRemovalType = Brarovo.CashServer.Services.Data.IRemovalType;
    using WriteoffType = Brarovo.CashServer.Services.Data.WriteoffType;

    internal sealed partial class EditSessionWriter : IDisposable {
		/// <summary>
		/// Product items are checked on their own modifier list. Compound items are checked on
		/// three lists: common modifiers, primary-component modifiers, and secondary-component
		/// modifiers when there is a secondary component. Each list is checked separately, so the
		/// same dish in two different lists is not a duplicate.
		/// </summary>
		private static void CheckDuplicatedModifiers(IBaseOrderBuilder order) {
			foreach (IProductOrderItemBuilder item in order.Items.OfType<IProductOrderItemBuilder>()) {
				CheckDuplicatedModifiers(item.ChoiceBindingEntries, item);
			}
			foreach (ICompoundOrderItemBuilder item in order.Items.OfType<ICompoundOrderItemBuilder>()) {
				CheckDuplicatedModifiers(item.CommonModifiers, item);
				CheckDuplicatedModifiers(item.PrimaryComponent.Modifiers, item);
				if (item.SecondaryComponent != null) {
					CheckDuplicatedModifiers(item.SecondaryComponent.Modifiers, item);
				}
			}
		}

		/// <summary>
		/// Only modifiers that are not deleted and whose dish cannot carry a mark take part. They
		/// are grouped by parent group modifier, with a null key meaning simple modifiers, so the
		/// same dish may repeat across groups but not within one. The first duplicate found ends
		/// the loop with an exception.
		/// </summary>
		private static void CheckDuplicatedModifiers(ICollection<IChoiceBindingEntryBuilder> modifiers, ICookingOrderItemBuilder cookingItem) {
			foreach (var modifiersGroup in modifiers.Where(m => !m.IsDeleted() && !m.Dish.CanSetMark()).GroupBy(m => m.ParentGroupModifer, m => m.Dish)) {
				IProduct duplicatedProduct = modifiersGroup.FirstDuplicateOrDefault();
				if (duplicatedProduct != null) {
					// The id list is built from the unfiltered collection, so it names every entry
					// with this group and dish, not only the non-deleted ones.
					string modifiersList = modifiers.Where(modifier => modifier.ParentGroupModifer == modifiersGroup.Key && modifier.Dish == duplicatedProduct).Select(modifier => modifier.Id.ToString()).Join(", ");
                    // A null key means the repeated dish is a simple modifier with no parent
                    // group, so the message cannot name a group.
                    if (modifiersGroup.Key == null)
                    {
                        throw new ConstraintViolationException("Order item “{0}” ({1}) has duplicated simple modifiers “{2}” ({3}): {4}.", cookingItem.GetName(), cookingItem.Id, duplicatedProduct.Name, duplicatedProduct.Id, modifiersList);
                    }
                    throw new ConstraintViolationException("Order item “{0}” ({1}) has duplicated “{2}” ({3}) group child modifiers “{4}” ({5}): {6}.", cookingItem.GetName(), cookingItem.Id, modifiersGroup.Key.Name, modifiersGroup.Key.Id, duplicatedProduct.Name, duplicatedProduct.Id, modifiersList);
				}
			}
		}

		/// <summary>
		/// A pair is built from both sides: changed orders that point at a reserve, and changed
		/// reserves that point at an order. An edit to either side therefore triggers the check.
		/// Union drops pairs whose order and reserve are equal to a pair already seen, so a pair
		/// found from both directions is checked once. If a lookup yields null, the checks below
		/// throw ArgumentNullException.
		/// </summary>
		private void CheckReserveWithOrdersConstraints() {
			IEnumerable<Tuple<IBaseOrderBuilder, IReserveBuilder>> changedOrdersReserves =
				context.CachedEntities.ChangedOrders.Where(order => order.ReserveId != Guid.Empty)
					.Select(order => new Tuple<IBaseOrderBuilder, IReserveBuilder>(order, GetReserve(context.CachedEntities, order.ReserveId)));
			IEnumerable<Tuple<IBaseOrderBuilder, IReserveBuilder>> changedReservesOrders =
				context.CachedEntities.ChangedReserves.Where(reserve => reserve.OrderId != Guid.Empty)
					.Select(reserve => new Tuple<IBaseOrderBuilder, IReserveBuilder>(GetOrder(context.CachedEntities, reserve.OrderId), reserve));
			foreach (Tuple<IBaseOrderBuilder, IReserveBuilder> pair in changedOrdersReserves.Union(changedReservesOrders)) {
				CheckReserveGuestsCorrespondsToOrderGuests(pair.Item2, pair.Item1);
				CheckReserveTableCorrespondsToOrderTable(pair.Item2, pair.Item1);
			}
		}

		private static void CheckReserveGuestsCorrespondsToOrderGuests(IReserve reserve, IBaseOrderBuilder order) {
			if (reserve == null) {
				throw new ArgumentNullException("reserve");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			// The reserve's guest count is compared with the order's initial guest amount, not
			// with the order's current guests. For example, 4 reserved guests against an initial
			// amount of 3 fails.
			if (reserve.GuestsCount != order.InitialGuestsAmount) {
				throw new ConstraintViolationException("Reserve {0} ({1}) has {2} guests, but corresponding order {3} ({4}) has {5} guests. Use ChangeEstimatedOrderGuestsCount and ChangeReserveGuestsCount methods make them equal.", reserve.Number, reserve.Id, reserve.GuestsCount, order.Number, order.Id, order.InitialGuestsAmount);
			}
		}

		private static void CheckReserveTableCorrespondsToOrderTable(IReserve reserve, IBaseOrderBuilder order) {
			if (reserve == null) {
				throw new ArgumentNullException("reserve");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			// TablesList's != compares the two lists' tables one by one in Num order, not the
			// collection references.
			if (reserve.ReservedTables != order.Tables) {
				throw new ConstraintViolationException("Reserve {0} ({1}) is placed on tables {2} ({3}), but corresponding order {4} ({5}) is placed on tables {6} ({7}).", reserve.Number, reserve.Id, string.Join(",", reserve.ReservedTables.Select(t => t.Num)), string.Join(",", reserve.ReservedTables.Select(t => t.Id)), order.Number, order.Id, string.Join(",", order.Tables.Select(t => t.Num)), string.Join(",", order.Tables.Select(t => t.Id)));
			}
		}

		/// <summary>
		/// The checks run in a fixed order and the first failure wins. A deleted type, a disabled
		/// type (allowHidden is passed on to the enable check) or a type not valid for orders gives
		/// EntityUsingException. A type that does not fit the order kind gives
		/// ConstraintViolationException.
		/// </summary>
		internal static void CheckPaymentTypeIsValidForOrder([NotNull] IPaymentType paymentType, [NotNull] IBaseOrder order, bool allowHidden = false) {
			if (paymentType == null) {
				throw new ArgumentNullException("paymentType");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if (paymentType.Deleted) {
				throw new EntityUsingException(paymentType.Id, "Payment type {0} ({1}) is deleted.", paymentType.Name, paymentType.Id);
			}
			if (!Services.Payment.IsEnabled(paymentType, allowHidden)) {
				throw new EntityUsingException(paymentType.Id, "Using payment type {0} ({1}) is disabled.", paymentType.Name, paymentType.Id);
			}
			if (!ServiceFactory.Instance.Payment.IsPaymentTypeValidForOrders(paymentType)) {
				throw new EntityUsingException(paymentType.Id, "Using payment type {0} ({1}) is disabled for orders.", paymentType.Name, paymentType.Id);
			}
			// The order kind is reduced to one flag: whether the order is a delivery order.
			if (!ServiceFactory.Instance.Payment.IsPaymentTypeCompatibleWithOrder(paymentType, order is IDeliveryOrder)) {
				throw new ConstraintViolationException("Order ({0}) not compatible with payment type {1} ({2}) ", order.Id, paymentType.Name, paymentType.Id);
			}
		}

		internal static void CheckDeliveryIsNewOrUnconfirmedForChangingProperty([NotNull] IDeliveryOrder order, [NotNull] string propertyName) {
			// Only the Unconfirmed and New delivery statuses allow the named property to change.
			// Any later status throws.
			if (order.Delivery.Status.NotIn(DeliveryStatus.Unconfirmed, DeliveryStatus.New)) {
				throw new EntityUsingException(order.Id, "Can change property {0} only if delivery is in Unconfirmed or New status", propertyName);
			}
		}

		/// <summary>
		/// This is the general form of the check above. The caller passes the allowed statuses, and
		/// the message lists them joined by commas.
		/// </summary>
		internal static void CheckDeliveryInSelectedStatuses([NotNull] IDeliveryOrder order, [NotNull] string propertyName, [NotNull] params DeliveryStatus[] statuses) {
			if (order == null) {
				throw new ArgumentNullException("order");
			}

			if (statuses == null) {
				throw new ArgumentNullException("statuses");
			}

			if (order.Delivery.Status.NotIn(statuses)) {
				throw new EntityUsingException(order.Id, "Can change property " + propertyName + " only if delivery is in " + string.Join(",", statuses));
			}
		}

		/// <summary>
		/// Only entities that carry a revision are checked; other entities pass unchanged. The
		/// stored front entity's sync revision must equal the revision the caller holds. For
		/// example, if the caller holds revision 5 and the store now has 6, the method throws
		/// EntityModifiedException carrying 6.
		/// </summary>
		internal static void CheckExistingEntityStub<TFrontEntity>([NotNull] IxteMexApiV7::IxteMex.Api.Data.Common.IEntity entity) where TFrontEntity : class, ISynchronizedFrontEntity {
			var versionedEntity = entity as IVersionedEntity;
			if (versionedEntity != null) {
				TFrontEntity frontEntity = Services.FrontEntities.Get<TFrontEntity>(versionedEntity.Id);
				if (frontEntity.SyncRevision != versionedEntity.Revision) {
					throw new EntityModifiedException(versionedEntity, frontEntity.SyncRevision);
				}
			}
		}

		/// <summary>
		/// A new-entity stub is only usable in the session that created it, and only by a later
		/// action. For a stub created at action 3, using it at action 3 throws and using it at
		/// action 4 passes.
		/// </summary>
		internal static void CheckNewEntityStub([NotNull] NewEntityStub entityStub, int sessionNumber, int actionNumber) {
			if (entityStub.SessionNumber != sessionNumber) {
				throw new EntityStubUsingException("Entity " + entityStub.GetType().FullName + " was created in another edit session.");
			}

			if (entityStub.ActionNumber >= actionNumber) {
				throw new EntityStubUsingException("Entity " + entityStub.GetType().FullName + " was used before creation.");
			}
		}

		/// <summary>
		/// Amounts must lie in [0.001, 999.999] with at most three decimal places.
		/// </summary>
		internal static void CheckProductAmount(decimal amount) {
			if (amount < 0.001m) {
				throw new ConstraintViolationException("Product amount {0} is too small, it cannot be less than {1}.", amount, 0.001m);
			}

			if (amount > 999.999m) {
				throw new ConstraintViolationException("Product amount {0} is too large, it cannot be greater than {1}.", amount, 999.999m);
			}

            // Rounding to three places and subtracting exposes any extra digits. For example,
            // 1.2345 rounds to 1.234 and leaves 0.0005, so it throws, while 2.5 leaves 0 and
            // passes.
            if (amount - Math.Round(amount, 3) != 0m) {
                throw new ConstraintViolationException("Product amount {0} has more than 3 decimal places.", amount);
            }
		}

		internal static void CheckComboAmount(int amount) {
			if (amount < 0.001m) {
				throw new ConstraintViolationException("Combo amount {0} is too small, it cannot be less than {1}.", amount, 0.001m);
			}

			if (amount > 999.999m) {
				throw new ConstraintViolationException("Combo amount {0} is too large, it cannot be greater than {1}.", amount, 999.999m);
			}
		}

		/// <summary>
		/// Both bounds are inclusive. After the range passes, the price also goes through the
		/// currency-settings price check.
		/// </summary>
		internal static void CheckComboPrice(decimal price) {
			if (price < 0m || price > 9999999999.999999999m) {
				throw new ConstraintViolationException("Combo price must be between [{0}, {1}]", 0, 9999999999.999999999m);
			}

			CheckPriceForCurrencySettings(price, "price");
		}

		/// <summary>
		/// The amount is halved because each of the two components gets half. For example, 0.002
		/// gives 0.001 and passes, while 0.003 gives 0.0015, which rounds to 0.002 and leaves a
		/// remainder, so it throws. No upper bound is checked here.
		/// </summary>
		internal static void CheckSplittedCompoundItemAmount(decimal amount) {
			decimal splittedAmount = amount / 2;
			if (splittedAmount < 0.001m) {
				throw new ConstraintViolationException("Compound item amount {0} is too small for two components, amount of each component cannot be less than {1}.", amount, 0.001m);
			}

            if (splittedAmount - Math.Round(splittedAmount, 3) != 0m) {
                throw new ConstraintViolationException("Compound item amount {0} is invalid for two components, because amount of each component has more than 3 decimal places.", amount);
            }
		}

		internal static void CheckProductCourse(OrderItemCourse course) {
			// Enum.IsDefined rejects integers cast to the enum that match no named member.
			if (!Enum.IsDefined(typeof(OrderItemCourse), course)) {
				throw new ArgumentOutOfRangeException("course", course, "Order item course must be one of the OrderItemCourse enum values");
			}
		}

		/// <summary>
		/// Delivery orders are checked first, then fast-food orders. In both cases only
		/// OrderItemCourse.Default is accepted; any course is accepted for other orders.
		/// </summary>
		internal static void CheckProductCourseAndOrderTypeCompatibility(OrderItemCourse course, string productName, IBaseOrder order) {
			if (order is IDeliveryOrder && course != OrderItemCourse.Default)
			{
				throw new ConstraintViolationException(string.Format("Cannot use course {0} for product {1} in order №{2} ({3}) of type {4}. Delivery orders don't support cooking courses since all order items should be delivered together.",
					course, productName, order.Number, order.Id, "DeliveryOrder"));
			}

			if (order.IsFastFoodOrder() && course != OrderItemCourse.Default) {
				throw new ConstraintViolationException(string.Format("Cannot use course {0} for product {1} in order №{2} ({3}) in FastFood service mode. FastFood orders don't support cooking courses since cooking of all order items should start immediately.",
					course, productName, order.Number, order.Id));
			}
		}

		/// <summary>
		/// The method throws only when all four exits are missed: the product takes a mark per
		/// unit, the amount is not exactly 1, the product does not sell from balance, and the
		/// license has no multi-quantity marks. For example, amount 2 with none of those exits
		/// throws.
		/// </summary>
		internal static void CheckProductWithCommodityMarkAmount([NotNull] IProduct product, decimal amount) {
			if (!product.CanSetMarkPerUnit())
				return;
			if (amount == 1m)
				return;
			if (product.UseBalanceForSell)
				return;
		    if (Services.License.IsMultiQtyMarksActive)
		        return;

			throw new ConstraintViolationException("Product {0}, id {1} with commodity mark amount {2} must be equal to {3}.", product.Name, product.Id, amount, 1m);
		}

		internal static void CheckGender(Gender gender) {
			if (!Enum.IsDefined(typeof(Gender), gender)) {
				throw new ArgumentOutOfRangeException("gender", gender, "Client gender must be one of the Gender enum values");
			}
		}

		/// <summary>
		/// A null comment is accepted. A comment of up to 255 characters passes, and one of 256
		/// characters throws.
		/// </summary>
		internal static void PreCheckDeletionComment([CanBeNull] string comment) {
			if (comment != null && comment.Length > 255) {
				throw new ConstraintViolationException("Length of order item deletion comment („{0}“) is greater than max comment length ({1}).", comment, 255);
			}
		}

		/// <summary>
		/// The removal type is checked first: it must be allowed for manual use, must have a
		/// comment when a reason is required, and must have an account exactly when its write-off
		/// type is not None. The requested write-off option is then matched against the type's
		/// write-off flags.
		/// </summary>
		internal static void CheckWriteoffOptions([CanBeNull] string comment, WriteoffOptions writeoffOptions, [NotNull] IRemovalType removalType, [CanBeNull] IUser user) {
			if (!removalType.IsAvailableForManualInFront) {
				throw new ConstraintViolationException("Removal type “{0}” ({1}) isn't allowed for usage.", removalType.Name, removalType.Id);
			}

			if (removalType.ReasonRequired && comment.IsNullOrWhiteSpace()) {
				throw new ConstraintViolationException("Removal type “{0}” ({1}) hasn't a required comment.", removalType.Name, removalType.Id);
			}

			if (removalType.Account == null && removalType.WriteoffType != WriteoffType.None) {
				throw new EntityUsingException(removalType.Id, "Removal type “" + removalType.Name + "” fields are inconsistent: account is null, but some write-off types are available.");
			}

			if (removalType.Account != null && removalType.WriteoffType == WriteoffType.None) {
				throw new EntityUsingException(removalType.Id, "Removal type “" + removalType.Name + "” fields are inconsistent: account is not null, but there is no available write-off type.");
			}

			// The write-off type is tested with HasFlag, so a removal type may allow several
			// write-off kinds at once.
			switch (writeoffOptions.WriteoffType) {
				case WriteoffOptions.Type.JustRemove:
					// The user check applies only when Demand is the removal type's sole write-off
					// kind; any other combination lets a plain removal through with no user.
					if (removalType.WriteoffType == WriteoffType.Demand) {
						if (user == null) {
							throw new ConstraintViolationException("Removal type “{0}” has only available write-off type “{1}”, which has no required user.", removalType.Name, WriteoffType.Demand);
						}
						if (!ServiceFactory.Instance.Users.HasPersonalSession(user)) {
							throw new ConstraintViolationException("Selected user “{0}” doesn't have open personal session.", user.Name);
						}
					}
					break;
				case WriteoffOptions.Type.CreatdeActWithDefaultReserveDocNumber:
					// An act with the default document number is allowed only for removal types
					// with no write-off kind at all.
					if (removalType.WriteoffType != WriteoffType.None) {
						throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);
					}
					break;
				case WriteoffOptions.Type.CreatdeActForCurrentOpenTime:
					if (!removalType.WriteoffType.HasFlag(WriteoffType.ForCurrentOperDay)) {
						throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);
					}
					break;
				case WriteoffOptions.Type.CreatdeActForReporterOpenTime:
					if (!removalType.WriteoffType.HasFlag(WriteoffType.ForOpenShift)) {
						throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);
					}
					break;
				// Associating the write-off with a user needs the Demand flag and a user who has
				// an open personal session.
				case WriteoffOptions.Type.AssociateWithUser:
					if (!removalType.WriteoffType.HasFlag(WriteoffType.Demand)) {
						throw new ConstraintViolationException("Removal type “{0}” doesn't allow such write-off type “{1}”.", removalType.Name, writeoffOptions.WriteoffType);
					}
					if (user == null) {
						throw new ConstraintViolationException("Removal type “{0}” write-off type “{1}” requires a user.", removalType.Name, writeoffOptions.WriteoffType);
					}
					if (!ServiceFactory.Instance.Users.HasPersonalSession(user)) {
						throw new ConstraintViolationException("Selected user “{0}” doesn't have open personal session.", user.Name);
					}
					break;
				// Any option value not handled above is rejected as an invalid enum argument.
				default:
					throw new InvalidEnumArgumentException("writeoffOptions", (int)writeoffOptions.WriteoffType, typeof(WriteoffOptions.Type));
			}
		}

		/// <summary>
		/// Only the NEW status passes. The status in the error message is converted to its API
		/// form.
		/// </summary>
		public static void CheckOrderStatusIsNew(OrderStatus orderStatus) {
			if (orderStatus != OrderStatus.NEW) {
				throw new ConstraintViolationException(
					"Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}”.",
					orderStatus.ToApiOrderStatus(),
					IxteMexApiV7::IxteMex.Api.Data.Orders.OrderStatus.NEW
					);
			}
		}
	}
}
