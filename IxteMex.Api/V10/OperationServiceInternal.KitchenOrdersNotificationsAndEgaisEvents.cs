/*
 * Private helpers of the internal operation service that read front and server entities, shape
 * them into API data, and pass plugin calls on to the notification and alcohol-marking services.
 * Loyalty discounts come from a per-order cache, kitchen orders and tables from entity stores, and
 * nomenclature from a server call matched against local products. Each of the three Egais event
 * methods first checks the calling plugin's module id, then builds sale or unseal items and hands
 * them to the mark services. In both unseal methods, items rejected by the pre-check or product
 * lookup are left out of the Unseal call and reported by an exception thrown after it, so the
 * remaining items are still unsealed.
 */
using System;
using System.Linq;

namespace IxteMex.Api.V10 {
    internal sealed partial class OperationServiceInternal: IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IxteMex.Api.V10.IOperationServiceInternal {
        /// <summary>
        /// Returns an empty array when the cache has no loyalty result for the order. Programs with
        /// no per-item operations are skipped, so each returned entry holds at least one discount.
        /// For example, two programs, one with three item operations and one with none, give one
        /// entry holding three DiscountForOrderItem values.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Orders.CardLoyaltyDiscount> GetCardLoyaltyDiscounts(System.Guid orderId) {
            var loyaltyResult = Services.BraratroCard51DiscountsCaching.TryGetOrderLoyalty(orderId);
        
            return loyaltyResult?.Programs.Where(c => c.OperationsByOrderItems.Any()).Select(loyaltyProgram => new IxteMex.Api.Data.Orders.CardLoyaltyDiscount {
                    MarketingCampaignId = loyaltyProgram.ProgramId,
                    MarketingCampaignName = loyaltyProgram.Name,
                    Discounts = loyaltyProgram.OperationsByOrderItems.Select(lo =>
                            new IxteMex.Api.Data.Orders.DiscountForOrderItem(lo.OrderItemId, lo.DiscountSum, lo.Amount))
                        .ToArray()
                }).ToArray()
                ?? System.Array.Empty<IxteMex.Api.Data.Orders.CardLoyaltyDiscount>();
        }

        /// <summary>
        /// Projects every front kitchen order into the API shape through one shared Projector.
        /// External data is copied only when asked; each item's Data and IsPublic then go into a
        /// new dictionary under the same keys as the source.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyCollection<IxteMex.Api.Data.Kitchen.IKitchenOrder> GetKitchenOrders(System.Boolean includeExternalData) {
            var projector = new IxteMex.Api.V10.Data.Projector();
            if (!includeExternalData)
            {
                return Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>().Select((Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder k) => projector.CreateFrom(k)).ToList();
            }

