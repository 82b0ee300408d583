using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Configs;
using System.Xml.Serialization;
using System.Collections.Concurrent;
using System.ServiceModel;
using Brarovo.CashServer.Data.PriceList;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Psp;
using DateTime = System.DateTime;
using Brarovo.CashServer.Services.Extensions.Taxation;
using Brarovo.CashServer.Services.Orders.Discounts;
using Brarovo.CashServer.Services.Psp.ExternallyCalculatedPayments.TaxDescriptionExtensions;
using Brarovo.CashServer.Services.Psp.ExternallyCalculatedPayments.AdditionalModifiers;
using Brarovo.CashServer.Services.Psp.ExternallyCalculatedPayments;
using Brarovo.CashServer.Services.Psp.ExternallyCalculatedPayments.Types;
using Brarovo.CashServer.Services.Psp.ExternallyCalculatedPayments.Types.Builders;
using Brarovo.CashServer.Services.Psp.Extensions;
using Brarovo.CashServer.Services.Psp.OrderTypes;
using Brarovo.CashServer.Services.Psp.Util;
using Microsoft.Extensions.DependencyInjection;
using System.Reactive.Linq;
using System.Reactive;
using Brarovo.CashServer.Services.Getters;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Configs.V2;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;

namespace Brarovo.CashServer.Services {
    /// <summary>
    /// Предоставляет цены меню, основанные на документах цен и документе изменений цены меню.
    /// </summary>
    sealed partial class PriceListService : ServiceBase, IPriceListService, IInitable {
        #region private classes
        
        /// <summary>
        /// Прайс-лист, собранный из документов цен и документа изменений цен.
        /// </summary>
        internal sealed partial class PriceList {
            #region dynamic priceListItemWithDocuments

            /// <summary>
            /// Возвращает активный документ цен по позиции прайс-листа.
            /// </summary>
            [CanBeNull]
            PriceListDocument GetPriceListDocument(DateTime pricingTime, PriceListItemKey priceListItemKey, Guid? priceListDocumentId) {
                var currentPriceListDocument = GetActivePriceListDocument(pricingTime, priceListItemKey, priceListDocumentId);
                // A document counts only if it actually contains this key.
                // GetActivePriceListDocument can return a base document found without the per-key
                // list, so the key is checked again here.
                return currentPriceListDocument != null && currentPriceListDocument.Items.ContainsKey(priceListItemKey) ? currentPriceListDocument : null;
            }

            /// <summary>
            /// Возвращает активный документ цен по позиции прайс-листа.
            /// </summary>
            [CanBeNull]
            PriceListDocument GetActivePriceListDocument(DateTime pricingTime, PriceListItemKey priceListItemKey, Guid? priceListDocumentId) {
                // This local is used only on the Guid.Empty branch; like every other lookup, that
                // branch is checked against the caller's pricingTime.
                var now = pricingTime;

                // Guid.Empty is a separate request for the base document and skips the per-key
                // document list, unlike null, which means no explicit choice.
                if (priceListDocumentId == Guid.Empty) {
                    return GetActiveBasePriceListDocument(now, priceListItemKey);
                }

                // A key with no documents yields null, even when a document id is given.
                if (!priceListItemWithDocuments.TryGetValue(priceListItemKey, out var priceListDocuments)) {
                    return null;
                }

                var priceListDocument = GetPriceListDocument(priceListDocumentId);

                // An explicitly chosen document wins only if it is among the documents listed for
                // this key; otherwise, and when priceListDocumentId is null, the newest active
                // document is taken. If neither yields one, the result is null.
                return priceListDocuments.Contains(priceListDocument)
                    ? priceListDocument
                    : priceListDocuments.Where(document => IsActivePriceListDocument(document, pricingTime))
                                         .OrderBy(document => document.Intervals == null)
                                         .ThenByDescending(document => document.DateFrom)
                                         .FirstOrDefault();
            }
            

