/*
 * Collects kitchen-order, external-notification and Egais alcohol-mark operations for the service;
 * most of them read shared static Services and ServiceFactory state, and the Egais mark methods
 * also check the instance field plugin. For cocktails, AddEgaisMarkEventForCocktailsVolume runs
 * ExistsEgaisMarkInfo first and catches its EgaisDataException to learn which excise stamps are
 * bad. It then builds unseal items for the remaining stamps through GetEgaisUnsealProducts, sends
 * them to EgaisMarkUnsealService, and only afterwards rethrows the collected problems. The beer
 * path works the same way: GetEgaisUnsealProductsBeer splits product ids into found and not found,
 * the found ones are unsealed, and the rest are reported in one exception.
 */
extern alias IxteMexApiV9;
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Resources;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.CrossPlatform.Utils;
using IxteMex.Api.Attributes;
using IxteMex.Api.Common;
using IxteMexApiV9::IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Delivery;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Menu;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Settings;
using IxteMex.Api.Data.Terminals;
using IxteMexApiV9::IxteMex.Api.Data.View;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Data.Kitchen;
using IxteMex.Api.V9.Data.Orders;
using IxteMex.Api.V9.Data.Payments;
using IxteMex.Api.V9.Editors;
using Brarovo.Localization;
using DataTransferObjects = IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.V9;
#endregion

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Kitchen
        /// <summary>
        /// A single Projector converts every kitchen order. When includeExternalData is true, each
        /// projected order also gets a new dictionary of ExternalDataItem values built from the
        /// source entry's Data and IsPublic, so the result holds no source item objects.
        /// </summary>
        private static IReadOnlyCollection<IKitchenOrder> GetKitchenOrders(bool includeExternalData)
        {
            var projector = new Projector();
            // ToList materializes the projection, so callers get a snapshot and not a query that
            // is run again on each enumeration.
            if (!includeExternalData) return Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>().Select(k => projector.CreateFrom(k)).ToList();
            return Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>().Select(k =>
            {
                var kitchenOrder = projector.CreateFrom(k);
                (kitchenOrder as KitchenOrder).ExternalData = k.ExternalData.ToDictionary(
                    kvp => kvp.Key,
                    kvp => new IxteMexApiV9::IxteMex.Api.Data.Common.ExternalDataItem(kvp.Value.Data, kvp.Value.IsPublic));

                return kitchenOrder;
            }).ToList();
        }

        /// <summary>
        /// Returns null when the order is null, when no base order entity has the order's Id, or
        /// when no kitchen order points at that base order; otherwise it returns the first kitchen
        /// order whose BaseOrderId matches.
        /// </summary>
        private static Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder TryGetKitchenOrderByOrder(IOrder order)
        {
            if (order == null) return null;
            var baseOrder = Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id);
            if (baseOrder != null) return Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(k => k.BaseOrderId == baseOrder.Id).FirstOrDefault();
            return null;
        }
        #endregion

        #region External notifications
        /// <summary>
        /// The name is checked against a limit of 256 before the subscription is requested, and the
        /// returned observable is tied to this instance's plugin.
        /// </summary>
        private IObservable<string> GetExternalNotificationSubscription(string subscriptionName)
        {
            EditSessionWriter.PrecheckStringPropertyConstraints(subscriptionName, "subscriptionName", true, 256);
            return ServiceProviderFactory.ExternalNotifications
                                   .GetExternalNotificationSubscription(subscriptionName, plugin);
        }

        /// <summary>
        /// Unlike the subscription method this one is static and passes no plugin; the name is
        /// limited to 256 characters and the payload to 32000, and the call is forwarded with false
        /// as the final argument.
        /// </summary>
        private static void InvokeExternalNotification(string subscriptionName, string notificationData, string callId)
        {
            EditSessionWriter.PrecheckStringPropertyConstraints(subscriptionName, "subscriptionName", true, 256);
            EditSessionWriter.PrecheckStringPropertyConstraints(notificationData, "notificationData", true, 32000);
            ServiceProviderFactory.ExternalNotifications.InvokeExternalNotification(subscriptionName,
                                                                              notificationData, callId, false);
        }
        #endregion
        #region Egais

        private void AddEventToProcessProductDatasIntoClosed(IReadOnlyList<(Guid productId, int? sizeScaleFactor, string fsRarId, string markCode, decimal volume)> productDatas,
            string fsRarId, DateTime date, Brarovo.CashServer.Services.Data.IUser user, string cashRegisterNumber, string shift, string chequeNumber)
        {
            // Only the plugin whose ModuleId equals this fixed value may call; any other caller
            // gets PermissionDeniedException before any Egais service is touched.
            if (plugin.ModuleId != 21059501)
                throw new PermissionDeniedException("Current call is forbidden and not available to use!", null, null);

            // Every product tuple is passed on in one call with status NEW, together with the
            // cheque context (register, shift, cheque number).
            Services.EgaisMarkSaleService.AddEgaisSaleEventItems(productDatas, fsRarId, date, Brarovo.Data.EgaisSaleEventStatus.NEW, user, cashRegisterNumber, shift, chequeNumber);
        }

        /// <summary>
        /// Works on partial success: stamps that pass validation are unsealed even when others are
        /// rejected, and the rejection is thrown only after the unseal has succeeded.
        /// </summary>
        private void AddEgaisMarkEventForCocktailsVolume(IReadOnlyCollection<(string egaisUnsealProduct, int? sizeScaleFactor)> egaisUnsealProductData,
            string fsRarId, DateTime openTime, Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.IRestaurantSection section)
        {
            if (plugin.ModuleId != 21059501)
                throw new PermissionDeniedException("Current call is forbidden and not available to use!", null, null);

            // A null section falls back to the section of the current group's default table.
            section = section ?? Brarovo.CashServer.Services.ServiceFactory.Instance.Config.Group.Current.DefaultTable.GetSection();
            var missingExciseStamps = new List<string>();
            var exciseStampsEmptyVolumes = new List<string>();
            var exciseStampsUnequalFsRarIds = new List<(string exciseStamp, string organizationFsRarId)>();
            var exciseStampsEmptyAlcCodes = new List<string>();
            // ExistsEgaisMarkInfo reports problems only by throwing, so the catch turns its
            // exception into the four exclusion lists; when it returns normally all four lists
            // stay empty.
            try
            {
                ExistsEgaisMarkInfo(egaisUnsealProductData.Select(x => x.egaisUnsealProduct).ToList(), fsRarId);
            }
            catch (EgaisDataException ex)
            {
                Log.Error(ex.Message, ex);
                missingExciseStamps = ex.ExciseStamps.ToList();
                exciseStampsEmptyVolumes = ex.ExciseStampsEmptyVolumes.ToList();
                exciseStampsUnequalFsRarIds = ex.ExciseStampsUnequalFsrarIds.ToList();
                exciseStampsEmptyAlcCodes = ex.ExciseStampsAlcCodes.ToList();
            }

            // Keeps only stamps that appear in no problem list. Example: for stamps A, B and C
            // where B is missing and C has an empty alc code, only A goes on to be unsealed.
            var notFoundFiltered = egaisUnsealProductData.Where(x =>
                !missingExciseStamps.Contains(x.egaisUnsealProduct) &&
                !exciseStampsEmptyVolumes.Contains(x.egaisUnsealProduct) &&
                !exciseStampsUnequalFsRarIds.Any(y => y.exciseStamp == x.egaisUnsealProduct) &&
                !exciseStampsEmptyAlcCodes.Contains(x.egaisUnsealProduct)
            ).ToList();

            // Unseal runs only when at least one stamp is left. A false result raises
            // UnexpectedInternalException, which replaces the validation error collected above;
            // GetEgaisUnsealProducts can also throw its own EgaisDataException here.
            if (notFoundFiltered.Any() && !Services.EgaisMarkUnsealService.Unseal(
                GetEgaisUnsealProducts(notFoundFiltered, fsRarId, openTime), user, section))
            {
                throw new UnexpectedInternalException($"Unexpected internal exception while adding egais event under fsRarId: {fsRarId}!");
            }

            // The message is built from the same lists the catch filled. A non-empty message means
            // some stamps were skipped, so the caller receives all four lists after the valid
            // stamps have already been unsealed.
            var message = GetEgaisMarkErrorMessage(
                missingExciseStamps, exciseStampsEmptyVolumes,
                exciseStampsUnequalFsRarIds, exciseStampsEmptyAlcCodes);

            if (!string.IsNullOrEmpty(message))
            {
                throw new EgaisDataException(
                    message, missingExciseStamps,
                    exciseStampsEmptyAlcCodes,
                    exciseStampsEmptyVolumes,
                    exciseStampsUnequalFsRarIds, fsRarId);
            }
        }

        /// <summary>
        /// Beer items are identified by product id with an optional volume portion and not by
        /// excise stamp. Found items are unsealed first, and unknown ones are then reported through
        /// EgaisDataBeerException together with the fsRarId.
        /// </summary>
        private void AddEgaisMarkEventForBeer(IReadOnlyCollection<(Guid egaisUnsealProduct, decimal? volumePortion)> egaisUnsealProductData,
            string fsRarId, DateTime openTime, Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.IRestaurantSection section)
        {
            if (plugin.ModuleId != 21059501)
                throw new PermissionDeniedException("Current call is forbidden and not available to use!", null, null);

            section = section ?? Brarovo.CashServer.Services.ServiceFactory.Instance.Config.Group.Current.DefaultTable.GetSection();
            var (notFound, found) = GetEgaisUnsealProductsBeer(egaisUnsealProductData, fsRarId, openTime);
            if (found.Any() && !Services.EgaisMarkUnsealService.Unseal(found, user, section))
            {
                throw new UnexpectedInternalException($"Unexpected internal exception while adding egais event under fsRarId: {fsRarId}!");
            }

            if (notFound.Any())
            {
                throw new EgaisDataBeerException("Entered products in egais not found!", notFound, fsRarId);
            }
        }

        /// <summary>
        /// For each stamp, the alc code is taken from the first entry with MarkCount 1 when one
        /// exists, and otherwise from the first entry of any state. First throws on an empty lookup
        /// result, so callers must pass stamps already confirmed to exist for this fsRarId, as the
        /// cocktail path does.
        /// </summary>
        internal List<Brarovo.CashServer.Services.Data.IEgaisUnsealProduct> GetEgaisUnsealProducts(IReadOnlyCollection<(string egaisUnsealProduct, int? sizeScaleFactor)> egaisUnsealProductData,
            string fsRarId, DateTime openTime)
        {
            var notFound = new List<string>();
            var found = new List<Brarovo.CashServer.Services.Data.IEgaisUnsealProduct>();
            foreach (var productData in egaisUnsealProductData)
            {
                var egaisUnsealMarkList = Brarovo.CashServer.Services.ServiceFactory.Instance.EgaisProductsService.GetEgaisMarkInfo(productData.egaisUnsealProduct, fsRarId);
                var egaisMarkActualState = egaisUnsealMarkList.Where(m => m.MarkCount == 1).ToList();
                if (egaisMarkActualState.Count > 1)
                {
                    // Several entries with MarkCount 1 for one stamp are only logged; the first
                    // one still supplies the alc code.
                    Log.InfoFormat("For mark {0} registered {1} actual states.", egaisMarkActualState.First().MarkSigned, egaisMarkActualState.Count);
                }
                var alcCode = egaisMarkActualState.Any() ? egaisMarkActualState.First().AlcCode : egaisUnsealMarkList.First().AlcCode;
                if (string.IsNullOrEmpty(alcCode))
                {
                    Log.InfoFormat("AlcCode is not found under entered excise stamp: {0} and fsRarid: {1}.", productData.egaisUnsealProduct, fsRarId);
                    notFound.Add(productData.egaisUnsealProduct);
                }
                else
                {
                    // Builds a COOKING write-off item from the alc code, the stamp, the fsRarId,
                    // the open time and the size scale factor, with no product attached.
                    var egaisUnsealProductWithId = new Brarovo.CashServer.Services.Data.EgaisUnsealProduct(null, alcCode, productData.egaisUnsealProduct,
                        null, Brarovo.Data.EgaisShopWriteoffType.COOKING, fsRarId, null, openTime, productData.sizeScaleFactor);
                    found.Add(egaisUnsealProductWithId);
                }
            }

            // All or nothing: if any stamp lacks an alc code, no items are returned and the
            // exception lists every such stamp, even when others were resolved.
            if (notFound.Any())
            {
                throw new EgaisDataException("Entered excise stamps alc codes in egais mark not found!", null, notFound, null, null, fsRarId);
            }

            return found;
        }

        /// <summary>
        /// Never throws for unknown data. Each id goes to notFound when no product has that Id or
        /// when the product has no alc codes; otherwise it becomes a SALES write-off item carrying
        /// the product and its volume portion.
        /// </summary>
        private (IReadOnlyCollection<(Guid, decimal?)> notFound, List<Brarovo.CashServer.Services.Data.IEgaisUnsealProduct> found) GetEgaisUnsealProductsBeer(
            IReadOnlyCollection<(Guid egaisUnsealProduct, decimal? volumePortion)> egaisUnsealProductData, string fsRarId, DateTime openTime)
        {
            var notFound = new List<(Guid, decimal?)>();
            var found = new List<Brarovo.CashServer.Services.Data.IEgaisUnsealProduct>();
            // The product list is loaded once before the loop, so each id is matched by an
            // in-memory scan.
            var products = Services.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IProduct>();
            foreach (var egaisUnsealProduct in egaisUnsealProductData)
            {
                var product = products.FirstOrDefault(p => p.Id == egaisUnsealProduct.egaisUnsealProduct);
                if (product == null)
                {
                    Log.InfoFormat("Rms product is not found under entered productId: {0}, volume {1} and fsRarid: {2}.", egaisUnsealProduct.egaisUnsealProduct,
                        egaisUnsealProduct.volumePortion, fsRarId);
                    notFound.Add(egaisUnsealProduct);
                }
                else if (Brarovo.CashServer.Services.ServiceFactory.Instance.EgaisProductsService.GetAlcCodesByProduct(egaisUnsealProduct.egaisUnsealProduct).Any() == false)
                {
                    Log.InfoFormat("AlcCode is not found under entered productId: {0}, volume {1} and fsRarid: {2}.", egaisUnsealProduct.egaisUnsealProduct,
                        egaisUnsealProduct.volumePortion, fsRarId);
                    notFound.Add(egaisUnsealProduct);
                }
                else
                {
                    var egaisUnsealProductWithId = new Brarovo.CashServer.Services.Data.EgaisUnsealProduct(product, null, null,
                        null, Brarovo.Data.EgaisShopWriteoffType.SALES, fsRarId, egaisUnsealProduct.volumePortion, openTime, null);
                    found.Add(egaisUnsealProductWithId);
                }
            }

            return (notFound, found);
        }

        /// <summary>
        /// Maps each nomenclature entry to a DTO only when both its raw product and its sale
        /// product exist in ServerEntities. Entries that fail either check are skipped and counted,
        /// and the count is logged.
        /// </summary>
        private static IReadOnlyCollection<DataTransferObjects.AlcoholMarkingProduct> GetAlcoholMarkingPluginNomenclature()
        {
            var result = new List<DataTransferObjects.AlcoholMarkingProduct>();
            var count = 0;
            Log.Info("Start call server method GetAlcoholMarkingPluginNomenclature.");
            var products = Services.AlcoholMarkingPluginService.GetNomenclature();
            Log.Info($"End call server method {nameof(GetAlcoholMarkingPluginNomenclature)}. Count got products: {products.Count}");
            foreach (var product in products)
            {
                var rawProductInFront = Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(product.RawProduct.Id);
                if (rawProductInFront == null)
                {
                    count++;
                    continue;
                }

                var saleProductInFront = Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(product.SaleProduct.Id);
                if (saleProductInFront == null)
                {
                    count++;
                    continue;
                }

                result.Add(new DataTransferObjects.AlcoholMarkingProduct
                {
                    RawProductId = product.RawProduct.Id,
                    RawProductSku = rawProductInFront.Num,
                    ProductType = product.AlcoholType._Value,
                    NameOnTap = string.IsNullOrEmpty(rawProductInFront.KitchenName) ? rawProductInFront.Name : rawProductInFront.KitchenName,
                    SaleItemId = product.SaleProduct.Id,
                    SaleItemSizeId = product.SaleProductSize?.Id,
                    LitresInPortion = product.LitersInPortion,
                    ExpirationDate = rawProductInFront.ExpirationTime == TimeSpan.Zero
                        ? null : Convert.ToInt64(rawProductInFront.ExpirationTime.TotalMilliseconds),
                    Comment = product.RawProduct.Id == product.SaleProduct.Id
                        ? $"Sold as a product"
                        : $"Dish: {saleProductInFront.Name}",
                });
            }
            Log.Info($"Result for plugin created. Count products not found in front: {count}.");
            return result;
        }

        /// <summary>
        /// False returns every non-deleted table on the server; true returns only non-deleted
        /// tables from the current group's restaurant sections.
        /// </summary>
        private static IReadOnlyList<Brarovo.CashServer.Services.Data.ITable> GetTables(bool currentGroupMode)
        {
            if (!currentGroupMode)
                return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITable>();

            var groupTables = Services.Config.Group.Current.RestaurantSections
                    .SelectMany(s => s.Tables.Where(t => !t.Deleted)).ToList();
            return groupTables;
        }

        /// <summary>
        /// Puts each distinct stamp into at most one problem list, checked in this order: the stamp
        /// exists only under another organization, it is not found at all, an entry has an empty
        /// alc code, or an entry has MarkCount 0. All problems are gathered and thrown together in
        /// one exception.
        /// </summary>
        private void ExistsEgaisMarkInfo(IReadOnlyCollection<string> exciseStamps, string fsRarId)
        {
            if (plugin.ModuleId != 21059501)
                throw new PermissionDeniedException("Current call is forbidden and not available to use!", null, null);

            // These two precondition failures throw an exception that carries no stamp lists.
            if (exciseStamps == null)
                throw new EgaisDataException("Excise stamps can not be null!");
            if (string.IsNullOrEmpty(fsRarId))
                throw new EgaisDataException("FsRarId can not be null!");

            var exciseStampsNotFoundEgaisProducts = new List<string>();
            var exciseStampsEmptyVolumes = new List<string>();
            var exciseStampsUnequalFsRarIds = new List<(string exciseStamp, string organizationFsRarId)>();
            var exciseStampsEmptyAlcCodes = new List<string>();
            // Distinct means a duplicated stamp is checked and reported only once.
            foreach (var exciseStamp in exciseStamps.Distinct())
            {
                // The first lookup searches every organization and the second only this fsRarId. A
                // stamp found only in the first is recorded once for each matching entry, paired
                // with that entry's organization fsRarId.
                var egaisProductsWithCurrentExciseStamp = Services.EgaisProductsService.GetEgaisMarkInfo(exciseStamp);
                var egaisProducts = Services.EgaisProductsService.GetEgaisMarkInfo(exciseStamp, fsRarId);
                if (egaisProductsWithCurrentExciseStamp.Any() && !egaisProducts.Any())
                {
                    exciseStampsUnequalFsRarIds.AddRange(egaisProductsWithCurrentExciseStamp.Select(x => (exciseStamp, x.FsRarIdOrganization)));
                    continue;
                }

                if (!egaisProducts.Any())
                {
                    exciseStampsNotFoundEgaisProducts.Add(exciseStamp);
                    continue;
                }

                if (egaisProducts.Any(x => string.IsNullOrEmpty(x.AlcCode)))
                {
                    exciseStampsEmptyAlcCodes.Add(exciseStamp);
                    continue;
                }

                // A zero MarkCount is the last check, so a stamp lands here only when it exists
                // for this fsRarId and all its entries have alc codes.
                if (egaisProducts.Any(x => x.MarkCount == 0))
                    exciseStampsEmptyVolumes.Add(exciseStamp);
            }

            var message = GetEgaisMarkErrorMessage(
                exciseStampsNotFoundEgaisProducts, exciseStampsEmptyVolumes,
                exciseStampsUnequalFsRarIds, exciseStampsEmptyAlcCodes);

            if (!string.IsNullOrEmpty(message))
            {
                throw new EgaisDataException(
                    message.ToString(), exciseStampsNotFoundEgaisProducts,
                    exciseStampsEmptyAlcCodes, exciseStampsEmptyVolumes,
                    exciseStampsUnequalFsRarIds, fsRarId);
            }
        }

        #endregion Egais
    }
}
