namespace IxteMex.Localization.Resources
{
    public class CloseCafeSessionLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("CloseCafeSessionLocalResources.resx", "IxteMex.Localization.Resources.CloseCafeSessionLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AndFormat
        {
            get
            {
                return Localizer.GetStringFromResources("AndFormat");
            }
        }
        public static string CancelWizardConfirm
        {
            get
            {
                return Localizer.GetStringFromResources("CancelWizardConfirm");
            }
        }
        public static string CashRegisterCloseEncashmentSetupAutoAndPayInError
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterCloseEncashmentSetupAutoAndPayInError");
            }
        }
        public static string CashRegisterCloseEncashmentSetupPartialError
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterCloseEncashmentSetupPartialError");
            }
        }
        public static string ComboAutoCollectErrorFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ComboAutoCollectErrorFormat");
            }
        }
        public static string ComboAutoCollectProcessing
        {
            get
            {
                return Localizer.GetStringFromResources("ComboAutoCollectProcessing");
            }
        }
        public static string EncashmentDone
        {
            get
            {
                return Localizer.GetStringFromResources("EncashmentDone");
            }
        }
        public static string EncashmentInsufficientRightsZeroSum
        {
            get
            {
                return Localizer.GetStringFromResources("EncashmentInsufficientRightsZeroSum");
            }
        }
        public static string EncashmentNotDone
        {
            get
            {
                return Localizer.GetStringFromResources("EncashmentNotDone");
            }
        }
        public static string EncashmentNotEnoughMoney
        {
            get
            {
                return Localizer.GetStringFromResources("EncashmentNotEnoughMoney");
            }
        }
        public static string EncashmentPayInError
        {
            get
            {
                return Localizer.GetStringFromResources("EncashmentPayInError");
            }
        }
        public static string EncashmentPayOutError
        {
            get
            {
                return Localizer.GetStringFromResources("EncashmentPayOutError");
            }
        }
        public static string EnterCloseDate
        {
            get
            {
                return Localizer.GetStringFromResources("EnterCloseDate");
            }
        }
        public static string GoToCloseOutdatedTodayDeliveries
        {
            get
            {
                return Localizer.GetStringFromResources("GoToCloseOutdatedTodayDeliveries");
            }
        }
        public static string GoToCloseOutdatedYesterdayDeliveries
        {
            get
            {
                return Localizer.GetStringFromResources("GoToCloseOutdatedYesterdayDeliveries");
            }
        }
        public static string GoToClosePrepaidDeliveries
        {
            get
            {
                return Localizer.GetStringFromResources("GoToClosePrepaidDeliveries");
            }
        }
        public static string GoToCloseUrgentPaidDeliveries
        {
            get
            {
                return Localizer.GetStringFromResources("GoToCloseUrgentPaidDeliveries");
            }
        }
        public static string HasFiscalizedBeforePaymentOrdersGoToAllOrders
        {
            get
            {
                return Localizer.GetStringFromResources("HasFiscalizedBeforePaymentOrdersGoToAllOrders");
            }
        }
        public static string PayOutErrorRetryIgnore
        {
            get
            {
                return Localizer.GetStringFromResources("PayOutErrorRetryIgnore");
            }
        }
        public static string PayOutSumChangedWarning
        {
            get
            {
                return Localizer.GetStringFromResources("PayOutSumChangedWarning");
            }
        }
        public static string PrintMandatoryReport
        {
            get
            {
                return Localizer.GetStringFromResources("PrintMandatoryReport");
            }
        }
        public static string ProcessClosing
        {
            get
            {
                return Localizer.GetStringFromResources("ProcessClosing");
            }
        }
        public static string ProcessOpenCashDrawer
        {
            get
            {
                return Localizer.GetStringFromResources("ProcessOpenCashDrawer");
            }
        }
        public static string ProcessOrdersClosing
        {
            get
            {
                return Localizer.GetStringFromResources("ProcessOrdersClosing");
            }
        }
        public static string ProcessRecalculating
        {
            get
            {
                return Localizer.GetStringFromResources("ProcessRecalculating");
            }
        }
        public static string ProcessReports
        {
            get
            {
                return Localizer.GetStringFromResources("ProcessReports");
            }
        }
        public static string ProcessSessionsClosing
        {
            get
            {
                return Localizer.GetStringFromResources("ProcessSessionsClosing");
            }
        }
        public static string RecalculateLess
        {
            get
            {
                return Localizer.GetStringFromResources("RecalculateLess");
            }
        }
        public static string RecalculateMore
        {
            get
            {
                return Localizer.GetStringFromResources("RecalculateMore");
            }
        }
        public static string RecalculateResult
        {
            get
            {
                return Localizer.GetStringFromResources("RecalculateResult");
            }
        }
        public static string RecalculateResultClose
        {
            get
            {
                return Localizer.GetStringFromResources("RecalculateResultClose");
            }
        }
        public static string RecalculateResultExact
        {
            get
            {
                return Localizer.GetStringFromResources("RecalculateResultExact");
            }
        }
        public static string RecalculateResultLess
        {
            get
            {
                return Localizer.GetStringFromResources("RecalculateResultLess");
            }
        }
        public static string RecalculateResultMore
        {
            get
            {
                return Localizer.GetStringFromResources("RecalculateResultMore");
            }
        }
        public static string ReportsNotSelected
        {
            get
            {
                return Localizer.GetStringFromResources("ReportsNotSelected");
            }
        }
        public static string ReportsSkip
        {
            get
            {
                return Localizer.GetStringFromResources("ReportsSkip");
            }
        }
        public static string SessionClosedDateCannotBeLessThanStartedDate
        {
            get
            {
                return Localizer.GetStringFromResources("SessionClosedDateCannotBeLessThanStartedDate");
            }
        }
        public static string TryPrintRequiredReports
        {
            get
            {
                return Localizer.GetStringFromResources("TryPrintRequiredReports");
            }
        }
        public static string WaitersDebtsErrorFormat
        {
            get
            {
                return Localizer.GetStringFromResources("WaitersDebtsErrorFormat");
            }
        }
        public static string WaitersDebtsFormat
        {
            get
            {
                return Localizer.GetStringFromResources("WaitersDebtsFormat");
            }
        }
        public static string WaitersDebtsMessage
        {
            get
            {
                return Localizer.GetStringFromResources("WaitersDebtsMessage");
            }
        }
        public static string WaitersDebtsWarningFormat
        {
            get
            {
                return Localizer.GetStringFromResources("WaitersDebtsWarningFormat");
            }
        }
        public static string WaitersSurplusFormat
        {
            get
            {
                return Localizer.GetStringFromResources("WaitersSurplusFormat");
            }
        }
    }
}
