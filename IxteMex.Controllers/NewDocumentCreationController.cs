/*
 * Turns the choices held in a new-document popup model into a document. The constructor hooks two
 * shared events. One handler searches for a target customer among the model's allowed customers.
 * The other validates the selection, asks for permission and an optional credit counteragent, and
 * closes the popup; it then either builds, locks, fills and sends a one-item document for the
 * model's product, or opens an empty new document in the editor. The chosen payment type and
 * stores are remembered at the end, unless the handler returned early.
 */
using System;
using System.Linq;
using Brarovo.Data;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Localization.Resources;
using DocumentType = Brarovo.CashServer.Services.Data.Documents.DocumentType;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер создания документа
    /// </summary>
    sealed class NewDocumentCreationController : PopupController
    {
        /// <summary>
        /// The only source of user selections; every handler reads it at event time.
        /// </summary>
        readonly INewDocumentCreationModel model;

        public NewDocumentCreationController(INewDocumentCreationModel newDocumentCreationModel, IPopup popup)
            : base(popup)
        {
            // Checked before the subscriptions below, so neither handler can run against a null
            // model.
            if (newDocumentCreationModel == null)
            {
                throw new ArgumentNullException(nameof(newDocumentCreationModel));
            }
            model = newDocumentCreationModel;
            
            Events.FormNewDocument += Events_FormNewDocument;
            Events.FindTargetCustomerForNewDocument += Events_FindTargetCustomerForNewDocument;
        }

        void Events_FormNewDocument(object sender, EventArgs eventArgs)
        {
            // Missing selections throw instead of showing a message. A store is required only when
            // its selection mode is FromList, so a null store is accepted under any other mode.
            if (model.SelectedPaymentType == null)
                throw new InvalidOperationException("Payment type not selected");
            if (model.SelectedSourceStore == null && model.SelectedPaymentType.SourceStoreSelectionSettings.SelectionMode == StoreSelectionMode.FromList)
                throw new InvalidOperationException("Source store not selected");
            if (model.SelectedTargetStore == null && model.SelectedPaymentType.DestinationStoreSelectionSettings.SelectionMode == StoreSelectionMode.FromList)
                throw new InvalidOperationException("Target store not selected");

            // A terminal with no point of document creation is rejected before any permission
            // prompt is shown.
            var pointOfDocumentCreation = Controller.Services.Documents.GetPointOfDocumentCreationForLocalTerminal();

            if (pointOfDocumentCreation == null)
            {
                Controller.MessageBox.ShowOk(DocumentsCirculationLocalResources.TerminalNotLinkedToAnyPointOfDocumentCreation,
                                             DocumentsCirculationLocalResources.NewDocumentWindowCaption);
                return;
            }

            var documentType = model.SelectedPaymentType.DocumentType;
            var settings = model.SelectedPaymentType.DocumentTypeSettings;
            // The payment type is validated against its own document type and settings, and is
            // named in the refusal message.
            if (!Controller.Services.Payment.IsValidPaymentType(model.SelectedPaymentType, documentType, settings))
            {
                Controller.MessageBox.ShowOk(string.Format(DocumentsCirculationLocalResources.CannotCreateDocumentUsingInvalidPaymentType, model.SelectedPaymentType.Name),
                                             DocumentsCirculationLocalResources.NewDocumentWindowCaption);
                return;
            }

            // For an outgoing invoice the source store and the store represented by the target
            // customer must not belong to the same department.
            if ((DocumentType.OutgoingInvoice == documentType) && (model.SelectedSourceStore != null))
            {
                var targetCustomer = model.SelectedTargetCustomer;
                var storeForTargetCustomer = Controller.Services.Documents.TryGetStoreByRepresentativeSupplier(targetCustomer);
                if (model.SelectedSourceStore.RefersToSameDepartmentAs(storeForTargetCustomer))
                {
                    var msgText = string.Format(DocumentsCirculationLocalResources.SelectedStoreAndCustomerReferToSameDepartment,
                                                model.SelectedSourceStore.Name, targetCustomer.Name, storeForTargetCustomer.Name);
                    Controller.MessageBox.ShowOk(msgText, DocumentsCirculationLocalResources.NewDocumentWindowCaption);
                    return;
                }
            }

            // ShowCheckPermission returns null when CreateAndEdit rights are not confirmed. Its
            // User becomes the authorizing user, passed separately from Controller.CurrentUser.
            Permission permission = Controller.Services.Documents.GetPermissionFor(documentType, DocumentAction.CreateAndEdit);
            var authDataResult = Controller.MessageBox.ShowCheckPermission(permission);
            if (authDataResult == null) return;

            IUser counteragent = null;
            // Only credit payment types need a counteragent. Cancelling that selection aborts
            // while the popup is still open.
            var creditPaymentType = model.SelectedPaymentType.BasePaymentType as ICreditPaymentType;
            if (creditPaymentType != null)
            {
                var userSelectionResult = Controller.Controllers.GetPaymentInitialization().GetCreditPaymentCounteragent(creditPaymentType);
                if (userSelectionResult == null)
                {
                    return;
                }
                counteragent = userSelectionResult.User;
            }

            // The popup closes only after every check and prompt has passed; later failures return
            // without reopening it.
            ClosePopup();

            // With a product in the model the document is created, filled and sent at once;
            // otherwise the editor is opened.
            if (model.Product != null)
            {
                var paymentType = model.SelectedPaymentType;
                var targetStore = model.SelectedTargetStore;
                var sourceStore = model.SelectedSourceStore;
                var documentBuilder = Controller.Services.Documents.CreateDocument(paymentType, documentType, settings, 
                                                                                   pointOfDocumentCreation, sourceStore, targetStore, 
                                                                                   model.SelectedTargetCustomer, counteragent, Controller.CurrentUser, authDataResult.User);
                if (documentBuilder == null)
                    return;

                // The lock covers filling, the local save and sending, and is released on
                // disposal. A failed lock returns silently and skips the settings save.
                using (var documentLock = documentBuilder.ToDocument().GetNewLock())
                {
                    if (!documentLock.IsSuccessLock)
                        return;

                    var product = model.Product;
                    // A product with no containers is counted in its basic unit, otherwise in an
                    // additional unit; the item itself is still added below with UnitsCalculating
                    // and the raw amount.
                    var inventoryMode = product.Containers.Count == 0 ? InventoryMode.UnitsCalculating : InventoryMode.ContainersCounting;
                    var amount = model.Amount;
                    // Only the Container of this value is used, when the item is filled below.
                    var measurementInfo = new ContainerMeasurementInfo(product.MeasuringUnitContainer, inventoryMode, amount);

                    var document = Controller.ModelFactory.GetDocument(documentLock.Target);

                    try
                    {
                        IStore cookingPlaceStore = null;
                        // The cooking place store is resolved lazily and cached, so it is looked
                        // up at most once even when both stores depend on it. It is taken from the
                        // store of Item1 of the pair returned for the document's restaurant
                        // section.
                        Func<IStore> getCookingPlaceStore = () => cookingPlaceStore ?? (cookingPlaceStore = product.GetCookingPlaceType().GetCookingPlace(document.Section.RestaurantSection, product).Item1.Store);
                        // The model's stores are replaced by the document's own stores, or by the
                        // cooking place store where the document says that type defines them.
                        sourceStore = document.SourceStoreDefinedByCookingPlaceType ? getCookingPlaceStore() : document.SourceStore;
                        targetStore = document.DestinationStoreDefinedByCookingPlaceType ? getCookingPlaceStore() : document.DestinationStore;
                    }
                    catch (CookingPlaceTypeNotConfiguredException)
                    {
                        // A product whose cooking place type is not configured stops the flow with
                        // its name in the error. The document was created but nothing has been
                        // saved yet.
                        Controller.MessageBox.ShowError(string.Format(DocumentsCirculationLocalResources.ProductWithoutCookingPlaceTypeMsgFormat,
                                                                      product.Name));
                        return;
                    }

                    // The last argument tells the item builder whether the source store came from
                    // the cooking place type.
                    var documentItemBuilder = Controller.Services.Documents.CreateDocumentItem(product, 
                                                                                               sourceStore, targetStore, 
                                                                                               pointOfDocumentCreation,
                                                                                               document.SourceStoreDefinedByCookingPlaceType);
                    var documentItem = Controller.ModelFactory.GetDocumentItem(documentItemBuilder);
                    // The item receives the product's measuring unit container with the model's
                    // amount.
                    documentItem.AddContainer(measurementInfo.Container, InventoryMode.UnitsCalculating, amount);
                    document.AddItem(documentItem);
                    // Uses local time, set before the items are written back.
                    documentBuilder.SavedTime = DateTime.Now;
                    // Every item of the document model is saved and written into the builder,
                    // which then produces the document stored below.
                    Controller.Services.Documents.UpdateItems(documentBuilder, document.Items.Select(item => item.Save()));
                    var result = documentBuilder.ToDocument();
                    // Saved locally under the held locks before sending, so a send failure below
                    // leaves this local save in place.
                    result.Save(documentLock.LockedObjects);

                    try
                    {
                        // Sending runs behind a progress bar. The two exceptions caught here show
                        // a message and return, so the creation settings are not remembered.
                        Controller.ViewManager.ExecuteWithProgressBar(() => Controller.Services.Documents.SendToServer(result, authDataResult, documentLock.LockedObjects),
                                                                      DocumentsCirculationLocalResources.SavingDocumentProgressText);
                    }
                    catch (CookingPlaceTypeNotConfiguredException ex)
                    {
                        Controller.MessageBox.ShowError(ex.Message);
                        return;
                    }
                    catch (ExternalPaymentTypeConfigurationException ex)
                    {
                        // An empty message means nothing is shown, but the handler still returns.
                        if (!String.IsNullOrEmpty(ex.Message))
                        {
                            Controller.MessageBox.ShowError(ex.Message);
                        }
                        return;
                    }
                }
            }
            else
            {
                // Without a product the document is opened for manual editing.
                NavigateToDocumentEdit(pointOfDocumentCreation, documentType, settings, counteragent, authDataResult.User);
            }
            // Reached after a successful send, or after NavigateToDocumentEdit returns for any
            // reason, including its own early returns.
            Controller.Services.Config.DocumentSettings.SaveDocumentCreationSettings(model.SelectedPaymentType,
                                                                                      model.SelectedSourceStore, 
                                                                                      model.SelectedTargetStore);
        }

        /// <summary>
        /// Creates a document from the model's selections and opens it in the editor while holding
        /// its lock. For a Transformation document whose destination mode is FromCookingPlaceType,
        /// the target store is resolved from the transformation result product at the point of
        /// creation instead of the model.
        /// </summary>
        private void NavigateToDocumentEdit(IRestaurantSection pointOfDocumentCreation,
                                            DocumentType documentType,
                                            IDocumentTypeSettings settings, 
                                            IUser counteragent, 
                                            IUser authorizedBy)
        {
            IConfigurablePaymentType paymentType = model.SelectedPaymentType;
            IStore targetStore = model.SelectedTargetStore;
            if (documentType == DocumentType.Transformation && paymentType.DestinationStoreSelectionSettings.SelectionMode == StoreSelectionMode.FromCookingPlaceType)
            {
                // Assumes Transformation documents carry ITransformationDocumentTypeSettings; any
                // other settings type would throw InvalidCastException here.
                var transformationResult = ((ITransformationDocumentTypeSettings) settings).TransformationResult;
                try
                {
                    targetStore = transformationResult.GetCookingPlaceType().GetCookingPlace(pointOfDocumentCreation, transformationResult).Item1.Store;
                }
                catch (CookingPlaceTypeNotConfiguredException)
                {
                    // The message names both the payment type and the result product. No document
                    // has been created at this point.
                    Controller.MessageBox.ShowError(string.Format(DocumentsCirculationLocalResources.TransformationResultProductWithoutCookingPlaceTypeMsgFormat
                                                                  , paymentType.Name, transformationResult.Name));
                    return;
                }
            }
            var documentBuilder = Controller.Services.Documents.CreateDocument(paymentType, documentType, settings, pointOfDocumentCreation,
                                                                               model.SelectedSourceStore, targetStore, model.SelectedTargetCustomer,
                                                                               counteragent, Controller.CurrentUser, authorizedBy);
            // A null builder aborts without a message.
            if (documentBuilder == null)
                return;

            using (var documentLock = documentBuilder.ToDocument().GetNewLock())
            {
                if (!documentLock.IsSuccessLock)
                    return;

                // The editor is opened inside the using block, so the lock is released only after
                // this call returns.
                Controller.ViewManager.NavigateToDocumentEdit(Controller.ModelFactory.GetDocument(documentLock.Target), false, documentLock.LockedObjects);
            }
        }

        private void Events_FindTargetCustomerForNewDocument(object sender, EventArgs eventArgs)
        {
            // The search is limited to users in the model's TargetCustomers. A null result, such
            // as a cancelled search, leaves the current selection unchanged.
            var userSelectionResult = Controller.Controllers.GetUserOperation().SearchUser(user => model.TargetCustomers.Contains(user),
                                                                                          DocumentsCirculationLocalResources.TargetCustomerSearchTitle);
            if (userSelectionResult != null)
                model.SelectedTargetCustomer = userSelectionResult.User;
        }
    }
}
