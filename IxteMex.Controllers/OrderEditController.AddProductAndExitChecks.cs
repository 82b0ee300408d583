/*
 * Checks a scanned marking code against an FFD 1.2 cash register, adds products, runs fast cancel,
 * handles keys typed into product search, and asks before leaving the order. Two ref-counted
 * suspensions, one for timer updates and one for external (plugin) edits, are held around
 * order-changing operations such as fast cancel, custom barcodes and plugin edits. While the
 * external-edit suspension is held, plugin edits are queued instead of run. Disposing the last
 * handle of a suspension runs its resume action. Delayed printing is blocked per item through a
 * counting set of item ids that PrintDelayedItems consults. Most of these methods call
 * UiDispatcher.VerifyAccess and so expect the UI thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using System.Windows.Input;
using Brarovo.Common.Ui;
using Brarovo.Data;
using Brarovo.Deployment;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Plugins;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Data;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using Brarovo.Telemetry;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using IxteMex.Localization;
using CheckFfd12MarkingTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask;

namespace IxteMex.Controllers
{
	/// <summary>
	/// Работа с редактированием заказа
	/// </summary>
    internal partial class OrderEditController : ControllerWithLocks, IOrderEditController, IKeyboardController
    {
        #region CheckMark

        /// <summary>
        /// Returns false only when no register is given and at least one local register supports
        /// FFD 1.2. Every other path returns true, including a failed, empty or unexpected check
        /// result and any exception.
        /// </summary>
        private bool CheckMark(ICashRegister cashRegister, IProductModel product, BarcodeDataMatrix barcode, ICommodityMarkInfo commodityMarkInfo)
        {
            if (cashRegister == null)
            {
                // All is true for an empty collection, so with no local registers at all the
                // product is accepted without a check.
                if (Services.LocalDevices.CashRegisters.All(c => !c.IsOfdVersion12OrHigher)) return true;

                MessageBox.ShowError(String.Format(CommodityMarkLocalResources.ErrorCheckMarkFormat, CommodityMarkLocalResources.UnsetCashRegisterRepeatAtCashRegister));
                Log.Warn($"CheckMark: Default cashRegister is not set.");
                return false;
            }

            // A register below FFD 1.2 cannot run the check, so the product is allowed through.
            if (!cashRegister.IsOfdVersion12OrHigher)
            {
                Log.Warn($"CashRegister is not support check mark, ffd12.");
                return true;
            }

            try
            {
                // The unit comes from the product's measuring unit and the status is requested
                // with both flags false. Both feed the FFD 1.2 data of the sale line.
                var fffdUnit = commodityMarkInfo.GetFfd12Unit(product.BaseProduct.MeasuringUnit);
                var status = commodityMarkInfo.GetMarkingFfd12Status(false, false);

                // Codes holds a single group containing a single identifier code, built from the
                // same barcode string used as the marking code.
                var codes = new ChequeSaleIdentifierCode(Guid.NewGuid(), barcode.BarcodeString);
                var codesList = new[] { codes }.ToList();
                var codesCollection = new[] { codesList }.ToList();
                // The sale line is one whole unit at the menu price, so the check never carries a
                // fractional amount.
                var sale = new ChequeSale(product.Name, product.MenuPrice, 1.0m, 1, null, 0, 0, 0)
                {
                    IsCalculated = false,
                    Ffd12 = new Ffd12ChequeSaleData(
                        markingCode: barcode.BarcodeString,
                        status: status,
                        isFractionalAmount: false,
                        amountNumerator: null,
                        amountDenominator: null,
                        unit: fffdUnit),
                    CommodityMark = barcode.BarcodeString,
                    Codes = codesCollection,
                };

                var task = new CheckFfd12MarkingTask(cashRegister.Id, CurrentUser, sale);
                Log.Info($"Responce of check mark: {Services.Serialization.ToXml(task)}");
	            // Validate runs before the request is sent; anything it throws is caught below,
	            // which logs the error and accepts the product.
	            Ffd12MarkingHelper.Validate(sale);
                // The request runs under a progress bar with a localized message, and its return
                // value becomes result.
                var result = ViewManager.ExecuteWithProgressBar(() => Services.CashRegister.CheckFfd12Marking(cashRegister, task, CurrentUser), CommonUILocalResources.MarkCheckInProgress);
                // A null result adds a warning to the message list, but the product is still
                // accepted.
                if (result == null)
                {
                    Log.Error($"Can't check mark: result checkFfd12Marking is null ");
                    Services.Messages.AddWarningMessage(String.Format(CommodityMarkLocalResources.ErrorCheckMarkFormat, CommodityMarkLocalResources.UnknownError), "velvoBex");
                    return true;
                }

                // A result of any other type is only logged through its Message.
                var checkResult = result as CheckFfd12MarkingResult;
                if (checkResult == null)
                {
                    Log.Error($"Can't check mark: {result.Message}");
                    return true;
                }

                // The content of a successful result is logged and has no effect on the return
                // value.
                Log.Info($"Result of check mark: {Services.Serialization.ToXml(checkResult)}");
                return true;
            }
            catch (Exception ex)
            {
                Log.Error($"Can't check mark: {ex.Message}");
				return true;
            }
        }
        #endregion

        #region Product adding
        private void AddProduct(IProductModel product, decimal amount, string barcode, bool isKeepPreviousSearchString = false, ICommodityMarkInfo mark = null, bool hasBarcodeWidthWeight = false, string gtin = null)
        {
            // Passes the controller's LockedObjectsToken so the current state can change the order
            // under the locks this controller holds.
            CurrentState.FastProductSelected(product.BaseProduct, amount, hasBarcodeWidthWeight, barcode, LockedObjectsToken, isKeepPreviousSearchString, mark, gtin);
        }

        /// <summary>
        /// Both flags are read from the license each time they are accessed, so they follow the
        /// current regional feature settings.
        /// </summary>
        private bool SaveAndCheckBarcodeInfo => Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.UZ_CASH_REGISTER_REQUIREMENTS);
        private bool SaveBarcodeInfo => Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_UKRAINE_FISCALIZATION);
        #endregion

        #region IOrderEditController

        public void FastCancelOpenedOrder(OrderCancelInfo info)
        {
            // Both suspensions are held for the whole cancel, so timer changes and plugin edits
            // cannot interleave with it. Their resume actions run when the using blocks exit.
            using (SuspendUpdatesByTimer())
            using (SuspendExternalOrderEdit())
            {
                // Deletion info is needed only when the order has printed products that are not
                // deleted.
                if (Services.Orders.HasPrintedNotDeletedProducts(order.Builder.ToBaseOrder()))
                {
                    var orderOperations = Controllers.GetOrderOperations();
                    // A DeleteOrderItemInfo already supplied by the caller is kept. Otherwise it
                    // is collected over the products with compounds, and the authorizing user's
                    // CAN_DELETE_PRINTED permission decides canCancel.
                    info.DeleteOrderItemInfo ??=
                        orderOperations.CollectDeletionInfo(
                            order.NotDeletedProductsWithCompounds,
                            isFastCancel: true,
                            canCancel: info.AuthData.User.Allowed(Permission.CAN_DELETE_PRINTED));
                    // A missing or declined deletion answer aborts the cancel and leaves the user
                    // on the order screen.
                    if (info.DeleteOrderItemInfo == null || !info.DeleteOrderItemInfo.Result)
                        return;
                }

                // After the cancel attempt the screen is always left through NavigateBackSafe.
                Controllers.GetOrderOperations().TryFastCancelOpenedOrder(order, info, LockedObjectsToken);
                ViewManager.NavigateBackSafe();
            }
        }

        #endregion

        #region IKeyboardController

        /// <inheritdoc />
        public void HandleKeyPress(KeyEventArgs e)
        {
            // Keys are left unhandled unless the product search is visible, so other handlers
            // still receive them.
            if (!ProductSearch.IsProductSearchVisible)
            {
                return;
            }

            switch (e.Key)
            {
                //     цифровые клавиши
                case Key.NumPad0:
                case Key.NumPad1:
                case Key.NumPad2:
                case Key.NumPad3:
                case Key.NumPad4:
                case Key.NumPad5:
                case Key.NumPad6:
                case Key.NumPad7:
                case Key.NumPad8:
                case Key.NumPad9:
                {
                    // NumPad0..NumPad9 are consecutive Key values in WPF, so subtraction yields
                    // the digit; for example NumPad7 - NumPad0 = 7.
                    int digit = e.Key - Key.NumPad0;
                    ProductSearch.BarcodeNumpadState.ProcessDigitPressing(digit);
                    e.Handled = true;
                    break;
                }

                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                {
                    // The same subtraction is used for the top-row keys D0..D9.
                    int digit = e.Key - Key.D0;
                    ProductSearch.BarcodeNumpadState.ProcessDigitPressing(digit);
                    e.Handled = true;
                    break;
                }

                case Key.Back:
                {
                    // Backspace is consumed only when there is text to delete. On empty input it
                    // stays unhandled and reaches other handlers.
                    if (ProductSearch.BarcodeNumpadState.StringValue.Length > 0)
                    {
                        ProductSearch.BarcodeNumpadState.ProcessBackspacePressing();
                        e.Handled = true;
                    }
                    break;
                }

                case Key.System:
                {
                    // WPF reports a lone Alt press as Key.System, with the actual key in
                    // SystemKey.
                    if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
                    {
                        //переводим на поиск товара по словам по нажатию Alt
                        Events.OnOpenAdvancedProductFind(null, Menu.DynamicRegion);
                        e.Handled = true;
                    }
                    break;
                }

                case Key.LeftAlt:
                case Key.RightAlt:
                {
                    // An Alt press that arrives as its own key opens the same word search.
                    Events.OnOpenAdvancedProductFind(null, Menu.DynamicRegion);
                    e.Handled = true;
                    break;
                }
            }
        }
        #endregion

        #region private
        private bool CheckAndShowWarningIfOrderHasProductsWithOpenPriceConflict()
        {
            // Any item returned here makes the method show a warning and return true, which the
            // caller can use to block the action.
            var items = order.GetBuilderProductsWithOpenPriceConflict().ToList();
            if (items.Any())
            {
                // Names are deduplicated, but the singular or plural text is chosen by the item
                // count. For example, two items with the same name give the plural message listing
                // one name.
                var itemNames = string.Join(", ", items.Select(item => item.GetLocalizedName()).Distinct());
                var message = string.Format(
                    items.Count == 1
                        ? OrderScreenLocalResources.OrderItemOpenPricePurchaseConflict
                        : OrderScreenLocalResources.OrderItemsOpenPricePurchaseConflict,
                    itemNames);
                MessageBox.ShowOk(message, CommonUILocalResources.Warning);
                return true;
            }
            return false;
        }

        private bool CanExit(string message)
        {
            // если заказ - это гибрид, остатки гибридов всегда нужно сбрасывать, кроме доставок и банкетов
            // поскольку спрашивать там приходится несколько раз при работе с одним заказом и заказчиком
            if (order.IsFastFoodOrder)
                return AskIsOkToResetAllCustomersDiscountsAndPriceCategoriesIfRequiredOnExit(message, isReserve: false);

            // Delivery and banquet orders exit without asking.
            if (order.Builder.IsDeliveryOrBanquetOrder())
                return true;

            // The reserve flag of the order is passed so the reset check can treat reserve orders
            // differently.
            return AskIsOkToResetAllCustomersDiscountsAndPriceCategoriesIfRequiredOnExit(message, order.IsReserveOrder);
        }

        private bool AskIsOkToResetAllCustomersDiscountsAndPriceCategoriesIfRequiredOnExit(string message, bool isReserve)
        {
            // The user is asked only when the reset is actually required; OK returns true and
            // Cancel returns false.
            if (!OrderOperationsController.IsResetAllCustomersDiscountsAndPriceCategoriesRequired(order.Builder, isReserve))
                return true;

            return MessageBox.ShowOkCancel(message, CommonUILocalResources.Warning);
        }

        private bool AskIsOkToResetAllCustomersDiscountsAndPriceCategoriesIfRequiredOnLastProductDeleting(int entriesToDeleteCount)
        {
            // The number of entries about to be deleted lets the check decide whether the order
            // would become empty; the reserve flag is always false here.
            if (!OrderOperationsController.IsResetAllCustomersDiscountsAndPriceCategoriesRequired(order.Builder, false, entriesToDeleteCount))
                return true;

            return MessageBox.ShowOkCancel(OrderScreenLocalResources.ClearOrderCustomersOnEmpty, CommonUILocalResources.Warning);
        }

        /// <summary>
        /// Both properties treat a missing (null) suspension as not suspended, and a suspension
        /// counts as active until it is disposed.
        /// </summary>
        private bool UpdatesByTimerSuspended => !(timerUpdatesSuspension?.IsDisposed ?? true);

        private bool ExternalOrderEditSuspended => !(externalOrderEditSuspension?.IsDisposed ?? true);

        /// <summary>
        /// Returns null when the item has no delay start, so callers must tolerate a null
        /// disposable. Otherwise the item id is added to the counting set and stays excluded from
        /// auto-printing until the returned disposable removes it and resets the item's delay
        /// start.
        /// </summary>
        private IDisposable SuspendDelayedPrinting(ICookingOrderItemBuilder item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            UiDispatcher.VerifyAccess();

            if (item.AutoServicePrintDelayStart == null)
            {
                return null;
            }

            (delayedItemsPrintingSuspension ?? (delayedItemsPrintingSuspension = new CountingHashSet<Guid>(null))).AddOne(item.Id);

            return Disposable.Create(() =>
            {
                delayedItemsPrintingSuspension.RemoveOne(item.Id);
                item.ResetAutoServicePrintDelayStart();
            });
        }

        /// <summary>
        /// Only items that have a delay start are tracked. The disposer works on the list captured
        /// now, so items added to the order later are unaffected. Returns null when no item
        /// qualifies.
        /// </summary>
        private IDisposable SuspendDelayedPrinting(IEnumerable<ICookingOrderItemBuilder> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            UiDispatcher.VerifyAccess();

            var delayedItems = items.Where(i => i.AutoServicePrintDelayStart != null).ToList();
            if (delayedItems.IsEmpty())
            {
                return null;
            }

            if (delayedItemsPrintingSuspension == null)
            {
                delayedItemsPrintingSuspension = new CountingHashSet<Guid>(null);
            }

            delayedItems.ForEach(i => delayedItemsPrintingSuspension.AddOne(i.Id));

            return Disposable.Create(() => delayedItems.
                ForEach((i => {
                            delayedItemsPrintingSuspension.RemoveOne(i.Id);
                            i.ResetAutoServicePrintDelayStart();
                        })));
        }

        public IDisposable SuspendUpdatesByTimer()
        {
            // On resume a value is pushed into immediatelyCheckTimeDependentChanges, so a
            // time-dependent check is requested as soon as the last holder releases the
            // suspension.
            return SuspendBackgroundChanges(ref timerUpdatesSuspension,onResume:()=>immediatelyCheckTimeDependentChanges?.OnNext(Unit.Default));
        }

        public IDisposable SuspendExternalOrderEdit()
        {
            // Plugin buttons are disabled on every call, nested ones included. On resume they are
            // re-enabled and the queued external-edit calls are handed to
            // CallDelayedExternalOrderEditCallbacks.
            return SuspendBackgroundChanges(ref externalOrderEditSuspension,
                                            onSuspend: () => order.PluginButtons.IsEnabled = false,
                                            onResume: () =>
                                            {
                                                order.PluginButtons.IsEnabled = true;
                                                CallDelayedExternalOrderEditCallbacks();
                                            });
        }

        /// <summary>
        /// The first call creates a RefCountDisposable, stores it through the ref field and returns
        /// it. Later calls made while it is still live return extra handles from GetDisposable. For
        /// example, an outer using gets R and an inner using gets R.GetDisposable(). Disposing the
        /// inner handle does nothing, and disposing R afterwards runs onResume.
        /// </summary>
        private IDisposable SuspendBackgroundChanges(ref RefCountDisposable suspension, Action onSuspend=null, Action onResume=null)
        {
            UiDispatcher.VerifyAccess();

            if (immediatelyCheckTimeDependentChanges is null)
            {
                // Without the time-dependent subject no suspension exists. Disposable.Empty is
                // returned and onSuspend is not called.
                return Disposable.Empty;
            }

            onSuspend?.Invoke();

            // GetDisposable is called only while IsDisposed is false, since the RefCountDisposable
            // is created with throwWhenDisposed set.
            return suspension?.IsDisposed == false
                   ? suspension.GetDisposable()
                   : (suspension = new RefCountDisposable(Disposable.Create(() =>
                                                                            {
                                                                                UiDispatcher.VerifyAccess();
                                                                                // The resume action is skipped when the controller
                                                                                // has been disposed before the last handle is
                                                                                // released.
                                                                                if (Disposed)
                                                                                {
                                                                                    return;
                                                                                }

                                                                                onResume?.Invoke();
                                                                            } ), true));
        }

        private void DoTimeDependedChanges(DateTime now)
        {
            // Delayed items are printed before the state check, so printing happens whatever the
            // order state is.
            PrintDelayedItems(now);

            // The order is saved under the held locks only when its state passes the mask and the
            // service reports that it changed the order.
            if (((int) order.State & 30) <= 0
                || !Services.Orders.DoTimeDependentChangesToOrder(order.Builder, now, raiseEvents: true))
            {
                return;
            }

            order.Save(LockedObjectsToken);
        }

        private void PrintDelayedItems(DateTime now)
        {
            var delay = Services.Config.CafeSetup.Instance.AutoServicePrintDelay;
            // Selects cooking items that are not deleted, not yet printed and not suspended, and
            // whose delay start is older than the configured delay.
            var itemsForAutoPrint = order
                                   .ProductsWithCompounds
                                   .OfType<IOrderItemCookingModel>()
                                   .Where(item => !item.Deleted &&
                                                  !item.CookingItem.Printed() &&
                                                  delayedItemsPrintingSuspension?.Contains(item.Id) != true)
                                   .Select(item => item.CookingItem)
                                   .Where(item => (now - item.AutoServicePrintDelayStart) > delay)
                                   .Cast<IRootOrderItemBuilder>()
                                   .ToList();
            if (itemsForAutoPrint.IsEmpty())
            {
                return;
            }

            // Printing is attributed to the predefined automatic-operations user, with a service
            // permission checker and a silent background runner.
            var automaticUser = ServiceFactory.Instance.ServerEntities.Get<IUser>(PredefinedGuids.USER_AUTOMATIC_OPERATIONS.Id);
            if (OrderOperationsController.CheckAndPrint(order.Builder, itemsForAutoPrint, LockedObjectsToken,
                                                        new ServicePermissionChecker(), ServiceBackgroundRunner.Silent, automaticUser))
            {
                // The order model is reloaded from the front entities only when CheckAndPrint
                // returns true.
                order.Update(Services.FrontEntities.Get<IBaseOrderEntity>(order.Builder.Id));
            }
        }

        private void ProcessCustomBarcode(EventArgsWithResult<(string, bool), bool> e)
        {
            using (SuspendUpdatesByTimer())
            using (SuspendExternalOrderEdit())
            {
                // Plugin progress texts pushed through messages.OnNext are shown on the progress
                // bar while the notification runs.
                var messages = new Subject<string>();
                try
                {
                    var result = ViewManager.ExecuteWithProgressBar(() =>
                                                                        Services.ApiExtensions.Notifications.OnOrderEditBarcodeScanned(e.Value.Item1, order.Builder.ToBaseOrder(),
                                                                            LockedObjectsToken, messages.OnNext)
                    , CommonUILocalResources.PleaseWait, messages);
                    // The plugin's answer is passed back through e.Result, and the order is then
                    // reloaded to pick up any changes the plugin made.
                    e.Result = result;
                    order.Update(Services.FrontEntities.Get<IBaseOrderEntity>(order.Builder.Id));
                }
                finally
                {
                    messages?.Dispose();
                }
            }
        }

        private Task TryExternalOrderEdit(Func<IBaseOrderEntity, ILockedObjectsToken, Action<string>, IScreenToNavigate> callback)
        {
            // A disposed controller and a missing time-dependent subject are rejected before
            // anything is queued or run.
            if (Disposed)
            {
                throw new ObjectDisposedException(nameof(OrderEditController));
            }
            if (immediatelyCheckTimeDependentChanges is null)
            {
                throw new NotSupportedException();
            }

            // While an external-edit suspension is active, the callback is queued with a
            // TaskCompletionSource and its pending task is returned. The task completes only when
            // that source is completed by whatever processes the queue.
            if (ExternalOrderEditSuspended)
            {
                var tcs = new TaskCompletionSource<Unit>();
                var queue = delayedExternalOrderEditCalls ?? (delayedExternalOrderEditCalls = new Queue<(Func<IBaseOrderEntity, ILockedObjectsToken, Action<string>, IScreenToNavigate> callback, TaskCompletionSource<Unit> tcs)>());
                queue.Enqueue((callback, tcs));
                return tcs.Task;
            }

            using (SuspendUpdatesByTimer())
            using (SuspendExternalOrderEdit())
            {
                // The callback receives a freshly loaded order entity, the held locks, and a
                // progress-text setter for the progress bar.
                var navigateTo = ViewManager.ExecuteWithProgressBar(changeMessage => callback(Services.FrontEntities.Get<IBaseOrderEntity>(order.Builder.Id), LockedObjectsToken, changeMessage), AdditionalOperationsLocalResources.PerformPluginAction);
                // The fast-food flag is captured before the reload so that a change of order type
                // made by the plugin can be detected.
                var fastFoodOrder = order.IsFastFoodOrder;
                order.Update(Services.FrontEntities.Get<IBaseOrderEntity>(order.Builder.Id));

                // When navigation to the screen returned by the callback fails and the fast-food
                // flag has changed, the order edit screen is reopened so it matches the new order
                // type.
                if (!ViewManager.TryNavigateTo(navigateTo, new ScreenWithOrderToNavigate(order.Builder))
                    && fastFoodOrder != order.Builder.IsFastFoodOrder())
                {
                    ViewManager.NavigateToOrderEditIfPossible(order.Builder, false, false, LockedObjectsToken);
                }

                return null;
            }
        }

        #endregion
    }
}