            /// <summary>
            /// Возвращает позицию прайс-листа.
            /// </summary>
            [CanBeNull]
            Services.Data.PriceList.PriceListItem GetPriceListItem(DateTime now, PriceListItemKey priceListItemKey, Guid? priceListDocumentId) {
                var priceListDocument = GetPriceListDocument(now, priceListItemKey, priceListDocumentId);
                return priceListDocument != null ? GetPriceListItem(priceListItemKey, priceListDocument) : null;
            }

            /// <summary>
            /// Возвращает позицию прайс-листа в документе цен.
            /// </summary>
            static Services.Data.PriceList.PriceListItem GetPriceListItem(PriceListItemKey priceListItemKey, IPriceListDocument priceListDocument) {
                return priceListDocument.Items.GetOrDefault(priceListItemKey);
            }

            /// <summary>
            /// Возвращает последнюю позицию в активных документах цен, исключая определенный документ.
            /// </summary>
            [CanBeNull]
            Services.Data.PriceList.PriceListItem GetLastActivePriceListItem([NotNull] DateTime pricingTime, [NotNull] PriceListItemKey priceListItemKey, IPriceListDocument excludedInMenuPriceListDocument) {
                // The excluded document is passed through so the item comes from another active
                // document.
                var priceListDocument = GetLastActivePriceListDocument(pricingTime, priceListItemKey, excludedInMenuPriceListDocument);
                return priceListDocument != null ? GetPriceListItem(priceListItemKey, priceListDocument) : null;
            }
            #endregion


            #region GetComboItemPrice
            /// <summary>
            /// Возвращает цену элемента комбо в соответствии с правилами оплаты.
            /// </summary>
            /// <param name="pricingTime">Учитывается только для умных касс. Время для учета действия документов цен по интервалам. Нужно передавать <see cref="DateTime.MinValue"/>, чтобы не применять временные ограничения цен.</param>
            /// <param name="key">Ключ элемента прайс-листа.</param>
            /// <param name="priceCategory">Ценовая категория гостя.</param>
            /// <returns>Цена.</returns>
            [CanBeNull]
            internal decimal? GetComboItemPrice(DateTime pricingTime, PriceListItemKey key, IClientPriceCategory priceCategory) {
                // Combos never use an explicitly chosen document; null means the newest active
                // one.
                var priceListDocument = GetPriceListDocument(pricingTime, key, null);
                var priceListItem = priceListDocument != null ? GetPriceListItem(key, priceListDocument) : null;

                // An item that is not included in the menu yields null rather than a price, so
                // callers can tell "not on the menu" from a price of zero.
                return priceListItem == null || !priceListItem.IsIncludedInMenu ? null : GetComboItemPriceFromItem(priceListItem, priceCategory);
            }

            [CanBeNull]
            internal bool? GetComboItemIncludedInMenu(DateTime pricingTime, PriceListItemKey key, IClientPriceCategory priceCategory) {
                var priceListDocument = GetPriceListDocument(pricingTime, key, null);
                var priceListItem = priceListDocument != null ? GetPriceListItem(key, priceListDocument) : null;
                // null only when no document carries the item; otherwise the answer comes from the
                // item and the guest's price category.
                return priceListItem == null ? null : GetIncludedInMenuByPriceList(priceListItem, priceCategory);
            }

            /// <summary>
            /// Возвращает цену элемента комбо в соответствии с правилами оплаты.
            /// </summary>
            static decimal GetComboItemPriceFromItem(Services.Data.PriceList.PriceListItem priceListItem, IClientPriceCategory priceCategory) {
                // A price set for the guest's category overrides the base price. A null category
                // always falls back to the base price.
                if (priceCategory != null && priceListItem.PricesByCategories.TryGetValue(priceCategory.Id, out var price)) {
                    return price;
                }

                // A missing base price becomes 0. For example, with no category price and Price
                // null, the combo item is priced at 0, not null.
                return priceListItem.Price ?? 0;
            }
            #endregion
        }
        
        #endregion
    }
}
