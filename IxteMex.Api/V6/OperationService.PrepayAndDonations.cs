extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Employees;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Interfaces;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Payments;
using IxteMex.Api.Common;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.V6.Editors;
using IxteMex.Api.V6.Extensions;
using IxteMex.Api.UI;
using IxteMexApiV6::IxteMex.Api.UI;
using EntityUsingException = IxteMexApiV6::IxteMex.Api.Exceptions.EntityUsingException;
using IPaymentItem = IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentItem;
using ChequeAdditionalInfo = IxteMexApiV6::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using PaymentItemStatus = Brarovo.Data.PaymentItemStatus;

namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    using ConstraintViolationException = IxteMexApiV6::IxteMex.Api.Exceptions.ConstraintViolationException;
	internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
	{
		private void ProcessPrepay(IUser user, IBaseOrderEntity order, IPaymentItem apiPaymentItem,
			ChequeAdditionalInfo apiChequeAdditionalInfo)
		{
			if (ReferenceEquals(order, null))
				throw new ArgumentNullException("order");
			if (ReferenceEquals(apiPaymentItem, null))
				throw new ArgumentNullException("apiPaymentItem");

			// The lock is held for the whole operation, so payment items cannot change between the
			// checks below and the save.
			using (var lockHolder = GetLockSilent(order))
			{
				CheckLock(lockHolder);

				var orderBuilder = order.CreateBuilder();
				var paymentItem =
					orderBuilder.GetPaymentItems().SingleOrDefault(i => i.Id == apiPaymentItem.Id);

				if (ReferenceEquals(paymentItem, null))
				{
					throw new ArgumentException(string.Format("Order №{0} ({1}) doesn't contain payment item ({2}).", order.Number,
						order.Id, apiPaymentItem.Id));
				}
				// Only a New (not processed) item that is not already a prepay can be turned into one.
				// Any other status, or a second call for the same item, throws here.
				if (paymentItem.Status != PaymentItemStatus.New)
				{
					throw new ConstraintViolationException("Cannot process payment item in status {0}.", paymentItem.Status);
				}
				if (paymentItem.Prepay)
				{
					throw new ConstraintViolationException("Cannot process prepay.");
				}
				EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);

				// A preliminary item must be on a delivery order, must not also be external, and
				// must support silent payment. An external item passes if it was processed
				// externally or can be paid silently. Any other item is rejected.
				if (paymentItem.IsPreliminary)
				{
					if (!(orderBuilder is IDeliveryOrderBuilder))
					{
						throw new ArgumentException("Preliminary payment items can only be used for delivery orders.");
					}
					if (paymentItem.IsExternal)
					{
						throw new ConstraintViolationException("Payment item can't be simultaneously external and preliminary.");
					}
					if (!paymentItem.CanPaySilently(orderBuilder))
					{
						throw new ConstraintViolationException("Cannot process payment item that doesn't support silent processing.");
					}
				}
				else if (paymentItem.IsExternal)
				{
					if (!paymentItem.IsProcessedExternally && !paymentItem.CanPaySilently(orderBuilder))
					{
						throw new ConstraintViolationException(
							"Cannot process external payment item that is not processed externally and doesn't support silent processing.");
					}
				}
				else
				{
					throw new ConstraintViolationException("The payment item must be a preliminary or external.");
				}

				ICashRegister cashRegister = Services.LocalDevices.DefaultCashRegister;
				// When fiscal groups are overridden by order type, the order type's cash register
				// replaces the default one. An order without a type keeps the default.
				if (ReferenceEquals(Services.Config.Group.Current.AllowFiscalGroupOverride, FiscalGroupOverrideType.ORDER_TYPE) &&
					!ReferenceEquals(order.OrderType, null))
				{
					cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(order.OrderType);
				}

				if (ReferenceEquals(cashRegister, null))
				{
					throw new ConstraintViolationException("Default cash register is not configured.");
				}
				if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
				{
					throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegister.Id);
				}
				EditSessionWriter.CheckChequeAdditionalInfo(cashRegister, apiChequeAdditionalInfo);

				// Unless the setting allows it, every existing prepay on a delivery order must
				// belong to a cash register of this terminal.
				if (order is IDeliveryOrderEntity && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals)
				{
					var localCashRegisters = Services.LocalDevices.CashRegisters;
					if (order.GetPrepayDictionary().Any(pi => !localCashRegisters.Contains(pi.Key)))
					{
						throw new ConstraintViolationException(
							"Delivery order can not contain prepays on different cash registers due to settings.");
					}
				}

				EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to process prepay.",
					Permission.CAN_PROCESS_PREPAY);

				// Prices are calculated once from the builder. The same prices are used for the
				// closing check and passed to the fiscal prepay.
				var orderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
				var orderResultSum = Services.Orders.GetResultSum(order, orderPrices);
				// This sum is taken before the item is converted, and it already counts the item,
				// as a preliminary or non-internally processed external one. Example: result sum
				// 1000, a processed prepay of 400 and this item of 600 give 1000, so the order
				// counts as closing.
				var operationSumAfterProcessing =
					order.GetPaymentItems()
						.Where(p =>
							p.IsPreliminary || p.IsExternalNonProcessedInternally() || p.Status == PaymentItemStatus.Processed)
						.Concat(
							order.GetPrepayItems().Where(p => p.IsVisibleInPrepayments()))
						.Sum(p => p.Sum);
				var isOrderWillBeClosedAfter = orderResultSum == operationSumAfterProcessing;

				// TryUseCafeSession returns null while another cash operation holds the register.
				// The throw below turns that into an API error.
				using (var useSession = Services.CafeSessions.TryUseCafeSession(cashRegister))
				{
					if (ReferenceEquals(useSession, null))
					{
						throw new Exceptions.CafeSessionException(
							"Cannot process payment item because some cash operations are blocking the cash register “{0}”.",
							cashRegister.FriendlyName);
					}
					Log.DebugFormat("Processing of prepay (id={0}, sum={1}) of payment type {2} ({3}) for order №{4} ({5})...",
						paymentItem.Id, paymentItem.Sum, paymentItem.Type.Name, paymentItem.Type.Id, order.Number, order.Id);
					// The item is first removed from its preliminary or external list and its flag
					// is cleared. Only then is it marked as a prepay, so it is never counted in
					// two roles.
					if (paymentItem.IsPreliminary)
					{
						Services.Orders.RemovePreliminaryPaymentItem((IDeliveryOrderBuilder)orderBuilder, paymentItem);
						paymentItem.IsPreliminary = false;
					}
					else if (paymentItem.IsExternal)
					{
						Services.Orders.RemoveExternalPaymentItemForce(orderBuilder, paymentItem);
						paymentItem.IsExternal = false;
					}
					paymentItem.SetIsPrepay(true);
					// The taxation system follows the order type of this order, not the chosen
					// cash register.
					paymentItem.TaxationSystem = Services.Config.Group.Current.GetTaxationSystemForPrepayBySettings(orderBuilder.OrderType);

					var paymentTypePrintCheque = paymentItem.Type.PrintCheque;
					var authData = Services.DataFactory.CreateAuthData(user);
					var cafeSession = Services.CafeSessions[cashRegister];
					if(cafeSession == null)
						throw new InvalidOperationException("Cafe session can't be null while payment operation");
					try
					{
						// The server's AddPrepays takes the fiscal path when the payment type prints
						// a cheque, as V7 processes a prepay; the cheque additional info goes with a
						// fiscal one only.
						var additionalInfo = paymentTypePrintCheque && apiChequeAdditionalInfo != null ? EditSessionWriter.ConvertChequeAdditionalInfo(apiChequeAdditionalInfo) : null;
						var discounts = Services.Discounts.ApplyOrGetFixedDiscountsIncludingZeros(orderBuilder, orderPrices).ToList();
						// No cash drawer is passed, and any background work runs through the
						// silent action, because plugins drive this with no UI. AddPrepays prints
						// the separate prepay cheque itself in three cases: when the payment type
						// prints no fiscal cheque, when the driver is virtual, or when the register
						// is set to print non-fiscal prepay cheques.
						Services.Orders.AddPrepays(orderBuilder, cafeSession, new[] { paymentItem }, authData,
							lockHolder.LockedObjects, null, ServiceBackgroundRunner.SilentAction,
							additionalInfo, paymentItem.TaxationSystem, null, null, false, discounts, orderPrices,
							Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, orderPrices, discounts),
							PluginCallerDeterminator.Instance, true);
						// The cash memo is printed only when this prepay brings the paid sum
						// exactly to the order's result sum, and only if the payment type asks for
						// copies.
						if (isOrderWillBeClosedAfter && paymentItem.Type.CashMemoChequeCopiesCount > 0)
						{
							PrintManager.PrintCashMemo(orderBuilder, cafeSession, paymentItem.Type.CashMemoChequeCopiesCount);
							ServiceFactory.Instance.FrontEvents.FireOrderCashMemoPrinted(orderBuilder, user,
								cafeSession.CashRegister, cafeSession.Number, cafeSession.Id);
						}
					}
					catch (BrarovoException ex)
					{
						Log.Warn(ex);
						throw new EntityUsingException(order.Id, "Can't process prepay for order. " + ex.Message);
					}

					// The failed-prepay marker is cleared only after payment and printing have
					// succeeded, just before the save.
					orderBuilder.CashRegisterIdPrepayFailed = Guid.Empty;
					orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);

					Log.DebugFormat(
						"Processing of prepay (id={0}, sum={1}) of payment type {2} ({3}) for order №{4} ({5}) completed.",
						paymentItem.Id, paymentItem.Sum, paymentItem.Type.Name, paymentItem.Type.Id, order.Number, order.Id);
				}
			}
		}

		// a repeat: the built copy stands in OperationService.DonationsCafeSessionsAndReceipts.cs
