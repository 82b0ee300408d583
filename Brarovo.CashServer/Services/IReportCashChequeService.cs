namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// The cash cheque service whose cheques are built for reports (printed inside a report, not
    /// on the register).
    /// </summary>
    public interface IReportCashChequeService : ICashChequeService
    {
    }
}
