using System;
using Brarovo.CashServer.Services;
using IxteMex.Localization.Resources;

namespace Brarovo.Framework.Common.Localization.ErrorCodeDescriptions.Services
{
    /// <summary>
    /// Texts of the outcomes of paying an order on a waiter, from the same resources as the remote
    /// payment states (DebtServiceStateExtensions) that name the same failures.
    /// </summary>
    public static class PayOnWaiterServiceStateExtensions
    {
        /// <summary>
        /// Empty for Ok; a state with no text throws NotSupportedException.
        /// </summary>
        public static string GetErrorMessage(this PayOnWaiterServiceState state)
        {
            switch (state)
            {
                case PayOnWaiterServiceState.Ok:
                    return string.Empty;
                case PayOnWaiterServiceState.NoOrder:
                    return WaiterDebtLocalResources.NoOrder;
                case PayOnWaiterServiceState.CannotLockOrder:
                    return LockServiceLocalResources.OrderRevisionIsTooSmall;
                case PayOnWaiterServiceState.OrderIsNotOpened:
                    return WaiterDebtLocalResources.OrderIsNotOpened;
                case PayOnWaiterServiceState.BanquetOrder:
                    return WaiterDebtLocalResources.CannotPayBanquetOrder;
                case PayOnWaiterServiceState.DeliveryOrderUnconfirmedStatus:
                    return WaiterDebtLocalResources.DeliveryOrderUnconfirmedStatus;
                case PayOnWaiterServiceState.DeliveryOrderPurchases:
                    return WaiterDebtLocalResources.DeliveryOrderPurchases;
                case PayOnWaiterServiceState.DeliveryOrderPrepayAndCloseOnDifferentTerminal:
                    return WaiterDebtLocalResources.DeliveryOrderPrepayAndCloseOnDifferentTerminal;
                case PayOnWaiterServiceState.PayInIncorrect:
                    return WaiterDebtLocalResources.NoPayIn;
                case PayOnWaiterServiceState.PayOutIncorrect:
                    return WaiterDebtLocalResources.NoPayOutWarning;
                case PayOnWaiterServiceState.UserPayOutError:
                    return CashServerLocalResources.WaiterPayOutError;
                case PayOnWaiterServiceState.NoCafeSession:
                    return WaiterDebtLocalResources.NoDefaultCafeSession;
                case PayOnWaiterServiceState.NoCashRegister:
                    return WaiterDebtLocalResources.NoCashRegister;
                case PayOnWaiterServiceState.OnlyVirtualCashRegisterForPurchases:
                    return PaymentPageLocalResources.BuyNotSupportedByCashRegister;
                case PayOnWaiterServiceState.NoUser:
                    return WaiterDebtLocalResources.NoUserError;
                case PayOnWaiterServiceState.NoUserOpenedPersonalSession:
                    return WaiterDebtLocalResources.NoUserOpenedPersonalSession;
                case PayOnWaiterServiceState.NoUserPermissionsToPayAsWaiter:
                    return WaiterDebtLocalResources.NoPermissionsToPayAsWaiter;
                case PayOnWaiterServiceState.NoUserPermissionsToPayOthersOrder:
                    return WaiterDebtLocalResources.NoUserPermissionsToPayOthersOrder;
                case PayOnWaiterServiceState.NoUserWithCashDrawer:
                    return WaiterDebtLocalResources.NoUserWithCashDrawer;
                case PayOnWaiterServiceState.NoUserPermissionsToApprovePointsAccural:
                    return WaiterDebtLocalResources.NoPermissionsToApprovePointsAccural;
                case PayOnWaiterServiceState.NoPaymentType:
                    return WaiterDebtLocalResources.NoPaymentType;
                case PayOnWaiterServiceState.PaymentTypeNotConfigured:
                    return WaiterDebtLocalResources.PaymentTypeNotConfigured;
                case PayOnWaiterServiceState.UncombinablePaymentTypes:
                    return WaiterDebtLocalResources.UncombinablePaymentTypes;
                case PayOnWaiterServiceState.UncombinablePaymentTypeFiscalNonFiscal:
                    return PaymentPageLocalResources.WrongPaymentTypeCombination;
                case PayOnWaiterServiceState.CannotAddAutomaticPayments:
                    return PaymentPageLocalResources.UnableToAddAutomaticPayment;
                case PayOnWaiterServiceState.PaymentItemsInOrder:
                    return WaiterDebtLocalResources.PaymentItemsInOrder;
                // Failures inside payment processing share the generic payment error text.
                case PayOnWaiterServiceState.CannotCreatePaymentItem:
                case PayOnWaiterServiceState.CannotPayOrder:
                    return CashServerLocalResources.OrderPaymentError;
                case PayOnWaiterServiceState.MoreThanOnePaymentsWithChange:
                    return PaymentPageLocalResources.MoreThanOnePaymentsWithChange;
                case PayOnWaiterServiceState.ChangeSumEqualToPaymentsWithChangeSum:
                    return PaymentPageLocalResources.ChangeSumEqualToPaymentsWithChangeSum;
                case PayOnWaiterServiceState.ChangeSumGreaterThanPaymentsWithChangeSum:
                    return PaymentPageLocalResources.ChangeSumGreaterThanPaymentsWithChangeSum;
                case PayOnWaiterServiceState.PaymentSumNotEnough:
                    return WaiterDebtLocalResources.PaymentSumNotEnough;
                case PayOnWaiterServiceState.PaymentSumNotIntegral:
                    return WaiterDebtLocalResources.PaymentSumNotIntegral;
                case PayOnWaiterServiceState.PaymentSumTooLarge:
                    return WaiterDebtLocalResources.PaymentSumTooLarge;
                case PayOnWaiterServiceState.ChangeNotEnough:
                    return PayInOutLocalResources.CashRegisterHasNotEnoughCash;
                case PayOnWaiterServiceState.BillBeforePayment:
                    return WaiterDebtLocalResources.NotAllowedToPayNotBillOrder;
                case PayOnWaiterServiceState.SplitBeforePayment:
                    return CashServerLocalResources.SplitBeforePayment;
                case PayOnWaiterServiceState.CookingPlacesWithEmptyStores:
                    return WaiterDebtLocalResources.CookingPlacesWithEmptyStores;
                case PayOnWaiterServiceState.TimePayProductsInOrder:
                    return WaiterDebtLocalResources.TimePayProductsInOrder;
                case PayOnWaiterServiceState.ChequeSmsSendingNotSupported:
                    return PaymentPageLocalResources.ChequeAdditionalSmsNotSupportedOnCashRegister;
                case PayOnWaiterServiceState.ChequeEmailSendingNotSupported:
                    return PaymentPageLocalResources.ChequeAdditionalEmailNotSupportedOnCashRegister;
                case PayOnWaiterServiceState.ChequeSettlementPlaceNotSupported:
                    return PaymentPageLocalResources.ChequeAdditionalSettlementPlaceNotSupportedOnCashRegister;
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
