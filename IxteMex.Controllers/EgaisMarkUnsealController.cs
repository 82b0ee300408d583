/*
 * Drives a popup that collects EGAIS tare unseal and cancel operations from scanned barcodes and
 * submits them when the user saves. Scans come in three ways: product barcodes through the input
 * observable, PDF417 mark barcodes, and new-format mark barcodes through handlers attached to
 * Events. Each scan is resolved to an alcohol code and EGAIS product info, checked against the
 * pending lists and the unseal service, and then added to the pending unseal or cancel list. The
 * two lists offset each other, and unpacked amounts are netted into a single entry. Every
 * user-facing message goes through ShowMessage, which also tracks whether a card roll is in
 * progress.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Tables;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.UserControls.Egais;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using BarcodeContainer = Brarovo.CashServer.Services.Data.BarcodeContainer;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Controllers
{
    /// <summary>
    /// A controller instance holds the pending operations for one popup session. Nothing reaches
    /// the unseal service until the save event fires.
    /// </summary>
    public sealed class EgaisMarkUnsealController : PopupController
    {
        private readonly IEgaisMarkUnsealModel model;
        /// <summary>
        /// Items waiting to be unsealed on save. An item here can be removed, or netted, by a later
        /// cancel scan of an equivalent item (EqualsWithoutDate).
        /// </summary>
        private readonly IList<IEgaisUnsealProduct> egaisProductsForUnseal;
        /// <summary>
        /// Items waiting to be cancelled on save. An unseal scan of an equivalent item offsets them
        /// in the same way.
        /// </summary>
        private readonly IList<IEgaisUnsealProduct> egaisProductsForCancel;
        /// <summary>
        /// Mark codes that are pending unseal in this session. IsValidMarkBarcode checks this list
        /// so that a packed mark cannot be queued for unseal twice before save.
        /// </summary>
        private readonly IList<string> egaisMarks;

        /// <summary>
        /// When this is non-null and not cancelled, a card roll is in progress. ShowMessage creates
        /// it when a roll starts and cancels and clears it on most other messages. Its token also
        /// stops the delayed clear scheduled in CardRollCompletedHandler.
        /// </summary>
        private CancellationTokenSource cardRollingCts;

        /// <summary>
        /// Milliseconds that the reading message stays visible after a completed card roll before
        /// it is cleared.
        /// </summary>
        private const int ClearMessageDelay = 600;

        public EgaisMarkUnsealController(IEgaisMarkUnsealModel model, IInputObservable inputEvents, IPopup control)
            : base(control)
        {
            if (model == null) { throw new ArgumentNullException("model"); }
            if (inputEvents == null) { throw new ArgumentNullException("inputEvents"); }

            this.model = model;

            // Subscriptions are registered with AddDisposable, so they are released together with
            // the controller.
            this.AddDisposable(inputEvents.SubscribeToCardRollStarted(CardSlideStartedHandler));
            this.AddDisposable(inputEvents.SubscribeToCardRollCompleted(CardRollCompletedHandler));
            this.AddDisposable(inputEvents.SubscribeToCardRollFailed(CardRollFailedHandler));

            // Resets the model so the popup opens with no selection, no progress bar, a zero
            // operation count and no message.
            this.model.ProgressBarVisible = false;
            this.model.CountOperations = 0;
            this.model.SelectedProduct = null;
            this.model.SelectedRmsProduct = null;
            this.model.Message = String.Empty;
            this.egaisProductsForUnseal = new List<IEgaisUnsealProduct>();
            this.egaisProductsForCancel = new List<IEgaisUnsealProduct>();
            this.egaisMarks = new List<string>();

            // Both product barcode kinds go to the non-mark path. Only the base product and the
            // barcode string are used.
            this.AddDisposable(inputEvents.ProductBarcodeScanned.Subscribe(Events_ProductBarcodeScanned));
            this.AddDisposable(inputEvents.ProductWithAmountBarcodeScanned.Subscribe(Events_OnProductWithAmountBarcodeScanned));

            Events.EgaisMarkUnsealOperationsSave += Events_EgaisMarkUnsealOperationsSave;
            Events.EgaisMarkBarcodeScanned += Events_EgaisMarkBarcodeScanned;
            Events.EgaisMarkNewFormatBarcodeScanned += Events_EgaisMarkNewFormatBarcodeScanned;
            Events.EgaisSelectedActionChanged += ClearShowInfo;
            Events.EgaisSelectedOrganizationChanged += ClearShowInfo;
            Events.EgaisSelectedWriteoffTypeChanged += ClearShowInfo;
        }

        /// <summary>
        /// Handles old-format (PDF417) marks. The alcohol code is read from the barcode itself, and
        /// null mark info is passed on so IsValidMarkBarcode queries the service by barcode alone.
        /// </summary>
        private void Events_EgaisMarkBarcodeScanned(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            string egaisMarkBarCode = e.Value.BarcodeString;

            // Clearing the selection first means a failed scan does not leave the previous product
            // on screen.
            model.SelectedProduct = null;
            model.SelectedRmsProduct = null;

            string alcCode = BarcodePdf417.TryGetEgaisAlcCode(egaisMarkBarCode);

            // If no alcohol code can be read, the scan is only logged and the user sees no
            // message.
            if (alcCode == null)
            {
                Log.InfoFormat("Can not get alccode from egais mark {0}.", egaisMarkBarCode);
                return;
            }

            UnsealOrCancelMarkTare(egaisMarkBarCode, alcCode, null);
        }

        /// <summary>
        /// Handles new-format marks. Mark states are looked up by code and by the FsRarId of the
        /// selected organization.
        /// </summary>
        private void Events_EgaisMarkNewFormatBarcodeScanned(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            string code = e.Value.BarcodeString;
            string fsRarId = model.SelectedOrganization.FsRarId;

            model.SelectedProduct = null;
            model.SelectedRmsProduct = null;

            var egaisMarksInfo = ServiceFactory.Instance.EgaisProductsService.GetEgaisMarkInfo(code, fsRarId);

            // With no mark states, the message depends on context. An UNSEAL of a code that the
            // local unseal service already records gets the "already unsealed" warning; every
            // other case gets "cannot find mark".
            if (!egaisMarksInfo.Any())
            {
                bool egaisTareIsUnsealed = Services.EgaisMarkUnsealService.Has(code);

                if (model.SelectedAction == EgaisUnsealEventAction.UNSEAL && egaisTareIsUnsealed)
                {
                    Log.Info("Egais tare already unsealed.");
                    ShowMessage(EgaisLocalResources.EgaisTareAlreadyUnsealed, MessageType.Warning, false, false);
                }
                else
                {
                    Log.Info("Can not find egais mark.");
                    ShowMessage(EgaisLocalResources.CantFindEgaisMark, MessageType.Warning, false, false);
                }

                return;
            }

            // States with MarkCount equal to 1 are treated as in stock. Having more than one of
            // them is only logged.
            var egaisMarksInStock = egaisMarksInfo.Where(m => m.MarkCount == 1).ToList();

            if (egaisMarksInStock.Count > 1)
            {
                Log.InfoFormat("For mark {0} registered {1} actual states.", egaisMarksInStock.First().MarkSigned, egaisMarksInStock.Count);
            }

            // The first in-stock state supplies the alcohol code, and if there is none, the first
            // state of any kind does. For example, states with counts [0, 1] take the code from
            // the second state.
            string alcCode = egaisMarksInStock.Any() ? egaisMarksInStock.First().AlcCode : egaisMarksInfo.First().AlcCode;

            if (alcCode == null)
            {
                Log.InfoFormat("Can not get alccode, egais mark {0}, fsRarId {1}.", code, fsRarId);
                ShowMessage(EgaisLocalResources.CantFindAlcCode, MessageType.Warning, false, false);
                return;
            }

            // The states are passed on so that validation and CanCancel do not query them again.
            UnsealOrCancelMarkTare(code, alcCode, egaisMarksInfo);
        }

        private void Events_OnProductWithAmountBarcodeScanned(ModelEventArgs<IProductModel, BarcodeWithProductAmount> e)
        {
            IProduct product = e.Model.BaseProduct;
            string productBarCode = e.Value.Barcode;
            UnsealOrCancelNotMarkTare(product, productBarCode);
        }

        private void Events_ProductBarcodeScanned(ModelEventArgs<IProductModel, BarcodeContainer> e)
        {
            IProduct product = e.Model.BaseProduct;
            string productBarCode = e.Value.Barcode;
            UnsealOrCancelNotMarkTare(product, productBarCode);
        }

        /// <summary>
        /// Saves the session. The user comes from the active session, and the section comes from
        /// the selected order, or from the current group's default table when no order is selected.
        /// </summary>
        private void Events_EgaisMarkUnsealOperationsSave(object sender, RoutedEventArgs e)
        {
            IUser user = Services.CurrentUser.ActiveSession.User;
            IOpenedOrderInfoModel selectedOrder = ModelFactory.AllOrders.SelectedOrderInfo;
            IRestaurantSection section = selectedOrder != null
                                             ? selectedOrder.Section.RestaurantSection
                                             : ServiceFactory.Instance.Config.Group.Current.DefaultTable.GetSection();

            // Unseals are submitted before cancels, and each batch is sent only when its list is
            // not empty.
            if (egaisProductsForUnseal.Any())
            {
                ViewManager.ExecuteWithProgressBar(() => Services.EgaisMarkUnsealService.Unseal(egaisProductsForUnseal, user, section),
                                                   EgaisLocalResources.UnsealingEgaisProduct, null);
            }

            if (egaisProductsForCancel.Any())
            {
                ViewManager.ExecuteWithProgressBar(() => Services.EgaisMarkUnsealService.Cancel(egaisProductsForCancel, user, section),
                                                   EgaisLocalResources.CancelingEgaisProduct, null);
            }

            // The popup closes after both calls, even when both lists were empty.
            ClosePopup();
        }

        /// <summary>
        /// Mark path. It finds the EGAIS product, validates the mark, maps it to the first RMS
        /// product, asks for an amount when the product is unpacked, checks cancellation, and then
        /// records the operation and increments CountOperations.
        /// </summary>
        private void UnsealOrCancelMarkTare(string egaisMarkBarcode, string alcCode, IReadOnlyList<IEgaisMarkInfo> egaisMarksInfo)
        {
            Log.InfoFormat("Try {0} egais mark = {1} on organization with fsRarId = {2}.", model.SelectedAction, egaisMarkBarcode, model.SelectedOrganization.FsRarId);

            IEgaisProductInfo egaisProduct = ServiceFactory.Instance.EgaisProductsService.GetEgaisProductsInfo(alcCode);

            if (egaisProduct == null)
            {
                Log.InfoFormat("Can not find egais product with alccode = {0}", alcCode);
                ShowMessage(string.Format(EgaisLocalResources.CantFindEgaisProduct, alcCode), MessageType.Warning, false, false);
                return;
            }

            // SelectedProduct is set before validation, so the product stays visible even when the
            // mark is then rejected.
            model.SelectedProduct = egaisProduct;

            if (!IsValidMarkBarcode(egaisProduct.Packed, egaisMarkBarcode, egaisMarksInfo))
            {
                return;
            }

            // This is null when no RMS product is mapped to the alcohol code. The operation is
            // still built with a null product.
            IProduct rmsProduct = ServiceFactory.Instance.EgaisProductsService.GetProductsByAlcCode(model.SelectedProduct.AlcCode).FirstOrDefault();
            model.SelectedRmsProduct = rmsProduct;

            decimal? enteredUnpackedAmount = null;

            // Only Packed == false asks for an amount. Packed true or null leaves the amount null,
            // so the item goes through list add/remove rather than amount netting.
            if (model.SelectedProduct.Packed.HasValue)
            {
                if (!model.SelectedProduct.Packed.Value)
                {
                    enteredUnpackedAmount = EditUnpackedAmount(model.SelectedProduct);

                    // A null amount from the popup aborts the scan with a warning, and nothing is
                    // queued.
                    if (!enteredUnpackedAmount.HasValue)
                    {
                        Log.InfoFormat("Can not set unpacked amount");
                        ShowMessage(string.Format(EgaisLocalResources.UnpeackedAmountIsNotSet), MessageType.Warning, false, false);
                        return;
                    }

                    Log.InfoFormat("Set unpacked amount = {0}", enteredUnpackedAmount.ToString());
                }
            }

            // A mark operation has no product barcode and no volume. It is stamped with the
            // current local time.
            var egaisUnsealProduct = new EgaisUnsealProduct(rmsProduct, model.SelectedProduct.AlcCode, egaisMarkBarcode, null,
                                                            model.SelectedWriteoffType, model.SelectedOrganization.FsRarId,
                                                            enteredUnpackedAmount, DateTime.Now, null);

            // Only CANCEL runs CanCancel, with isMarkTare true. UNSEAL was already checked by
            // IsValidMarkBarcode.
            if (model.SelectedAction == EgaisUnsealEventAction.CANCEL
                && !CanCancel(egaisUnsealProduct, true, model.SelectedProduct.Packed, egaisMarksInfo)) { return; }

            AddProductInCollection(egaisUnsealProduct);
            model.CountOperations++;
        }

        /// <summary>
        /// Returns false after showing a warning when the mark's state conflicts with the selected
        /// action.
        /// </summary>
        private bool IsValidMarkBarcode(bool? isPacked, string egaisMarkBarcode, IReadOnlyList<IEgaisMarkInfo> egaisMarksInfo)
        {
            // The fallback lookup uses only the barcode, without an organization. It happens only
            // on the PDF417 path, where the caller passes null.
            egaisMarksInfo = egaisMarksInfo ?? ServiceFactory.Instance.EgaisProductsService.GetEgaisMarkInfo(egaisMarkBarcode);

            // A mark counts as unsealed here if it is pending in this session or if the local
            // unseal service records it.
            bool egaisTareIsUnsealedInThisFrontGroup = egaisMarks.Contains(egaisMarkBarcode) || Services.EgaisMarkUnsealService.Has(egaisMarkBarcode);
            // A mark counts as unsealed elsewhere only if states exist and every one has MarkCount
            // 0. An empty list counts as not unsealed.
            bool egaisTareIsUnsealedInAnotherFrontGroup = egaisMarksInfo.Count > 0 && egaisMarksInfo.All(m => m.MarkCount == 0);
            Log.Info(egaisTareIsUnsealedInThisFrontGroup ? "Egais tare unsealed in this front group." :
                     egaisTareIsUnsealedInAnotherFrontGroup ? "Egais tare unsealed in another front group." :
                                                              "Egais tare not unsealed.");
            // A packed tare is blocked if it is unsealed anywhere. An unpacked tare (or Packed
            // null) is blocked only by another front group, so repeated partial unseals of the
            // same mark pass. For example, with packed false, the mark in egaisMarks and all
            // states at count 1, the unseal is allowed.
            bool canUnsealEgaisTare = isPacked.HasValue && isPacked.Value
                                          ? !egaisTareIsUnsealedInThisFrontGroup
                                          && !egaisTareIsUnsealedInAnotherFrontGroup
                                          : !egaisTareIsUnsealedInAnotherFrontGroup;
            bool egaisTareIsUnsealed = egaisTareIsUnsealedInThisFrontGroup || egaisTareIsUnsealedInAnotherFrontGroup;

            if (model.SelectedAction == EgaisUnsealEventAction.UNSEAL && !canUnsealEgaisTare)
            {
                Log.Info("Egais tare already unsealed.");
                ShowMessage(EgaisLocalResources.EgaisTareAlreadyUnsealed, MessageType.Warning, false, false);
                return false;
            }

            // A cancel needs the mark to be unsealed in one of the two places.
            if (model.SelectedAction == EgaisUnsealEventAction.CANCEL && !egaisTareIsUnsealed)
            {
                Log.Info("Egais tare not yet unsealed.");
                ShowMessage(EgaisLocalResources.EgaisTareNotYetUnsealed, MessageType.Warning, false, false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Decides whether a cancel may be queued, showing a warning when it may not. Mark tares
        /// also need the server to confirm that the cancel is still possible.
        /// </summary>
        private bool CanCancel(EgaisUnsealProduct egaisUnsealProduct, bool isMarkTare, bool? isPacked, IReadOnlyList<IEgaisMarkInfo> egaisMarksInfo)
        {
            bool canCancelEgaisTare;

            // An equivalent item pending unseal can always be cancelled, because
            // AddProductInCollection will just take it off the unseal list. This returns before
            // the server checks.
            if (egaisProductsForUnseal.Any(p => p.EqualsWithoutDate(egaisUnsealProduct)))
            {
                return true;
            }

            if (isMarkTare)
            {
                // A packed mark needs at least one local unseal record and no equivalent cancel
                // already pending. Queuing the same packed mark for cancel twice is refused.
                if (isPacked.HasValue && isPacked.Value)
                {
                    egaisMarksInfo = egaisMarksInfo ?? ServiceFactory.Instance.EgaisProductsService.GetEgaisMarkInfo(egaisUnsealProduct.EgaisMarkCode, egaisUnsealProduct.FsRarIdOrganization);

                    bool egaisTareIsUnsealed = Services.EgaisMarkUnsealService.GetUnsealedProductsCount(egaisUnsealProduct) >= 1;

                    bool egaisTareIsUnsealedInAnotherFrontGroup = egaisMarksInfo.Count > 0 && egaisMarksInfo.All(m => m.MarkCount == 0);

                    canCancelEgaisTare = egaisProductsForCancel.Count(p => p.EqualsWithoutDate(egaisUnsealProduct)) < 1 && egaisTareIsUnsealed;

                    // A mark that is not unsealed locally but has all states at count zero gets
                    // its own message about the other front, and the generic warning is not shown.
                    if (!canCancelEgaisTare && !egaisTareIsUnsealed && egaisTareIsUnsealedInAnotherFrontGroup)
                    {
                        Log.Info("Egais tare unsealed in out front.");
                        ShowMessage(EgaisLocalResources.CantCancelTareUnsealedOutFront, MessageType.Warning, false, false);
                        return false;
                    }
                }
                else
                {
                    // Unpacked marks pass this step, and their amounts are reconciled later by
                    // netting.
                    canCancelEgaisTare = true;
                }
            }
            else
            {
                // Non-mark products need more local unseal records than pending cancels. For
                // example, 2 unsealed with 1 cancel pending is allowed, but 2 unsealed with 2
                // pending is refused.
                canCancelEgaisTare = Services.EgaisMarkUnsealService.GetUnsealedProductsCount(egaisUnsealProduct)
                                     > egaisProductsForCancel.Count(p => p.EqualsWithoutDate(egaisUnsealProduct));
            }

            if (!canCancelEgaisTare)
            {
                Log.Info("Egais tare not yet unsealed or not enough quantity.");
                ShowMessage(EgaisLocalResources.EgaisTareNotYetUnsealed, MessageType.Warning, false, false);
                return false;
            }

            // Non-mark products skip the server checks.
            if (!isMarkTare) { return true; }

            // Cancelling a mark needs the server. When Controller.IsServerAvailable is false, the
            // cancel is refused.
            if (!Controller.IsServerAvailable)
            {
                Log.Info("Server unavailable.");
                ShowMessage(EgaisLocalResources.CantCancelServerUnavailable, MessageType.Warning, false, false);
                return false;
            }

            // CallSync waits for the server's answer before the scan handler continues.
            if (!ServiceClientFactory.EgaisUnsealService.CanBeCancelledNow(egaisUnsealProduct.FsRarIdOrganization,
                                                                          egaisUnsealProduct.EgaisAlcCode,
                                                                          egaisUnsealProduct.EgaisMarkCode)
                                      .CallSync())
            {
                Log.Info("Can not cancel, bacause tare unseal in EGAIS.");
                ShowMessage(EgaisLocalResources.CantCancelEgaisProduct, MessageType.Warning, false, false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asks the user for the opened amount of an unpacked product. The caller treats a null
        /// result as "amount not set".
        /// </summary>
        private decimal? EditUnpackedAmount(IEgaisProductInfo egaisProduct)
        {
            if (egaisProduct == null)
            {
                throw new ArgumentNullException("egaisProduct");
            }
            if (egaisProduct.Packed != null && egaisProduct.Packed.Value)
            {
                throw new ArgumentException("Egais product is packed.", "egaisProduct");
            }

            // The allowed input range is 0.01 to 999.999, and the popup starts at 1.
            const decimal MinAmount = 0.01M;
            const decimal MaxAmount = 999.999M;

            // The first not-deleted kilogram unit is used. When none exists, null is passed to the
            // popup.
            IMeasuringUnit measuringUnit = Services.ServerEntities.GetAllNotDeleted<IMeasuringUnit>()
                                                            .FirstOrDefault(u => u.Kind == MeasuringUnitKind.Kilogram);

            return
                ViewManager.ShowSimpleAmountEditPopup(EgaisLocalResources.EditUnpeackedAmountHeaderText,
                                                      egaisProduct.FullName,
                                                      measuringUnit,
                                                      Decimal.One,
                                                      MinAmount,
                                                      MaxAmount,
                                                      false);
        }

        /// <summary>
        /// Records an operation on the side chosen by SelectedAction. An opposite pending entry is
        /// offset rather than added, and a success message is shown either way.
        /// </summary>
        private void AddProductInCollection(EgaisUnsealProduct egaisUnsealProduct)
        {
            if (model.SelectedAction == EgaisUnsealEventAction.UNSEAL)
            {
                // Items with an amount (unpacked marks) always go through netting, whatever the
                // action.
                if (egaisUnsealProduct.UnpackedAmount != null)
                {
                    ChangeUnpackedAmountInCollection(egaisUnsealProduct);
                }
                else
                {
                    // When an equivalent item is pending cancel, Remove is called with the new
                    // item and nothing is added to the unseal list.
                    if (egaisProductsForCancel.Any(p => p.EqualsWithoutDate(egaisUnsealProduct)))
                    {
                        egaisProductsForCancel.Remove(egaisUnsealProduct);
                    }
                    else
                    {
                        // A new unseal also records its mark code, so a duplicate packed scan is
                        // caught before save.
                        egaisProductsForUnseal.Add(egaisUnsealProduct);
                        egaisMarks.Add(egaisUnsealProduct.EgaisMarkCode);
                    }
                }

                ShowMessage(EgaisLocalResources.EgaisMarkUnsealSuccessful, MessageType.Notification, false, false);
            }
            else
            {
                if (egaisUnsealProduct.UnpackedAmount != null)
                {
                    ChangeUnpackedAmountInCollection(egaisUnsealProduct);
                }
                else
                {
                    // Mirrors the unseal branch. An equivalent pending unseal is removed along
                    // with its mark code, and otherwise the item is queued for cancel.
                    if (egaisProductsForUnseal.Any(p => p.EqualsWithoutDate(egaisUnsealProduct)))
                    {
                        egaisProductsForUnseal.Remove(egaisUnsealProduct);
                        egaisMarks.Remove(egaisUnsealProduct.EgaisMarkCode);
                    }
                    else
                    {
                        egaisProductsForCancel.Add(egaisUnsealProduct);
                    }
                }

                ShowMessage(EgaisLocalResources.EgaisMarkCancelSuccessful, MessageType.Notification, false, false);
            }
        }

        /// <summary>
        /// Nets every pending entry equivalent to the scanned item into at most one entry. The net
        /// is the sum of pending unseal amounts minus pending cancel amounts, plus or minus the new
        /// amount depending on the action.
        /// </summary>
        private void ChangeUnpackedAmountInCollection(EgaisUnsealProduct egaisUnsealProduct)
        {
            // Sum skips null amounts and returns 0 for an empty sequence. With nothing pending,
            // the net starts at 0.
            decimal? unpackedAmount = egaisProductsForUnseal.Where(p => p.EqualsWithoutDate(egaisUnsealProduct))
                                                          .Sum(ep => ep.UnpackedAmount) -
                                      egaisProductsForCancel.Where(p => p.EqualsWithoutDate(egaisUnsealProduct))
                                                          .Sum(ep => ep.UnpackedAmount);

            // For example, with 1.5 pending unseal, a cancel of 0.5 gives 1.0 and a cancel of 2.0
            // gives -0.5.
            if (model.SelectedAction == EgaisUnsealEventAction.UNSEAL)
            {
                unpackedAmount = unpackedAmount + egaisUnsealProduct.UnpackedAmount;
            }
            else
            {
                unpackedAmount = unpackedAmount - egaisUnsealProduct.UnpackedAmount;
            }

            // All equivalent entries on both sides are removed before the single netted entry is
            // added back.
            egaisProductsForCancel.RemoveAll(p => p.EqualsWithoutDate(egaisUnsealProduct));
            egaisProductsForUnseal.RemoveAll(p => p.EqualsWithoutDate(egaisUnsealProduct));

            // A positive net becomes one unseal entry, and its mark code is added to egaisMarks
            // only if not already there.
            if (unpackedAmount > 0)
            {
                var newEgaisUnsealProduct = new EgaisUnsealProduct(egaisUnsealProduct.Product,
                                                                   egaisUnsealProduct.EgaisAlcCode,
                                                                   egaisUnsealProduct.EgaisMarkCode,
                                                                   egaisUnsealProduct.ProductBarCode,
                                                                   egaisUnsealProduct.WriteoffType,
                                                                   egaisUnsealProduct.FsRarIdOrganization,
                                                                   unpackedAmount,
                                                                   egaisUnsealProduct.OpenTime,
                                                                   egaisUnsealProduct.Volume);

                egaisProductsForUnseal.Add(newEgaisUnsealProduct);

                if (!egaisMarks.Contains(egaisUnsealProduct.EgaisMarkCode))
                {
                    egaisMarks.Add(egaisUnsealProduct.EgaisMarkCode);
                }
            }
            else if (unpackedAmount < 0)
            {
                var newEgaisUnsealProduct = new EgaisUnsealProduct(egaisUnsealProduct.Product,
                                                                   egaisUnsealProduct.EgaisAlcCode,
                                                                   egaisUnsealProduct.EgaisMarkCode,
                                                                   egaisUnsealProduct.ProductBarCode,
                                                                   egaisUnsealProduct.WriteoffType,
                                                                   egaisUnsealProduct.FsRarIdOrganization,
                                                                   -unpackedAmount,
                                                                   egaisUnsealProduct.OpenTime,
                                                                   egaisUnsealProduct.Volume);

                egaisProductsForCancel.Add(newEgaisUnsealProduct);

                if (egaisMarks.Contains(egaisUnsealProduct.EgaisMarkCode))
                {
                    egaisMarks.Remove(egaisUnsealProduct.EgaisMarkCode);
                }
            }
            else
            {
                if (egaisMarks.Contains(egaisUnsealProduct.EgaisMarkCode))
                {
                    egaisMarks.Remove(egaisUnsealProduct.EgaisMarkCode);
                }
            }
        }

        /// <summary>
        /// Path for a plain product barcode. The product must have at least one alcohol code that
        /// resolves to EGAIS product info.
        /// </summary>
        private void UnsealOrCancelNotMarkTare(IProduct rmsProduct, string productBarcode)
        {
            if (rmsProduct == null)
            {
                throw new ArgumentNullException("rmsProduct");
            }

            model.SelectedProduct = null;
            IReadOnlyCollection<string> alcCodes = ServiceFactory.Instance.EgaisProductsService.GetAlcCodesByProduct(rmsProduct.Id);

            if (!alcCodes.Any())
            {
                ShowMessage(EgaisLocalResources.CantFindAlcCode, MessageType.Warning, false, false);
                return;
            }

            ICollection<IEgaisProductInfo> egaisProducts = new List<IEgaisProductInfo>();

            foreach (string alcCode in alcCodes)
            {
                IEgaisProductInfo egaisProduct = ServiceFactory.Instance.EgaisProductsService.GetEgaisProductsInfo(alcCode);

                if (egaisProduct != null)
                {
                    egaisProducts.Add(egaisProduct);
                }
            }

            // When none of the alcohol codes resolves, the scan ends without any message.
            if (!egaisProducts.Any())
            {
                return;
            }

            model.SelectedRmsProduct = rmsProduct;
            // The success message is shown before the cancel check. A refusal from CanCancel
            // replaces it with a warning.
            ShowMessage(EgaisLocalResources.EgaisMarkUnsealSuccessful, MessageType.Notification, false, false);

            // A non-mark operation carries no alcohol code or mark code. The RMS product and
            // barcode identify it.
            var egaisUnsealProduct = new EgaisUnsealProduct(rmsProduct, null, null, productBarcode,
                                                            model.SelectedWriteoffType, model.SelectedOrganization.FsRarId,
                                                            null, DateTime.Now, null);

            if (model.SelectedAction == EgaisUnsealEventAction.CANCEL
                && !CanCancel(egaisUnsealProduct, false, false, null)) { return; }

            AddProductInCollection(egaisUnsealProduct);
            model.CountOperations++;
        }

        /// <summary>
        /// Changing the action, organization or write-off type clears the shown product and
        /// message. Pending operations are kept.
        /// </summary>
        private void ClearShowInfo(object sender, EventArgs e)
        {
            model.SelectedProduct = null;
            model.SelectedRmsProduct = null;
            model.Message = String.Empty;
        }

        /// <summary>
        /// Starting a roll creates a new token source and shows the progress bar with the reading
        /// message.
        /// </summary>
        private void CardSlideStartedHandler(object sender, EventArgs e)
        {
            ShowMessage(EgaisLocalResources.ReadingBarCode, MessageType.Notification, true, true);
            Log.Info("Start reading the barcode.");
        }

        /// <summary>
        /// After a roll completes, the reading message stays for ClearMessageDelay and is then
        /// cleared. This happens only if the roll is still active on the UI thread.
        /// </summary>
        private void CardRollCompletedHandler(object sender, CardRollCompletedEventArgs args)
        {
            UiDispatcher.Execute(() =>
            {
                // The check is false when the token source is null, so no clear is scheduled once
                // a roll has ended.
                if (cardRollingCts?.IsCancellationRequested == false)
                {
                    // Ставим задержку, чтобы сообщение висело немного дольше при отсутствии ответной обработки.
                    Task.Delay(ClearMessageDelay, cardRollingCts.Token)
                        .ContinueWith(_ => ShowMessage(String.Empty, MessageType.Notification, false, true), TaskContinuationOptions.NotOnCanceled);
                }
            });

            Log.Info("Completed reading the barcode.");
        }

        /// <summary>
        /// Shows a lower-cased, formatted read error as a warning, which also ends the roll.
        /// </summary>
        private void CardRollFailedHandler(object sender, EventArgs<object> args)
        {
            // The value is cast to string, and a null value gives a null message.
            var errorMessage = ((string)args.Value)?.ToLower(CultureInfo.InvariantCulture);
            // An empty or null error produces an empty warning, which clears the text and ends the
            // roll but logs nothing.
            var message = errorMessage.IsNullOrEmpty()
                              ? String.Empty
                              : string.Format(EgaisLocalResources.MarkUnsealErrorReadBarcodeFormat, errorMessage);
            ShowMessage(message, MessageType.Warning, false, false);
            if (!errorMessage.IsNullOrEmpty())
                Log.Info("Error when reading the barcode: " + errorMessage);
        }

        /// <summary>
        /// All state changes run through UiDispatcher.Execute, so cardRollingCts and the model are
        /// changed there.
        /// </summary>
        private void ShowMessage(string message, MessageType type, bool newCardRollStarted, bool showOnlyIfCardRollInProgress)
        {
            UiDispatcher.Execute(() =>
            {
                bool isReadingCardStarted = cardRollingCts != null && !cardRollingCts.IsCancellationRequested;

                // A new roll replaces the token source without cancelling the previous one.
                if (newCardRollStarted)
                {
                    cardRollingCts = new CancellationTokenSource();
                }
                else
                {
                    // Requests that apply only during a roll, such as the delayed clear, are
                    // dropped when no roll is active.
                    if (showOnlyIfCardRollInProgress && !isReadingCardStarted)
                        return;

                    // Every other message ends any roll in progress and cancels its pending
                    // delayed clear.
                    cardRollingCts?.Cancel();
                    cardRollingCts = null;
                }

                // The progress bar is visible only while a roll has just started. Any later
                // message hides it.
                model.ProgressBarVisible = newCardRollStarted;
                model.Message = message;
                model.MessageType = type;
            });
        }
    }
}
