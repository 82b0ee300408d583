using System;
using IxteMex.PrintTemplates.Reports.OlapReports;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Root model of a Razor report template.</summary>
    public interface ITemplateModel
    {
        string Name { get; }
        ICashRegister CashRegister { get; }
        ICafeSession CafeSession { get; }
        DateTime CurrentTime { get; }
        IUser CurrentUser { get; }
        IGroup Group { get; }
        ICafeSetup CafeSetup { get; }
        string CurrentTerminal { get; }
        bool IsOnlyBodyMarkupRequired { get; }
        bool? IsXReportFinal { get; }
        ISettings ReportSettings { get; }
        IEntitiesProvider Entities { get; }
        IEventsProvider Events { get; }
        ITransactionsProvider Transactions { get; }
        IOlapReportsProvider OlapReports { get; }
        IUser Cashier { get; }
        bool UseNonFiscalCash { get; }
    }
}
