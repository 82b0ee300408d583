/*
 * Gates the new-document popup behind two checks, shared by a plain entry point and a
 * shelf-manager one carrying a product and amount. Each requires a configurable payment type, then
 * a point of document creation linked to the local terminal. A failed check shows an OK message
 * under the new-document caption and returns without opening anything.
 */
using System.Linq;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Controllers
{
    internal sealed class DocumentOperationsController : OperationsController, IDocumentOperationsController
    {
        public void TryCreateNewDocument()
        {
            // Payment types are checked first, so when both checks fail only the payment-type
            // message is shown.
            if (!Services.Payment.GetConfigurablePaymentTypes().Any())
            {
                MessageBox.ShowOk(DocumentsCirculationLocalResources.NoDocumentPaymentTypes, DocumentsCirculationLocalResources.NewDocumentWindowCaption);
                return;
            }

            if (Services.Documents.GetPointOfDocumentCreationForLocalTerminal() == null)
            {
                MessageBox.ShowOk(DocumentsCirculationLocalResources.TerminalNotLinkedToAnyPointOfDocumentCreation, DocumentsCirculationLocalResources.NewDocumentWindowCaption);
                return;
            }

            ViewManager.ShowNewDocumentPopup();
        }

        public void TryCreateNewDocumentFromShelfManager(IProduct product, decimal amount)
        {
            if (!Services.Payment.GetConfigurablePaymentTypes().Any())
            {
                MessageBox.ShowOk(DocumentsCirculationLocalResources.NoDocumentPaymentTypes, DocumentsCirculationLocalResources.NewDocumentWindowCaption);
                return;
            }

            if (Services.Documents.GetPointOfDocumentCreationForLocalTerminal() == null)
            {
                MessageBox.ShowOk(DocumentsCirculationLocalResources.TerminalNotLinkedToAnyPointOfDocumentCreation, DocumentsCirculationLocalResources.NewDocumentWindowCaption);
                return;
            }

            // Product and amount are not validated here and are handed to the view manager as
            // received.
            ViewManager.ShowNewDocumentPopupFromShelfManager(product, amount);
        }
    }
}
