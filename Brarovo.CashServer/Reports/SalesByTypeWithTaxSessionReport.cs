/*
 * Declares a register-bound tax report by overriding the identity, display and template members of
 * ReportWithTemplate. It keeps no state and adds no behaviour beyond these fixed values.
 */
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.Data;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.Reports;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;

namespace Brarovo.CashServer.Reports
{
    /// <summary>
    /// Session variant of the tax report, tied to cash registers, with no settings dialog.
    /// </summary>
    internal sealed class SalesByTypeWithTaxSessionReport : ReportWithTemplate
    {
        public override string Id => ReportSource.SALES_BY_TYPE_WITH_TAX_SESSION_REPORT._Value;

        public override string Name => ReportLocalResources.SalesByTypeWithTaxSessionReportName;

        public override string Category => ReportCategories.CashRegister;

        public override ReportRequirements Requirements => ReportRequirements.CashRegisters;

        /// <summary>
        /// The session layout is chosen rather than the server one, which pairs with the
        /// CashRegisters requirement.
        /// </summary>
        protected override string Template => Templates.SalesByTypeWithTaxSessionReport;
    }
}
