using Brarovo.CashServer.Services;

namespace Brarovo.CashServer.Cheques
{
	/// <summary>
	/// Сервис печати кассовых чеков для отчетов.
	/// </summary>
	public sealed class ReportCashChequeService : CashChequeService, IReportCashChequeService
	{
		/// <inheritdoc />
		public ReportCashChequeService() : base(isForReport: true)
		{
		}
	}
}
