/*
 * Decides what happens to commodity marks when a simple or group modifier is removed from an order
 * item. Each path first checks whether the modifier carries a mark at all. It then asks the user
 * to scan the mark through ViewManager.ShowCommodityMarkEdit and matches the scanned barcode
 * against marks already stored in the order. Behaviour forks on
 * Services.License.IsMultiQtyMarksActive: with it, a modifier can hold several code units and
 * deletion can be partial; without it, only the single CommodityMark is handled. Simple modifiers
 * get a MarkDeletionResult, while group modifiers get a pair holding a proceed flag and the
 * barcode to remove, checked against the intermediate barcodes supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Undo;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Security;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер для операций над заказом
    /// </summary>
    internal partial class OrderOperationsController : OperationsController, IOrderOperationsController
    {
        /// <summary>
        /// Контроллер, отвечающий за операции поиска товаров по сканированному штрих-коду.
        /// </summary>
        private readonly IBarcodeProductSearchController barcodeProductSearchController;

        #region MarkDeletionStatus

        /// <summary>
        /// Статус маркировки при удалении модификатора из позиции заказа.
        /// </summary>
        public MarkDeletionResult DeleteSimpleModifierMark(
            IOrderModel order,
            IOrderItemLeafModifierModel orderItemLeafModifier,
            IProductOrderItem productOrderItem,
            Guid orderItemId,
            bool canSkipScanMark = true,
            bool? isSingleScanMode = default)
        {
            var modifierModel = orderItemLeafModifier.ChoiceBindingEntry;
            // There is nothing to scan when the modifier has no single mark and, in multi-quantity
            // mode, no stored code units either; an empty Codes list counts as unmarked.
            if (orderItemLeafModifier.CommodityMark == null
                && !(Services.License.IsMultiQtyMarksActive
                    && modifierModel.Codes?.Count > 0))
            {
                return MarkDeletionResult.NoMarksToDelete();
            }

            // An explicit caller choice wins; otherwise single-scan mode is used only when
            // multi-quantity marks are off.
            var isModifierScanned = isSingleScanMode ?? !Services.License.IsMultiQtyMarksActive;
            // The dialog must collect exactly as many codes as the modifier has units only for an
            // already printed modifier in multi-scan mode: for example, printed with 3 units gives
            // min = max = 3, and every other case gives 0.
            var markedCountLimit = !isModifierScanned && orderItemLeafModifier.IsPrinted
                ? (modifierModel.Codes?.Count ?? 0)
                : 0;

            var (markState, scannedMark, scannedMarks) = ViewManager.ShowCommodityMarkEdit(order.Builder, modifierModel, productOrderItem, ModelFactory.GetProductFilter(order), canBeIgnored: canSkipScanMark, isDeleteMark: true, intermediateMarkBarcodes: null, barcodeProductSearchController: barcodeProductSearchController,
                isSingleScanMode: isModifierScanned, minMarksCount: markedCountLimit, maxMarksCount: markedCountLimit);
            // Cancelling without a scan aborts; a cancel that still returned a mark falls through
            // and is processed like a normal scan.
            if (markState == CommodityMarkState.Canceled && scannedMark == null)
            {
                return MarkDeletionResult.Canceled();
            }
            // Confirming without scanning means the modifier's own stored mark is the one to
            // remove.
            if (markState != CommodityMarkState.Canceled && scannedMark == null)
            {
                scannedMark = orderItemLeafModifier.CommodityMark;
            }

            // Reached when neither the dialog nor the modifier supplied a barcode, which would
            // leave nothing to match in the searches below.
            if (scannedMark?.MarkBarcode == null)
            {
                throw new InvalidOperationException($"Can't delete modifier {modifierModel.ToLogString()}: the scanned mark is null.");
            }

            // Collects every modifier of the dish being edited, flattening group modifiers into
            // their children, so that the barcode search below can be narrowed to this dish.
            var groupModifiers = new List<IOrderItemModel>();
            // SingleOrDefault throws if two not-deleted items share the id; a missing dish leaves
            // the list empty, so every later dish-level match fails.
            var currentDish = order.NotDeletedProductsWithCompounds
                .SingleOrDefault(p => p.Id == productOrderItem.Id);
            if (currentDish != null)
            {
                foreach (var modifier in currentDish.Children)
                {
                    switch (modifier)
                    {
                        case IOrderItemGroupModifierModel groupModifier:
                            groupModifiers.AddRange(groupModifier.Modifiers);
                            continue;
                        case IOrderItemSimpleModifierModel simpleModifier:
                            groupModifiers.Add(simpleModifier);
                            continue;
                    }
                }
            }

            // These are matches across the whole order; the join keeps only those belonging to the
            // current dish, in the dish's child order, and returns the dish-side models.
            var sameMarkedModifiers = order.Builder.GetNotDeletedModifiersWithMarkCode(scannedMark.MarkBarcode).ToArray();
            var sameMarkedModifierModels = groupModifiers.Join(sameMarkedModifiers, i => i.Id, i => i.Id, (m, _) => m).ToArray();

            var marked = sameMarkedModifierModels
                .FirstOrDefault(m => m.Id == orderItemId);

            // Если помечаемый модификатор совпал с тем, для которого был считан код - удаляем маркировку.
            if (marked != null)
            {
                if (Services.License.IsMultiQtyMarksActive)
                {
                    // Without a multi-scan result, the single scanned barcode is the only code to
                    // remove.
                    var codesToDelete = scannedMarks ?? new List<string>(capacity: 1) { scannedMark.MarkBarcode };
                    var allCodes = modifierModel.Codes?
                        .SelectMany(unit => unit ?? Enumerable.Empty<OrderItemIdentifierCode>())
                        .ToArray()
                        ?? Array.Empty<OrderItemIdentifierCode>();
                    // Counts stored codes that match any scanned barcode, ignoring case. For
                    // example, 3 stored codes and 1 matching scan give deletedCount 1 with 2
                    // remaining, so the result is partial; scanning all 3 leaves 0 and the
                    // modifier counts as fully unmarked.
                    var deletedCount = allCodes.Count(c => codesToDelete.Any(barcode => string.Equals(c.Code.Value, barcode, StringComparison.OrdinalIgnoreCase)));
                    if (allCodes.Length - deletedCount != 0)
                    {
                        return MarkDeletionResult.PartiallyDeleted(deletedCount, marked, modifierModel, codesToDelete.ToArray());
                    }

                    return MarkDeletionResult.Deleted(deletedCount, modifierModel, codesToDelete.ToArray());
                }

                // In single-quantity mode a modifier has one mark, so a match removes exactly one.
                return MarkDeletionResult.Deleted(1);
            }

            // The barcode belongs to a different modifier of the same dish, not the one being
            // deleted.
            var sameMarkedModifier = sameMarkedModifierModels.FirstOrDefault();
            if (sameMarkedModifier != null)
            {
                // Multi-quantity mode refuses to shift the deletion to another modifier, while
                // single mode lets the user confirm removing the mark from that other modifier
                // instead.
                if (Services.License.IsMultiQtyMarksActive)
                {
                    MessageBox.ShowWarning(CommodityMarkLocalResources.MarkBelongsToAnotherProduct);
                    return MarkDeletionResult.Canceled();
                }

                return MessageBox.ShowYesNo(
                    string.Format(CommodityMarkLocalResources.TobaccoMarkBelongAnotherProductFormat, sameMarkedModifier.Name), CommodityMarkLocalResources.MarkedProducts)
                    ? MarkDeletionResult.PartiallyDeleted(1, sameMarkedModifier)
                    : MarkDeletionResult.Canceled();
            }

            // There is no match in this dish, but some other not-deleted modifier in the order
            // holds the barcode, so the user is told which entry owns it.
            var forDeletedModifier = sameMarkedModifiers.FirstOrDefault();
            if (forDeletedModifier != null)
            {
                MessageBox.ShowWarning(
                    string.Format(CommodityMarkLocalResources.DeletedMarkIsBelongsAnotherProduct, forDeletedModifier.GetEntryName()));
                return MarkDeletionResult.Canceled();
            }

            // Products themselves are checked last, and then the barcode is reported as unknown;
            // each of these final branches cancels.
            var rootDish = order.Builder.GetNotDeletedProductsWithMarkCode(scannedMark.MarkBarcode)
                .FirstOrDefault();
            if (rootDish != null)
            {
                MessageBox.ShowWarning(
                    string.Format(CommodityMarkLocalResources.DeletedMarkIsBelongsAnotherProduct, rootDish.GetName()));
                return MarkDeletionResult.Canceled();
            }

            MessageBox.ShowWarning(
                string.Format(CommodityMarkLocalResources.DeletedMarkIsNotFound, scannedMark.MarkBarcode));
            return MarkDeletionResult.Canceled();
        }

        /// <summary>
        /// Статус маркировки при удалении группового модификатора из позиции заказа.
        /// </summary>
        public Pair<bool, string> DeleteGroupModifierMark(
            IOrderModel order,
            IChoiceBindingEntryBuilder choiceBindingEntryBuilder,
            IProductOrderItem productOrderItem,
            Guid orderItemId,
            IReadOnlyCollection<string> intermediateMarkBarcodes)
        {
            // This is the same no-mark test as for simple modifiers. The first value of the pair
            // tells the caller whether it may proceed and the second names the barcode to remove,
            // so (true, null) means delete with no mark to release.
            if (choiceBindingEntryBuilder.CommodityMark == null
                && !(Services.License.IsMultiQtyMarksActive
                    && choiceBindingEntryBuilder.Codes?.Count > 0))
            {
                return new Pair<bool, string>(first: true, second: null);
            }

            return Services.License.IsMultiQtyMarksActive
                ? GetBarcodeToDeleteForMultiQtyMode(order, choiceBindingEntryBuilder, productOrderItem, orderItemId, intermediateMarkBarcodes)
                : GetBarcodeToDeleteForSingleQtyMode(order, choiceBindingEntryBuilder, productOrderItem, orderItemId, intermediateMarkBarcodes);
        }

        private Pair<bool, string> GetBarcodeToDeleteForMultiQtyMode(IOrderModel order, IChoiceBindingEntryBuilder choiceBindingEntryBuilder, IProductOrderItem productOrderItem, Guid orderItemId, IReadOnlyCollection<string> intermediateMarkBarcodes)
        {
            // Totals the stored codes across all units, skipping null units; the scan may be
            // skipped only when exactly one code exists.
            var requiredCount = choiceBindingEntryBuilder.Codes
                ?.SelectMany(units => units ?? Enumerable.Empty<OrderItemIdentifierCode>())
                .Count()
                ?? 0;

            var barcodeToDelete = ViewManager.ShowCommodityMarkEdit(
                order.Builder,
                choiceBindingEntryBuilder,
                productOrderItem,
                ModelFactory.GetProductFilter(order),
                canBeIgnored: requiredCount == 1,
                isDeleteMark: true,
                intermediateMarkBarcodes: intermediateMarkBarcodes,
                barcodeProductSearchController: barcodeProductSearchController,
                isSingleScanMode: true,
                minMarksCount: 0,
                maxMarksCount: 0);

            var markState = barcodeToDelete.Item1;
            var scannedMark = barcodeToDelete.Item2;
            var scannedMarks = barcodeToDelete.Item3;

            // A cancel with no scanned mark yields (false, null), which blocks the deletion.
            if (markState == CommodityMarkState.Canceled && scannedMark == null)
            {
                return new Pair<bool, string>(first: false, second: null);
            }

            // Confirming without a scan picks the first stored code, or no barcode if all units
            // are empty.
            if (markState != CommodityMarkState.Canceled && scannedMark == null)
            {
                var markCode = choiceBindingEntryBuilder.Codes?
                    .SelectMany(unit => unit ?? Enumerable.Empty<OrderItemIdentifierCode>())
                    .FirstOrDefault();

                return markCode == null ? new Pair<bool, string>(first: true, second: null) : new Pair<bool, string>(first: true, second: markCode.Code.Value);
            }

            // A multi-scan result is accepted through its first barcode that also appears among
            // the caller's intermediate barcodes; if none match, control falls through to the
            // final (false, null), because scannedMarks is not null.
            if (scannedMarks is {Count: > 0})
            {
                var filteredBarcodes = scannedMarks
                    .Where(code => intermediateMarkBarcodes != null && intermediateMarkBarcodes.Contains(code))
                    .ToList();
                if (filteredBarcodes.Any())
                {
                    return new Pair<bool, string>(first: true, second: filteredBarcodes.First());
                }
            }

            // With only a single scanned mark the same membership test applies, so any scan
            // outside the intermediate list yields (false, null).
            if (scannedMarks == null && intermediateMarkBarcodes != null && intermediateMarkBarcodes.Contains(scannedMark.MarkBarcode))
            {
                return new Pair<bool, string>(first: true, second: scannedMark.MarkBarcode);
            }

            return new Pair<bool, string>(first: false, second: null);
        }

        private Pair<bool, string> GetBarcodeToDeleteForSingleQtyMode(IOrderModel order, IChoiceBindingEntryBuilder choiceBindingEntryBuilder, IProductOrderItem productOrderItem, Guid orderItemId, IReadOnlyCollection<string> intermediateMarkBarcodes)
        {
            // Single-quantity mode always lets the user skip scanning, whatever the number of
            // codes.
            var barcodeToDelete = ViewManager.ShowCommodityMarkEdit(
                order.Builder,
                choiceBindingEntryBuilder,
                productOrderItem,
                ModelFactory.GetProductFilter(order),
                canBeIgnored: true,
                isDeleteMark: true,
                intermediateMarkBarcodes: intermediateMarkBarcodes,
                barcodeProductSearchController: barcodeProductSearchController,
                isSingleScanMode: true,
                minMarksCount: 0,
                maxMarksCount: 0);

            var markState = barcodeToDelete.Item1;
            var scannedMark = barcodeToDelete.Item2;

            if (markState == CommodityMarkState.Canceled && scannedMark == null)
            {
                return new Pair<bool, string>(first: false, second: null);
            }

            // Skipping falls back to the builder's own mark, which must also appear in the
            // intermediate list to be returned.
            if (markState != CommodityMarkState.Canceled && scannedMark == null)
            {
                scannedMark = choiceBindingEntryBuilder.CommodityMark;
            }

            // The deletion proceeds only when the chosen barcode is one of the caller's
            // intermediate barcodes, and that barcode is handed back for removal.
            return intermediateMarkBarcodes != null && intermediateMarkBarcodes.Contains(scannedMark.MarkBarcode)
                ? new Pair<bool, string>(first: true, second: scannedMark.MarkBarcode)
                : new Pair<bool, string>(first: false, second: null);
        }

        #endregion MarkDeletionStatus
    }
}
