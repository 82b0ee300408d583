/*
 * Applies incoming price list updates to storage and to the in-memory price list, and computes
 * payable modifier quantities and order checks. FullUpdate replaces all stored documents and
 * items, while PartialUpdate edits the shared index maps itemIdToDocumentId and documentToItems in
 * place, saves the changes, and reloads priceList from storage. Both run CheckEntityManager first
 * and end by logging through LogPriceList and calling periodNotifications.OnPriceListChanged. The
 * GetPayableAmount overloads gather free-of-charge quantities, either from the modifier binding or
 * through GetFreeOfChargeAmount, and most of them delegate to the four-argument overload.
 * AreAllPricesFixed checks every dish entry yielded by GetAllDishOrderEntries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.PriceList;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Localization;
using Product = Brarovo.CashServer.Data.Product;
using ProductSize = Brarovo.CashServer.Data.ProductSize;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class PriceListService : ServiceBase, IPriceListService, IInitable, IDisposable
    {
        /// <summary>
        /// Only a DTO with current prices and no deletions, expired prices or next prices is
        /// accepted; anything else throws. If any referenced entity is unknown, the method returns
        /// and nothing is changed.
        /// </summary>
        private void FullUpdate(PriceListUpdateDto priceListUpdateDto) {
            Log.Info("Trying to apply full price list update.");
            if (priceListUpdateDto.DeletedItemIds.Count > 0 || priceListUpdateDto.ExpiredPrices.Count > 0 ||
                priceListUpdateDto.NextPrices.Count > 0) {
                throw new InvalidOperationException("Full price list update must contain only current prices.");
            }
            if (!CheckEntityManager(priceListUpdateDto)) {
                return;
            }
            // Stored documents and items are cleared before the insert, so records missing from
            // the DTO do not survive. The two empty Guid arrays below mean no extra deletions.
            Storage.DeleteAllMenuChangeDocumentsAndItems();
            var documents = priceListUpdateDto.Documents
                .Select(d => new MenuChangeDocument(d.Value))
                .ToList();
            var items = priceListUpdateDto.CurrentPrices
                .Select(i => new MenuChangeDocumentItem(i.Key, i.Value))
                .ToList();
            Storage.InsertOrUpdateOrDeleteMenuChangeDocumentsAndItems(documents, items, priceListUpdateDto.RevisionTo,
                priceListUpdateDto.TargetDay, new Guid[0], new Guid[0]);
            // The new PriceList is built from the same lists that were saved. FillIndexes then
            // rebuilds the id maps, which PartialUpdate later edits directly.
            priceList = new PriceListService.PriceList(documents, items, priceListUpdateDto.RevisionTo, priceListUpdateDto.TargetDay);
            FillIndexes(priceList);
            LogPriceList("Full update", null, null);
            periodNotifications.OnPriceListChanged(priceList);

            Log.InfoFormat("Full price list update applied: RevisionTo = {0}, TargetDay = {1:s}. {2} documents, {3} items added.",
                           priceListUpdateDto.RevisionTo, priceListUpdateDto.TargetDay, documents.Count, items.Count);
        }

        private void PartialUpdate(PriceListUpdateDto priceListUpdateDto) {
            Log.Info("Trying to apply partial price list update.");
            if (!CheckEntityManager(priceListUpdateDto)) {
                return;
            }
            // The time is read once, so the base-document lookup and the business date both use
            // the same moment.
            var currentTime = DateTime.Now;
            var addedDocumentsCount = 0;
            var updatedItemsCount = 0;
            var updatedHeaders = false;
            // A set is used because an item can be removed through more than one route below and
            // should be deleted and counted once.
            var deletedItemsIds = new HashSet<Guid>(GuidComparer.Default);
            var addedOrUpdatedItemsList = new List<KeyValuePair<PriceListItemKey, PriceListItemDto>>();
            var addedOrUpdatedDocumentsList = new List<TreeMenuChangeDocumentHeaderDto>();

            //удаление записей, встречающихся в deletedItemIds
            foreach (var deletedItemId in priceListUpdateDto.DeletedItemIds) {
                // Ids that are not in the index are skipped, so deleting the same id twice has no
                // effect.
                if (itemIdToDocumentId.TryGetValue(deletedItemId, out Guid oldDocumentId)) {
                    itemIdToDocumentId.Remove(deletedItemId);
                    documentToItems[oldDocumentId].Remove(deletedItemId);
                    deletedItemsIds.Add(deletedItemId);
                    updatedHeaders = true;
                }
            }

            //удаление записей, встречающихся как expiredPrice
            foreach (var expired in priceListUpdateDto.ExpiredPrices) {
                PriceListItemDto itemDto = expired.Value;
                var deletedItemId = itemDto.Id;
                // The owning document comes from the expired price's DTO, not from the index.
                var oldDocumentId = itemDto.DocumentId.Value;
                if (itemIdToDocumentId.ContainsKey(deletedItemId)) {
                    itemIdToDocumentId.Remove(deletedItemId);
                    documentToItems[oldDocumentId].Remove(deletedItemId);
                    deletedItemsIds.Add(deletedItemId);
                    updatedHeaders = true;
                }
            }

            //добавление и обновление записей
            foreach (var currentEntry in priceListUpdateDto.CurrentPrices) {
                // Any current price marks the update as changed, even when the item is only
                // re-sent unchanged.
                updatedHeaders = true;
                var priceListItemDto = currentEntry.Value;
                var itemId = priceListItemDto.Id;
                var documentId = priceListItemDto.DocumentId.Value;

                if (!documentToItems.ContainsKey(documentId)) {
                    //нет записей по такому ID документа
                    documentToItems.Add(documentId,
                                        new HashSet<Guid>(GuidComparer.Default) {
                                            itemId
                                        });
                    // addedDocumentsCount counts only documents that are new to the index.
                    addedDocumentsCount++;
                }
                else if (!documentToItems[documentId].Contains(itemId)) {
                    //нет записей по такому ID элемента
                    documentToItems[documentId].Add(itemId);
                }

                // A header is added once per item, so the same document can appear several times
                // in this list and in the updated-documents count logged below.
                var documentHeader = priceListUpdateDto.Documents[documentId];
                addedOrUpdatedDocumentsList.Add(documentHeader);
                addedOrUpdatedItemsList.Add(currentEntry);

                // Only item ids new to the index count as added. For example, 5 current prices of
                // which 2 have new ids give 2 added and 3 updated items in the log.
                if (!itemIdToDocumentId.ContainsKey(itemId)) {
                    //отсутствует разделение: товар - документ, значит добавляю
                    itemIdToDocumentId.Add(itemId, documentId);
                    updatedItemsCount++;

                    // For an item in a document with no Schedule, any active base document at
                    // currentTime that is a different document loses its item for the same product
                    // and size. That item is removed from both maps and queued for deletion, so
                    // the new item replaces it.
                    if (priceListUpdateDto.Documents[documentId].Schedule == null) {
                        var product = ServiceBase.Services.EntitiesManager.ServerEntities.Get<Product>(
                            currentEntry.Key.Product.Id);
                        ProductSize size = currentEntry.Key.ProductSize != null
                            ? ServiceBase.Services.EntitiesManager.ServerEntities.Get<ProductSize>(
                                currentEntry.Key.ProductSize.Id)
                            : null;
                        var key = new Brarovo.CashServer.Services.Data.PriceList.PriceListItemKey(product, size);
                        PriceListDocument document = priceList.GetActiveBasePriceListDocument(currentTime, key);
                        if (document != null) {
                            var idd = document.Id;
                            if (!idd.Equals(documentId)) {
                                var itemId1 = document.Items[key].Id;
                                var documentIds = document.Id;
                                itemIdToDocumentId.Remove(itemId1);
                                documentToItems[documentIds].Remove(itemId1);
                                deletedItemsIds.Add(itemId1);
                            }
                        }
                    }
                }
            }

            //удаляю документы, в которых не осталось записей, попутно отфильтровав пустые документы
            var chosenDocumentsToRemove = new HashSet<Guid>(GuidComparer.Default);

            // Documents left with no items are collected first and removed after the loop, so the
            // map is not changed while it is being enumerated.
            foreach (var doc in documentToItems.Where(doc => doc.Value.Count == 0)) {
                chosenDocumentsToRemove.Add(doc.Key);
                updatedHeaders = true;
            }

            if (chosenDocumentsToRemove.Count > 0) {
                documentToItems.RemoveRange(chosenDocumentsToRemove);
            }

            //удаляю просроченные документы
            var nowDateTime = Services.CafeSessions.GetCurrentBusinessDate(currentTime);
            // Documents are checked against the old priceList. A document stays only if the
            // business date lies in [DateFrom, DateTo). For example, with DateFrom on day 1 and
            // DateTo on day 3, business date day 3 drops it. Documents already missing from the
            // index were removed above and are skipped.
            foreach (var priceListDocument in priceList.Documents) {
                if (nowDateTime >= priceListDocument.DateFrom && nowDateTime < priceListDocument.DateTo) {
                    continue;
                }
                if (!documentToItems.TryGetValue(priceListDocument.Id, out var removingDocItemIds)) {
                    continue;
                }
                // All of the dropped document's items leave both maps and are queued for deletion
                // along with the document.
                itemIdToDocumentId.RemoveRange(removingDocItemIds);
                documentToItems.Remove(priceListDocument.Id);
                chosenDocumentsToRemove.Add(priceListDocument.Id);
                
                deletedItemsIds.AddRange(removingDocItemIds);
                updatedHeaders = true;
            }
            
            // Upserts and deletions go to storage in a single call. priceList is then reloaded
            // from storage rather than patched, while the id maps keep the edits made above.
            if (updatedHeaders) {
                var documentsList = addedOrUpdatedDocumentsList.Select(d => new MenuChangeDocument(d)).ToList();
                var itemsList = addedOrUpdatedItemsList.Select(i => new MenuChangeDocumentItem(i.Key, i.Value)).ToList();
                Storage.InsertOrUpdateOrDeleteMenuChangeDocumentsAndItems(documentsList, itemsList,
                    priceListUpdateDto.RevisionTo, priceListUpdateDto.TargetDay, chosenDocumentsToRemove, deletedItemsIds);

                var documentsAndItems = Storage.GetAllMenuChangeDocumentsAndItems();
                priceList = new PriceListService.PriceList(documentsAndItems.First, documentsAndItems.Second,
                                         priceListUpdateDto.RevisionTo, priceListUpdateDto.TargetDay);
                LogPriceList("Partial update", chosenDocumentsToRemove, deletedItemsIds);
                periodNotifications.OnPriceListChanged(priceList);

                // The updated counts are found by subtraction. For example, 4 headers of which 1
                // is new give 3 updated documents, counted once per item sent, not per distinct
                // document.
                Log.InfoFormat("Partial price list update applied: RevisionTo = {0}, TargetDay = {1:s}. " +
                               "{2} documents, {3} items added; " +
                               "{4} documents, {5} items updated; " +
                               "{6} documents, {7} items deleted.",
                    priceListUpdateDto.RevisionTo, priceListUpdateDto.TargetDay,
                    addedDocumentsCount, updatedItemsCount,
                    addedOrUpdatedDocumentsList.Count - addedDocumentsCount,
                    addedOrUpdatedItemsList.Count - updatedItemsCount,
                    chosenDocumentsToRemove.Count,
                    deletedItemsIds.Count);
                return;
            }

            // When nothing changed, only the revision and target day are saved, and only if one of
            // them is newer than the stored version. This is done with empty lists, and priceList
            // is copied with the new values. If no version is stored, nothing is written.
            var entitiesVersion = Storage.GetEntitiesVersion();
            if (entitiesVersion != null) {
                if (priceListUpdateDto.RevisionTo > entitiesVersion.MenuChangeDocumentsRevision
                    || priceListUpdateDto.TargetDay > entitiesVersion.MenuChangeDocumentsTargetDay) {
                    Storage.InsertOrUpdateOrDeleteMenuChangeDocumentsAndItems(new MenuChangeDocument[0],
                        new MenuChangeDocumentItem[0], priceListUpdateDto.RevisionTo, priceListUpdateDto.TargetDay,
                        new Guid[0], new Guid[0]);
                    priceList = new PriceListService.PriceList(priceList, priceListUpdateDto.RevisionTo, priceListUpdateDto.TargetDay);
                }
            }

            Log.InfoFormat("Partial price list update applied: RevisionTo = {0}, TargetDay = {1:s}. Nothing to update.",
                priceListUpdateDto.RevisionTo, priceListUpdateDto.TargetDay);
        }

        /// <summary>
        /// Only CurrentPrices are checked. The method stops at the first unknown product, product
        /// size or tax category, logs a warning and returns false, and the caller then leaves the
        /// whole update unapplied.
        /// </summary>
        private bool CheckEntityManager(PriceListUpdateDto priceListUpdateDto) {
            foreach (var item in priceListUpdateDto.CurrentPrices) {
                if (!EntitiesManager.ServerEntities.Contains(item.Key.Product.Id)) {
                    Log.WarnFormat("Cannot apply price list update, because there is at least one unknown product: {0}",
                        item.Key.Product.Id);
                    return false;
                }
                if (item.Key.ProductSize != null && !EntitiesManager.ServerEntities.Contains(item.Key.ProductSize.Id)) {
                    Log.WarnFormat("Cannot apply price list update, because there is at least one unknown product size: {0}",
                        item.Key.ProductSize.Id);
                    return false;
                }
                // The tax category is optional, so it is checked only when it is present.
                if (item.Value.TaxCategory.Value != null && !EntitiesManager.ServerEntities.Contains(item.Value.TaxCategory.Value.Id)) {
                    Log.WarnFormat("Cannot apply price list update, because there is at least one unknown tax category: {0}",
                        item.Value.TaxCategory.Value.Id);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes one line per document, with its active intervals when present, followed by one
        /// block listing its items. The deletion summaries appear only when the sets are passed in;
        /// FullUpdate passes null for both.
        /// </summary>
        private void LogPriceList(string title, HashSet<Guid> deletedDocuments, HashSet<Guid> deletedItems) {
            Log.Info($"{title}. Documents: {priceList.Documents.Count}");
            priceList.Documents.ForEach(doc => {
                var temp = string.Empty;
                if (doc.Intervals != null) {
                    // Each interval is written as its weekdays, using localized short names,
                    // followed by its From and To values in brackets.
                    var strTimeIntervals = doc.Intervals.Select(p => {
                        var days = string.Join(", ",
                            p.Value.Select(d => WeekDays.FromDayOfWeek(d).GetLocalShortName()));
                        return $"[{days}: {p.Key.From} - {p.Key.To}]";
                    });
                    temp = $"{Environment.NewLine}Active time: {string.Join(", ", strTimeIntervals)}";
                }
                Log.Info($"Document \"{doc.Name}\" ({doc.Id}) {doc.DateFrom:s} - {doc.DateTo:s}{temp}");
                
                var sb = new System.Text.StringBuilder();
                sb.Append("Price list items:");
                doc.Items.ForEach(p => {
                    sb.Append($"{Environment.NewLine}Id: {p.Value.Id} Product: {p.Key.Product.Id}");
                    if (p.Key.ProductSize != null) {
                        sb.Append($" Size: {p.Key.ProductSize.Id}");
                    }
                    sb.Append(p.Value.IsIncludedInMenu ? " [In menu]" : " [Not in menu]");
                    sb.Append(" Price: " + (p.Value.Price.HasValue
                        ? CurrencyHelper.MoneyToString(p.Value.Price.Value, false)
                        : "-"));
                    if (p.Value.IsTaxCategoryOverridden) {
                        sb.Append(" Tax category: " + (p.Value.TaxCategory != null
                            ? string.Format("{0} ({1}%)", p.Value.TaxCategory.Id,
                                p.Value.TaxCategory.VatPercent)
                            : "-"));
                    }
                    sb.Append(p.Value.IsFlyerProgram ? " [Flyer]" : string.Empty);
                    if (p.Value.PricesByCategories.Count > 0) {
                        sb.Append(Environment.NewLine);
                        sb.Append("Prices by categories:");
                        // A single category entry goes on the same line as its heading, while
                        // several entries each get their own line.
                        sb.Append(p.Value.PricesByCategories.Count > 1
                            ? Environment.NewLine
                            : " ");
                        sb.Append(string.Join(Environment.NewLine,
                            p.Value.PricesByCategories.Select(pc => $"{pc.Key}: {pc.Value}")));
                    }
                    if (p.Value.CategoriesWithNonBaseMenuInclusion.Count > 0) {
                        sb.Append(Environment.NewLine);
                        sb.Append("Categories with non-base menu inclusion:");
                        sb.Append(p.Value.CategoriesWithNonBaseMenuInclusion.Count > 1
                            ? Environment.NewLine
                            : " ");
                        sb.Append(
                            string.Join(Environment.NewLine, p.Value.CategoriesWithNonBaseMenuInclusion));
                    }
                });
                
                Log.Info(sb);
            });

            if (deletedDocuments != null) {
                Log.InfoFormat("Deleted documents. Totally: {0}. {1}", deletedDocuments.Count,
                    string.Join(", ", deletedDocuments));
            }

            if (deletedItems != null) {
                Log.InfoFormat("Deleted items. Totally: {0}. {1}", deletedItems.Count,
                    string.Join(", ", deletedItems));
            }
        }

        /// <summary>
        /// The free quantity comes from the modifier's binding. Case reads FreeOfChargeAmount from
        /// whichever of its two variants the binding holds, and the work is then passed to the
        /// four-argument overload.
        /// </summary>
        private static decimal GetPayableAmount(IChoiceBindingEntry modifier, decimal parentAmount,
            int? freeOfChargeAmountForGroup)
        {
            if (modifier == null)
                throw new ArgumentNullException("modifier");

            int freeOfChargeAmountForModifier = modifier.GetBinding().Case(x => x.FreeOfChargeAmount, x => x.FreeOfChargeAmount);

            return GetPayableAmount(modifier,
                                    parentAmount, freeOfChargeAmountForModifier, freeOfChargeAmountForGroup);
        }

        /// <summary>
        /// The free quantity comes from the parent component's binding additions that match the
        /// modifier's dish and group, or 0 if none match. parent.Amount is used as the multiplier.
        /// </summary>
        private static decimal GetPayableAmount(IChoiceBindingEntry modifier, ICompoundItemComponent parent,
            int? freeOfChargeAmountForGroup)
        {
            if (modifier == null)
                throw new ArgumentNullException("modifier");
            if (parent == null)
                throw new ArgumentNullException("parent");

            int freeOfChargeAmountForModifier = GetFreeOfChargeAmount(parent, modifier.Dish, modifier.ParentGroupModifer);

            return GetPayableAmount(modifier,
                                    parent.Amount, freeOfChargeAmountForModifier, freeOfChargeAmountForGroup);
        }

        /// <summary>
        /// Если у пиццы есть вторая часть, то <paramref name="modifier"/>.Amount относится к ее половиной, считать нужно половинки
        /// </summary>
        private static decimal GetPayableAmount(IChoiceBindingEntry modifier, ICompoundOrderItem pizza,
            ICompoundItemComponent parent, decimal? freeOfChargeAmountForGroup)
        {
            if (modifier == null)
                throw new ArgumentNullException("modifier");
            if (parent == null)
                throw new ArgumentNullException("parent");

            // When the pizza has a second half, the modifier quantity covers one half, so both the
            // quantity and, further down, the free quantity are halved. For example, Amount 4,
            // free 2 and pizza amount 1 with a second half give 2 - 1 = 1 payable.
            decimal amount = pizza.SecondaryComponent != null
                                 ? modifier.Amount / 2
                                 : modifier.Amount;

            // A predefined payable amount caps the result and skips the free-quantity logic. It is
            // scaled by the pizza amount unless the modifier's amount is independent of its
            // parent.
            if (modifier.PredefinedPayableAmount != null)
                return Math.Min(amount,
                                modifier.PredefinedPayableAmount.Value *
                                (modifier.IsAmountIndependentOfParentAmount() ? 1 : pizza.GetAmount()));

            decimal freeOfChargeAmountForModifier = GetFreeOfChargeAmount(parent, modifier.Dish, modifier.ParentGroupModifer);

            if (pizza.SecondaryComponent != null)
                freeOfChargeAmountForModifier /= 2;

            // A group limit can only lower the modifier's own free quantity, never raise it.
            var freeOfChargeAmountForGroupInner = freeOfChargeAmountForGroup == null
                ? freeOfChargeAmountForModifier
                : Math.Min(freeOfChargeAmountForModifier, freeOfChargeAmountForGroup.Value);

            // When the amount is independent of the parent, the free quantity is subtracted once.
            // Otherwise it is multiplied by the pizza amount. In both cases the result is never
            // negative.
            if (modifier.IsAmountIndependentOfParentAmount())
                return Math.Max(amount - freeOfChargeAmountForGroupInner, 0);

            var temp = modifier.IsAmountIndependentOfParentAmount()
                           ? freeOfChargeAmountForGroupInner
                           : freeOfChargeAmountForGroupInner * pizza.GetAmount();

            return Math.Max(amount - temp, 0);
        }

        /// <summary>
        /// Payable quantity of a modifier. Take Amount 5, modifier free 2 and group free 1, so free
        /// is 1. With a dependent amount and parentAmount 2, 5 - 1*2 gives 3; with an independent
        /// amount the result is 4. A predefined amount of 1 instead gives min(5, 1*2) = 2.
        /// </summary>
        private static decimal GetPayableAmount(IChoiceBindingEntry modifier, decimal parentAmount,
            decimal freeOfChargeAmountForModifier, decimal? freeOfChargeAmountForGroup)
        {
            if (modifier == null)
                throw new ArgumentNullException("modifier");

            if (modifier.PredefinedPayableAmount != null)
                return Math.Min(modifier.Amount,
                                modifier.PredefinedPayableAmount.Value *
                                (modifier.IsAmountIndependentOfParentAmount() ? 1 : parentAmount));

            var freeOfChargeAmount = freeOfChargeAmountForGroup == null
                                         ? freeOfChargeAmountForModifier
                                         : Math.Min(freeOfChargeAmountForModifier, freeOfChargeAmountForGroup.Value);

            if (modifier.IsAmountIndependentOfParentAmount())
                return Math.Max(modifier.Amount - freeOfChargeAmount, 0);

            var temp = modifier.IsAmountIndependentOfParentAmount()
                           ? freeOfChargeAmount
                           : freeOfChargeAmount * parentAmount;

            return Math.Max(modifier.Amount - temp, 0);
        }

        /// <summary>
        /// Matches on product and group using interface equality, which compares references. A null
        /// productGroup matches only additions with no group. More than one match makes
        /// SingleOrDefault throw.
        /// </summary>
        private static int GetFreeOfChargeAmount(ICompoundItemComponent component, IProduct product, IProductGroup productGroup)
        {
            if (component == null)
                throw new ArgumentNullException("component");
            if (product == null)
                throw new ArgumentNullException("product");

            var addition = component.ModifierBindingAdditions.SingleOrDefault(
                x => x.Product == product && x.ProductGroup == productGroup);
            return addition == null ? 0 : addition.FreeOfChargeAmount;
        }

        /// <summary>
        /// Returns true only when every dish entry has both a fixed price and a fixed VAT, so an
        /// order with no dish entries also returns true.
        /// </summary>
        private static bool AreAllPricesFixed(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            return GetAllDishOrderEntries(order).All(entry => entry.FixedPrice.HasValue && entry.FixedVat != null);
        }

        /// <summary>
        /// This is an iterator, so the null check and the walk over items run only once enumeration
        /// starts, not when the method is called.
        /// </summary>
        private static IEnumerable<IDishOrderEntry> GetAllDishOrderEntries(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            foreach (var orderItem in order.Items)
            {
                // Each order item is expanded by GetAllDishOrderEntriesFromItem, and its entries
                // are yielded in item order.
                foreach (var entry in GetAllDishOrderEntriesFromItem(orderItem))
                    yield return entry;
            }
        }
    }
}
