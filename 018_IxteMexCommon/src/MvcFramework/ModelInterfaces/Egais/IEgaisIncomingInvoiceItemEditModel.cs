/*
 * Declares the contract for editing one line of an incoming EGAIS invoice: product name, capacity,
 * invoiced Amount, its marks, the mark confirmation it belongs to, and a product filter.
 * UpdateActualAmount feeds ActualAmount, ConfirmedMarksCount counts confirmed marks, and
 * MarkConfirmText with MarkConfirmMessageType hold a settable message.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Egais
{
	public interface IEgaisIncomingInvoiceItemEditModel
	{
		ObservableCollectionEx<IEgaisIncomingInvoiceItemMarkEditModel> Marks { get; }

		string EgaisProductFullName { get; }

		decimal? Capacity { get; }

		decimal Amount { get; }

		EgaisMarkConfirm MarkConfirm { get; }

		EgaisMarkConfirmItem MarkConfirmItem { get; }

		IProductTreeFilter Filter { get; }

		/// <summary>
		/// Calling SetDirty() without an argument passes true.
		/// </summary>
		void SetDirty(bool dirty = true);

		void UpdateActualAmount(decimal actualAmount);

		decimal ActualAmount { get; }

		int ConfirmedMarksCount { get; }

		string MarkConfirmText { get; set; }

		MessageType MarkConfirmMessageType { get; set; }

		bool IsDirty { get; }

		bool ProgressBarVisible { get; set; }
	}
}