#if REPEAT_OF_OperationService_10
		private void DeleteDonation(IUser user, IBaseOrderEntity orderFront, IPaymentItem apiPaymentItem)
		{
			if (ReferenceEquals(orderFront, null))
				throw new ArgumentNullException("orderFront");
			if (ReferenceEquals(apiPaymentItem, null))
				throw new ArgumentNullException("apiPaymentItem");

			using (var lockHolder = GetLockSilent(orderFront))
			{
				CheckLock(lockHolder);

				// A donation can be removed from a closed order as well as from a New or Bill one.
				var availableStatuses = new[] { OrderStatus.NEW, OrderStatus.BILL, OrderStatus.CLOSED };
				if (orderFront.Status.NotIn(availableStatuses))
				{
					throw new ConstraintViolationException("Cannot delete donation from order with “{0}” status. Available order statuses: {1}.",
						orderFront.Status.ToApiOrderStatus(), availableStatuses.Join(", ", status => status.ToString()));
				}

				var donation = orderFront.Donations.SingleOrDefault(i => i.Id == apiPaymentItem.Id);
				if (donation == null)
				{
					throw new ArgumentException(string.Format("Order №{0} ({1}) doesn't contain donation ({2}).", orderFront.Number,
						orderFront.Id, apiPaymentItem.Id));
				}

				// Only a processed donation can be unprocessed. An external one also needs
				// external processing or silent payment support.
				if (donation.Status != PaymentItemStatus.Processed)
				{
					throw new ConstraintViolationException("Cannot unprocess donation in status “{0}”.", donation.Status);
				}

				if (donation.IsExternal && !donation.IsProcessedExternally && !donation.CanPaySilently(orderFront))
				{
					throw new ConstraintViolationException(
						"Cannot unprocess external donation payment item that is not processed externally and doesn't support silent processing.");
				}

				// The default cash register is always used here, with no per-order-type override.
				ICashRegister cashRegister = Services.LocalDevices.DefaultCashRegister;
				if (cashRegister == null)
				{
					throw new ConstraintViolationException("Default cash register is not configured.");
				}

				if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
				{
					throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegister.Id);
				}

				var orderBuilder = orderFront.CreateBuilder();
				// The donation is deleted under the register's cafe-session use. A blocked
				// register throws instead of waiting.
				using (var useSession = Services.CafeSessions.TryUseCafeSession(cashRegister))
				{
					if (ReferenceEquals(useSession, null))
					{
						throw new Exceptions.CafeSessionException(
							"Cannot unprocess donation payment item because some cash operations are blocking the cash register “{0}”.",
							cashRegister.FriendlyName);
					}

					var cafeSession = Services.CafeSessions[cashRegister];
					Log.DebugFormat("Donation payment item {0} (sum = {1}) deletion from order №{2} [{3}] started.", donation, donation.Sum,
						orderFront.Number, orderFront.Id);
					try
					{
						Services.Orders.DeleteDonation(orderBuilder, cafeSession, donation, user, lockHolder.LockedObjects,
							ServiceBackgroundRunner.SilentAction);
					}
					catch (BrarovoException ex)
					{
						Log.Warn(ex);
						throw new EntityUsingException(orderFront.Id, "Can't unprocess external donation for order. " + ex.Message);
					}
					Log.DebugFormat("Donation payment item {0} (sum = {1}) deletion from order №{2} [{3}] completed.", donation,
						donation.Sum, orderFront.Number, orderFront.Id);
				}
			}
		}
