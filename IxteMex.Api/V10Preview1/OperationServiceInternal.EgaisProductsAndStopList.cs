/*
 * Validates excise stamps against EGAIS mark records, converts EGAIS product capacities into
 * package volumes, queues EGAIS mark sale statuses, and reads and edits the stop list for plugins.
 * Most methods check preconditions and then make a single call to a member of Services. These
 * checks cover the plugin module id, non-empty input, amounts, the CAN_EDIT_MENU permission and
 * whether a size applies to a product. Batch stop-list methods check every item before their one
 * service call, so a single bad item rejects the whole batch. Volume lookups go from alcohol code
 * to EGAIS product info, then to its capacity, then to the products bound to that code.
 */
extern alias IxteMexApiV10Preview1;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Editors;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Extensions;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.EgaisCommunication.Implementation.Common;
using Brarovo.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brarovo.Framework.Attributes.Data;
using ExciseStatus = IxteMexApiV10Preview1::IxteMex.Api.Data.Egais.ExciseStatus;
using ProductAndSize = IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductAndSize;
using ApiProduct = IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct;
using ApiProductSize = IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Egais

        /// <summary>
        /// Проверяет маркировку акцизных марок АЛ на маркереность
        /// </summary>
        /// <param name="exciseStamps">Список акцизных марок</param>
        /// <param name="fsRarId">Идентификатор организации в ФСРАР</param>
        private void ExistsEgaisMarkInfo(IReadOnlyCollection<string> exciseStamps, string fsRarId)
        {
            // Only the plugin whose module id equals this fixed value may call this method; any
            // other plugin gets PermissionDeniedException before the input is examined.
            if (plugin.ModuleId != 21059501)
            {
                throw new Exceptions.PermissionDeniedException("Current call is forbidden and not available to use!");
            }

            if (exciseStamps == null)
            {
                throw new EgaisDataException("Excise stamps can not be null!");
            }

            if (String.IsNullOrEmpty(fsRarId))
            {
                throw new EgaisDataException("FsRarId can not be null!");
            }

            // Four buckets of problem stamps. Each branch below ends in continue, so a stamp lands
            // in at most one bucket, tested in this order: held by another organisation, not
            // found, empty alcohol code, zero count.
            List<string> missingExciseStamps = new List<string>();
            List<string> exciseStampsEmptyVolumes = new List<string>();
            List<(string, string)> exciseStampsUnequalFsRarIds = new List<(string, string)>();
            List<string> exciseStampsEmptyAlcCodes = new List<string>();

            string errorMessage;

            // Distinct makes a repeated stamp queried and reported only once.
            foreach (string exciseStamp in exciseStamps.Distinct())
            {
                //получение информации по акцизной марке без учета fsRarId
                IReadOnlyList<IEgaisMarkInfo> egaisMarkInfos = Services.EgaisProductsService.GetEgaisMarkInfo(exciseStamp);
                //получение информации по акцизной марке c учетом fsRarId
                IReadOnlyList<IEgaisMarkInfo> fsrarEgaisMarkInfos = Services.EgaisProductsService.GetEgaisMarkInfo(exciseStamp, fsRarId);

                // The stamp is known for some organisation but not for fsRarId. Every record's
                // organisation is stored next to the stamp, so the exception can show which
                // organisations hold it.
                if (egaisMarkInfos.Any() && !fsrarEgaisMarkInfos.Any())
                {
                    exciseStampsUnequalFsRarIds.AddRange(egaisMarkInfos.Select(x => (exciseStamp, x.FsRarIdOrganization)));
                    continue;
                }

                // When fsRarId records are empty here, the unfiltered lookup was empty too,
                // because otherwise the previous branch took the stamp; so the stamp is unknown
                // everywhere.
                if (!fsrarEgaisMarkInfos.Any())
                {
                    missingExciseStamps.Add(exciseStamp);
                    continue;
                }

                // A single record without an alcohol code flags the stamp, even if its other
                // records have one.
                if (fsrarEgaisMarkInfos.Any(x => String.IsNullOrEmpty(x.AlcCode)))
                {
                    exciseStampsEmptyAlcCodes.Add(exciseStamp);
                    continue;
                }

                // Reached only after every record has an alcohol code; any record with MarkCount
                // of zero marks the stamp as having an empty volume.
                if (fsrarEgaisMarkInfos.Any(x => x.MarkCount == 0))
                {
                    exciseStampsEmptyVolumes.Add(exciseStamp);
                    continue;
                }
            }

            // The message is empty exactly when all four lists are empty, and a non-empty message
            // is the only trigger for the exception.
            errorMessage = GetEgaisMarkErrorMessage(missingExciseStamps, exciseStampsEmptyVolumes, exciseStampsUnequalFsRarIds, exciseStampsEmptyAlcCodes);

            if (!String.IsNullOrEmpty(errorMessage))
            {
                // The lists travel with the exception, so callers receive per-stamp detail and not
                // only the summary text.
                throw new EgaisDataException(errorMessage.ToString(), missingExciseStamps, exciseStampsEmptyAlcCodes, exciseStampsEmptyVolumes, exciseStampsUnequalFsRarIds, fsRarId);
            }
        }

        /// <summary>
        /// Joins the categories that have entries into one sentence, in the fixed order: not found,
        /// alcCodes, volumes, fsrarId. The first category present carries the "Excise stamps"
        /// prefix, and later ones are appended after a comma. For example, missing plus unequal
        /// stamps give "Excise stamps not found, unequal fsrarId in egais mark info!". It returns
        /// an empty string when no list has entries.
        /// </summary>
        private string GetEgaisMarkErrorMessage(List<string> missingExciseStamps, List<string> exciseStampsEmptyVolumes, List<(string, string)> exciseStampsUnequalFsRarIds, List<string> exciseStampsEmptyAlcCodes)
        {
            StringBuilder errorMessage = new StringBuilder();

            if (missingExciseStamps.Any())
            {
                errorMessage.Append("Excise stamps not found");
            }

            if (exciseStampsEmptyAlcCodes.Any())
            {
                if (errorMessage.Length == 0)
                    errorMessage.Append("Excise stamps empty alcCodes");
                else
                    errorMessage.Append(", empty alcCodes");
            }

            if (exciseStampsEmptyVolumes.Any())
            {
                if (errorMessage.Length == 0)
                    errorMessage.Append("Excise stamps empty volumes");
                else
                    errorMessage.Append(", empty volumes");
            }

            if (exciseStampsUnequalFsRarIds.Any())
            {
                if (errorMessage.Length == 0)
                    errorMessage.Append("Excise stamps unequal fsrarId");
                else
                    errorMessage.Append(", unequal fsrarId");
            }

            // The suffix is added only when something was written, so the no-error result stays an
            // empty string.
            if (errorMessage.Length > 0)
            {
                errorMessage.Append(" in egais mark info!");
            }

            return errorMessage.ToString();
        }

        #endregion Egais

        #region MainCash

        private bool IsMainCashConnected()
        {
            // True when the link to the main cash is up, or when this instance is itself the main
            // cash.
            return Services.MainCash.IsConnected || Services.MainCash.IsMainCash;
        }

        private bool IsMainCashPresent()
        {
            return Services.MainCash.IsMainCashPresent;
        }

        #endregion MainCash

        #region EgaisPackageVolumes

        /// <summary>
        /// Returns one volume for each alcohol code bound to the product, skipping codes with no
        /// product info or no positive capacity. Capacity is multiplied by 1000 and truncated to
        /// int, so 0.75 gives 750 and 0.3333 gives 333. Equal volumes from different codes are all
        /// kept.
        /// </summary>
        private IReadOnlyCollection<int> GetEgaisProductPackageVolumes(Guid productId)
        {
            var alcCodes = Services.EgaisProductsService.GetAlcCodesByProduct(productId);

            var egaisProducts = alcCodes
                .Select(GetEgaisProductByAlcCode)
                .Where(x => x?.Capacity > 0);

            return egaisProducts
                .Select(egaisProduct => (int)((egaisProduct.Capacity ?? 0) * 1000))
                .ToList();
        }

        /// <summary>
        /// Resolves a stamp to (product id, volume) pairs. It uses the organisation's mark records
        /// when there are any; otherwise it uses the alcohol code read from the stamp text by
        /// BarcodePdf417.
        /// </summary>
        private IReadOnlyCollection<(Guid productId, int packageVolume)> GetEgaisProductPackageVolumes(string exciseStamp, String fsRarId)
        {
            List<(Guid, int)> egaisProductPackageVolumes = new List<(Guid, int)>();
            var egaisMarkInfos = Services.EgaisProductsService.GetEgaisMarkInfo(exciseStamp, fsRarId);

            if (egaisMarkInfos.Any())
            {
                foreach (var egaisMarkInfo in egaisMarkInfos)
                {
                    egaisProductPackageVolumes.AddRange(GetEgaisProductInfos(egaisMarkInfo.AlcCode));
                }
            }
            else
            {
                // A null or empty code from the stamp adds nothing, since GetEgaisProductByAlcCode
                // returns null for it.
                egaisProductPackageVolumes.AddRange(GetEgaisProductInfos(BarcodePdf417.TryGetEgaisAlcCode(exciseStamp)));
            }

            return egaisProductPackageVolumes;
        }

        /// <summary>
        /// Returns one pair per product bound to the alcohol code, all with the same volume. The
        /// list is empty for an unknown code, a missing or zero capacity, or a code with no bound
        /// products.
        /// </summary>
        private List<(Guid, int)> GetEgaisProductInfos(String alcCode)
        {
            List<(Guid, int)> egaisProductPackageVolumes = new List<(Guid, int)>();
            var egaisProduct = GetEgaisProductByAlcCode(alcCode);

            if (egaisProduct == null)
            {
                return egaisProductPackageVolumes;
            }

            if (!egaisProduct.Capacity.HasValue || egaisProduct.Capacity.Value == decimal.Zero)
            {
                return egaisProductPackageVolumes;
            }

            // The products are looked up by the code stored in the product info, not by the
            // argument.
            var products = Services.EgaisProductsService.GetProductsByAlcCode(egaisProduct.AlcCode);

            if (!products.Any())
            {
                return egaisProductPackageVolumes;
            }

            foreach (Guid productId in products.Select(x => x.Id))
            {
                // Capacity is non-null at this point; for example, 0.5 becomes 500.
                egaisProductPackageVolumes.Add((productId, (int)((egaisProduct.Capacity ?? 0) * 1000)));
            }

            return egaisProductPackageVolumes;
        }
        
        private IEgaisProductInfo GetEgaisProductByAlcCode(String alcCode)
        {
            // A null or empty code short-circuits to null without calling the service, and callers
            // treat null as "no product".
            return String.IsNullOrEmpty(alcCode) ?
                null :
                Services.EgaisProductsService.GetEgaisProductsInfo(alcCode);
        }

        #endregion EgaisPackageVolumes

        #region EgaisMarkSale

        private void AddEgaisMarkStatusIntoQueue(IReadOnlyList<(String, String, ExciseStatus, DateTime)> data)
        {
            // Guarded by the same fixed module id check as the stamp validation.
            if (plugin.ModuleId != 21059501)
            {
                throw new Exceptions.PermissionDeniedException("Current call is forbidden and not available to use!");
            }

            // Rejects an empty batch, or any entry whose first or second string is null or empty
            // or whose DateTime is default, so one bad entry rejects all. The status element is
            // not checked here.
            if (!data.Any() || data.Any(x => String.IsNullOrEmpty(x.Item1) || String.IsNullOrEmpty(x.Item2) || x.Item4 == default))
            {
                throw new ArgumentException("Egais mark status data can not be null or empty!");
            }

            // Each API status is converted to the cash-server enum with FromApi, and the other
            // fields and the order are kept.
            List<(String, String, Brarovo.CashServer.Services.Egais.ExciseStatus, DateTime)> egaisSignStatuses = data
                .Select(x => (x.Item1, x.Item2, x.Item3.FromApi(), x.Item4))
                .ToList();

            Services.EgaisMarkSaleService.AddEgaisMarkStatusIntoQueue(egaisSignStatuses);
        }

        #endregion EgaisMarkSale

        /// <summary>
        /// Keys each stop-list entry by the API product and size, with a null size when the entry
        /// has none. The value pairs the remaining amount with the date of the last operation,
        /// which is null when there is no operation info.
        /// </summary>
        private static Dictionary<ProductAndSize, (decimal, DateTime?)> GetStopListProductsRemainingAmounts()
        {
            var projector = new Projector();

            return Services.StopList.GetStopList().ToDictionary(
                x => new ProductAndSize(
                    projector.CreateFrom(x.Key.Product),
                    x.Key.ProductSize == null ? null : projector.CreateFrom(x.Key.ProductSize)),
                x => (x.Value.Amount, x.Value.OperationInfo?.Date));
        }

        private static bool IsStopListProductSellingRestricted(
            IProduct product,
            IProductSize productSize)
        {
            // Asks whether selling a single unit (amount 1) is blocked by the stop list.
            return Services.StopList.IsInStopList(product, productSize, 1);
        }

        private static void ClearStopList(IUser user)
        {
            // The permission check comes before logging and clearing, so a user without
            // CAN_EDIT_MENU causes neither a log entry nor a change.
            EditSessionWriter.CheckPermission(user, "clear stop list", Permission.CAN_EDIT_MENU);
            Log.Info($"Clearing stop list via Plugin API. User: '{user.Name}' ({user.Id})");
            Services.StopList.ClearStopList(true);
        }

        private static void RemoveProductFromStopList(
            IUser user,
            IProduct product,
            IProductSize productSize)
        {
            EditSessionWriter.CheckPermission(user, "remove product from stop list", Permission.CAN_EDIT_MENU);
            Log.Info($"Removing product from stop list via Plugin API. User: '{user.Name}' ({user.Id})");
            Services.StopList.RemoveProductFromStopList(product, productSize, true);
        }

        private void RemoveProductsFromStopList(
            IUser user,
            IReadOnlyList<(ApiProduct Product, ApiProductSize ProductSize)> productsWithSizes)
        {
            // An empty batch is rejected before the permission check, so an empty call fails with
            // ArgumentException whoever the user is.
            if (productsWithSizes.IsEmpty())
            {
                throw new ArgumentException($"{nameof(productsWithSizes)} cannot be empty.");
            }

            EditSessionWriter.CheckPermission(user, "remove products from stop list", Permission.CAN_EDIT_MENU);

            // API objects are turned into their internal sources, and a null size stays null.
            var productsFromStopList = productsWithSizes
                .Select(pws => (GetProductSource(pws.Product), pws.ProductSize != null ? GetProductSizeSource(pws.ProductSize) : null))
                .ToList();

            Log.Info($"Removing {productsFromStopList.Count} product(s) from stop list via Plugin API. User: '{user.Name}' ({user.Id})");
            Services.StopList.RemoveProductsFromStopList(productsFromStopList);
        }

        private static void SetStopListProductRemainingAmount(
            IUser user,
            IProduct product,
            IProductSize productSize,
            decimal amount)
        {
            // The amount is validated first, then the permission, then whether the size applies,
            // all before anything is written.
            EditSessionWriter.CheckProductAmount(amount);
            EditSessionWriter.CheckPermission(user, "set stop list product remaining amount", Permission.CAN_EDIT_MENU);

            if (!IsProductSizeInStopListApplicable(product, productSize))
            {
                throw new ArgumentException($"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");
            }

            Services.StopList.SetProductAmount(product, amount, user, productSize);
        }

        private void SetStopListProductsRemainingAmounts(
            IUser user,
            IReadOnlyList<(ApiProduct Product, ApiProductSize ProductSize, decimal Amount)>
                stopListItems)
        {
            if (stopListItems.IsEmpty())
            {
                throw new ArgumentException($"{nameof(stopListItems)} cannot be empty.");
            }

            EditSessionWriter.CheckPermission(
                user,
                "set stop list products remaining amounts",
                Permission.CAN_EDIT_MENU);

            // Every amount is checked before any conversion, so one invalid amount rejects the
            // batch.
            foreach (var (_, _, amount) in stopListItems)
            {
                EditSessionWriter.CheckProductAmount(amount);
            }

            var products = stopListItems
                .Select(psa => (
                    GetProductSource(psa.Product),
                    psa.ProductSize != null ? GetProductSizeSource(psa.ProductSize) : null,
                    psa.Amount))
                .ToList();

            // Every item is checked for size applicability before the single SetProductsAmounts
            // call, so a mismatch anywhere leaves the stop list untouched.
            foreach (var (product, productSize, _) in products)
            {
                if (!IsProductSizeInStopListApplicable(product, productSize))
                    throw new ArgumentException($"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");
            }

            Services.StopList.SetProductsAmounts(products, user);
        }

        private static void AddProductToStopList(
            IUser user,
            IProduct product,
            IProductSize productSize)
        {
            EditSessionWriter.CheckPermission(user, "add product to stop list", Permission.CAN_EDIT_MENU);

            if (!IsProductSizeInStopListApplicable(product, productSize))
            {
                throw new ArgumentException($"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");
            }

            // Adding a product to the stop list means setting its remaining amount to zero.
            Services.StopList.SetProductAmount(product, decimal.Zero, user, productSize);
        }

        private void AddProductsToStopList(
            IUser user,
            IReadOnlyList<(ApiProduct Product, ApiProductSize ProductSize)> stopListItems)
        {
            if (stopListItems.IsEmpty())
            {
                throw new ArgumentException($"{nameof(stopListItems)} cannot be empty.");
            }

            EditSessionWriter.CheckPermission(user, "add products to stop list", Permission.CAN_EDIT_MENU);

            // Each item gets a zero amount, matching the single-item add.
            var productsToAdd = stopListItems
                .Select(psa => (
                    GetProductSource(psa.Product),
                    psa.ProductSize != null ? GetProductSizeSource(psa.ProductSize) : null,
                    decimal.Zero))
                .ToList();

            foreach (var (product, productSize, _) in productsToAdd)
            {
                if (!IsProductSizeInStopListApplicable(product, productSize))
                    throw new ArgumentException($"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");
            }

            Services.StopList.SetProductsAmounts(productsToAdd, user);
        }

        /// <summary>
        /// A null size always passes. With a scale present, the first branch returns true; without
        /// one, null == null is also true. A given size passes only when its Scale equals the
        /// product's scale, so a size on a product with no scale passes only if that size's Scale
        /// is null. A null product throws ArgumentNullException.
        /// </summary>
        private static bool IsProductSizeInStopListApplicable(
            IProduct product,
            IProductSize productSize)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            // The scale is fetched from the product service on every call, including once per item
            // in batch checks.
            var productScale = Services.Products.GetProductScale(product);

            if (productSize == null && productScale != null)
            {
                return true;
            }

            return productSize?.Scale == productScale;
        }
    }
}
