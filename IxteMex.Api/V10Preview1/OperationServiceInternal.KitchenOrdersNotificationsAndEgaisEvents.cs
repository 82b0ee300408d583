/*
 * Converts cash-server data into API objects and forwards plugin requests. It covers loyalty
 * discounts per order, kitchen orders with optional external data, external notification subscribe
 * and invoke, EGAIS unseal events for cocktails (by excise stamp) and beer (by product id), the
 * alcohol marking nomenclature, and tables. The three EGAIS event methods first check
 * plugin.ModuleId against one constant, then build EgaisUnsealProduct lists and pass them to the
 * unseal service. Items that fail their checks are collected and reported by an exception only
 * after the valid items have been unsealed. Data is read through the shared Services and
 * ServiceFactory.Instance accessors.
 */
extern alias IxteMexApiV10Preview1;
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using AlcoholMarkingProduct = IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects.AlcoholMarkingProduct;
using CardLoyaltyDiscount = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.CardLoyaltyDiscount;
using DiscountForOrderItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.DiscountForOrderItem;
using ExternalDataItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.ExternalDataItem;
using IKitchenOrder = IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrder;
using IOrder = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder;
using Projector = IxteMex.Api.V10Preview1.Data.Projector;

#endregion

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region IOperationServiceInternal  Members

        /// <summary>
        /// Builds one CardLoyaltyDiscount per cached loyalty program that has at least one per-item
        /// operation. Returns an empty array, never null, when the cache holds no loyalty for the
        /// order.
        /// </summary>
        private static IReadOnlyList<CardLoyaltyDiscount> GetCardLoyaltyDiscounts(Guid orderId)
        {
            var orderLoyalty = Services.BraratroCard51DiscountsCaching.TryGetOrderLoyalty(orderId);

            // The ?. makes the chain null when nothing is cached, and ?? turns that into an empty
            // array. Programs without item operations are dropped, so no campaign comes back with
            // an empty Discounts array. Example: program A with two item operations and program B
            // with none yield one entry holding two DiscountForOrderItem values.
            return orderLoyalty?.Programs
                .Where(c => c.OperationsByOrderItems.Any())
                .Select(loyaltyProgram => new CardLoyaltyDiscount
                {
                    MarketingCampaignId = loyaltyProgram.ProgramId,
                    MarketingCampaignName = loyaltyProgram.Name,
                    Discounts = loyaltyProgram.OperationsByOrderItems.Select(lo => new DiscountForOrderItem(lo.OrderItemId, lo.DiscountSum, lo.Amount)).ToArray()
                })
                .ToArray() ?? Array.Empty<CardLoyaltyDiscount>();
        }

        /// <summary>
        /// Projects every kitchen order into its API form. When includeExternalData is true, each
        /// order's ExternalData dictionary is also copied onto the projection.
        /// </summary>
        private static IReadOnlyCollection<IKitchenOrder> GetKitchenOrders(bool includeExternalData)
        {
            // One Projector instance serves every order in this call.
            Projector projector = new Projector();
            if (!includeExternalData)
                return
                    Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>()
                        .Select(k => projector.CreateFrom(k))
                        .ToList();

            // Each projection is paired with its source ExternalData so the dictionary can be
            // attached after projection. The as-cast relies on the projector producing
            // Data.Kitchen.KitchenOrder, because ExternalData is set through that concrete type.
            return
                Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>()
                    .Select(k => Tuple.Create(projector.CreateFrom(k), k.ExternalData))
                    .Select(tuple =>
                    {
                        IKitchenOrder result = tuple.Item1;
                        (result as Data.Kitchen.KitchenOrder).ExternalData = tuple.Item2.ToDictionary(kvp => kvp.Key,
                            kvp => new ExternalDataItem(kvp.Value.Data, kvp.Value.IsPublic));
                        return result;
                    })
                    .ToList();
        }

        /// <summary>
        /// Returns the kitchen order whose BaseOrderId matches the order's base entity. The result
        /// is null when the order is null, when no base entity exists for its Id, or when no
        /// kitchen order references it. If several match, the first one returned is used.
        /// </summary>
        private static Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder TryGetKitchenOrderByOrder(IOrder order)
        {
            if (order == null)
            {
                return null;
            }
            // The order is resolved to its base entity first, so the kitchen lookup compares
            // against that entity's Id.
            var baseOrder = Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id);
            return baseOrder != null
                ? Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(k => k.BaseOrderId == baseOrder.Id).FirstOrDefault()
                : null;
        }

        #endregion

        #region External notifications support

        private IObservable<string> GetExternalNotificationSubscription(string subscriptionName)
        {
            // The name is checked with the flag true and a 256-character limit before the
            // notifications provider is asked for an observable tied to the calling plugin.
            Editors.EditSessionWriter.PrecheckStringPropertyConstraints(subscriptionName,
                "subscriptionName",
                true, 256);
            return ServiceProviderFactory.ExternalNotifications.GetExternalNotificationSubscription(subscriptionName, plugin);
        }

        private static void InvokeExternalNotification(string subscriptionName, string notificationData, string callId)
        {
            // Both strings are checked before anything is sent, so a payload over the 32000 limit
            // fails before the provider is called. callId is passed on unchecked, and the last
            // argument is always false.
            Editors.EditSessionWriter.PrecheckStringPropertyConstraints(subscriptionName,
                "subscriptionName",
                true, 256);
            Editors.EditSessionWriter.PrecheckStringPropertyConstraints(notificationData,
                "notificationData",
                true, 32000);

            ServiceProviderFactory.ExternalNotifications.InvokeExternalNotification(subscriptionName,
                notificationData,
                callId,
                false);
        }
        #endregion

        #region EGAIS Methods

        /// <summary>
        /// Добавляет в список ожидающих отправки EGAIS-чеков новую позицию, содержащую данные о проданном алкогольном продукте.
        /// </summary>
        /// <param name="productDatas">Список данных о проданном алкогольном продукте, содержащих в себе ID продукта, объем и алкогольную продукцию</param>
        /// <param name="fsRarId">RAR-ID торговой точки, к которой привязывается создаваемая запись</param>
        /// <param name="date">Дата, за которую нужно создать запись</param>
        /// <param name="user">Пользователь, идентификационные данные которого будут записаны для создаваемой записи</param>
        /// <param name="cashRegisterNumber">Идентификатор кассового аппарата, с которого делается отправка</param>
        /// <param name="shift">Текущий номер смены, в рамках которой выполняется отправка</param>
        /// <param name="chequeNumber">Номер кассового чека, к которому привязана создаваемая запись</param>
        private void AddEventToProcessProductDatasIntoClosed(
            IReadOnlyList<(Guid productId, int? volume, string alcCode, string egaisProductVolume, decimal productMarkedSize)> productDatas,
            string fsRarId, DateTime date, IUser user, string cashRegisterNumber, string shift, string chequeNumber)
        {
            // Only a plugin whose ModuleId equals this constant may add sale events. Any other
            // caller gets PermissionDeniedException and nothing is recorded.
            if (plugin.ModuleId != 21059501)
            {
                throw new PermissionDeniedException("Current call is forbidden and not available to use!");
            }

            // Items are stored with status NEW, and all arguments are passed through unchanged.
            Services.EgaisMarkSaleService.AddEgaisSaleEventItems(productDatas, fsRarId, date, EgaisSaleEventStatus.NEW, user, cashRegisterNumber, shift, chequeNumber);
        }

        /// <summary>
        /// Добавляет в список ожидающих отправки EGAIS-чеков новую позицию, содержащую данные о распакованном алкогольном продукте.
        /// </summary>
        /// <param name="egaisUnsealProductData">Список данных о распакованном алкогольном продукте, содержащих в себе акцизную марку и алкогольную продукцию</param>
        /// <param name="fsRarId">RAR-ID торговой точки, к которой привязывается создаваемая запись</param>
        /// <param name="openTime">Время, за которое нужно создать запись, для распакованного коктейля</param>
        /// <param name="user">Пользователь, идентификационные данные которого будут записаны для создаваемой записи</param>
        /// <param name="section">Торговый зал</param>
        private void AddEgaisMarkEventForCocktailsVolume(IReadOnlyCollection<(string exciseStamp, int? volume)> egaisUnsealProductData,
            string fsRarId, DateTime openTime, IUser user, IRestaurantSection section)
        {
            // Uses the same ModuleId gate as the sale-event method.
            if (plugin.ModuleId != 21059501)
            {
                throw new PermissionDeniedException("Current call is forbidden and not available to use!");
            }

            // With no section supplied, the section of the current group's default table is used.
            if (section == null)
            {
                section = ServiceFactory.Instance.Config.Group.Current.DefaultTable.GetSection();
            }

            // The four lists start empty, so if the existence check passes, every item counts as a
            // success.
            var missingExciseStamps = new List<string>();
            var exciseStampsEmptyVolumes = new List<string>();
            var exciseStampsUnequalFsRarIds = new List<(string exciseStamp, string fsRarId)>();
            var exciseStampsEmptyAlcCodes = new List<string>();
            try
            {
                // ExistsEgaisMarkInfo reports problems by throwing EgaisDataException, with the
                // bad stamps split into four categories. The catch copies those categories so the
                // valid stamps can still be processed.
                ExistsEgaisMarkInfo(egaisUnsealProductData.Select(x => x.exciseStamp).ToList(), fsRarId);
            }
            catch (EgaisDataException e)
            {
                Log.Error(e.Message, e);
                missingExciseStamps = e.ExciseStamps.ToList();
                exciseStampsEmptyVolumes = e.ExciseStampsEmptyVolumes.ToList();
                exciseStampsUnequalFsRarIds = e.ExciseStampsUnequalFsrarIds.ToList();
                exciseStampsEmptyAlcCodes = e.ExciseStampsAlcCodes.ToList();
            }

            // An item survives only if its stamp is in none of the four lists. Example: for stamps
            // S1, S2 and S3, where S2 is missing and S3 has an empty volume, only S1 remains.
            var successes = egaisUnsealProductData.Where(x => !missingExciseStamps.Contains(x.exciseStamp) && !exciseStampsEmptyVolumes.Contains(x.exciseStamp) && !exciseStampsUnequalFsRarIds.Any(y => y.exciseStamp == x.exciseStamp) && !exciseStampsEmptyAlcCodes.Contains(x.exciseStamp)).ToList();

            // Unseal runs only when something survived. A false result aborts with
            // UnexpectedInternalException before any data error is reported.
            // GetEgaisUnsealProducts can itself throw EgaisDataException when a stamp has no alc
            // code.
            if (successes.Any() && !Services.EgaisMarkUnsealService.Unseal(GetEgaisUnsealProducts(successes, fsRarId, openTime), user, section))
            {
                throw new UnexpectedInternalException($"Unexpected internal exception while adding egais event under fsRarId: {fsRarId}!");
            }

            // After a successful unseal, the remaining failures are still raised. The caller
            // learns which stamps were skipped, while the successful ones stay unsealed.
            string message = GetEgaisMarkErrorMessage(missingExciseStamps, exciseStampsEmptyVolumes, exciseStampsUnequalFsRarIds, exciseStampsEmptyAlcCodes);

            if (!string.IsNullOrEmpty(message))
            {
                // The argument order here (missing, alc codes, volumes, fsRarId mismatches)
                // differs from the order in which the lists were declared, so it must match the
                // exception's constructor.
                throw new EgaisDataException(message, missingExciseStamps, exciseStampsEmptyAlcCodes, exciseStampsEmptyVolumes, exciseStampsUnequalFsRarIds, fsRarId);
            }
        }

        /// <summary>
        /// Beer variant, keyed by product id with a decimal volume. Unknown products are skipped,
        /// the known ones are unsealed, and then EgaisDataBeerException lists the skipped ones.
        /// </summary>
        private void AddEgaisMarkEventForBeer(IReadOnlyCollection<(Guid productId, decimal? volume)> egaisUnsealProductData,
          string fsRarId, DateTime openTime, IUser user, IRestaurantSection section)
        {
            if (plugin.ModuleId != 21059501)
            {
                throw new PermissionDeniedException("Current call is forbidden and not available to use!");
            }

            if (section == null)
            {
                section = ServiceFactory.Instance.Config.Group.Current.DefaultTable.GetSection();
            }

            // Splits the input into skipped items and ready unseal products without throwing on
            // lookup failures.
            var (missingEgaisUnsealProducts, egaisUnsealProducts) = GetEgaisUnsealProductsBeer(egaisUnsealProductData, fsRarId, openTime);

            if (egaisUnsealProducts.Any() && !Services.EgaisMarkUnsealService.Unseal(egaisUnsealProducts, user, section))
            {
                throw new UnexpectedInternalException($"Unexpected internal exception while adding egais event under fsRarId: {fsRarId}!");
            }

            // Thrown only after the rest have been unsealed, so a partial success is already
            // committed when this exception reaches the caller.
            if (missingEgaisUnsealProducts.Any())
            {
                throw new EgaisDataBeerException($"Entered products in egais not found!", missingEgaisUnsealProducts, fsRarId);
            }
        }

        /// <summary>
        /// Builds one COOKING write-off unseal product per excise stamp, taking the alc code from
        /// the stamp's mark info. If any stamp lacks an alc code, the whole call throws after the
        /// loop and returns nothing.
        /// </summary>
        internal List<IEgaisUnsealProduct> GetEgaisUnsealProducts(IReadOnlyCollection<(string exciseStamp, int? volume)> egaisUnsealProductData, string fsRarId, DateTime openTime)
        {
            var missingExciseStamps = new List<string>();
            var egaisUnsealProducts = new List<IEgaisUnsealProduct>();
            foreach (var egaisUnsealProduct in egaisUnsealProductData)
            {
                var egaisMarkInfo = ServiceFactory.Instance.EgaisProductsService.GetEgaisMarkInfo(egaisUnsealProduct.exciseStamp, fsRarId);
                // Entries with MarkCount 1 are treated as the registered state. More than one is
                // only logged, and the first of them is used.
                var egaisMarkInfoRegged = egaisMarkInfo.Where(m => m.MarkCount == 1).ToList();
                if (egaisMarkInfoRegged.Count > 1)
                {
                    Log.InfoFormat("For mark {0} registered {1} actual states.", egaisMarkInfoRegged.First().MarkSigned, egaisMarkInfoRegged.Count);
                }

                // When no entry has MarkCount 1, the first of all entries is used instead. First()
                // throws if the service returns no entries for the stamp.
                string alcCode = egaisMarkInfoRegged.Any() ? egaisMarkInfoRegged.First().AlcCode : egaisMarkInfo.First().AlcCode;

                if (string.IsNullOrEmpty(alcCode))
                {
                    Log.InfoFormat("AlcCode is not found under entered excise stamp: {0} and fsRarid: {1}.",
                        egaisUnsealProduct.exciseStamp,
                        fsRarId);
                    missingExciseStamps.Add(egaisUnsealProduct.exciseStamp);
                    continue;
                }

                // Only the alc code, stamp, write-off type, fsRarId, open time and the volume
                // (last argument) are set; the product and the remaining fields stay null.
                var product = new EgaisUnsealProduct(null, alcCode, egaisUnsealProduct.exciseStamp, null,
                    EgaisShopWriteoffType.COOKING,
                    fsRarId, null, openTime, egaisUnsealProduct.volume);
                egaisUnsealProducts.Add(product);
            }

            if (missingExciseStamps.Any())
            {
                // The missing stamps go in the second list position, the same slot the cocktail
                // method fills with stamps whose alc codes are empty.
                throw new EgaisDataException(
                    $"Entered excise stamps alc codes in egais mark not found!", null, missingExciseStamps, null, null, fsRarId);
            }

            return egaisUnsealProducts;
        }

        /// <summary>
        /// Unlike the stamp path, this returns skipped items instead of throwing. It creates SALES
        /// write-off products that carry the product entity and the volume.
        /// </summary>
        private (IReadOnlyCollection<(Guid productId, decimal? volume)> missingEgaisUnsealProducts, List<IEgaisUnsealProduct> egaisUnsealProducts) GetEgaisUnsealProductsBeer(IReadOnlyCollection<(Guid productId, decimal? volume)> egaisUnsealProductData, string fsRarId, DateTime openTime)
        {
            var missingEgaisUnsealProducts = new List<(Guid productId, decimal? volume)>();
            var egaisUnsealProducts = new List<IEgaisUnsealProduct>();
            // All products are loaded once, and each input item is then matched by Id in memory.
            var allProducts = Services.ServerEntities.GetAll<IProduct>();

            foreach (var egaisUnsealProduct in egaisUnsealProductData)
            {
                var product = allProducts.FirstOrDefault(p => p.Id == egaisUnsealProduct.productId);

                if (product == null)
                {
                    Log.InfoFormat("Rms product is not found under entered productId: {0}, volume {1} and fsRarid: {2}.",
                        egaisUnsealProduct.productId,
                        egaisUnsealProduct.volume,
                        fsRarId);
                    missingEgaisUnsealProducts.Add(egaisUnsealProduct);
                    continue;
                }

                // The alc codes are not used; only whether any exist decides if the product
                // qualifies.
                var alcCodeByProduct = ServiceFactory.Instance.EgaisProductsService.GetAlcCodesByProduct(egaisUnsealProduct.productId);
                if (!alcCodeByProduct.Any())
                {
                    Log.InfoFormat("AlcCode is not found under entered productId: {0}, volume {1} and fsRarid: {2}.",
                        egaisUnsealProduct.productId,
                        egaisUnsealProduct.volume,
                        fsRarId);
                    missingEgaisUnsealProducts.Add(egaisUnsealProduct);
                    continue;
                }
                // Here the volume goes in the seventh argument, while the stamp path passes its
                // volume as the last one.
                var unsealProduct = new EgaisUnsealProduct(product, null, null, null,
                    EgaisShopWriteoffType.SALES, fsRarId, egaisUnsealProduct.volume, openTime, null);
                egaisUnsealProducts.Add(unsealProduct);
            }

            return (missingEgaisUnsealProducts, egaisUnsealProducts);
        }

        /// <summary>
        /// Gets AlcoholMarking plugin nomenclature assortment
        /// </summary>
        private static IReadOnlyCollection<AlcoholMarkingProduct> GetAlcoholMarkingPluginNomenclature()
        {
            // Each nomenclature item needs both its raw and its sale product to be found on the
            // front. Items missing either are skipped and only counted, and the total is logged at
            // the end.
            var result = new List<AlcoholMarkingProduct>();
            int notFound = 0;
            Log.Info("Start call server method GetAlcoholMarkingPluginNomenclature.");
            var items = Services.AlcoholMarkingPluginService.GetNomenclature();
            Log.Info($"End call server method {nameof(GetAlcoholMarkingPluginNomenclature)}. Count got products: {items.Count}");
            foreach (var item in items)
            {
                var rawProduct = Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(item.RawProduct.Id);
                if (rawProduct == null)
                {
                    ++notFound;
                    continue;
                }
                var saleProduct = Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(item.SaleProduct.Id);
                if (saleProduct == null)
                {
                    ++notFound;
                    continue;
                }

                // NameOnTap prefers KitchenName and falls back to Name when that is empty.
                // ExpirationDate is null for a zero time and is otherwise given in milliseconds,
                // so two days gives 172800000. The Comment marks a raw product sold as itself,
                // identified by equal ids, apart from one sold within a named dish.
                result.Add(new AlcoholMarkingProduct
                {
                    RawProductId = item.RawProduct.Id,
                    RawProductSku = rawProduct.Num,
                    ProductType = item.AlcoholType._Value,
                    NameOnTap = string.IsNullOrEmpty(rawProduct.KitchenName) ? rawProduct.Name : rawProduct.KitchenName,
                    SaleItemId = item.SaleProduct.Id,
                    SaleItemSizeId = item.SaleProductSize?.Id,
                    LitresInPortion = item.LitersInPortion,
                    ExpirationDate = rawProduct.ExpirationTime == TimeSpan.Zero ? null : Convert.ToInt64(rawProduct.ExpirationTime.TotalMilliseconds),
                    Comment = item.RawProduct.Id == item.SaleProduct.Id ? "Sold as a product" : $"Dish: {saleProduct.Name}"
                });
            }
            Log.Info($"Result for plugin created. Count products not found in front: {notFound}.");
            return result;
        }

        private static IReadOnlyList<ITable> GetTables(bool currentGroupMode)
        {
            // In this mode the result is every non-deleted table from the server entities, not
            // limited to a group.
            if (!currentGroupMode)
                return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<ITable>();

            // Only non-deleted tables from the current group's restaurant sections are returned,
            // flattened across all of its sections.
            var tables = Services.Config.Group.Current.RestaurantSections.SelectMany(s => s.Tables.Where(t => !t.Deleted)).ToList();
            return tables;
        }
        #endregion
    }
}
