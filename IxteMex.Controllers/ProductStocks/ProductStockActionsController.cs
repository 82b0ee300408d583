/*
 * Runs a popup in which the user cooks a product batch, writes stock off, or edits the last
 * cooking or write-off of the product held in the model. The constructor wires routed events and
 * the value input's change event. The Enter key or the execute event maps model.Action to one of
 * four handlers. Each handler checks the amount, asks for a permission, runs the stock service
 * call under a progress bar and turns known service exceptions into error messages. The popup
 * closes only when a handler returns true. Keyboard shortcuts move between the enabled actions,
 * read the scale and toggle price-ticket printing.
 */
using System;

using log4net;

using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductStocks;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Extensions;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;

using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Exceptions.ProductStocks;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common.Barcodes;

namespace IxteMex.Controllers.ProductStocks
{
    // ReSharper disable once UnusedMember.Global
    internal sealed class ProductStockActionsController : PopupController, IKeyboardController
    {
        /// <summary>
        /// Holds the selected action, the entered value and the stock snapshots; every handler
        /// reads it, and several reset it after a failure.
        /// </summary>
        private readonly IProductStockActionsModel model;

        /// <summary>
        /// Set while a scale measurement is running, so a second request (a repeated W key or the
        /// update-weight event) returns at once instead of starting another measurement.
        /// </summary>
        private bool weightQueryStarted;

        public ProductStockActionsController(IPopup control, IProductStockActionsModel model) :
            base(control)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            this.model = model;

            // These routed events come from the popup's view and map straight onto the
            // controller's actions.
            Events.ExecuteProductStockAction += EventsOnExecuteProductStockAction;
            Events.ProductStockActionUpdateWeight += EventsOnProductStockActionUpdateWeight;
            Events.ShowProductAssemblyChart += EventsOnShowProductAssemblyChart;
            Events.PrintPriceTicketClick += EventsOnPrintPriceTicketClick;
            Events.CloseAsemblyChartPopup += EventsOnCloseAsemblyChartPopup;
            // Any change of the entered amount re-checks the price-ticket and barcode state.
            model.ValueInput.ValueChanged += ValueInputOnValueChanged;
        }

        private void EventsOnCloseAsemblyChartPopup(object sender, RoutedEventArgs e)
        {
            ClosePopup();
        }

        private void EventsOnExecuteProductStockAction(object sender, RoutedEventArgs e)
        {
            ExecuteProductStockAction();
        }

        private void EventsOnProductStockActionUpdateWeight(object sender, RoutedEventArgs routedEventArgs)
        {
            UpdateWeightFromScale();
        }

        private void EventsOnShowProductAssemblyChart(object sender, RoutedEventArgs routedEventArgs)
        {
            // The chart opens for the base product's default size, or its first available one.
            var product = model.ProductStockModel.Product.BaseProduct;
            Controllers.GetProductAssemblyChartOperations().ShowAssemblyChartFor(product, product.GetDefaultOrFirstAvailableProductSize());
        }

        private void EventsOnPrintPriceTicketClick(object sender, RoutedEventArgs routedEventArgs)
        {
            model.CheckPriceTicketAndBarcode();
        }

        private void ValueInputOnValueChanged(object sender, EventArgs eventArgs)
        {
            model.CheckPriceTicketAndBarcode();
        }

