namespace IxteMex.Localization.Resources
{
    public class ReportLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("ReportLocalResources.resx", "IxteMex.Localization.Resources.ReportLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AdditionalSettings
        {
            get
            {
                return Localizer.GetStringFromResources("AdditionalSettings");
            }
        }
        public static string AllSumsInFormat
        {
            get
            {
                return Localizer.GetStringFromResources("AllSumsInFormat");
            }
        }
        public static string AmountXPrice
        {
            get
            {
                return Localizer.GetStringFromResources("AmountXPrice");
            }
        }
        public static string AttendanceAccountedHeader
        {
            get
            {
                return Localizer.GetStringFromResources("AttendanceAccountedHeader");
            }
        }
        public static string AttendanceAccountedTotal
        {
            get
            {
                return Localizer.GetStringFromResources("AttendanceAccountedTotal");
            }
        }
        public static string AttendanceTimeHeader
        {
            get
            {
                return Localizer.GetStringFromResources("AttendanceTimeHeader");
            }
        }
        public static string CafeSessionClosingSummaryChapterName
        {
            get
            {
                return Localizer.GetStringFromResources("CafeSessionClosingSummaryChapterName");
            }
        }
        public static string CafeSessionClosingSummaryReportName
        {
            get
            {
                return Localizer.GetStringFromResources("CafeSessionClosingSummaryReportName");
            }
        }
        public static string CafeSessionFullReportFooterFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CafeSessionFullReportFooterFormat");
            }
        }
        public static string CafeSessionFullReportName
        {
            get
            {
                return Localizer.GetStringFromResources("CafeSessionFullReportName");
            }
        }
        public static string CafeSessionIsClosed
        {
            get
            {
                return Localizer.GetStringFromResources("CafeSessionIsClosed");
            }
        }
        public static string CafeSessionSummaryChapterName
        {
            get
            {
                return Localizer.GetStringFromResources("CafeSessionSummaryChapterName");
            }
        }
        public static string CafeSessionSummaryReportName
        {
            get
            {
                return Localizer.GetStringFromResources("CafeSessionSummaryReportName");
            }
        }
        public static string CannotPrintCafeSessionClosingSummaryReportWarningMessage
        {
            get
            {
                return Localizer.GetStringFromResources("CannotPrintCafeSessionClosingSummaryReportWarningMessage");
            }
        }
        public static string Cash
        {
            get
            {
                return Localizer.GetStringFromResources("Cash");
            }
        }
        public static string CashDrawerNameFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CashDrawerNameFormat");
            }
        }
        public static string CashDrawersReportName
        {
            get
            {
                return Localizer.GetStringFromResources("CashDrawersReportName");
            }
        }
        public static string CashRegisterCategoryName
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterCategoryName");
            }
        }
        public static string CashierNameFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CashierNameFormat");
            }
        }
        public static string ChequeTapeReportName
        {
            get
            {
                return Localizer.GetStringFromResources("ChequeTapeReportName");
            }
        }
        public static string CounteragentChoosingListTitle
        {
            get
            {
                return Localizer.GetStringFromResources("CounteragentChoosingListTitle");
            }
        }
        public static string CreatingErrorReport
        {
            get
            {
                return Localizer.GetStringFromResources("CreatingErrorReport");
            }
        }
        public static string CreatingProgressText
        {
            get
            {
                return Localizer.GetStringFromResources("CreatingProgressText");
            }
        }
        public static string DeliveriesReportTitle
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveriesReportTitle");
            }
        }
        public static string DeliveryDishesReportTitle
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryDishesReportTitle");
            }
        }
        public static string DiscountForMissingOrderEntryWarning
        {
            get
            {
                return Localizer.GetStringFromResources("DiscountForMissingOrderEntryWarning");
            }
        }
        public static string DiscountsReportChapterName
        {
            get
            {
                return Localizer.GetStringFromResources("DiscountsReportChapterName");
            }
        }
        public static string DiscountsReportName
        {
            get
            {
                return Localizer.GetStringFromResources("DiscountsReportName");
            }
        }
        public static string DishExpenseCategoryName
        {
            get
            {
                return Localizer.GetStringFromResources("DishExpenseCategoryName");
            }
        }
        public static string DishExpenseReportName
        {
            get
            {
                return Localizer.GetStringFromResources("DishExpenseReportName");
            }
        }
        public static string DishSalesReportChapterName
        {
            get
            {
                return Localizer.GetStringFromResources("DishSalesReportChapterName");
            }
        }
        public static string Dishes
        {
            get
            {
                return Localizer.GetStringFromResources("Dishes");
            }
        }
        public static string DonationsReportName
        {
            get
            {
                return Localizer.GetStringFromResources("DonationsReportName");
            }
        }
        public static string EgaisProductUnsealReportName
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisProductUnsealReportName");
            }
        }
        public static string EmployeeAttendanceReportName
        {
            get
            {
                return Localizer.GetStringFromResources("EmployeeAttendanceReportName");
            }
        }
        public static string EmployeeDebtsReportName
        {
            get
            {
                return Localizer.GetStringFromResources("EmployeeDebtsReportName");
            }
        }
        public static string EmployeeName
        {
            get
            {
                return Localizer.GetStringFromResources("EmployeeName");
            }
        }
        public static string EmployeeNutrionReportAsterisk
        {
            get
            {
                return Localizer.GetStringFromResources("EmployeeNutrionReportAsterisk");
            }
        }
        public static string EmployeesNutritionReportTitle
        {
            get
            {
                return Localizer.GetStringFromResources("EmployeesNutritionReportTitle");
            }
        }
        public static string ErrorCalculate
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorCalculate");
            }
        }
        public static string ErrorGetMarkup
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorGetMarkup");
            }
        }
        public static string ErrorMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorMessageFormat");
            }
        }
        public static string FinalCalculation
        {
            get
            {
                return Localizer.GetStringFromResources("FinalCalculation");
            }
        }
        public static string FontFamilyName
        {
            get
            {
                return Localizer.GetStringFromResources("FontFamilyName");
            }
        }
        public static string From
        {
            get
            {
                return Localizer.GetStringFromResources("From");
            }
        }
        public static string HeadCashRegisterShift
        {
            get
            {
                return Localizer.GetStringFromResources("HeadCashRegisterShift");
            }
        }
        public static string HeadCashRegisterShiftOpened
        {
            get
            {
                return Localizer.GetStringFromResources("HeadCashRegisterShiftOpened");
            }
        }
        public static string HeadCashRegisterShiftOpenedByResponsibleManager
        {
            get
            {
                return Localizer.GetStringFromResources("HeadCashRegisterShiftOpenedByResponsibleManager");
            }
        }
        public static string HeadCurrentTime
        {
            get
            {
                return Localizer.GetStringFromResources("HeadCurrentTime");
            }
        }
        public static string HeadCurrentUser
        {
            get
            {
                return Localizer.GetStringFromResources("HeadCurrentUser");
            }
        }
        public static string HeadTerminal
        {
            get
            {
                return Localizer.GetStringFromResources("HeadTerminal");
            }
        }
        public static string InitialReport
        {
            get
            {
                return Localizer.GetStringFromResources("InitialReport");
            }
        }
        public static string MoneyDeficit
        {
            get
            {
                return Localizer.GetStringFromResources("MoneyDeficit");
            }
        }
        public static string MoneyProficit
        {
            get
            {
                return Localizer.GetStringFromResources("MoneyProficit");
            }
        }
        public static string NeedConnectForGettingAttendances
        {
            get
            {
                return Localizer.GetStringFromResources("NeedConnectForGettingAttendances");
            }
        }
        public static string NonCash
        {
            get
            {
                return Localizer.GetStringFromResources("NonCash");
            }
        }
        public static string OneTimeReportWarning
        {
            get
            {
                return Localizer.GetStringFromResources("OneTimeReportWarning");
            }
        }
        public static string OrderGapReportName
        {
            get
            {
                return Localizer.GetStringFromResources("OrderGapReportName");
            }
        }
        public static string OrderNumberFormat
        {
            get
            {
                return Localizer.GetStringFromResources("OrderNumberFormat");
            }
        }
        public static string OrdersSummaryReportTitle
        {
            get
            {
                return Localizer.GetStringFromResources("OrdersSummaryReportTitle");
            }
        }
        public static string PayInOutChapterName
        {
            get
            {
                return Localizer.GetStringFromResources("PayInOutChapterName");
            }
        }
        public static string PayInOutReportName
        {
            get
            {
                return Localizer.GetStringFromResources("PayInOutReportName");
            }
        }
        public static string Period
        {
            get
            {
                return Localizer.GetStringFromResources("Period");
            }
        }
        public static string PreliminaryCalculation
        {
            get
            {
                return Localizer.GetStringFromResources("PreliminaryCalculation");
            }
        }
        public static string PreviewCut
        {
            get
            {
                return Localizer.GetStringFromResources("PreviewCut");
            }
        }
        public static string PrintingErrorLogMessagePattern
        {
            get
            {
                return Localizer.GetStringFromResources("PrintingErrorLogMessagePattern");
            }
        }
        public static string PrintingErrorLogMessagePatternLong
        {
            get
            {
                return Localizer.GetStringFromResources("PrintingErrorLogMessagePatternLong");
            }
        }
        public static string ProblemOperationsChapterName
        {
            get
            {
                return Localizer.GetStringFromResources("ProblemOperationsChapterName");
            }
        }
        public static string ProblemOperationsReportName
        {
            get
            {
                return Localizer.GetStringFromResources("ProblemOperationsReportName");
            }
        }
        public static string ReferenceRecalculations
        {
            get
            {
                return Localizer.GetStringFromResources("ReferenceRecalculations");
            }
        }
        public static string ReferenceSum
        {
            get
            {
                return Localizer.GetStringFromResources("ReferenceSum");
            }
        }
        public static string ReportCreatedByEmployeeName
        {
            get
            {
                return Localizer.GetStringFromResources("ReportCreatedByEmployeeName");
            }
        }
        public static string ReportCreatedTimestampName
        {
            get
            {
                return Localizer.GetStringFromResources("ReportCreatedTimestampName");
            }
        }
        public static string ReportPrinterNotSetWarningMessage
        {
            get
            {
                return Localizer.GetStringFromResources("ReportPrinterNotSetWarningMessage");
            }
        }
        public static string ResponsibleUser
        {
            get
            {
                return Localizer.GetStringFromResources("ResponsibleUser");
            }
        }
        public static string RevenueCategoryName
        {
            get
            {
                return Localizer.GetStringFromResources("RevenueCategoryName");
            }
        }
        public static string SalesByPaymentTypeChapterName
        {
            get
            {
                return Localizer.GetStringFromResources("SalesByPaymentTypeChapterName");
            }
        }
        public static string SalesByPaymentTypeReportName
        {
            get
            {
                return Localizer.GetStringFromResources("SalesByPaymentTypeReportName");
            }
        }
        public static string SalesByPaymentTypeServerReportName
        {
            get
            {
                return Localizer.GetStringFromResources("SalesByPaymentTypeServerReportName");
            }
        }
        public static string SalesByTypeWithTaxReportName
        {
            get
            {
                return Localizer.GetStringFromResources("SalesByTypeWithTaxReportName");
            }
        }
        public static string SalesByTypeWithTaxSessionReportName
        {
            get
            {
                return Localizer.GetStringFromResources("SalesByTypeWithTaxSessionReportName");
            }
        }
        public static string SalesByWaitersReportName
        {
            get
            {
                return Localizer.GetStringFromResources("SalesByWaitersReportName");
            }
        }
        public static string SalesReportName
        {
            get
            {
                return Localizer.GetStringFromResources("SalesReportName");
            }
        }
        public static string ServerHourlyReportName
        {
            get
            {
                return Localizer.GetStringFromResources("ServerHourlyReportName");
            }
        }
        public static string ServerSalesReportName
        {
            get
            {
                return Localizer.GetStringFromResources("ServerSalesReportName");
            }
        }
        public static string ServerWriteoffReportCaption
        {
            get
            {
                return Localizer.GetStringFromResources("ServerWriteoffReportCaption");
            }
        }
        public static string SessionExpenseReportName
        {
            get
            {
                return Localizer.GetStringFromResources("SessionExpenseReportName");
            }
        }
        public static string SessionHourlyReportName
        {
            get
            {
                return Localizer.GetStringFromResources("SessionHourlyReportName");
            }
        }
        public static string SessionInHoursAndMinutes
        {
            get
            {
                return Localizer.GetStringFromResources("SessionInHoursAndMinutes");
            }
        }
        public static string SessionSalesExctendedRegisterReportName
        {
            get
            {
                return Localizer.GetStringFromResources("SessionSalesExctendedRegisterReportName");
            }
        }
        public static string SessionSalesRegisterReportName
        {
            get
            {
                return Localizer.GetStringFromResources("SessionSalesRegisterReportName");
            }
        }
        public static string SpecialCategoryName
        {
            get
            {
                return Localizer.GetStringFromResources("SpecialCategoryName");
            }
        }
        public static string SpecifyAdditionalSettings
        {
            get
            {
                return Localizer.GetStringFromResources("SpecifyAdditionalSettings");
            }
        }
        public static string SpecifyPeriod
        {
            get
            {
                return Localizer.GetStringFromResources("SpecifyPeriod");
            }
        }
        public static string SumList
        {
            get
            {
                return Localizer.GetStringFromResources("SumList");
            }
        }
        public static string SumTitle
        {
            get
            {
                return Localizer.GetStringFromResources("SumTitle");
            }
        }
        public static string SummaryReportEmpty
        {
            get
            {
                return Localizer.GetStringFromResources("SummaryReportEmpty");
            }
        }
        public static string SummaryReportName
        {
            get
            {
                return Localizer.GetStringFromResources("SummaryReportName");
            }
        }
        public static string TemplateHasErrorsFormat
        {
            get
            {
                return Localizer.GetStringFromResources("TemplateHasErrorsFormat");
            }
        }
        public static string TerminalNamePattern
        {
            get
            {
                return Localizer.GetStringFromResources("TerminalNamePattern");
            }
        }
        public static string TerminalNumberNamePattern
        {
            get
            {
                return Localizer.GetStringFromResources("TerminalNumberNamePattern");
            }
        }
        public static string TimeColumn
        {
            get
            {
                return Localizer.GetStringFromResources("TimeColumn");
            }
        }
        public static string To
        {
            get
            {
                return Localizer.GetStringFromResources("To");
            }
        }
        public static string Total
        {
            get
            {
                return Localizer.GetStringFromResources("Total");
            }
        }
        public static string TotalByCashDrawer
        {
            get
            {
                return Localizer.GetStringFromResources("TotalByCashDrawer");
            }
        }
        public static string TotalByCashRegister
        {
            get
            {
                return Localizer.GetStringFromResources("TotalByCashRegister");
            }
        }
        public static string TotalByWholeReport
        {
            get
            {
                return Localizer.GetStringFromResources("TotalByWholeReport");
            }
        }
        public static string UnaccessibleReport
        {
            get
            {
                return Localizer.GetStringFromResources("UnaccessibleReport");
            }
        }
        public static string UserSignature
        {
            get
            {
                return Localizer.GetStringFromResources("UserSignature");
            }
        }
        public static string WithoutUserAuthorization
        {
            get
            {
                return Localizer.GetStringFromResources("WithoutUserAuthorization");
            }
        }
        public static string WriteoffReportCaption
        {
            get
            {
                return Localizer.GetStringFromResources("WriteoffReportCaption");
            }
        }
        public static string XReportAuthorizedBy
        {
            get
            {
                return Localizer.GetStringFromResources("XReportAuthorizedBy");
            }
        }
        public static string XReportInitedBy
        {
            get
            {
                return Localizer.GetStringFromResources("XReportInitedBy");
            }
        }
        public static string XReportName
        {
            get
            {
                return Localizer.GetStringFromResources("XReportName");
            }
        }
        public static string ZReportName
        {
            get
            {
                return Localizer.GetStringFromResources("ZReportName");
            }
        }
    }
}
