/*
 * Country tags for e-invoice handling: Pl, It, Bg and Sp.
 */
namespace Brarovo.CashServer.Services.Data
{
	public enum EInvoiceCountryType
	{
		Pl,
		It,
		Bg,
		Sp
	}
}
