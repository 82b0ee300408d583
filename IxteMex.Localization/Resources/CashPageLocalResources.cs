namespace IxteMex.Localization.Resources
{
    public class CashPageLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("CashPageLocalResources.resx", "IxteMex.Localization.Resources.CashPageLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string CannotSplitByPriceItemsFrom1To3Format
        {
            get
            {
                return Localizer.GetStringFromResources("CannotSplitByPriceItemsFrom1To3Format");
            }
        }
        public static string CannotSplitByPriceItemsMoreThan3Format
        {
            get
            {
                return Localizer.GetStringFromResources("CannotSplitByPriceItemsMoreThan3Format");
            }
        }
        public static string CorrectionChequeCalculationSum
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeCalculationSum");
            }
        }
        public static string CorrectionChequeCashSum
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeCashSum");
            }
        }
        public static string CorrectionChequeConsiderationSum
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeConsiderationSum");
            }
        }
        public static string CorrectionChequeCorrectionReason
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeCorrectionReason");
            }
        }
        public static string CorrectionChequeDocumentBuy
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeDocumentBuy");
            }
        }
        public static string CorrectionChequeDocumentBuyRefund
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeDocumentBuyRefund");
            }
        }
        public static string CorrectionChequeDocumentDate
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeDocumentDate");
            }
        }
        public static string CorrectionChequeDocumentNumber
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeDocumentNumber");
            }
        }
        public static string CorrectionChequeDocumentTypeSale
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeDocumentTypeSale");
            }
        }
        public static string CorrectionChequeDocumentTypeSaleRefund
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeDocumentTypeSaleRefund");
            }
        }
        public static string CorrectionChequeElectronicSum
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeElectronicSum");
            }
        }
        public static string CorrectionChequeOperation
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeOperation");
            }
        }
        public static string CorrectionChequePaymentType
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequePaymentType");
            }
        }
        public static string CorrectionChequePaymentTypeCashPayment
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequePaymentTypeCashPayment");
            }
        }
        public static string CorrectionChequePaymentTypeElectronicPayment
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequePaymentTypeElectronicPayment");
            }
        }
        public static string CorrectionChequePostpaySum
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequePostpaySum");
            }
        }
        public static string CorrectionChequePrepaySum
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequePrepaySum");
            }
        }
        public static string CorrectionChequePrintInProgress
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequePrintInProgress");
            }
        }
        public static string CorrectionChequePrintNotSupported
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequePrintNotSupported");
            }
        }
        public static string CorrectionChequeTaxRate
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxRate");
            }
        }
        public static string CorrectionChequeTaxRateNoVat
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxRateNoVat");
            }
        }
        public static string CorrectionChequeTaxRateVat0
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxRateVat0");
            }
        }
        public static string CorrectionChequeTaxRateVat10
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxRateVat10");
            }
        }
        public static string CorrectionChequeTaxRateVat10To110
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxRateVat10To110");
            }
        }
        public static string CorrectionChequeTaxRateVat18
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxRateVat18");
            }
        }
        public static string CorrectionChequeTaxRateVat18To118
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxRateVat18To118");
            }
        }
        public static string CorrectionChequeTaxRateVat20
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxRateVat20");
            }
        }
        public static string CorrectionChequeTaxRateVat20To120
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxRateVat20To120");
            }
        }
        public static string CorrectionChequeTaxRateVat22
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxRateVat22");
            }
        }
        public static string CorrectionChequeTaxRateVat22To122
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxRateVat22To122");
            }
        }
        public static string CorrectionChequeTaxRateVat5
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxRateVat5");
            }
        }
        public static string CorrectionChequeTaxRateVat5To105
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxRateVat5To105");
            }
        }
        public static string CorrectionChequeTaxRateVat7
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxRateVat7");
            }
        }
        public static string CorrectionChequeTaxRateVat7To107
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxRateVat7To107");
            }
        }
        public static string CorrectionChequeTaxSystemType
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxSystemType");
            }
        }
        public static string CorrectionChequeTaxSystemTypeCommon
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxSystemTypeCommon");
            }
        }
        public static string CorrectionChequeTaxSystemTypePatent
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxSystemTypePatent");
            }
        }
        public static string CorrectionChequeTaxSystemTypeSimplified1
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxSystemTypeSimplified1");
            }
        }
        public static string CorrectionChequeTaxSystemTypeSimplified2
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxSystemTypeSimplified2");
            }
        }
        public static string CorrectionChequeTaxSystemTypeSingleAgriculturalTax
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxSystemTypeSingleAgriculturalTax");
            }
        }
        public static string CorrectionChequeTaxSystemTypeSingleTaxOnImputedIncome
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTaxSystemTypeSingleTaxOnImputedIncome");
            }
        }
        public static string CorrectionChequeTransferTypeAdvance
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTransferTypeAdvance");
            }
        }
        public static string CorrectionChequeTransferTypeCredit
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTransferTypeCredit");
            }
        }
        public static string CorrectionChequeTransferTypeFullPayment
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTransferTypeFullPayment");
            }
        }
        public static string CorrectionChequeTransferTypeFullPrepayment
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTransferTypeFullPrepayment");
            }
        }
        public static string CorrectionChequeTransferTypePatrialCredit
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTransferTypePatrialCredit");
            }
        }
        public static string CorrectionChequeTransferTypePatrialPrepayment
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTransferTypePatrialPrepayment");
            }
        }
        public static string CorrectionChequeTransferTypeRepaymentOfCredit
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTransferTypeRepaymentOfCredit");
            }
        }
        public static string CorrectionChequeType
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeType");
            }
        }
        public static string CorrectionChequeTypeByInstruction
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTypeByInstruction");
            }
        }
        public static string CorrectionChequeTypeIndependently
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeTypeIndependently");
            }
        }
        public static string DeletingPayments
        {
            get
            {
                return Localizer.GetStringFromResources("DeletingPayments");
            }
        }
        public static string ExitFromCashPage
        {
            get
            {
                return Localizer.GetStringFromResources("ExitFromCashPage");
            }
        }
        public static string GuestDiscountsDeleting
        {
            get
            {
                return Localizer.GetStringFromResources("GuestDiscountsDeleting");
            }
        }
        public static string GuestDiscountsDeletingConfirmation
        {
            get
            {
                return Localizer.GetStringFromResources("GuestDiscountsDeletingConfirmation");
            }
        }
        public static string NonProcessedAndNonFiscalizedItemsConfirmation
        {
            get
            {
                return Localizer.GetStringFromResources("NonProcessedAndNonFiscalizedItemsConfirmation");
            }
        }
        public static string OrderItemsCanceling
        {
            get
            {
                return Localizer.GetStringFromResources("OrderItemsCanceling");
            }
        }
        public static string OrderStornFailedWindowTitle
        {
            get
            {
                return Localizer.GetStringFromResources("OrderStornFailedWindowTitle");
            }
        }
        public static string PaymentOrdersInProcessing
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentOrdersInProcessing");
            }
        }
        public static string ProductPluralForms
        {
            get
            {
                return Localizer.GetStringFromResources("ProductPluralForms");
            }
        }
        public static string RecalculateResult
        {
            get
            {
                return Localizer.GetStringFromResources("RecalculateResult");
            }
        }
        public static string Step0WaitersDebts
        {
            get
            {
                return Localizer.GetStringFromResources("Step0WaitersDebts");
            }
        }
        public static string Step10EmployeeAttendancesReport
        {
            get
            {
                return Localizer.GetStringFromResources("Step10EmployeeAttendancesReport");
            }
        }
        public static string Step11Shutdown
        {
            get
            {
                return Localizer.GetStringFromResources("Step11Shutdown");
            }
        }
        public static string Step1PrintXReport
        {
            get
            {
                return Localizer.GetStringFromResources("Step1PrintXReport");
            }
        }
        public static string Step1UnclosedOrders
        {
            get
            {
                return Localizer.GetStringFromResources("Step1UnclosedOrders");
            }
        }
        public static string Step2CheckXReport
        {
            get
            {
                return Localizer.GetStringFromResources("Step2CheckXReport");
            }
        }
        public static string Step2Recalculate
        {
            get
            {
                return Localizer.GetStringFromResources("Step2Recalculate");
            }
        }
        public static string Step3TakingCash
        {
            get
            {
                return Localizer.GetStringFromResources("Step3TakingCash");
            }
        }
        public static string Step4VerifyPersonal
        {
            get
            {
                return Localizer.GetStringFromResources("Step4VerifyPersonal");
            }
        }
        public static string Step6Reports
        {
            get
            {
                return Localizer.GetStringFromResources("Step6Reports");
            }
        }
        public static string Step7CloseEmployeeAttendances
        {
            get
            {
                return Localizer.GetStringFromResources("Step7CloseEmployeeAttendances");
            }
        }
        public static string Step8CheckEmployeeAttendances
        {
            get
            {
                return Localizer.GetStringFromResources("Step8CheckEmployeeAttendances");
            }
        }
        public static string Step9SetTimeEmployeeAttendances
        {
            get
            {
                return Localizer.GetStringFromResources("Step9SetTimeEmployeeAttendances");
            }
        }
        public static string StepClosingSession
        {
            get
            {
                return Localizer.GetStringFromResources("StepClosingSession");
            }
        }
        public static string StepPayIn
        {
            get
            {
                return Localizer.GetStringFromResources("StepPayIn");
            }
        }
        public static string StepPayInCompleted
        {
            get
            {
                return Localizer.GetStringFromResources("StepPayInCompleted");
            }
        }
        public static string StepPayInFail
        {
            get
            {
                return Localizer.GetStringFromResources("StepPayInFail");
            }
        }
        public static string StepPayInNonZeroSumRequired
        {
            get
            {
                return Localizer.GetStringFromResources("StepPayInNonZeroSumRequired");
            }
        }
        public static string StepPreliminaryOrders
        {
            get
            {
                return Localizer.GetStringFromResources("StepPreliminaryOrders");
            }
        }
        public static string StorningOrder
        {
            get
            {
                return Localizer.GetStringFromResources("StorningOrder");
            }
        }
        public static string TakingCash
        {
            get
            {
                return Localizer.GetStringFromResources("TakingCash");
            }
        }
        public static string UnableToPayOutOnSessionClose
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToPayOutOnSessionClose");
            }
        }
    }
}
