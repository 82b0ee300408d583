/*
 * Builds the full cash-shift report by running six section reports against one cash register and
 * shift, then joining their body markup under a shared header and footer. The shift can be fixed
 * at construction, which also fixes the register and turns on back-office mode. Otherwise the
 * shift is looked up from the current register and cached until the register changes. Calculate
 * must run before GetBodyMarkup: it fills activeReports, gives each section the register and its
 * settings, and calculates it with a body-only template model derived from this report.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using Brarovo.Data;
using Brarovo.Framework.Common.Print.Tags.Xml;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Reports;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common;
using IxteMex.PrintTemplates;
using IxteMex.PrintTemplates.Reports.TemplateModels;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportType = Brarovo.CashServer.Services.Data.Reports.ReportType;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
    internal sealed class CafeSessionFullReport : Report
    {
        /// <summary>
        /// Set only by the session constructor, from the shift's own register; when non-null it
        /// overrides base.CashRegister and makes the CashRegister setter throw.
        /// </summary>
        private readonly ICashRegister fixedCashRegister;
        private readonly ICafeSession fixedCafeSession;
        /// <summary>
        /// Cache for the shift found by register when no fixed shift exists; it is cleared whenever
        /// CashRegister is assigned, so the next read looks the shift up again.
        /// </summary>
        private ICafeSession cafeSession;

        private readonly SalesByPaymentTypeSessionReport salesByPaymentReport = new SalesByPaymentTypeSessionReport();
        private readonly CafeSessionSummaryReport cafeSessionSummaryReport = new CafeSessionSummaryReport();
        private readonly ProblemOperationsReport problemOpsReport = new ProblemOperationsReport();
        private readonly SessionDiscountReport sessionDiscountReport = new SessionDiscountReport();
        private readonly SessionSalesReport sessionDishSalesReport = new SessionSalesReport();
        private readonly PayInOutReport payInOutReport = new PayInOutReport();

        /// <summary>
        /// Sections in print order, filled by Calculate; GetBodyMarkup walks this list, so before
        /// the first Calculate it is empty and only the recalculation markup is produced.
        /// </summary>
        private readonly List<ReportWithTemplate> activeReports = new List<ReportWithTemplate>();

        public CafeSessionFullReport()
        {
        }

        /// <summary>
        /// Back-office use: pins both the shift and its register, so neither can be reassigned
        /// later and the header leaves out creation time and user.
        /// </summary>
        public CafeSessionFullReport( ICafeSession cafeSession )
        {
            fixedCafeSession = cafeSession;
            fixedCashRegister = cafeSession.CashRegister;
        }

        public override string Id => ReportSource.CAFE_SESSION_FULL_REPORT._Value;

        public override string Name => ReportLocalResources.CafeSessionFullReportName;

        public override string Category => ReportCategories.CashRegister;

        public override ReportRequirements Requirements => ReportRequirements.CurrentCafeSessionRequired;

        public override ReportType Type => ReportType.CafeSessionFullReport;

        private ICafeSession CafeSession
        {
            // Resolution order is the fixed shift, then the cached shift, then a lookup of
            // Services.CafeSessions by the current register; the looked-up shift is stored in the
            // cache for later reads.
            get { return fixedCafeSession ?? cafeSession ?? ( cafeSession = Services.CafeSessions[ CashRegister ] ); }
            set
            {
                if( fixedCafeSession != null )
                {
                    throw new InvalidOperationException( "Report was created with fixed CafeSession" );
                }
                cafeSession = value;
            }
        }

        /// <summary>
        /// Back-office mode means a shift was passed to the constructor.
        /// </summary>
        private bool IsBackOfficeEdition => fixedCafeSession != null;

        public override ICashRegister CashRegister
        {
            get { return fixedCashRegister ?? base.CashRegister; }
            set
            {
                if( fixedCashRegister != null )
                {
                    throw new InvalidOperationException( "Report was created with fixed CashRegister" );
                }
                base.CashRegister = value;
                // Dropping the cached shift keeps it matched to the new register; without this the
                // previous register's shift would still be reported.
                CafeSession = null;
            }
        }

        public override void Calculate()
        {
            base.Calculate();

            // Clearing before AddRange keeps repeated Calculate calls from listing each section
            // twice.
            activeReports.Clear();
            activeReports.AddRange( new ReportWithTemplate[] { salesByPaymentReport,
                payInOutReport,
                problemOpsReport,
                sessionDishSalesReport,
                sessionDiscountReport,
                cafeSessionSummaryReport } );

            var parentModel = new RazorReportTemplateModel( this );
            foreach( var report in activeReports )
            {
                // Each section is pointed at this report's register before its settings load, so
                // it reads the same register and shift as the header.
                report.CashRegister = CashRegister;
                report.LoadSettings();
                var templateReport = report.AsIReportWithTemplate();
                // The section model copies this report's model with the section's settings and
                // asks only for body markup, because the header and footer come from this report.
                var model = parentModel.WithSettingsOf( report, onlyBodyMarkupRequired: true );
                templateReport.Calculate( model );
            }
        }

        /// <summary>
        /// Each section is framed by blank lines, a rule and its centered chapter name; the
        /// per-section arrays are then followed by the recalculation markup for the current shift.
        /// </summary>
        public override object GetBodyMarkup() => activeReports
            .Select( report => new object[]
            {
                new Np(),
                new Line(),
                new Np(),
                new Center( report.ChapterName ),
                report.GetBodyMarkup(),
                new Np(),
            } )
            .ContinueWith( ReportsHelper.GetRecalculatesMarkup( CafeSession ) );

        protected override IEnumerable<XElement> GetHeaderMarkup()
        {
            var agent = ServiceFactory.Instance.Config.Group.Current;

            // Without a register, the local terminal's friendly name takes the place of the
            // register number; both patterns also carry the current group's name.
            string terminalName = CashRegister != null
                ? String.Format( ReportLocalResources.TerminalNumberNamePattern, CashRegister.Number, agent.Name )
                : String.Format( ReportLocalResources.TerminalNamePattern, Services.LocalDevices.LocalTerminal.FriendlyName, agent.Name );

            foreach( var e in GetCustomHeader() )
                yield return e;

            yield return new Np();
            yield return new Center( Name );
            yield return new Np();

            yield return new Pair( ReportLocalResources.HeadTerminal, terminalName, true );

            var session = CheckAndGetCafeSession();

            yield return new Pair( ReportLocalResources.HeadCashRegisterShift, session.Number.ToString() );
            yield return new Pair( ReportLocalResources.HeadCashRegisterShiftOpened, PrintUtils.FormatLongDateTime(session.OpenDate) );
            yield return new Pair( ReportLocalResources.HeadCashRegisterShiftOpenedByResponsibleManager, session.ResponsibleManager.Name, true );
            // Creation time and user are printed only when no shift was fixed at construction.
            if (!IsBackOfficeEdition)
            {
                yield return new Pair( ReportLocalResources.ReportCreatedTimestampName, PrintUtils.FormatLongDateTime(CurrentDateTime) );
                yield return new Pair( ReportLocalResources.ReportCreatedByEmployeeName, CurrentUserName, true );
            }

            yield return new Np();
        }

        protected override IEnumerable<XElement> GetFooterMarkup()
        {
            // The currency name is taken in the genitive case to fit the footer sentence.
            var currencyName = CurrencyHelper.GetCurrencyNameType( CurrencyHelper.Case.Genitive );

            yield return new Np();
            yield return new Left( String.Format( ReportLocalResources.CafeSessionFullReportFooterFormat, currencyName ) );
            yield return new Np();
        }
    }
}
