/*
 * Reads cash-server state and turns it into API data objects, or passes requests on to server
 * services. It covers card loyalty discounts of an order, kitchen orders, external notification
 * subscriptions, Egais unseal and sale events, alcohol marking nomenclature and tables. The
 * methods go through the shared Services or ServiceFactory.Instance entry points and keep no state
 * of their own. The three private Egais event methods first require the calling plugin's ModuleId
 * to match a fixed value. The cocktail and beer methods split the submitted items into accepted
 * and rejected ones, unseal the accepted ones first, and only then throw an exception that lists
 * the rejected ones, so a partial batch still takes effect.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Editors;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region CardLoyaltyDiscounts

        /// <summary>
        /// Reads the cached loyalty result for the order and turns each program that has at least
        /// one per-item operation into a CardLoyaltyDiscount, with one DiscountForOrderItem per
        /// operation. Programs with no item operations are dropped. When the cache returns null,
        /// the null-conditional chain yields null and an empty array is returned instead. For
        /// example, two programs where only one has operations give a one-element array.
        /// </summary>
        private static IReadOnlyList<CardLoyaltyDiscount> GetCardLoyaltyDiscounts(Guid orderId)
        {
            var loyaltyResult = Services.BraratroCard51DiscountsCaching.TryGetOrderLoyalty(orderId);

            return loyaltyResult?.Programs
                .Where(loyaltyProgram => loyaltyProgram.OperationsByOrderItems.Any())
                .Select(loyaltyProgram => new CardLoyaltyDiscount
                {
                    MarketingCampaignId = loyaltyProgram.ProgramId,
                    MarketingCampaignName = loyaltyProgram.Name,

                    Discounts = loyaltyProgram.OperationsByOrderItems.Select(lo =>
                            new DiscountForOrderItem(orderItemId: lo.OrderItemId,
                                discountSum: lo.DiscountSum, amount: lo.Amount))
                        .ToArray()
                }).ToArray() ?? Array.Empty<CardLoyaltyDiscount>();
        }
        #endregion

        #region KitchenOrderQueue

        /// <summary>
        /// Projects every kitchen order entity into the API IKitchenOrder, using one Projector
        /// instance for the whole sequence. External data is copied only when requested: each
        /// entity's ExternalData entries become ExternalDataItem values under the same keys,
        /// keeping Data and IsPublic. Both paths end in ToList, so enumerating the result does not
        /// run the projection again.
        /// </summary>
        private static IReadOnlyCollection<IKitchenOrder> GetKitchenOrders(bool includeExternalData)
        {
            var projector = new Projector();
            if (!includeExternalData)
            {
                return Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>()
                    .Select(k => projector.CreateFrom(k)).ToList();
            }
            return Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>()
                .Select(k =>
                {
                    var kitchenOrder = projector.CreateFrom(k);
                    (kitchenOrder as V10Preview2.Data.Kitchen.KitchenOrder).ExternalData =
                        k.ExternalData.ToDictionary(kvp => kvp.Key,
                            kvp => new IxteMexApiV10::IxteMex.Api.Data.Common.ExternalDataItem(kvp.Value.Data, kvp.Value.IsPublic));
                    return kitchenOrder;
                }).ToList();
        }

        /// <summary>
        /// Resolves the API order to its base order entity by id and returns the first kitchen
        /// order whose BaseOrderId matches. A null order, an unknown order id or no matching
        /// kitchen order all give null. If several kitchen orders reference the same base order,
        /// only the first one GetAll yields is returned.
        /// </summary>
        private static Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder TryGetKitchenOrderByOrder(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order)
        {
            if (order == null)
                return null;
            var baseOrder = Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id);
            return baseOrder != null
                ? Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(
                        k => k.BaseOrderId == baseOrder.Id)
                    .FirstOrDefault()
                : null;
        }

        #endregion

        #region ExternalNotifications

        private IObservable<string> GetExternalNotificationSubscription(string subscriptionName)
        {
            // Checks the name against the string constraints with a 256-character limit before the
            // provider is asked for the stream bound to this instance's plugin.
            EditSessionWriter.PrecheckStringPropertyConstraints(subscriptionName, nameof(subscriptionName), true, 256);

            return ServiceProviderFactory.ExternalNotifications.GetExternalNotificationSubscription(subscriptionName, plugin);
        }

        /// <summary>
        /// Both checks run before the provider call, with limits of 256 characters for the name and
        /// 32000 for the data. callId is forwarded as given without any check, and the final false
        /// argument is passed through unchanged.
        /// </summary>
        private static void InvokeExternalNotification(string subscriptionName, string notificationData, string callId)
        {
            EditSessionWriter.PrecheckStringPropertyConstraints(subscriptionName, nameof(subscriptionName), true, 256);
            EditSessionWriter.PrecheckStringPropertyConstraints(notificationData, nameof(notificationData), true, 32000);

            ServiceProviderFactory.ExternalNotifications.InvokeExternalNotification(subscriptionName, notificationData,
                callId, false);
        }

        #endregion

        #region EgaisMarks

        /// <summary>
        /// Records Egais sale event items for the given products with status NEW, together with the
        /// register, shift and cheque identifiers. Only a plugin whose ModuleId equals the value
        /// checked below may call it. Any other caller gets PermissionDeniedException before
        /// anything is written.
        /// </summary>
        private void AddEventToProcessProductDatasIntoClosed(
            IReadOnlyList<(Guid egaisProductRmsId, int? quantity, string egaisArticleAlcCode, string egaisArticleFullName, decimal alcVolume)> productDatas,
            string fsRarId, DateTime date, IUser user, string cashRegisterNumber, string shift, string chequeNumber)
        {
            if (plugin.ModuleId != 21059501)
                throw new PermissionDeniedException("Current call is forbidden and not available to use!", null, null);

            Services.EgaisMarkSaleService.AddEgaisSaleEventItems(productDatas, fsRarId, date, Brarovo.Data.EgaisSaleEventStatus.NEW, user, cashRegisterNumber, shift, chequeNumber);
        }

        /// <summary>
        /// Unseals the bottles behind the given excise stamps for cocktail volume. Stamps are
        /// validated as a batch. Those reported as missing, lacking volume, bound to a different
        /// fsRarId or lacking an alc code are set aside and the rest are unsealed. Only afterwards
        /// is an EgaisDataException thrown listing the rejected stamps, so valid stamps are
        /// unsealed even when the call ends in an exception.
        /// </summary>
        private void AddEgaisMarkEventForCocktailsVolume(
            IReadOnlyCollection<(string exciseStamp, int? rmsEgaisArticleId)> egaisUnsealProductData, string fsRarId,
            DateTime openTime, IUser user, IRestaurantSection section)
        {
            if (plugin.ModuleId != 21059501)
                throw new PermissionDeniedException("Current call is forbidden and not available to use!", null, null);

            // A null section falls back to the section of the current group's default table.
            if (section == null)
            {
                section = ServiceFactory.Instance.Config.Group.Current.DefaultTable.GetSection();
            }

            // The four rejection lists start empty, so when validation succeeds every stamp passes
            // the filter below.
            var missingExciseStamps = new List<string>();
            var exciseStampsEmptyVolumes = new List<string>();
            var exciseStampsUnequalFsRarIds = new List<(string exciseStamp, string alcFsRarId)>();
            var exciseStampsEmptyAlcCodes = new List<string>();
            try
            {
                // Validation problems arrive as an EgaisDataException. The handler copies its four
                // stamp lists instead of letting it escape, so processing continues with the
                // remaining stamps.
                ExistsEgaisMarkInfo(egaisUnsealProductData.Select(x => x.exciseStamp).ToList(), fsRarId);
            }
            catch (EgaisDataException ex)
            {
                Log.Error(ex.Message, ex);

                missingExciseStamps = ex.ExciseStamps.ToList();
                exciseStampsEmptyVolumes = ex.ExciseStampsEmptyVolumes.ToList();
                exciseStampsUnequalFsRarIds = ex.ExciseStampsUnequalFsrarIds.ToList();
                exciseStampsEmptyAlcCodes = ex.ExciseStampsAlcCodes.ToList();
            }

            // A stamp is kept only if it appears in none of the four lists. For example, stamps A,
            // B and C, with B missing and C bound to another fsRarId, leave only A.
            var egaisUnsealProducts = egaisUnsealProductData
                .Where(x => !missingExciseStamps.Contains(x.exciseStamp)
                            && !exciseStampsEmptyVolumes.Contains(x.exciseStamp)
                            && !exciseStampsUnequalFsRarIds.Any(y => y.exciseStamp == x.exciseStamp)
                            && !exciseStampsEmptyAlcCodes.Contains(x.exciseStamp)).ToList();

            // Unseal runs only when something remains. A false result becomes
            // UnexpectedInternalException, which also skips the rejected-stamp report below.
            // GetEgaisUnsealProducts can itself throw EgaisDataException for stamps without an alc
            // code before Unseal is reached.
            if (egaisUnsealProducts.Any()
                && !Services.EgaisMarkUnsealService.Unseal(GetEgaisUnsealProducts(egaisUnsealProducts, fsRarId, openTime),
                    user, section))
            {
                throw new UnexpectedInternalException("Unexpected internal exception while adding egais event under fsRarId: " + fsRarId + "!");
            }

            // Runs after unsealing so the caller learns which stamps were skipped. The constructor
            // takes message, missing stamps, empty alc codes, empty volumes, fsRarId mismatches
            // and fsRarId in that order.
            var errorMessage = GetEgaisMarkErrorMessage(missingExciseStamps, exciseStampsEmptyVolumes, exciseStampsUnequalFsRarIds, exciseStampsEmptyAlcCodes);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                throw new EgaisDataException(errorMessage, missingExciseStamps, exciseStampsEmptyAlcCodes, exciseStampsEmptyVolumes, exciseStampsUnequalFsRarIds, fsRarId);
            }
        }

        /// <summary>
        /// Unseals beer products identified by product id and optional size under the given
        /// fsRarId, behind the same ModuleId check as the other Egais calls. Entries that are
        /// unknown or have no alc codes are collected by GetEgaisUnsealProductsBeer. The rest are
        /// unsealed first, and EgaisDataBeerException naming the missing entries is thrown
        /// afterwards.
        /// </summary>
        private void AddEgaisMarkEventForBeer(
            IReadOnlyCollection<(Guid egaisProductRmsId, decimal? productSize)> egaisUnsealProductData, 
            string fsRarId, DateTime openTime, IUser user, IRestaurantSection section)
        {
            if (plugin.ModuleId != 21059501)
                throw new PermissionDeniedException("Current call is forbidden and not available to use!", null, null);

            if (section == null)
            {
                section = ServiceFactory.Instance.Config.Group.Current.DefaultTable.GetSection();
            }

            var (missingEgaisRmsProducts, egaisUnsealProducts) =
                GetEgaisUnsealProductsBeer(egaisUnsealProductData, fsRarId, openTime);

            if (egaisUnsealProducts.Any() && !Services.EgaisMarkUnsealService.Unseal(egaisUnsealProducts, user, section))
            {
                throw new UnexpectedInternalException("Unexpected internal exception while adding egais event under fsRarId: " + fsRarId + "!");
            }

            if (missingEgaisRmsProducts.Any())
            {
                throw new EgaisDataBeerException("Entered products in egais not found!", missingEgaisRmsProducts, fsRarId);
            }
        }

        /// <summary>
        /// Builds one COOKING write-off unseal item per excise stamp from the stamp's mark records
        /// under fsRarId. The alc code comes from the first record with MarkCount equal to 1 if any
        /// exists, otherwise from the first record of any count. Stamps whose chosen alc code is
        /// null or empty are collected. After the loop they are reported together in one
        /// EgaisDataException, in its alc-code list, so no items are returned if any stamp fails.
        /// </summary>
        internal List<IEgaisUnsealProduct> GetEgaisUnsealProducts(IReadOnlyCollection<(string exciseStamp, int? rmsEgaisArticleId)> egaisUnsealProductData, 
            string fsRarId, DateTime openTime)
        {
            var missingEgaisExciseStamps = new List<string>();
            var egaisUnsealProducts = new List<IEgaisUnsealProduct>();
            foreach (var egaisUnsealProduct in egaisUnsealProductData)
            {
                var egaisMarkInfos = ServiceFactory.Instance.EgaisProductsService.GetEgaisMarkInfo(egaisUnsealProduct.exciseStamp, fsRarId);
                var egaisTrueMarks = egaisMarkInfos.Where(m => m.MarkCount == 1).ToList();
                // More than one record with MarkCount 1 is only logged, and the first of them is
                // used.
                if (egaisTrueMarks.Count > 1)
                {
                    Log.InfoFormat("For mark {0} registered {1} actual states.", egaisTrueMarks.First().MarkSigned, egaisTrueMarks.Count);
                }
                var egaisAlcCode = egaisTrueMarks.Any()
                    ? egaisTrueMarks.First().AlcCode
                    : egaisMarkInfos.First().AlcCode;
                if (string.IsNullOrEmpty(egaisAlcCode))
                {
                    Log.InfoFormat("AlcCode is not found under entered excise stamp: {0} and fsRarid: {1}.", egaisUnsealProduct.exciseStamp, fsRarId);
                    missingEgaisExciseStamps.Add(egaisUnsealProduct.exciseStamp);
                    continue;
                }

                // Only the alc code, stamp, fsRarId, open time and article id are set. The product
                // and size slots stay null.
                var rawProduct = new EgaisUnsealProduct(null, egaisAlcCode, egaisUnsealProduct.exciseStamp, null, EgaisShopWriteoffType.COOKING, fsRarId, null, openTime, egaisUnsealProduct.rmsEgaisArticleId);
                egaisUnsealProducts.Add(rawProduct);
            }

            if (missingEgaisExciseStamps.Any())
            {
                throw new EgaisDataException(
                    "Entered excise stamps alc codes in egais mark not found!", null, missingEgaisExciseStamps, null,
                    null, fsRarId);
            }

            return egaisUnsealProducts;
        }

        /// <summary>
        /// Splits the requested beer entries into unusable ones and ready unseal items. An entry is
        /// rejected if no product has its id or if the product has no alc codes. Accepted entries
        /// become SALES write-off items carrying the product entity and the requested size. Unlike
        /// the excise-stamp variant it never throws and leaves the decision to the caller.
        /// </summary>
        private (IReadOnlyCollection<(Guid egaisProductRmsId, decimal? productSize)> missingEgaisRmsProducts, List<IEgaisUnsealProduct> egaisUnsealProducts) GetEgaisUnsealProductsBeer(
            IReadOnlyCollection<(Guid egaisProductRmsId, decimal? productSize)> egaisUnsealProductData, string fsRarId, DateTime openTime)
        {
            var missingEgaisRmsProducts = new List<(Guid egaisProductRmsId, decimal? productSize)>();
            var egaisUnsealProducts = new List<IEgaisUnsealProduct>();

            // GetAll is called once before the loop, and each entry is then matched by Id with
            // FirstOrDefault.
            var allProducts = Services.ServerEntities.GetAll<IProduct>();

            foreach (var egaisUnsealProduct in egaisUnsealProductData)
            {
                var product = allProducts.FirstOrDefault(p => p.Id == egaisUnsealProduct.egaisProductRmsId);
                if (product == null)
                {
                    Log.InfoFormat("Rms product is not found under entered productId: {0}, volume {1} and fsRarid: {2}.", egaisUnsealProduct.egaisProductRmsId, egaisUnsealProduct.productSize, fsRarId);
                    missingEgaisRmsProducts.Add(egaisUnsealProduct);
                }
                else if (!ServiceFactory.Instance.EgaisProductsService.GetAlcCodesByProduct(egaisUnsealProduct.egaisProductRmsId).Any())
                {
                    Log.InfoFormat("AlcCode is not found under entered productId: {0}, volume {1} and fsRarid: {2}.", egaisUnsealProduct.egaisProductRmsId, egaisUnsealProduct.productSize, fsRarId);
                    missingEgaisRmsProducts.Add(egaisUnsealProduct);
                }
                else
                {
                    var rawProduct = new EgaisUnsealProduct(product,
                        null, null, null, EgaisShopWriteoffType.SALES, fsRarId, egaisUnsealProduct.productSize,
                        openTime, null);
                    egaisUnsealProducts.Add(rawProduct);
                }
            }

            return (missingEgaisRmsProducts, egaisUnsealProducts);
        }

        #endregion

        #region AlcoholMarkingPluginNomenclature

        /// <summary>
        /// Builds the alcohol marking product list from the server's nomenclature, joining each
        /// entry with its raw and sale product entities. Entries whose raw or sale product is not
        /// found are skipped, and their count goes only to the log.
        /// </summary>
        private static IReadOnlyCollection<AlcoholMarkingProduct> GetAlcoholMarkingPluginNomenclature()
        {
            var nomenclature = new List<AlcoholMarkingProduct>();
            var countProductNotFound = 0;

            Log.Info("Start call server method GetAlcoholMarkingPluginNomenclature.");

            var serverResult = Services.AlcoholMarkingPluginService.GetNomenclature();

            Log.Info($"End call server method {nameof(GetAlcoholMarkingPluginNomenclature)}. Count got products: {serverResult.Count}");

            foreach (var data in serverResult)
            {
                var rawProduct = Services.ServerEntities.TryGet<IProduct>(data.RawProduct.Id);
                if (rawProduct == null)
                {
                    countProductNotFound++;
                    continue;
                }

                var saleProduct = Services.ServerEntities.TryGet<IProduct>(data.SaleProduct.Id);
                if (saleProduct == null)
                {
                    countProductNotFound++;
                    continue;
                }

                // The tap name is KitchenName unless that is empty. ExpirationDate is null for a
                // zero expiration time and otherwise total milliseconds; two hours gives 7200000.
                // Comment is "Sold as a product" when the raw and sale ids are equal, otherwise
                // the dish name.
                nomenclature.Add(new AlcoholMarkingProduct
                {
                    RawProductId = data.RawProduct.Id,
                    RawProductSku = rawProduct.Num,
                    ProductType = data.AlcoholType._Value,
                    NameOnTap = string.IsNullOrEmpty(rawProduct.KitchenName) ? rawProduct.Name : rawProduct.KitchenName,
                    SaleItemId = data.SaleProduct.Id,
                    SaleItemSizeId = data.SaleProductSize?.Id,
                    LitresInPortion = data.LitersInPortion,
                    ExpirationDate = rawProduct.ExpirationTime == TimeSpan.Zero ? null : Convert.ToInt64(rawProduct.ExpirationTime.TotalMilliseconds),
                    Comment = data.RawProduct.Id == data.SaleProduct.Id ? "Sold as a product" : $"Dish: {saleProduct.Name}"
                });
            }

            Log.Info($"Result for plugin created. Count products not found in front: {countProductNotFound}.");

            return nomenclature;
        }

        #endregion

        #region RmsTablesInfo

        /// <summary>
        /// Outside current-group mode, returns every non-deleted table from server entities. In
        /// current-group mode, collects the non-deleted tables of each restaurant section of the
        /// current group, in section order.
        /// </summary>
        private static IReadOnlyList<ITable> GetTables(bool currentGroupMode)
        {
            if (!currentGroupMode)
                return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<ITable>();

            var tables = Services.Config.Group.Current.RestaurantSections
                .SelectMany(s =>
                    s.Tables.Where(t => !t.Deleted))
                .ToList();
            return tables;
        }
        #endregion

    }
}
