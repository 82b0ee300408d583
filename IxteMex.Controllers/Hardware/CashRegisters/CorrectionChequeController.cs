/*
 * Runs the correction cheque editor. It reacts to UI events from the shared Events hub, edits
 * items and payment sums on ICorrectionChequeModel through ViewManager popups, and at print time
 * turns the model into an Ffd11CorrectionTask that is processed by the cash register service.
 * Items come from product selection or search, or are loaded in bulk from a past or closed order
 * found by number. Scanned marks are kept on each item as a list of code groups in Codes, and
 * UpdateMarkCounterState keeps ScannedCodesCount in step after each change. Printing first checks
 * that marked items have enough marks, then builds the sale lines, splitting an item with several
 * marks into one line per mark.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.CorPayments;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using static Brarovo.Data.ChequeSale;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common.Ui.MvcFramework;
using static IxteMex.Common.Ui.MvcFramework.Events;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Ffd11CorrectionTask = Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Controllers.Hardware.CashRegisters
{
    internal sealed partial class CorrectionChequeController : Controller
    {
        /// <summary>
        /// The only field. Every handler reads and writes cheque state through this model, so the
        /// controller holds no other per-cheque state.
        /// </summary>
        private readonly ICorrectionChequeModel model;

        /// <summary>
        /// A null model throws before any handler is subscribed, so a failed construction leaves no
        /// handlers attached to the static Events.
        /// </summary>
        public CorrectionChequeController(ICorrectionChequeModel model)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));

            this.model = model;

            // These events are raised on the static Events class, and each handler acts on this
            // controller's model.
            Events.FindProductPopup += Events_FindProduct;
            Events.ShowPastOrders += Events_ShowPastOrders;
            Events.ProductSelected += OnProductSelected;
            Events.CorrectionChequePrint += Events_CorrectionChequePrint;

            // The amount commands work on SelectedItem, which throws InvalidOperationException
            // when the model has no selection.
            Events.DocumentItemAmountIncrease += OnAmountIncrease;
            Events.DocumentItemAmountDecrease += OnAmountDecrease;
            Events.DocumentAmountEdit += OnAmountEdit;

            Events.EditProductOpenPrice += OnPriceEdit;
            Events.CorrectionChequeSelectTaxRate += Events_CorrectionChequeSelectTaxRate;
            Events.DocumentItemDelete += Events_DocumentItemDelete;
            Events.DocumentItemEditMark += Events_DocumentItemEditMark;

            Events.CorrectionChequeSelectOperation += Events_CorrectionChequeSelectOperation;
            Events.CorrectionChequeSelectTransferType += Events_CorrectionChequeSelectTransferType;
            Events.CorrectionChequeSelectTaxSystemType += Events_CorrectionChequeSelectTaxSystemType;
            Events.CorrectionChequeSelectType += Events_CorrectionChequeSelectType;
            Events.CorrectionChequeSelectDocumentDate += OnDocumentDateEdit;

            // All five payment sums go through EditSum, so a cancelled popup leaves the sum
            // unchanged.
            Events.CorrectionChequeEditCashSum += OnCashSumEdit;
            Events.CorrectionChequeEditElectronicSum += OnElectronicSumEdit;
            Events.CorrectionChequeEditPrepaySum += OnPrepaySumEdit;
            Events.CorrectionChequeEditPostpaySum += OnCreditSumEdit;
            Events.CorrectionChequeEditConsiderationSum += OnConsiderationSumEdit;
        }

        /// <summary>
        /// A selected product is added as one unit, with mark scanning when the product can carry a
        /// mark (see AddItem).
        /// </summary>
        private void OnProductSelected(object s, ModelEventArgs<IProductModel> e)
        {
            AddItem(e.Model);
        }

        #region Commands

        /// <summary>
        /// An unmarked item gains one unit. A marked item grows in place only when multi-quantity
        /// marks are licensed and the product has no containers and is not sold by balance; the
        /// popup then scans extra marks into it. Otherwise a marked product gets a separate new
        /// item through AddItem, so each unit keeps its own mark.
        /// </summary>
        private void OnAmountIncrease(object s, RoutedEventArgs e)
        {
            var item = SelectedItem;

            if (!item.ProductCanHaveMark)
            {
                item.Amount++;
                return;
            }

            if (IsMultiQtyMarksActive && !item.Product.BaseProduct.Containers.Any()
                                      && !item.Product.BaseProduct.UseBalanceForSell)
            {
                var (markState, markInfo, multiQtyBarcodes) = ViewManager.ShowCommodityMarkEdit(
                    item,
                    null,
                    model.Items);
                if (markState == CommodityMarkState.Canceled)
                    return;

                // Skipping adds a one-unit item flagged as skipped instead of growing the current
                // one, so unscanned units stay apart from scanned ones.
                if (markState == CommodityMarkState.Skipped)
                {
                    var newItem = CreateItemWithoutMark(item.Product, 1m);
                    newItem.IsCommodityMarkScanningSkipped = true;
                    model.Items.Add(newItem);
                    model.SelectedItem = newItem;
                    return;
                }

                // When the current item has no mark yet, the scanned barcodes go into a new item
                // sized to them and the original item stays as it was. With no barcodes nothing
                // changes.
                if (item.CommodityMark == null)
                {
                    if (multiQtyBarcodes is not { Count: > 0 })
                        return;
                    item = CreateItemWithoutMark(item.Product, multiQtyBarcodes.Count);
                    model.Items.Add(item);
                    model.SelectedItem = item;
                }

                // Starts an empty list when Codes is null so that the appends below have a target.
                item.Codes ??= new List<IReadOnlyList<OrderItemIdentifierCode>>();

                // Each barcode becomes its own code group, one group per unit, and markInfo
                // records the latest scan.
                if (markInfo != null && multiQtyBarcodes != null && multiQtyBarcodes.Count > 0)
                {
                    foreach (var barcode in multiQtyBarcodes)
                        item.Codes.Add(CreateCodeFromMark(barcode));

                    item.CommodityMark = markInfo;
                }

                // For marked items the amount follows the number of groups. For example, two
                // existing groups plus three new scans give amount 5.
                item.Amount = item.Codes.Count;
                UpdateMarkCounterState(item);
            }
            else
            {
                AddItem(item.Product);
            }
        }

        /// <summary>
        /// An unmarked item drops one unit but never below 0.001. An amount of 1 stays 1 because 1
        /// − 1 fails the check, while 1.5 becomes 0.5. A marked item shrinks only when
        /// multi-quantity marks are active and it already has codes: the user scans the mark to
        /// drop, that group is removed, and the item is removed once no groups remain.
        /// </summary>
        private void OnAmountDecrease(object s, RoutedEventArgs e)
        {
            if (!SelectedItem.ProductCanHaveMark)
            {
                if (SelectedItem.Amount - 1m >= 0.001m)
                    SelectedItem.Amount--;
                return;
            }

            if (!IsMultiQtyMarksActive || SelectedItem.Codes == null || SelectedItem.Codes.Count == 0)
                return;

            var (markState, markInfo, _) = ViewManager.ShowCommodityMarkEdit(
                SelectedItem,
                null,
                model.Items,
                true);
            if (markState == CommodityMarkState.Canceled || markInfo == null)
                return;

            // Matching is by marking-code value, so scanning a mark that is not on this item
            // changes nothing.
            var codeIndex = FindCodeIndexByBarcode(SelectedItem.Codes, markInfo.MarkBarcode);
            if (codeIndex < 0)
                return;

            SelectedItem.Codes.RemoveAt(codeIndex);

            if (SelectedItem.Codes.Count == 0)
            {
                RemoveItem(SelectedItem);
                return;
            }

            SelectedItem.Amount = SelectedItem.Codes.Count;
            // CommodityMark is rebuilt from the last remaining group so it never refers to the
            // removed mark. Container and fractional amount are carried over from the previous
            // info.
            SelectedItem.CommodityMark = GetCommodityMarkInfoFromCode(
                SelectedItem.Codes[SelectedItem.Codes.Count - 1],
                SelectedItem.CommodityMark);
            UpdateMarkCounterState(SelectedItem);
        }

        /// <summary>
        /// An unmarked item takes any value from 0.001 to 999.999 and keeps its amount on cancel.
        /// For a marked item, the entered value is truncated to whole units and compared with the
        /// number of groups. A larger value opens the popup for the missing marks; a smaller one
        /// asks which marks to drop.
        /// </summary>
        private void OnAmountEdit(object s, RoutedEventArgs e)
        {
            var item = SelectedItem;

            if (!item.ProductCanHaveMark)
            {
                item.Amount = ViewManager.ShowAmountEditPopup(item.Product.BaseProduct, item.Amount, 0.001m, 999.999m)
                    ?? item.Amount;
                return;
            }

            if (ViewManager.ShowAmountEditPopup(item.Product.BaseProduct, item.Amount, 0.001m, 999.999m) is not { } editResult ||
                editResult == item.Amount)
                return;

            // Truncates the entered value, so 3.7 becomes 3 units. The comparison below uses the
            // group count, not the current Amount.
            var newTotal = (int)editResult;
            var oldItemCodes = item.Codes?.Count ?? 0;

            if (newTotal > oldItemCodes)
            {
                var (state, markInfo, multiQtyBarcodes) = ViewManager.ShowCommodityMarkEdit(
                    item,
                    null,
                    model.Items,
                    false,
                    newTotal);
                if (state == CommodityMarkState.Canceled)
                    return;

                // Barcodes scanned before the skip are still added to the item. Each unit still
                // missing becomes a separate one-unit skipped item. Example: with 2 groups and a
                // new total of 5, one scan then skip gives the item 3 groups and amount 3, plus
                // two skipped items; the last of these is selected.
                if (state == CommodityMarkState.Skipped)
                {
                    if (multiQtyBarcodes != null && multiQtyBarcodes.Count > 0)
                    {
                        if (item.Codes == null)
                            item.Codes = new List<IReadOnlyList<OrderItemIdentifierCode>>();

                        foreach (var barcode in multiQtyBarcodes)
                            item.Codes.Add(CreateCodeFromMark(barcode));

                        {
                            item.CommodityMark = markInfo;
                            item.IsCommodityMarkScanningSkipped = false;
                            item.Amount = item.Codes.Count;
                            UpdateMarkCounterState(item);
                        }
                    }

                    // When Codes is null because nothing was scanned, the item's own amount counts
                    // as already covered.
                    var scanned = item.Codes?.Count ?? (int)item.Amount;
                    var remaining = newTotal - scanned;
                    for (var i = 0; i < remaining; i++)
                    {
                        var newItem = CreateItemWithoutMark(item.Product, 1m);
                        newItem.IsCommodityMarkScanningSkipped = true;
                        model.Items.Add(newItem);
                    }

                    if (remaining > 0)
                        model.SelectedItem = model.Items[model.Items.Count - 1];

                    return;
                }

                // Without a mark from the popup, nothing changes, including the amount.
                if (markInfo == null)
                    return;

                if (item.Codes == null)
                    item.Codes = new List<IReadOnlyList<OrderItemIdentifierCode>>();

                if (multiQtyBarcodes != null && multiQtyBarcodes.Count > 0)
                {
                    foreach (var barcode in multiQtyBarcodes)
                        item.Codes.Add(CreateCodeFromMark(barcode));
                }

                item.CommodityMark = markInfo;
            }
            else if (newTotal < oldItemCodes)
            {
                // The number of groups to drop, e.g. 4 groups edited to 1 gives 3, is passed to
                // the popup for both of its count arguments.
                var removeCount = oldItemCodes - newTotal;
                var (state, markInfo, removedBarcodes) = ViewManager.ShowCommodityMarkEdit(
                    item,
                    null,
                    model.Items,
                    true,
                    removeCount,
                    removeCount);
                if (state == CommodityMarkState.Canceled || markInfo == null)
                    return;

                // Uses the barcodes the popup returned. If it returned none, only the single mark
                // in markInfo is dropped.
                var barcodesToRemove = removedBarcodes is { Count: > 0 }
                    ? removedBarcodes
                    : new List<string> { markInfo.MarkBarcode };
                foreach (var barcode in barcodesToRemove)
                {
                    var codeIndex = FindCodeIndexByBarcode(item.Codes, barcode);
                    if (codeIndex >= 0)
                        item.Codes?.RemoveAt(codeIndex);
                }

                // Dropping every group removes the item itself and skips the amount update below.
                if (item.Codes is { Count: 0 })
                {
                    RemoveItem(item);
                    return;
                }

                if (item.Codes != null)
                    item.CommodityMark = GetCommodityMarkInfoFromCode(item.Codes[item.Codes.Count - 1], item.CommodityMark);
            }

            // Also runs when neither branch applied, for example when the truncated total equals
            // the group count. The amount is then reset to that count, or 0 when Codes is null.
            item.Amount = item.Codes?.Count ?? 0;
            UpdateMarkCounterState(item);
        }

        #endregion

        #region Document item

        private void OnPriceEdit(object s, RoutedEventArgs e)
        {
            // Uses the same money popup as the payment sums, titled with the price header.
            SelectedItem.Price = EditSum(SelectedItem.Price, PastOrdersLocalResources.PriceHeader);
        }

        private void OnCashSumEdit(object s, RoutedEventArgs e)
        {
            model.CashSum = EditSum(model.CashSum);
        }

        private void OnElectronicSumEdit(object s, RoutedEventArgs e)
        {
            model.ElectronicSum = EditSum(model.ElectronicSum);
        }

        private void OnPrepaySumEdit(object s, RoutedEventArgs e)
        {
            model.PrepaySum = EditSum(model.PrepaySum);
        }

        private void OnCreditSumEdit(object s, RoutedEventArgs e)
        {
            model.CreditSum = EditSum(model.CreditSum);
        }

        private void OnConsiderationSumEdit(object s, RoutedEventArgs e)
        {
            model.ConsiderationSum = EditSum(model.ConsiderationSum);
        }

        private void OnDocumentDateEdit(object s, RoutedEventArgs e)
        {
            // The popup starts at the current date when none is set. Only the date part of the
            // result is kept, and cancelling keeps the old value.
            model.DocumentDate = ViewManager.ShowDatePopup(model.DocumentDate ?? DateTime.Now)?.Date ?? model.DocumentDate;
        }

        private void Events_CorrectionChequeSelectType(object sender, RoutedEventArgs e)
        {
            // This handler and the next three change their model field only when the popup returns
            // a value, so cancelling keeps the current choice.
            var result = ViewManager.ShowCorrectionChequeTypeSelectPopup(model.CorrectionReason);
            if (result.HasValue)
                model.CorrectionReason = result.Value;
        }

        private void Events_CorrectionChequeSelectTaxSystemType(object sender, RoutedEventArgs e)
        {
            var result = ViewManager.ShowCorrectionChequeTaxSystemTypeSelectPopup(model.TaxSystemType);
            if (result.HasValue)
                model.TaxSystemType = result.Value;
        }

        private void Events_CorrectionChequeSelectOperation(object sender, RoutedEventArgs e)
        {
            var result = ViewManager.ShowFfdDocumentTypeSelectPopup(
                model.DocumentType,
                Array.Empty<FfdDocumentType>());
            if (result.HasValue)
                model.DocumentType = result.Value;
        }

        private void Events_CorrectionChequeSelectTransferType(object sender, RoutedEventArgs e)
        {
            var result = ViewManager.ShowCorrectionChequeTransferTypeSelectPopup(model.TransferType);
            if (result.HasValue)
                model.TransferType = result.Value;
        }

        /// <summary>
        /// Validation runs first and shows its own warning on failure. The task is built once and
        /// processed under a progress bar. A failed result shows its message; success fires the
        /// front event with an audit comment, order number, payments total and payment and item
        /// summaries. A NotSupportedException from processing becomes a warning instead of
        /// propagating.
        /// </summary>
        private void Events_CorrectionChequePrint(object sender, RoutedEventArgs e)
        {
            if (!ValidateMarkedItems())
                return;

            // Takes the cashier from the register's session, falling back to the current user, and
            // throws when neither exists. CafeSession also throws when the register has no
            // session, which stops printing here.
            var cashier = Services.CashRegister.TryGetCashier(CafeSession) ?? CurrentUser
                ?? throw new InvalidOperationException();
            var task = CreateCorrectionTask(cashier);

            try
            {
                var result = ViewManager.ExecuteWithProgressBar(
                    changeProgressBarMessage => Services.CashRegister.ProcessFfd11Correction(
                        model.CashRegister,
                        task,
                        cashier,
                        OperationType.Correction,
                        token: null,
                        changeProgressBarMessage: changeProgressBarMessage),
                    CashPageLocalResources.CorrectionChequePrintInProgress);
                if (!result.Success)
                {
                    MessageBox.ShowError(result.Message);
                }
                else
                {
                    Services.FrontEvents.FireCorrectionChequePrint(
                        cashier,
                        Services.LocalDevices.LocalTerminal,
                        CafeSession,
                        CreateAuditComment(task),
                        model.OrderNumber,
                        model.PaymentsSum,
                        model.GetPaymentsInfo(),
                        model.GetItemsInfo());
                }
            }
            catch (NotSupportedException)
            {
                MessageBox.ShowWarning(CashPageLocalResources.CorrectionChequePrintNotSupported);
            }
        }

        /// <summary>
        /// A cancelled selection keeps the previous tax category.
        /// </summary>
        private void Events_CorrectionChequeSelectTaxRate(object sender, RoutedEventArgs e)
        {
            var prevTaxCategoty = SelectedItem.TaxCategory;
            var result = ViewManager.ShowTaxCategorySelection(
                prevTaxCategoty);
            if (!result.HasValue)
                return;
            SelectedItem.TaxCategory = result;
        }

        private void Events_DocumentItemDelete(object sender, RoutedEventArgs e)
        {
            RemoveItem(SelectedItem);
        }

        /// <summary>
        /// The selected item must still be in the list or this throws. Only products that
        /// CanSetMark open the popup. A confirmed mark replaces all groups: with multi-quantity
        /// marks and barcodes, one group per barcode and a matching amount; otherwise one group and
        /// amount 1. A null result clears CommodityMark but leaves Codes as they were.
        /// </summary>
        private void Events_DocumentItemEditMark(object sender, RoutedEventArgs e)
        {
            if (model.Items.IndexOf(SelectedItem) == -1)
                throw new InvalidOperationException(
                    $"Item “{SelectedItem.Product.Name}” not found within existing {model.Items.Count} items");

            var item = SelectedItem;
            var product = SelectedItem.Product.BaseProduct;
            if (!product.CanSetMark())
                return;

            var (markState, markInfo, multiQtyBarcodes) = ViewManager.ShowCommodityMarkEdit(
                item,
                null,
                model.Items);
            if (markState == CommodityMarkState.Canceled)
                return;

            item.CommodityMark = markInfo;
            if (item.CommodityMark != null)
            {
                item.IsCommodityMarkScanningSkipped = false;

                if (IsMultiQtyMarksActive && multiQtyBarcodes != null && multiQtyBarcodes.Count > 0)
                {
                    item.Codes = multiQtyBarcodes.Select(CreateCodeFromMark).ToList();
                    item.Amount = item.Codes.Count;
                }
                else
                {
                    item.Codes = new List<IReadOnlyList<OrderItemIdentifierCode>>
                    {
                        CreateCodeFromMark(item.CommodityMark)
                    };
                    item.Amount = 1;
                }
            }

            // A mark with both a fractional amount and a container makes the item a single unit
            // priced at that share of the sale price. For example, 0.5 on a price of 200 gives
            // 100, and the name shows the fraction over the whole-unit container amount.
            if (markInfo is { FractionalAmount: { } fractionalAmount, Container: not null })
            {
                item.Amount = 1;
                item.Price = fractionalAmount * product.SalePrice;
                item.ProductFullName = $"{product.Name} ({markInfo.FractionalAmount}/{(int)markInfo.Container.Amount})";
            }
            else
            {
                item.ProductFullName = product.Name;
            }
            UpdateMarkCounterState(item);
        }

        private void Events_FindProduct(object sender, ModelEventArgs<IDynamicRegionModel> e)
        {
            // The search result is added at the chosen amount, but AddItem resets the amount to 1
            // for products that can carry a mark.
            var res = ViewManager.ShowProductSearchPopup(e.Model.Filter,
                e.Model.HierarchicalMenu.ProductPriceProvider);
            if (res == null)
                return;
            AddItem(res.Product, res.Amount);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Opens a money popup bounded from zero to 9999999999.999999999. A cancelled popup returns
        /// initialSum through GetValueOrDefault, and the title defaults to the numpad numeric
        /// label.
        /// </summary>
        private static decimal EditSum(decimal initialSum, string title = null)
        {
            return ViewManager.ShowMoneyPopup(
                    title ?? NumpadLocalResources.Numeric,
                    decimal.Zero,
                    9999999999.999999999m,
                    initialSum,
                    false)
                .GetValueOrDefault(initialSum);
        }

        /// <summary>
        /// Builds an item at the given amount and price. For products that can carry a mark, the
        /// amount is reset to 1 and the mark popup opens. Cancelling discards the item, and
        /// skipping adds it flagged as skipped with no mark. A scanned mark gives one group, or one
        /// group per barcode and a matching amount when multi-quantity marks are active. The new
        /// item is appended and selected.
        /// </summary>
        private void AddItem(IProductModel product, decimal initialAmount = 1)
        {
            var item = CreateItemWithoutMark(product, initialAmount);

            bool cancelled = false;
            if (product.BaseProduct.CanSetMark())
            {
                item.Amount = 1;
                
                var (markState, markInfo, multiQtyBarcodes) = ViewManager.ShowCommodityMarkEdit(
                    item,
                    null,
                    model.Items, false);
                cancelled = (markState == CommodityMarkState.Canceled);

                if (markState == CommodityMarkState.Skipped)
                    item.IsCommodityMarkScanningSkipped = true;

                item.CommodityMark = markInfo;
                if (item.CommodityMark != null)
                {
                    if (IsMultiQtyMarksActive && multiQtyBarcodes != null && multiQtyBarcodes.Count > 0)
                    {
                        item.Codes = multiQtyBarcodes.Select(CreateCodeFromMark).ToList();
                        item.Amount = item.Codes.Count;
                    }
                    else
                    {
                        item.Codes = new List<IReadOnlyList<OrderItemIdentifierCode>>
                        {
                            CreateCodeFromMark(item.CommodityMark)
                        };
                    }
                    UpdateMarkCounterState(item);

                    // A fractional mark scales the list price; for example, 0.25 on a price of 400
                    // gives 100. The fraction is added to the name only when a container is known.
                    if (item.CommodityMark.FractionalAmount != null)
                    {
                        item.Price = item.CommodityMark.FractionalAmount.Value * item.Price; // считаем, что указана дробная цена за кг
                        if (item.CommodityMark.Container != null)
                            item.ProductFullName = $"{item.Product.BaseProduct.Name} ({item.CommodityMark.FractionalAmount}/{(int)item.CommodityMark.Container.Amount})";
                    }
                }
            }
            if (cancelled)
                return;
            model.Items.Add(item);
            model.SelectedItem = item;
        }

        /// <summary>
        /// Creates an item with no mark. Price and tax category come from the price list, and the
        /// category is looked up for the current tax system, with an empty Maybe when none is
        /// found. Changing the tax system later does not update items that already exist.
        /// </summary>
        private ICorrectionChequeItemModel CreateItemWithoutMark(IProductModel product, decimal initialAmount)
        {
            var item = ModelFactory.GetCorrectionChequeItem(product);
            item.Amount = initialAmount;
            item.Price = Services.PriceList.GetPrice(product.BaseProduct, null);
            var taxCategory = Services.PriceList.GetTaxCategory(product.BaseProduct, null, null, model.TaxSystemType.ConvertToBrarovo());
            item.TaxCategory = taxCategory != null ? new Maybe<ITaxCategory>(taxCategory) : Maybe<ITaxCategory>.Empty;
            item.ProductFullName = product.BaseProduct.Name;
            return item;
        }

        /// <summary>
        /// The order to correct is found by its number, as the closed orders screen searches: among the current
        /// sessions' closed orders and the server's past orders; the chosen one fills the cheque.
        /// </summary>
        private void Events_ShowPastOrders(object sender, RoutedEventArgs e)
        {
            var number = ViewManager.ShowPastOrderSearchPopup();
            if (!number.HasValue)
                return;
            // A null lookup result ends the search without showing the selection popup.
            var pastOrders = Controllers.GetPastOrdersOperationsController().GetPastOrders(number.Value);
            if (pastOrders == null)
                return;
            // Closed orders of the current sessions are matched by the same number and shown next
            // to the server's past orders.
            var closedOrders = ModelFactory.AllOrders.CurrentClosedOrders.OfType<IClosedOrderInfoModel>().Where(o => o.Number == number.Value);
            // The type of the selected entry decides the loader. Any other result, including a
            // cancelled popup, changes nothing.
            switch (ViewManager.ShowPastOrdersPopup(number.Value, closedOrders, pastOrders.Select(ModelFactory.GetPastOrder), selectionMode: true))
            {
                case IPastOrderModel pastOrder:
                    LoadFromPastOrder(pastOrder);
                    break;
                case IClosedOrderInfoModel closedOrder:
                    LoadFromClosedOrder(closedOrder.BaseOrder);
                    break;
            }
        }

        /// <summary>
        /// Replaces the order id, number and last fiscal cheque number, and appends items after any
        /// already on the cheque. Prices come from the order, and no tax category is set here.
        /// Without multi-quantity marks, a markable product with amount over 1, no containers and
        /// no balance selling is split into one-unit items; for example, 3 gives three items and
        /// 2.5 gives two.
        /// </summary>
        private void LoadFromPastOrder(IPastOrderModel order)
        {
            model.OrderId = order.PastOrder.OrderId;
            model.OrderNumber = order.PastOrder.Number;
            // FiscalChequeNumbers may be null here, leaving FiscalNumber null.
            model.FiscalNumber = order.FiscalChequeNumbers?.LastOrDefault();

            foreach (var orderItem in order.Items)
            {
                var product = ModelFactory.AllProducts.GetProduct(orderItem.Product.Id);

                if (product.BaseProduct.CanSetMark() && !IsMultiQtyMarksActive && orderItem.Amount > 1m
                    && !product.BaseProduct.Containers.Any() && !product.BaseProduct.UseBalanceForSell)
                {
                    for (var i = 0; i < (int)orderItem.Amount; i++)
                    {
                        var copy = ModelFactory.GetCorrectionChequeItem(product);
                        copy.Amount = 1;
                        copy.Price = orderItem.Price;
                        copy.ProductFullName = product.BaseProduct.Name;
                        UpdateMarkCounterState(copy);
                        model.Items.Add(copy);
                    }
                }
                else
                {
                    var item = ModelFactory.GetCorrectionChequeItem(product);
                    item.Amount = orderItem.Amount;
                    item.Price = orderItem.Price;
                    item.ProductFullName = product.BaseProduct.Name;
                    UpdateMarkCounterState(item);
                    model.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Like LoadFromPastOrder, but walks child entries too and carries prices, tax categories
        /// and saved marks from each entry. Markable entries follow one of three paths: split per
        /// unit without multi-quantity marks, one item per entry sized to its codes with them, or a
        /// plain copy otherwise.
        /// </summary>
        private void LoadFromClosedOrder(IBaseOrder order)
        {
            model.OrderId = order.Id;
            model.OrderNumber = order.Number;
            model.FiscalNumber = order.FiscalChequeNumbers.LastOrDefault();

            foreach (var orderItem in order.Items.WithAllChildren())
            {
                var product = ModelFactory.AllProducts.GetProduct(orderItem.Dish.Id);
                var isMarked = orderItem.Dish.CanSetMark();

                if (isMarked && !IsMultiQtyMarksActive && orderItem.Amount > 1m
                    && !orderItem.Dish.Containers.Any() && !orderItem.Dish.UseBalanceForSell)
                {
                    // Saved groups are handed out one per copy in order. Copies beyond the saved
                    // count get no mark; for example, amount 3 with 2 groups gives two marked
                    // copies and one without.
                    var savedCodes = orderItem.Codes;
                    for (var i = 0; i < (int)orderItem.Amount; i++)
                    {
                        var copy = CreateItemFromClosedOrderEntry(product, orderItem, true);
                        copy.Amount = 1;
                        if (savedCodes != null && i < savedCodes.Count)
                        {
                            copy.Codes = new List<IReadOnlyList<OrderItemIdentifierCode>> { savedCodes[i] };
                            copy.CommodityMark = GetCommodityMarkInfoFromCode(
                                savedCodes[i],
                                orderItem.CommodityMark);
                        }

                        UpdateMarkCounterState(copy);
                        model.Items.Add(copy);
                    }
                }
                else if (isMarked && IsMultiQtyMarksActive && orderItem.Codes?.Count > 0
                         && !orderItem.Dish.Containers.Any() && !orderItem.Dish.UseBalanceForSell)
                {
                    // With multi-quantity marks the amount follows the saved code count rather
                    // than the entry amount.
                    var copy = CreateItemFromClosedOrderEntry(product, orderItem, true);
                    copy.Amount = orderItem.Codes.Count;
                    copy.Codes = orderItem.Codes.ToList();
                    copy.CommodityMark = orderItem.CommodityMark;
                    UpdateMarkCounterState(copy);
                    model.Items.Add(copy);
                }
                else
                {
                    // A plain copy keeps the entry amount, and its codes are copied only when
                    // there are any.
                    var item = CreateItemFromClosedOrderEntry(product, orderItem, isMarked);
                    item.CommodityMark = orderItem.CommodityMark;

                    if (orderItem.Codes?.Count > 0)
                        item.Codes = orderItem.Codes.ToList();

                    UpdateMarkCounterState(item);
                    model.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// isRefund covers SaleRefund and BuyRefund, and IsBuy covers Buy and BuyRefund. RoundSum
        /// is the full sum minus the payments sum; for example, 100.30 against 100.00 paid gives
        /// 0.30. The electronic sum is not set in the initializer and is added as a single fiscal
        /// default non-cash card payment only when it is non-zero.
        /// </summary>
        private Ffd11CorrectionTask CreateCorrectionTask(IUser cashier)
        {
            var isRefund = model.DocumentType.In(FfdDocumentType.SaleRefund, FfdDocumentType.BuyRefund);
            var settlementPlace = model.CashRegister.CommonSettlementPlace;
            var task = new Ffd11CorrectionTask(
                model.CashRegister.Id,
                cashier,
                0m,
                model.OrderId,
                isRefund,
                false)
            {
                DocumentType = model.DocumentType,
                CorrectionReason = model.CorrectionReason,
                DocumentDate = model.DocumentDate?.ToString("yyyy-MM-dd HH:mm:ss"),
                DocumentNumber = model.DocumentNumber,
                CashPayment = model.CashSum,
                PrepaymentSum = model.PrepaySum,
                CreditSum = model.CreditSum,
                ConsiderationSum = model.ConsiderationSum,
                Detailed = true,
                IsBuy = model.DocumentType.In(FfdDocumentType.Buy, FfdDocumentType.BuyRefund),
                PrintNds = model.CashRegister.PrintNds,
                ResultSum = model.FullSum,
                RoundSum = model.FullSum - model.PaymentsSum,
                SettlementAddress = settlementPlace?.Address,
                SettlementPlace = settlementPlace?.Place,
                TaxationSystem = model.TaxSystemType.ConvertToBrarovo(),
                AdditionalChequeAttribute = model.FiscalSignRef,
                OrderNum = model.OrderNumber,
                OperationTime = DateTime.Now,
                OperationKind = (int)OperationType.Correction
            };
            task.Sales.AddRange(CreateSaleItems());
            if (model.ElectronicSum != decimal.Zero)
            {
                task.CardPayments.Add(new ChequeCardPayment(string.Empty, model.ElectronicSum, string.Empty)
                {
                    IsFiscal = true,
                    IsDefaultNonCash = true,
                });
            }
            return task;
        }

        /// <summary>
        /// Here isRefund is true for SaleRefund only, and it reaches the sale lines only through
        /// their FFD 1.2 data. Each item yields one or more ChequeSale lines, and every line sum is
        /// rounded through CurrencySpecificMoneyRound.
        /// </summary>
        private IEnumerable<ChequeSale> CreateSaleItems()
        {
            var isRefund = model.DocumentType == FfdDocumentType.SaleRefund;

            foreach (var item in model.Items)
            {
                if (item.ProductCanHaveMark)
                {
                    // When there are more units than marks, the rounded total starts as an equal
                    // share per whole unit and is passed to CurrencySpecificDistributeUniformly
                    // with the sum. The first codesCount shares become one-unit marked lines, and
                    // the remaining shares form one unmarked line. For example, price 10, amount 3
                    // and one mark give a sum of 30 with starting shares of 10 each.
                    if (item.Codes is { Count: > 0 } && item.Amount > item.Codes.Count)
                    {
                        var sum = (item.Price * item.Amount).CurrencySpecificMoneyRound();
                        var totalCount = (int)item.Amount;
                        var codesCount = item.Codes.Count;
                        var initialQuantum = Enumerable.Repeat(sum / totalCount, totalCount).ToList();
                        IReadOnlyList<decimal> distributedSums = initialQuantum.CurrencySpecificDistributeUniformly(sum);

                        for (var i = 0; i < codesCount; i++)
                        {
                            var markId = item.Codes[i];
                            var markInfo0 = GetCommodityMarkInfoFromCode(markId, item.CommodityMark);
                            yield return CreateChequeSale(item, distributedSums[i], 1m,
                                GetCommodityMarkFromCode(markId),
                                ConvertToChequeSaleCodes(markId), markInfo0,
                                isRefund);
                        }

                        // The remaining shares are summed into one line for the units left without
                        // marks.
                        var rest = distributedSums.Skip(codesCount).Sum();
                        yield return CreateChequeSale(item, rest, totalCount - codesCount, null, null, null, isRefund);
                    }
                    else if (item.Codes is { Count: > 1 })
                    {
                        var sum = (item.Price * item.Amount).CurrencySpecificMoneyRound();
                        var codesCount = item.Codes.Count;
                        var initialQuantum = Enumerable.Repeat(sum / codesCount, codesCount).ToList();
                        IReadOnlyList<decimal> distributedSums = initialQuantum.CurrencySpecificDistributeUniformly(sum);

                        for (var i = 0; i < codesCount; i++)
                        {
                            var codes = item.Codes[i];
                            var markInfo = GetCommodityMarkInfoFromCode(codes, item.CommodityMark);
                            yield return CreateChequeSale(item, distributedSums[i], 1m, GetCommodityMarkFromCode(codes),
                                ConvertToChequeSaleCodes(codes), markInfo, isRefund);
                        }
                    }
                    else if (item.CommodityMark != null)
                    {
                        // With a single mark the line covers one unit, and its sum is the rounded
                        // price alone.
                        var sum = item.Price.CurrencySpecificMoneyRound();
                        var markCodes = item.Codes is { Count: 1 }
                            ? ConvertToChequeSaleCodes(item.Codes[0]) : null;
                        yield return CreateChequeSale(item, sum, 1m, item.CommodityMark.MarkBarcode,
                                                      markCodes, item.CommodityMark, isRefund);
                    }
                    else
                    {
                        // A markable item without any mark goes out as one line for its whole
                        // amount.
                        var sum = (item.Price * item.Amount).CurrencySpecificMoneyRound();
                        yield return CreateChequeSale(item, sum, item.Amount, null, null, item.CommodityMark, isRefund);
                    }
                }
                else
                {
                    var sum = (item.Price * item.Amount).CurrencySpecificMoneyRound();
                    yield return CreateChequeSale(item, sum, item.Amount, null, null, item.CommodityMark, isRefund);
                }
            }
        }

        /// <summary>
        /// The per-unit price is sum divided by amount, falling back to the sum when the amount is
        /// zero to avoid dividing by zero. Without a tax category, the VAT is zero and the line is
        /// not taxable. FFD 1.2 data is attached only when the register reports OFD version 1.2 or
        /// higher.
        /// </summary>
        private ChequeSale CreateChequeSale(
            ICorrectionChequeItemModel item,
            decimal sum,
            decimal amount,
            string commodityMark,
            IReadOnlyList<IReadOnlyList<ChequeSaleIdentifierCode>> codes,
            ICommodityMarkInfo markInfo,
            bool isRefund)
        {
            var product = item.Product.BaseProduct;
            var taxRateModel = item.TaxCategory.Value;
            var itemPrice = (amount > decimal.Zero) ? sum / amount : sum;
            var chequeSale = new ChequeSale(item.Product.LocalizedName, itemPrice, amount, 1,
                taxRateModel?.VatPercent ?? decimal.Zero, decimal.Zero, decimal.Zero, sum)
            {
                IsTaxable = taxRateModel != null,
                IsCalculated = taxRateModel?.IsCalculated ?? false,
                TaxId = model.CashRegister.GetTaxId(taxRateModel?.Id),
                ItemCategory = product.ItemCategory?.Code,
                TransferType = model.TransferType, // FFD
                CommodityMark = commodityMark, // FFD
                Codes = codes, // FFD
                Ffd12 = model.CashRegister.IsOfdVersion12OrHigher
                    ? product.GetFfd12ChequeSaleData(markInfo, isRefund)
                    : null,
            };
            return chequeSale;
        }

        private static string CreateAuditComment(Ffd11CorrectionTask task)
        {
            // Joins document type, correction reason, document date and result sum, separated by
            // commas.
            return $"{task.DocumentType}, {task.CorrectionReason}, {task.DocumentDate}, {task.ResultSum}";
        }

        #endregion

        #region Private properties

        /// <summary>
        /// This property and SelectedItem throw InvalidOperationException instead of returning
        /// null, so handlers stop at first use when there is no session or selection.
        /// </summary>
        private ICafeSession CafeSession => Services.CafeSessions[model.CashRegister] ?? throw new InvalidOperationException();

        private ICorrectionChequeItemModel SelectedItem => model.SelectedItem ?? throw new InvalidOperationException();

        /// <summary>
        /// Read from the license service on each access rather than cached.
        /// </summary>
        private static bool IsMultiQtyMarksActive => Services.License.IsMultiQtyMarksActive;
        #endregion

        #region Static methods

        /// <summary>
        /// Throws when the item is not in the list. After removal, the item now at the same index
        /// is selected, or the new last item when the removed one was last, or null when the list
        /// is empty. For example, removing index 2 of 3 selects index 1.
        /// </summary>
        private void RemoveItem(ICorrectionChequeItemModel item)
        {
            var index = model.Items.IndexOf(item);
            if (index == -1)
                throw new InvalidOperationException(
                    $"Item {item.Product.Name} not found within existing {model.Items.Count} items");
            
            model.Items.RemoveAt(index);
            
            model.SelectedItem = index < model.Items.Count
                ? model.Items[index]
                : model.Items.LastOrDefault();
        }

        /// <summary>
        /// The price is the entry's fixed price and the tax category is loaded by the fixed VAT
        /// category id, with an empty Maybe when there is no id.
        /// </summary>
        private static ICorrectionChequeItemModel CreateItemFromClosedOrderEntry(
            IProductModel product, IDishOrderEntry entry, bool isMarked)
        {
            var chequeItem = ModelFactory.GetCorrectionChequeItem(product);
            chequeItem.Amount = entry.Amount;
            chequeItem.ProductFullName = product.Name;
            chequeItem.Price = entry.FixedPrice.Value;
            chequeItem.TaxCategory = entry.FixedVat.TaxCategoryId.HasValue
                ? new Maybe<ITaxCategory>(Services.ServerEntities.Get<ITaxCategory>(entry.FixedVat.TaxCategoryId.Value))
                : Maybe<ITaxCategory>.Empty;
            return chequeItem;
        }

        private static void UpdateMarkCounterState(ICorrectionChequeItemModel item)
        {
            // ScannedCodesCount mirrors the group count and is 0 when Codes is null, so it must be
            // called after every change to Codes.
            item.ScannedCodesCount = item.Codes?.Count ?? 0;
        }

        /// <summary>
        /// Returns the index of the first group holding a marking code equal to the barcode, or -1
        /// when codes is null or nothing matches.
        /// </summary>
        private static int FindCodeIndexByBarcode(
            IList<IReadOnlyList<OrderItemIdentifierCode>> codes,
            string barcode)
        {
            if (codes == null)
                return -1;
            for (var i = 0; i < codes.Count; i++)
            {
                if (codes[i].Any(c => c.Flags.HasFlag(IdentifierCodeFlags.MarkingCode)
                                      && c.Code.Value == barcode))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// For each markable item, fewer groups than the amount fails unless the product's
        /// nomenclature code allows skipping the scan. Without multi-quantity marks, an amount over
        /// 1 with fewer than two groups also fails under the same exception. The first failure
        /// shows a warning naming the product and stops; for example, amount 2 with one group and
        /// no skip permission gives the first warning.
        /// </summary>
        private bool ValidateMarkedItems()
        {
            foreach (var item in model.Items)
            {
                if (!item.ProductCanHaveMark)
                    continue;

                var scannedCount = item.Codes?.Count ?? 0;
                var allowSkipMarkScan = item.Product.BaseProduct.OuterEconomicActivityNomenclatureCode?
                        .AllowSkipMarkScan ?? false;
                if (scannedCount < item.Amount && !allowSkipMarkScan)
                {
                    MessageBox.ShowWarning(string.Format(
                        CashServerLocalResources.CorrectionChequeMarkRequired,
                        item.Product.Name));
                    return false;
                }

                if (!IsMultiQtyMarksActive && item.Amount > 1m && (item.Codes is not { Count: > 1 }))
                {
                    if (!allowSkipMarkScan)
                    {
                        MessageBox.ShowWarning(string.Format(
                            CashServerLocalResources.CorrectionChequeMarkAmountMismatch,
                            item.Product.Name));
                        return false;
                    }
                }
            }
            return true;
        }

        private static IReadOnlyList<OrderItemIdentifierCode> CreateCodeFromMark(ICommodityMarkInfo mark)
            => CreateCodeFromMark(mark.MarkBarcode);

        /// <summary>
        /// Wraps the barcode as a one-entry group flagged as a marking code, with a new Guid on
        /// every call.
        /// </summary>
        private static IReadOnlyList<OrderItemIdentifierCode> CreateCodeFromMark(string markBarcode)
        {
            return new[]
            {
                new OrderItemIdentifierCode(
                    Guid.NewGuid(),
                    new IdentifierCode(markBarcode),
                    IdentifierCodeFlags.MarkingCode),
            };
        }

        private static string GetCommodityMarkFromCode(IReadOnlyList<OrderItemIdentifierCode> markCodes)
        {
            // Returns the first marking-code value in the group, or null when the group has none.
            return markCodes.FirstOrDefault(c => c.Flags.HasFlag(IdentifierCodeFlags.MarkingCode))?.Code.Value;
        }

        /// <summary>
        /// Rebuilds mark info from the group's barcode while keeping container and fractional
        /// amount from originalMark. Returns originalMark unchanged when the group has no marking
        /// code.
        /// </summary>
        private static ICommodityMarkInfo GetCommodityMarkInfoFromCode(
            IReadOnlyList<OrderItemIdentifierCode> markCodes, ICommodityMarkInfo originalMark)
        {
            var markBarcode = GetCommodityMarkFromCode(markCodes);
            if (markBarcode == null)
                return originalMark;

            var barcode = BarcodeHelper.Parse(markBarcode);
            var container = originalMark?.Container;
            var fractionalAmount = originalMark?.FractionalAmount;
            return new CommodityMarkInfo(barcode, container, fractionalAmount);
        }

        private static IReadOnlyList<IReadOnlyList<ChequeSaleIdentifierCode>> ConvertToChequeSaleCodes(
            IReadOnlyList<OrderItemIdentifierCode> markCodes)
        {
            // Keeps only the marking-code entries and wraps them as the single group of the
            // returned list.
            var codes = markCodes
                .Where(c => c.Flags.HasFlag(IdentifierCodeFlags.MarkingCode))
                .Select(c => new ChequeSaleIdentifierCode(c.Id, c.Code.Value))
                .ToList()
                .AsReadOnly();
            return new List<IReadOnlyList<ChequeSaleIdentifierCode>> { codes }.AsReadOnly();
        }

        #endregion
    }
}
