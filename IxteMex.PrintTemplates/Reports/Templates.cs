using System.IO;

namespace IxteMex.PrintTemplates.Reports
{
    /// <summary>
    /// The built-in Razor templates of the cash server's reports, embedded beside this class
    /// (Reports/Templates/*.cshtml); each renders a report's ITemplateModel to document markup.
    /// </summary>
    public static class Templates
    {
        public static string CafeSessionClosingSummaryReport => Read(nameof(CafeSessionClosingSummaryReport));
        public static string CafeSessionSummaryReport => Read(nameof(CafeSessionSummaryReport));
        public static string DeliveryDishesReport => Read(nameof(DeliveryDishesReport));
        public static string DonationsReport => Read(nameof(DonationsReport));
        public static string EgaisProductUnsealReport => Read(nameof(EgaisProductUnsealReport));
        public static string EmployeeDebtsReport => Read(nameof(EmployeeDebtsReport));
        public static string OrderGapReport => Read(nameof(OrderGapReport));
        public static string OrdersSummaryReport => Read(nameof(OrdersSummaryReport));
        public static string PayInOutReport => Read(nameof(PayInOutReport));
        public static string ProblemOperationsReport => Read(nameof(ProblemOperationsReport));
        public static string SalesByPaymentTypeServerReport => Read(nameof(SalesByPaymentTypeServerReport));
        public static string SalesByPaymentTypeSessionReport => Read(nameof(SalesByPaymentTypeSessionReport));
        public static string SalesByTypeWithTaxSessionReport => Read(nameof(SalesByTypeWithTaxSessionReport));
        public static string SalesByTypeWithTaxServerReport => Read(nameof(SalesByTypeWithTaxServerReport));
        public static string SalesByWaiterServerReport => Read(nameof(SalesByWaiterServerReport));
        public static string ServerExpenseReport => Read(nameof(ServerExpenseReport));
        public static string ServerHourlyReport => Read(nameof(ServerHourlyReport));
        public static string ServerSalesReport => Read(nameof(ServerSalesReport));
        public static string SessionDeliveriesReport => Read(nameof(SessionDeliveriesReport));
        public static string SessionDiscountReport => Read(nameof(SessionDiscountReport));
        public static string SessionExpenseReport => Read(nameof(SessionExpenseReport));
        public static string SessionHourlyReport => Read(nameof(SessionHourlyReport));
        public static string SessionSalesExtendedRegisterReport => Read(nameof(SessionSalesExtendedRegisterReport));
        public static string SessionSalesRegisterReport => Read(nameof(SessionSalesRegisterReport));
        public static string SessionSalesReport => Read(nameof(SessionSalesReport));
        public static string ServerWriteoffReport => Read(nameof(ServerWriteoffReport));
        public static string SessionWriteoffReport => Read(nameof(SessionWriteoffReport));
        public static string XReport => Read(nameof(XReport));

        private static string Read(string name)
        {
            using (var stream = typeof(Templates).Assembly.GetManifestResourceStream(typeof(Templates).FullName + "." + name + ".cshtml"))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }
    }
}
