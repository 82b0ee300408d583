namespace IxteMex.Localization.Resources
{
    public class WaiterDebtLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("WaiterDebtLocalResources.resx", "IxteMex.Localization.Resources.WaiterDebtLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AutoPayInOnCourierFormat
        {
            get
            {
                return Localizer.GetStringFromResources("AutoPayInOnCourierFormat");
            }
        }
        public static string AutoPayOutOnCourierFormat
        {
            get
            {
                return Localizer.GetStringFromResources("AutoPayOutOnCourierFormat");
            }
        }
        public static string BlockingThresholdOfDebtSumForCashier
        {
            get
            {
                return Localizer.GetStringFromResources("BlockingThresholdOfDebtSumForCashier");
            }
        }
        public static string BlockingThresholdOfDebtSumForCourier
        {
            get
            {
                return Localizer.GetStringFromResources("BlockingThresholdOfDebtSumForCourier");
            }
        }
        public static string CanSplitFiscalizedOrderQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("CanSplitFiscalizedOrderQuestion");
            }
        }
        public static string CanSplitOrderQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("CanSplitOrderQuestion");
            }
        }
        public static string CannotPayBanquetOrder
        {
            get
            {
                return Localizer.GetStringFromResources("CannotPayBanquetOrder");
            }
        }
        public static string CookingPlacesWithEmptyStores
        {
            get
            {
                return Localizer.GetStringFromResources("CookingPlacesWithEmptyStores");
            }
        }
        public static string DebtRemoteCashRegisterFormat
        {
            get
            {
                return Localizer.GetStringFromResources("DebtRemoteCashRegisterFormat");
            }
        }
        public static string DebtSumFormat
        {
            get
            {
                return Localizer.GetStringFromResources("DebtSumFormat");
            }
        }
        public static string DebtTitle
        {
            get
            {
                return Localizer.GetStringFromResources("DebtTitle");
            }
        }
        public static string DeliveryOrderPrepayAndCloseOnDifferentTerminal
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryOrderPrepayAndCloseOnDifferentTerminal");
            }
        }
        public static string DeliveryOrderPurchases
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryOrderPurchases");
            }
        }
        public static string DeliveryOrderUnconfirmedStatus
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryOrderUnconfirmedStatus");
            }
        }
        public static string MustSplitFiscalizedOrderQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("MustSplitFiscalizedOrderQuestion");
            }
        }
        public static string MustSplitOrderQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("MustSplitOrderQuestion");
            }
        }
        public static string NoCashRegister
        {
            get
            {
                return Localizer.GetStringFromResources("NoCashRegister");
            }
        }
        public static string NoDedtOnWaiterInfoFormat
        {
            get
            {
                return Localizer.GetStringFromResources("NoDedtOnWaiterInfoFormat");
            }
        }
        public static string NoDefaultCafeSession
        {
            get
            {
                return Localizer.GetStringFromResources("NoDefaultCafeSession");
            }
        }
        public static string NoOrder
        {
            get
            {
                return Localizer.GetStringFromResources("NoOrder");
            }
        }
        public static string NoPayIn
        {
            get
            {
                return Localizer.GetStringFromResources("NoPayIn");
            }
        }
        public static string NoPayOutWarning
        {
            get
            {
                return Localizer.GetStringFromResources("NoPayOutWarning");
            }
        }
        public static string NoPaymentType
        {
            get
            {
                return Localizer.GetStringFromResources("NoPaymentType");
            }
        }
        public static string NoPermissionsToApprovePointsAccural
        {
            get
            {
                return Localizer.GetStringFromResources("NoPermissionsToApprovePointsAccural");
            }
        }
        public static string NoPermissionsToPayAsWaiter
        {
            get
            {
                return Localizer.GetStringFromResources("NoPermissionsToPayAsWaiter");
            }
        }
        public static string NoUserError
        {
            get
            {
                return Localizer.GetStringFromResources("NoUserError");
            }
        }
        public static string NoUserOpenedPersonalSession
        {
            get
            {
                return Localizer.GetStringFromResources("NoUserOpenedPersonalSession");
            }
        }
        public static string NoUserPermissionsToAcceptingPayments
        {
            get
            {
                return Localizer.GetStringFromResources("NoUserPermissionsToAcceptingPayments");
            }
        }
        public static string NoUserPermissionsToPayOthersOrder
        {
            get
            {
                return Localizer.GetStringFromResources("NoUserPermissionsToPayOthersOrder");
            }
        }
        public static string NoUserPermissionsToPrintFiscalChequeBeforePayment
        {
            get
            {
                return Localizer.GetStringFromResources("NoUserPermissionsToPrintFiscalChequeBeforePayment");
            }
        }
        public static string NoUserWithCashDrawer
        {
            get
            {
                return Localizer.GetStringFromResources("NoUserWithCashDrawer");
            }
        }
        public static string NotAllowedToPayNotBillOrder
        {
            get
            {
                return Localizer.GetStringFromResources("NotAllowedToPayNotBillOrder");
            }
        }
        public static string NotChangeCourierDebtAfterStorno
        {
            get
            {
                return Localizer.GetStringFromResources("NotChangeCourierDebtAfterStorno");
            }
        }
        public static string NotChangedCourierDebtWarningFormat
        {
            get
            {
                return Localizer.GetStringFromResources("NotChangedCourierDebtWarningFormat");
            }
        }
        public static string OrderIsNotOpened
        {
            get
            {
                return Localizer.GetStringFromResources("OrderIsNotOpened");
            }
        }
        public static string OrderSumFormat
        {
            get
            {
                return Localizer.GetStringFromResources("OrderSumFormat");
            }
        }
        public static string OrderWillNotSplited
        {
            get
            {
                return Localizer.GetStringFromResources("OrderWillNotSplited");
            }
        }
        public static string OverpaymentSumFormat
        {
            get
            {
                return Localizer.GetStringFromResources("OverpaymentSumFormat");
            }
        }
        public static string PayInOnCourierWarningFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PayInOnCourierWarningFormat");
            }
        }
        public static string PayInOnWaiterYesNoFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PayInOnWaiterYesNoFormat");
            }
        }
        public static string PayOutDebtRemoteCashRegisterFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PayOutDebtRemoteCashRegisterFormat");
            }
        }
        public static string PayOutOnCourierFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PayOutOnCourierFormat");
            }
        }
        public static string PayOutOnWaiterYesNoFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PayOutOnWaiterYesNoFormat");
            }
        }
        public static string PaySumFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PaySumFormat");
            }
        }
        public static string PaymentItemsInOrder
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentItemsInOrder");
            }
        }
        public static string PaymentSumNotEnough
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentSumNotEnough");
            }
        }
        public static string PaymentSumNotIntegral
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentSumNotIntegral");
            }
        }
        public static string PaymentSumTooLarge
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentSumTooLarge");
            }
        }
        public static string PaymentTypeNotConfigured
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentTypeNotConfigured");
            }
        }
        public static string PaymentTypeNotSelected
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentTypeNotSelected");
            }
        }
        public static string PrepaySumFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PrepaySumFormat");
            }
        }
        public static string RemotePaymentUnableFormat
        {
            get
            {
                return Localizer.GetStringFromResources("RemotePaymentUnableFormat");
            }
        }
        public static string SomeOrderItemsAlreadyReturned
        {
            get
            {
                return Localizer.GetStringFromResources("SomeOrderItemsAlreadyReturned");
            }
        }
        public static string TimePayProductsInOrder
        {
            get
            {
                return Localizer.GetStringFromResources("TimePayProductsInOrder");
            }
        }
        public static string UncombinablePaymentTypes
        {
            get
            {
                return Localizer.GetStringFromResources("UncombinablePaymentTypes");
            }
        }
        public static string WarningThresholdOfDebtSumForCourier
        {
            get
            {
                return Localizer.GetStringFromResources("WarningThresholdOfDebtSumForCourier");
            }
        }
        public static string WarningThresholdOfDebtSumForCurrentUser
        {
            get
            {
                return Localizer.GetStringFromResources("WarningThresholdOfDebtSumForCurrentUser");
            }
        }
    }
}
