/*
 * Declares the status details of an EGAIS invoice exchange. Each text field is paired with a Has
 * flag, two result statuses cover the ticket act data, and HasProblem gives one overall flag.
 */
using Brarovo.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Egais
{
	public interface IEgaisInvoiceStatusInfo
	{
		string SentErrorMessage { get; }

		string EgaisConfirmData { get; }

		string TicketActReceiveData { get; }

		EgaisResultStatus TicketActReveiceDataStatus { get; }

		string SupplierConfirmData { get; }

		string TicketActProcessData { get; }

		EgaisResultStatus TicketActProcessDataStatus { get; }

		bool HasSentErrorMessage { get; }

		bool HasEgaisConfirmData { get; }

		bool HasTicketActReceiveData { get; }

		bool HasSupplierConfirmData { get; }

		bool HasTicketActProcessData { get; }

		bool HasProblem { get; }
	}
}
