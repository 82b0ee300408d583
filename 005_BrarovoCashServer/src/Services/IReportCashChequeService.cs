namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// The cash cheque service that builds cheques for reports (registered apart from the one
    /// that prints them, resolved where a report needs cash cheques).
    /// </summary>
    public interface IReportCashChequeService : ICashChequeService
    {
    }
}
