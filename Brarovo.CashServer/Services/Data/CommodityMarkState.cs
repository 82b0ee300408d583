/*
 * Outcomes of the commodity-mark step for an item, from scanned or skipped to declined.
 */
namespace Brarovo.CashServer.Services.Data
{
	public enum CommodityMarkState
	{
		Canceled,
		Scanned,
		Skipped,
		CannotSetMark,
		WeightDish,
		DelayedScan,
		DoneFromCache,
		NotRequired,
		Disabled,
		ReceiptDeclined,
		OrderItemDeclined,
		NotAlcoholMark,
		LowAlcoholMark,
		WriteOut,
		ExtraCashItemRequired
	}
}
