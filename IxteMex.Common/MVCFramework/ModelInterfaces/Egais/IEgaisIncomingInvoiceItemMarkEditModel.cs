/*
 * Declares one mark of an invoice item with its box and confirmation count. It offers Confirm and
 * ClearConfirmation actions.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Egais
{
	public interface IEgaisIncomingInvoiceItemMarkEditModel
	{
		int Num { get; }

		string Box { get; }

		string Mark { get; }

		bool ClearConfirmation();

		void Confirm();

		int ConfirmCount { get; }

		bool Confirmed { get; }
	}
}