            return Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>().Select(delegate (Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder k)
            {
                // The cast to the concrete KitchenOrder is needed to set ExternalData on the
                // projected result, and it throws if the projector returns any other type.
                var kitchenOrder = (IxteMex.Api.V10.Data.Kitchen.KitchenOrder)projector.CreateFrom(k);
                kitchenOrder.ExternalData = k.ExternalData.ToDictionary((System.Collections.Generic.KeyValuePair<string, Brarovo.CashServer.Services.Data.ExternalDataItem> kvp) => kvp.Key, (System.Collections.Generic.KeyValuePair<string, Brarovo.CashServer.Services.Data.ExternalDataItem> kvp) => new IxteMex.Api.Data.Common.ExternalDataItem(kvp.Value.Data, kvp.Value.IsPublic));
                
                return kitchenOrder;
            }).ToList();
        }

        /// <summary>
        /// Resolves an API order to its kitchen order through the front base-order entity. It
        /// returns null for a null order, for an id with no base order, or when no kitchen order
        /// points at that base order. If several match, the first from GetAll is taken.
        /// </summary>
        private static Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder TryGetKitchenOrderByOrder(IxteMex.Api.Data.Orders.IOrder order) {
            if (order == null)
            {
                return null;
            }

            var baseOrder = Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id);
            if (baseOrder != null)
            {
                return Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>((Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder k) => k.BaseOrderId == baseOrder.Id).FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// The name goes through the shared string precheck, with 256 as its limit, before the
        /// subscription is requested for this instance's plugin.
        /// </summary>
        private System.IObservable<System.String> GetExternalNotificationSubscription(System.String subscriptionName) {
            IxteMex.Api.V10.Editors.EditSessionWriter.PrecheckStringPropertyConstraints(subscriptionName, "subscriptionName", true, 256);
            return IxteMex.Api.Common.ServiceProviderFactory.ExternalNotifications.GetExternalNotificationSubscription(subscriptionName, this.plugin);
        }

        /// <summary>
        /// Both strings are prechecked before anything is sent: the name against 256 and the
        /// payload against 32000, so an oversized value fails early. callId is passed on unchecked,
        /// and the last argument is always false.
        /// </summary>
        private static void InvokeExternalNotification(System.String subscriptionName, System.String notificationData, System.String callId) {
            IxteMex.Api.V10.Editors.EditSessionWriter.PrecheckStringPropertyConstraints(subscriptionName, "subscriptionName", true, 256);
            IxteMex.Api.V10.Editors.EditSessionWriter.PrecheckStringPropertyConstraints(notificationData, "notificationData", true, 32000);
            IxteMex.Api.Common.ServiceProviderFactory.ExternalNotifications.InvokeExternalNotification(subscriptionName, notificationData, callId, false);
        }

        /// <summary>
        /// Records sale event items for the product data with status NEW, together with the
        /// register, shift and cheque identifiers. Only a plugin whose ModuleId equals 21059501 may
        /// call it; any other gets PermissionDeniedException.
        /// </summary>
        private void AddEventToProcessProductDatasIntoClosed(System.Collections.Generic.IReadOnlyList<(System.Guid ProductId, System.Nullable<System.Int32> Volume, System.String AlcCode, System.String AlcCodeB, System.Decimal Amount)> productDatas, System.String fsRarId, System.DateTime date, Brarovo.CashServer.Services.Data.IUser user, System.String cashRegisterNumber, System.String shift, System.String chequeNumber) {
            if (this.plugin.ModuleId != 21059501) {
                throw new IxteMex.Api.Exceptions.PermissionDeniedException("Current call is forbidden and not available to use!", null, null);
            }

            Services.EgaisMarkSaleService.AddEgaisSaleEventItems((System.Collections.Generic.IEnumerable<(System.Guid ProductId, System.Nullable<System.Int32> Volume, System.String AlcCode, System.String AlcCodeB, System.Decimal Amount)>)productDatas, fsRarId, date, Brarovo.Data.EgaisSaleEventStatus.NEW, user, cashRegisterNumber, shift, chequeNumber);
        }

        /// <summary>
        /// Unseals cocktail marks by excise stamp. Stamps the pre-check reports as missing, with an
        /// empty volume, with a different FsRarId or with an empty alc code are removed. The rest
        /// are unsealed, and only then are the rejected ones reported in one EgaisDataException, so
        /// a partly bad batch still unseals its good stamps.
        /// </summary>
        private void AddEgaisMarkEventForCocktailsVolume(System.Collections.Generic.IReadOnlyCollection<(System.String ExciseStamp, System.Nullable<System.Int32> Count)> egaisUnsealProductData, System.String fsRarId, System.DateTime openTime, Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.IRestaurantSection section) {
            if (this.plugin.ModuleId != 21059501) {
                throw new IxteMex.Api.Exceptions.PermissionDeniedException("Current call is forbidden and not available to use!", null, null);
            }

            // A null section is replaced by the section of the current group's default table, so
            // callers may leave it out.
            if (section == null) {
                section = Brarovo.CashServer.Services.Extensions.TableExtensions.GetSection(Brarovo.CashServer.Services.ServiceFactory.Instance.Config.Group.Current.DefaultTable);
            }

            // When the pre-check does not throw, these empty lists mean no stamp is excluded. The
            // catch below replaces them with the lists carried by the exception.
            var missingExciseStamps = new System.Collections.Generic.List<System.String>();
            var exciseStampsEmptyVolumes = new System.Collections.Generic.List<System.String>();
            var exciseStampsUnequalFsRarIds = new System.Collections.Generic.List<(System.String ExciseStamp, System.String FsRarId)>();
            var exciseStampsEmptyAlcCodes = new System.Collections.Generic.List<System.String>();
            try
            {
                // Only an EgaisDataException from this check is caught, and its four lists become
                // the rejection lists instead of ending the call. Any other exception propagates.
                ExistsEgaisMarkInfo(egaisUnsealProductData.Select(x => x.ExciseStamp).ToList(), fsRarId);
            }
            catch (IxteMex.Api.Exceptions.EgaisDataException ex)
            {
                Log.Error(ex.Message, ex);
                missingExciseStamps = ex.ExciseStamps.ToList();
                exciseStampsEmptyVolumes = ex.ExciseStampsEmptyVolumes.ToList();
                exciseStampsUnequalFsRarIds = ex.ExciseStampsUnequalFsrarIds.ToList();
                exciseStampsEmptyAlcCodes = ex.ExciseStampsAlcCodes.ToList();
            }

            // A stamp is kept only if it is in none of the four lists. For example, stamps A, B
            // and C, with B missing and C under a different FsRarId, leave just A.
            var egaisUnsealProductDataList = egaisUnsealProductData
                .Where(x => !missingExciseStamps.Contains(x.ExciseStamp) 
                            && !exciseStampsEmptyVolumes.Contains(x.ExciseStamp)
                            && !exciseStampsUnequalFsRarIds.Any( y => y.ExciseStamp == x.ExciseStamp)
                            && !exciseStampsEmptyAlcCodes.Contains(x.ExciseStamp)).ToList();
            
            // Unseal is skipped when no stamp is left, and a false result throws
            // UnexpectedInternalException before any rejection report. GetEgaisUnsealProducts can
            // itself throw for stamps whose alc code is not found; in that case nothing is
            // unsealed.
            if (egaisUnsealProductDataList.Any() && !Services.EgaisMarkUnsealService.Unseal(this.GetEgaisUnsealProducts(egaisUnsealProductDataList, fsRarId, openTime), user, section)) {
                throw new IxteMex.Api.Exceptions.UnexpectedInternalException("Unexpected internal exception while adding egais event under fsRarId: " + (fsRarId) + "!");
            }

            // A null or empty message ends the call normally. Otherwise the same four lists go
            // back to the caller inside the exception.
            var errorMessage = GetEgaisMarkErrorMessage(missingExciseStamps, exciseStampsEmptyVolumes, exciseStampsUnequalFsRarIds, exciseStampsEmptyAlcCodes);

            if (!System.String.IsNullOrEmpty(errorMessage)) {
                throw new IxteMex.Api.Exceptions.EgaisDataException(errorMessage, missingExciseStamps, exciseStampsEmptyAlcCodes, exciseStampsEmptyVolumes, exciseStampsUnequalFsRarIds, fsRarId);
            }
        }

        /// <summary>
        /// Beer counterpart of the cocktail method, keyed by product id and decimal volume. Items
        /// whose product or alc codes are not found are left out and the rest are unsealed; after
        /// that, the missing ones are reported by EgaisDataBeerException.
        /// </summary>
        private void AddEgaisMarkEventForBeer(System.Collections.Generic.IReadOnlyCollection<(System.Guid ProductId, System.Nullable<System.Decimal> Volume)> egaisUnsealProductData, System.String fsRarId, System.DateTime openTime, Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.IRestaurantSection section) {
            if (this.plugin.ModuleId != 21059501) {
                throw new IxteMex.Api.Exceptions.PermissionDeniedException("Current call is forbidden and not available to use!", null, null);
            }

            if (section == null) {
                section = Brarovo.CashServer.Services.Extensions.TableExtensions.GetSection(Brarovo.CashServer.Services.ServiceFactory.Instance.Config.Group.Current.DefaultTable);
            }

            var (beerDataNotFound, egaisUnsealProducts) = GetEgaisUnsealProductsBeer(egaisUnsealProductData, fsRarId, openTime);
            
            // Unseal runs only if at least one item was built. A false return throws before the
            // not-found report, so in that case the caller never receives the list of missing
            // items.
            if (egaisUnsealProducts.Any() && !Services.EgaisMarkUnsealService.Unseal(egaisUnsealProducts, user, section)) {
                throw new IxteMex.Api.Exceptions.UnexpectedInternalException("Unexpected internal exception while adding egais event under fsRarId: " + fsRarId + "!");
            }
                
            if (beerDataNotFound.Any()) {
                throw new IxteMex.Api.Exceptions.EgaisDataBeerException("Entered products in egais not found!", beerDataNotFound, fsRarId);
            }
        }

        /// <summary>
        /// Builds one COOKING write-off unseal item per excise stamp. The alc code is taken from a
        /// mark info whose MarkCount is 1, or from the first mark info when none has that count.
        /// Stamps without an alc code are gathered and, once every stamp has been processed,
        /// reported together in one EgaisDataException, so a partial list is never returned.
        /// </summary>
        internal System.Collections.Generic.List<Brarovo.CashServer.Services.Data.IEgaisUnsealProduct> GetEgaisUnsealProducts(System.Collections.Generic.IReadOnlyCollection<(System.String ExciseStamp, System.Nullable<System.Int32> Count)> egaisUnsealProductData, System.String fsRarId, System.DateTime openTime) {
            var alcCodesNotFound = new System.Collections.Generic.List<System.String>();
            var egaisUnsealProducts = new System.Collections.Generic.List<Brarovo.CashServer.Services.Data.IEgaisUnsealProduct>();

            foreach (var egaisUnsealProduct in egaisUnsealProductData) {
                var egaisMarkInfos = Brarovo.CashServer.Services.ServiceFactory.Instance.EgaisProductsService.GetEgaisMarkInfo(egaisUnsealProduct.ExciseStamp, fsRarId);
                var signs = egaisMarkInfos.Where(m => m.MarkCount == 1).ToList();
                // Several entries with MarkCount 1 for one stamp are only logged, and the first of
                // them is still used.
                if (signs.Count > 1) {
                    Log.InfoFormat("For mark {0} registered {1} actual states.", signs.First().MarkSigned,signs.Count);
                }

                var alcCode = signs.Any() ? signs.First().AlcCode : egaisMarkInfos.First().AlcCode;
                
                if (System.String.IsNullOrEmpty(alcCode)) {
                    Log.InfoFormat("AlcCode is not found under entered excise stamp: {0} and fsRarid: {1}.", egaisUnsealProduct.ExciseStamp, fsRarId);
                    alcCodesNotFound.Add(egaisUnsealProduct.ExciseStamp);
                } else {
                    // Only the alc code, stamp, FsRarId, open time and count are set. Product and
                    // volume stay null, unlike in the beer items.
                    var egaisUnsealproduct = new Brarovo.CashServer.Services.Data.EgaisUnsealProduct(null, alcCode, egaisUnsealProduct.ExciseStamp, null, Brarovo.Data.EgaisShopWriteoffType.COOKING, fsRarId, null, openTime, egaisUnsealProduct.Count);
                    egaisUnsealProducts.Add(egaisUnsealproduct);
                }
            }

            if (alcCodesNotFound.Any()) {
                throw new IxteMex.Api.Exceptions.EgaisDataException("Entered excise stamps alc codes in egais mark not found!", null, alcCodesNotFound, null, null, fsRarId);
            }

            return egaisUnsealProducts;
        }

        /// <summary>
        /// Looks up each product id among all server products. An id that is unknown, or whose
        /// product has no alc codes, goes to the not-found list; the rest become SALES write-off
        /// items carrying the product and volume. Both lists are returned instead of throwing, so
        /// the caller can unseal the found items first.
        /// </summary>
        private (System.Collections.Generic.IReadOnlyCollection<(System.Guid ProductId, System.Nullable<System.Decimal> Volume)> BeerDataNotFound, System.Collections.Generic.List<Brarovo.CashServer.Services.Data.IEgaisUnsealProduct> EgaisUnsealProducts) GetEgaisUnsealProductsBeer(System.Collections.Generic.IReadOnlyCollection<(System.Guid ProductId, System.Nullable<System.Decimal> Volume)> egaisUnsealProductData, System.String fsRarId, System.DateTime openTime) {
            var dataNotFound = new System.Collections.Generic.List<(System.Guid ProductId, System.Nullable<System.Decimal> Volume)>();
            var egaisUnsealProducts = new System.Collections.Generic.List<Brarovo.CashServer.Services.Data.IEgaisUnsealProduct>();
            // Fetched once and searched with FirstOrDefault for each item, so the lookup cost
            // grows with the number of items times the number of products.
            var products = Services.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IProduct>();
            foreach (var egaisUnsealProduct in egaisUnsealProductData) {
                var product = products.FirstOrDefault(p => p.Id == egaisUnsealProduct.ProductId);
                
                if (product == null) {
                    Log.InfoFormat("Rms product is not found under entered productId: {0}, volume {1} and fsRarid: {2}.", egaisUnsealProduct.ProductId, egaisUnsealProduct.Volume, fsRarId);
                    dataNotFound.Add(egaisUnsealProduct);
                } else if (!Brarovo.CashServer.Services.ServiceFactory.Instance.EgaisProductsService.GetAlcCodesByProduct(egaisUnsealProduct.ProductId).Any()) {
                    Log.InfoFormat("AlcCode is not found under entered productId: {0}, volume {1} and fsRarid: {2}.", egaisUnsealProduct.ProductId, egaisUnsealProduct.Volume, fsRarId);
                    dataNotFound.Add(egaisUnsealProduct);
                } else {
                    var egaisUnsealproduct = new Brarovo.CashServer.Services.Data.EgaisUnsealProduct(product, null, null, null, Brarovo.Data.EgaisShopWriteoffType.SALES, fsRarId, egaisUnsealProduct.Volume, openTime, null);
                    egaisUnsealProducts.Add(egaisUnsealproduct);
                }
            }
            
            return (dataNotFound, egaisUnsealProducts);
        }

        /// <summary>
        /// Calls the server for the alcohol-marking nomenclature and maps each item whose raw and
        /// sale products both exist locally into an AlcoholMarkingProduct. Items missing either
        /// product are skipped and only counted for the final log line.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyCollection<IxteMex.Api.Data.DataTransferObjects.AlcoholMarkingProduct> GetAlcoholMarkingPluginNomenclature() {
            var result = new System.Collections.Generic.List<IxteMex.Api.Data.DataTransferObjects.AlcoholMarkingProduct>();

            var productNotFoundcount = 0;
            Log.Info("Start call server method GetAlcoholMarkingPluginNomenclature.");
            var nomenclature = Services.AlcoholMarkingPluginService.GetNomenclature();
            Log.Info ($"End call server method {nameof(GetAlcoholMarkingPluginNomenclature)}. Count got products: {nomenclature.Count}");
            foreach (var item in nomenclature)
            {
                var rowProduct = Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(item.RawProduct.Id);
                if (rowProduct == null)
                {
                    productNotFoundcount++;
                    continue;
                }

                var productForSale = Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(item.SaleProduct.Id);
                if (productForSale == null)
                {
                    productNotFoundcount++;
                    continue;
                }

                // NameOnTap prefers the kitchen name. A zero ExpirationTime gives null, and any
                // other value gives milliseconds; for example, 2 hours gives 7200000. When the raw
                // and sale ids are equal, the raw product is sold as itself; otherwise the comment
                // names the dish.
                result.Add(new IxteMex.Api.Data.DataTransferObjects.AlcoholMarkingProduct
                {
                    RawProductId = item.RawProduct.Id,
                    RawProductSku = rowProduct.Num,
                    ProductType = item.AlcoholType._Value,
                    NameOnTap = String.IsNullOrEmpty(rowProduct.KitchenName) ? rowProduct.Name : rowProduct.KitchenName,
                    SaleItemId = item.SaleProduct.Id,
                    SaleItemSizeId = item.SaleProductSize?.Id,
                    LitresInPortion = item.LitersInPortion,
                    ExpirationDate = rowProduct.ExpirationTime == TimeSpan.Zero ? null : Convert.ToInt64(rowProduct.ExpirationTime.TotalMilliseconds),
                    Comment = item.RawProduct.Id == item.SaleProduct.Id ? "Sold as a product" : "Dish: " + productForSale.Name,
                });
            }
            Log.Info ($"Result for plugin created. Count products not found in front: {productNotFoundcount}.");
            return result;
        }

        /// <summary>
        /// With currentGroupMode false, returns every non-deleted table from the server entities.
        /// With true, it returns only the non-deleted tables of the current group's restaurant
        /// sections, flattened in section order.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<Brarovo.CashServer.Services.Data.ITable> GetTables(System.Boolean currentGroupMode) {
            if (!currentGroupMode)
            {
                return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITable>();
            }

            return Services.Config.Group.Current.RestaurantSections.SelectMany((Brarovo.CashServer.Services.Data.IRestaurantSection s) => s.Tables.Where((Brarovo.CashServer.Services.Data.ITable t) => !t.Deleted)).ToList();
        }
    }
}
