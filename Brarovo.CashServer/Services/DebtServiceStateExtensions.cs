/*
 * Maps each RemotePaymentState to the localized text shown to the user for it, drawing on several
 * resource sets: waiter debt, lock service, cash server, payment page and pay in/out. The mapping
 * is one extension method with no state, so it can be called on any state value from any thread.
 * Ok maps to an empty string, so callers can use the result directly as an error text without
 * branching on success first. Several internal failure states share one generic payment error
 * text. Any state not listed, including members added to the enum later, makes the method throw
 * rather than return a blank or wrong message.
 */
using System;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services
{
	public static class DebtServiceStateExtensions
	{
		public static string GetErrorMessage(this RemotePaymentState state)
		{
			// Each new RemotePaymentState member needs its own case here; without one, calling
			// this method for that state reaches the default branch and throws.
			switch(state)
			{
				case RemotePaymentState.Ok:
					// Success has no message; an empty string rather than null keeps callers that
					// concatenate or display the result from failing.
					return string.Empty;
				case RemotePaymentState.CafeSessionNotFound:
					return WaiterDebtLocalResources.NoDefaultCafeSession;
				case RemotePaymentState.CashRegisterNotFound:
					return WaiterDebtLocalResources.NoCashRegister;
				case RemotePaymentState.PayInTypeIsIncorrect:
					return WaiterDebtLocalResources.NoPayIn;
				case RemotePaymentState.PayOutTypeIsIncorrect:
					return WaiterDebtLocalResources.NoPayOutWarning;
				case RemotePaymentState.OrderNotFound:
					return WaiterDebtLocalResources.NoOrder;
				case RemotePaymentState.CannotLockOrder:
					// The lock failure reuses the lock service's text about a too-small order
					// revision rather than a waiter debt resource.
					return LockServiceLocalResources.OrderRevisionIsTooSmall;
				case RemotePaymentState.PaymentTypeNotSpecified:
					return WaiterDebtLocalResources.NoPaymentType;
				case RemotePaymentState.NoUserPermissionsToAcceptingPayments:
					return WaiterDebtLocalResources.NoUserPermissionsToAcceptingPayments;
				case RemotePaymentState.NoUserPermissionsToPayAsWaiter:
					return WaiterDebtLocalResources.NoPermissionsToPayAsWaiter;
				case RemotePaymentState.NoUserPermissionsToPrintFiscalChequeBeforePayment:
					return WaiterDebtLocalResources.NoUserPermissionsToPrintFiscalChequeBeforePayment;
				case RemotePaymentState.TimePayProductsInOrder:
					return WaiterDebtLocalResources.TimePayProductsInOrder;
				case RemotePaymentState.PaymentSumNotEnough:
					return WaiterDebtLocalResources.PaymentSumNotEnough;
				case RemotePaymentState.PaymentSumNotIntegral:
					return WaiterDebtLocalResources.PaymentSumNotIntegral;
				case RemotePaymentState.PaymentSumTooLarge:
					return WaiterDebtLocalResources.PaymentSumTooLarge;
				case RemotePaymentState.NotProcessedNotSilentPaymentsNotSupported:
					return WaiterDebtLocalResources.PaymentItemsInOrder;
				case RemotePaymentState.BillOrderBeforePayment:
					return WaiterDebtLocalResources.NotAllowedToPayNotBillOrder;
				case RemotePaymentState.BanquetOrderNotSupported:
					return WaiterDebtLocalResources.CannotPayBanquetOrder;
				case RemotePaymentState.DeliveryOrderStatusIsUnconfirmed:
					return WaiterDebtLocalResources.DeliveryOrderUnconfirmedStatus;
				case RemotePaymentState.DeliveryOrderHasPurchases:
					return WaiterDebtLocalResources.DeliveryOrderPurchases;
				case RemotePaymentState.DeliveryOrderPrepayAndCloseOnDifferentTerminalNotSupported:
					return WaiterDebtLocalResources.DeliveryOrderPrepayAndCloseOnDifferentTerminal;
				case RemotePaymentState.SomeOrderItemsAlreadyReturned:
					return WaiterDebtLocalResources.SomeOrderItemsAlreadyReturned;
				case RemotePaymentState.OrderStatusIsNotOpened:
					return WaiterDebtLocalResources.OrderIsNotOpened;
				case RemotePaymentState.NoUserPermissionsToPayOthersOrder:
					return WaiterDebtLocalResources.NoUserPermissionsToPayOthersOrder;
				case RemotePaymentState.UserPersonalSessionNotOpened:
					return WaiterDebtLocalResources.NoUserOpenedPersonalSession;
				case RemotePaymentState.UserNotFound:
					return WaiterDebtLocalResources.NoUserError;
				case RemotePaymentState.PrintFiscalChequeBeforePaymentOrderFailed:
					return CashServerLocalResources.PrintFiscalChequeBeforePaymentOrderFailed;
				// These ten states all fall through to one shared generic order payment error, so
				// the user sees the same text whichever of them occurred; a state that needs its
				// own text must be moved out of this group.
				case RemotePaymentState.PayOrderFailed:
				case RemotePaymentState.CannotPrintOrder:
				case RemotePaymentState.CannotEditStopList:
				case RemotePaymentState.OrderBillOperationFailed:
				case RemotePaymentState.PaymentsProcessingCanceled:
				case RemotePaymentState.PaymentsProcessingFailed:
				case RemotePaymentState.BeforeDoChequeOperationFailed:
				case RemotePaymentState.ChequeTaskProcessorFailed:
				case RemotePaymentState.CashRegisterOperationFailed:
				case RemotePaymentState.CashRegistersAmbiguity:
					return CashServerLocalResources.OrderPaymentError;
				// Failure of the pay-out on a user gets the waiter pay-out text, separate from the
				// order payment group above.
				case RemotePaymentState.PayOutOnUserFailed:
					return CashServerLocalResources.WaiterPayOutError;
				case RemotePaymentState.UserCashDrawerNotFound:
					return WaiterDebtLocalResources.NoUserWithCashDrawer;
				case RemotePaymentState.AutomaticPaymentTypeNotFound:
					return PaymentPageLocalResources.UnableToAddAutomaticPayment;
				case RemotePaymentState.CashNotEnough:
					return PayInOutLocalResources.CashRegisterHasNotEnoughCash;
				case RemotePaymentState.SplitOrderBeforePayment:
					return CashServerLocalResources.SplitBeforePayment;
				case RemotePaymentState.OnlyVirtualCashRegisterForPurchasesSupported:
					return PaymentPageLocalResources.BuyNotSupportedByCashRegister;
				case RemotePaymentState.CookingPlacesWithEmptyStores:
					return WaiterDebtLocalResources.CookingPlacesWithEmptyStores;
				case RemotePaymentState.NoUserPermissionsToApprovePointsAccural:
					return WaiterDebtLocalResources.NoPermissionsToApprovePointsAccural;
				case RemotePaymentState.UncombinablePaymentTypes:
					return WaiterDebtLocalResources.UncombinablePaymentTypes;
				case RemotePaymentState.UncombinablePaymentTypesFiscalNonFiscal:
					return PaymentPageLocalResources.WrongPaymentTypeCombination;
				case RemotePaymentState.ChequeSmsSendingNotSupported:
					return PaymentPageLocalResources.ChequeAdditionalSmsNotSupportedOnCashRegister;
				case RemotePaymentState.ChequeEmailSendingNotSupported:
					return PaymentPageLocalResources.ChequeAdditionalEmailNotSupportedOnCashRegister;
				case RemotePaymentState.ChequeSettlementPlaceNotSupported:
					return PaymentPageLocalResources.ChequeAdditionalSettlementPlaceNotSupportedOnCashRegister;
				case RemotePaymentState.PaymentTypeNotConfigured:
					return WaiterDebtLocalResources.PaymentTypeNotConfigured;
				case RemotePaymentState.MoreThanOnePaymentsWithChange:
					return PaymentPageLocalResources.MoreThanOnePaymentsWithChange;
				case RemotePaymentState.ChangeSumEqualToPaymentsWithChangeSum:
					return PaymentPageLocalResources.ChangeSumEqualToPaymentsWithChangeSum;
				case RemotePaymentState.ChangeSumGreaterThanPaymentsWithChangeSum:
					return PaymentPageLocalResources.ChangeSumGreaterThanPaymentsWithChangeSum;
				case RemotePaymentState.SomeOfCafeSessionsIsClosed:
					return PaymentPageLocalResources.SomeOfCafeSessionsIsClosed;
				case RemotePaymentState.StornoOrderFailed:
					return PaymentPageLocalResources.StornoOrderFailed;
				case RemotePaymentState.StornoNotSupported:
					return PaymentPageLocalResources.StornoNotSupported;
				case RemotePaymentState.OrderStatusIsNotClosed:
					return PaymentPageLocalResources.OrderStatusIsNotClosed;
				case RemotePaymentState.OrderCloseAndStornoOnDifferentTerminalNotSupported:
					return PaymentPageLocalResources.OrderCloseAndStornoOnDifferentTerminalNotSupported;
				case RemotePaymentState.DeliveryOrderStatusIsCanceled:
					return PaymentPageLocalResources.DeliveryOrderStatusIsCanceled;
				// Reached only for a value without a case above; NotSupportedException is thrown
				// with no message, so the caller gets no text for that state.
				default:
					throw new NotSupportedException();
			}
		}
	}
}
