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
		PreCheque
	}
}
