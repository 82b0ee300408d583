/*
 * Declares a read view over one source invoice item, with its number, BRegId, product data and a
 * beer flag. UpdateActualAmount takes a mark confirmation and updates ActualAmount.
 */
using Brarovo.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Egais
{
	public interface IEgaisIncomingInvoiceItemInfoModel
	{
		EgaisIncomingInvoiceItem SourceItem { get; }

		int Num { get; }

		string BRegId { get; }

		string EgaisProductFullName { get; }

		decimal? Capacity { get; }

		decimal Amount { get; }

		bool IsBeer { get; }

		EgaisProductInfo ProductInfo { get; }

		void UpdateActualAmount(EgaisMarkConfirm markConfirm);

		decimal ActualAmount { get; }
	}
}
