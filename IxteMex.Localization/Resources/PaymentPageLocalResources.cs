namespace IxteMex.Localization.Resources
{
    public class PaymentPageLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("PaymentPageLocalResources.resx", "IxteMex.Localization.Resources.PaymentPageLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AdditionalAndCurrentCurrencySumFormat
        {
            get
            {
                return Localizer.GetStringFromResources("AdditionalAndCurrentCurrencySumFormat");
            }
        }
        public static string AreYouSureDeleteBonus
        {
            get
            {
                return Localizer.GetStringFromResources("AreYouSureDeleteBonus");
            }
        }
        public static string AreYouSureDeletePaymentFormat
        {
            get
            {
                return Localizer.GetStringFromResources("AreYouSureDeletePaymentFormat");
            }
        }
        public static string AreYouSureDeletePaymentTitle
        {
            get
            {
                return Localizer.GetStringFromResources("AreYouSureDeletePaymentTitle");
            }
        }
        public static string AutomaticPaymentItemWrapperFormat
        {
            get
            {
                return Localizer.GetStringFromResources("AutomaticPaymentItemWrapperFormat");
            }
        }
        public static string BuyNotSupportedByCashRegister
        {
            get
            {
                return Localizer.GetStringFromResources("BuyNotSupportedByCashRegister");
            }
        }
        public static string CanCloseOrderOnlyOnSameCashRegisterWherePrePaymentWasProcessedFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CanCloseOrderOnlyOnSameCashRegisterWherePrePaymentWasProcessedFormat");
            }
        }
        public static string CancelPaymentActionTypeGen
        {
            get
            {
                return Localizer.GetStringFromResources("CancelPaymentActionTypeGen");
            }
        }
        public static string CannotRemoveDiscountFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CannotRemoveDiscountFormat");
            }
        }
        public static string CashDrawerCheckProgress
        {
            get
            {
                return Localizer.GetStringFromResources("CashDrawerCheckProgress");
            }
        }
        public static string Change
        {
            get
            {
                return Localizer.GetStringFromResources("Change");
            }
        }
        public static string ChangeDonationOption
        {
            get
            {
                return Localizer.GetStringFromResources("ChangeDonationOption");
            }
        }
        public static string ChangeSumEqualToCashSumMessage
        {
            get
            {
                return Localizer.GetStringFromResources("ChangeSumEqualToCashSumMessage");
            }
        }
        public static string ChangeSumEqualToPaymentsWithChangeSum
        {
            get
            {
                return Localizer.GetStringFromResources("ChangeSumEqualToPaymentsWithChangeSum");
            }
        }
        public static string ChangeSumGreaterThanPaymentsWithChangeSum
        {
            get
            {
                return Localizer.GetStringFromResources("ChangeSumGreaterThanPaymentsWithChangeSum");
            }
        }
        public static string CheckPermissionToPayFailedOrderOnOtherCR
        {
            get
            {
                return Localizer.GetStringFromResources("CheckPermissionToPayFailedOrderOnOtherCR");
            }
        }
        public static string CheckPermissionToSkipFailedPaymentDurationFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CheckPermissionToSkipFailedPaymentDurationFormat");
            }
        }
        public static string CheckStoreErrorFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CheckStoreErrorFormat");
            }
        }
        public static string ChequeAdditionalEmailNotSupportedOnCashRegister
        {
            get
            {
                return Localizer.GetStringFromResources("ChequeAdditionalEmailNotSupportedOnCashRegister");
            }
        }
        public static string ChequeAdditionalInfoTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ChequeAdditionalInfoTitle");
            }
        }
        public static string ChequeAdditionalSettlementPlaceNotSupportedOnCashRegister
        {
            get
            {
                return Localizer.GetStringFromResources("ChequeAdditionalSettlementPlaceNotSupportedOnCashRegister");
            }
        }
        public static string ChequeAdditionalSmsNotSupportedOnCashRegister
        {
            get
            {
                return Localizer.GetStringFromResources("ChequeAdditionalSmsNotSupportedOnCashRegister");
            }
        }
        public static string ChooseDonationTypeTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseDonationTypeTitle");
            }
        }
        public static string ChoosePaymentTypeTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ChoosePaymentTypeTitle");
            }
        }
        public static string Client_s
        {
            get
            {
                return Localizer.GetStringFromResources("Client_s");
            }
        }
        public static string CollectDataActionTypeGen
        {
            get
            {
                return Localizer.GetStringFromResources("CollectDataActionTypeGen");
            }
        }
        public static string ConfigurePointOfSaleFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ConfigurePointOfSaleFormat");
            }
        }
        public static string DeliveryOrderStatusIsCanceled
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryOrderStatusIsCanceled");
            }
        }
        public static string DiscountPaymentTypeAndZeroOrderSumWarningFormat
        {
            get
            {
                return Localizer.GetStringFromResources("DiscountPaymentTypeAndZeroOrderSumWarningFormat");
            }
        }
        public static string DonationItemWrapperFormat
        {
            get
            {
                return Localizer.GetStringFromResources("DonationItemWrapperFormat");
            }
        }
        public static string DontRemoveEmptyPaymentItem
        {
            get
            {
                return Localizer.GetStringFromResources("DontRemoveEmptyPaymentItem");
            }
        }
        public static string EInvoiceDeletionSplitPaymentByDishChangeGuestFormat
        {
            get
            {
                return Localizer.GetStringFromResources("EInvoiceDeletionSplitPaymentByDishChangeGuestFormat");
            }
        }
        public static string EInvoiceDeletionSplitPaymentByDishChangeGuestsFormat
        {
            get
            {
                return Localizer.GetStringFromResources("EInvoiceDeletionSplitPaymentByDishChangeGuestsFormat");
            }
        }
        public static string EInvoiceDeletionSwitchToPaymentSplitModeByDishWarning
        {
            get
            {
                return Localizer.GetStringFromResources("EInvoiceDeletionSwitchToPaymentSplitModeByDishWarning");
            }
        }
        public static string EInvoiceDeletionSwitchToPaymentSplitModeByPriceWarning
        {
            get
            {
                return Localizer.GetStringFromResources("EInvoiceDeletionSwitchToPaymentSplitModeByPriceWarning");
            }
        }
        public static string EInvoiceDeletionSwitchToPaymentSplitModeNoneWarning
        {
            get
            {
                return Localizer.GetStringFromResources("EInvoiceDeletionSwitchToPaymentSplitModeNoneWarning");
            }
        }
        public static string EInvoiceDeletionWarning
        {
            get
            {
                return Localizer.GetStringFromResources("EInvoiceDeletionWarning");
            }
        }
        public static string EInvoiceEdit
        {
            get
            {
                return Localizer.GetStringFromResources("EInvoiceEdit");
            }
        }
        public static string EditPrepaysButtonText
        {
            get
            {
                return Localizer.GetStringFromResources("EditPrepaysButtonText");
            }
        }
        public static string Employee_s
        {
            get
            {
                return Localizer.GetStringFromResources("Employee_s");
            }
        }
        public static string EmptyPaymentItemAndFullDiscountFormat
        {
            get
            {
                return Localizer.GetStringFromResources("EmptyPaymentItemAndFullDiscountFormat");
            }
        }
        public static string EmptyPaymentItemFormat
        {
            get
            {
                return Localizer.GetStringFromResources("EmptyPaymentItemFormat");
            }
        }
        public static string EmptyPaymentItemTitle
        {
            get
            {
                return Localizer.GetStringFromResources("EmptyPaymentItemTitle");
            }
        }
        public static string EnterWriteoffReason
        {
            get
            {
                return Localizer.GetStringFromResources("EnterWriteoffReason");
            }
        }
        public static string ErrorOrderDoesnotExist
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorOrderDoesnotExist");
            }
        }
        public static string ExecutingPaymentOperation
        {
            get
            {
                return Localizer.GetStringFromResources("ExecutingPaymentOperation");
            }
        }
        public static string ExecutingPrintFiscalChequeBeforePaymentOperation
        {
            get
            {
                return Localizer.GetStringFromResources("ExecutingPrintFiscalChequeBeforePaymentOperation");
            }
        }
        public static string ExternalApiPaymentOnSumFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ExternalApiPaymentOnSumFormat");
            }
        }
        public static string ExternalApiPaymentTypeProcessingDefaultMessage
        {
            get
            {
                return Localizer.GetStringFromResources("ExternalApiPaymentTypeProcessingDefaultMessage");
            }
        }
        public static string ExternalApiPaymentTypeProcessingErrorFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ExternalApiPaymentTypeProcessingErrorFormat");
            }
        }
        public static string ExternalItemWarningFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ExternalItemWarningFormat");
            }
        }
        public static string ExternalPaymentItemWrapperFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ExternalPaymentItemWrapperFormat");
            }
        }
        public static string ExternalPaymentPluginOrderEditErrorFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ExternalPaymentPluginOrderEditErrorFormat");
            }
        }
        public static string ExternalProcessedPaymentItemWrapperFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ExternalProcessedPaymentItemWrapperFormat");
            }
        }
        public static string FailToCancelServiceItem
        {
            get
            {
                return Localizer.GetStringFromResources("FailToCancelServiceItem");
            }
        }
        public static string FastDeliveryPaymentFailed
        {
            get
            {
                return Localizer.GetStringFromResources("FastDeliveryPaymentFailed");
            }
        }
        public static string FiscalizedLocallyPaymentItemWrapperFormat
        {
            get
            {
                return Localizer.GetStringFromResources("FiscalizedLocallyPaymentItemWrapperFormat");
            }
        }
        public static string GiveOut
        {
            get
            {
                return Localizer.GetStringFromResources("GiveOut");
            }
        }
        public static string GoToProblemOrder
        {
            get
            {
                return Localizer.GetStringFromResources("GoToProblemOrder");
            }
        }
        public static string GuestPriceToPayIntervalFormat
        {
            get
            {
                return Localizer.GetStringFromResources("GuestPriceToPayIntervalFormat");
            }
        }
        public static string MaxPaymentSumLimitOverrun
        {
            get
            {
                return Localizer.GetStringFromResources("MaxPaymentSumLimitOverrun");
            }
        }
        public static string MinPaymentSumLimitOverrun
        {
            get
            {
                return Localizer.GetStringFromResources("MinPaymentSumLimitOverrun");
            }
        }
        public static string MoreThanOnePaymentsWithChange
        {
            get
            {
                return Localizer.GetStringFromResources("MoreThanOnePaymentsWithChange");
            }
        }
        public static string MovingFromProductionToSale
        {
            get
            {
                return Localizer.GetStringFromResources("MovingFromProductionToSale");
            }
        }
        public static string MovingFromSaleToProduction
        {
            get
            {
                return Localizer.GetStringFromResources("MovingFromSaleToProduction");
            }
        }
        public static string NeedToRepeatPayment
        {
            get
            {
                return Localizer.GetStringFromResources("NeedToRepeatPayment");
            }
        }
        public static string NoCreditPaymentCounteragentChecked
        {
            get
            {
                return Localizer.GetStringFromResources("NoCreditPaymentCounteragentChecked");
            }
        }
        public static string NoPaymentsToSplitGuestPay
        {
            get
            {
                return Localizer.GetStringFromResources("NoPaymentsToSplitGuestPay");
            }
        }
        public static string NoPaymentsWithAllowedChange
        {
            get
            {
                return Localizer.GetStringFromResources("NoPaymentsWithAllowedChange");
            }
        }
        public static string NoRequiredComment
        {
            get
            {
                return Localizer.GetStringFromResources("NoRequiredComment");
            }
        }
        public static string NonCashPaymentIsMoreThanChequeSum
        {
            get
            {
                return Localizer.GetStringFromResources("NonCashPaymentIsMoreThanChequeSum");
            }
        }
        public static string NonProcessedEInvoiceDeletionWarning
        {
            get
            {
                return Localizer.GetStringFromResources("NonProcessedEInvoiceDeletionWarning");
            }
        }
        public static string NotDeletableBonusFormat
        {
            get
            {
                return Localizer.GetStringFromResources("NotDeletableBonusFormat");
            }
        }
        public static string NotEditableOrderCantBeDeleted
        {
            get
            {
                return Localizer.GetStringFromResources("NotEditableOrderCantBeDeleted");
            }
        }
        public static string NotEnoughPaymentsToSplitGuestPay
        {
            get
            {
                return Localizer.GetStringFromResources("NotEnoughPaymentsToSplitGuestPay");
            }
        }
        public static string OperationIsNotAvailableForPastOrder
        {
            get
            {
                return Localizer.GetStringFromResources("OperationIsNotAvailableForPastOrder");
            }
        }
        public static string OperationTypeTitle
        {
            get
            {
                return Localizer.GetStringFromResources("OperationTypeTitle");
            }
        }
        public static string OrderCloseAndStornoOnDifferentTerminalNotSupported
        {
            get
            {
                return Localizer.GetStringFromResources("OrderCloseAndStornoOnDifferentTerminalNotSupported");
            }
        }
        public static string OrderContainsProductsOfIncompatibleCategoryTitle
        {
            get
            {
                return Localizer.GetStringFromResources("OrderContainsProductsOfIncompatibleCategoryTitle");
            }
        }
        public static string OrderContainsProductsOfIncompatibleCategoryWithPaymentFormat
        {
            get
            {
                return Localizer.GetStringFromResources("OrderContainsProductsOfIncompatibleCategoryWithPaymentFormat");
            }
        }
        public static string OrderDeletionUnavailable
        {
            get
            {
                return Localizer.GetStringFromResources("OrderDeletionUnavailable");
            }
        }
        public static string OrderPaymentFailed
        {
            get
            {
                return Localizer.GetStringFromResources("OrderPaymentFailed");
            }
        }
        public static string OrderSplitInProgress
        {
            get
            {
                return Localizer.GetStringFromResources("OrderSplitInProgress");
            }
        }
        public static string OrderStatusIsNotClosed
        {
            get
            {
                return Localizer.GetStringFromResources("OrderStatusIsNotClosed");
            }
        }
        public static string OrderWillBeDeleted
        {
            get
            {
                return Localizer.GetStringFromResources("OrderWillBeDeleted");
            }
        }
        public static string OrganizationDetailsEdit
        {
            get
            {
                return Localizer.GetStringFromResources("OrganizationDetailsEdit");
            }
        }
        public static string PaymentActionTypeGen
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentActionTypeGen");
            }
        }
        public static string PaymentFailedWhileClosingOrder
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentFailedWhileClosingOrder");
            }
        }
        public static string PaymentGroupCards
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentGroupCards");
            }
        }
        public static string PaymentGroupCash
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentGroupCash");
            }
        }
        public static string PaymentGroupNonCash
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentGroupNonCash");
            }
        }
        public static string PaymentGroupWriteOff
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentGroupWriteOff");
            }
        }
        public static string PaymentItemWrapperFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentItemWrapperFormat");
            }
        }
        public static string PaymentItemsSeparator
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentItemsSeparator");
            }
        }
        public static string PaymentNameFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentNameFormat");
            }
        }
        public static string PaymentSumValidationError
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentSumValidationError");
            }
        }
        public static string PaymentTypeAndCurrencyFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentTypeAndCurrencyFormat");
            }
        }
        public static string PaymentTypeAndDonationFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentTypeAndDonationFormat");
            }
        }
        public static string PaymentTypeIsNotConfigured
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentTypeIsNotConfigured");
            }
        }
        public static string PreliminaryItemAddingWarningFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PreliminaryItemAddingWarningFormat");
            }
        }
        public static string PreliminaryItemSumWarningFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PreliminaryItemSumWarningFormat");
            }
        }
        public static string PreliminaryItemWarningDeleteItem
        {
            get
            {
                return Localizer.GetStringFromResources("PreliminaryItemWarningDeleteItem");
            }
        }
        public static string PreliminaryItemWarningEditItem
        {
            get
            {
                return Localizer.GetStringFromResources("PreliminaryItemWarningEditItem");
            }
        }
        public static string PreliminaryItemWarningFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PreliminaryItemWarningFormat");
            }
        }
        public static string PreliminaryItemsSumWarning
        {
            get
            {
                return Localizer.GetStringFromResources("PreliminaryItemsSumWarning");
            }
        }
        public static string PreliminaryPaymentItemWrapperFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PreliminaryPaymentItemWrapperFormat");
            }
        }
        public static string PrepayIsGreaterThanResultSum
        {
            get
            {
                return Localizer.GetStringFromResources("PrepayIsGreaterThanResultSum");
            }
        }
        public static string PrepayIsNotCombinableDeleteZeroPaymentFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PrepayIsNotCombinableDeleteZeroPaymentFormat");
            }
        }
        public static string PrepaySumExceedsTotalSumAndSuggestionToEditPrepays
        {
            get
            {
                return Localizer.GetStringFromResources("PrepaySumExceedsTotalSumAndSuggestionToEditPrepays");
            }
        }
        public static string PrepaymentItemWrapperFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PrepaymentItemWrapperFormat");
            }
        }
        public static string ProblemOrdersFoundFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ProblemOrdersFoundFormat");
            }
        }
        public static string ProblemPrepayOrdersFoundFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ProblemPrepayOrdersFoundFormat");
            }
        }
        public static string ProductCategoryCannotBePaidWithPaymentsFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ProductCategoryCannotBePaidWithPaymentsFormat");
            }
        }
        public static string ProductCategorySumExceedsOfCompatiblePaymentsFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ProductCategorySumExceedsOfCompatiblePaymentsFormat");
            }
        }
        public static string ProductWithoutCategoryCannotBePaidWithPaymentsFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ProductWithoutCategoryCannotBePaidWithPaymentsFormat");
            }
        }
        public static string ProductWithoutCategorySumExceedsOfCompatiblePaymentsFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ProductWithoutCategorySumExceedsOfCompatiblePaymentsFormat");
            }
        }
        public static string PutIn
        {
            get
            {
                return Localizer.GetStringFromResources("PutIn");
            }
        }
        public static string RemoveEmptyPaymentItem
        {
            get
            {
                return Localizer.GetStringFromResources("RemoveEmptyPaymentItem");
            }
        }
        public static string RemovingGuestPaymentWithVatInvoice
        {
            get
            {
                return Localizer.GetStringFromResources("RemovingGuestPaymentWithVatInvoice");
            }
        }
        public static string Rest
        {
            get
            {
                return Localizer.GetStringFromResources("Rest");
            }
        }
        public static string ReturnPaymentActionTypeGen
        {
            get
            {
                return Localizer.GetStringFromResources("ReturnPaymentActionTypeGen");
            }
        }
        public static string ReturnPaymentWithoutOrderActionTypeGen
        {
            get
            {
                return Localizer.GetStringFromResources("ReturnPaymentWithoutOrderActionTypeGen");
            }
        }
        public static string SelectCounteragentForCreditPayment
        {
            get
            {
                return Localizer.GetStringFromResources("SelectCounteragentForCreditPayment");
            }
        }
        public static string SignatureDenied
        {
            get
            {
                return Localizer.GetStringFromResources("SignatureDenied");
            }
        }
        public static string SlideCardForWriteOff
        {
            get
            {
                return Localizer.GetStringFromResources("SlideCardForWriteOff");
            }
        }
        public static string SomeOfCafeSessionsIsClosed
        {
            get
            {
                return Localizer.GetStringFromResources("SomeOfCafeSessionsIsClosed");
            }
        }
        public static string SplitPaymentBetweenGuestsErrorFormat
        {
            get
            {
                return Localizer.GetStringFromResources("SplitPaymentBetweenGuestsErrorFormat");
            }
        }
        public static string StornoNotSupported
        {
            get
            {
                return Localizer.GetStringFromResources("StornoNotSupported");
            }
        }
        public static string StornoOrderFailed
        {
            get
            {
                return Localizer.GetStringFromResources("StornoOrderFailed");
            }
        }
        public static string Supplier_s
        {
            get
            {
                return Localizer.GetStringFromResources("Supplier_s");
            }
        }
        public static string TransactionOperationError
        {
            get
            {
                return Localizer.GetStringFromResources("TransactionOperationError");
            }
        }
        public static string UnableToAddAutomaticPayment
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToAddAutomaticPayment");
            }
        }
        public static string UnableToAddBraratroCardPaymentTypeForAnonymousGuest
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToAddBraratroCardPaymentTypeForAnonymousGuest");
            }
        }
        public static string UnableToAddEInvoceToOrderWithNonFiscalPayments
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToAddEInvoceToOrderWithNonFiscalPayments");
            }
        }
        public static string UnableToAddFiscalPaymentToNonFiscal
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToAddFiscalPaymentToNonFiscal");
            }
        }
        public static string UnableToAddNonFiscalPaymentToFiscal
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToAddNonFiscalPaymentToFiscal");
            }
        }
        public static string UnableToAddNotCombinablePaymentType
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToAddNotCombinablePaymentType");
            }
        }
        public static string UnableToAddPaymentToOrderWithAutomaticPayments
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToAddPaymentToOrderWithAutomaticPayments");
            }
        }
        public static string UnableToAddPaymentToOrderWithEInvice
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToAddPaymentToOrderWithEInvice");
            }
        }
        public static string UnableToAddPaymentTypeToNotCombinableType
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToAddPaymentTypeToNotCombinableType");
            }
        }
        public static string UnableToCloseOrder
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToCloseOrder");
            }
        }
        public static string UnableToDeleteGuestSplitByPriceFormat
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToDeleteGuestSplitByPriceFormat");
            }
        }
        public static string UnableToDeleteGuestSplitByPriceTitleFormat
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToDeleteGuestSplitByPriceTitleFormat");
            }
        }
        public static string UnableToRemoveVatInvoiceOnRemovingPayment
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToRemoveVatInvoiceOnRemovingPayment");
            }
        }
        public static string UnableToRetrieveEInvoiceNumber
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToRetrieveEInvoiceNumber");
            }
        }
        public static string VatInfoiceGeneralErrorFormat
        {
            get
            {
                return Localizer.GetStringFromResources("VatInfoiceGeneralErrorFormat");
            }
        }
        public static string VatInvoiceCanNotPrint
        {
            get
            {
                return Localizer.GetStringFromResources("VatInvoiceCanNotPrint");
            }
        }
        public static string VatInvoiceNotNdsAccount
        {
            get
            {
                return Localizer.GetStringFromResources("VatInvoiceNotNdsAccount");
            }
        }
        public static string WarningGoAndCorrectOnSendCheque
        {
            get
            {
                return Localizer.GetStringFromResources("WarningGoAndCorrectOnSendCheque");
            }
        }
        public static string WrongPaymentTypeAndEInvoceCombination
        {
            get
            {
                return Localizer.GetStringFromResources("WrongPaymentTypeAndEInvoceCombination");
            }
        }
        public static string WrongPaymentTypeCombination
        {
            get
            {
                return Localizer.GetStringFromResources("WrongPaymentTypeCombination");
            }
        }
        public static string _OR_
        {
            get
            {
                return Localizer.GetStringFromResources("_OR_");
            }
        }
    }
}
