namespace Brarovo.CashServer.Services.Data.Documents
{
	/// <summary>
	/// The numeric values follow declaration order, with Unknown as 0. Add new kinds at the end so
	/// stored numbers keep their meaning.
	/// </summary>
	public enum DocumentType
	{
		Unknown,
		IncomingInventory,
		InternalTransfer,
		OutgoingInvoice,
		Production,
		Sale,
		Writeoff,
		Transformation,
		IncomingReturnedInvoice,
		Inventory,
		/// <summary>A pre-cheque (bill) printed for an order; reprinted without the reprint-bill permission.</summary>
		PreCheque,
		// Members the V10 plug-in API maps (015 V10); numbered after the existing ones.
		ORDER_ADDITION,
		ORDER_WRITEOFF,
		MANUAL_WRITEOFF,
		MONEY_INTAKE,
		CAFE_SETUP_PUTTING,
		CAFE_SETUP_REMOVAL,
		MONEY_OUTCOME,
		INCOMING_INVOICE,
		// Members the V9 plug-in API maps (015 V9); numbered after the existing ones.
		NONE,
		CASH_RECEIPT,
		PRINT_CHECK_RECEIPT,
		WRITEOFF_ACT,
		CHEQUE,
		RETURN_RECEIPT,
		FISCAL_RETURN_RECEIPT,
		FISCAL_PREPAYMENT_RECEIPT,
		FISCAL_PAYMENT_RECEIPT,
		// An order, as 005's PaymentService names it (no payment type is valid for it).
		ORDER
	}
}