        private void UpdateWeightFromScale()
        {
            var scale = Services.LocalDevices.Scale;
            // No scale, or a product not sold by weight, makes the request a silent no-op.
            if (scale == null || !model.ProductStockModel.Product.BaseProduct.UseBalanceForSell)
            {
                return;
            }
            if (weightQueryStarted)
            {
                return;
            }

            weightQueryStarted = true;
            // Readings above this bound are logged and refused, so 999.999 is accepted and 1000.5
            // is not.
            const decimal maximumPrecisedWeightValue = 999.999m;
            // A ScaleException is shown through UiDispatcher and turned into zero, so the zero
            // check below drops a failed reading without touching the input.
            var weight = ViewManager.ExecuteWithProgressBar(
                () =>
                    {
                        try
                        {
                            return Services.LocalDevices.MeasureWeight(scale);
                        }
                        catch (ScaleException e)
                        {
                            // ReSharper disable once ImplicitlyCapturedClosure
                            UiDispatcher.Execute(() => MessageBox.ShowError(e.Message));
                            return decimal.Zero;
                        }
                    },
                ProductStocksLocalResources.WeightUpdateMessage);

            // Cleared once the measurement call returns, so the next request may query the scale
            // again.
            weightQueryStarted = false;

            // Zero or negative readings, including a failed measurement, leave the current input
            // unchanged.
            if (weight <= decimal.Zero)
            {
                return;
            }
            if (weight > maximumPrecisedWeightValue)
            {
#pragma warning disable 618
                Log.WarnFormat("Invalid product weight {0} - weight is greater than {1}", weight, maximumPrecisedWeightValue);
#pragma warning restore 618
                MessageBox.ShowError(string.Format(System.Globalization.CultureInfo.CurrentCulture, ProductStocksLocalResources.InvalidProductWeight, maximumPrecisedWeightValue));
                return;
            }

            // Only a reading in the range above zero up to the bound reaches the value input.
            model.ValueInput.SetValue(weight);
        }

        private void ExecuteProductStockAction()
        {
            // Each handler takes the entered amount and the base product and returns true only
            // when the server operation succeeded and the popup may close.
            Func<decimal, IProduct, bool> action;
            switch (model.Action)
            {
                case ProductStockAction.Cook:
                    action = Cook;
                    break;
                case ProductStockAction.EditCook:
                    action = EditCook;
                    break;
                case ProductStockAction.Writeoff:
                    action = Writeoff;
                    break;
                case ProductStockAction.EditWriteoff:
                    action = EditWriteoff;
                    break;

                default:
                    // Any new ProductStockAction value needs a case here, or Enter throws.
                    throw new InvalidEnumArgumentException($"Unknown action {model.Action}");
            }

            try
            {
                // False means the user cancelled or was already told what went wrong, so the popup
                // stays open for a correction.
                if (!action(model.ValueInput.DecimalValue, model.ProductStockModel.Product.BaseProduct))
                {
                    return;
                }
            }
            catch (ProductNotMaintainedException e)
            {
#pragma warning disable 618
                // The message names the product through the kitchen name of
                // model.ProductStock.Product.
                Log.WarnFormat("Failed to execute product stock action {0}: {1}", model.Action, e.Message);
#pragma warning restore 618
                MessageBox.ShowError(string.Format(ProductStocksLocalResources.ProductNotMaintainedMessage, model.ProductStock.Product.GetKitchenNameOrDefault()));
                return;

            }
            catch (ServerConnectionException)
            {
                // A connection failure keeps the popup open so the action can be retried.
                MessageBox.ShowError(ProductStocksLocalResources.ServerConnectionFailedMessage);
                return;
            }

            // Reached only after a successful handler call.
            ClosePopup();
        }

        private bool Cook(decimal amount, IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            if (amount < decimal.Zero)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Amount must be greater or equal to zero");

            // A zero amount gets an informational message; a negative one counts as a caller error
            // and throws above.
            if (amount == decimal.Zero)
            {
                MessageBox.ShowOk(ProductStocksLocalResources.CookActionZeroAmountMessage, ProductStocksLocalResources.CookActionMessageTitle);
                return false;
            }

            // A null result means the permission check was declined or cancelled, and nothing is
            // sent to the server.
            var authData = MessageBox.ShowCheckPermission(Permission.CAN_ACCESS_PRODUCTION_CREATE);
            if (authData == null)
            {
                return false;
            }

            // Creates the batch as the authorised user; exceptions from here go up to
            // ExecuteProductStockAction.
            ViewManager.ExecuteWithProgressBar(
                Services.ProductStocks.AddProductBatch(product, amount, authData.User),
                ProductStocksLocalResources.CookActionProgressText);

            if (model.ProductStockModel.PrintPriceTicketOnCook)
            {
                // With a barcode error present, the ticket is printed through the three-argument
                // overload with null; otherwise the two-argument overload is used.
                if (model.BarcodeErrorString != null)
                {
                    PrintManager.PrintPriceTicket(model.ProductStockModel.Product.BaseProduct, amount, null);
                }
                else
                {
                    PrintManager.PrintPriceTicket(model.ProductStockModel.Product.BaseProduct, amount);
                }
            }

            // The optional cooking-record document is created only after the batch has been saved.
            if (Services.Config.CashServerConfig.EnableCreateCookingRecordFromShelfManager)
            {
                Controllers.GetDocumentOperations().TryCreateNewDocumentFromShelfManager(product, amount);
            }

            return true;
        }

