namespace IxteMex.Localization.Resources
{
    public class PrepayLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("PrepayLocalResources.resx", "IxteMex.Localization.Resources.PrepayLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string Bonus
        {
            get
            {
                return Localizer.GetStringFromResources("Bonus");
            }
        }
        public static string BonusAdded
        {
            get
            {
                return Localizer.GetStringFromResources("BonusAdded");
            }
        }
        public static string CafeSessionIsClosed
        {
            get
            {
                return Localizer.GetStringFromResources("CafeSessionIsClosed");
            }
        }
        public static string CanAddPrePaymentOnlyOnSameCashRegisterWherePreviousPrePaymentWasProcessedFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CanAddPrePaymentOnlyOnSameCashRegisterWherePreviousPrePaymentWasProcessedFormat");
            }
        }
        public static string CannotAddOrDeletePrepayBecauseCafeSessionIsClosed
        {
            get
            {
                return Localizer.GetStringFromResources("CannotAddOrDeletePrepayBecauseCafeSessionIsClosed");
            }
        }
        public static string CannotPrintMemoMessage
        {
            get
            {
                return Localizer.GetStringFromResources("CannotPrintMemoMessage");
            }
        }
        public static string CheckPermissionToPrepayFailedOrderOnOtherCR
        {
            get
            {
                return Localizer.GetStringFromResources("CheckPermissionToPrepayFailedOrderOnOtherCR");
            }
        }
        public static string Depositing
        {
            get
            {
                return Localizer.GetStringFromResources("Depositing");
            }
        }
        public static string DisabledPaymentTypeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("DisabledPaymentTypeFormat");
            }
        }
        public static string Donating
        {
            get
            {
                return Localizer.GetStringFromResources("Donating");
            }
        }
        public static string Donation
        {
            get
            {
                return Localizer.GetStringFromResources("Donation");
            }
        }
        public static string DonationOnWaiterStationError
        {
            get
            {
                return Localizer.GetStringFromResources("DonationOnWaiterStationError");
            }
        }
        public static string DonationReturn
        {
            get
            {
                return Localizer.GetStringFromResources("DonationReturn");
            }
        }
        public static string DonationWithPaymentChooserText
        {
            get
            {
                return Localizer.GetStringFromResources("DonationWithPaymentChooserText");
            }
        }
        public static string EditPreliminaryPaymentWarning
        {
            get
            {
                return Localizer.GetStringFromResources("EditPreliminaryPaymentWarning");
            }
        }
        public static string ErrorDeleteDonation
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorDeleteDonation");
            }
        }
        public static string ErrorDeletePrepay
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorDeletePrepay");
            }
        }
        public static string ErrorDonating
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorDonating");
            }
        }
        public static string ErrorPrepay
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorPrepay");
            }
        }
        public static string ExternalApiPaymentItemCollectingDataProgressBarMessage
        {
            get
            {
                return Localizer.GetStringFromResources("ExternalApiPaymentItemCollectingDataProgressBarMessage");
            }
        }
        public static string ExternalPaymentItemNameFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ExternalPaymentItemNameFormat");
            }
        }
        public static string ExternalProcessedPaymentItemNameFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ExternalProcessedPaymentItemNameFormat");
            }
        }
        public static string MovePrepayToPayment
        {
            get
            {
                return Localizer.GetStringFromResources("MovePrepayToPayment");
            }
        }
        public static string OrderContainsIncompatibleProductsWarningForPreliminary
        {
            get
            {
                return Localizer.GetStringFromResources("OrderContainsIncompatibleProductsWarningForPreliminary");
            }
        }
        public static string OrderContainsIncompatibleProductsWarningForPrepay
        {
            get
            {
                return Localizer.GetStringFromResources("OrderContainsIncompatibleProductsWarningForPrepay");
            }
        }
        public static string PaymentItemNameFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentItemNameFormat");
            }
        }
        public static string PaymentTypeNotConfigured
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentTypeNotConfigured");
            }
        }
        public static string PreliminaryPaymentItemNameFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PreliminaryPaymentItemNameFormat");
            }
        }
        public static string PreliminaryPaymentTitle
        {
            get
            {
                return Localizer.GetStringFromResources("PreliminaryPaymentTitle");
            }
        }
        public static string PrepaidInActiveCafeSessionOnAnotherTerminal
        {
            get
            {
                return Localizer.GetStringFromResources("PrepaidInActiveCafeSessionOnAnotherTerminal");
            }
        }
        public static string PrepaidInClosedCafeSession
        {
            get
            {
                return Localizer.GetStringFromResources("PrepaidInClosedCafeSession");
            }
        }
        public static string Preparing
        {
            get
            {
                return Localizer.GetStringFromResources("Preparing");
            }
        }
        public static string PrepayControllerDescription
        {
            get
            {
                return Localizer.GetStringFromResources("PrepayControllerDescription");
            }
        }
        public static string PrepayControllerName
        {
            get
            {
                return Localizer.GetStringFromResources("PrepayControllerName");
            }
        }
        public static string PrepayNameFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PrepayNameFormat");
            }
        }
        public static string PrepayStornoNotSupportedByCashRegister
        {
            get
            {
                return Localizer.GetStringFromResources("PrepayStornoNotSupportedByCashRegister");
            }
        }
        public static string PrepaySumIsGreaterThanMax
        {
            get
            {
                return Localizer.GetStringFromResources("PrepaySumIsGreaterThanMax");
            }
        }
        public static string PrepaySumIsGreaterThanMaxTitle
        {
            get
            {
                return Localizer.GetStringFromResources("PrepaySumIsGreaterThanMaxTitle");
            }
        }
        public static string PrepayTitle
        {
            get
            {
                return Localizer.GetStringFromResources("PrepayTitle");
            }
        }
        public static string RetryCancelPrepay
        {
            get
            {
                return Localizer.GetStringFromResources("RetryCancelPrepay");
            }
        }
        public static string RetryCancelPrepayOnErrorOrMovePrepayToPaymentQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("RetryCancelPrepayOnErrorOrMovePrepayToPaymentQuestion");
            }
        }
        public static string StrictPrepaidInActiveCafeSessionOnAnotherTerminal
        {
            get
            {
                return Localizer.GetStringFromResources("StrictPrepaidInActiveCafeSessionOnAnotherTerminal");
            }
        }
        public static string StrictPrepaidInClosedCafeSession
        {
            get
            {
                return Localizer.GetStringFromResources("StrictPrepaidInClosedCafeSession");
            }
        }
        public static string UnableStornoPrepayments
        {
            get
            {
                return Localizer.GetStringFromResources("UnableStornoPrepayments");
            }
        }
        public static string UnableToAddDonationToOrderWithPayment
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToAddDonationToOrderWithPayment");
            }
        }
        public static string UnableToAddPaymentToOrderWithDonation
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToAddPaymentToOrderWithDonation");
            }
        }
        public static string UnableToAddPaymentToOrderWithPrepay
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToAddPaymentToOrderWithPrepay");
            }
        }
        public static string UnableToAddPrepayToOrderWithPayment
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToAddPrepayToOrderWithPayment");
            }
        }
        public static string UnableUndepositNotEnoughCashDrawersMoney
        {
            get
            {
                return Localizer.GetStringFromResources("UnableUndepositNotEnoughCashDrawersMoney");
            }
        }
        public static string UnableUndepositNotEnoughCashRegistersMoney
        {
            get
            {
                return Localizer.GetStringFromResources("UnableUndepositNotEnoughCashRegistersMoney");
            }
        }
        public static string Undepositing
        {
            get
            {
                return Localizer.GetStringFromResources("Undepositing");
            }
        }
        public static string UndepositingCaption
        {
            get
            {
                return Localizer.GetStringFromResources("UndepositingCaption");
            }
        }
    }
}
