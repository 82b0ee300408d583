/*
 * These are the static checks the payment screen runs before closing an order. Most take the
 * screen model and test one condition: payment limits, empty payments, payment and product
 * category compatibility, change, courier debt, credit authorization or the reserve cancel cause.
 * On failure they usually show a message, record the reason through
 * BrarovoActivity.SetFailureReason and return false. Some checks change the model, by removing
 * zero-sum items, reassigning the courier, or setting the reserve and its cancel cause. Those that
 * remove items or print call the supplied modelUpdate delegate afterwards. Checks that lock or
 * change shared objects pass the ILockedObjectsToken on.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Telemetry;
using ReserveCancelCause = Brarovo.CashServer.Services.Data.ReserveCancelCause;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;

namespace IxteMex.Controllers
{
	internal sealed partial class PaymentScreenController
	{
		#region Nested types

		internal abstract partial class OrderCloseBaseController : OperationsController
		{
			#region Static methods

			/// <summary>
			/// Items of kind Default, OwnFunds and UserCard are exempt. For the other items, a null
			/// MaxSum or MinSum means no bound on that side. The loop stops at the first breach,
			/// with the maximum tested before the minimum. For example, Sum 600 against MaxSum 500
			/// shows the max warning with the type name and 500, then returns false.
			/// </summary>
			private static bool CheckPaymentLimits(IPaymentScreenModel model)
			{
				foreach (var paymentItem in model.PaymentItems.Where(p => p.Kind.NotIn(PaymentKind.Default, PaymentKind.OwnFunds, PaymentKind.UserCard)))
				{
					if (paymentItem.MaxSum != null && paymentItem.Sum > paymentItem.MaxSum.Value)
					{
						var message = string.Format(PaymentPageLocalResources.MaxPaymentSumLimitOverrun, paymentItem.Type.Name, CurrencyHelper.MoneyToString(paymentItem.MaxSum.Value));
						MessageBox.ShowWarning(message);
						BrarovoActivity.SetFailureReason(message);
						return false;
					}

					if (paymentItem.MinSum != null && paymentItem.Sum < paymentItem.MinSum.Value)
					{
						var message = string.Format(PaymentPageLocalResources.MinPaymentSumLimitOverrun, paymentItem.Type.Name, CurrencyHelper.MoneyToString(paymentItem.MinSum.Value));
						MessageBox.ShowWarning(message);
						BrarovoActivity.SetFailureReason(message);
						return false;
					}
				}

				return true;
			}

			/// <summary>
			/// Passes at once when no item has a zero sum, or when the order's full sum is itself
			/// zero, since then empty payments are expected.
			/// </summary>
			private static bool CheckEmptyPayments(IPaymentScreenModel model, ILockedObjectsToken token, Action modelUpdate)
			{
				var emptyPaymentItems = model.PaymentItems.Where(pi => pi.Sum == decimal.Zero).ToList();
				if (emptyPaymentItems.Count == 0)
					return true;

				if (Services.Orders.GetFullSum(model.Order, model.OrderPrices) == decimal.Zero)
					return true;

				// The names of the empty items are joined with the localized separator, for use in
				// whichever prompt follows.
				var emptyPaymentItemNames = emptyPaymentItems.Select(pi => pi.Type.Name).Join(PaymentPageLocalResources.PaymentItemsSeparator);

				// A zero total while the full sum is nonzero gets the full-discount wording. It
				// only offers OK or Cancel, and OK keeps the empty items.
				if (model.TotalSum == decimal.Zero)
				{
					var warning = string.Format(PaymentPageLocalResources.EmptyPaymentItemAndFullDiscountFormat, emptyPaymentItemNames);
					if (!MessageBox.ShowOkCancel(warning, PaymentPageLocalResources.EmptyPaymentItemTitle))
					{
						BrarovoActivity.SetFailureReason(warning + " - " + CommonUILocalResources.CANCEL);
						return false;
					}

					return true;
				}

				var message = string.Format(PaymentPageLocalResources.EmptyPaymentItemFormat, emptyPaymentItemNames);
				// The dialog result has three states: null is Cancel and aborts, true keeps the
				// empty items, and false removes them.
				var result = MessageBox.ShowVariant1Variant2Cancel(message, PaymentPageLocalResources.EmptyPaymentItemTitle,
					PaymentPageLocalResources.DontRemoveEmptyPaymentItem, PaymentPageLocalResources.RemoveEmptyPaymentItem);
				if (result == null)
				{
					BrarovoActivity.SetFailureReason(message + " - " + CommonUILocalResources.CANCEL);
					return false;
				}

				if (result.Value)
					return true;

				// Each empty item is removed synchronously under the same lock token, then
				// modelUpdate refreshes the model so later checks see the reduced list.
				var paymentOperations = Controllers.GetPaymentOperations();
				emptyPaymentItems.ForEach(paymentItem =>
				{
					paymentOperations.RemovePaymentItemSync(model, paymentItem.Item, token);
				});

				modelUpdate();

				return true;
			}

			private static bool CheckPaymentsAndProductCategoriesCompatibility(IPaymentScreenModel model)
			{
				// UserCard payments are left out of the list sent to the payment service, together
				// with the order items, discounts, change, prices and taxes.
				var paymentItems = model.PaymentItems.Where(p => p.Kind != PaymentKind.UserCard).Select(p => p.Item).ToList();
				try
				{
					bool success = Services.Payment.CheckPaymentsAndProductCategoriesCompatibility(paymentItems,
						model.Order.Items, model.AppliedDiscounts, model.ChangeSum, model.Order, model.OrderPrices, model.OrderTaxes);
					// A plain false from the service only records the reason and shows no dialog,
					// whereas a PaymentServiceException also shows an error box.
					if(!success)
						BrarovoActivity.SetFailureReason(PaymentPageLocalResources.PaymentSumValidationError);
					return success;
				}
				catch (PaymentServiceException)
				{
					MessageBox.ShowError(PaymentPageLocalResources.PaymentSumValidationError);
					BrarovoActivity.SetFailureReason(PaymentPageLocalResources.PaymentSumValidationError);
					return false;
				}
			}

			private static bool CheckPaymentsWithChange(IPaymentScreenModel model)
			{
				// Counts the items, outside Default, OwnFunds and UserCard, that can display
				// change or accept a card donation for this order. When change is positive,
				// exactly one such item must exist. For example, change 50 with two change-capable
				// items gives a count of 2 and the MoreThanOne message.
				var paymentsWithChangeCount = model.PaymentItems.Where(p => p.Kind.NotIn(PaymentKind.Default, PaymentKind.OwnFunds, PaymentKind.UserCard))
					.Count(p => p.Item.CanDisplayChange() || p.Item.Type.IsDonationByCardAvailableFor(model.Order));
				if (model.ChangeSum > decimal.Zero && paymentsWithChangeCount != 1)
				{
					var message = paymentsWithChangeCount == 0 ? PaymentPageLocalResources.NoPaymentsWithAllowedChange : PaymentPageLocalResources.MoreThanOnePaymentsWithChange;
					MessageBox.ShowWarning(message);
					BrarovoActivity.SetFailureReason(message);
					return false;
				}

				return true;
			}

		    private static bool CheckCourierDebtIfNeed(IPaymentScreenModel model, IUser currentUser, ILockedObjectsToken token)
		    {
			    // Only delivery orders that are not self-service are checked.
			    var deliveryOrderBuilder = model.OrderBuilder as IDeliveryOrderBuilder;
			    if (deliveryOrderBuilder == null)
				    return true;

			    if (deliveryOrderBuilder.IsSelfService())
					return true;

				// Debt-capable Default and Loyalty payments minus the change is the cash the
				// courier would carry. For example, 1000 paid with 200 change leaves 800, so the
				// check goes on, while exactly zero skips it.
				if (model.PaymentItems.Where(p => p.Kind.In(PaymentKind.Default, PaymentKind.Loyalty) && p.Item.IsCanDebt()).Sum(pt => pt.Sum) - model.ChangeSum == decimal.Zero)
					return true;

				var courier = GetCourier(deliveryOrderBuilder);
				if (courier == null)
					return true;

				// The delivery operations may replace the courier. The courier from the disposable
				// delivery model is copied back into the order, along with external courier data,
				// even when the check fails.
				using (var deliveryModel = Controllers.GetPaymentOperations().CreateDeliveryModel(model))
			    {
					var success = Controllers.GetDeliveryOperations().CheckCourierDebtAndChangeIfNeed(deliveryModel, courier, true, token);

					deliveryOrderBuilder.Delivery.Courier = deliveryModel.Courier?.User;
					Services.Deliveries.SetExternalCourierServiceData(deliveryOrderBuilder, deliveryModel.Courier?.ExternalCourier, currentUser);

					return success;
				}
			}

			/// <summary>
			/// An already assigned courier is kept. Otherwise the current user becomes the courier
			/// only with CAN_DELIVERY_COURIER plus either CAN_ASSIGN_COURIERS or
			/// CAN_ASSIGN_COURIER_MYSELF, and null means no debt check is made.
			/// </summary>
			private static IUser GetCourier(IDeliveryOrder deliveryOrder)
			{
				if (deliveryOrder.Delivery.Courier != null)
					return deliveryOrder.Delivery.Courier;

				if (!Services.CurrentUser.ActiveSession.User.Allowed(Permission.CAN_DELIVERY_COURIER))
					return null;

				if (!Services.CurrentUser.ActiveSession.User.Allowed(Permission.CAN_ASSIGN_COURIERS)
					&& !Services.CurrentUser.ActiveSession.User.Allowed(Permission.CAN_ASSIGN_COURIER_MYSELF))
					return null;

				return Services.CurrentUser.ActiveSession.User;
			}

			/// <summary>
			/// Проверяет, есть ли в счёте кредитнаые оплаты, 
			/// если есть то требует поверку прав для закрытия в кредит
			/// return true если возможно закрытие прав нет или требовать проверку не нужно
			/// </summary>
			/// <param name="model">Модель окна расчёта</param>
			private static bool CheckEmployeeAuthOnCreditPaymentItemsIfNeed(IPaymentScreenModel model)
			{
				if (!model.PaymentItems.Where(p => p.Kind.NotIn(PaymentKind.UserCard, PaymentKind.OwnFunds)) // проверим все оплаты за исключением товарными картами и авансами
					.Select(p => p.Type).OfType<ICreditPaymentType>() // получим все оплаты типа "В кредит"
					.Any(p => p.AuthByEmployee))
					return true;

				// A non-null result from the permission prompt means the permission was granted.
				var result = ViewManager.MessageBox.ShowCheckPermission(Permission.CAN_CLOSE_ON_CREDIT) != null;
				if (!result)
					BrarovoActivity.SetFailureReason("CAN_CLOSE_ON_CREDIT - Check permission returned false");

				return result;
		    }

			private static ICashDrawerHolder GetCashDrawerHolder(IPaymentScreenModel model, ICashRegister cashRegister, IUser currentUser)
			{
				// The drawer bound to this register and user is preferred.
				var cashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(cashRegister, currentUser);

				// Without that drawer, a payment outside Default, OwnFunds and UserCard whose type
				// opens the drawer on pay yields null. Otherwise the lowest-Rank holder of the
				// register is used, or null if there is none.
				if (cashDrawerHolder == null &&
				    model.PaymentItems.Any(payment => payment.Kind.NotIn(PaymentKind.Default, PaymentKind.OwnFunds, PaymentKind.UserCard)
				                                       && payment.Type.OpenCashDrawerOnPay))
					return null;

				return cashDrawerHolder ??
				       Services.CashDrawers.GetAllCashDrawerHolders(cashRegister)
					       .OrderBy(drawer => drawer.Rank)
					       .FirstOrDefault();
			}

			private static bool PrintOrderOnPayIfNeeded(IPaymentScreenModel model, AutoServicePrintTimeOption printOption, ILockedObjectsToken token, Action modelUpdate)
			{
				// The order operations decide whether printing is needed and run it with the
				// screen's permission checker and background runner. modelUpdate runs only when
				// that call succeeds.
				if (!Controllers.GetOrderOperations().PrintOrderOnPayIfNeeded(model.OrderBuilder, printOption, token, ViewManager.PermissionChecker,
				                                                              ViewManager.BackgroundRunner))
				{
					return false;
				}

				modelUpdate();
				return true;
			}

			private static bool GetReserveCancelCause(IPaymentScreenModel model, ILockedObjectsToken token)
			{
				var reserve = Services.FrontEntities.TryGet<IReserveEntity>(model.Order.ReserveId);
				// A reserve still in New status, or no reserve at all, needs no cancel
				// reason.
				if (reserve == null || reserve.Status == ReserveStatus.New)
					return true;

				// The reserve must be locked under the caller's token before its cancel cause is
				// decided. A failed lock aborts the close.
				using (var reserveLock = reserve.GetLock(token))
				{
					if (!reserveLock.IsSuccessLock)
					{
						BrarovoActivity.SetFailureReason("GetReserveCancelCause - Failed to lock reserve");
						return false;
					}

					// An order with at least one item that is not deleted closes with cancel cause None.
					// An empty or fully deleted order asks the user for a reason, and cancelling
					// that popup aborts the close.
					var reserveCancelCauseNullable = model.Order.Items.Count != 0 && !model.Order.Items.All(oi => oi.IsDeleted())
						? ReserveCancelCause.None
						: ViewManager.ShowBanquetCancelCauseOnEmptyOrderPopup(BrdLocalResources.ChooseBanquetCloseReason, isBanquet: reserve.IsBanquet);

					if (!reserveCancelCauseNullable.HasValue)
					{
						BrarovoActivity.SetFailureReason(BrdLocalResources.ChooseBanquetCloseReason + " - " + CommonUILocalResources.CANCEL);
						return false;
					}

					// The reserve and cause are stored on the model only after a cause has been
					// obtained, so an aborted check leaves them untouched.
					model.CurrentReserve = reserve;
					model.ReserveCancelCause = reserveCancelCauseNullable.Value;
					return true;
				}
			}

			#endregion
		}

		#endregion
	}
}
