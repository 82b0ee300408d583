/*
 * Drives the page for creating or editing a stock document: input events and scanned barcodes
 * arrive in the constructor, pass through CurrentState to a selection-mode object, and then go to
 * a per-document-type operations controller that changes the document model. SelectionModeBase
 * resolves stores, validates the product and suppresses further product selections while a popup
 * is open. Inventory documents get container-level editing; every other type gets one container
 * per item with barcode or price-ticket printing. Save, send-to-server, cancel, lock and
 * navigation handlers build the entity through one shared document builder and ask whether to save
 * unsaved changes before leaving.
 */
namespace IxteMex.Controllers
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Windows;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using BarcodeContainer = Brarovo.CashServer.Services.Data.BarcodeContainer;
    using Brarovo.CashServer.Services.Data.Documents;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.EntityBuilders.Documents;
    using Brarovo.CashServer.Services.Exceptions;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;
    using IxteMex.Common.MessageBox;
    using IxteMex.Common.Ui.MvcFramework;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
    using IxteMex.Controllers.Core;
    using Brarovo.Framework.Common;
    using IxteMex.Localization.Resources;
    using Brarovo.Telemetry;
    using DocumentType = Brarovo.CashServer.Services.Data.Documents.DocumentType;

    /// <summary>
    /// Контроллер страницы редактирования или создания документа.
    /// </summary>
    [SuppressMessage("ReSharper", "IdentifierTypo")]
    internal sealed class DocumentEditController : ControllerWithLocks
    {
        #region Nested Types

        /// <summary>
        /// docs
        /// </summary>
        private sealed class CommonDocumentOperationsController : IDocumentSpecificOperationsController
        {
            /// <summary>
            /// docs
            /// </summary>
            public void AmountEdit(IDocumentModel documentModel)
            {
                // Assumes the selected row is an item model with exactly one container; the cast
                // and Single() throw otherwise.
                var selectedContainer = GetSelectedContainerModel(documentModel);

                // Products sold by weight get the print-barcode path. The popup's third argument
                // is true only while no barcode has been printed for the item.
                if (selectedContainer.Parent.Product.UseBalanceForSell)
                {
                    var editResult = Controller.ViewManager.ShowAmountEditPopup(
                        selectedContainer.Parent.Product,
                        selectedContainer.ContainerAmount,
                        !selectedContainer.Parent.BarcodePrinted);

                    // A null result means the popup was dismissed, so the amount stays unchanged
                    // and the document is not touched.
                    if (editResult == null)
                    {
                        return;
                    }

                    // First is the entered amount and Second is the print request. A barcode is
                    // printed only for a positive amount, so entering 0 with printing requested
                    // just stores 0.
                    selectedContainer.ContainerAmount = editResult.Value.First;

                    if (editResult.Value.Second)
                    {
                        if (editResult.Value.First > decimal.Zero)
                            PrintBarcode(selectedContainer);
                    }
                }
                else
                {
                    // Products not sold by weight always get true as the third popup argument, and
                    // a print request goes straight to a price ticket without the barcode validity
                    // check.
                    var editResult = Controller.ViewManager.ShowAmountEditPopup(
                        selectedContainer.Parent.Product,
                        selectedContainer.ContainerAmount,
                        true);

                    if (editResult == null)
                    {
                        return;
                    }

                    selectedContainer.ContainerAmount = editResult.Value.First;

                    if (editResult.Value.Second)
                    {
                        // Prints using the container's Amount rather than the ContainerAmount that
                        // was just assigned.
                        Controller.PrintManager.PrintPriceTicket(selectedContainer.Parent.Product, selectedContainer.Amount);
                    }
                }

                // Touch runs only after a confirmed edit; both cancel branches return before
                // reaching it.
                documentModel.Touch();
            }

            /// <summary>
            /// docs
            /// </summary>
            public void SizeEdit(IDocumentModel documentModel)
            {
                SizeEditImpl(documentModel);
            }

            /// <summary>
            /// docs
            /// </summary>
            public void AmountIncrease(IDocumentModel documentModel)
            {
                var selectedContainer = GetSelectedContainerModel(documentModel);
                // Keeps the amount at or below 999.999. For example, 999.5 + 1 = 1000.5 exceeds
                // the limit and throws, while 998.999 + 1 = 999.999 is accepted.
                if (selectedContainer.ContainerAmount + decimal.One > 999.999M)
                {
                    throw new InvalidOperationException("Cannot increase amount, because the operation result would be out of range.");
                }

                selectedContainer.ContainerAmount++;
                documentModel.Touch();
            }

            /// <summary>
            /// docs
            /// </summary>
            public void AmountDecrease(IDocumentModel documentModel)
            {
                var selectedContainer = GetSelectedContainerModel(documentModel);
                // Keeps the amount at or above 0.001. For example, 1.0 - 1 = 0 is rejected, while
                // 1.5 - 1 = 0.5 is allowed.
                if (selectedContainer.ContainerAmount - decimal.One < 0.001M)
                {
                    throw new InvalidOperationException("Cannot decrease amount, because the operation result would be out of range.");
                }

                selectedContainer.ContainerAmount--;
                documentModel.Touch();
            }

            /// <summary>
            /// docs
            /// </summary>
            public void TrySelectItemAmountAndAddDocumentItem(
                IDocumentModel documentModel,
                IProduct product,
                IStore sourceStore,
                IStore destinationStore,
                ContainerMeasurementInfo measurementInfo,
                bool hasBarcodeWithWeight)
            {
                // The item entity is created before any popup, so cancelling the amount or size
                // popup returns without adding it to the document.
                var documentItem = Controller.Services.Documents.CreateDocumentItem(
                    product, sourceStore, destinationStore, documentModel.Section.RestaurantSection, documentModel.SourceStoreDefinedByCookingPlaceType);
                var amount = measurementInfo.Amount;

                var needPrintBarcode = false;
                var barcodePrinted = false;
                if (product.UseBalanceForSell)
                {
                    // A weight barcode already carries the amount, so the popup is skipped and the
                    // item is marked as having its barcode printed. Products not sold by weight
                    // skip the popup entirely and keep measurementInfo.Amount.
                    if (!hasBarcodeWithWeight)
                    {
                        var editResult = Controller.ViewManager.ShowAmountEditPopup(product, amount, true);
                        
                        if (editResult == null)
                        {
                            return;
                        }

                        amount = editResult.Value.First;
                        needPrintBarcode = editResult.Value.Second && amount > decimal.Zero;
                    }
                    else
                    {
                        barcodePrinted = true;
                    }
                }

                // Size selection comes after the amount popup. An empty result means the user
                // cancelled, or the scale has no usable sizes, and nothing is added.
                var maybeSize = TrySelectProductSizeToDocumentModel(product);
                if (maybeSize.IsEmpty)
                {
                    return;
                }

                var documentItemModel = Controller.ModelFactory.GetDocumentItem(documentItem);
                documentItemModel.BarcodePrinted = barcodePrinted;
                documentItemModel.ProductSize = maybeSize.Value;

                // Every item in this controller gets one UnitsCalculating container, whatever mode
                // measurementInfo carries. The container is added and the item attached to the
                // document before printing, because PrintBarcode reads the item through the
                // container's Parent.
                var documentItemContainerModel = documentItemModel.AddContainer(measurementInfo.Container, InventoryMode.UnitsCalculating, amount);
                documentModel.AddItem(documentItemModel);
                if (needPrintBarcode)
                {
                    PrintBarcode(documentItemContainerModel);
                }

                documentModel.Touch();
            }

            /// <summary>
            /// docs
            /// </summary>
            public void DeleteItem(IDocumentModel documentModel)
            {
                // Throws when no item is selected, because this controller only supports
                // whole-item selection.
                var selectedItem = (IDocumentItemModel)documentModel.SelectedItem;
                if (selectedItem == null)
                {
                    throw new InvalidOperationException("Nothing to delete: no one item is selected.");
                }

                documentModel.RemoveItem(selectedItem);
                documentModel.Touch();
            }

            /// <summary>
            /// docs
            /// </summary>
            public void ItemClicked(IDocumentModel documentModel)
            {
                // Nothing to do here.
            }

            /// <summary>
            /// docs
            /// </summary>
            private IDocumentItemContainerModel GetSelectedContainerModel(IDocumentModel documentModel)
            {
                // Single() enforces the one-container-per-item rule of non-inventory documents; it
                // throws if the item has zero or several containers.
                return ((IDocumentItemModel)documentModel.SelectedItem).Containers.Single();
            }

            /// <summary>
            /// docs
            /// </summary>
            private static void PrintBarcode(IDocumentItemContainerModel containerModel)
            {
                var item = containerModel.Parent;
                // Products not valid for a barcode only produce an error message. The item's
                // BarcodePrinted flag then stays unchanged, so the next amount edit offers
                // printing again.
                if (!item.Product.IsValidForBarcode)
                {
                    Controller.MessageBox.ShowError(OrderScreenLocalResources.BarcodeDishNumberWarning);
                    return;
                }

                Controller.PrintManager.PrintPriceTicket(item.Product, containerModel.Amount);
                if (!item.BarcodePrinted)
                {
                    item.BarcodePrinted = true;
                }
            }
        }

        /// <summary>
        /// docs
        /// </summary>
        private sealed class InventoryDocumentOperationsController : IDocumentSpecificOperationsController
        {
            /// <summary>
            /// docs
            /// </summary>
            public void AmountEdit(IDocumentModel documentModel)
            {
                // For inventory the selection must be a container row; GetSelectedContainerModel
                // throws when a whole item is selected.
                var selectedContainer = GetSelectedContainerModel(documentModel);
                // The popup is seeded with the container's current container, mode and amount, and
                // all three are replaced together when the user confirms.
                var popupResult = Controller.ViewManager.ShowInventoryItemAmountEditPopup(
                    selectedContainer.Parent.Product, new ContainerMeasurementInfo(selectedContainer.Container, selectedContainer.ContainerType, selectedContainer.ContainerAmount));
                if (popupResult == null)
                {
                    return;
                }

                selectedContainer.ContainerAmount = popupResult.Amount;
                selectedContainer.ContainerType = popupResult.Mode;
                selectedContainer.Container = popupResult.Container;
                documentModel.Touch();
            }

            /// <summary>
            /// docs
            /// </summary>
            public void SizeEdit(IDocumentModel documentModel)
            {
                SizeEditImpl(documentModel);
            }

            /// <summary>
            /// docs
            /// </summary>
            public void AmountIncrease(IDocumentModel documentModel)
            {
                // No range check is done here, unlike the common controller, so the amount moves
                // by exactly one in either direction.
                var selectedContainer = GetSelectedContainerModel(documentModel);
                selectedContainer.ContainerAmount++;
                documentModel.Touch();
            }

            /// <summary>
            /// docs
            /// </summary>
            public void AmountDecrease(IDocumentModel documentModel)
            {
                var selectedContainer = GetSelectedContainerModel(documentModel);
                selectedContainer.ContainerAmount--;
                documentModel.Touch();
            }

            /// <summary>
            /// docs
            /// </summary>
            public void TrySelectItemAmountAndAddDocumentItem(
                IDocumentModel documentModel,
                IProduct product,
                IStore sourceStore,
                IStore destinationStore,
                ContainerMeasurementInfo measurementInfo,
                bool hasBarcodeWithWeight)
            {
                IProductSize desiredProductSize;
                // Size comes first because it decides whether the product merges into an existing
                // row. A cancelled size choice adds nothing.
                if (!TrySelectProductSize(product, out desiredProductSize))
                {
                    return;
                }

                // Items are matched on both product and size, so the same product in two sizes
                // stays as two rows. SingleOrDefault throws if the document already holds two
                // matching rows.
                var existingItemModel = documentModel.Items.SingleOrDefault(item => item.Product == product && item.ProductSize == desiredProductSize);
                if (existingItemModel != null)
                {
                    // A repeated product gets a new container on the existing row instead of a new
                    // row. The row is expanded and its newest container selected so the added
                    // measurement is visible.
                    if (TrySelectItemAmountAndAddDocumentItem(existingItemModel, measurementInfo, hasBarcodeWithWeight))
                    {
                        existingItemModel.ProductSize = desiredProductSize;
                        existingItemModel.IsExpanded = true;
                        documentModel.SelectedItem = existingItemModel.Containers.Last();
                        documentModel.Touch();
                    }
                    return;
                }

                var documentItem = Controller.Services.Documents.CreateDocumentItem(
                    product, sourceStore, destinationStore, documentModel.Section.RestaurantSection, documentModel.SourceStoreDefinedByCookingPlaceType);
                var newItemModel = Controller.ModelFactory.GetDocumentItem(documentItem);
                // The new item model is added to the document only after its first container is
                // confirmed; on cancel it is disposed and never appears in the document.
                if (TrySelectItemAmountAndAddDocumentItem(newItemModel, measurementInfo, hasBarcodeWithWeight))
                {
                    newItemModel.ProductSize = desiredProductSize;
                    newItemModel.IsExpanded = true;
                    documentModel.AddItem(newItemModel);
                    documentModel.SelectedItem = newItemModel.Containers.Last();
                    documentModel.Touch();
                }
                else
                {
                    newItemModel.Dispose();
                }
            }

            /// <summary>
            /// Deletes at the granularity of the selection: a selected item row removes the whole
            /// item, and a selected container removes just that container.
            /// </summary>
            public void DeleteItem(IDocumentModel documentModel)
            {
                // ReSharper disable once SuspiciousTypeConversion.Global - casting criterion itself
                var selectedItem = documentModel.SelectedItem as IDocumentItemModel;
                if (selectedItem != null)
                {
                    documentModel.RemoveItem(selectedItem);
                    documentModel.Touch();
                    return;
                }

                var selectedContainer = (IDocumentItemContainerModel)documentModel.SelectedItem;
                selectedItem = selectedContainer.Parent;
                // Removing the last container would leave an empty item, so the whole item is
                // removed instead.
                if (selectedItem.Containers.Count == 1)
                {
                    documentModel.RemoveItem(selectedItem);
                    documentModel.Touch();
                    return;
                }

                // After removal, selection moves to the container that slid into the removed
                // index, or to the last one. With containers A, B, C: deleting A (index 0) selects
                // B; deleting C (index 2) leaves a count of 2, so 2 < 2 fails and B, the last, is
                // selected.
                var deletedContainerIndex = selectedItem.Children.IndexOf(selectedContainer);
                selectedItem.RemoveContainer(selectedContainer);

                documentModel.SelectedItem = deletedContainerIndex < selectedItem.Children.Count
                    ? selectedItem.Children[deletedContainerIndex]
                    : selectedItem.Children.Last();
                documentModel.Touch();
            }

            /// <summary>
            /// docs
            /// </summary>
            public void ItemClicked(IDocumentModel documentModel)
            {
                // ReSharper disable once SuspiciousTypeConversion.Global - casting criterion itself
                var selectedItem = documentModel.SelectedItem as IDocumentItemModel;
                // Clicking a container row does nothing; clicking an item row toggles whether its
                // containers are shown.
                if (selectedItem == null)
                {
                    return;
                }

                selectedItem.IsExpanded = !selectedItem.IsExpanded;
            }

            /// <summary>
            /// docs
            /// </summary>
            private IDocumentItemContainerModel GetSelectedContainerModel(IDocumentModel documentModel)
            {
                // ReSharper disable once SuspiciousTypeConversion.Global
                var selectedContainer = documentModel.SelectedItem as IDocumentItemContainerModel;
                // Item rows are rejected, so amount edits and steps only work on a selected
                // container.
                if (selectedContainer == null)
                {
                    throw new InvalidOperationException();
                }

                return selectedContainer;
            }

            /// <summary>
            /// docs
            /// </summary>
            private bool TrySelectItemAmountAndAddDocumentItem(IDocumentItemModel documentItem, ContainerMeasurementInfo measurementInfo, bool hasBarcodeWithWeight)
            {
                // Weighed barcodes skip the popup and always add a UnitsCalculating container with the
                // scanned amount.
                if (hasBarcodeWithWeight)
                {
                    // The amount popup is skipped and the container is added with the scanned
                    // weight.
                    documentItem.AddContainer(measurementInfo.Container, InventoryMode.UnitsCalculating, measurementInfo.Amount);
                    return true;
                }

                // Returns false when the popup is dismissed, so callers can drop or dispose the
                // item they prepared.
                var popupResult = Controller.ViewManager.ShowInventoryItemAmountEditPopup(documentItem.Product, measurementInfo);
                if (popupResult == null)
                {
                    return false;
                }

                documentItem.AddContainer(popupResult.Container, popupResult.Mode, popupResult.Amount);
                return true;
            }
        }

        /// <summary>
        /// docs
        /// </summary>
        private interface IDocumentSpecificOperationsController
        {
            /// <summary>
            /// docs
            /// </summary>
            void AmountEdit(IDocumentModel documentModel);

            /// <summary>
            /// docs
            /// </summary>
            void SizeEdit(IDocumentModel documentModel);

            /// <summary>
            /// docs
            /// </summary>
            void AmountIncrease(IDocumentModel documentModel);

            /// <summary>
            /// docs
            /// </summary>
            void AmountDecrease(IDocumentModel documentModel);

            /// <summary>
            /// docs
            /// </summary>
            void DeleteItem(IDocumentModel documentModel);

            /// <summary>
            /// docs
            /// </summary>
            void ItemClicked(IDocumentModel documentModel);

            /// <summary>
            /// docs
            /// </summary>
            void TrySelectItemAmountAndAddDocumentItem(
                IDocumentModel documentModel,
                IProduct product,
                IStore sourceStore,
                IStore destinationStore,
                ContainerMeasurementInfo measurementInfo,
                bool hasBarcodeWithWeight);
        }

        /// <summary>
        /// docs
        /// </summary>
        private abstract class SelectionModeBase
        {
            #region Fields

            /// <summary>
            /// docs
            /// </summary>
            protected readonly IDocumentModel Document;

            /// <summary>
            /// docs
            /// </summary>
            protected readonly IDocumentSpecificOperationsController DocumentSpecificOperations;

            #endregion

            #region Properties

            /// <summary>
            /// docs
            /// </summary>
            protected bool ProcessProductSelection { get; private set; }

            #endregion

            #region Members

            /// <summary>
            /// docs
            /// </summary>
            public abstract void AmountEdit();

            /// <summary>
            /// docs
            /// </summary>
            public abstract void SizeEdit();

            /// <summary>
            /// docs
            /// </summary>
            public abstract void AmountIncrease();

            /// <summary>
            /// docs
            /// </summary>
            public abstract void AmountDecrease();

            /// <summary>
            /// docs
            /// </summary>
            public abstract void DeleteItem();

            /// <summary>
            /// docs
            /// </summary>
            public abstract void ItemClicked();

            /// <summary>
            /// docs
            /// </summary>
            protected SelectionModeBase(IDocumentModel document, IDocumentSpecificOperationsController documentSpecificOperations)
            {
                Document = document;
                // Product selection starts enabled and is turned off only inside
                // WithoutProductSelectionProcessing scopes.
                ProcessProductSelection = true;
                DocumentSpecificOperations = documentSpecificOperations;
            }

            /// <summary>
            /// docs
            /// </summary>
            public void FastProductSelected(IProduct product)
            {
                // Products without containers are counted as UnitsCalculating. Products with containers
                // start in ContainersCounting mode.
                var expectedMode = product.Containers.Count == 0 ? InventoryMode.UnitsCalculating : InventoryMode.ContainersCounting;
                // Starts from the product's measuring-unit container. The initial amount is 0 for
                // inventory documents and 1 for all others.
                TryAddDocumentItem(product, new ContainerMeasurementInfo(product.MeasuringUnitContainer, expectedMode, GetInitialItemAmount()), false);
            }

            /// <summary>
            /// docs
            /// </summary>
            public void ProductWithContainerSelected(IProductModel product, BarcodeContainer barcodeContainer)
            {
                // An implicit container, or a product with no containers, gives UnitsCalculating mode.
                // Otherwise the mode is ContainerWeighting when the product uses balance for inventory, and
                // ContainersCounting when it does not.
                var expectedMode = product.BaseProduct.Containers.Count == 0 || barcodeContainer.Container.IsImplicit
                    ? InventoryMode.UnitsCalculating : product.BaseProduct.UseBalanceForInventory
                        ? InventoryMode.ContainerWeighting : InventoryMode.ContainersCounting;
                // Examples: a product with no containers, or a scanned implicit container, gives
                // UnitsCalculating; a product with containers weighed for inventory gives
                // ContainerWeighting; otherwise ContainersCounting. The amount comes from the
                // scanned container.
                TryAddDocumentItem(product.BaseProduct, new ContainerMeasurementInfo(barcodeContainer.Container, expectedMode, barcodeContainer.Container.Amount), false);
            }

            /// <summary>
            /// docs
            /// </summary>
            public void WeightingProductSelected(IProductModel product, decimal amount)
            {
                // Weighed products always use the measuring unit container in ContainerWeighting mode, and the
                // weight read from the barcode becomes the amount.
                TryAddDocumentItem(product.BaseProduct, new ContainerMeasurementInfo(product.BaseProduct.MeasuringUnitContainer, InventoryMode.ContainerWeighting, amount), true);
            }

            /// <summary>
            /// docs
            /// </summary>
            public void FindProduct(IProductTreeFilter productTreeFilter, IProductPriceProvider productPriceProvider)
            {
                FoundProductInfo result;
                // Scans arriving while the search popup is open are ignored. The using block also
                // restores processing when the popup is cancelled, because the return inside it
                // still disposes the scope.
                using (WithoutProductSelectionProcessing())
                {
                    result = Controller.ViewManager.ShowProductSearchPopup(productTreeFilter, productPriceProvider, false, true, false);
                    if (result == null)
                    {
                        return;
                    }
                }

                // The selection is dispatched after the using block ends, so processing is enabled
                // again and TryAddDocumentItem does not drop it.
                if (result.Barcode != null)
                {
                    ProductWithContainerSelected(result.Product, result.Barcode);
                }
                else
                {
                    FastProductSelected(result.Product.BaseProduct);
                }
            }
            #endregion

            /// <summary>
            /// docs
            /// </summary>
            private bool CheckProduct(IProduct product, IStore sourceStore, IStore destinationStore)
            {
                // Checks run in order and the first failure shows its message and returns false:
                // service products, an internal transfer to the same store, an outgoing invoice
                // whose customer's representative-supplier store is in the same department as the
                // source store, and a product category incompatible with the document type.
                if (product.IsService)
                {
                    Controller.MessageBox.ShowError(string.Format(DocumentsCirculationLocalResources.ServiceProductsAreDisallowedErrorMsgFormat, product.Name));
                    return false;
                }

                if (Document.Document.DocumentType == DocumentType.InternalTransfer && sourceStore == destinationStore)
                {
                    // The message names which side is fixed. When the source comes from the
                    // cooking-place type, the wording is about transferring to the same store;
                    // otherwise it is about transferring from it.
                    var messageFormat = Document.SourceStoreDefinedByCookingPlaceType
                        ? DocumentsCirculationLocalResources.CannotTransferProductToTheSameStore
                        : DocumentsCirculationLocalResources.CannotTransferProductFromTheSameStore;
                    var message = string.Format(messageFormat, product.Name, sourceStore.Name);
                    Controller.MessageBox.ShowError(message);
                    return false;
                }

                if (Document.Document.DocumentType == DocumentType.OutgoingInvoice && Document.SourceStoreDefinedByCookingPlaceType)
                {
                    var customer = Document.DestinationCustomer;
                    var storeByRepresentativeSupplier = Controller.Services.Documents.TryGetStoreByRepresentativeSupplier(customer);
                    if (sourceStore.RefersToSameDepartmentAs(storeByRepresentativeSupplier))
                    {
                        var cannotReceiveIdenticalProductsMessage = string.Format(
                            DocumentsCirculationLocalResources.SelectedProductAndCustomerReferToSameDepartment,
                            new object[] { product.Name, sourceStore.Name, storeByRepresentativeSupplier.Name, customer.Name });
                        Controller.MessageBox.ShowOk(
                            cannotReceiveIdenticalProductsMessage,
                            DocumentsCirculationLocalResources.NewDocumentWindowCaption);
                        return false;
                    }
                }

                if (Document.Type.IsIncompatibleWithProduct(product))
                {
                    var message = product.CategoryName.IsNullOrEmpty()
                        ? string.Format(
                            DocumentsCirculationLocalResources.ProductWithoutCategoryIsIncompatibleWithDocumentTypeMsgFormat,
                            product.Name, Document.Type.Name)
                        : string.Format(
                        DocumentsCirculationLocalResources.ProductCategoryIsIncompatibleWithDocumentTypeMsgFormat,
                        product.Name, product.CategoryName, Document.Type.Name);
                    Controller.MessageBox.ShowError(message);
                    return false;
                }

                return true;
            }

            /// <summary>
            /// docs
            /// </summary>
            protected virtual void TryAddDocumentItem(IProduct product, ContainerMeasurementInfo measurementInfo, bool hasBarcodeWithWeight)
            {
                // Returns early while a popup opened by an earlier selection or by FindProduct is
                // still showing, so a barcode scanned meanwhile is dropped rather than queued.
                if (!ProcessProductSelection)
                {
                    return;
                }

                var cookingPlaceStore = null as IStore;
                // The cooking-place store is looked up lazily and cached in the captured variable.
                // When both source and destination are defined by cooking-place type, the lookup
                // runs once and both receive the same store; CheckProduct then rejects this for
                // internal transfers.
                Func<IStore> getCookingPlaceStoreFunc = () =>
                {
                    if (cookingPlaceStore != null)
                        return cookingPlaceStore;

                    var cookingPlaceType = product.GetCookingPlaceType();
                    cookingPlaceStore = CookingPlaceTypeExtensions.GetCookingPlace(cookingPlaceType, Document.Section.RestaurantSection, product).Item1.Store;
                    return cookingPlaceStore;
                };

                IStore sourceStore, destinationStore;
                try
                {
                    // Each side uses either the store derived from the product's cooking-place
                    // type or the store fixed on the document. A product with no configured
                    // cooking-place type shows an error and adds nothing.
                    sourceStore = Document.SourceStoreDefinedByCookingPlaceType ? getCookingPlaceStoreFunc() : Document.SourceStore;
                    destinationStore = Document.DestinationStoreDefinedByCookingPlaceType ? getCookingPlaceStoreFunc() : Document.DestinationStore;
                }
                catch (CookingPlaceTypeNotConfiguredException)
                {
                    Controller.MessageBox.ShowError(string.Format(DocumentsCirculationLocalResources.ProductWithoutCookingPlaceTypeMsgFormat, product.Name));
                    return;
                }

                if (!CheckProduct(product, sourceStore, destinationStore))
                {
                    return;
                }

                // Selection stays blocked for the whole amount and size dialog, so scans during it
                // cannot start a second add.
                using (WithoutProductSelectionProcessing())
                {
                    DocumentSpecificOperations.TrySelectItemAmountAndAddDocumentItem(Document, product, sourceStore, destinationStore, measurementInfo, hasBarcodeWithWeight);
                }
            }

            /// <summary>
            /// docs
            /// </summary>
            private IDisposable WithoutProductSelectionProcessing()
            {
                // The returned disposable sets the flag back to true, not to the value it had
                // before, so disposing any scope re-enables processing.
                ProcessProductSelection = false;
                return Disposable.Create(() => ProcessProductSelection = true);
            }

            /// <summary>
            /// docs
            /// </summary>
            private decimal GetInitialItemAmount()
            {
                // Inventory items start at 0 so the count is entered explicitly; other documents
                // start at one unit.
                return Document.Document.DocumentType == DocumentType.Inventory ? 0M : 1M;
            }
        }

        /// <summary>
        /// docs
        /// </summary>
        private sealed class SelectionModeSingle : SelectionModeBase
        {
            /// <summary>
            /// docs
            /// </summary>
            public SelectionModeSingle(IDocumentModel document, IDocumentSpecificOperationsController documentSpecificOperations) : base(document, documentSpecificOperations)
            {
            }

            public override void AmountEdit()
            {
                DocumentSpecificOperations.AmountEdit(Document);
            }

            public override void SizeEdit()
            {
                DocumentSpecificOperations.SizeEdit(Document);
            }

            public override void AmountIncrease()
            {
                DocumentSpecificOperations.AmountIncrease(Document);
            }

            public override void AmountDecrease()
            {
                DocumentSpecificOperations.AmountDecrease(Document);
            }

            public override void DeleteItem()
            {
                DocumentSpecificOperations.DeleteItem(Document);
            }

            public override void ItemClicked()
            {
                DocumentSpecificOperations.ItemClicked(Document);
            }
        }

        /// <summary>
        /// docs
        /// </summary>
        private sealed class SelectionModeMultiple : SelectionModeBase
        {
            /// <summary>
            /// docs
            /// </summary>
            public SelectionModeMultiple(IDocumentModel document, IDocumentSpecificOperationsController documentSpecificOperations) : base(document, documentSpecificOperations)
            {
            }

            public override void AmountEdit()
            {
                throw new NotSupportedException("Amount edit in multiple selection mode is not supported.");
            }

            public override void SizeEdit()
            {
                throw new NotSupportedException("Size edit in multiple selection mode is not supported.");
            }

            protected override void TryAddDocumentItem(IProduct product, ContainerMeasurementInfo measurementInfo, bool hasBarcodeWithWeight)
            {
                // Checked before the reset so that a blocked selection leaves the multiple
                // selection unchanged; the base method checks the flag again.
                if (!ProcessProductSelection)
                {
                    return;
                }

                ResetMultipleSelection();
                base.TryAddDocumentItem(product, measurementInfo, hasBarcodeWithWeight);
            }

            public override void AmountIncrease()
            {
                throw new NotSupportedException("Amount increase in multiple selection mode is not supported.");
            }

            public override void AmountDecrease()
            {
                throw new NotSupportedException("Amount decrease in multiple selection mode is not supported.");
            }

            public override void DeleteItem()
            {
                // Removes every item flagged in the multiple selection in one call, using a
                // materialised list so removal does not change the sequence being filtered.
                var itemsForDelete = Document.Items.Where(x => x.IsInMultipleSelection).ToList();
                Document.RemoveItems(itemsForDelete);
            }

            public override void ItemClicked()
            {
                // Any click on an item in this mode clears all multiple-selection flags.
                ResetMultipleSelection();
            }

            /// <summary>
            /// docs
            /// </summary>
            private void ResetMultipleSelection()
            {
                Document.Items.ForEach(x => x.IsInMultipleSelection = false);
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// docs
        /// </summary>
        private readonly SelectionModeBase singleSelectionState;

        /// <summary>
        /// docs
        /// </summary>
        private readonly SelectionModeBase multipleSelectionState;

        /// <summary>
        /// docs
        /// </summary>
        private readonly IDocumentModel document;

        /// <summary>
        /// docs
        /// </summary>
        private readonly IDocumentEditModel documentEdit;

        /// <summary>
        /// docs
        /// </summary>
        private readonly IDocumentBuilder documentBuilder;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Указанный экземпляр контроллера становится обработчиком событий указанного экземпляра модели.
        /// </summary>
        public DocumentEditController(IDocumentEditModel documentEditModel, IInputObservable inputEvents, ILockedObjectsToken token) : base(token)
        {
            // Both arguments are required, and the token goes to the base class, which exposes it
            // as LockedObjectsToken for saving and sending.
            if (documentEditModel == null)
                throw new ArgumentNullException(nameof(documentEditModel));
            if (inputEvents == null)
                throw new ArgumentNullException(nameof(inputEvents));

            documentEdit = documentEditModel;
            document = documentEditModel.Document;
            // One builder is created per controller and every Save reuses it, so saved time,
            // comment and items are written onto the same builder each time.
            documentBuilder = document.Document.CreateBuilder();
            // The type-specific controller is chosen once from the document type, and both
            // selection modes share it.
            var documentSpecificOpsController = CreateDocumentTypeSpecificSingleSelectionModeEditor(document);
            singleSelectionState = new SelectionModeSingle(document, documentSpecificOpsController);
            multipleSelectionState = new SelectionModeMultiple(document, documentSpecificOpsController);

            // Scan subscriptions and the plugin registration are handed to AddDisposable. Scans
            // resolve CurrentState at event time, so they follow the selection mode active when
            // the barcode arrives.
            AddDisposable(inputEvents.ProductBarcodeScanned.Subscribe(e => CurrentState.ProductWithContainerSelected(e.Model, e.Value)));
            AddDisposable(inputEvents.ProductWithAmountBarcodeScanned.Subscribe(e => CurrentState.WeightingProductSelected(e.Model, e.Value.Amount)));

            Events.DocumentSave += OnSave;
            Events.DocumentSendToServer += OnSendToServer;
            Events.DocumentCancel += OnDocumentCancel;
            Events.DocumentAmountEdit += (_, e) => CurrentState.AmountEdit();
            Events.DocumentSizeEdit += (_, e) => CurrentState.SizeEdit();
            Events.ProductSelected += (_, e) => CurrentState.FastProductSelected(e.Model.BaseProduct);
            Events.FindProductPopup += (_, e) => CurrentState.FindProduct(e.Model.Filter, e.Model.HierarchicalMenu.ProductPriceProvider);
            Events.DocumentItemMultipleSelectionAreaClick += (_, e) => AddOrRemoveItemFromMultipleSelection(e.Model);
            Events.DocumentItemAmountIncrease += (_, e) => CurrentState.AmountIncrease();
            Events.DocumentItemAmountDecrease += (_, e) => CurrentState.AmountDecrease();
            Events.DocumentItemDelete += (_, e) => CurrentState.DeleteItem();
            Events.DocumentItemClick += (_, e) => CurrentState.ItemClicked();
            Events.DocumentNavigateToAdditionalOperations += NavigateToAdditionalOperations;
            Events.DocumentBlockUI += BlockUI;
            Events.ShowAllProductsInMenu += Events_ShowAllProductsInMenu;
            Events.ShowOnlyOnOfferProductsInMenu += Events_ShowOnlyOnOfferProductsInMenu;

            AddDisposable(documentEdit.PluginButtons.RegisterCallContextHandler(PluginButtonClickHandler));
        }

        /// <summary>
        /// Picks the mode object from the document's current SelectionMode on every access, so a
        /// mode switch applies to the next event without rewiring handlers.
        /// </summary>
        private SelectionModeBase CurrentState
        {
            get
            {
                switch (document.SelectionMode)
                {
                    case DocumentEditSelectionMode.SingleSelection: return singleSelectionState;
                    case DocumentEditSelectionMode.MultipleSelection: return multipleSelectionState;
                    default: throw new NotSupportedException($"Selection mode {document.SelectionMode} is not supported");
                }
            }
        }

        /// <summary>
        /// docs
        /// </summary>
        private static IDocumentSpecificOperationsController CreateDocumentTypeSpecificSingleSelectionModeEditor(IDocumentModel documentModel)
        {
            return documentModel.Document.DocumentType == DocumentType.Inventory
                ? new InventoryDocumentOperationsController()
                : new CommonDocumentOperationsController();
        }

        private bool CheckPaymentAuthorization()
        {
            // No authorization is needed when the base payment type is not a write-off payment
            // type or has no Authorization. Otherwise a non-null roll-up dialog result counts as
            // authorized.
            var writeoffPaymentType = document.Type.BasePaymentType as IWriteoffPaymentType;
            if (writeoffPaymentType?.Authorization == null)
                return true;

            var userType = writeoffPaymentType.Authorization.ToUserType();

            return Controller.MessageBox.ShowRollUp(DocumentsCirculationLocalResources.CounterAgentCardRollupRequired, userType, false) != null;
        }

        /// <summary>
        /// docs
        /// </summary>
        private IAuthData CheckDocumentProcessPermission()
        {
            // Permission is checked for the Process action of this document type. A null auth
            // result means permission was not granted and is treated as failure by SendToServer.
            var permissionToProcess = Controller.Services.Documents.GetPermissionFor(document.Document.DocumentType, DocumentAction.Process);
            return Controller.MessageBox.ShowCheckPermission(permissionToProcess);
        }

        private IDocumentEntity Save(string comment = null)
        {
            // Every save stamps the local current time and replaces the comment. A plain Save,
            // with no argument, passes null as the comment.
            documentBuilder.SavedTime = DateTime.Now;
            documentBuilder.Comment = comment;
            // Each item model produces its own saved item, and the service applies the whole set
            // to the builder before the entity is built.
            Controller.Services.Documents.UpdateItems(documentBuilder, document.Items.Select(item => item.Save()));
            var documentToSave = documentBuilder.ToDocument();
            documentToSave.Save(LockedObjectsToken);

            // Records the save metric tagged with the number of documents visible to the current
            // user at save time.
            BrarovoMetrics.RecordWithTag("brarovo.documents.save", "brarovo.visible_documents_count",
                Controller.ModelFactory.AllOrders.CurrentUserVisibleDocuments.Count.ToString());

            return documentToSave;
        }

        /// <summary>
        /// docs
        /// </summary>
        private bool SendToServer()
        {
            // Steps run in order: process permission, write-off reason, local save, payment
            // authorization, then sending. The local save comes before payment authorization, so
            // cancelling the roll-up leaves the document saved but not sent.
            var authData = CheckDocumentProcessPermission();
            if (authData == null)
            {
                return false;
            }

            if (!CheckReasonForTypeOfWriteoffDocument(out var reason))
            {
                return false;
            }

            var savedDocument = Save(reason);

            if (!CheckPaymentAuthorization())
            {
                return false;
            }

            try
            {
                // Sending runs under a progress bar with the permission auth data and lock token.
                // The bool result decides whether the page navigates back.
                return Controller.ViewManager.ExecuteWithProgressBar(() => Controller.Services.Documents.SendToServer(savedDocument, authData, LockedObjectsToken),
                    DocumentsCirculationLocalResources.SavingDocumentProgressText);
            }
            catch (CookingPlaceTypeNotConfiguredException exception)
            {
                Controller.MessageBox.ShowError(exception.Message);
                return false;
            }
            catch (ExternalPaymentTypeConfigurationException ex)
            {
                // A configuration error with an empty message fails without showing a dialog.
                if (!string.IsNullOrEmpty(ex.Message))
                {
                    Controller.MessageBox.ShowError(ex.Message);
                }

                return false;
            }
        }

        private bool CheckReasonForTypeOfWriteoffDocument(out string reason)
        {
            reason = string.Empty;
            // A reason is asked for only for Write-off documents whose write-off payment type has
            // IsReasonRequired set to true; all other documents pass at once.
            if (document.Type.DocumentType == DocumentType.Writeoff &&
                document.Type.BasePaymentType is IWriteoffPaymentType writeoffPaymentType)
            {
                if (writeoffPaymentType.IsReasonRequired != null && writeoffPaymentType.IsReasonRequired.Value)
                {
                    // The keyboard accepts up to 255 characters and the input is trimmed on both
                    // sides. A dismissed keyboard gives null, which is rejected like blank input.
                    reason = Controller.MessageBox.ShowKeyboard(
                        PaymentPageLocalResources.EnterWriteoffReason,
                        true,
                        string.Empty,
                        255
                    )?.TrimStart().TrimEnd();

                    if (string.IsNullOrWhiteSpace(reason))
                    {
                        Controller.MessageBox.ShowError(PaymentPageLocalResources.NoRequiredComment);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// docs
        /// </summary>
        private bool CheckAndSaveChanges()
        {
            // Returns true to let the caller continue. Unchanged documents continue without
            // asking; otherwise Yes saves then continues, No continues without saving, and Cancel
            // or a closed dialog (None) stops the caller.
            if (!document.HasChanges)
            {
                return true;
            }

            var showResult = Controller.MessageBox.Show(DocumentsCirculationLocalResources.IfToSaveChangesQuestion,
                CommonLocalResources.Attention, MessageBoxButtons.YesNoCancel);
            switch (showResult)
            {
                case DialogResult.Yes:
                    Save();
                    return true;

                case DialogResult.No:
                    return true;

                case DialogResult.Cancel:
                    return false;

                case DialogResult.None:
                    return false;

                default:
                    throw new NotSupportedException();
            }
        }

        #endregion

        /// <summary>
        /// docs
        /// </summary>
        private void SetProductsVisibility(bool showAllProducts)
        {
            // Writes both the stored configuration setting and the edit model's flag, so the
            // choice applies to the menu now and is kept in settings.
            Controller.Services.Config.DocumentSettings.ShowAllProductsInDocumentEditor = showAllProducts;
            documentEdit.ShowAllProductsInMenu = showAllProducts;
        }

        /// <summary>
        /// docs
        /// </summary>
        private static Maybe<IProductSize> TrySelectProductSizeToDocumentModel(IProduct product)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            IProductSize size;
            // Wraps TrySelectProductSize. A product with no scale yields a Maybe holding null,
            // which is not Empty, so the item is still added with no size.
            return TrySelectProductSize(product, out size)
                ? new Maybe<IProductSize>(size)
                : Maybe<IProductSize>.Empty;
        }

        /// <summary>
        /// docs
        /// </summary>
        private static bool TrySelectProductSize(IProduct product, out IProductSize productSize)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            productSize = null;

            // Returns true with a null size when the product has no scale.
            var scale = product.Scale;
            if (scale == null)
            {
                return true;
            }

            // An available default size is used without asking the user.
            var defaultSize = scale.GetAvailableDefaultSize(product.DisabledSizes);
            if (defaultSize != null)
            {
                productSize = defaultSize;
                return true;
            }

            var availableSizes = scale.GetAvailableSizes(product.DisabledSizes);
            // With no default, the result depends on the number of available sizes: zero shows an
            // error and fails, one is taken automatically, and two or more open a chooser where
            // cancelling fails.
            switch (availableSizes.Count)
            {
                case 0:
                    var message = string.Format(OrderScreenLocalResources.CannotAddScaledProductWithoutCompatibleSizesMessageFormat, product.Name, scale.Name);
                    Controller.MessageBox.ShowError(message);
                    return false;
                case 1:
                    productSize = availableSizes.Single();
                    return true;
                default:
                    var sizeChooseResult = Controller.ViewManager.ShowProductSizeWithStopListChooser(product, availableSizes, scale);
                    if (sizeChooseResult == null)
                    {
                        return false;
                    }

                    productSize = sizeChooseResult;
                    return true;
            }
        }

        private static void SizeEditImpl(IDocumentModel documentModel)
        {
            if (documentModel == null)
            {
                throw new ArgumentNullException(nameof(documentModel));
            }

            // Size editing applies only when a whole item row is selected and its product has a
            // scale. In inventory documents a selected container row does nothing here.
            var itemModel = documentModel.SelectedItem as IDocumentItemModel;
            if (itemModel == null || itemModel.Product.Scale == null)
            {
                return;
            }

            // The chooser lists the scale's sizes minus the product's disabled sizes. Cancelling
            // keeps the current size and does not touch the document.
            var popupResult = Controller.ViewManager.ShowProductSizeWithStopListChooser(
                itemModel.Product, itemModel.Product.Scale.GetAvailableSizes(itemModel.Product.DisabledSizes), itemModel.Product.Scale);
            if (popupResult == null)
            {
                return;
            }

            itemModel.ProductSize = popupResult;
            documentModel.Touch();
        }

        private void OnSave(object sender, RoutedEventArgs e)
        {
            // Saves without a comment and leaves the page unconditionally.
            Save();
            Controller.ViewManager.NavigateBackSafe();
        }

        private void OnSendToServer(object sender, RoutedEventArgs e)
        {
            BrarovoMetrics.Record("brarovo.documents.send_to_server");

            // The page stays open whenever any step of sending fails or is cancelled.
            if (!SendToServer())
            {
                return;
            }

            Controller.ViewManager.NavigateBackSafe();
        }

        private void OnDocumentCancel(object sender, RoutedEventArgs e)
        {
            // Leaves only when the unsaved-changes prompt allows it.
            if (!CheckAndSaveChanges())
            {
                return;
            }

            Controller.ViewManager.NavigateBackSafe();
        }

        private void AddOrRemoveItemFromMultipleSelection(IDocumentItemModel item)
        {
            // Toggles the clicked item's flag and also makes it the selected item.
            item.IsInMultipleSelection = !item.IsInMultipleSelection;
            documentEdit.Document.SelectedItem = item;
        }

        private void BlockUI(object sender, RoutedEventArgs e)
        {
            // Password sessions hand off to the shared lock event; other sessions check for
            // unsaved changes first and lock the UI only when allowed to continue.
            if (Controller.Services.CurrentUser.ActiveSession.AuthType == AuthType.Password) // включаем блокировку с проверкой старого пароля
            {
                Events.OnLockUIWithCheckAuthType(sender, e);
            }
            else
            {
                if (!CheckAndSaveChanges())
                {
                    return;
                }
                Controller.ViewManager.LockUI();
            }
        }

        /// <summary>
        /// docs
        /// </summary>
        private void NavigateToAdditionalOperations(object sender, RoutedEventArgs e)
        {
            // Unsaved changes are handled before navigation, and choosing Cancel keeps the user on
            // the page.
            if (!CheckAndSaveChanges())
            {
                return;
            }

            Controller.ViewManager.NavigateToAdditionalOperations();
        }

        private void Events_ShowAllProductsInMenu(object sender, RoutedEventArgs routedEventArgs)
        {
            SetProductsVisibility(true);
        }

        private void Events_ShowOnlyOnOfferProductsInMenu(object sender, RoutedEventArgs routedEventArgs)
        {
            SetProductsVisibility(false);
        }

        /// <summary>
        /// docs
        /// </summary>
        private void PluginButtonClickHandler(Func<IDocumentEntity, Action<string>, Unit> callback)
        {
            // The handler is registered with the plugin buttons in the constructor and requires a
            // callback for every click.
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            try
            {
                // Plugin callbacks receive the document entity and a delegate for updating the
                // progress text. A SilentBrarovoException is swallowed, and other
                // BrarovoException messages are shown.
                Controller.ViewManager.ExecuteWithProgressBar(
                    changeMessage => callback(document.Document, changeMessage),
                    AdditionalOperationsLocalResources.PerformPluginAction,
                    false);
            }
            catch (SilentBrarovoException)
            {
                // Do nothing, as expected!
            }
            catch (Brarovo.Framework.Common.BrarovoException ex)
            {
                Controller.MessageBox.ShowError(ex.Message);
            }
        }
    }
}
