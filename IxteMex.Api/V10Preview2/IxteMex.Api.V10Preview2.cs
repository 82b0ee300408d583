/*
 * Serves part of the plugin-facing operation service: it checks EGAIS excise stamps and queues
 * their statuses, derives alcohol package volumes in thousandths, reads recipe assembly charts and
 * their images under a license check, and reads and edits the stop list under a menu-editing
 * permission. Every method goes through the shared static Services facade or ServiceClientFactory
 * and holds no state of its own in this part. The stop-list batch methods map API products and
 * sizes back to service objects before calling the service. The write methods run their argument,
 * license or permission checks first, so a rejected call throws before its service call.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using AdvancedRpcLib.Marshalling;
using AdvancedRpcLib.Utils;
using Brarovo.Data;
using Brarovo.Data.History;
using Brarovo.Data.V3;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Extensions;
using Brarovo.Framework.Config.Settings;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services;
using System.Reactive;
using System.Reactive.Subjects;
using AdvancedRpcLib;
using Brarovo.CashServer.Services.Delivery;
using Brarovo.CashServer.Services.Discounts;
using Brarovo.CashServer.Services.Egais;
using Brarovo.CrossPlatformUtils.Concurrent;
using Brarovo.CrossPlatformUtils.SendEmailAsync;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Delivery;
using IxteMexApiV10::IxteMex.Api.Data.Egais;
using IxteMexApiV10::IxteMex.Api.Editors;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMex.Api.V10Preview2.Editors;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using Brarovo.Framework.Config;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Common.XmlSerialization.XmlConverters;
using UserSession = Brarovo.CashServer.Services.UserSession;
using Brarovo.Telemetry;
using System.Text;
using Brarovo.CrossPlatformUtils;
using Brarovo.CrossPlatformUtils.Data;
using Brarovo.Framework.Common.DebugUtils.DeviceState;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.CrossPlatformUtils.Exceptions;

using JetBrains.Annotations;
namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	/// <summary>
	/// Сервис предоставление доступа к операциям.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Проверка наличия маркировок в EGAIS информации.
		/// </summary>
		/// <exception cref="PermissionDeniedException">На вызывающий модуль (плагин) нет разрешения.</exception>
		/// <exception cref="EgaisDataException">Данные об алкопродукции отсутствуют или не соответствуют введенному фискальному номеру.</exception>
		private void ExistsEgaisMarkInfo([NotNull] IReadOnlyCollection<string> exciseStamps, [NotNull] string fsRarId) {
			// Only the caller whose plugin ModuleId equals this constant may run the check; any
			// other caller gets PermissionDeniedException before the arguments are examined.
			if (plugin.ModuleId != 21059501) {
				throw new PermissionDeniedException("Current call is forbidden and not available to use!");
			}
			if (exciseStamps == null) {
				throw new EgaisDataException("Excise stamps can not be null!");
			}
			// An empty fsRarId is rejected the same way as null.
			if (string.IsNullOrEmpty(fsRarId)) {
				throw new EgaisDataException("FsRarId can not be null!");
			}
			// Each distinct stamp ends in at most one of these lists, because each failed check
			// below ends with continue; a stamp that passes every check is in none of them.
			List<string> missingExciseStamps = new List<string>();
			List<string> exciseStampsEmptyVolumes = new List<string>();
			List<(string exciseStamp, string fsRarIdOrganization)> exciseStampsUnequalFsRarIds = new List<(string exciseStamp, string fsRarIdOrganization)>();
			List<string> exciseStampsEmptyAlcCodes = new List<string>();
			string resultMessage;

			// Distinct makes a stamp repeated in the input get looked up and reported once. Two
			// lookups are made: all mark records for the stamp, and only those that match the
			// caller's fsRarId.
			foreach (var exciseStamp in exciseStamps.Distinct()) {
				IReadOnlyList<Brarovo.CashServer.Services.Data.IEgaisMarkInfo> egaisMarkInfos = Services.EgaisProductsService.GetEgaisMarkInfo(exciseStamp);
				IReadOnlyList<Brarovo.CashServer.Services.Data.IEgaisMarkInfo> egaisMarkInfo = Services.EgaisProductsService.GetEgaisMarkInfo(exciseStamp, fsRarId);

				// The stamp is known but only under other organizations, so every (stamp,
				// organization) pair is kept. For example, a stamp held by organizations A and B,
				// checked with fsRarId C, adds two pairs.
				if (egaisMarkInfos.Any() && !egaisMarkInfo.Any()) {
					exciseStampsUnequalFsRarIds.AddRange(egaisMarkInfos.Select(x => (exciseStamp, x.FsRarIdOrganization)));
					continue;
				}
				// No record exists for the stamp at all.
				if (!egaisMarkInfo.Any()) {
					missingExciseStamps.Add(exciseStamp);
					continue;
				}
				// An empty AlcCode in any matching record wins over a zero MarkCount, so such a
				// stamp is reported only as having an empty alcCode.
				if (egaisMarkInfo.Any(x => string.IsNullOrEmpty(x.AlcCode))) {
					exciseStampsEmptyAlcCodes.Add(exciseStamp);
					continue;
				}
				if (egaisMarkInfo.Any(x => x.MarkCount == 0)) {
					exciseStampsEmptyVolumes.Add(exciseStamp);
				}
			}
			// An empty message means every stamp passed and the method returns normally; otherwise
			// the exception carries all four lists and the fsRarId so the caller can see each
			// failing stamp.
			resultMessage = GetEgaisMarkErrorMessage(missingExciseStamps, exciseStampsEmptyVolumes, exciseStampsUnequalFsRarIds, exciseStampsEmptyAlcCodes);
			if (!string.IsNullOrEmpty(resultMessage)) {
				throw new EgaisDataException(resultMessage.ToString(), missingExciseStamps, exciseStampsEmptyAlcCodes,
					exciseStampsEmptyVolumes, exciseStampsUnequalFsRarIds, fsRarId);
			}
		}

		/// <summary>
		/// Возвращает сообщение об ошибке при наличии проблем с EGAIS информацией.
		/// </summary>
		/// <param name="missingExciseStamps">Марки, не найденные в EGAIS информации.</param>
		/// <param name="exciseStampsEmptyVolumes">Марки с нулевым объемом упаковки.</param>
		/// <param name="exciseStampsUnequalFsRarIds">Марки с неравным fsrarId.</param>
		/// <param name="exciseStampsEmptyAlcCodes">Марки с пустым кодом.</param>
		private string GetEgaisMarkErrorMessage(List<string> missingExciseStamps, List<string> exciseStampsEmptyVolumes,
			List<(string exciseStamp, string fsRarIdOrganization)> exciseStampsUnequalFsRarIds, List<string> exciseStampsEmptyAlcCodes) {
			// Joins the problems in a fixed order: missing, empty alcCodes, empty volumes, unequal
			// fsrarId. The first one present opens with "Excise stamps"; later ones follow after
			// commas. Missing stamps plus empty volumes give "Excise stamps not found, empty
			// volumes in egais mark info!". With all lists empty the result is an empty string,
			// which ExistsEgaisMarkInfo treats as success.
			StringBuilder resultMessage = new StringBuilder();

			if (missingExciseStamps.Any())
				resultMessage.Append("Excise stamps not found");
			if (exciseStampsEmptyAlcCodes.Any()) {
				if (resultMessage.Length == 0)
					resultMessage.Append("Excise stamps empty alcCodes");
				else
					resultMessage.Append(", empty alcCodes");
			}
			if (exciseStampsEmptyVolumes.Any()) {
				if (resultMessage.Length == 0)
					resultMessage.Append("Excise stamps empty volumes");
				else
					resultMessage.Append(", empty volumes");
			}
			if (exciseStampsUnequalFsRarIds.Any()) {
				if (resultMessage.Length == 0)
					resultMessage.Append("Excise stamps unequal fsrarId");
				else
					resultMessage.Append(", unequal fsrarId");
			}
			if (resultMessage.Length > 0)
				resultMessage.Append(" in egais mark info!");
			return resultMessage.ToString();
		}

		private bool IsMainCashConnected() {
			// True either when connected to the main cash or when this cash is itself the main
			// one.
			return Services.MainCash.IsConnected || Services.MainCash.IsMainCash;
		}

		private bool IsMainCashPresent() {
			return Services.MainCash.IsMainCashPresent;
		}

		/// <summary>
		/// Возвращает коллекцию объемов алкогольной продукции в упаковке в положительно-целочисленном выражении.
		/// </summary>
		/// <param name="productId"><see cref="IProduct.Id"/>.</param>
		/// <remarks>ЕГАИС.</remarks>
		private IReadOnlyCollection<int> GetEgaisProductPackageVolumes(Guid productId) {
			// Each alc code of the product is resolved to EGAIS product info. Missing infos and
			// those without a positive capacity are dropped, since a null info makes the
			// comparison false. Capacity is multiplied by 1000 and truncated, so 0.75 gives 750.
			// The ?? 0 fallback is not reached after the filter, and equal volumes from different
			// alc codes are all kept.
			return Services.EgaisProductsService.GetAlcCodesByProduct(productId)
				.Select(GetEgaisProductByAlcCode)
				.Where(x => x?.Capacity > 0)
				.Select(egaisProduct => (int)((egaisProduct.Capacity ?? 0) * 1000))
				.ToList();
		}

		/// <summary>
		/// Возвращает коллекцию связки объема алкогольной продукции в упаковке в положительно-целочисленном выражении и id продукта.
		/// </summary>
		/// <param name="exciseStamp">Алкогольная продуктовая марка.</param>
		/// <param name="fsRarId">ФСРАР id организации.</param>
		/// <returns>Если в информации о марках нет марки - возвращается пустая коллекция, иначе коллекция, которая содержит связки продуктов и объемов.</returns>
		/// <remarks>ЕГАИС.</remarks>
		private IReadOnlyCollection<(Guid productId, int volume)> GetEgaisProductPackageVolumes(string exciseStamp, string fsRarId) {
			var productIdWithVolume = new List<(Guid productId, int volume)>();
			// When mark records exist for this stamp and organization, each record's alc code is
			// used; otherwise the alc code is taken from the stamp itself through
			// BarcodePdf417.TryGetEgaisAlcCode.
			var egaisMarkInfo = Services.EgaisProductsService.GetEgaisMarkInfo(exciseStamp, fsRarId);
			if (egaisMarkInfo.Any()) {
				foreach (var info in egaisMarkInfo) {
					productIdWithVolume.AddRange(GetEgaisProductInfos(info.AlcCode));
				}
			} else {
				productIdWithVolume.AddRange(GetEgaisProductInfos(BarcodePdf417.TryGetEgaisAlcCode(exciseStamp)));
			}
			// The same product can appear more than once if several records lead to it.
			return productIdWithVolume;
		}

		/// <summary>
		/// Возвращает связки id продуктов и объемов по айтем коду алкогольной продукции.
		/// </summary>
		/// <param name="alcCode">Компонент алкогольной продуктовой марки. Уникальный код алкогольного продукта (ЕГАИС).</param>
		private List<(Guid productId, int volume)> GetEgaisProductInfos(string alcCode) {
			// Returns an empty list when the info is missing, its capacity is null or zero, or no
			// products carry its alc code. Otherwise it gives one pair per product, all with the
			// same volume: capacity 0.5 with two products gives (p1, 500) and (p2, 500). The
			// product search uses the AlcCode of the found info, not the argument.
			var productIdWithVolume = new List<(Guid productId, int volume)>();
			var egaisProductInfo = GetEgaisProductByAlcCode(alcCode);
			if (egaisProductInfo == null) {
				return productIdWithVolume;
			}
			if (!egaisProductInfo.Capacity.HasValue || egaisProductInfo.Capacity == 0) {
				return productIdWithVolume;
			}
			var products = Services.EgaisProductsService.GetProductsByAlcCode(egaisProductInfo.AlcCode);
			if (!products.Any()) {
				return productIdWithVolume;
			}
			foreach (var product in products.Select(x => x.Id)) {
				productIdWithVolume.Add((product, (int)((egaisProductInfo.Capacity ?? 0) * 1000)));
			}
			return productIdWithVolume;
		}

		/// <summary>
		/// Возвращает информацию об алкогольной продукции по айтем коду.
		/// </summary>
		/// <param name="alcCode">Компонент алкогольной продуктовой марки. Уникальный код алкогольного продукта (ЕГАИС).</param>
		private Brarovo.CashServer.Services.Data.IEgaisProductInfo GetEgaisProductByAlcCode(string alcCode) {
			// A null or empty code returns null without calling the service; the callers treat
			// null as "no product".
			if (string.IsNullOrEmpty(alcCode)) {
				return null;
			}
			return Services.EgaisProductsService.GetEgaisProductsInfo(alcCode);
		}

		/// <summary>
		/// Добавить в очередь статусов марок.
		/// </summary>
		/// <param name="data">Информация об алкогольной продукции.</param>
		/// <exception cref="PermissionDeniedException">На вызывающий модуль (плагин) нет разрешения.</exception>
		/// <exception cref="ArgumentException">При невалидных параметрах.</exception>
		private void AddEgaisMarkStatusIntoQueue(IReadOnlyList<(string exciseStamp, string fsRarId, IxteMexApiV10::IxteMex.Api.Data.Egais.ExciseStatus exciseStatus, DateTime dateTime)> data) {
			// Same caller restriction as in ExistsEgaisMarkInfo.
			if (plugin.ModuleId != 21059501) {
				throw new PermissionDeniedException("Current call is forbidden and not available to use!");
			}
			// The whole batch is rejected if it is empty or if any entry has an empty stamp, an
			// empty fsRarId or a default DateTime, so nothing is queued from a partly invalid
			// batch.
			if (!data.Any() || data.Any(x => string.IsNullOrEmpty(x.exciseStamp) || string.IsNullOrEmpty(x.fsRarId) || x.dateTime == default)) {
				throw new ArgumentException("Egais mark status data can not be null or empty!");
			}
			// Only the status is converted, with FromApi into the service's status type; entry
			// order is preserved.
			var convertedData = data.Select(x => (x.exciseStamp, x.fsRarId, x.exciseStatus.FromApi(), x.dateTime)).ToList();
			Services.EgaisMarkSaleService.AddEgaisMarkStatusIntoQueue(convertedData);
		}

		#region Recipes API

		/// <summary>
		/// Throws InvalidOperationException when the license module is absent; every recipe method
		/// calls this before contacting the server.
		/// </summary>
		private static void CheckRecipesApiLicense() {
			if (!Services.License.IsModulePresent(21108101)) {
				throw new InvalidOperationException("Recipes API requires license module 'velvoBex: Recipes API'.");
			}
		}

		private static IEnumerable<AssemblyChart> GetAssemblyChartsForProduct(Brarovo.CashServer.Services.Data.IProduct product) {
			if (product == null) {
				throw new ArgumentNullException(nameof(product));
			}
			
			CheckRecipesApiLicense();
			
			// The product is converted with ConvertTo, and the request is sent synchronously
			// through CallSync. Only the Keys of the returned dictionary are returned; its values
			// are discarded.
			var deserializationContext = new DeserializationContext(Services.EntitiesManager, false, false);
			var rmsProduct = product.ConvertTo();
			return ServiceClientFactory.ProductsAssemblyChartService.GetAllAssemblyChartsForProduct(rmsProduct).CallSync(deserializationContext).Keys;
		}

		private static AssemblyChart TryGetCurrentAssemblyChartForProduct(Brarovo.CashServer.Services.Data.IProduct product) {
			if (product == null) {
				throw new ArgumentNullException(nameof(product));
			}
			
			CheckRecipesApiLicense();
			
			IEnumerable<AssemblyChart> assemblyCharts = GetAssemblyChartsForProduct(product);

			// Picks the first chart whose DateFrom is set and not later than now, and whose DateTo
			// is null or not earlier than now. A chart without DateFrom never qualifies, several
			// valid charts resolve to the first one in service order, and null comes back if none
			// fits.
			DateTime now = DateTime.Now;
			return assemblyCharts.FirstOrDefault(ac =>
				ac.DateFrom != null && ac.DateFrom <= now && (ac.DateTo == null || ac.DateTo >= now)
			);
		}

		private static byte[] GetAssemblyChartImage([NotNull] IAssemblyChart assemblyChart) {
			if (assemblyChart == null) {
				throw new ArgumentNullException(nameof(assemblyChart));
			}

			CheckRecipesApiLicense();

			// Without an image flag or an ImageId, null is returned and no request is made.
			if (!assemblyChart.HasImage || assemblyChart.ImageId == null) {
				return null;
			}
			var deserializationContext = new DeserializationContext(Services.EntitiesManager, false, false);
			// The image is requested by its id with revision -1 and a null checksum; a non-empty
			// string result is Base64-decoded into bytes, and a null or empty one gives null.
			string md5Base64 = ServiceClientFactory.ImageService
				.TryLoadImageByIdRevisionCheckSum(assemblyChart.ImageId.Value, -1, null)
				.CallSync(deserializationContext);
			return !string.IsNullOrEmpty(md5Base64) ? Convert.FromBase64String(md5Base64) : null;

		}

		#endregion

		#region Stoplist Api

		private static Dictionary<ProductAndSize, (decimal remainingAmount, DateTime? limitedSellingStartDate)> GetStopListProductsRemainingAmounts() {
			// One Projector turns each service product and size into API objects for the key; a
			// null size stays null. The value pairs the remaining amount with the date of the last
			// operation info, or null when there is none.
			var projector = new Projector();
			return Services.StopList.GetStopList()
				.ToDictionary(x => new ProductAndSize(projector.CreateFrom(x.Key.Product), x.Key.ProductSize != null ? projector.CreateFrom(x.Key.ProductSize) : null),
					x => (x.Value.Amount, x.Value.OperationInfo?.Date));
		}

		private static bool IsStopListProductSellingRestricted(Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.Data.IProductSize productSize) {
			return Services.StopList.IsInStopList(product, productSize);
		}

		private static void ClearStopList(Brarovo.CashServer.Services.Data.IUser user) {
			// The permission check comes first, so a denied user causes neither the log entry nor
			// the clearing.
			EditSessionWriter.CheckPermission(user, "clear stop list", Permission.CAN_EDIT_MENU);
			Log.Info($"Clearing stop list via Plugin API. User: '{user.Name}' ({user.Id})");
			Services.StopList.ClearStopList(true);
		}

		private static void RemoveProductFromStopList(Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.Data.IProductSize productSize) {
			EditSessionWriter.CheckPermission(user, "remove product from stop list", Permission.CAN_EDIT_MENU);
			Log.Info($"Removing product from stop list via Plugin API. User: '{user.Name}' ({user.Id})");
			Services.StopList.RemoveProductFromStopList(product, productSize, true);
		}

		private void RemoveProductsFromStopList(Brarovo.CashServer.Services.Data.IUser user, IReadOnlyList<(IProduct product, IProductSize productSize)> productsWithSizes) {
			// An empty batch is rejected with ArgumentException even before the permission check.
			if (productsWithSizes.IsEmpty()) {
				throw new ArgumentException("productsWithSizes cannot be empty.");
			}

			EditSessionWriter.CheckPermission(user, "remove products from stop list", Permission.CAN_EDIT_MENU);
			// API products and sizes are mapped back to service objects; a null size stays null
			// and stands for the product without a size.
			List<(Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.Data.IProductSize productSize)> productsWithSizesSource =
				productsWithSizes.Select(pws => (GetProductSource(pws.product), pws.productSize != null ? GetProductSizeSource(pws.productSize) : null)).ToList();

			Log.Info($"Removing {productsWithSizesSource.Count} product(s) from stop list via Plugin API. User: '{user.Name}' ({user.Id})");
			Services.StopList.RemoveProductsFromStopList(productsWithSizesSource);
		}

		private static void SetStopListProductRemainingAmount(Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.Data.IProductSize productSize, decimal amount) {
			// The amount is validated first, then the permission, then whether the size applies to
			// the product; a size that does not apply throws ArgumentException naming both.
			EditSessionWriter.CheckProductAmount(amount);
			EditSessionWriter.CheckPermission(user, "set stop list product remaining amount", Permission.CAN_EDIT_MENU);

			if (!IsProductSizeInStopListApplicable(product, productSize)) {
				throw new ArgumentException($"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");
			}
			Services.StopList.SetProductAmount(product, amount, user, productSize);
		}

		/// <summary>
		/// All amounts are checked, then all items converted, then all sizes checked, before a
		/// single SetProductsAmounts call, so one bad item rejects the whole batch.
		/// </summary>
		private void SetStopListProductsRemainingAmounts(Brarovo.CashServer.Services.Data.IUser user, IReadOnlyList<(IProduct product, IProductSize productSize, decimal amount)> stopListItems) {
			if (stopListItems.IsEmpty()) {
				throw new ArgumentException("stopListItems cannot be empty.");
			}

			EditSessionWriter.CheckPermission(user, "set stop list products remaining amounts", Permission.CAN_EDIT_MENU);
			foreach (var stopListItem in stopListItems) {
				EditSessionWriter.CheckProductAmount(stopListItem.amount);
			}

			var stopListItemsSource =
				stopListItems.Select(psa => (product: GetProductSource(psa.product), productSize: psa.productSize != null ? GetProductSizeSource(psa.productSize) : null, psa.amount)).ToList();

			foreach (var stopListItemSource in stopListItemsSource) {
				if (!IsProductSizeInStopListApplicable(stopListItemSource.product, stopListItemSource.productSize)) {
					throw new ArgumentException($"Product size '{stopListItemSource.productSize?.Name}' not applicable to product '{stopListItemSource.product.Name}'");
				}
			}
			Services.StopList.SetProductsAmounts(stopListItemsSource, user);
		}

		private static void AddProductToStopList(Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.Data.IProductSize productSize) {
			EditSessionWriter.CheckPermission(user, "add product to stop list", Permission.CAN_EDIT_MENU);

			if (!IsProductSizeInStopListApplicable(product, productSize)) {
				throw new ArgumentException($"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");
			}
			// Adding to the stop list is done by setting the remaining amount to zero through the
			// same SetProductAmount path as SetStopListProductRemainingAmount.
			Services.StopList.SetProductAmount(product, 0, user, productSize);
		}
		#endregion
	}
}
