/*
 * Lists the confirmation states of invoice items: new, confirmed, or confirmed with changes.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Egais
{
	public enum EgaisInvoiceItemsConfirmStatus
	{
		New,
		Confirmed,
		ConfirmedWithChanges
	}
}
