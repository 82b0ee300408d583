namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// How much buyer data an e-invoice carries: none, the tax id only, or full details.
	/// </summary>
	public enum EInvoiceType
	{
		None,
		OnlyTaxId,
		Full,
	}
}