        /// <summary>
        /// Unlike Cook, a zero amount is accepted here, so the last batch can be edited down to
        /// zero.
        /// </summary>
        private bool EditCook(decimal amount, IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            if (amount < decimal.Zero)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Amount must be greater or equal to zero");

            // Returns null after it has already shown a message and reset the model to Cook
            // whenever the edit info is outdated.
            var cookEditInfo = TryGetActualEditInfoOrShowMessageAndUpdate<ProductStockCookingEditInfo>();
            if (cookEditInfo == null)
            {
                return false;
            }

            var authData = MessageBox.ShowCheckPermission(Permission.CAN_ACCESS_PRODUCTION_CREATE);
            if (authData == null)
            {
                return false;
            }

            try
            {
                // The batch to change is the last one, identified by the EditTime taken from the
                // verified edit info.
                ViewManager.ExecuteWithProgressBar(
                    Services.ProductStocks.EditLastProductBatch(product, cookEditInfo.EditTime, amount, authData.User),
                    ProductStocksLocalResources.CookActionProgressText);
            }
            catch (ExpiredBatchEditException e)
            {
#pragma warning disable 618
                Log.Debug("Failed to edit last product batch", e);
#pragma warning restore 618
                // The edit window has passed, so the stock is refreshed and the popup falls back
                // to a fresh Cook action.
                MessageBox.ShowError(GetEditActionImpossibleMessage());
                model.UpdateProductStock();
                model.Action = ProductStockAction.Cook;
                model.ValueInput.Reset();
                return false;
            }
            catch (NotEnoughProductAmountException e)
            {
#pragma warning disable 618
                Log.Debug("Failed to edit last product batch", e);
#pragma warning restore 618
                // The available amount from the exception tells the user how far the batch can be
                // edited.
                MessageBox.ShowError(string.Format(System.Globalization.CultureInfo.CurrentCulture, ProductStocksLocalResources.NotEnoughProductAmountToEditCookedBatchMessageTemplate, e.AvailableAmount));
                return false;
            }

            if (model.ProductStockModel.PrintPriceTicketOnCook)
            {
                if (model.BarcodeErrorString != null)
                {
                    // In the barcode-error branch a zero-amount edit prints nothing; the other
                    // branch prints for any amount.
                    if (amount > 0)
                        PrintManager.PrintPriceTicket(model.ProductStockModel.Product.BaseProduct, amount, null);
                }
                else
                {
                    PrintManager.PrintPriceTicket(model.ProductStockModel.Product.BaseProduct, amount);
                }
            }

            return true;
        }

        private bool Writeoff(decimal amount, IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            if (amount < decimal.Zero)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Amount must be greater or equal to zero");

            if (amount == decimal.Zero)
            {
                
                MessageBox.ShowOk(ProductStocksLocalResources.WriteoffActionZeroAmountMessage, ProductStocksLocalResources.WriteoffActionMessageTitle);
                return false;
            }

            // Write-off and its edit both require the write-off permission, not the production
            // one.
            var authData = MessageBox.ShowCheckPermission(Permission.CAN_ACCESS_WRITEOFF_CREATE);
            if (authData == null)
            {
                return false;
            }

            try
            {
                ViewManager.ExecuteWithProgressBar(
                    Services.ProductStocks.WriteoffProduct(product, amount, authData.User),
                    ProductStocksLocalResources.WriteoffActionProgressText);
            }
            catch (NotEnoughProductAmountException e)
            {
#pragma warning disable 618
                Log.Debug("Failed to writeoff products", e);
#pragma warning restore 618
                // The stock is refreshed before the message so the view shows the current amount.
                model.UpdateProductStock();

                // With nothing left to write off, the action switches to Cook and the input is
                // cleared.
                if (e.AvailableAmount == decimal.Zero)
                {
                    MessageBox.ShowError(ProductStocksLocalResources.CannotWriteoffProductMessageTemplate);
                    model.Action = ProductStockAction.Cook;
                    model.ValueInput.Reset();
                    return false;
                }

                // Otherwise the available amount is shown so a smaller amount can be entered.
                MessageBox.ShowError(string.Format(System.Globalization.CultureInfo.CurrentCulture, ProductStocksLocalResources.NotEnoughProductAmountToWriteoffMessageTemplate, e.AvailableAmount));
                return false;

            }
            catch (InvalidCookingPlaceTypeSettingsException e)
            {
                // The three cooking-place exceptions each report a settings problem, naming the
                // product and the group, type or place taken from the exception.
                var message = string.Format(
                    ProductStocksLocalResources.InvalidCookingPlaceTypeSettingsMessageFormat,
                    e.Product.GetKitchenNameOrDefault());

                MessageBox.ShowError(message);
                return false;
            }
            catch (InvalidCookingPlaceMapSettingsException e)
            {
                var message = string.Format(
                    ProductStocksLocalResources.InvalidCookingPlaceMapSettingsMessageFormat,
                    e.Product.GetKitchenNameOrDefault(),
                    e.Group.Name,
                    e.CookingPlaceType.Name);

                MessageBox.ShowError(message);
                return false;
            }
            catch (InvalidCookingPlaceStoreSettingsException e)
            {
                var message = string.Format(
                    ProductStocksLocalResources.InvalidCookingPlaceStoreSettingsMessageFormat,
                    e.Product.GetKitchenNameOrDefault(),
                    e.CookingPlace.Name);

                MessageBox.ShowError(message);
                return false;
            }

            return true;
        }

