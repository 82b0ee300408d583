/*
 * Handles identification marks on order items: marking items that still need one, and working out
 * which marks a delete request affects. MarkDelayedCommodities walks the given products and their
 * live modifiers. It prompts for each missing mark through CheckCommodityMark and saves the order
 * once at the end. DeleteProductMark opens the mark edit view and sends the returned state to a
 * skip, cancel or scanned-code handler. With the multi-quantity marks license, scanned codes are
 * matched against the item's own code units. Without it, one barcode is compared with the entry's
 * mark and otherwise searched for among the other order products.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.Data.Adapters;
using IxteMex.Common.Logging;
using IxteMex.Api;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.UI;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.Adapters.PresentationHelpers;
using IxteMex.Common.Ui.MvcFramework.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.OnlineOrdering;
using Brarovo.ServerResources;
using Brarovo.CashServer.Services.BackgroundLoad;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ItemsModification;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.TransactionOrderHelpers.Recalculation;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.RecalculateOrderService;
using Brarovo.CashServer.Services.RecalculateOrderService.Impl;
using Brarovo.CashServer.Services.TransactionService.Params;
using IxteMex.Common.Ui.MvcFramework.Adapters.PresentationHelpers.Custom;
using Brarovo.CashServer.Services.Data.Compounds;
using Brarovo.CashServer.Data;
using Brarovo.Data.Filters;
using Brarovo.ExciseStamps;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.UiFramework;

namespace IxteMex.Controllers
{
    internal partial class OrderOperationsController : OperationsController, IOrderOperationsController
    {
        /// <summary>
        /// Пытаемся пометить товары, требующие код, марку по очереди начиная с первого.
        /// </summary>
        /// <returns>Были ли найдены товары с кодом</returns>
        private bool MarkDelayedCommodities(IOrderModel order, ILockedObjectsToken token, IEnumerable<IProductOrderItemBuilder> products)
        {
            var hasProductsWithMarks = false;
            var productsMarked = false;
            var hasSkippedMarks = false;
            foreach (var orderItem in products)
            {
                // Set for every visited item and cleared once its own mark is set, so the result
                // depends on the last item reached. For example, marking A and then reaching B,
                // which needs no mark, leaves it true.
                hasProductsWithMarks = true;
                // Single-scan mode is forced when the license lacks multi-quantity marks or the
                // dish sells from balance.
                bool ignoreFractionMode = !Services.License.IsMultiQtyMarksActive || orderItem.Dish.UseBalanceForSell;

                if (orderItem.CanSetMarkButIsNotMarked())
                {
                    // The cast truncates a fractional amount, so 2.5 allows at most 2 marks.
                    if (!CheckCommodityMark(order, orderItem, null,
                        forceMarking: true,
                        isSingleScanMode: ignoreFractionMode,
                        maxMarksCount: (int)orderItem.Amount))
                    {
                        // Stops at the first item whose marking fails. Marks set on earlier items
                        // are still saved below, and hasSkippedMarks stays false on this path.
                        break;
                    }
                    productsMarked = true;
                    hasProductsWithMarks = false;
                }

                // Deleted modifiers are never offered for marking.
                var modifiers =
                    orderItem.ChoiceBindingEntries.Where(m => !m.IsDeleted());
                foreach (var modifier in modifiers)
                {
                    // Modifiers pass their parent item as the third argument. Because of the
                    // short-circuit, a modifier that needs no mark skips the check.
                    if (modifier.CanSetMarkButIsNotMarked() && !CheckCommodityMark(order, modifier, orderItem,
                        forceMarking: true,
                        isSingleScanMode: ignoreFractionMode,
                        maxMarksCount: (int)modifier.Amount))
                    {
                        // Stops both the modifier loop and the outer product loop.
                        hasSkippedMarks = true;
                        break;
                    }
                    // Reached for any live modifier not skipped, including ones that needed no
                    // mark, so such a modifier alone triggers the save.
                    productsMarked = true;
                }
                if (hasSkippedMarks)
                {
                    break;
                }
            }
            if (productsMarked)
            {
                // One save under the lock token covers every mark set during the walk.
                order.Save(token);
            }

            return hasProductsWithMarks || hasSkippedMarks;
        }

        /// <summary>
        /// Удаляет марку товара в заказе (целая марка) или коды маркировки товара в заказе (число дробное)
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="orderItemProductModel">Удаляющийся продукт</param>
        /// <param name="orderItemId">Идентификатор удаляющегося продукта</param>
        /// <param name="canSkipScanMark">Можно ли пропустить сканирование марки</param>
        /// <param name="isSingleScanMode">Режим сканирования одной марки</param>
        /// <param name="requiredMarksCount">Количество марок в заказе (не обязательный)</param>
        public MarkDeletionResult DeleteProductMark(
            IOrderModel order,
            IOrderItemProductModel orderItemProductModel,
            Guid orderItemId,
            bool canSkipScanMark = false,
            bool isSingleScanMode = true,
            int requiredMarksCount = 0)
        {
            // Nothing to delete when the entry has no mark and either the license is off or the
            // item has no code units.
            if (orderItemProductModel.BaseOrderEntry.CommodityMark == null && (!Services.License.IsMultiQtyMarksActive
                || (orderItemProductModel.ProductOrderItem.Codes?.Count ?? 0) == 0))
            {
                return MarkDeletionResult.NoMarksToDelete();
            }

            // An explicit requiredMarksCount wins. Otherwise a printed item in multi-scan mode
            // allows as many marks as it has code units; for example, 0, false, printed and 3
            // units give 3. Every other case gives 0.
            var allowedAmount = requiredMarksCount > 0 ? requiredMarksCount :
                (!isSingleScanMode && orderItemProductModel.IsPrinted
                    ? orderItemProductModel.ProductOrderItem.Codes?.Count ?? 0
                    : 0);
            var (state, markInfo, barcodes) = ViewManager.ShowCommodityMarkEdit(
                order.Builder,
                orderItemProductModel.ProductOrderItem,
                null,
                OperationsController.ModelFactory.GetProductFilter(order),
                canSkipScanMark,
                true,
                null,
                barcodeProductSearchController,
                isSingleScanMode,
                allowedAmount,
                allowedAmount);

            // Any state other than Canceled or Skipped is treated as scanned input.
            return state switch
            {
                CommodityMarkState.Canceled => MarkDeletionResult.Canceled(),
                CommodityMarkState.Skipped => HandleSkippedMark(orderItemProductModel.ProductOrderItem),
                _ => HandleScannedMarks(order, orderItemProductModel, markInfo, barcodes)
            };
        }

        private static MarkDeletionResult HandleSkippedMark(IProductOrderItemBuilder productOrderItem)
        {
            // A skip counts every code unit under the license, otherwise a single mark.
            return Services.License.IsMultiQtyMarksActive
                ? MarkDeletionResult.Deleted(productOrderItem.Codes?.Count ?? 0, productOrderItem)
                : MarkDeletionResult.Deleted(1);
        }

        private MarkDeletionResult HandleScannedMarks(
            IOrderModel order,
            IOrderItemProductModel orderItemProductModel,
            ICommodityMarkInfo markInfo,
            IList<string> codes)
        {
            // Without a code list, the single barcode from markInfo is used.
            var barcodes = codes?.Count > 0 ? codes : new List<string> { markInfo.MarkBarcode };

            if (Services.License.IsMultiQtyMarksActive)
            {
                // Keeps only scanned codes found in this item, using an exact, case-sensitive
                // match. If none match, the request is canceled.
                var markCodes = barcodes.Where(barcode =>
                    IsMarkBelongsToCurrentProduct(orderItemProductModel.ProductOrderItem, barcode)).ToArray();

                return markCodes.Any()
                    ? DeleteMarksFromCurrentProduct(orderItemProductModel.ProductOrderItem, orderItemProductModel, markCodes)
                    : MarkDeletionResult.Canceled();
            }

            // Only the first barcode is kept for the other-products search, while the comparison
            // uses markInfo.MarkBarcode.
            var barcode = barcodes.First();
            return orderItemProductModel.BaseOrderEntry.CommodityMark?.MarkBarcode == markInfo.MarkBarcode
                ? MarkDeletionResult.Deleted(1, orderItemProductModel.ProductOrderItem)
                : FindAndDeleteMarkFromOtherProducts(order, barcode);
        }

        private static bool IsMarkBelongsToCurrentProduct(IProductOrderItemBuilder productOrderItem, string barcode)
        {
            // Null units are skipped, and a null Codes list yields false through the == true
            // comparison.
            return productOrderItem.Codes?.SelectMany(unit => unit ?? Enumerable.Empty<OrderItemIdentifierCode>()).Any(c => c.Code.Value == barcode) == true;
        }

        private MarkDeletionResult DeleteMarksFromCurrentProduct(
            IProductOrderItemBuilder productOrderItem,
            IOrderItemProductModel orderItemProductModel,
            string[] codes)
        {
            if (Services.License.IsMultiQtyMarksActive)
            {
                // Flattens the code units, skipping null units; a null list becomes an empty
                // array.
                var orderMarks = productOrderItem.Codes?.SelectMany(unit => unit ?? Enumerable.Empty<OrderItemIdentifierCode>()).ToArray() ?? [];
                // Counts item codes matching any scanned code, ignoring case. A code stored twice
                // is counted twice.
                var count = orderMarks.Count(c => codes.Any(barcode =>
                    string.Equals(c.Code.Value, barcode, StringComparison.OrdinalIgnoreCase)));

                // If every code is matched the result is Deleted, otherwise PartiallyDeleted. For
                // example, 3 codes with 3 matches give Deleted(3), and 3 codes with 2 matches give
                // PartiallyDeleted(2).
                return orderMarks.Length - count <= 0
                    ? MarkDeletionResult.Deleted(count, productOrderItem, codes)
                    : MarkDeletionResult.PartiallyDeleted(count, orderItemProductModel, productOrderItem, codes);
            }

            return MarkDeletionResult.Deleted(1, productOrderItem);
        }

        private static MarkDeletionResult FindAndDeleteMarkFromOtherProducts(IOrderModel order, string barcode)
        {
            // Joins builder items carrying the code with model items by Id to get a model that has
            // a Name. Only the first match is used.
            var productWithMark = order.Builder
                .GetNotDeletedProductsWithMarkCode(barcode)
                .Join(
                    order.NotDeletedProductsWithCompounds,
                    i => i.Id,
                    i => i.Id,
                    (_, itemModel) => itemModel
                )
                .FirstOrDefault();

            if (productWithMark != null)
            {
                // Asks the user to confirm deleting the mark from the other product. Yes gives
                // PartiallyDeleted(1) for that product, and No cancels.
                var msgText = string.Format(CommodityMarkLocalResources.TobaccoMarkBelongAnotherProductFormat, productWithMark.Name);
                return MessageBox.ShowYesNo(msgText, CommodityMarkLocalResources.MarkedProducts)
                    ? MarkDeletionResult.PartiallyDeleted(1, productWithMark)
                    : MarkDeletionResult.Canceled();
            }

            // Nothing in the order carries the barcode, so the user is warned and the request is
            // canceled.
            MessageBox.ShowWarning(string.Format(CommodityMarkLocalResources.DeletedMarkIsNotFound, barcode));
            return MarkDeletionResult.Canceled();
        }
    }
}
