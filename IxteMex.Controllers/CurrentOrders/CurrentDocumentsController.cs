/*
 * Drives the documents screen: it switches to the other order lists, opens or deletes a clicked
 * document and starts new ones. In delete mode a click removes the document after a lock and a
 * confirmation. Otherwise it opens a read-only processed view for documents already sent to the
 * server, or the editor for the rest.
 */
using System;
using System.Windows;
using log4net;
using Brarovo.Data;
using IxteMex.Common.Ui;
using IxteMex.Controllers.Core;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Localization.Resources;
using OrderServiceTypes = Brarovo.CashServer.Services.Data.OrderServiceTypes;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Controllers.CurrentOrders
{
    sealed class CurrentDocumentsController : BaseCurrentOrdersController
    {
        /// <summary>
        /// The documents model, whose DeleteMode decides what a click does.
        /// </summary>
        readonly ICurrentDocumentsModel model;

        public CurrentDocumentsController(ICurrentDocumentsModel model) : base(model)
        {
            this.model = model;

            Common.Ui.MvcFramework.Events.SwitchToClosedOrders += SwitchToClosedOrders;
            Common.Ui.MvcFramework.Events.SwitchToOpenOrders += SwitchToOpenOrders;
            Common.Ui.MvcFramework.Events.SwitchToPreliminaryOrders += SwitchToPreliminaryOrders;
            Common.Ui.MvcFramework.Events.DocumentClick += DocumentClick;
            Common.Ui.MvcFramework.Events.CreateNewDocument += CreateNewDocument;
        }

        private void DocumentClick(object sender, ModelEventArgs<IDocumentInfoModel> e)
        {
            var document = e.Model;
            if (document == null)
                throw new ArgumentException("Model is null.");

            if (model.DeleteMode)
            {
                // Documents already sent to the server cannot be deleted; the user is told and
                // nothing else happens.
                if (document.Document.IsSentToServer)
                {
                    MessageBox.ShowOk(DocumentsCirculationLocalResources.CannotDeleteSentToServerDocumentMessageText, DocumentsCirculationLocalResources.DeleteDocumentMessageTitle);
                    return;
                }
                // The lock is held through confirmation and deletion, its locked objects go to
                // Delete, and the using block releases it on every exit, including cancel.
                using (var lockholder = document.Document.GetNewLock())
                {
                    // A failed lock returns silently without a message.
                    if (!lockholder.IsSuccessLock)
                        return;
                    var confirmMessage = string.Format(DocumentsCirculationLocalResources.ConfirmDocumentDeletionMessageFormat, document.Document.Number);
                    if (!MessageBox.ShowOkCancel(confirmMessage, DocumentsCirculationLocalResources.DeleteDocumentMessageTitle))
                        return;

                    Services.FrontEntities.Delete(document.Document, lockholder.LockedObjects);
                }
            }
            else
            {
                if (document.Document.IsSentToServer)
                {
                    ViewManager.NavigateToProcessedDocument(document.Document);
                    return;
                }
                // Unsent documents open in the editor with an empty locked-objects token.
                ViewManager.NavigateToDocumentEdit(ModelFactory.GetDocument(document.Document), true, LockedObjectsTokenExtensions.Empty);
            }
        }

        private void CreateNewDocument(object sender, RoutedEventArgs e)
        {
            // Delete mode is switched off first, so clicks after creation open documents instead
            // of deleting them.
            model.DeleteMode = false;
            Controllers.GetDocumentOperations().TryCreateNewDocument();
        }
    }
}
