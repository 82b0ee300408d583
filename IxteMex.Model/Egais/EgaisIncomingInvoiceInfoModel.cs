/*
 * Produces an immutable summary of one incoming EGAIS invoice for list display and action logging.
 * The constructor copies header fields, resolves the supplier's name through the server entity
 * cache, and derives ItemsConfirmStatus by comparing invoice lines with an optional mark-confirm
 * document. ToActionLogString formats the result and also serves as the debugger display.
 */
namespace IxteMex.Model.Egais
{
    using System;
    using System.Linq;
    
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.Common.Extensions;
    using Brarovo.Data;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais;

    /// <summary>
    /// The debugger shows the ToActionLogString result instead of the type name.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{" + nameof(ToActionLogString) + "()}")]
    public sealed class EgaisIncomingInvoiceInfoModel: IEgaisIncomingInvoiceInfoModel
    {
        public EgaisIncomingInvoiceInfoModel(EgaisIncomingInvoice invoice, EgaisMarkConfirm markConfirm)
        {
            if (invoice == null)
                throw new ArgumentNullException(nameof(invoice));
            // Unlike the edit model, a null markConfirm is allowed here and yields the New status;
            // the id check runs only when a mark confirm is given.
            if (markConfirm != null && invoice.Id != markConfirm.EgaisInvoiceId)
                throw new InvalidOperationException($"Egais mark confirm document belongs to another incoming invoice: invoice {invoice.Id}, mark confirm {markConfirm.EgaisInvoiceId}.");

            Id = invoice.Id;
            EgaisDocumentNumber = invoice.WbNumber;
            EgaisCreationDate = invoice.WbDate.GetValueOrFakeDefault();
            // Supplier stays null if the invoice has none or the user lookup returns null.
            if (invoice.Supplier != null)
                Supplier = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(invoice.Supplier.Id)?.Name;
            Status = invoice.Status;
            ItemsConfirmStatus = CalculateItemsConfirmStatus(invoice, markConfirm);
        }

        /// <summary>
        /// No mark confirm means New; otherwise ConfirmedWithChanges if any item matched by Num has an
        /// actual amount that differs from the invoice amount, and Confirmed otherwise.
        /// </summary>
        private static EgaisInvoiceItemsConfirmStatus CalculateItemsConfirmStatus(EgaisIncomingInvoice invoice, EgaisMarkConfirm markConfirm)
        {
            if (invoice == null)
                throw new ArgumentNullException(nameof(invoice));
            if (markConfirm == null)
                return EgaisInvoiceItemsConfirmStatus.New;
            // Cast throws InvalidCastException if any item is not an EgaisIncomingInvoiceItem.
            var invoiceItems = invoice.Items.Cast<EgaisIncomingInvoiceItem>().ToList();
            var confirmItems = markConfirm.Items.Cast<EgaisMarkConfirmItem>().ToList();
            // This is an inner join, so items present on only one side are ignored, and an empty
            // confirm list yields Confirmed; duplicate Num values are compared pairwise.
            bool hasProblem = invoiceItems.Join(confirmItems, invoiceItem => invoiceItem.Num, confirmItem => confirmItem.Num,
                (invoiceItem, confirmItem) => new { invoiceItem, confirmItem }
            ).Any(x => x.confirmItem.ActualAmount != x.invoiceItem.Amount);
            if (hasProblem)
                return EgaisInvoiceItemsConfirmStatus.ConfirmedWithChanges;
            return EgaisInvoiceItemsConfirmStatus.Confirmed;
        }

        public Guid Id { get; }

        public string EgaisDocumentNumber { get; }

        public DateTime EgaisCreationDate { get; }

        public string Supplier { get; }

        public EgaisIncomingInvoiceStatus Status { get; }

        public EgaisInvoiceItemsConfirmStatus ItemsConfirmStatus { get; }

        public string ToActionLogString()
        {
            // Status and ItemsConfirmStatus appear together, separated by a slash.
            return $"{EgaisDocumentNumber}, id={Id}, supplier={Supplier}, status={Status}/{ItemsConfirmStatus}";
        }
    }
}
