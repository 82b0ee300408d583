/*
 * Holds the plugin operations for EGAIS excise-stamp checks, package volumes and mark-status
 * queueing, assembly charts and their images, and stop-list reading and editing. Each operation
 * validates its input, applies a gate (the plugin's module id, a license module, or the
 * CAN_EDIT_MENU permission for the user), and then delegates to the shared Services or
 * ServiceClientFactory. Volume lookups follow the chain excise stamp, mark info, alc code, EGAIS
 * product info, linked products, and turn capacity into an int scaled by 1000. Stop-list edits
 * validate the whole batch before making a single bulk service call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Text;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Egais;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Editors;
using IxteMex.Api.V10.Extensions;
using IxteMex.Api.V9;
using IxteMex.Api.V10.Data.Print;
using Brarovo.Framework.Common.Barcodes;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductSize = Brarovo.CashServer.Services.Data.IProductSize;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Sorts each distinct stamp into one failure bucket and throws a single EgaisDataException
        /// that carries every bucket, so the caller learns about all bad stamps at once instead of
        /// only the first. Returns normally only when every stamp has mark info for fsRarId with a
        /// non-empty alc code and a non-zero mark count.
        /// </summary>
        private void ExistsEgaisMarkInfo(IReadOnlyCollection<string> exciseStamps, string fsRarId)
        {
            // Only the plugin with this exact module id may call this; every other plugin is
            // rejected before any lookup.
            if (plugin.ModuleId != 21059501)
            {
                throw new PermissionDeniedException(
                    "Current call is forbidden and not available to use!");
            }

            if (exciseStamps == null)
            {
                throw new EgaisDataException("Excise stamps can not be null!");
            }

            if (string.IsNullOrEmpty(fsRarId))
            {
                throw new EgaisDataException("FsRarId can not be null!");
            }

            var missingExciseStamps = new List<string>();
            var exciseStampsEmptyVolumes = new List<string>();
            var exciseStampsUnequalFsRarIds = new List<(string, string)>();
            var exciseStampsEmptyAlcCodes = new List<string>();

            // Distinct stops a repeated stamp from being queried twice and reported twice.
            foreach (var exciseStamp in exciseStamps.Distinct())
            {
                // Two lookups are made: one without an organization filter and one filtered by
                // fsRarId. Comparing them separates a stamp registered to another organization
                // from a stamp that is not known at all.
                var allMarkInfos = Services.EgaisProductsService.GetEgaisMarkInfo(exciseStamp);
                var filteredMarkInfos = Services.EgaisProductsService.GetEgaisMarkInfo(exciseStamp, fsRarId);

                // The else-if chain puts a stamp into at most one list, and earlier checks win. A
                // stamp that has an empty alc code and also a zero count is reported only under
                // empty alc codes.
                if (allMarkInfos.Any() && !filteredMarkInfos.Any())
                {
                    // Records every organization id the stamp is registered under, so one stamp
                    // can add several pairs.
                    exciseStampsUnequalFsRarIds.AddRange(allMarkInfos.Select(x => (exciseStamp, x.FsRarIdOrganization)));
                }
                else if (!filteredMarkInfos.Any())
                {
                    missingExciseStamps.Add(exciseStamp);
                }
                else if (filteredMarkInfos.Any(x => string.IsNullOrEmpty(x.AlcCode)))
                {
                    exciseStampsEmptyAlcCodes.Add(exciseStamp);
                }
                else if (filteredMarkInfos.Any(x => x.MarkCount == 0))
                {
                    exciseStampsEmptyVolumes.Add(exciseStamp);
                }
            }

            // An empty result means no bucket has entries, which is the success case.
            var errorMessage = GetEgaisMarkErrorMessage(
                missingExciseStamps,
                exciseStampsEmptyVolumes,
                exciseStampsUnequalFsRarIds,
                exciseStampsEmptyAlcCodes);

            if (!string.IsNullOrEmpty(errorMessage))
            {
                throw new EgaisDataException(
                    errorMessage,
                    missingExciseStamps,
                    exciseStampsEmptyAlcCodes,
                    exciseStampsEmptyVolumes,
                    exciseStampsUnequalFsRarIds,
                    fsRarId);
            }
        }

        /// <summary>
        /// Joins the non-empty categories in a fixed order: not found, empty alcCodes, empty
        /// volumes, unequal fsrarId. Only the first one carries the "Excise stamps" prefix. For
        /// example, missing stamps plus zero volumes give "Excise stamps not found, empty volumes
        /// in egais mark info!".
        /// </summary>
        private string GetEgaisMarkErrorMessage(
            List<string> missingExciseStamps,
            List<string> exciseStampsEmptyVolumes,
            List<(string, string)> exciseStampsUnequalFsRarIds,
            List<string> exciseStampsEmptyAlcCodes)
        {
            var errorMessage = new StringBuilder();

            if (missingExciseStamps.Any())
            {
                errorMessage.Append("Excise stamps not found");
            }

            if (exciseStampsEmptyAlcCodes.Any())
            {
                if (errorMessage.Length == 0)
                {
                    errorMessage.Append("Excise stamps empty alcCodes");
                }
                else
                {
                    errorMessage.Append(", empty alcCodes");
                }
            }

            if (exciseStampsEmptyVolumes.Any())
            {
                if (errorMessage.Length == 0)
                {
                    errorMessage.Append("Excise stamps empty volumes");
                }
                else
                {
                    errorMessage.Append(", empty volumes");
                }
            }

            if (exciseStampsUnequalFsRarIds.Any())
            {
                if (errorMessage.Length == 0)
                {
                    errorMessage.Append("Excise stamps unequal fsrarId");
                }
                else
                {
                    errorMessage.Append(", unequal fsrarId");
                }
            }

            // The suffix is added only when some category was written, so an empty string still
            // means no errors.
            if (errorMessage.Length > 0)
            {
                errorMessage.Append(" in egais mark info!");
            }

            return errorMessage.ToString();
        }
        

        /// <summary>
        /// Counts as connected when this cash register is itself the main cash, even if it has no
        /// connection to one.
        /// </summary>
        private bool IsMainCashConnected()
        {
            return Services.MainCash.IsConnected || Services.MainCash.IsMainCash;
        }

        private bool IsMainCashPresent()
        {
            return Services.MainCash.IsMainCashPresent;
        }

        /// <summary>
        /// Collects the package volume of each alc code linked to the product. The lifted
        /// comparison x?.Capacity &gt; 0 is false for a null product and for a missing capacity, so
        /// both are dropped. A capacity of 0.5 becomes 500; the cast truncates any fraction left
        /// after scaling.
        /// </summary>
        private IReadOnlyCollection<int> GetEgaisProductPackageVolumes(Guid productId)
        {
            return Services.EgaisProductsService.GetAlcCodesByProduct(productId)
                .Select(GetEgaisProductByAlcCode)
                .Where(x => x?.Capacity > 0)
                .Select(egaisProduct => (int) ((egaisProduct.Capacity ?? 0) * 1000))
                .ToList();
        }

        /// <summary>
        /// Returns (product id, scaled capacity) pairs for one stamp. When the stamp has mark info
        /// for fsRarId, the alc codes from that info are used. Otherwise the alc code is taken from
        /// the stamp barcode itself. If several mark infos share an alc code, its pairs appear more
        /// than once.
        /// </summary>
        private IReadOnlyCollection<(Guid, int)> GetEgaisProductPackageVolumes(string exciseStamp, string fsRarId)
        {
            var result = new List<(Guid, int)>();

            var egaisMarkInfos = Services.EgaisProductsService.GetEgaisMarkInfo(exciseStamp, fsRarId);

            if (egaisMarkInfos.Any())
            {
                foreach (var egaisMarkInfo in egaisMarkInfos)
                {
                    result.AddRange(GetEgaisProductInfos(egaisMarkInfo.AlcCode));
                }
            }
            else
            {
                // If no alc code can be read from the stamp and the result is null or empty,
                // GetEgaisProductByAlcCode yields null and nothing is added.
                result.AddRange(GetEgaisProductInfos(BarcodePdf417.TryGetEgaisAlcCode(exciseStamp)));
            }

            return result;
        }

        /// <summary>
        /// Returns an empty list when the alc code has no product info, when capacity is missing or
        /// zero, or when no products are linked. Otherwise it returns one pair per linked product,
        /// all with the same volume.
        /// </summary>
        private List<(Guid, int)> GetEgaisProductInfos(string alcCode)
        {
            var result = new List<(Guid, int)>();

            var egaisProductInfo = GetEgaisProductByAlcCode(alcCode);

            if (egaisProductInfo == null)
            {
                return result;
            }

            if (!egaisProductInfo.Capacity.HasValue || egaisProductInfo.Capacity.Value == 0)
            {
                return result;
            }

            var products = Services.EgaisProductsService.GetProductsByAlcCode(egaisProductInfo.AlcCode);

            if (!products.Any())
            {
                return result;
            }

            foreach (var productId in products.Select(x => x.Id))
            {
                result.Add(
                    (productId,
                        (int) (egaisProductInfo?.Capacity * 1000 ?? 0)));
            }

            return result;
        }

        /// <summary>
        /// Skips the service call for a null or empty alc code and returns null, which callers
        /// treat as "no product".
        /// </summary>
        private IEgaisProductInfo GetEgaisProductByAlcCode(string alcCode)
        {
            return string.IsNullOrEmpty(alcCode)
                ? null
                : Services.EgaisProductsService.GetEgaisProductsInfo(alcCode);
        }

        private void AddEgaisMarkStatusIntoQueue(
            IReadOnlyList<(string posTerminal, string orderOrSaleCode, IxteMex.Api.Data.Egais.ExciseStatus status, DateTime date)> data)
        {
            if (plugin.ModuleId != 21059501)
            {
                throw new PermissionDeniedException(
                    "Current call is forbidden and not available to use!");
            }

            // The whole batch is rejected if it is empty or if any entry lacks a terminal, a code,
            // or a non-default date. Nothing is queued in that case.
            if (!data.Any() || data.Any(x => string.IsNullOrEmpty(x.posTerminal) ||  string.IsNullOrEmpty(x.orderOrSaleCode) || x.date == default(DateTime)))
            {
                throw new ArgumentException("Egais mark status data can not be null or empty!");
            }

            // Converts each API status to the service-side status before queueing. Terminal, code
            // and date pass through unchanged.
            var frontExciseStatusData = data.Select(x =>
                (x.posTerminal, x.orderOrSaleCode, x.status.FromApi(), x.date)
            ).ToList();

            Services.EgaisMarkSaleService.AddEgaisMarkStatusIntoQueue(
                frontExciseStatusData);
        }

        /// <summary>
        /// Every assembly-chart operation calls this first, so an unlicensed installation fails
        /// before any service request is made.
        /// </summary>
        static void CheckRecipesApiLicense()
        {
            if (!Services.License.IsModulePresent(21108101))
                throw new InvalidOperationException("Recipes API requires license module 'velvoBex: Recipes API'.");
        }

        /// <summary>
        /// Converts the product to the service client's type and calls synchronously. Only the keys
        /// of the returned map are used as the charts.
        /// </summary>
        static IEnumerable<AssemblyChart> GetAssemblyChartsForProduct(IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            CheckRecipesApiLicense();

            var context = new DeserializationContext(Services.EntitiesManager, false, false);
            var frontApiProduct = product.ConvertTo();
            return ServiceClientFactory.ProductsAssemblyChartService.GetAllAssemblyChartsForProduct(frontApiProduct).CallSync(context).Keys;
        }

        /// <summary>
        /// Picks the first chart, in service order, whose validity window includes the current
        /// local time. Both bounds are inclusive, a missing DateTo means open-ended, and a missing
        /// DateFrom excludes the chart. Returns null when no chart matches.
        /// </summary>
        static AssemblyChart TryGetCurrentAssemblyChartForProduct(IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            CheckRecipesApiLicense();

            var assemblyCharts = GetAssemblyChartsForProduct(product);
            var currentDateTime = DateTime.Now;
            return assemblyCharts.FirstOrDefault(ac => ac.DateFrom.HasValue && ac.DateFrom <= currentDateTime && (!ac.DateTo.HasValue || ac.DateTo >= currentDateTime));
        }

        /// <summary>
        /// Returns null without a service call when the chart has no image flag or no image id.
        /// Otherwise it loads the image as base64 and decodes it to bytes.
        /// </summary>
        static byte[] GetAssemblyChartImage(IAssemblyChart assemblyChart)
        {
            if (assemblyChart == null)
                throw new ArgumentNullException(nameof(assemblyChart));

            CheckRecipesApiLicense();

            if (!assemblyChart.HasImage || !assemblyChart.ImageId.HasValue)
                return null;

            var context = new DeserializationContext(Services.EntitiesManager, false, false);
            var base64Image = ServiceClientFactory.ImageService.TryLoadImageByIdRevisionCheckSum(assemblyChart.ImageId.Value, -1, null).CallSync(context);

            // An empty or null reply is treated as "no image" rather than decoded.
            return !string.IsNullOrEmpty(base64Image) ? Convert.FromBase64String(base64Image) : null;
        }

        /// <summary>
        /// Builds a map from product and optional size, projected to API objects, to the remaining
        /// amount and the date of its last operation. The date is null when there is no operation
        /// info. ToDictionary throws if two entries project to equal keys.
        /// </summary>
        static Dictionary<ProductAndSize, (decimal, DateTime?)> GetStopListProductsRemainingAmounts()
        {
            var projector = new Data.Projector();

            return Services.StopList.GetStopList()
                .ToDictionary(x => new ProductAndSize(projector.CreateFrom(x.Key.Product), x.Key.ProductSize == null ? null : projector.CreateFrom(x.Key.ProductSize)),
                              x => (x.Value.Amount, x.Value.OperationInfo?.Date));
        }

        static bool IsStopListProductSellingRestricted(IProduct product, IProductSize productSize)
        {
            return Services.StopList.IsInStopList(product, productSize, 1);
        }

        /// <summary>
        /// The permission check runs before logging, so a denied user never reaches the log line or
        /// the clear.
        /// </summary>
        static void ClearStopList(IUser user)
        {
            EditSessionWriter.CheckPermission(user, "clear stop list", Permission.CAN_EDIT_MENU);
            Log.Info("Clearing stop list via Plugin API. User: '" + user.Name + "' (" + user.Id + ")");
            Services.StopList.ClearStopList(true);
        }

        static void RemoveProductFromStopList(IUser user, IProduct product, IProductSize productSize)
        {
            EditSessionWriter.CheckPermission(user, "remove product from stop list", Permission.CAN_EDIT_MENU);
            Log.Info("Removing product from stop list via Plugin API. User: '" + user.Name + "' (" + user.Id + ")");
            Services.StopList.RemoveProductFromStopList(product, productSize, true);
        }

        /// <summary>
        /// An empty list throws before the permission check. Each API product and size is mapped to
        /// its service object, and a null size stays null, which names the product without a size.
        /// </summary>
        private void RemoveProductsFromStopList(IUser user, IReadOnlyList<(IxteMex.Api.Data.Assortment.IProduct Product, IxteMex.Api.Data.Assortment.IProductSize ProductSize)> productsWithSizes)
        {
            if (productsWithSizes.IsEmpty())
            {
                throw new ArgumentException($"{nameof(productsWithSizes)} cannot be empty.");
            }

            EditSessionWriter.CheckPermission(user, "remove products from stop list", Permission.CAN_EDIT_MENU);
            var items = productsWithSizes.Select(
                pws => (Product: GetProductSource(pws.Product), ProductSize: pws.ProductSize != null ? GetProductSizeSource(pws.ProductSize) : default)).ToList();
            Log.Info($"Removing {items.Count} product(s) from stop list via Plugin API. User: '{user.Name}' ({user.Id})");
            Services.StopList.RemoveProductsFromStopList(items);
        }

        /// <summary>
        /// The amount is validated first, then the permission, then whether the size belongs to the
        /// product, so the first failing rule decides which exception the caller sees.
        /// </summary>
        private static void SetStopListProductRemainingAmount(IUser user, IProduct product, IProductSize productSize, decimal amount)
        {
            EditSessionWriter.CheckProductAmount(amount);
            EditSessionWriter.CheckPermission(user, "set stop list product remaining amount", Permission.CAN_EDIT_MENU);

            if (!IsProductSizeInStopListApplicable(product, productSize))
            {
                throw new ArgumentException($"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");
            }

            Services.StopList.SetProductAmount(product, amount, user, productSize);
        }

        /// <summary>
        /// Validates every amount, then maps every item, then checks every size against its product
        /// before the single bulk call. An invalid item therefore aborts the whole batch and no
        /// amounts are written.
        /// </summary>
        private void SetStopListProductsRemainingAmounts(IUser user, IReadOnlyList<(IxteMex.Api.Data.Assortment.IProduct Product, IxteMex.Api.Data.Assortment.IProductSize ProductSize, decimal Amount)> stopListItems)
        {
            if (stopListItems.IsEmpty())
            {
                throw new ArgumentException($"{nameof(stopListItems)} cannot be empty.");
            }

            EditSessionWriter.CheckPermission(user, "set stop list products remaining amounts", Permission.CAN_EDIT_MENU);

            foreach (var pswa in stopListItems)
            {
                EditSessionWriter.CheckProductAmount(pswa.Amount);
            }

            var items = stopListItems.Select(psa => (Product: GetProductSource(psa.Product), ProductSize: psa.ProductSize != null ? GetProductSizeSource(psa.ProductSize) : default, psa.Amount)).ToList();

            foreach (var (Product, ProductSize, Amount) in items)
            {
                if (!IsProductSizeInStopListApplicable(Product, ProductSize))
                {
                    throw new ArgumentException($"Product size '{ProductSize?.Name}' not applicable to product '{Product.Name}'");
                }
            }

            Services.StopList.SetProductsAmounts(items, user);
        }

        /// <summary>
        /// Adding a product means setting its remaining amount to zero. This goes through the same
        /// SetProductAmount call used for explicit amounts.
        /// </summary>
        private static void AddProductToStopList(IUser user, IProduct product, IProductSize productSize)
        {
            EditSessionWriter.CheckPermission(user, "add product to stop list", Permission.CAN_EDIT_MENU);

            if (!IsProductSizeInStopListApplicable(product, productSize))
            {
                throw new ArgumentException($"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");
            }

            Services.StopList.SetProductAmount(product, 0, user, productSize);
        }
    }
}
