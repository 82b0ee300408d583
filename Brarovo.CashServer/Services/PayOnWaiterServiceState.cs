/*
 * Enumerates outcomes of paying an order on behalf of a waiter: Ok, or a named condition on the
 * order, session, register, user rights, payment types, change or sums that stops payment.
 */
namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Values are implicit and sequential from zero, so inserting or reordering members changes the
    /// numbers of later members.
    /// </summary>
    public enum PayOnWaiterServiceState
    {
        /// <summary>
        /// As the zero value, Ok is also what an unassigned field of this type holds.
        /// </summary>
        Ok,
        NoOrder,
        CannotLockOrder,
        OrderIsNotOpened,
        BanquetOrder,
        DeliveryOrderUnconfirmedStatus,
        DeliveryOrderPurchases,
        DeliveryOrderPrepayAndCloseOnDifferentTerminal,
        PayInIncorrect,
        PayOutIncorrect,
        UserPayOutError,
        NoCafeSession,
        NoCashRegister,
        OnlyVirtualCashRegisterForPurchases,
        NoUser,
        NoUserOpenedPersonalSession,
        NoUserPermissionsToPayAsWaiter,
        NoUserPermissionsToPayOthersOrder,
        NoUserWithCashDrawer,
        NoUserPermissionsToApprovePointsAccural,
        NoPaymentType,
        PaymentTypeNotConfigured,
        UncombinablePaymentTypes,
        UncombinablePaymentTypeFiscalNonFiscal,
        CannotCreatePaymentItem,
        CannotAddAutomaticPayments,
        PaymentItemsInOrder,
        CannotPayOrder,
        MoreThanOnePaymentsWithChange,
        ChangeSumEqualToPaymentsWithChangeSum,
        ChangeSumGreaterThanPaymentsWithChangeSum,
        PaymentSumNotEnough,
        PaymentSumNotIntegral,
        PaymentSumTooLarge,
        ChangeNotEnough,
        BillBeforePayment,
        SplitBeforePayment,
        CookingPlacesWithEmptyStores,
        TimePayProductsInOrder,
        ChequeSmsSendingNotSupported,
        ChequeEmailSendingNotSupported,
        ChequeSettlementPlaceNotSupported,
    }
}
