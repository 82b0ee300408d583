/*
 * Answers per-product menu questions from the loaded price-list documents: whether an item is in
 * the menu, whether it is in the flyer program, what a client price category pays, and which tax
 * category applies. Each query finds the item's entry in the document active at the given moment,
 * which comes from the documents collection and the priceListItemWithDocuments key-to-documents
 * lookup. If that entry marks the item as out of the menu, the flyer, price and tax queries switch
 * to the entry returned by GetLastActivePriceListItem. Activity is judged by the cafe-session
 * business date, the document's date range and optional weekday/time intervals. When no entry is
 * found, the product's own defaults apply.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.PriceList;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using PriceListItem = Brarovo.CashServer.Services.Data.PriceList.PriceListItem;
using PriceListItemKey = Brarovo.CashServer.Services.Data.PriceList.PriceListItemKey;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class PriceListService
    {
        internal sealed partial class PriceList
        {
            /// <summary>
            /// Builds one key per available size, or a single size-less key when the product has no
            /// scale, and reads a nullable flag for each key from its active document. The flags
            /// are combined so that any true wins and all false loses; anything else uses the
            /// default. Example: flags true, null, false give true; null, false, false fall through
            /// to the product default minus excluded sections.
            /// </summary>
            internal bool GetIncludedInMenu(DateTime now, IProduct product, IRestaurantSection restaurantSection,
              IClientPriceCategory priceCategory, Guid? priceListDocumentId)
            {
                if (product == null) throw new ArgumentNullException(nameof(product));
                if (restaurantSection == null) throw new ArgumentNullException(nameof(restaurantSection));
                
                // В случае модификаторов не выгружаем отрицательные флаги, если в сети включен default - только положительные
                if (product.Type == ProductType.MODIFIER && !product.IsIncludedInMenuDefault)
                    return false;
                
                var productScale = ServiceFactory.Instance.Products.GetProductScale(product);
                var productSizes = productScale?.GetAvailableSizes(product.DisabledSizes);
                // Only a null size list produces the single size-less key, so a scale that reports
                // no available sizes leaves productChoice empty.
                var productChoice = productSizes?.Select(size => new PriceListItemKey(product, size)).ToList() ??
                                    new List<PriceListItemKey>() { new PriceListItemKey(product, null) };
                
                var includeMenuFlags = new List<bool?>(productChoice.Count);
                foreach (var product1 in productChoice)
                {
                    var priceListDocument = GetActivePriceListDocument(now, product1, priceListDocumentId);
                    if (priceListDocument != null && priceListDocument.Items.TryGetValue(product1, out var priceListItem))
                        includeMenuFlags.Add(GetIncludedInMenuByPriceList(priceListItem, priceCategory));
                    else
                        includeMenuFlags.Add(null);
                }

                // This empty case must be tested before the All check below, because All over an
                // empty sequence is true and would wrongly return false.
                if (includeMenuFlags.Count == 0)
                    return product.IsIncludedInMenuDefault &&
                           !product.ExcludedSections.Contains(restaurantSection);

                if (includeMenuFlags.Any(f => f == true))
                    return true;

                if (includeMenuFlags.All(f => f == false))
                    return false;

                // Reached when there is no true flag and at least one key had no price-list entry
                // (null).
                return product.IsIncludedInMenuDefault && !product.ExcludedSections.Contains(restaurantSection);
            }

            /// <summary>
            /// Works on one concrete key: a flag from the price list is returned as is, even when
            /// the section is in the product's excluded sections, and the product default applies
            /// only when no entry exists.
            /// </summary>
            internal bool GetIncludedInMenu(DateTime now, PriceListItemKey priceListItemKey, IRestaurantSection restaurantSection,
              IClientPriceCategory priceCategory, Guid? priceListDocumentId)
            {
                if (restaurantSection == null) throw new ArgumentNullException(nameof(restaurantSection));
                // В случае модификаторов не выгружаем отрицательные флаги, если в сети включен default - только положительные
                if (priceListItemKey.Product.Type == ProductType.MODIFIER && !priceListItemKey.Product.IsIncludedInMenuDefault)
                    return false;
                
                bool? inclustionFromPriceList = GetIncludedInMenuByPriceList(now, priceListItemKey, priceCategory, priceListDocumentId);
                if (inclustionFromPriceList != null)
                    return inclustionFromPriceList.Value;
                return priceListItemKey.Product.IsIncludedInMenuDefault &&
                       !priceListItemKey.Product.ExcludedSections.Contains(restaurantSection);
            }

            /// <summary>
            /// Returns null rather than false when no entry is found, so callers can tell "no price
            /// list decides" apart from an explicit exclusion.
            /// </summary>
            internal bool? GetIncludedInMenuByPriceList(DateTime now, PriceListItemKey priceListItemKey,
              IClientPriceCategory priceCategory, Guid? priceListDocumentId = null)
            {
                var priceListItem = GetPriceListItem(now, priceListItemKey, priceListDocumentId);
                return priceListItem == null ? null : GetIncludedInMenuByPriceList(priceListItem, priceCategory);
            }
            
            /// <summary>
            /// CategoriesWithNonBaseMenuInclusion lists the price categories for which the item's
            /// base menu flag is inverted. Example: IsIncludedInMenu true with the category in the
            /// set gives false. A null category always gets the base flag.
            /// </summary>
            private static bool GetIncludedInMenuByPriceList(PriceListItem priceListItem, IClientPriceCategory priceCategory)
            {
                if (priceListItem == null)
                    throw new ArgumentNullException(nameof(priceListItem));

                if (priceCategory == null || !priceListItem.CategoriesWithNonBaseMenuInclusion.Contains(priceCategory.Id))
                    return priceListItem.IsIncludedInMenu;

                return !priceListItem.IsIncludedInMenu;
            }

            internal bool IsFlyerProgram(DateTime now, PriceListItemKey priceListItemKey, Guid? priceListDocumentId)
            {
                var priceListDocument = GetPriceListDocument(now, priceListItemKey, priceListDocumentId);
                PriceListItem priceListItem = null;
                if (priceListDocument != null)
                    priceListItem = GetPriceListItem(priceListItemKey, priceListDocument);

                // An entry that excludes the item from the menu is replaced by the last active
                // entry, which may be null; in that case the product's own flyer flag is used.
                if (priceListItem != null && !priceListItem.IsIncludedInMenu)
                    priceListItem = GetLastActivePriceListItem(now, priceListItemKey, priceListDocument);

                return priceListItem?.IsFlyerProgram ?? priceListItemKey.Product.IsFlyerProgram;
            }
			
            /// <summary>
            /// The price comes from the entry that governs the category. If the entry is
            /// effectively out of the menu for this category, the last active entry is used
            /// instead. Null means no price-list entry could be found.
            /// </summary>
            internal decimal? GetPriceForCategory(DateTime pricingTime, PriceListItemKey priceListItemKey,
              IClientPriceCategory priceCategory, Guid? priceListDocumentId)
            {
                if (priceCategory == null)
                    throw new ArgumentNullException(nameof(priceCategory));

                var priceListDocument = GetPriceListDocument(pricingTime, priceListItemKey, priceListDocumentId);
                PriceListItem priceListItem = null;
                if (priceListDocument != null)
                    priceListItem = GetPriceListItem(priceListItemKey, priceListDocument);

                if (priceListItem != null)
                {
                    // Applies the same inversion rule as GetIncludedInMenuByPriceList. Both a
                    // category in the set with a true base flag and a category outside it with a
                    // false base flag mean the item is out of the menu for this category.
                    if (priceListItem.CategoriesWithNonBaseMenuInclusion.Contains(priceCategory.Id))
                    {
                        if (priceListItem.IsIncludedInMenu)
                            priceListItem = GetLastActivePriceListItem(pricingTime, priceListItemKey, priceListDocument);
                    }
                    else if (!priceListItem.IsIncludedInMenu)
                        priceListItem = GetLastActivePriceListItem(pricingTime, priceListItemKey, priceListDocument);
                }

                if (priceListItem == null)
                    return null;

                // A per-category price overrides the entry's base price. Example: base 200 with
                // 180 for this category gives 180.
                var price = priceListItem.PricesByCategories.TryGetValue(priceCategory.Id, out var priceForCategory)
                    ? priceForCategory
                    : priceListItem.Price;

                if (!priceListItemKey.Product.IsForPurchase)
                    return price;

                // Items for purchase get a negated price, so 150 becomes -150.
                return -price;
            }

            internal ITaxCategory GetTaxCategory(DateTime pricingTime, PriceListItemKey priceListItemKey, Guid? priceListDocumentId, IOrderType orderType, TaxationSystem taxationSystem)
            {
	            // Taxation systems outside these four get no tax category at all, while a null
	            // taxation system passes through to the normal lookup.
	            if (taxationSystem != null &&
	                taxationSystem.NotIn(TaxationSystem.COMMON, TaxationSystem.SIMPLIFIED1, TaxationSystem.SIMPLIFIED2,
		                TaxationSystem.SINGLEAGRICULTURALTAX))
	            {
		            return null;
	            }

	            PriceListDocument priceListDocument = null;
	            // Without this licence flag, the document stays null and the product's own tax
	            // category is always used.
	            if (IsTaxCategoryFromPriceListLicensed)
		            priceListDocument = GetPriceListDocument(pricingTime, priceListItemKey, priceListDocumentId);
	            
                PriceListItem priceListItem = null;
	            if (priceListDocument != null)
		            priceListItem = GetPriceListItem(priceListItemKey, priceListDocument);
                
                if (priceListItem != null && !priceListItem.IsIncludedInMenu)
                    priceListItem = GetLastActivePriceListItem(pricingTime, priceListItemKey, priceListDocument);
                
                // The entry's tax category is used only when it is explicitly marked as
                // overridden. Otherwise the product's category applies, even if an entry exists.
                var taxCategory = priceListItem != null && priceListItem.IsTaxCategoryOverridden
                    ? priceListItem.TaxCategory
                    : priceListItemKey.Product.TaxCategory;

                if (taxCategory == null)
                    return null;

                if (orderType == null)
                    return taxCategory;

                // Cafe setup may map a pair of order type and base tax to a replacement tax. The
                // first matching pair is used, and the base tax is kept when none matches.
                var overrideVatItem = ServiceFactory.Instance.Config.CafeSetup.Instance.OverrideVats.FirstOrDefault(o => o.OrderType.Equals(orderType) && o.BaseTax.Equals(taxCategory));

                if (overrideVatItem != null)
                    return overrideVatItem.OverrideTax;

                return taxCategory;
            }

            internal PriceListDocument GetPriceListDocument(Guid? priceListDocumentId)
            {
                if (!priceListDocumentId.HasValue) return null;
                // SingleOrDefault throws if two loaded documents share the same id.
                return documents.SingleOrDefault(document => document.Id == priceListDocumentId);
            }

            /// <summary>
            /// The business date must fall in the half-open range [DateFrom, DateTo), so a document
            /// valid from the 1st to the 5th is active on the 1st through the 4th. If intervals
            /// exist, one must list today's business weekday and contain the clock time, with both
            /// ends inclusive.
            /// </summary>
            private static bool IsActivePriceListDocument(IPriceListDocument document, DateTime now)
            {
                // The weekday and range check use the business date from the cafe session, while
                // the time of day is taken from the raw now value.
                var currentOperationalDay = Services.CafeSessions.GetCurrentBusinessDate(now);
                var currentTimeOfDay = now.TimeOfDay;
                return currentOperationalDay >= document.DateFrom && currentOperationalDay < document.DateTo &&
                       (document.Intervals == null || document.Intervals.Any(period =>
                           period.Value.Contains(currentOperationalDay.DayOfWeek) &&
                           period.Key.From <= currentTimeOfDay && period.Key.To >= currentTimeOfDay));
            }

            internal IEnumerable<PriceListDocument> GetActivePriceListDocuments(DateTime now)
            {
                // Evaluation is deferred, so each enumeration re-tests every document against the
                // same now.
                return documents.Where(document => IsActivePriceListDocument(document, now));
            }

            /// <summary>
            /// Получить активный документ для товара
            /// </summary>
            /// <param name="pricingTime">Время, для которого ищется активный документ == Сейчас</param>
            /// <param name="priceListItemKey">Товар/ID размерной сетки. Вариант с обязательным размером не нужен.</param>
            /// <returns>Последний актуальный ценовой документ</returns>
            internal PriceListDocument GetActivePriceListDocument(DateTime pricingTime, PriceListItemKey priceListItemKey)
            {
                // Keys that appear in no document yield null. Otherwise the first active document
                // in the stored order wins, so that order decides precedence.
                if (!this.priceListItemWithDocuments.TryGetValue(priceListItemKey, out var documentsWithItem))
                    return null;

                return documentsWithItem.FirstOrDefault(document => IsActivePriceListDocument(document, pricingTime));
            }

            /// <summary>
            /// Differs from IsActivePriceListDocument only in ignoring the clock time: any interval
            /// on today's weekday counts, even one that has already ended or has not yet started.
            /// </summary>
            private static bool IsTodayActivePriceListDocument(IPriceListDocument document, DateTime now)
            {
                var currentOperationalDay = Services.CafeSessions.GetCurrentBusinessDate(now);
                return currentOperationalDay >= document.DateFrom && currentOperationalDay < document.DateTo &&
                       (document.Intervals == null || document.Intervals.Any(period =>
                           period.Value.Contains(currentOperationalDay.DayOfWeek)));
            }

            internal IEnumerable<PriceListDocument> GetTodayActivePriceListDocuments(DateTime now)
            {
                return documents.Where(document => IsTodayActivePriceListDocument(document, now));
            }

            private static bool IsTodayInactivePriceListDocument(IPriceListDocument document, DateTime now)
            {
                var currentOperationalDay = Services.CafeSessions.GetCurrentBusinessDate(now);
                var currentTimeOfDay = now.TimeOfDay;
                // In the date range, and either without intervals or with an interval on today's
                // weekday while none covers the current time.
                return currentOperationalDay >= document.DateFrom && currentOperationalDay < document.DateTo &&
                       (document.Intervals == null ||
                        document.Intervals.All(period =>
                            !period.Value.Contains(currentOperationalDay.DayOfWeek) ||
                            currentTimeOfDay < period.Key.From || currentTimeOfDay > period.Key.To) &&
                        document.Intervals.Any(period => period.Value.Contains(currentOperationalDay.DayOfWeek)));
            }

            internal IEnumerable<PriceListDocument> GetTodayInactivePriceListDocuments(DateTime now, PriceListItemKey priceListItemKey)
            {
                // A key found in no document yields an empty list rather than null, so callers can
                // enumerate without checking.
                return !this.priceListItemWithDocuments.TryGetValue(priceListItemKey, out var documentsWithItem)
                    ? new List<PriceListDocument>()
                    : documentsWithItem.Where(document => IsTodayInactivePriceListDocument(document, now));
            }

            internal IEnumerable<PriceListDocument> GetTodayInactivePriceListDocuments(DateTime now)
            {
                return documents.Where(document => IsTodayInactivePriceListDocument(document, now));
            }

            /// <summary>
            /// A base document is one without intervals whose date range covers the business date.
            /// SingleOrDefault throws if two such documents for this key overlap on that date.
            /// </summary>
            internal PriceListDocument GetActiveBasePriceListDocument(DateTime now, PriceListItemKey priceListItemKey)
            {
                var currentOperationalDay = Services.CafeSessions.GetCurrentBusinessDate(now);
                if (!this.priceListItemWithDocuments.TryGetValue(priceListItemKey, out var documentsWithItem))
                    return null;

                return documentsWithItem.SingleOrDefault(document =>
                    document.Intervals == null && currentOperationalDay >= document.DateFrom &&
                    currentOperationalDay < document.DateTo);
            }

            private static bool IsInactivePriceListDocument(IPriceListDocument document, DateTime now)
            {
                var currentOperationalDay = Services.CafeSessions.GetCurrentBusinessDate(now);
                var currentTimeOfDay = now.TimeOfDay;
                if (currentOperationalDay < document.DateFrom || currentOperationalDay >= document.DateTo)
                    return true;
                return document.Intervals == null || document.Intervals.All(period =>
                           !period.Value.Contains(currentOperationalDay.DayOfWeek) ||
                           period.Key.From > currentTimeOfDay || period.Key.To < currentTimeOfDay);
            }

            /// <summary>
            /// Получить последний актуальный, не совпадающий с документом "исключенность из меню был не указан или сегодня"
            /// </summary>
            /// <param name="pricingTime"></param>
            /// <param name="priceListItemKey"></param>
            /// <param name="excludedInMenuPriceListDocument"></param>
            private PriceListDocument GetLastActivePriceListDocument(DateTime pricingTime,
              PriceListItemKey priceListItemKey,
              IPriceListDocument excludedInMenuPriceListDocument)
            {
                if (excludedInMenuPriceListDocument == null)
                    throw new ArgumentNullException(nameof(excludedInMenuPriceListDocument));

                if (!this.priceListItemWithDocuments.TryGetValue(priceListItemKey, out var documentsWithItem))
                    return null;

                var currentOperationalDay = Services.CafeSessions.GetCurrentBusinessDate(pricingTime);
                var currentTimeOfDay = pricingTime.TimeOfDay;
                var activeDocuments = documentsWithItem
                    .Where(d => d.DateFrom <= currentOperationalDay && d.DateTo > currentOperationalDay)
                    .ToList();

                // Adds the weekday offset to the time of day to place the moment on a week-long
                // scale. Intervals shifted by their own weekday can then be compared with it
                // directly, across different days.
                var dayOfWeekOffset = currentOperationalDay.DayOfWeek.CalculateDayOfWeekOffset();
                var currentTime = dayOfWeekOffset + currentTimeOfDay;

                // Each interval and weekday pair of each active document becomes one candidate. A
                // pair is kept only if its shifted interval contains the current moment, inclusive
                // at both ends, and it carries its shifted end time.
                var documentsWithIntervals = activeDocuments
                    .Where(d => d.Intervals != null)
                    .SelectMany(document =>
                        from dayOfWeekTimeInterval in document.Intervals
                        from dayOfWeek in dayOfWeekTimeInterval.Value
                        let timeIntervalWithOffsetByDayOfWeek =
                            dayOfWeekTimeInterval.Key.GetTimeIntervalWithOffsetByDayOfWeek(dayOfWeek)
                        where timeIntervalWithOffsetByDayOfWeek.From <= currentTime &&
                              timeIntervalWithOffsetByDayOfWeek.To >= currentTime
                        select new
                        {
                            Document = document,
                            EndTime = timeIntervalWithOffsetByDayOfWeek.To
                        }
                    )
                    .ToList();
                
                PriceListDocument intervalDocument = null;
                if (documentsWithIntervals.Count > 0)
                {
                    // Takes the first of the candidates with the latest end time, meaning the
                    // interval that runs longest past the current moment.
                    var lastDocument = documentsWithIntervals
                        .MaxBy(documentWithEndTime => documentWithEndTime.EndTime)
                        .First();
                    if (excludedInMenuPriceListDocument.Intervals != null)
                    {
                        // The latest shifted end time over every interval and weekday of the
                        // excluded document.
                        var maxIntervalTime = excludedInMenuPriceListDocument.Intervals.SelectMany(interval =>
                            interval.Value.Select(dayOfWeek => interval.Key.GetTimeIntervalWithOffsetByDayOfWeek(dayOfWeek).To))
                            .Max();
                        // If the winning interval ends exactly when the excluded document's latest
                        // interval ends, that candidate is returned at once, bypassing the
                        // day-document check below.
                        if (lastDocument.EndTime == maxIntervalTime)
                            return lastDocument.Document;
                    }
                    intervalDocument = lastDocument.Document;
                }
                
                var daysDocuments = activeDocuments.Where(d => d.Intervals == null).ToList();
                PriceListDocument daysDocument = null;
                if (daysDocuments.Count > 0)
                    daysDocument = daysDocuments.MaxBy(d => d.DateTo).First();

                // Если только что-то по дням, берем его
                if (daysDocument != null && daysDocument.DateFrom < currentOperationalDay && daysDocument.DateTo > currentOperationalDay)
                    return daysDocument;

                // Иначе -> приоритет отдаем интервалам
                return intervalDocument ?? daysDocument;
            }
        }
    }
}
