/*
 * Holds static guard checks for edit operations: each method examines one input (a price, amount,
 * status, user, discount, date or custom data string) and either returns quietly or throws
 * ConstraintViolationException, ArgumentException, ArgumentOutOfRangeException,
 * EntityUsingException or PermissionDeniedException. Most read only their arguments; a few ask
 * Services.Orders, Services.Users or ServiceFactory.Instance to decide or recalculate. Permission
 * checks all end in the CheckPermission overloads, which build the denial message. Money values
 * are bounded by 9999999999.999999999 and also passed to CheckPriceForCurrencySettings, so one
 * call covers both the range and the currency rules.
 */
using System;
using System.Data.SqlTypes;
using System.Linq;

using log4net;

using Brarovo.Common.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.Dto;
using Brarovo.Common.Localization;
using Brarovo.Framework.Common;

using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data.Orders;
using IxteMex.Api.V10.Data.Payments;
using IxteMex.Api.Data.View;
using IxteMex.Api.V10.Extensions;
using Brarovo.Framework.Data;

using ICookingOrderItemBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.ICookingOrderItemBuilder;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using ApiOrderStatus = IxteMex.Api.Data.Orders.OrderStatus;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using ApiReserveStatus = IxteMex.Api.Data.Brd.ReserveStatus;
using OrderStatusExtensions = IxteMex.Api.V10.Extensions.OrderStatusExtensions;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using SubPaymentItemData = IxteMex.Api.Data.Payments.SubPaymentItemData;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V10.Editors
{
	partial class EditSessionWriter
	{
        /// <summary>
        /// Runs the currency check first, then applies a sign rule that depends on IsForPurchase: a
        /// sale item needs 0 ≤ openPrice ≤ 9999999999.999999999, and a purchase item needs
        /// -9999999999.999999999 ≤ openPrice ≤ 0. Zero passes for both, so -5 is rejected for a
        /// sale dish but accepted for a purchase dish.
        /// </summary>
        public static void CheckOpenPrice(IProductOrderItem productOrderItem, decimal openPrice) {
            CheckPriceForCurrencySettings(openPrice, nameof(openPrice));

            if (!productOrderItem.Dish.IsForPurchase) {
                if (openPrice < 0) {
                    throw new ArgumentOutOfRangeException(nameof(openPrice), openPrice, string.Format("The open price value of the order item '{0}' ({1}) must be greater than or equal to zero.", productOrderItem.GetName(), productOrderItem.Dish.Id));
                }

                // Same magnitude limit used for predefined prices and discount sums below;
                // exceeding it is a ConstraintViolationException, not an argument-range error like
                // the sign rule.
                if (openPrice > 9999999999.999999999m) {
                    throw new ConstraintViolationException(string.Format("Order item price cannot be greater then {0}.", 9999999999.999999999m));
                }
            }
            // Purchase items carry non-positive prices, which mirrors the sale branch above with
            // the bounds flipped.
            if (productOrderItem.Dish.IsForPurchase){
                
                if (openPrice > 0) {
                    throw new ArgumentOutOfRangeException(nameof(openPrice), openPrice, string.Format("The order item '{0}' ({1}) is for purchase therefore open price value must be less than or equal to zero.", productOrderItem.GetName(), productOrderItem.Dish.Id));
                }

                if (openPrice < -9999999999.999999999m) {
                    throw new ConstraintViolationException(string.Format("Order item price cannot be less then {0}.", -9999999999.999999999m));
                }

            }
           
        }

		/// <summary>
		/// Проверяет возможность применения изменений к резерву.
		/// </summary>
		/// <exception cref="ConstraintViolationException"> Если нельзя применить изменения к резерву.</exception>
		public static void CheckReserveStatusIsNew(ReserveStatus reserveStatus)
		{
			// Shortcut for the params overload with a single allowed status.
			CheckReserveStatusIs(reserveStatus, ReserveStatus.New);
		}

        /// <summary>
		/// Проверяет возможность применения изменений к резерву.
		/// </summary>
		/// <exception cref="ConstraintViolationException"> Если нельзя применить изменения к резерву.</exception>
		public static void CheckReserveStatusIs(ReserveStatus reserveStatus, params ReserveStatus[] validStatuses)
		{
            // Passes only when the status is one of validStatuses; the message reports the
            // internal ReserveStatus value as-is, unlike the order checks, which convert to the
            // API status.
            if (reserveStatus.NotIn(validStatuses)) {
				throw new ConstraintViolationException(string.Format(
					"Cannot apply changes to reserve with “{0}” status.",
					reserveStatus));
			}
		}

        /// <summary>
        /// Проверяет возможность перевода полного заказа в банкет
        /// </summary>
        /// <exception cref="ConstraintViolationException"> Если невозможно превратить заказ в банкет</exception>
        /// <exception cref="ArgumentException">Если у вход заказан не той категории</exception>
        internal static void CheckOrderIsValidForBanquet(IBaseOrder order) {
	        // Checks run in a fixed order: order type, reserve binding, status, then printed
	        // items. The first two failures throw ArgumentException and the last two
	        // ConstraintViolationException.
	        if (!order.IsTableServiceOrder()) {
	            throw new ArgumentException(string.Format("Order of type “{0}” cannot be used for banquet.", order.GetType()));
            }
            // Guid.Empty marks an order not yet bound to any reserve; any other value means a
            // reserve already owns it.
            if (order.ReserveId != Guid.Empty) {
                throw new ArgumentException(string.Format("Order {0} ({1}) is already bound to reserve ({2}). Order cannot be bound to multiple reserves.", order.Number, order.Id, order.ReserveId));
            }
            CheckOrderStatusIsNew(order.Status);
            // Any item with a PrintTime counts as printed, even if only one item in a large order
            // was printed.
            if (order.Items.Any(item => item.PrintTime.HasValue)) {
                throw new ConstraintViolationException("Order {0} ({1}) has printed items. Creating banquet from existing order with printed items is disallowed.", order.Number, order.Id);
            }
        }

        /// <summary>
        /// Проверяет можно ли редактировать заказ, который содержит ошибку фискализации (не был отправлен целиком,
        /// либо работа сервера была прервана в момент печати).
        /// </summary>
        /// <exception cref="ArgumentException">Если заказ содержит ошибку фискализации и при этом уже напечатан</exception>
        internal static void CheckOrderHasNoFiscalizationError(IBaseOrder order) {
            // The actual decision is made by Services.Orders; this method only turns a negative
            // answer into an ArgumentException naming the order.
            if (!Services.Orders.CanEditOrderWithFiscalizationError(order)) {
                throw new ArgumentException(string.Format("Order {0} ({1}) cannot be edited. The fiscalization of the order failed or was interrupted.", order.Number, order.Id));
            }
        }

        /// <summary>
        /// Проверка статуса заказа на доступность редактирования.
        /// </summary>
        public static void CheckOrderStatusIsOpen(OrderStatus orderStatus) {
            // Only NEW and BILL are editable here; CLOSED and DELETED are rejected, and the
            // message shows API status names via ToApiOrderStatus.
            if (orderStatus.NotIn(OrderStatus.NEW, OrderStatus.BILL)) {
                throw new ConstraintViolationException(
                    "Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}” or “{2}”.", orderStatus.ToApiOrderStatus(), ApiOrderStatus.New, ApiOrderStatus.Bill);
            }
        }

        /// <summary>
        /// Проверка статуса заказа на доступность редактирования c опциональной возможности редактирования закрытого заказа.
        /// </summary>
        public static void CheckOrderStatusIsOpenOrClosed(OrderStatus orderStatus) {
            // Same as CheckOrderStatusIsOpen, but CLOSED is also allowed; only DELETED and any
            // other status outside the three fail.
            if (orderStatus.NotIn(OrderStatus.NEW, OrderStatus.BILL, OrderStatus.CLOSED)) {
                throw new ConstraintViolationException(
                    "Cannot apply changes to order with “{0}” status. Operation supported only for order in status “{1}”, “{2}”or “{3}”.", orderStatus.ToApiOrderStatus(), ApiOrderStatus.New, ApiOrderStatus.Bill, ApiOrderStatus.Closed);
            }
        }

		/// <summary>
		/// Проверка статуса заказа на NotDeleted.
		/// </summary>
		public static void CheckOrderStatusIsNotDeleted(OrderStatus orderStatus) {
			// The loosest status check: every status except DELETED passes.
			if (orderStatus == OrderStatus.DELETED) {
				throw new ConstraintViolationException(
						"Cannot apply changes to order with “{0}” status.", orderStatus.ToApiOrderStatus());
			}
		}

		public static void CheckOrderStatusIsNotClosedOrDeleted(OrderStatus orderStatus) {
			// Rejects exactly CLOSED and DELETED; NEW, BILL and any other status pass.
			if (orderStatus == OrderStatus.CLOSED || orderStatus == OrderStatus.DELETED) {
				throw new ConstraintViolationException(
						"Cannot apply changes to order with “{0}” status.", orderStatus.ToApiOrderStatus());
			}
		}

		internal static void CheckOrderIsNotDelivery(IBaseOrder order) {
			// A pure type test, so any order object implementing the delivery interface is
			// rejected regardless of its status.
			if (order is IDeliveryOrder) {
				throw new ConstraintViolationException("Operation is not supported for delivery order {0}.", order.Id);
			}
		}

		internal static void CheckCashier(IUser user) {
			// UserType is tested with HasFlag, so a user with several types, such as cashier and
			// waiter, passes as long as the CASH flag is set.
			if (!user.Type.HasFlag(UserType.CASH)) {
				throw new ConstraintViolationException("User “{0}” is not a cashier.", user.Name);
			}
		}

		internal static void CheckOrderWaiterForChanging(IUser waiter) {
			// Same flag test as CheckCashier, against the WAITER flag, for the user about to
			// become the order's waiter.
			if (!waiter.Type.HasFlag(UserType.WAITER)) {
				throw new ConstraintViolationException("User “{0}” is not a waiter and can't be set as order waiter.", waiter.Name);
			}
		}

		internal static void CheckUserIsNotDeleted(IUser user) {
			// EntityUsingException carries the user Id so the failing entity can be identified
			// apart from the message.
			if (user.Deleted) {
				throw new EntityUsingException(user.Id, "User “{0}” is deleted.", user.Name);
			}
		}

        /// <summary>
        /// Zero is allowed; a negative sum fails before the currency check is reached.
        /// </summary>
        public static void CheckPaymentSum(decimal paymentSum) {
            if (paymentSum < 0) {
                throw new ConstraintViolationException("Payment sum {0} must be nonnegative.", paymentSum);
            }

            CheckPriceForCurrencySettings(paymentSum, nameof(paymentSum));
        }

        /// <summary>
        /// Requires CAN_CANCEL_BILL only when the order flag is set and the relevant entries are
        /// flagged too. With item given, Either.Case tests that root item or choice binding entry;
        /// with item null, every included item and its included children are scanned and any
        /// flagged one triggers the check.
        /// </summary>
        public static void CheckBillCancelledWithoutConfirmation(IBaseOrder order, IUser user, Either<IRootOrderItem, IChoiceBindingEntry> item = null) {
            if (order.BillCancelledWithoutConfirmation &&
                (item != null ? item.Case(i => i.BillCancelledWithoutConfirmation(), e => e.BillCancelledWithoutConfirmation()) : Services.Orders.GetIncludedItems(order).SelectMany(i => i.WithIncludedChildren()).Any(e => e.BillCancelledWithoutConfirmation()))) {
                CheckPermission(user, "edit orders which bill cancelled without confirmation", Permission.CAN_CANCEL_BILL);
            }
        }

        /// <param name="orderPrices">Передается при вызове для множественного заказа, чтобы приходилось пересчитывать один раз</param>
        /// <param name="discounts">Передается при вызове для множественного заказа, чтобы приходилось пересчитывать один раз</param>
        /// <param name="orderTaxes">Передается при вызове для множественного заказа, чтобы приходилось пересчитывать один раз</param>
        public static void CheckBillCancelledWithoutConfirmationAndResultSums(IBaseOrder order, IUser user, IOrderPrices orderPrices = null, IReadOnlyCollection<IAppliedDiscountItem> discounts = null, IOrderTaxes orderTaxes = null) {
            // Returning early here also skips the price and discount calculation below when the
            // order was never affected.
            if (!order.BillCancelledWithoutConfirmation)
                return;

            // Prices must exist before discounts, because ApplyOrGetFixedDiscounts takes
            // orderPrices as input.
            if (orderPrices == null)
                orderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order);

            if (discounts == null)
                discounts = ServiceFactory.Instance.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();

            foreach (var orderEntry in Services.Orders.GetIncludedItems(order).SelectMany(i => i.WithIncludedChildren()).Where(e => e.BillCancelledWithoutConfirmation())) {
                // Recalculates each flagged entry's result sum with rounding discounts left out,
                // then compares it with the sum confirmed earlier; orderTaxes may stay null and is
                // passed through unchanged.
                var tip = Services.Orders.GetOrderEntryResultSum(orderEntry, order, orderPrices, discounts.Where(d => !d.IsRoundDiscount()).ToList(), orderTaxes);
                // Only a changed sum needs the permission: an entry confirmed at 100 that now
                // calculates to 90 triggers the check, while entries still at their confirmed sum
                // need nothing.
                if (orderEntry.ConfirmedResultSum != tip) {
                    CheckPermission(user, "edit orders which bill cancelled without confirmation", Permission.CAN_CANCEL_BILL);
                    // One check covers the whole order, so the loop stops at the first mismatch;
                    // without the permission CheckPermission throws instead.
                    return;
                }
            }
        }

        /// <summary>
        /// The branches are exclusive and the first match wins: delivery orders need
        /// CAN_EDIT_DELIVERY; reserve orders without a waiter need CAN_EDIT_RESERVES; another
        /// user's order in a section that forbids opening others' orders needs
        /// CAN_ACCESS_OTHERS_TABLES; anything else needs either CAN_HAVE_ORDERS or
        /// CAN_ACCESS_OTHERS_TABLES.
        /// </summary>
        public static void CheckOrderAccessPermissions(IBaseOrder order, IUser user) {
            if (order is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder) {
                CheckPermission(user, "edit delivery orders",  Permission.CAN_EDIT_DELIVERY );
            } else if (order.ReserveId != Guid.Empty && order.Waiter == null) {
                CheckPermission(user, "edit reserve or banquet orders", Permission.CAN_EDIT_RESERVES);
            } else if (order.Waiter != user && !order.RestaurantSection.WaiterCanOpenOthersOrders) {
                CheckPermission(user, "edit orders of other users", Permission.CAN_ACCESS_OTHERS_TABLES);
            } else {
				// Any mode: holding just one of the two listed permissions is enough.
				CheckPermission(user, PermissionsCheckMode.Any, "edit orders", Permission.CAN_HAVE_ORDERS, Permission.CAN_ACCESS_OTHERS_TABLES);
			}
		}

		internal static void CheckReserveEditPermission(IUser user) {
			CheckPermission(user, "edit reserves and banquets", Permission.CAN_EDIT_RESERVES);
		}

		/// <summary>
		/// Single-permission form of the params overload, in All mode.
		/// </summary>
		internal static void CheckPermission(IUser user, string actionPermissionNeededFor, Permission permission) {
			CheckPermission(user, PermissionsCheckMode.All, actionPermissionNeededFor, permission);
		}

		/// <summary>
		/// The API check mode is converted to the Brarovo type before asking Services.Users. On
		/// denial, the message lists localized permission names, and the exception also carries the
		/// permission codes and names as arrays in the same order.
		/// </summary>
		internal static void CheckPermission(IUser user, PermissionsCheckMode checkMode, string actionPermissionsNeededFor, params Permission[] permissions) {
			if (!Services.Users.Allowed(user, IxteMex.Api.V10.Extensions.PermissionExtensions.ToBrarovoType(checkMode), permissions)) {
				throw new PermissionDeniedException(
						string.Format("Access denied. User {0} ({1}) must have {2} of {3} permissions to {4}.",
							user.Name,
							user.Id,
							checkMode == PermissionsCheckMode.All ? "all" : "any",
							string.Join(", ", permissions.Select(p => p.GetLocalName())),
							actionPermissionsNeededFor),
						permissions.Select(p => p.Code).ToArray(),
						permissions.Select(p => p.GetLocalName()).ToArray());
			}
		}

		/// <summary>
		/// Builds the action text from the edit actions' type names, so two actions of types A and
		/// B give "A, B".
		/// </summary>
		private static void CheckPermission(IUser user, Permission permission, IEnumerable<IEditActionBase> actions) {
			CheckPermission(user, permission, string.Join(", ", actions.Select(a => a.GetType().Name).ToArray()));
		}

		/// <summary>
		/// Unlike the params overload, this asks user.Allowed directly, and the exception gets null
		/// code and name arrays.
		/// </summary>
		internal static void CheckPermission(IUser user, Permission permission, string actions) {
			if (!user.Allowed(permission)) {
				throw new PermissionDeniedException(
						string.Format("User {0} ({1}) require permission {2} to perform actions {3}.",
							user.Name,
							user.Id,
							permission.GetLocalName(),
							actions),
						null,
						null);
			}
		}

		/// <summary>
		/// Проверка суммы модификатора до изменения количества основного блюда
		/// </summary>
		/// <exception cref="ConstraintViolationException"> Если сумма некорректна. </exception>
		internal static void PreCheckModifierAmount(int amount, int? payableAmount) {
			// A missing payable part means there is nothing to validate; otherwise it must lie in
			// 0..amount, so amount 3 with payable 4 fails.
			if (!payableAmount.HasValue) return;
			if (payableAmount < 0) {
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.InvalidData, "Payable part of the modifier amount must be equal to or greater than zero.");
			}
			if (payableAmount > amount) {
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.InvalidData, string.Format("Payable part of the modifier amount cannot be greater than its whole amount ({0}).", amount));
			}
		}

		/// <summary>
		/// Проверка суммы модификатора до его добавления
		/// </summary>
		/// <exception cref="ConstraintViolationException"> Если сумма некорректна. </exception>
		internal static void CheckModifierAmount(int amount, ICookingOrderItemBuilder cookingItem, Guid modifierId, string modifierName) {
			// Accepted range is 1 to 99 inclusive; zero and negative amounts fail before the upper
			// bound is checked.
			if (amount <= 0) {
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.InvalidData, string.Format("Modifier {0} ({1}) amount in product {2} ({3}) must be greater than zero.", modifierName, modifierId, cookingItem.GetName(), cookingItem.Id));
			}
			if (amount > 99) {
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.InvalidData, string.Format("Modifier {0} ({1}) amount in product {2} ({3}) cannot be greater than {4}.", modifierName, modifierId, cookingItem.GetName(), cookingItem.Id, 99));
			}
		}

		/// <summary>
		/// Проверка итоговой суммы модификатора при добавлении
		/// </summary>
		/// <exception cref="ConstraintViolationException"> Если сумма некорректна. </exception>
		internal static void CheckModifierTotalAmount(decimal productAmount, IChoiceBindingEntry modifier, int amount) {
			// A modifier whose amount does not scale with the parent has no total to bound, so the
			// check is skipped.
			if (modifier.IsAmountIndependentOfParentAmount()) {
				return;
			}
			// The total scales with the product amount: 3 modifiers on 2.5 products gives 7.5,
			// while 99 on 1000 gives 99000, which exceeds 98999.901 and throws with the
			// multiplication spelled out in the message.
			decimal modifierTotalAmount = amount * productAmount;
			if (modifierTotalAmount > 98999.901m) {
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.InvalidData,
					string.Format("Total modifier amount cannot be greater than {0}. ", 98999.901m) +
					string.Format("Amount of “{0}” ({1}) modifier depends on its parent amount, ", modifier.GetEntryName(), modifier.Id) +
					string.Format("so total amount is (modifier amount × product amount) = ({0} × {1}) = {2}.", amount, productAmount, modifierTotalAmount));
			}
		}

		/// <summary>
		/// Bounds come from SqlDateTime, so a value that passes can be stored in a SQL datetime
		/// column; both the value and the limit are written in round-trip "O" format.
		/// </summary>
		internal static void CheckDateTimeIsSqlCompatible(DateTime dateTime, string argumentName) {
			if (dateTime < SqlDateTime.MinValue.Value) {
				throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O"), string.Format("Date must be convertible to sql datetime and therefore cannot be less than SqlDateTime.MinValue ({0:O})", SqlDateTime.MinValue.Value));
			}
			if (dateTime > SqlDateTime.MaxValue.Value) {
				throw new ArgumentOutOfRangeException(argumentName, dateTime.ToString("O"), string.Format("Date must be convertible to sql datetime and therefore cannot be greater than SqlDateTime.MaxValue ({0:O})", SqlDateTime.MaxValue.Value));
			}
		}

        internal static void CheckDiscountIsNotFullyAutomatic(IBaseDiscountType discountType) {
            // A type is fully automatic only when it is automatic, not manual and not applicable
            // by card number; if any of the last two holds, it can be added here.
            if (discountType.IsAutomatic && !discountType.IsManual && !discountType.CanApplyByCardNumber) {
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): discount can be added only automatically.", discountType.Name, discountType.Id);
            }
        }

        internal static void CheckDiscountIsNotFlyer(IBaseDiscountType discountType) {
            // Rejected by type, whatever its other settings are.
            if (discountType is IFlyerDiscountType) {
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): flyer discounts are not supported.", discountType.Name, discountType.Id);
            }
        }

        internal static void CheckDiscountIsNotServiceFee(IBaseDiscountType discountType) {
            // Rejected by type, whatever its other settings are.
            if (discountType is IServiceFeeDiscountType) {
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): service fee discounts are not supported.", discountType.Name, discountType.Id);
            }
        }

        internal static void CheckDiscountIsNotFlexible(IBaseDiscountType discountType) {
            // Complement of CheckDiscountIsFlexible: flexible-sum types must go through the path
            // that supplies a sum.
            if (discountType.DiscountByFlexibleSum()) {
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): flexible sum discounts should be added with sum.", discountType.Name, discountType.Id);
            }
        }

        internal static void CheckDiscountIsFlexible(IBaseDiscountType discountType, decimal sum) {
            // Only flexible-sum types may take a sum, and the sum itself is validated afterwards.
            if (!discountType.DiscountByFlexibleSum()) {
                throw new ConstraintViolationException("Cannot add discount of type {0} ({1}): only flexible sum discounts can be added with sum.", discountType.Name, discountType.Id);
            }
            CheckDiscountSumIsValid(sum);
        }

        internal static void CheckDiscountSumIsValid(decimal sum) {
            // Unlike prices, zero is rejected: a discount sum must lie in the range greater than 0
            // up to 9999999999.999999999.
            if (sum <= 0) {
                throw new ArgumentOutOfRangeException("sum", sum, "Discount sum must be greater than zero.");
            }

            if (sum > 9999999999.999999999m) {
                throw new ArgumentOutOfRangeException("sum", sum, string.Format("Discount sum cannot be greater than {0}.", 9999999999.999999999m));
            }
            CheckPriceForCurrencySettings(sum, nameof(sum));
        }

        internal static void CheckAssignPriceCategoryByCardPermission(IUser user) {
            // All mode: the user needs both the guest-card and the card-number permission, not
            // just one.
            CheckPermission(user, PermissionsCheckMode.All, "assign price category by card number",  Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD , Permission.CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER );
        }

        internal static void CheckAddDiscountPermission(IUser user) {
            // Single permission, checked in All mode through the two-argument overload.
            CheckPermission(user, "add discount", Permission.CAN_INCREASE_AND_DISCOUNT );
        }

        internal static void CheckDeleteExternalPaymentPermission(IUser user) {
            // Single permission, checked in All mode through the two-argument overload.
            CheckPermission(user, "delete external payment item",  Permission.CAN_DELETE_EXTERNAL_PAYMENTS);
        }

        internal static void CheckDiscountIsActiveAndApplicable(IBaseDiscountType discountType, IBaseOrder order) {
            // Three checks in order: the type is active, allowed in the order's restaurant
            // section, and allowed for the order's service type. The last two share the
            // NotAvailableAtSection reason, so only the message tells them apart.
            if (!discountType.IsActive()) {
                throw new EntityUsingException(discountType.Id,
                    "discountType (Id = {0}, Name = {1}) is not active.",
                    discountType.Id,
                    discountType.Name);
            }
            if (!discountType.CanApplyFor(order.RestaurantSection)) {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.NotAvailableAtSection,
                    "discountType (Id = {0}, Name = {1}) is not active at section {2} (Id = {3}).",
                    discountType.Id,
                    discountType.Name,
                    order.RestaurantSection.Name,
                    order.RestaurantSection.Id);
            }
            if (!discountType.CanApplyFor(order.GetOrderServiceType())) {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.NotAvailableAtSection,
                    "discountType (Id = {0}, Name = {1}) is not active for order's service type {2}.",
                    discountType.Id,
                    discountType.Name,
                    order.GetOrderServiceType());
            }
        }

        internal static void CheckCanAddDiscountByCard(Brarovo.CashServer.Services.Data.IDiscountCard discountCard, string cardNumber) {
            // The type is checked for null first because every later condition reads
            // discountCard.Type.
            if (discountCard.Type == null) {
                throw new EntityUsingException(discountCard.Id,
                    "Cannot add discount by card " + discountCard.Card + " because it hasn't associated discount type.");
            }
            // The type must be both a card type and applicable by card number; failing either is
            // enough to reject it.
            if (!discountCard.Type.IsCard || !discountCard.Type.CanApplyByCardNumber) {
                throw new EntityUsingException(discountCard.Id,
                    string.Format("discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number",
                    discountCard.Type.Id,
                    discountCard.Type.Name));
            }
            // Finally the number entered must match this card record.
            if (!discountCard.IsMatch(cardNumber)) {
                throw new EntityUsingException(discountCard.Id,
                    string.Format("Card number {0} is not matched to card info Id = {1}",
                    cardNumber,
                    discountCard.Id));
            }
        }

        public static void CheckPaymentItemCustomData(string customData) {
            // Rejects strings longer than 5000 characters.
            if (customData.NullSafeLength() > 5000) {
                throw new ArgumentException("Object to store is too large.", "customData");
            }
        }

        public static void CheckPredefinedPrice(decimal? predefinedPrice) {
            // Null means no predefined price was given; zero is valid and the upper bound matches
            // the other price limits.
            if (predefinedPrice == null) return;
            if (predefinedPrice.Value < 0)
                throw new ArgumentOutOfRangeException("predefinedPrice", predefinedPrice, "Predefined price cannot be negative.");
            if (predefinedPrice.Value > 9999999999.999999999m) {
                throw new ArgumentOutOfRangeException("predefinedPrice", predefinedPrice, string.Format("Predefined price cannot be greater than {0}", 9999999999.999999999m));
            }

            // Reached only for values in 0..9999999999.999999999.
            CheckPriceForCurrencySettings(predefinedPrice.Value, nameof(predefinedPrice));
        }
	}
}
