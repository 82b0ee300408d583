/*
 * Runs the popup in which a user scans, types or skips a commodity marking code for one order
 * entry, and writes each outcome into the shared edit model: CommodityMarkInfo, Codes,
 * ScannedMarksCount, CanSave, CanScanAgain, IsMarkProcessing and the status text. Scans arrive
 * through the input observable and static routed events. A scan goes to the device identifier-code
 * handlers when any exist; otherwise it goes to MarkBarcodeScanned, which runs duplicate,
 * ownership, packaging and count checks before CheckMark. CheckMark chooses between a local FFD
 * 1.2 register, the main cash or no check, and for an online check it builds a ChequeSale from the
 * order's prices and taxes. The isCheckingMark flag makes a scan that arrives during a check do
 * nothing, and ShowMessage owns the cancellation source that links the reading message to a
 * card-roll read. In single-scan mode an accepted mark closes the popup; in multi-scan mode
 * CanSave follows MinMarkCount and ScannedMarksCount.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Brarovo;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Controllers.Core;
using AditionalEvents = IxteMex.Common.Ui.MvcFramework.Events;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Exceptions;
using CommodityMarkCheckResultFlags = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CommodityMarkCheckResultFlags;
using DialogResult = IxteMex.Common.MessageBox.DialogResult;
using CheckFfd12MarkingTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Subscriptions passed to AddDisposable end with the controller; the static event handlers
    /// below are attached with += and do not go through that list.
    /// </summary>
    public sealed class CommodityMarkEditController : PopupController
    {
        /// <summary>
        /// Non-null and not cancelled only while a barcode read is in progress. Only ShowMessage
        /// replaces it: a call with newCardRollStarted creates a new source, and any other call
        /// that is not skipped cancels it and sets it to null. CardRollCompletedHandler uses its
        /// token to time the clearing of the reading message.
        /// </summary>
        private CancellationTokenSource cardRollingCts;
        /// <summary>
        /// Milliseconds the reading message stays after a completed read before it is cleared.
        /// </summary>
        private const int ClearMessageDelay = 600;

        /// <summary>
        /// Set to true while MarkBarcodeScanned or the Belarus handler is processing a mark. Other
        /// mark handlers log and return when they see it, and the card-roll handlers then change
        /// only the message, not the model flags. A Disposable resets it, so early returns also
        /// clear it.
        /// </summary>
        private bool isCheckingMark;

        private readonly ICommodityMarkEditModel model;

        public CommodityMarkEditController(
            ICommodityMarkEditModel model,
            IPopup control,
            IInputObservable inputEvents)
            : base(control)
        {
            // Only the model is checked here; control is handed to the base class and inputEvents
            // is used at once for subscriptions.
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            this.model = model;
            this.isCheckingMark = false;

            // Card-roll started, completed and failed feed the reading message and the processing
            // flags.
            AddDisposable(inputEvents.SubscribeToCardRollStarted(this.CardSlideStartedHandler));
            AddDisposable(inputEvents.SubscribeToCardRollCompleted(this.CardRollCompletedHandler));
            AddDisposable(inputEvents.SubscribeToCardRollFailed(this.CardRollFailedHandler));

            // Barcodes that are not recognised as marks arrive here; OnCustomBarcodeScanned warns
            // only when the second tuple item is true.
            AddDisposable(inputEvents.CustomBarcodeScanned.Subscribe(this.OnCustomBarcodeScanned));

            // Regional mark scans: Ukraine and tobacco both end in MarkBarcodeScanned, while
            // Belarus has its own shorter flow with no register check.
            AditionalEvents.TobaccoMarkBarcodeScanned += this.Events_TobaccoMarkBarcodeScanned;
            AditionalEvents.UkraineMarkBarcodeScanned += this.Events_UkraineMarkBarcodeScanned;
            AditionalEvents.BelarusMarkBarcodeScanned += this.Events_BelarusMarkBarcodeScanned;

            // The packaging, clear, manual-entry and skip buttons also arrive as static events.
            AditionalEvents.MarkPackagingAmountPlus += this.Events_MarkPackagingAmountPlus;
            AditionalEvents.MarkPackagingAmountMinus += this.Events_MarkPackagingAmountMinus;
            AditionalEvents.MarkInfoClear += this.Events_MarkInfoClear;
            AditionalEvents.SetMarkManually += this.Events_SetMarkManually;
            AditionalEvents.SkipMarkScan += this.Events_SkipMarkScan;
        }

        /// <summary>
        /// Item1 is the scanned text and Item2 decides whether to warn. When Item2 is false the
        /// scan is ignored, and the result value is never set here.
        /// </summary>
        private void OnCustomBarcodeScanned(EventArgsWithResult<(string, bool), bool> result)
        {
            if (!result.Value.Item2)
                return;
            var message = string.Format(CommodityMarkLocalResources.WarningBarcodeIsNotMarking, result.Value.Item1);
            Controller.MessageBox.ShowWarning(
                message,
                false,
                okBtnText: CommodityMarkLocalResources.ReadAgain);
        }

        private void Events_MarkPackagingAmountPlus(object sender, RoutedEventArgs e)
        {
            // The controller applies no bound before changing the amount, in either direction.
            model.PackagingAmount++;
        }

        private void Events_MarkPackagingAmountMinus(object sender, RoutedEventArgs e)
        {
            model.PackagingAmount--;
        }

        private void Events_SkipMarkScan(object sender, EventArgs e)
        {
            // Skipping does something only when identifier-code handlers exist. An empty code is
            // then sent through the support check, and the handler's answer decides whether
            // CanSave becomes true.
            if (Controller.Services.Devices.HasIdentifierCodeHandlers())
            {
                GetIdentifierCodeSupportResult(String.Empty);
            }
        }

        #region CardSlide

        // --- ROLLING ---

        private void CardSlideStartedHandler(object sender, EventArgs e)
        {
            // While a check is running it owns the model flags, so a new read changes only the
            // message.
            if (!isCheckingMark)
            {
                if (model.IsSingleScanMode)
                {
                    // In single-scan mode a new read makes the current mark unsaveable until it is
                    // checked; in multi-scan mode the earlier CanSave value is kept.
                    model.CanSave = false;
                }
                model.CanScanAgain = false;
                model.IsMarkProcessing = true;
                model.CanEditPackagingAmount = false;
            }
            // Starting a roll creates a fresh cancellation source and shows the progress bar.
            ShowMessage(CommodityMarkLocalResources.ReadingBarcode, MessageType.Notification, true, true);
            this.Log.Info("Start reading the barcode.");
        }

        private void CardRollCompletedHandler(object sender, CardRollCompletedEventArgs args)
        {
            // Acts only while the read begun in CardSlideStartedHandler is still current. If a
            // scan handler has already shown a result, ShowMessage has cancelled or cleared the
            // source, and the completion does nothing. A null source makes the comparison false.
            if (cardRollingCts?.IsCancellationRequested == false)
            {
                // The delay uses the same token, so a newer message cancels the clearing.
                // NotOnCanceled skips the continuation after cancellation, and
                // showOnlyIfCardRollInProgress makes the clear do nothing if the roll ended in the
                // meantime.
                Task.Delay(ClearMessageDelay, cardRollingCts.Token).ContinueWith(_ => ShowMessage(null, MessageType.Notification, false, true), TaskContinuationOptions.NotOnCanceled);
                model.CanScanAgain = true;
                model.IsMarkProcessing = false;
                this.Log.Info("Completed reading the barcode.");
            }
        }

        private void CardRollFailedHandler(object sender, EventArgs<object> args)
        {
            // As in the start handler, model flags are left alone while a check is running.
            if (!isCheckingMark)
            {
                model.IsMarkProcessing = false;
                var editModel = this.model;
                // Packaging editing reopens only when the model allows it and the popup is not
                // removing a mark.
                if (editModel != null && editModel.CanSetPackagingAmount && !editModel.IsDeleteMark)
                {
                    model.CanEditPackagingAmount = true;
                }
            }
            // The failure payload must be a string or null; it is lower-cased with the invariant
            // culture before being put into the message.
            var message = ((string) args.Value)?.ToLower(System.Globalization.CultureInfo.InvariantCulture);
            // A null or empty reason gives a null text, which clears the status area even though
            // the type is Error.
            string messageText = message.IsNullOrEmpty() ? null : string.Format(CommodityMarkLocalResources.ErrorReadBarcodeFormat, message);
            // This is not a roll start and not conditional, so it cancels the roll source and
            // hides the progress bar.
            ShowMessage(messageText, MessageType.Error);
            if (!message.IsNullOrEmpty())
            {
                this.Log.Info("Error when reading the barcode: " + message);
            }
        }

        private void Events_MarkInfoClear(object sender, RoutedEventArgs e)
        {
            // Clearing during a check would overwrite the state the check is still writing.
            if (this.isCheckingMark)
            {
                this.Log.Info("Nothing to do. Mark is checking");
                return;
            }

            var editModel = this.model;
            if (editModel != null && editModel.CanSetPackagingAmount && !editModel.IsDeleteMark)
            {
                this.model.CanEditPackagingAmount = true;
            }

            // Scanned marks are reset only in multi-scan mode; single-scan mode keeps them.
            if (this.model.IsSingleScanMode == false)
            {
                this.model.ResetScannedMarks();
            }

            // CanSave is recomputed as after an error: from the counts in multi-scan mode, and
            // false in single-scan mode.
            this.UpdateCanSaveStatusOnError();
            this.model.CanScanAgain = false;
            this.model.IsMarkProcessing = false;
            
            ShowMessage(null, MessageType.Notification);
            
            this.Log.Info("Mark info was cleared.");
        }

        /// <summary>
        /// Asks the device services whether a code is supported for the current entry, then applies
        /// the answer to the model. An unsupported code puts the model into the error state with
        /// CanScanAgain true. A supported code replaces CommodityMarkInfo, appends to Codes and
        /// sets CanSave. It changes neither ScannedMarksCount nor isCheckingMark.
        /// </summary>
        private IdentifierCodeSupportResult GetIdentifierCodeSupportResult(string code)
        {
            IBaseOrderEntity baseOrder;
            // The order must be a delivery builder or an IBaseOrderBuilder. The null check and the
            // cast both run before the try block, so their exceptions reach the caller.
            if (model.Order is IDeliveryOrderBuilder deliveryOrderBuilder)
            {
                baseOrder = deliveryOrderBuilder.ToBaseOrder();
            }
            else
            {
                if (model.Order == null)
                    throw new ArgumentNullException("Order");

                baseOrder = ((IBaseOrderBuilder)model.Order).ToBaseOrder();
            }

            // The default answer is "not supported" with the error text for the code. It remains
            // when the entry is neither a product item nor a choice binding, or when the device
            // call throws.
            var result = new IdentifierCodeSupportResult
            {
                IsSupported = false,
                CodeHandlerFlags = default(IdentifierCodeHandlerFlags),
                Message = string.Format(CommodityMarkLocalResources.ErrorCheckMarkFormat, code)
            };

            try
            {
                // The product item is passed only when it is one of the order's items; otherwise
                // null is passed with the same order.
                if (model?.DishOrderEntry is IProductOrderItem productOrderItem)
                {
                    result = Controller.Services.Devices.CheckIdentifierCodeSupport(
                        baseOrder,
                        baseOrder.Items.Contains<IRootOrderItem>(productOrderItem) ? productOrderItem : null,
                        code,
                        model.IsDeleteMark);
                }

                // A choice binding needs a parent item. The entry and its parent are passed only
                // when the entry belongs to that parent, and if an entry matched both type tests
                // this second call's result would be the one kept.
                if (model?.DishOrderEntry is IChoiceBindingEntry choiceBindingEntry && model.ParentOrderItem != null)
                {
                    var isEntryOfParent = model.ParentOrderItem.ChoiceBindingEntries.Contains<IChoiceBindingEntry>(choiceBindingEntry);
                    result = Controller.Services.Devices.CheckIdentifierCodeSupport(
                        baseOrder,
                        isEntryOfParent ? choiceBindingEntry : null,
                        isEntryOfParent ? model.ParentOrderItem : null,
                        code,
                        model.IsDeleteMark);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the caller sees the default
                // unsupported result and its error message.
                this.Log.Error($"Error while checking identifier code support. Code: '{code}', OrderId: {model.Order?.Id}", ex);
            }

            // Unsupported: the user may scan again. The handler's message is shown as an error, or
            // the status is cleared when the handler gives none.
            if (!result.IsSupported)
            {
                this.UpdateCanSaveStatusOnError();
                this.model.CanScanAgain = true;
                this.model.IsMarkProcessing = false;
                if (!string.IsNullOrWhiteSpace(result.Message))
                {
                    ShowMessage(result.Message, MessageType.Error);
                }
                else
                {
                    ShowMessage(null, MessageType.Notification);
                }
                return result;
            }

            // The handler's own message wins; without one the code is shown in the standard mark
            // format.
            ShowMessage(string.IsNullOrWhiteSpace(result.Message)
                ? string.Format(CommodityMarkLocalResources.BarcodeMarkFormat, code)
                : result.Message);
            var barcode = BarcodeHelper.Parse(code);
            // Codes grows by one on every supported call; this path does not check for duplicates.
            this.model.CommodityMarkInfo = new CommodityMarkInfo(barcode, model.SelectedContainer, model.PackagingAmount);
            this.model.Codes.Add(code);
            this.model.CanScanAgain = true;
            this.model.IsMarkProcessing = false;
            this.model.CanSave = true;
            return result;
        }

        private void Events_SetMarkManually(object sender, RoutedEventArgs e)
        {
            if (this.isCheckingMark)
            {
                this.Log.Debug("Nothing to do. Mark is checking");
                return;
            }

            // A null return means the user cancelled the keyboard dialog.
            var barcodeValue = ViewManager.MessageBox.ShowKeyboard(
                    CommodityMarkLocalResources.MarkedProducts,
                    false,
                    string.Empty,
                    int.MaxValue,
                    false);
            if (barcodeValue == null)
            {
                this.Log.Info("Manual set of commodity mark was canceled");
                return;
            }
            // The parsed barcode is used only on the path without identifier-code handlers.
            IBarcode barcode = BarcodeHelper.Parse(barcodeValue);

            // When handlers exist, their answer is the whole decision: no duplicate, packaging or
            // register checks run for manual input.
            if (Controller.Services.Devices.HasIdentifierCodeHandlers())
            {
                this.GetIdentifierCodeSupportResult(barcodeValue);
                return;
            }

            // Manual entry stores the mark and its code before validation, so a failed packaging
            // check still leaves the code in Codes. The isCheckingMark guard is not set on this
            // path.
            this.model.CommodityMarkInfo = new CommodityMarkInfo(barcode, model.SelectedContainer, model.PackagingAmount);
            this.model.Codes.Add(barcode.BarcodeString);

            this.model.CanScanAgain = true;
            this.model.IsMarkProcessing = false;            
            
            // On failure ValidatePackagedProductMark has already set the error state and shown the
            // message.
            if (!this.ValidatePackagedProductMark(barcode))
                return;

            // After a manual entry, saving also depends on the register check returning
            // CanSave.
            model.CanSave = CheckMark().HasFlag(CommodityMarkCheckResultFlags.CanSave);            
            // For a packaged product the two placeholders receive the packaging amount and the
            // container amount; for example, PackagingAmount 2 with a container of Amount 10 fills
            // in 2 and 10.
            var message = model.PackagingAmount == null
                ? CommodityMarkLocalResources.MarkIsManuallySet
                : string.Format(CommodityMarkLocalResources.MarkIsManuallySetFor, model.PackagingAmount, model.SelectedContainer?.Amount);
            ShowMessage(message);            
            this.Log.Info("Commodity mark was manually scanned");
        }

        /// <summary>
        /// Ukraine scans use the full MarkBarcodeScanned flow with no weight adjustment; its
        /// boolean result is dropped.
        /// </summary>
        private void Events_UkraineMarkBarcodeScanned(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            var barcode = e.Value;
            this.MarkBarcodeScanned(barcode);
        }
        
        /// <summary>
        /// The Belarus flow checks only duplicates on add and presence on removal. It runs no
        /// packaging validation, no max-count rule and no register check.
        /// </summary>
        private void Events_BelarusMarkBarcodeScanned(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            if (this.isCheckingMark)
            {
                this.Log.Info("Nothing to do. Mark is checking");
                return;
            }

            var barcode = e.Value;
            // CanSave is preset from whether any code exists, so a rejected duplicate leaves
            // saving allowed when earlier codes are present.
            this.model.CanSave = this.model.Codes.Any();
            this.isCheckingMark = true;
            this.model.IsMarkProcessing = true;
            
            // Dispose runs when the block ends, on every return and on exceptions, so the guard
            // and the processing flag are cleared on each path.
            using (Disposable.Create(() =>
            {
                this.isCheckingMark = false;
                this.model.IsMarkProcessing = false;
            }))
            {
                if (Controller.Services.Devices.HasIdentifierCodeHandlers())
                {
                    this.GetIdentifierCodeSupportResult(barcode.BarcodeString);
                    return;
                }
                
                if (!model.IsDeleteMark)
                {
                    // On add, a code already in Codes is rejected and CanSave keeps the value
                    // preset above.
                    if (this.model.Codes.Contains(barcode.BarcodeString))
                    {
                        this.ShowMessage(CommodityMarkLocalResources.MarkAlreadyRead, MessageType.Error);
                        return;
                    }
                }
                else
                {
                    // On removal the code must be in Codes, in a not-deleted product or modifier
                    // of the order, or among the intermediate mark barcodes.
                    if (!this.IsNotDeletedDishWithCodeExist(barcode.BarcodeString))
                    {
                        this.ShowMessage(CommodityMarkLocalResources.MarkNotYetRead, MessageType.Error);
                        this.UpdateCanSaveStatusOnError();
                        return;
                    }
                }

                this.model.CommodityMarkInfo = new CommodityMarkInfo(barcode, model.SelectedContainer, model.PackagingAmount);
                this.model.Codes.Add(barcode.BarcodeString);
                // The counter grows for both additions and removals on this path.
                this.model.ScannedMarksCount++;
                this.ShowMessage(string.Format(CommodityMarkLocalResources.BarcodeMarkFormat, barcode));
                this.model.CanSave = true;

                // A removal closes the popup with Ok after the first accepted mark.
                if (this.model.IsDeleteMark)
                {
                    this.ClosePopup(DialogResult.Ok);
                }
            }
        }

        /// <summary>
        /// Multi-scan mode with MinMarkCount 3 gives false at 2 scanned marks and true at 3. With
        /// MinMarkCount 0 any stored code allows saving. Single-scan mode always gives false.
        /// </summary>
        private void UpdateCanSaveStatusOnError()
        {
            if (!model.IsSingleScanMode)
            {
                if (model.MinMarkCount > 0)
                {
                    model.CanSave = model.ScannedMarksCount >= model.MinMarkCount;
                }
                else
                {
                    model.CanSave = model.Codes.Any();
                }
            }
            else
            {
                model.CanSave = false;
            }
        }

        /// <summary>
        /// The common tail for rejected marks. Every caller in this file passes only the message,
        /// so CanScanAgain becomes true.
        /// </summary>
        private void SetErrorStateAndShowMessage(string errorMessage, bool canScanAgain = true)
        {
            ShowMessage(errorMessage, MessageType.Error);
            UpdateCanSaveStatusOnError();
            model.CanScanAgain = canScanAgain;
            model.IsMarkProcessing = false;
        }

        /// <summary>
        /// A MaxMarkCount of zero means no limit, and single-scan mode is never limited. With
        /// MaxMarkCount 5 and 5 marks scanned, the next scan is refused.
        /// </summary>
        private bool IsMaxMarkCountReached
        {
            get
            {
                if (model.IsSingleScanMode || model.MaxMarkCount == 0)
                {
                    return false;
                }
                return model.ScannedMarksCount >= model.MaxMarkCount;
            }
        }

        private void Events_TobaccoMarkBarcodeScanned(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            var barcode = e.Value;

            decimal? newAmount = null;

            // Entries that are not product builders take no weight and use the common flow
            // directly.
            if (!(model.DishOrderEntry is IProductOrderItemBuilder builder))
            {
                MarkBarcodeScanned(barcode);
                return;
            }

            // Only kilogram and litre units take the item amount from the DataMatrix weight.
            bool lowerThanScalesPrecision = builder.Dish.MeasuringUnit?.Kind == MeasuringUnitKind.Kilogram ||
                                            builder.Dish.MeasuringUnit?.Kind == MeasuringUnitKind.Litre;

            var barcodeWithWeight = barcode as BarcodeDataMatrix;
            // The DataMatrix weight must parse as an integer, which is then divided by 1000;
            // "1250" gives an amount of 1.25. A weight that does not parse leaves the amount
            // unchanged.
            if (barcodeWithWeight?.Weight != null && lowerThanScalesPrecision && Int32.TryParse(barcodeWithWeight.Weight, out var weightInGr))
            {
                    newAmount = (decimal) weightInGr / 1000;
            }

            // The item amount changes only after the mark was accepted with CanSave true. In
            // single-scan mode the popup has already been closed by that point.
            if (MarkBarcodeScanned(barcode, newAmount) && newAmount.HasValue)
            {
                Controller.Services.Orders.ChangeCookingItemAmount(builder, newAmount.Value);
            }
        }

        /// <summary>
        /// Returns true only when the mark was stored and CanSave is still true after the register
        /// check. Every false return comes after the error message has been shown.
        /// </summary>
        private bool MarkBarcodeScanned(IBarcode barcode, decimal? newAmount = null)
        {
            if (isCheckingMark)
            {
                this.Log.Info("Nothing to do. Mark is checking");
                return false;
            }

            // Only isCheckingMark is reset by the Disposable below. Each exit path must therefore
            // clear IsMarkProcessing itself, which SetErrorStateAndShowMessage and the
            // support-result method do.
            isCheckingMark = true;
            model.IsMarkProcessing = true;
            model.CanScanAgain = false;
            model.CanEditPackagingAmount = false;

            // Read once here to skip the duplicate check; CheckMark reads the same feature again
            // on its own.
            var fiscalizationUkraine = Controller.Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_UKRAINE_FISCALIZATION);
            using (Disposable.Create(() => isCheckingMark = false))
            {
                // In single-scan mode the previous mark is dropped before the checks; in
                // multi-scan mode the first mark info is kept and later scans only add codes.
                if (model.IsSingleScanMode || model.CommodityMarkInfo == null)
                {
                    model.CommodityMarkInfo = null;
                }

                Log.Info($"Mark '{barcode}' was read.");
                ShowMessage(string.Format(CommodityMarkLocalResources.BarcodeMarkFormat, barcode));

                // With identifier-code handlers the handler's IsSupported is returned before any
                // duplicate check in this method.
                if (Controller.Services.Devices.HasIdentifierCodeHandlers())
                {
                    return this.GetIdentifierCodeSupportResult(barcode.BarcodeString).IsSupported;
                }
                
                // A plain addition (not a correction, not a removal, no packaging) outside Ukraine
                // fiscalization rejects a mark that a not-deleted item already carries.
                if (model is
                    {
                        IsCorrectionCheque: false,
                        IsDeleteMark: false,
                        CanSetPackagingAmount: false,
                    } &&
                    !fiscalizationUkraine)
                {
                    if (IsNotDeletedDishWithMarkExist(barcode.BarcodeString))
                    {
                        SetErrorStateAndShowMessage(CommodityMarkLocalResources.MarkAlreadyRead);
                        return false;
                    }
                }

                // Correction cheques are checked against the correction cheque items instead of
                // the order.
                if (model.IsCorrectionCheque)
                {
                    if (!model.IsDeleteMark)
                    {
                        if (IsCorrectionChequeMarkDuplicate(barcode.BarcodeString))
                        {
                            SetErrorStateAndShowMessage(CommodityMarkLocalResources.MarkAlreadyRead);
                            return false;
                        }
                    }
                    else
                    {
                        if (!IsCorrectionChequeItemContainsMark(barcode.BarcodeString))
                        {
                            SetErrorStateAndShowMessage(CommodityMarkLocalResources.MarkNotYetRead);
                            return false;
                        }
                    }
                }

                // An ordinary removal needs the mark to exist. In multi-scan mode it must also be
                // one of the current entry's codes; when the entry or its Codes is null, that
                // second test is skipped.
                if (model is { IsCorrectionCheque: false, IsDeleteMark: true })
                {
                    if (!IsNotDeletedDishWithMarkExist(barcode.BarcodeString))
                    {
                        SetErrorStateAndShowMessage(CommodityMarkLocalResources.MarkNotYetRead);
                        return false;
                    }

                    if (!model.IsSingleScanMode)
                    {
                        var dishOrderEntry = model.DishOrderEntry;
                        if (dishOrderEntry?.Codes != null &&
                            !model.DishOrderEntry!.Codes.Any(codeList => codeList.Any(code => code.Code.Value == barcode.BarcodeString)))
                        {
                            SetErrorStateAndShowMessage(CommodityMarkLocalResources.MarkBelongsToAnotherProduct);
                            return false;
                        }
                    }
                }

                if (!ValidatePackagedProductMark(barcode))
                {
                    return false;
                }

                // A DataMatrix with no commodity code can be accepted only by a user with the PIN
                // permission for dangerous operations; everyone else is told to read again.
                if (barcode is BarcodeDataMatrix barcodeDataMatrix && barcodeDataMatrix.CommodityCode == null)
                {
                    Log.Error("Can't check mark: CommodityCode is null ");
                    if (ViewManager.PermissionChecker.UserAllowed(Permission.DANGEROUS_OPS_BY_PIN))
                    {
                        if (MessageBox.ShowYesNo(
                            string.Format(CommodityMarkLocalResources.WarningBarcodeIsNotMarking, barcode.BarcodeString),
                            string.Empty,
                            CommodityMarkLocalResources.Continue,
                            CommodityMarkLocalResources.ReadAgain))
                        {
                            Log.Info($"Marking code {barcode.BarcodeString} has unsupported format but accepted by user {CurrentUser?.Name}.");
                            // Accepting goes on to the max-count rule, the code list and the
                            // register check, where CanSave is recomputed.
                            model.CanSave = true;
                        }
                        else
                        {
                            UpdateCanSaveStatusOnError();
                            // Unlike the other rejections, CanScanAgain is set to false here.
                            model.CanScanAgain = false;
                            model.IsMarkProcessing = false;
                            ShowMessage(null, MessageType.Notification);
                            return false;
                        }
                    }
                    else
                    {
                        var message = string.Format(
                            CommodityMarkLocalResources.WarningBarcodeIsNotMarking,
                            barcode.BarcodeString);
                        MessageBox.ShowWarning(message, false, okBtnText: CommodityMarkLocalResources.ReadAgain);
                        UpdateCanSaveStatusOnError();
                        model.CanScanAgain = false;
                        model.IsMarkProcessing = false;
                        ShowMessage(null, MessageType.Notification);
                        return false;
                    }
                }

                // The limit is checked after validation and leaves CanSave untouched.
                if (this.IsMaxMarkCountReached)
                {
                    this.ShowMessage(string.Format(CommodityMarkLocalResources.MaxMarkCountReached, this.model.MaxMarkCount), MessageType.Error);
                    this.model.CanScanAgain = true;
                    this.model.IsMarkProcessing = false;
                    return false;
                }

                // In multi-scan mode only the first mark becomes CommodityMarkInfo, and the
                // ChequeSale for the register check is built from it.
                if (model.IsSingleScanMode || model.CommodityMarkInfo == null)
                {
                    this.model.CommodityMarkInfo = new CommodityMarkInfo(barcode, model.SelectedContainer, model.PackagingAmount);
                }

                this.model.Codes.Add(barcode.BarcodeString);

                // Only multi-scan additions are counted.
                if (!model.IsSingleScanMode)
                {
                    this.model.ScannedMarksCount++;
                }

                this.model.CanScanAgain = true;

                if (model.IsSingleScanMode)
                {
                    this.model.CanSave = true;
                }
                else
                {
                    // With MinMarkCount 2 the first scan gives false and the second gives true.
                    this.model.CanSave = model.MinMarkCount == 0 || model.ScannedMarksCount >= model.MinMarkCount;
                }

                CommodityMarkCheckResultFlags commodityMarkCheckResult = CommodityMarkCheckResultFlags.None;
                // Removals skip the fiscal register check; commodityMarkCheckResult stays
                // None, so CanSave keeps the value set above.
                if (!model.IsDeleteMark)
                {
                    // CheckMark may show its own messages; its flags, not the messages, decide
                    // saving.
                    commodityMarkCheckResult = this.CheckMark();
                    if (model.IsSingleScanMode)
                    {
                        this.model.CanSave = commodityMarkCheckResult.HasFlag(CommodityMarkCheckResultFlags.CanSave);
                    }
                    else
                    {
                        // Saving needs the CanSave flag; CheckMark returns None when
                        // the main cash is unreachable or its cafe session is closed.
                        this.model.CanSave = commodityMarkCheckResult.HasFlag(CommodityMarkCheckResultFlags.CanSave) &&
                                             (model.MinMarkCount == 0 || model.ScannedMarksCount >= model.MinMarkCount);
                    }
                }
                // IsMarkProcessing is cleared here for the accepted path after the register check.
                model.IsMarkProcessing = false;

                // In multi-scan mode a failed check still leaves the code in Codes and the counter
                // raised; only CanSave and the return value reflect the failure.
                if (!this.model.CanSave)
                {
                    return false;
                }

                // Ffd12NotFound is checked before MainCashMarkCheckSuccessful. The main-cash path
                // without an FFD 1.2 register sets CanSave plus Ffd12NotFound, and a
                // successful main-cash check sets MainCashMarkCheckSuccessful.
                if (commodityMarkCheckResult.HasFlag(CommodityMarkCheckResultFlags.Ffd12NotFound))
                {
                    ServiceFactory.Instance.Messages.AddWarningMessage(
                        CommodityMarkLocalResources.WarningFfd12NotSupported,
                        CommodityMarkLocalResources.Scanner,
                        CommonConstants.MarkScanWarningMessageShowInterval);
                }
                else if (commodityMarkCheckResult.HasFlag(CommodityMarkCheckResultFlags.MainCashMarkCheckSuccessful))
                {
                    ServiceFactory.Instance.Messages.AddWarningMessage(
                        CommodityMarkLocalResources.WarningMainCashMarkCheckSuccessful,
                        CommodityMarkLocalResources.Scanner,
                        CommonConstants.MarkScanWarningMessageShowInterval);
                }
                else
                {
                    // Reached when neither flag is set, which includes removals (whose flags stay
                    // None) and Ukraine fiscalization.
                    ServiceFactory.Instance.Messages.AddWarningMessage(
                        string.Format(CommodityMarkLocalResources.SuccessScanMark, model.CommodityMarkInfo.MarkBarcode),
                        CommodityMarkLocalResources.Scanner,
                        CommonConstants.MarkScanWarningMessageShowInterval);
                }

                // Single-scan mode closes on the first accepted mark; multi-scan mode stays open
                // for more scans.
                if (this.model.IsSingleScanMode)
                {
                    this.ClosePopup(DialogResult.Ok);
                }
                
                return true;
            }
        }

        /// <summary>
        /// Applies only to packaged products, where PackagingAmount is set. With no container, or a
        /// container of Amount 0, it sets CanSave true yet still returns false with an error. Plain
        /// additions also check marks already on the order and the package limit.
        /// </summary>
        private bool ValidatePackagedProductMark(IBarcode barcode)
        {
            if (model.PackagingAmount == null)
            {
                return true;
            }

            if (model.SelectedContainer == null || model.SelectedContainer.Amount == 0)
            {
                model.CanSave = true;
                model.CanScanAgain = true;
                model.IsMarkProcessing = false;
                ShowMessage(string.Format(CommodityMarkLocalResources.ErrorCheckMarkFormat, CommodityMarkLocalResources.NotSetContainer), MessageType.Error);
                Log.Error("Can't check mark: result checkFfd12Marking is null ");
                return false;
            }

            // The order checks run only for plain additions with both an order and an entry.
            if (model is
                {
                    Order: { } order,
                    DishOrderEntry: { } dishOrderEntry,
                    IsCorrectionCheque: false,
                    IsDeleteMark: false
                })
            {
                var alreadExistingMark = order.FindFirstExistingMark(barcode.BarcodeString, Guid.Empty);
                if (alreadExistingMark != null)
                {
                    // A mark already on a different dish is refused. On the same dish its
                    // container amount must match the one selected now; for example, an existing
                    // container of 10 against a selected 20 is refused.
                    if (alreadExistingMark.Dish.Id != model.DishOrderEntry.Dish.Id)
                    {
                        SetErrorStateAndShowMessage(OrderScreenLocalResources.MarkAlreadyRead);
                        return false;
                    }

                    if (alreadExistingMark.CommodityMark?.Container?.Amount != model.SelectedContainer?.Amount)
                    {
                        SetErrorStateAndShowMessage(
                            string.Format(
                                OrderScreenLocalResources.CannotChangeAmoutPackaging, 
                                barcode, 
                                alreadExistingMark.CommodityMark?.Container?.Amount
                            ));
                        return false;
                    }
                }

                // The limit is tested with the packaging amount; the returned limit and the
                // container amount are shown with the "##.##" format, so 12.5 appears as "12.5".
                if (!order.CanIncreaseProductAmountByBarcodeLimit((decimal)model.PackagingAmount, barcode.BarcodeString, model.SelectedContainer, out var markLimitByAmountInPackage))
                {
                    SetErrorStateAndShowMessage(string.Format(OrderScreenLocalResources.TheMarkedProductLimitIsOverReached, markLimitByAmountInPackage.ToString("##.##"), model.SelectedContainer?.Amount.ToString("##.##")));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Picks where the mark is verified: skipped under Ukraine fiscalization, then the local
        /// FFD 1.2 register, then the main cash. None is returned only when verification
        /// cannot run at all, and it blocks saving.
        /// </summary>
        private CommodityMarkCheckResultFlags CheckMark()
        {
            if (Controller.Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_UKRAINE_FISCALIZATION))
            {
                return CommodityMarkCheckResultFlags.CanSave;
            }
            var cashRegisterFfd12ForLocalTerminal = Controller.Services.LocalDevices.GetCashRegisterFfd12ForLocalTerminal();
            if (cashRegisterFfd12ForLocalTerminal != null)
            {
                Log.Info("A fiscal registrar with FFD 1.2 or higher was found on this cash register");
                return CheckFfd12Mark(cashRegisterFfd12ForLocalTerminal);
            }

            Log.Info("Any local fiscal registrar is null or version is not 1.2 or higher");

            // The main cash itself without an FFD 1.2 register allows saving and adds
            // Ffd12NotFound so that a warning is shown.
            if (Controller.Services.MainCash.IsMainCash)
            {
                Log.Info("This main cash register does not have any fiscal registrar with FFD 1.2 or higher");
                return CommodityMarkCheckResultFlags.CanSave | CommodityMarkCheckResultFlags.Ffd12NotFound;
            }

            // A terminal that is not the main cash needs an initialised, connected main cash;
            // otherwise None blocks saving.
            if (!Controller.Services.MainCash.IsInitialized || !Controller.Services.MainCash.IsConnected)
            {
                Log.Info("The main cash is not connected");
                ShowMessage(CommodityMarkLocalResources.MainCashNotConnected, MessageType.Error);
                return CommodityMarkCheckResultFlags.None;
            }

            if (!Controller.Services.MainCashRegister.HasFfd12CashRegister)
            {
                Log.Info("There is no fiscal registrar with FFD 1.2 or higher on the main cash register");
                return CommodityMarkCheckResultFlags.CanSave | CommodityMarkCheckResultFlags.Ffd12NotFound;
            }

            if (!Controller.Services.MainCashRegister.IsFfd12CafeSessionOpen)
            {
                Log.Info("Cafe sessions on main cash is closed");
                ShowMessage(CommodityMarkLocalResources.MainCashCafeSessionClosed, MessageType.Error);
                return CommodityMarkCheckResultFlags.None;
            }

            return this.CheckFfd12Mark(null);
        }

        /// <summary>
        /// A null cashRegister means the check goes to the main cash register. Each early exit
        /// returns CanSave, so the mark is accepted without online verification, except when
        /// the order context is missing, which returns None.
        /// </summary>
        private CommodityMarkCheckResultFlags CheckFfd12Mark(ICashRegister cashRegister)
        {
            if (cashRegister != null && !cashRegister.IsOfdVersion12OrHigher)
            {
                Log.Warn("CashRegister is not support check mark, ffd12.");
                return CommodityMarkCheckResultFlags.CanSave;
            }

            if (cashRegister == null && !Controller.Services.MainCashRegister.HasFfd12CashRegister)
            {
                Log.Warn("Main CashRegister is not support check mark, ffd12");
                return CommodityMarkCheckResultFlags.CanSave;
            }

            // Correction cheques are never sent for an online check.
            if(model.IsCorrectionCheque)
            {
                return CommodityMarkCheckResultFlags.CanSave;
            }

            if (model.DishOrderEntry == null || model.Order == null || model.ParentOrderItem == null)
            {
                Log.Warn($"CheckFfd12Mark can't be executed: model.DishOrderEntry = {model.DishOrderEntry}, model.Order = {model.Order}, model.ParentOrderItem = {model.ParentOrderItem}");
                return CommodityMarkCheckResultFlags.None;
            }

            try
            {
                // The NDS printing setting and the register id come from the local register, or
                // from the main cash when no register is given.
                var printNds = cashRegister?.PrintNds ?? Controller.Services.MainCashRegister.IsFfd12CashRegisterPrintNds;
                var id = cashRegister?.Id ?? Controller.Services.MainCashRegister.GetFfd12CashRegisterId();

                var orderEntry = model.DishOrderEntry;
                var vatData = orderEntry.FixedVat.GetOrDefault();
                var percent = vatData.VatPercent;
                // A tax id is used only when the VAT mapping belongs to this register; otherwise
                // it is empty.
                var taxId = vatData.Mapping != null && vatData.Mapping.CashRegisterId == id ? vatData.Mapping.TaxId : string.Empty;
                // When NDS is not printed, the taxable and calculated flags are false and the VAT
                // percent passed on becomes 0.
                var isTaxable = printNds && vatData.IsTaxable;
                var isCalculated = printNds && vatData.IsCalculated;
                var fiscalSection = Controller.Services.Products.GetFiscalSectionNumber(orderEntry, model.ParentOrderItem);
                // The guest is looked up by the parent item's guest id and is null when none
                // matches.
                var guest = model.Order.Guests.FirstOrDefault(g => g.Id == model.ParentOrderItem.GuestId);
                var orderTaxes = this.GetOrderTaxes(orderEntry);
                // A choice binding that is not cooked with the main dish uses its own cooking
                // place type; everything else uses the parent item's.
                var cookingPlaceType = orderEntry is IChoiceBindingEntry choiceBindingEntry && !choiceBindingEntry.GetCookWithMainDish()
                    ? choiceBindingEntry.GetCookingPlaceType()
                    : model.ParentOrderItem.CookingPlaceType;

                var chequeSale = this.GetChequeSaleItem(orderEntry, printNds ? percent : 0, taxId, isTaxable, isCalculated, fiscalSection, guest, orderTaxes, cookingPlaceType);

                if (cashRegister != null)
                {
                    return CheckFfd12MarkLocal(cashRegister, chequeSale);
                }

                return CheckFfd12MarkOnMainCash(chequeSale);
            }
            catch (Exception ex)
            {
                // Any failure, including while building the ChequeSale, still allows saving.
                Log.Error("Can't check mark: " + ex.Message + " " + (cashRegister == null ? " on main cash register" : ""));
                return CommodityMarkCheckResultFlags.CanSave;
            }
        }

        /// <summary>
        /// The result of the local check is shown to the user but never changes the returned flag.
        /// Every path returns CanSave, so saving is allowed even for a negative status.
        /// </summary>
        private CommodityMarkCheckResultFlags CheckFfd12MarkLocal(ICashRegister cashRegister, ChequeSale chequeSale)
        {
            try
            {
                // The request is built and logged before validation, so a failing Validate still
                // leaves the request in the log.
                var request = new CheckFfd12MarkingTask(cashRegister.Id, CurrentUser, chequeSale);
                Log.Info("Response of check mark: " + Controller.Services.Serialization.ToXml(request));
                Ffd12MarkingHelper.Validate(chequeSale);
                // The register call runs behind a progress bar with the please-wait text.
                var result = ViewManager.ExecuteWithProgressBar(() =>
                    Controller.Services.CashRegister.CheckFfd12Marking(cashRegister, request, CurrentUser),
                    CommonUILocalResources.PleaseWait,
                    null,
                    false);

                if (result == null)
                {
                    ShowMessage(
                        string.Format(
                            CommodityMarkLocalResources.ErrorCheckMarkFormat,
                            CommodityMarkLocalResources.UnknownError),
                        MessageType.Error);
                    Log.Error("Can't check mark: result checkFfd12Marking is null ");
                    return CommodityMarkCheckResultFlags.CanSave;
                }

                // Any result that is not a CheckFfd12MarkingResult is treated as an error that
                // carries its own Message.
                if (!(result is CheckFfd12MarkingResult checkFfd12MarkingResult))
                {
                    ShowMessage(
                        !result.Message.IsNullOrEmpty()
                        ? string.Format(CommodityMarkLocalResources.ErrorCheckMarkFormat, result.Message)
                        : string.Format(CommodityMarkLocalResources.ErrorCheckMarkFormat, CommodityMarkLocalResources.UnknownError),
                        MessageType.Error);
                    Log.Error("Can't check mark: " + result.Message);
                    return CommodityMarkCheckResultFlags.CanSave;
                }

                Log.Info("Result of check mark local cash register: " + Controller.Services.Serialization.ToXml(checkFfd12MarkingResult));
                // Only the message shown depends on the status; the returned flag does not.
                CheckFfd12MarkingResultAndShowMessage(checkFfd12MarkingResult);
                return CommodityMarkCheckResultFlags.CanSave;
            }
            catch (Exception ex)
            {
                ShowMessage(string.Format(CommodityMarkLocalResources.ErrorCheckMarkFormat, ex.Message), MessageType.Error);
                Log.Error($"Can't check mark: {ex.Message} on local cash register");
                return CommodityMarkCheckResultFlags.CanSave;
            }
        }

        private CommodityMarkCheckResultFlags CheckFfd12MarkOnMainCash(ChequeSale chequeSale)
        {
            try
            {
                // A missing user becomes an exception that the catch below reports like any other
                // failure.
                if (CurrentUser == null)
                    throw new ArgumentNullException("CurrentUser");

                // The result is only logged; a call that returns normally counts as a successful
                // check.
                var result = Controller.Services.MainCashRegister.CheckFfd12Mark(CurrentUser.Id, chequeSale);
                Log.Info("Result of check mark on main cash register: " + Controller.Services.Serialization.ToXml(result));

                // MainCashMarkCheckSuccessful is added on every successful main-cash call. The caller uses
                // it to show the "checked on main cash" warning instead of the success message.
                return CommodityMarkCheckResultFlags.CanSave | CommodityMarkCheckResultFlags.MainCashMarkCheckSuccessful;
            }
            catch (Exception ex)
            {
                string messageFromResult;
                Type typeOfException;
                // Faults from the main cash carry the real message and exception type name in
                // their detail. Type.GetType returns null for an unknown name, which then falls to
                // the generic branch.
                var mainCashRegisterFaultException = ex.InnerException as OperationFaultException<MainCashRegisterFaultDetails>;
                if (mainCashRegisterFaultException != null)
                {
                    messageFromResult = mainCashRegisterFaultException.Detail.FaultDetails;
                    typeOfException = Type.GetType(mainCashRegisterFaultException.Detail.ExceptionType);
                }
                else
                {
                    messageFromResult = ex.Message;
                    typeOfException = ex.GetType();
                }

                // NullReferenceException shows the unknown-error text, TypeAccessException shows
                // the raw message, and any other type shows the message in the error format.
                // Saving is allowed in all three cases.
                if (typeOfException == typeof(NullReferenceException))
                {
                    ShowMessage(
                        string.Format(
                            CommodityMarkLocalResources.ErrorCheckMarkFormat, 
                            CommodityMarkLocalResources.UnknownError), 
                        MessageType.Error);
                }
                
                else if (typeOfException == typeof (TypeAccessException))
                {
                    ShowMessage(messageFromResult, MessageType.Error);
                }
                
                else
                {
                    ShowMessage(
                        string.Format(
                            CommodityMarkLocalResources.ErrorCheckMarkFormat, 
                            messageFromResult),
                        MessageType.Error);
                }
                Log.Error("Can't check mark: " + messageFromResult + " on main cash register");
                return CommodityMarkCheckResultFlags.CanSave;
            }
        }

        /// <summary>
        /// Returns true for statuses shown as warnings or notifications and false for those shown
        /// as errors. The return value is ignored by CheckFfd12MarkLocal.
        /// </summary>
        private bool CheckFfd12MarkingResultAndShowMessage(CheckFfd12MarkingResult checkFfd12MarkingResult)
        {
            // With neither an online nor a local result, the online error text is shown when
            // present, otherwise the unknown error.
            if (!(checkFfd12MarkingResult.HaveOnlineValidateResult || checkFfd12MarkingResult.HaveLocalValidateResult))
            {
                if (checkFfd12MarkingResult.IsOnlineValidationError)
                {
                    ShowMessage(!checkFfd12MarkingResult.OnlineValidationErrorDescription.IsNullOrEmpty()
                        ? string.Format(
                            CommodityMarkLocalResources.ErrorCheckMarkFormat,
                            checkFfd12MarkingResult.OnlineValidationErrorDescription)
                        : string.Format(
                            CommodityMarkLocalResources.ErrorCheckMarkFormat,
                            CommodityMarkLocalResources.UnknownError),
                        MessageType.Error);
                    return false;
                }

                ShowMessage(string.Format(
                        CommodityMarkLocalResources.ErrorCheckMarkFormat,
                        CommodityMarkLocalResources.UnknownError), 
                    MessageType.Error);
                return false;
            }

            // The online result takes precedence over the local one.
            var validateResult = checkFfd12MarkingResult.HaveOnlineValidateResult
                ? checkFfd12MarkingResult.OnlineValidateResult
                : checkFfd12MarkingResult.LocalValidateResult;
            // Any online error description is appended directly to the status text, with no
            // separator.
            var onlineValidationErrorDescription = checkFfd12MarkingResult.IsOnlineValidationError
                ? checkFfd12MarkingResult.OnlineValidationErrorDescription
                : string.Empty;

            // Codes 0, 3 and 16 show a warning and 15 and 19 a notification, all returning true.
            // Codes 1, 5, 7 and 17 show an error and return false, and any other value shows the
            // unknown error.
            switch (validateResult)
            {
                case 0:
                    ShowMessage(
                        string.Format(
                            CommodityMarkLocalResources.MarkCheckStatusFormat,
                            CommodityMarkLocalResources.MarkCheckFailStatusFailDescription +
                            onlineValidationErrorDescription), MessageType.Warning);
                    return true;

                case 1:
                    ShowMessage(
                        string.Format(
                            CommodityMarkLocalResources.MarkCheckStatusFormat,
                            CommodityMarkLocalResources.MarkCheckNegativeStatusFailDescription +
                            onlineValidationErrorDescription), MessageType.Error);
                    return false;

                case 3:
                    ShowMessage(
                        string.Format(
                            CommodityMarkLocalResources.MarkCheckStatusFormat,
                            CommodityMarkLocalResources.MarkCheckPositiveStatusFailDescription +
                            onlineValidationErrorDescription), MessageType.Warning);
                    return true;

                case 5:
                    ShowMessage(
                        string.Format(
                            CommodityMarkLocalResources.MarkCheckStatusFormat,
                            CommodityMarkLocalResources.MarkCheckNegativeStatusUncorrectDescription +
                            onlineValidationErrorDescription), MessageType.Error);
                    return false;

                case 7:
                    ShowMessage(
                        string.Format(
                            CommodityMarkLocalResources.MarkCheckStatusFormat,
                            CommodityMarkLocalResources.MarkCheckPositiveStatusUncorrectDescription +
                            onlineValidationErrorDescription), MessageType.Error);
                    return false; 
                
                case 15:
                    ShowMessage(
                        string.Format(
                            CommodityMarkLocalResources.MarkCheckStatusFormat,
                            CommodityMarkLocalResources.MarkCheckPositiveStatusCorrectDescription +
                            onlineValidationErrorDescription));
                    return true;

                case 16:
                    ShowMessage(
                        string.Format(
                            CommodityMarkLocalResources.MarkCheckStatusFormat,
                            CommodityMarkLocalResources.MarkCheckFailStatusFailOfflineModeDescription +
                            onlineValidationErrorDescription), MessageType.Warning);
                    return true;

                case 17:
                    ShowMessage(
                        string.Format(
                            CommodityMarkLocalResources.MarkCheckStatusFormat,
                            CommodityMarkLocalResources.MarkCheckNegativeStatusFailOfflineModeDescription +
                            onlineValidationErrorDescription), MessageType.Error);
                    return false;

                case 19:
                    ShowMessage(
                        string.Format(
                            CommodityMarkLocalResources.MarkCheckStatusFormat,
                            CommodityMarkLocalResources.MarkCheckPositiveStatusFailOfflineModeDescription +
                            onlineValidationErrorDescription));
                    return true;

                default:
                    ShowMessage(string.Format(
                        CommodityMarkLocalResources.ErrorCheckMarkFormat,
                        CommodityMarkLocalResources.UnknownError), MessageType.Error);
                    return false;
            }
        }

        /// <summary>
        /// Searches not-deleted products for the commodity mark, then modifiers, then the
        /// intermediate mark barcodes. A null order skips both order searches.
        /// </summary>
        private bool IsNotDeletedDishWithCommodityMarkExist(string barcode)
        {
            var commodityMarkExistInOrder = model.Order?.GetNotDeletedProductsWithCommodityMark(barcode).Any() == true;
            if (!commodityMarkExistInOrder)
            {
                var commodityMarkExistInModifiers = model.Order?.GetNotDeletedModifiersWithCommodityMark(barcode).Any() == true;
                if (!commodityMarkExistInModifiers)
                {
                    return model.IntermediateMarkBarcodes?.Contains(barcode) ?? false;
                }
            }

            return true;
        }

        /// <summary>
        /// Like the commodity-mark search, but it first checks the codes stored in the model and
        /// searches the order by mark code.
        /// </summary>
        private bool IsNotDeletedDishWithCodeExist(string barcode)
        {
            var codeExistInOrder = model.Codes?.Contains(barcode) == true;

            if (!codeExistInOrder)
            {
                var commodityMarkExistInOrder = model.Order?.GetNotDeletedProductsWithMarkCode(barcode).Any() == true;
                if (!commodityMarkExistInOrder)
                {
                    var commodityMarkExistInModifiers = model.Order?.GetNotDeletedModifiersWithMarkCode(barcode).Any() == true;
                    if (!commodityMarkExistInModifiers)
                    {
                        return model.IntermediateMarkBarcodes?.Contains(barcode) ?? false;
                    }
                }
            }

            return true;
        }

        private bool IsNotDeletedDishWithMarkExist(string barcode)
        {
            // When scan-again is visible the code-based search, which includes model.Codes, is
            // used; otherwise the commodity-mark search is used.
            return !model.IsScanMarkAgainVisible ? IsNotDeletedDishWithCommodityMarkExist(barcode) : IsNotDeletedDishWithCodeExist(barcode);
        }

        /// <summary>
        /// Prices are computed for the parent item alone, or for the parent paired with the choice
        /// binding entry. CheckFfd12Mark has already ensured that ParentOrderItem is non-null.
        /// </summary>
        private IOrderPrices GetOrderPrices(IDishOrderEntry orderEntry)
        {
            if (model.Order == null)
                throw new ArgumentNullException("Order");

            var choiceBindingEntry = orderEntry as IChoiceBindingEntry;
            return choiceBindingEntry != null
                    ? (Controller.Services.PriceList.CalculateOrderPrices(new (IRootOrderItem, IChoiceBindingEntry)[] { (model.ParentOrderItem, choiceBindingEntry) }, model.Order))
                    : (Controller.Services.PriceList.CalculateOrderPrices(model.ParentOrderItem!.AsSequence(), model.Order));
        }

        private IOrderTaxes GetOrderTaxes(IDishOrderEntry orderEntry)
        {
            if (model.Order == null)
                throw new ArgumentNullException("Order");

            // Discounts are applied or taken as fixed for the whole order before the taxes of this
            // single item are calculated.
            var discounts = Controller.Services.Discounts.ApplyOrGetFixedDiscounts(model.Order)!.ToList();
            var prices = this.GetOrderPrices(orderEntry);
            var choiceBindingEntry = orderEntry as IChoiceBindingEntry;
            var taxes = choiceBindingEntry != null
                    ? (Controller.Services.PriceList.CalculateOrderTaxes(new (IRootOrderItem, IChoiceBindingEntry)[] { (model.ParentOrderItem, choiceBindingEntry) }, model.Order, prices, discounts))
                    : (Controller.Services.PriceList.CalculateOrderTaxes(model.ParentOrderItem!.AsSequence(), model.Order, prices, discounts));

            return taxes;
        }

        private ChequeSale GetChequeSaleItem(IDishOrderEntry orderEntry, decimal nds, string taxId, bool isTaxable, bool isCalculated,
            int fiscalSection, IBaseOrderGuest guest, IOrderTaxes orderTaxes, ICookingPlaceType cookingPlaceType)
        {
            // A fractional mark scales the price; PriceWithVat 200 with FractionalAmount 0.25
            // gives 50.
            var amountToDecrement = model.CommodityMarkInfo.FractionalAmount == null
                ? orderTaxes[orderEntry].PriceWithVat
                : (orderTaxes[orderEntry].PriceWithVat * model.CommodityMarkInfo.FractionalAmount);
            // The guest name is sent only when the cash server config asks for it.
            var guestName = Controller.Services.Config.CashServerConfig.SendGuestInCheque ? guest.Name : null;
            var name = orderEntry.GetEntryLocalizedName();

            var productOrderEntry = orderEntry as IProductOrderItem;
            var transferType = ChequeSale.ChequeTransferType.Sale;
            // A product size is appended after a space, so a name "Cola" with size "0.5" becomes
            // "Cola 0.5".
            var productName = productOrderEntry == null
                ? name
                : productOrderEntry.ProductSize == null
                    ? name
                    : name + " " + productOrderEntry.ProductSize.Name;
            string itemCategory = orderEntry.Dish.ItemCategory?.Code;
            // The check always describes a quantity of one unit.
            var amount = (decimal)1;
            var gtinCode = orderEntry.Dish.GetGtinCode();
            string taricCode = orderEntry.Dish.OuterEconomicActivityNomenclatureCode?.OuterEanCode;
            var ffd12ChequeSaleData = orderEntry.GetFfd12ChequeSaleData(model.CommodityMarkInfo, model.IsDeleteMark);
            // Regional fiscal data is added only when the feature is licensed and the dish has a
            // non-empty code.
            var uzChequeSaleData = Controller.Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.UZ_CASH_REGISTER_REQUIREMENTS) &&
                                   !orderEntry.Dish.UzFiscalCode.IsNullOrEmpty()
                    ? new UzChequeSaleData(orderEntry.Dish.UzFiscalCode)
                    : null;

            var committent = cookingPlaceType.Committent;
            // The contractor is filled only when the cooking place has a committent.
            var departmentContractor = committent != null
                ? new Contractor(committent.Name, committent.TaxpayerIdNumber, committent.CellPhone, committent.FfdAgentType)
                : null;
            var chequeSale = new ChequeSale(productName, amountToDecrement, amount, fiscalSection, nds, 0, 0, 0)
            {
                Code = orderEntry.Dish.Num,
                ProductId = orderEntry.Dish.Id,
                GuestName = guestName,
                IsTaxable = isTaxable,
                IsCalculated = isCalculated,
                TaxId = taxId,
                GtinCode = gtinCode,
                Contractor = departmentContractor,
                ItemCategory = itemCategory,
                TransferType = transferType,
                CommodityCode = null,
                CommodityMark = model.CommodityMarkInfo.MarkBarcode,
                TaricCode = taricCode,
                Ffd12 = ffd12ChequeSaleData,
                UzChequeSaleData = uzChequeSaleData,
                MeasuringUnit = orderEntry.Dish.MeasuringUnit.ConvertToInfo(),
                Codes = orderEntry.GetChequeSaleIdentifierCodes()
            };

            return chequeSale;
        }

        /// <summary>
        /// All state changes run on the UI dispatcher, so decisions about the roll source follow
        /// the order of dispatch.
        /// </summary>
        private void ShowMessage(string message, MessageType type = MessageType.Notification, bool newCardRollStarted = false, bool showOnlyIfCardRollInProgress = false)
        {
            UiDispatcher.Execute(() =>
            {
                // Read before any change, so it reflects whether a roll was active before this
                // call.
                var simulatingCardRolling = cardRollingCts?.IsCancellationRequested == false;
                if (newCardRollStarted)
                {
                    cardRollingCts = new CancellationTokenSource();
                }
                else
                {
                    if (showOnlyIfCardRollInProgress && !simulatingCardRolling)
                    {
                        return;
                    }
                    // Any ordinary message ends the simulated roll and cancels a pending delayed
                    // clear.
                    cardRollingCts?.Cancel();
                    cardRollingCts = null;
                }

                // The progress bar is visible only for a newly started roll.
                model.ProgressBarVisible = newCardRollStarted;
                model.MarkConfirmText = message;
                model.MarkConfirmMessageType = type;
            });
        }

        /// <summary>
        /// A mark counts as a duplicate if it is already in Codes, in a correction cheque item's
        /// commodity mark, or among that item's marking-flagged codes.
        /// </summary>
        private bool IsCorrectionChequeMarkDuplicate(string barcode)
        {
            if (model.Codes.Contains(barcode))
                return true;

            if (model.CorrectionChequeItems != null)
                foreach (var correctionChequeItem in model.CorrectionChequeItems)
                {
                    // Items other than the current one are always checked. The current item is
                    // checked only when its product neither uses balance for sale nor has
                    // containers.
                    if ((!correctionChequeItem.Product.BaseProduct.UseBalanceForSell &&
                         !correctionChequeItem.Product.BaseProduct.Containers.Any()) ||
                        correctionChequeItem != model.CurrentCorrectionChequeItem)
                    {
                        if (correctionChequeItem.CommodityMark?.MarkBarcode == barcode)
                            return true;

                        if (correctionChequeItem.Codes != null)
                        {
                            if (correctionChequeItem.Codes.Any(codes =>
                                codes.Any(c =>
                                    ((c.Flags & IdentifierCodeFlags.MarkingCode) is not 0) && c.Code.Value == barcode))
                            )
                            {
                                return true;
                            }
                        }
                    }
                }
            return false;
        }

        /// <summary>
        /// On removal in a correction cheque, the mark must belong to the current item, either as
        /// its commodity mark or as one of its marking-flagged codes. Without a current item the
        /// answer is false.
        /// </summary>
        private bool IsCorrectionChequeItemContainsMark(string barcode)
        {
            var currentModel = model.CurrentCorrectionChequeItem;
            if (currentModel == null)
                return false;

            if (currentModel.CommodityMark?.MarkBarcode == barcode)
                return true;
            
            var currentCodes = currentModel.Codes;
            if (currentCodes == null)
                return false;
            
            return currentCodes.Any(codes =>
                codes.Any(c => ((c.Flags & IdentifierCodeFlags.MarkingCode) is not 0) && c.Code.Value == barcode)
            );
        }

        #endregion
    }
}
