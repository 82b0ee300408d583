/*
 * Source of Razor template code for printed cheques, stickers and documents, with one string
 * property per form. GetEngineVersion takes a RazorChequeType, so the engine version is chosen by
 * cheque type rather than by template property.
 */
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Интерфейс для получения кода Razor-шаблонов чеков
	/// </summary>
	public interface IRazorTemplates
	{
		string BillCheque { get; }

		string CashMemoCheque { get; }

		string CookingCompleteCheque { get; }

		string DeliveryBillCheque { get; }

		string DeliverySticker { get; }

		string DeliveryStickerForRegularOrder { get; }

		string CookingCompleteSticker { get; }

		string BraratroCard { get; }

		string BraratroCardShort { get; }

		string PastOrderCashMemoCheque { get; }

		string PayInOut { get; }

		string PrepayCheque { get; }

		string PriceTicket { get; }

		string ReceiptCheque { get; }

		string ServiceCheque { get; }

		string TablesReserve { get; }

		string BanquetPreliminaryCheque { get; }

		string CourierRouteList { get; }

		string VatInvoice { get; }

		string CashRegisterChequeAddition { get; }

		string CashRegisterCorrectionChequeAddition { get; }

		int GetEngineVersion(RazorChequeType checkType);
	}
}