#endif

		// a repeat: the built copy stands in OperationService.DonationsCafeSessionsAndReceipts.cs
#if REPEAT_OF_OperationService_10
		private static void OpenCafeSession(IUser user)
		{
			EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to open cafe session.", Permission.CAN_OPEN_CAFE_SESSION);

			if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
			{
				throw new ConstraintViolationException("Cafe session opening is not supported for multi cash register configuration.");
			}

			// Users who exist only for plugins do not need an open personal session.
			if (!user.OnlyForPlugins && !(Services.PersonalSessions.Has(user)))
			{
				throw new ConstraintViolationException("Cafe session opening needs open personal session for {0}.", user.Name);
			}

			ICashRegister cashRegister = Services.LocalDevices.DefaultCashRegister;
			if (cashRegister == null)
			{
				throw new ConstraintViolationException("Default cash register is not configured.");
			}

			if (Services.CafeSessions.IsCafeSessionOpen(cashRegister))
			{
				throw new ConstraintViolationException("Cafe session is already open on cash register “{0}”.", cashRegister.FriendlyName);
			}

			// The X-report permission is required only when the cafe session settings ask for
			// confirmation.
			if (Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmXReportPermission)
			{
				EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to confirm X-Report.", Permission.CAN_RECALCULATE_AND_X_REPORT);
			}

			Log.Debug("Trying to open cafe session.");

			using (var useSession = Services.CafeSessions.TryManageCafeSession(cashRegister, false))
			{
				if (ReferenceEquals(useSession, null))
				{
					throw new Exceptions.CafeSessionException("Cannot starting cafe session opening because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);
				}

				// The steps run in a fixed order: the device session is opened, then the X-report
				// is printed, then events fire, and only then is the cafe session recorded as
				// open. A failure in either device step throws before the session is recorded.
				AgentPostResult openSessionPostResult = Services.LocalDevices.OpenSession(cashRegister, user);
				if (!openSessionPostResult.Success)
				{
					Log.ErrorFormat("Failed to open session: {0}", openSessionPostResult.Message);
					throw new Exceptions.CafeSessionException("Failed to open session: {0}", openSessionPostResult.Message);
				}

				// The X-report is built from the register's current data and printed right after
				// the device session is opened.
				XElement xReportMarkup = Services.Reports.GetAndExecuteXReport(false, cashRegister).GetMarkup();
				AgentPostResult printXReportPostResult = Services.LocalDevices.PrintXReport(cashRegister, xReportMarkup, user);
				if (!printXReportPostResult.Success)
				{
					Log.ErrorFormat("Failed to print X-Report: {0}", printXReportPostResult.Message);
					throw new Exceptions.CafeSessionException("Failed to print X-Report: {0}", printXReportPostResult.Message);
				}

				Services.FrontEvents.FireXReportPrinted();
				Services.ApiExtensions.Notifications.OnCafeSessionOpening(cashRegister);
				Services.CafeSessions.OpenCafeSession(cashRegister, user, user, LockedObjectsTokenExtensions.Empty);
			}
		}
#endif
	}
}
