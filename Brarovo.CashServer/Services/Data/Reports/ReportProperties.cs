/*
 * Builds a read-only snapshot of a report definition from a FrontReport. The public constructor
 * copies the flags, template and engine version, and turns the data-layer report type, source and
 * requirements into this namespace's enums through three private Convert overloads. Each parameter
 * page is wrapped in a ReportParametersPage. ReportId goes the other way: for a built-in source it
 * looks up the data-layer identifier string with GetReportIdFor, while a custom template report is
 * identified by its Guid. A type, source or requirements value that has no branch makes
 * construction throw ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.Reports {
    /// <summary>
    /// Contains properties of report.
    /// </summary>
    public sealed class ReportProperties {
        /// <summary>
        /// Report name.
        /// </summary>
        private readonly LocalizableString name;


        /// <summary>
        /// Report category name.
        /// </summary>
        private readonly LocalizableString categoryName;


        /// <summary>
        /// Print report on cafe session close.
        /// </summary>
        private readonly bool printOnCafeSessionClose;


        /// <summary>
        /// Report type.
        /// </summary>
        private readonly ReportType reportType;


        /// <summary>
        /// Report source.
        /// </summary>
        private readonly ReportSource reportSource;


        /// <summary>
        /// Report requirements.
        /// </summary>
        private readonly ReportRequirements reportRequirements;


        /// <summary>
        /// Report template.
        /// </summary>
        private readonly string template;


        /// <summary>
        /// Report pages.
        /// </summary>
        private readonly List<ReportParametersPage> pages = new List<ReportParametersPage>();


        /// <summary>
        /// Report id.
        /// </summary>
        private readonly Guid id;


        /// <summary>
        /// Report engine version.
        /// </summary>
        private readonly int engineVersion;


        /// <summary>
        /// Creates report properties.
        /// </summary>
        /// <param name="report">Report.</param>
        /// <exception cref="ArgumentNullException"><paramref name="report"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Unsupported report type or report source.</exception>
        public ReportProperties(FrontReport report) {
            // Checked first, so a null report fails with ArgumentNullException before any of its
            // properties is read.
            if (report == null) {
                throw new ArgumentNullException("report");
            }
            // The name is kept as a LocalizableString; the Name property returns its Value on
            // every read, and CategoryName works the same way.
            name = LocalizableString.FromLocalizableValue(report.Name);
            categoryName = LocalizableString.FromLocalizableValue(report.CategoryName);
            // Plain flag, copied as is.
            printOnCafeSessionClose = report.PrintOnCafeSessionClose;
            // Each Convert throws on null or on a value it has no branch for, so an unknown type,
            // source or requirement stops the constructor here.
            reportType = Convert(report.ReportType);
            reportSource = Convert(report.ReportSource);
            reportRequirements = Convert(report.ReportRequirements);
            // Template text and engine version are copied unchanged; nothing here checks them.
            template = report.Template;
            engineVersion = report.EngineVersion;
            // Each page from GetPagesNullSafe becomes a new ReportParametersPage, added to the
            // list in enumeration order.
            pages.AddRange(
                from page in report.GetPagesNullSafe()
                select new ReportParametersPage(page)
                );
            // The Guid is kept for every report, but only ReportId for a custom template report
            // reads it.
            id = report.Id;
        }


        /// <summary>
        /// Creates report properties.
        /// </summary>
        private ReportProperties() {}


        /// <summary>
        /// Report name.
        /// </summary>
        public String Name {
            // Reads the LocalizableString's Value on each access.
            get { return name.Value; }
        }


        /// <summary>
        /// Report category name.
        /// </summary>
        public String CategoryName {
            get { return categoryName.Value; }
        }


        /// <summary>
        /// Print report on cafe session close.
        /// </summary>
        public Boolean PrintOnCafeSessionClose {
            // Like the other simple getters, it has no setter, so it keeps the value copied from
            // the FrontReport.
            get { return printOnCafeSessionClose; }
        }


        /// <summary>
        /// Report type.
        /// </summary>
        public ReportType ReportType {
            get { return reportType; }
        }


        /// <summary>
        /// Report source.
        /// </summary>
        public ReportSource ReportSource {
            get { return reportSource; }
        }


        /// <summary>
        /// Report id.
        /// </summary>
        public String ReportId {
            // A built-in source returns the data-layer identifier string from GetReportIdFor.
            // CustomTemplateReport returns id.ToString(), which in the default Guid format is 32
            // hex digits in five groups joined by hyphens. The source is tested first because
            // GetReportIdFor requires a non-custom source and has no case for it.
            get { return reportSource != ReportSource.CustomTemplateReport ? GetReportIdFor(reportSource) : id.ToString(); }
        }


        /// <summary>
        /// Report requirements.
        /// </summary>
        public ReportRequirements ReportRequirements {
            // Holds one of the three members that the requirements Convert can return.
            get { return reportRequirements; }
        }


        /// <summary>
        /// Report template.
        /// </summary>
        public String Template {
            get { return template; }
        }


        /// <summary>
        /// Report pages.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods", Justification = "This property is used to transmit to client with WCF (which don't have extension methods)")]
        public ReadOnlyCollection<ReportParametersPage> Pages {
            // AsReadOnly wraps the list without copying it, so callers can't add or remove pages;
            // each read makes a new wrapper over the same list.
            get { return pages.AsReadOnly(); }
        }


        /// <summary>
        /// Report engine version.
        /// </summary>
        public Int32 EngineVersion {
            // Copied from the FrontReport without any range check.
            get { return engineVersion; }
        }


        /// <summary>
        /// Returns report id for system report source.
        /// </summary>
        /// <param name="reportSource">Report source.</param>
        /// <returns>Report id for system report source.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="reportSource"/> is unsupported.</exception>
        private static String GetReportIdFor(ReportSource reportSource) {
            // States the precondition that ReportId already enforces; CustomTemplateReport has no
            // case below, so it would reach the default branch and throw.
            System.Diagnostics.Contracts.Contract.Requires(reportSource != ReportSource.CustomTemplateReport);
            // Maps each built-in enum member back to the _Value string of its data-layer
            // ReportSource object, the reverse of Convert(Brarovo.Data.ReportSource). The 36 cases
            // follow the same order as the tests in that method, so a source added to one needs a
            // matching entry in the other to round-trip.
            switch (reportSource) {
                case ReportSource.XReport:
                    // Round-trip example: a report whose data-layer source is X_REPORT is
                    // converted to XReport in the constructor, and this case returns
                    // X_REPORT._Value, so ReportId returns the identifier of the source the report
                    // was built from.
                    return Brarovo.Data.ReportSource.X_REPORT._Value;
                // Server and session variants of the same report are separate members with
                // separate identifiers, as with SalesByTypeWithTaxServerReport here and
                // SalesByTypeWithTaxSessionReport further down.
                case ReportSource.SalesByTypeWithTaxServerReport:
                    return Brarovo.Data.ReportSource.SALES_BY_TYPE_WITH_TAX_SERVER_REPORT._Value;
                case ReportSource.ServerHourlyReport:
                    return Brarovo.Data.ReportSource.SERVER_HOURLY_REPORT._Value;
                case ReportSource.SalesByWaiterServerReport:
                    return Brarovo.Data.ReportSource.SALES_BY_WAITER_SERVER_REPORT._Value;
                case ReportSource.OrdersSummaryReport:
                    return Brarovo.Data.ReportSource.ORDERS_SUMMARY_REPORT._Value;
                case ReportSource.SalesByPaymentTypeServerReport:
                    return Brarovo.Data.ReportSource.SALES_BY_PAYMENT_TYPE_SERVER_REPORT._Value;
                case ReportSource.DishExpenseServerReport:
                    return Brarovo.Data.ReportSource.DISH_EXPENSE_SERVER_REPORT._Value;
                case ReportSource.ServerSalesReport:
                    return Brarovo.Data.ReportSource.SERVER_SALES_REPORT._Value;
                case ReportSource.ServerWriteoffReport:
                    return Brarovo.Data.ReportSource.SERVER_WRITEOFF_REPORT._Value;
                case ReportSource.SummaryReport:
                    return Brarovo.Data.ReportSource.SUMMARY_REPORT._Value;
                case ReportSource.EmployeesNutritionReport:
                    return Brarovo.Data.ReportSource.EMPLOYEES_NUTRITION_REPORT._Value;
                case ReportSource.OrderGapReport:
                    return Brarovo.Data.ReportSource.ORDER_GAP_REPORT._Value;
                case ReportSource.SessionWriteoffReport:
                    return Brarovo.Data.ReportSource.SESSION_WRITEOFF_REPORT._Value;
                case ReportSource.EmployeesAttendancesReport:
                    return Brarovo.Data.ReportSource.EMPLOYEES_ATTENDANCES_REPORT._Value;
                case ReportSource.SessionDiscountReport:
                    return Brarovo.Data.ReportSource.SESSION_DISCOUNT_REPORT._Value;
                case ReportSource.ProblemOperationsReport:
                    return Brarovo.Data.ReportSource.PROBLEM_OPERATIONS_REPORT._Value;
                case ReportSource.EmployeeDebtsReport:
                    return Brarovo.Data.ReportSource.EMPLOYEE_DEBTS_REPORT._Value;
                // Session counterpart of the server case above; it returns its own SESSION
                // constant, not the SERVER one.
                case ReportSource.SalesByTypeWithTaxSessionReport:
                    return Brarovo.Data.ReportSource.SALES_BY_TYPE_WITH_TAX_SESSION_REPORT._Value;
                case ReportSource.SessionHourlyReport:
                    return Brarovo.Data.ReportSource.SESSION_HOURLY_REPORT._Value;
                case ReportSource.SessionSalesReport:
                    return Brarovo.Data.ReportSource.SESSION_SALES_REPORT._Value;
                case ReportSource.DishExpenseSessionReport:
                    return Brarovo.Data.ReportSource.DISH_EXPENSE_SESSION_REPORT._Value;
                // The cafe session sources map to their own constants. Their names overlap with
                // the CafeSessionFullReport report type, but that type is a separate enum handled
                // by the report type Convert.
                case ReportSource.CafeSessionFullReport:
                    return Brarovo.Data.ReportSource.CAFE_SESSION_FULL_REPORT._Value;
                case ReportSource.CafeSessionSalesRegisterReport:
                    return Brarovo.Data.ReportSource.CAFE_SESSION_SALES_REGISTER_REPORT._Value;
                case ReportSource.SalesByPaymentTypeSessionReport:
                    return Brarovo.Data.ReportSource.SALES_BY_PAYMENT_TYPE_SESSION_REPORT._Value;
                case ReportSource.CafeSessionSummaryReport:
                    return Brarovo.Data.ReportSource.CAFE_SESSION_SUMMARY_REPORT._Value;
                case ReportSource.ChequeTapeReport:
                    return Brarovo.Data.ReportSource.CHEQUE_TAPE_REPORT._Value;
                case ReportSource.DeliveryReport:
                    return Brarovo.Data.ReportSource.DELIVERY_REPORT._Value;
                case ReportSource.CafeSessionSalesExtendedRegisterReport:
                    return Brarovo.Data.ReportSource.CAFE_SESSION_SALES_EXTENDED_REGISTER_REPORT._Value;
                case ReportSource.PayInOutReport:
                    return Brarovo.Data.ReportSource.PAY_IN_OUT_REPORT._Value;
                case ReportSource.DeliveryDishesReport:
                    return Brarovo.Data.ReportSource.DELIVERY_DISHES_REPORT._Value;
                // The three Weldelix sources each map to their own data-layer constant.
                case ReportSource.WeldelixOperationsReport:
                    return Brarovo.Data.ReportSource.WELDELIX_OPERATIONS_REPORT._Value;
                case ReportSource.WeldelixSummaryReport:
                    return Brarovo.Data.ReportSource.WELDELIX_SUMMARY_REPORT._Value;
                case ReportSource.WeldelixVerifyReport:
                    return Brarovo.Data.ReportSource.WELDELIX_VERIFY_REPORT._Value;
                case ReportSource.EgaisProductUnsealReport:
                    return Brarovo.Data.ReportSource.EGAIS_PRODUCT_UNSEAL_REPORT._Value;
                case ReportSource.DonationsReport:
                    return Brarovo.Data.ReportSource.DONATIONS_REPORT._Value;
                case ReportSource.CafeSessionClosingSummaryReport:
                    return Brarovo.Data.ReportSource.CAFE_SESSION_CLOSING_SUMMARY_REPORT._Value;
                // Reached for CustomTemplateReport and for any enum member without a case above;
                // the exception carries the unmatched value.
                default:
                    throw new ArgumentOutOfRangeException("reportSource", reportSource, "Unsupported report source");
            }
        }


        /// <summary>
        /// Converts report source.
        /// </summary>
        /// <param name="reportSource">Report source.</param>
        /// <returns>Report source.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="reportSource"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="reportSource"/> is unsupported.</exception>
        private static ReportSource Convert(Brarovo.Data.ReportSource reportSource) {
            // A null source throws here; without this check it would reach the final throw and be
            // reported as unsupported.
            if (reportSource == null) {
                throw new ArgumentNullException("reportSource");
            }
            // The argument is compared with the data-layer static values one after another, custom
            // template first and then in the same order as the switch in GetReportIdFor; the first
            // match returns.
            if (reportSource == Brarovo.Data.ReportSource.CUSTOM_TEMPLATE_REPORT) {
                return ReportSource.CustomTemplateReport;
            }
            // Example: for X_REPORT, the comparison with CUSTOM_TEMPLATE_REPORT fails, this one
            // matches, and XReport is returned after two comparisons.
            if (reportSource == Brarovo.Data.ReportSource.X_REPORT) {
                return ReportSource.XReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.SALES_BY_TYPE_WITH_TAX_SERVER_REPORT) {
                return ReportSource.SalesByTypeWithTaxServerReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.SERVER_HOURLY_REPORT) {
                return ReportSource.ServerHourlyReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.SALES_BY_WAITER_SERVER_REPORT) {
                return ReportSource.SalesByWaiterServerReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.ORDERS_SUMMARY_REPORT) {
                return ReportSource.OrdersSummaryReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.SALES_BY_PAYMENT_TYPE_SERVER_REPORT) {
                return ReportSource.SalesByPaymentTypeServerReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.DISH_EXPENSE_SERVER_REPORT) {
                return ReportSource.DishExpenseServerReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.SERVER_SALES_REPORT) {
                return ReportSource.ServerSalesReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.SERVER_WRITEOFF_REPORT) {
                return ReportSource.ServerWriteoffReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.SUMMARY_REPORT) {
                return ReportSource.SummaryReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.EMPLOYEES_NUTRITION_REPORT) {
                return ReportSource.EmployeesNutritionReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.ORDER_GAP_REPORT) {
                return ReportSource.OrderGapReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.SESSION_WRITEOFF_REPORT) {
                return ReportSource.SessionWriteoffReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.EMPLOYEES_ATTENDANCES_REPORT) {
                return ReportSource.EmployeesAttendancesReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.SESSION_DISCOUNT_REPORT) {
                return ReportSource.SessionDiscountReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.PROBLEM_OPERATIONS_REPORT) {
                return ReportSource.ProblemOperationsReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.EMPLOYEE_DEBTS_REPORT)
            {
                return ReportSource.EmployeeDebtsReport;
            }
            // Session variant of the sales-by-type-with-tax source; it maps to a different member
            // from the server variant tested earlier.
            if (reportSource == Brarovo.Data.ReportSource.SALES_BY_TYPE_WITH_TAX_SESSION_REPORT) {
                return ReportSource.SalesByTypeWithTaxSessionReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.SESSION_HOURLY_REPORT) {
                return ReportSource.SessionHourlyReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.SESSION_SALES_REPORT) {
                return ReportSource.SessionSalesReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.DISH_EXPENSE_SESSION_REPORT) {
                return ReportSource.DishExpenseSessionReport;
            }
            // Source value, not the report type of the same name; the report type is converted
            // separately.
            if (reportSource == Brarovo.Data.ReportSource.CAFE_SESSION_FULL_REPORT) {
                return ReportSource.CafeSessionFullReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.CAFE_SESSION_SALES_REGISTER_REPORT) {
                return ReportSource.CafeSessionSalesRegisterReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.SALES_BY_PAYMENT_TYPE_SESSION_REPORT) {
                return ReportSource.SalesByPaymentTypeSessionReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.CAFE_SESSION_SUMMARY_REPORT) {
                return ReportSource.CafeSessionSummaryReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.CHEQUE_TAPE_REPORT) {
                return ReportSource.ChequeTapeReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.DELIVERY_REPORT) {
                return ReportSource.DeliveryReport;
            }
            // Extended register is its own source, distinct from CafeSessionSalesRegisterReport
            // above.
            if(reportSource == Brarovo.Data.ReportSource.CAFE_SESSION_SALES_EXTENDED_REGISTER_REPORT) {
                return ReportSource.CafeSessionSalesExtendedRegisterReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.PAY_IN_OUT_REPORT) {
                return ReportSource.PayInOutReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.DELIVERY_DISHES_REPORT) {
                return ReportSource.DeliveryDishesReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.WELDELIX_OPERATIONS_REPORT) {
                return ReportSource.WeldelixOperationsReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.WELDELIX_SUMMARY_REPORT) {
                return ReportSource.WeldelixSummaryReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.WELDELIX_VERIFY_REPORT) {
                return ReportSource.WeldelixVerifyReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.EGAIS_PRODUCT_UNSEAL_REPORT) {
                return ReportSource.EgaisProductUnsealReport;
            }
            if (reportSource == Brarovo.Data.ReportSource.DONATIONS_REPORT) {
                return ReportSource.DonationsReport;
            }
            // Last of the 37 values tested; an input that matches none of them falls through to
            // the throw below.
            if (reportSource == Brarovo.Data.ReportSource.CAFE_SESSION_CLOSING_SUMMARY_REPORT)
            {
                return ReportSource.CafeSessionClosingSummaryReport;
            }
            // Any data-layer source without a branch above ends here, which makes the
            // ReportProperties constructor fail for such a report.
            throw new ArgumentOutOfRangeException("reportSource", reportSource, "Unsupported report source");
        }


        /// <summary>
        /// Converts report type.
        /// </summary>
        /// <param name="reportType">Report type.</param>
        /// <returns>Report type.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="reportType"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="reportType"/> is unsupported.</exception>
        private static ReportType Convert(Brarovo.Data.ReportType reportType) {
            // A null type throws here and not as an unsupported value.
            if (reportType == null) {
                throw new ArgumentNullException("reportType");
            }
            // Only three data-layer report types are known; for example REGULAR becomes Regular,
            // and anything else reaches the throw below.
            if (reportType == Brarovo.Data.ReportType.REGULAR) {
                return ReportType.Regular;
            }
            if (reportType == Brarovo.Data.ReportType.X_REPORT) {
                return ReportType.XReport;
            }
            if (reportType == Brarovo.Data.ReportType.CAFE_SESSION_FULL_REPORT) {
                return ReportType.CafeSessionFullReport;
            }
            // Any other report type stops construction of ReportProperties.
            throw new ArgumentOutOfRangeException("reportType", reportType, "Unsupported report type");
        }


        /// <summary>
        /// Converts report requirements.
        /// </summary>
        /// <param name="reportRequirements">Report requirements.</param>
        /// <returns>Report requirements.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="reportRequirements"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="reportRequirements"/> is unsupported.</exception>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Easy to maintain")]
        private static ReportRequirements Convert(Brarovo.Data.ReportRequirements reportRequirements) {
            // A null requirements value throws here and not as an unsupported value.
            if (reportRequirements == null) {
                throw new ArgumentNullException("reportRequirements");
            }
            // The three known values are tested in turn, and each maps to a single enum member:
            // REQUIRES_SERVER to RequiresServer, REQUIRES_ORDERS to RequiresOrders,
            // REQUIRES_EVENTS to RequiresEvents.
            if (reportRequirements == Brarovo.Data.ReportRequirements.REQUIRES_SERVER) {
                return ReportRequirements.RequiresServer;
            }
            if (reportRequirements == Brarovo.Data.ReportRequirements.REQUIRES_ORDERS) {
                return ReportRequirements.RequiresOrders;
            }
            if (reportRequirements == Brarovo.Data.ReportRequirements.REQUIRES_EVENTS) {
                return ReportRequirements.RequiresEvents;
            }
            // Any other requirements value stops construction of ReportProperties, and the
            // exception carries the offending value.
            throw new ArgumentOutOfRangeException("reportRequirements", reportRequirements, "Unsupported report requirements");
        }
    }
}
