/*
 * Read-only status view of an invoice: five text fields, each paired with a Has flag, two of which
 * also carry an EgaisResultStatus, plus an overall HasProblem flag.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais
{
    using Brarovo.Data;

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
