/*
 * Paper layout for delivery invoices: roll, A4, or the default.
 */
namespace Brarovo.CashServer.Services.Data
{
	public enum DeliveryInvoiceFormat
	{
		Roll,
		A4,
		Default
	}
}