        private bool EditWriteoff(decimal amount, IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            if (amount < decimal.Zero)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Amount must be greater or equal to zero");

            var writeoffEditInfo = TryGetActualEditInfoOrShowMessageAndUpdate<ProductStockWriteoffEditInfo>();
            if (writeoffEditInfo == null)
            {
                return false;
            }
            // Taken before the server call because the not-enough-amount message below is based on
            // it.
            var editWriteoffAmount = writeoffEditInfo.TotalAmount;

            var authData = MessageBox.ShowCheckPermission(Permission.CAN_ACCESS_WRITEOFF_CREATE);
            if (authData == null)
            {
                return false;
            }

            try
            {
                ViewManager.ExecuteWithProgressBar(
                    Services.ProductStocks.EditLastWriteoff(product, writeoffEditInfo.EditTime, amount, authData.User),
                    ProductStocksLocalResources.WriteoffActionProgressText);
            }
            catch (ExpiredWriteoffEditException e)
            {
#pragma warning disable 618
                Log.Debug("Failed to edit last writeoff", e);
#pragma warning restore 618
                // Unlike the cooking edit, only the stock is refreshed here; the action and the
                // input stay as they are.
                MessageBox.ShowError(GetEditActionImpossibleMessage());
                model.UpdateProductStock();
                return false;
            }
            catch (NotEnoughProductAmountException e)
            {
#pragma warning disable 618
                Log.Debug("Failed to edit last writeoff", e);
#pragma warning restore 618
                // The allowed maximum is the old write-off plus the remaining stock, e.g. a last
                // write-off of 3 with 2 left shows 5.
                MessageBox.ShowError(string.Format(System.Globalization.CultureInfo.CurrentCulture, ProductStocksLocalResources.NotEnoughProductAmountToEditWriteoffMessageTemplate, editWriteoffAmount + e.AvailableAmount));
                return false;
            }

            return true;
        }

