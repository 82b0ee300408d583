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
		// The e-invoice kinds by payment that API V10 plug-ins name (IxteMex.Api.Data.Device.Tasks.EInvoiceType).
		CashlessOrCredit,
		BothCashAndCashless,
		Cash,
		// The e-invoice print forms 005's CashRegisterService names (a coupon cheque when one is asked for, else an invoice).
		Coupon,
		Invoice,
		// The e-invoice kinds by country that API V9 plug-ins name (its EInvoiceType).
		UA = 8,
		TR = 9,
		PL = 10,
		// The e-invoice states that API V8 plug-ins name (its EInvoiceType) and no member above stands for.
		ENotConnected = 11,
		ESent = 12,
		EReceived = 13,
	}
}
