/*
 * Fiscal document kinds numbered from one, and correction reasons starting at zero.
 */
namespace Brarovo.CashServer.Services.Data.AgentTasks
{
	public enum FfdDocumentType
	{
		Sale = 1,
		SaleRefund = 2,
		Buy = 3,
		BuyRefund = 4
	}

	public enum CorrectionReason
	{
		OwnInitiative = 0,
		Warrant = 1,
	}
}