        public void HandleKeyPress(KeyEventArgs e)
        {
            // The value input gets the first chance at every key, so digits and editing keys never
            // reach the switch below.
            model.ValueInput.HandleKeyPress(e);
            if (e.Handled)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Escape:
                    ClosePopup();
                    break;
                case Key.Return:
                    ExecuteProductStockAction();
                    break;
                case Key.Up:
                    model.Action = GetPreviousActionToSelect();
                    break;
                case Key.Down:
                    model.Action = GetNextActionToSelect();
                    break;
                case Key.W:
                    UpdateWeightFromScale();
                    break;
                case Key.P:
                    SwitchPrintPriceTicketOnCook();
                    break;
                default:
                    // Unhandled keys leave e.Handled false so other handlers can still see them.
                    return;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Up goes from EditWriteoff to EditCook, then Writeoff, then Cook, whichever is enabled
        /// first; EditCook goes to Writeoff if enabled, else Cook; Cook and Writeoff go to Cook.
        /// </summary>
        private ProductStockAction GetPreviousActionToSelect()
        {
            switch (model.Action)
            {
                case ProductStockAction.EditCook:
                    if (model.WriteoffEnabled)
                        return ProductStockAction.Writeoff;
                    break;
                case ProductStockAction.EditWriteoff:
                    if (model.EditCookEnabled)
                        return ProductStockAction.EditCook;
                    if (model.WriteoffEnabled)
                        return ProductStockAction.Writeoff;
                    break;
            }

            return ProductStockAction.Cook;
        }

        /// <summary>
        /// Down moves to the next enabled action in the order Cook, Writeoff, EditCook,
        /// EditWriteoff, and keeps the current action when none follows, e.g. EditWriteoff stays.
        /// </summary>
        private ProductStockAction GetNextActionToSelect()
        {
            switch (model.Action)
            {
                case ProductStockAction.Cook:
                    if (model.WriteoffEnabled)
                        return ProductStockAction.Writeoff;
                    if (model.EditCookEnabled)
                        return ProductStockAction.EditCook;
                    if (model.EditWriteoffEnabled)
                        return ProductStockAction.EditWriteoff;
                    break;
                case ProductStockAction.Writeoff:
                    if (model.EditCookEnabled)
                        return ProductStockAction.EditCook;
                    if (model.EditWriteoffEnabled)
                        return ProductStockAction.EditWriteoff;
                    break;
                case ProductStockAction.EditCook:
                    if (model.EditWriteoffEnabled)
                        return ProductStockAction.EditWriteoff;
                    break;
            }

            return model.Action;
        }

        private void SwitchPrintPriceTicketOnCook()
        {
            // Price tickets belong to cooking, so the P key does nothing in the write-off modes.
            if (model.Action.In(ProductStockAction.Writeoff, ProductStockAction.EditWriteoff))
                return;

            model.ProductStockModel.PrintPriceTicketOnCook = !model.ProductStockModel.PrintPriceTicketOnCook;
            // Re-checks ticket and barcode state so the view matches the new setting.
            model.CheckPriceTicketAndBarcode();
        }

        private static string GetEditActionImpossibleMessage()
        {
            // Shows the configured expiration in minutes; TotalMinutes is fractional, so 90
            // seconds is formatted as 1.5.
            return string.Format(
                ProductStocksLocalResources.EditInfoOutdatedMessageFormat, 
                Services.Config.CashServerConfig.ProductStocksEditInfoExpirationDuration.TotalMinutes);
        }

        /// <summary>
        /// Compares the edit info in the snapshot the action was chosen on (model.ProductStock)
        /// with that of the current stock (model.ProductStockModel.ProductStock). The explicit cast
        /// throws if the snapshot's edit info is of another type, and null info throws
        /// InvalidOperationException, since an edit action needs edit info.
        /// </summary>
        private T TryGetActualEditInfoOrShowMessageAndUpdate<T>() where T : ProductStockEditInfo
        {
            var refreshedStock = model.ProductStock;
            var editInfo = (T) refreshedStock.LastEditInfo;
            if (editInfo == null)
            {
                throw new InvalidOperationException();
            }

            var actualStock = model.ProductStockModel.ProductStock;
            var actualEditInfo = actualStock.LastEditInfo;
            // The snapshot is still valid only when the current info has the same type and the
            // same EditTime.
            if (actualEditInfo is T && (actualEditInfo.EditTime == editInfo.EditTime))
            {
                return editInfo;
            }

            // Missing current info means the edit window expired; other info means a newer
            // operation replaced it.
            var messageString = actualEditInfo == null
                ? GetEditActionImpossibleMessage()
                : ProductStocksLocalResources.EditInfoOverwrittenMessage;

            MessageBox.ShowError(messageString);

            // The stock is refreshed and the popup falls back to Cook with a cleared input, as the
            // expired-edit paths do.
            model.UpdateProductStock();
            model.Action = ProductStockAction.Cook;
            model.ValueInput.Reset();
            return null;
        }

        protected override void DisposeCore()
        {
            base.DisposeCore();
            // Detaches the handler attached in the constructor from the model's value input.
            model.ValueInput.ValueChanged -= ValueInputOnValueChanged;
        }
    }
}
