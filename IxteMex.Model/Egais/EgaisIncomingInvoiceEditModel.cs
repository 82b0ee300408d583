/*
 * Builds the editable view of one incoming EGAIS invoice together with the mark-confirm document
 * that belongs to it. The constructor copies the invoice header into read-only fields and wraps
 * each invoice line in an item model that reads its actual amount from the current mark confirm. A
 * shared search algorithm drives a filtered view over those item models. Setting SearchString
 * refilters that view through the dependency-property callback. UpdateMarkConfirm swaps in a new
 * mark confirm and pushes it to every item model.
 */
namespace IxteMex.Model.Egais
{
    using System;
    using System.Linq;
    using System.Globalization;
    using System.Windows;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;

    using Brarovo.Common.Extensions;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Core;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.Data;
    using Brarovo.Framework;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.ObjectPaths;
    using Brarovo.Framework.Common.Search;
    using Brarovo.Framework.Data;
    using IxteMex.Localization.Resources;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais;
    using IxteMex.Common.Ui.Core.Collections;
    using IxteMex.Common.Ui.MvcFramework;

    internal sealed class EgaisIncomingInvoiceEditModel:
        DisposableModelBase<EgaisIncomingInvoiceEditModel>,
        IEgaisIncomingInvoiceEditModel
    {
        private readonly Guid id;
        private readonly string egaisDocumentNumber;
        private readonly DateTime egaisCreationDate;
        private readonly string supplier;
        private readonly IEgaisInvoiceStatusInfo egaisInvoiceStatusInfo;
        private EgaisMarkConfirm markConfirm;
        private readonly ObservableCollectionEx<IEgaisIncomingInvoiceItemInfoModel> invoiceItems;
        private readonly StringSearchCollection<IEgaisIncomingInvoiceItemInfoModel> filteredInvoiceItems; 

        public Guid Id => id;

        public string SearchString
        {
            get { return (string)GetValue(SearchStringProperty); }
            set { SetValue(SearchStringProperty, value); }
        }

        public IReadOnlyObservableCollection<IEgaisIncomingInvoiceItemInfoModel> FilteredInvoiceItems => filteredInvoiceItems;

        public EgaisIncomingInvoiceEditModel(EgaisIncomingInvoice invoice, EgaisMarkConfirm markConfirm)
        {
            if (invoice == null)
                throw new ArgumentNullException(nameof(invoice));
            if (markConfirm == null)
                throw new ArgumentNullException(nameof(markConfirm));
            // The two documents must describe the same invoice, since item models read confirmed
            // amounts from markConfirm; a mismatch fails here before any state is built.
            if (invoice.Id != markConfirm.EgaisInvoiceId)
                throw new InvalidOperationException($"Egais mark confirm document belongs to another incoming invoice: invoice {invoice.Id}, mark confirm {markConfirm.EgaisInvoiceId}.");

            id = invoice.Id;
            egaisDocumentNumber = invoice.WbNumber;
            egaisCreationDate = invoice.WbDate.GetValueOrFakeDefault();
            // supplier stays null when the invoice has no supplier or when TryGet finds no
            // matching user.
            if (invoice.Supplier != null)
                supplier = Services.ServerEntities.TryGet<IUser>(invoice.Supplier.Id)?.Name;
            this.egaisInvoiceStatusInfo = new EgaisInvoiceStatusInfo(invoice);
            // Must run before the item models are built, because the Select below passes the
            // MarkConfirm property, which reads this field.
            this.markConfirm = markConfirm;
            invoiceItems = new ObservableCollectionEx<IEgaisIncomingInvoiceItemInfoModel>(
                invoice.Items
                    .Cast<EgaisIncomingInvoiceItem>()
                    .Select(item => new EgaisIncomingInvoiceItemInfoModel(item, MarkConfirm)));

            // AddDisposable ties the filtered view to this model, so the view is released together
            // with the model.
            filteredInvoiceItems = AddDisposable(StringSearchCollection<IEgaisIncomingInvoiceItemInfoModel>.Create(invoiceItems, searchAlgorithm));
        }

        /// <summary>
        /// Static and frozen, so one instance serves every edit model; each item is matched on its
        /// number, BRegId, product name, capacity, amount and actual amount as text.
        /// </summary>
        private static readonly SearchAlgorithm<IEgaisIncomingInvoiceItemInfoModel> searchAlgorithm =
            new SearchAlgorithm<IEgaisIncomingInvoiceItemInfoModel>()
                .AddProperty(invoice => invoice.Num.ToString())
                .AddProperty(invoice => invoice.BRegId)
                .AddProperty(invoice => invoice.EgaisProductFullName)
                .AddProperty(invoice => invoice.Capacity == null ? EgaisLocalResources.NotPacked : invoice.Capacity.ToString())
                .AddProperty(invoice => invoice.Amount.ToString(CultureInfo.CurrentUICulture))
                .AddProperty(invoice => invoice.ActualAmount.ToString(CultureInfo.CurrentUICulture))
                .Freeze()
            ;

        private void SearchStringChanged()
        {
            filteredInvoiceItems.SetSearchString(SearchString);
        }

        public string EgaisDocumentNumber => egaisDocumentNumber;

        public DateTime EgaisCreationDate => egaisCreationDate;

        public string Supplier => supplier;

        public IEgaisInvoiceStatusInfo EgaisInvoiceStatusInfo => egaisInvoiceStatusInfo;

        public EgaisMarkConfirm MarkConfirm => markConfirm;

        /// <summary>
        /// Returns a copy made by DeepClone with the current Id, leaving the held markConfirm in
        /// place; UpdateMarkConfirm is the only method here that replaces it.
        /// </summary>
        public EgaisMarkConfirm GetMarkConfirmBuilder()
        {
            return MarkConfirm.DeepClone(MarkConfirm.Id);
        }

        public void UpdateMarkConfirm(EgaisMarkConfirm egaisMarkConfirm)
        {
            if (egaisMarkConfirm == null)
                throw new ArgumentNullException(nameof(egaisMarkConfirm));
            markConfirm = egaisMarkConfirm;
            // Each existing item model recalculates its actual amount from the new document; the
            // item collection itself is not rebuilt.
            invoiceItems.ForEach(item => item.UpdateActualAmount(MarkConfirm));
        }

        /// <summary>
        /// The default is string.Empty, and every change runs SearchStringChanged_UpdateCache,
        /// which forwards the new text to the filtered view.
        /// </summary>
        public static readonly DependencyProperty SearchStringProperty = Register((EgaisIncomingInvoiceEditModel o) => o.SearchString, string.Empty, SearchStringChanged_UpdateCache);
        private static void SearchStringChanged_UpdateCache(EgaisIncomingInvoiceEditModel self, DpChangedEventArgs<string> e) => self.SearchStringChanged();
    }
}
