/*
 * Drives the screen for one processed document: it reprints the document on request and, for
 * pre-cheque documents only, expands or collapses the selected item when an item is clicked. The
 * constructor attaches both handlers to the shared Events and watches the order documents
 * collection. After any removal or reset that leaves this document absent, the view navigates
 * back. The subscription is registered through AddDisposable.
 */
using System;
using System.Collections.Specialized;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Controllers.Core;
using IxteMex.Common.Eco.DocumentsTools;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Controllers
{
    internal sealed class ProcessedDocumentController: Controller
    {
        private readonly IDocumentModel document;

        public ProcessedDocumentController(IDocumentModel documentModel)
        {
            document = documentModel;

            Events.DocumentItemClick += OnItemClicked;
            Events.DocumentRepeatPrint += OnRepeatPrint;

            // Only Remove and Reset can drop the document, so other collection changes are
            // filtered out before the membership check.
            AddDisposable(ModelFactory.AllOrders.Documents.CreateObservableForCollectionChanged().
                Where(e => e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset).
                Where(_ => !ModelFactory.AllOrders.HasDocument(documentModel.Document)).
                Subscribe(_ => ViewManager.NavigateBackSafe()));
        }

        private void OnRepeatPrint(object sender, RoutedEventArgs e)
        {
            // Both checks and the print run while holding the document lock; if the lock cannot be
            // taken, the request is ignored.
            using (var lockHolder = document.GetNewLock())
            {
                if (!lockHolder.IsSuccessLock)
                    return;

                // Pre-cheques reprint freely; any other type needs the reprint permission check to
                // return non-null.
                if (document.Document.DocumentType != Brarovo.CashServer.Services.Data.Documents.DocumentType.PreCheque && MessageBox.ShowCheckPermission(Brarovo.Data.Permission.CAN_PRINT_BILL_AGAIN, true) == null)
                    return;

                Services.Documents.Print(document.Document);
            }
        }

        private void OnItemClicked(object sender, ModelEventArgs<IDocumentTreeItemModel> e)
        {
            if (document.Document.DocumentType != Brarovo.CashServer.Services.Data.Documents.DocumentType.PreCheque)
            {
                return;
            }

            // The click is acted on through the model's SelectedItem, not through the event
            // argument, and only when that item is a document item.
            var documentModel = document.SelectedItem as IDocumentItemModel;
            if (documentModel == null)
            {
                return;
            }

            documentModel.IsExpanded = !documentModel.IsExpanded;
        }
    }
}
