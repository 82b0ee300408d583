/*
 * Handles EGAIS alcohol-product lookups, stop-list editing and stop-list selling checks for the
 * operation service, plus two main-cash status queries. The EGAIS helpers turn an alcohol code,
 * taken from mark info or parsed from an excise stamp, into product info, then multiply its
 * capacity by 1000 to get integer volumes for each linked product. The stop-list editors check
 * CAN_EDIT_MENU and validate amounts and size-to-scale fit before calling Services.StopList. The
 * batch editors convert API products and sizes into source objects and validate every item before
 * a single service call. The selling check compares requested amounts with stop-list remainders
 * and turns any overdrafts into a selling possibility.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Reactive.Subjects;
using System.Text;
using System.Web;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.Encryption;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.Data.Account;
using Brarovo.Framework.Common.OLAP;
using Brarovo.Framework.Common.Reporting.ReportBuilding;
using Brarovo.Framework.Data;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Scheme;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.View;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Data.Assortment;
using IxteMex.Api.V9.Data.Orders;
using IxteMex.Api.V9.Data.Payments;
using IxteMex.Api.V9.Data.Security;
using IxteMex.Api.V9.Editors;
using Brarovo.Common;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Services.IntermediateFunctional.FiscalizationRequisites;
using Brarovo.Telemetry;
using Brarovo.Data.Accounting;
using Brarovo.Framework.Services.IntermediateFunctional.Employees.Accounty;
using Brarovo.Framework.Services.ExternalServices.FNMarkingService.FNMark46;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductSize = Brarovo.CashServer.Services.Data.IProductSize;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
		#region GetEgaisMarkErrorMessage method
		/// <summary>
		/// Builds one message naming which checks failed, always in this order: not found, empty
		/// alcCodes, empty volumes, unequal fsrarId. All four lists must be non-null because Any()
		/// is called on each. For example, with only empty alcCodes and unequal ids the result is
		/// "Excise stamps empty alcCodes, unequal fsrarId in egais mark info!". When all lists are
		/// empty it returns an empty string.
		/// </summary>
		private string GetEgaisMarkErrorMessage(List<string> missingExciseStamps, List<string> exciseStampsEmptyVolumes,
            List<(string exciseStamp, string)> exciseStampsUnequalFsRarIds, List<string> exciseStampsEmptyAlcCodes)
        {
            var sb = new StringBuilder();

            if (missingExciseStamps.Any())
            {
                sb.Append("Excise stamps not found");
            }

            if (exciseStampsEmptyAlcCodes.Any())
            {
                // An empty builder means this is the first failed check, so it gets the "Excise
                // stamps" prefix; later checks are joined with a comma.
                if (sb.Length == 0)
                {
                    sb.Append("Excise stamps empty alcCodes");
                }
                else
                {
                    sb.Append(", empty alcCodes");
                }
            }

            if (exciseStampsEmptyVolumes.Any())
            {
                if (sb.Length == 0)
                {
                    sb.Append("Excise stamps empty volumes");
                }
                else
                {
                    sb.Append(", empty volumes");
                }
            }

            if (exciseStampsUnequalFsRarIds.Any())
            {
                if (sb.Length == 0)
                {
                    sb.Append("Excise stamps unequal fsrarId");
                }
                else
                {
                    sb.Append(", unequal fsrarId");
                }
            }

            // The suffix is added only when some check failed, so callers can treat an empty
            // result as no problems.
            if (sb.Length > 0)
            {
                sb.Append(" in egais mark info!");
            }

            return sb.ToString();
        }
        #endregion
        #region IsMainCashConnected method

        private bool IsMainCashConnected()
        {
            // Counts as connected when a link to the main cash exists or when this instance is
            // itself the main cash.
            return Services.MainCash.IsConnected || Services.MainCash.IsMainCash;
        }

        #endregion
        #region IsMainCashPresent method

        private bool IsMainCashPresent()
        {
            return Services.MainCash.IsMainCashPresent;
        }

        #endregion
        #region EGAIS

        private IReadOnlyCollection<int> GetEgaisProductPackageVolumes(Guid productId)
        {
            // A null info (empty or unknown alcohol code) fails the `x?.Capacity > 0` test, as do
            // zero and negative capacities. Each remaining capacity is multiplied by 1000 and
            // truncated, so 0.5 gives 500 and 0.7505 gives 750. Duplicate volumes are kept.
            return Services.EgaisProductsService.GetAlcCodesByProduct(productId)
                           .Select(GetEgaisProductByAlcCode)
                           .Where(x => x?.Capacity > 0)
                           .Select(egaisProduct => (int)((egaisProduct.Capacity ?? 0) * 1000))
                           .ToList();
        }

        /// <summary>
        /// Yields one (productId, volume) pair per product linked to each alcohol code found for
        /// the stamp.
        /// </summary>
        private IReadOnlyCollection<(Guid productId, int volume)> GetEgaisProductPackageVolumes(string exciseStamp, string fsRarId)
        {
            var result = new List<(Guid productId, int volume)>();

            var egaisMarkInfo = Services.EgaisProductsService.GetEgaisMarkInfo(exciseStamp, fsRarId);

            // Mark info wins when it has any entries. Otherwise the alcohol code is parsed from
            // the stamp itself. If parsing yields a null or empty code, GetEgaisProductByAlcCode
            // returns null and the result stays empty.
            if (egaisMarkInfo.Any())
            {
                foreach (var egaisMark in egaisMarkInfo)
                {
                    result.AddRange(GetEgaisProductInfos(egaisMark.AlcCode));
                }
            }
            else
            {
                result.AddRange(GetEgaisProductInfos(BarcodePdf417.TryGetEgaisAlcCode(exciseStamp)));
            }
            
            return result;
        }

        /// <summary>
        /// Returns an empty list when the code is unknown, when capacity is null or zero, or when
        /// no products are linked. Otherwise every linked product gets the same volume, which is
        /// capacity times 1000, truncated.
        /// </summary>
        private List<(Guid productId, int volume)> GetEgaisProductInfos(string alcCode)
        {
            var result = new List<(Guid productId, int volume)>();

            var egaisProduct = GetEgaisProductByAlcCode(alcCode);

            if (egaisProduct == null)
            {
                return result;
            }

            if (!egaisProduct.Capacity.HasValue || egaisProduct.Capacity.Value == 0)
            {
                return result;
            }

            // The lookup uses the AlcCode stored on the EGAIS info rather than the argument.
            var productList = Services.EgaisProductsService.GetProductsByAlcCode(egaisProduct.AlcCode);
            if (!productList.Any())
            {
                return result;
            }

            var productIdList = productList.Select(x => x.Id);

            foreach (var productId in productIdList)
            {
                result.Add((productId, (int)((egaisProduct.Capacity ?? 0) * 1000)));
            }

            return result;
        }

        private IEgaisProductInfo GetEgaisProductByAlcCode(string alcCode)
        {
            // Short-circuits null or empty codes, so the service is never queried with them.
            if (string.IsNullOrEmpty(alcCode))
            {
                return null;
            }

            return Services.EgaisProductsService.GetEgaisProductsInfo(alcCode);
        }

        #endregion EGAIS
        #region StopList

        private static Dictionary<ProductAndSize, (decimal amount, DateTime? setTime)> GetStopListProductsRemainingAmounts()
        {
            // The projector converts service-side products and sizes into API objects, and a null
            // size stays null as a product-wide key. The set time is the operation date when
            // operation info exists. ToDictionary throws if two entries project to equal keys.
            var projector = new Projector();
            return Services.StopList.GetStopList().ToDictionary(x => new ProductAndSize(projector.CreateFrom(x.Key.Product), x.Key.ProductSize == null ? null : projector.CreateFrom(x.Key.ProductSize)),
                                                                x => (amount: x.Value.Amount, setTime: x.Value.OperationInfo?.Date));
        }

        private static bool IsStopListProductSellingRestricted(IProduct product, IProductSize productSize)
        {
            return Services.StopList.IsInStopList(product, productSize, 1);
        }

        private static void ClearStopList(IUser user)
        {
            // The permission check comes before logging and clearing, so the log entry and the
            // clear are reached only after it returns.
            EditSessionWriter.CheckPermission(user, "clear stop list", Permission.CAN_EDIT_MENU);
            Log.Info($"Clearing stop list via Plugin API. User: '{user.Name}' ({user.Id})");
            Services.StopList.ClearStopList(true);
        }

        private static void RemoveProductFromStopList(IUser user, IProduct product, IProductSize productSize)
        {
            EditSessionWriter.CheckPermission(user, "remove product from stop list", Permission.CAN_EDIT_MENU);
            Log.Info($"Removing product from stop list via Plugin API. User: '{user.Name}' ({user.Id})");
            Services.StopList.RemoveProductFromStopList(product, productSize, true);
        }

        private void RemoveProductsFromStopList(IUser user, IReadOnlyList<(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct product, IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductSize productSize)> productsWithSizes)
        {
            // An empty batch is rejected before the permission check runs.
            if (productsWithSizes.IsEmpty())
            {
                throw new ArgumentException("productsWithSizes cannot be empty.");
            }
            EditSessionWriter.CheckPermission(user, "remove products from stop list", Permission.CAN_EDIT_MENU);
            // API objects are mapped back to source products and sizes. A null size stays null,
            // which targets the product-wide entry.
            var productsWithSizesSources = productsWithSizes.Select(pws => (GetProductSource(pws.product), pws.productSize == null ? null : GetProductSizeSource(pws.productSize)))
                                                            .ToList();
            Log.Info($"Removing {productsWithSizesSources.Count} product(s) from stop list via Plugin API. User: '{user.Name}' ({user.Id})");
            // The whole batch goes to the stop list in one call.
            Services.StopList.RemoveProductsFromStopList(productsWithSizesSources);
        }

        private static void SetStopListProductRemainingAmount(IUser user, IProduct product, IProductSize productSize, decimal amount)
        {
            // Checks run in a fixed order before anything is stored: amount, then permission, then
            // whether the size fits the product's scale.
            EditSessionWriter.CheckProductAmount(amount);
            EditSessionWriter.CheckPermission(user, "set stop list product remaining amount", Permission.CAN_EDIT_MENU);
            if (!IsProductSizeInStopListApplicable(product, productSize))
            {
                throw new ArgumentException($"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");
            }
            Services.StopList.SetProductAmount(product, amount, user, productSize);
        }

        private void SetStopListProductsRemainingAmounts(IUser user, IReadOnlyList<(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct product, IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductSize productSize, decimal amount)> stopListItems)
        {
            if (stopListItems.IsEmpty())
            {
                throw new ArgumentException("stopListItems cannot be empty.");
            }
            EditSessionWriter.CheckPermission(user, "set stop list products remaining amounts", Permission.CAN_EDIT_MENU);
            // Every amount is checked before any conversion or service call, so one bad amount
            // rejects the whole batch.
            foreach (var stopListItem in stopListItems)
            {
                EditSessionWriter.CheckProductAmount(stopListItem.amount);
            }
            var stopListSourceItems = stopListItems.Select(psa => (GetProductSource(psa.product), psa.productSize == null ? null : GetProductSizeSource(psa.productSize), psa.amount))
                                                   .ToList();
            // Item1 is the source product and Item2 the source size. The first size that does not
            // fit throws, and nothing is written, because SetProductsAmounts runs only after this
            // loop finishes.
            foreach (var stopListSourceItem in stopListSourceItems)
            {
                if (!IsProductSizeInStopListApplicable(stopListSourceItem.Item1, stopListSourceItem.Item2))
                {
                    throw new ArgumentException($"Product size '{stopListSourceItem.Item2?.Name}' not applicable to product '{stopListSourceItem.Item1.Name}'");
                }
            }
            Services.StopList.SetProductsAmounts(stopListSourceItems, user);
        }

        private static void AddProductToStopList(IUser user, IProduct product, IProductSize productSize)
        {
            EditSessionWriter.CheckPermission(user, "add product to stop list", Permission.CAN_EDIT_MENU);
            if (!IsProductSizeInStopListApplicable(product, productSize))
            {
                throw new ArgumentException($"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");
            }
            // Adding a product means setting its remaining amount to zero, so no amount check is
            // needed.
            const decimal amount = 0;
            Services.StopList.SetProductAmount(product, amount, user, productSize);
        }

        private void AddProductsToStopList(IUser user, IReadOnlyList<(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct product, IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductSize productSize)> stopListItems)
        {
            if (stopListItems.IsEmpty())
            {
                throw new ArgumentException("stopListItems cannot be empty.");
            }
            EditSessionWriter.CheckPermission(user, "add products to stop list", Permission.CAN_EDIT_MENU);
            // The same zero remainder is applied to every item, and the same all-or-nothing size
            // check runs before the single service call.
            const decimal amount = 0;
            var stopListSourceItems = stopListItems.Select(psa => (GetProductSource(psa.product), psa.productSize == null ? null : GetProductSizeSource(psa.productSize), amount))
                                                   .ToList();
            foreach (var stopListSourceItem in stopListSourceItems)
            {
                if (!IsProductSizeInStopListApplicable(stopListSourceItem.Item1, stopListSourceItem.Item2))
                {
                    throw new ArgumentException($"Product size '{stopListSourceItem.Item2?.Name}' not applicable to product '{stopListSourceItem.Item1.Name}'");
                }
            }
            Services.StopList.SetProductsAmounts(stopListSourceItems, user);
        }

        /// <summary>
        /// Checks if scale size is applicable for product.
        /// </summary>
        /// <param name="product">Product.</param>
        /// <param name="productSize">Product size.</param>
        /// <returns><see langword="true"/>, if product size is applicable for product.</returns>
        private static bool IsProductSizeInStopListApplicable([NotNull] IProduct product, [CanBeNull] IProductSize productSize)
        {
            // A null product throws here before the scale lookup.
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            var productScale = Services.Products.GetProductScale(product);
            // A null size is accepted whatever the product's scale is. The final comparison also
            // yields true for a null size on a product without a scale.
            if (productSize == null && productScale != null)
            {
                return true;
            }
            // A non-null size fits only when its Scale equals the product's scale. For example, a
            // size from another scale, or a scaled size on a product without a scale, gives false.
            return productSize?.Scale == productScale;
        }
        #endregion

        #region products selling restrictions

        /// <summary>
        /// Проверяет лимиты на продажу блюд для указанного пользователя.
        /// </summary>
        private ProductsSellingRestrictions CheckStopListProductsSellingRestrictions(IUser user, Dictionary<ProductAndSize, decimal> productsAndAmount)
        {
            // The accepted range is 0.001 to 999.999 inclusive, so 0 and 1000 are both rejected.
            // Only the first invalid entry is reported, and its size is named when it has one.
            var invalidAmounts = productsAndAmount.Where(p => p.Value < 0.001m || p.Value > 999.999m).ToList();
            if (invalidAmounts.Count > 0)
            {
                var productWithWrongAmount = GetProductSource(invalidAmounts[0].Key.Product);
                if (invalidAmounts[0].Key.ProductSize != null)
                {
                    var productSizeWithWrongAmount = GetProductSizeSource(invalidAmounts[0].Key.ProductSize);
                    throw new ConstraintViolationException("Invalid product '{0}' ({1}) amount '{2}' with size '{3}' ({4}). Amount must be between {5} and {6}.",
                                                           productWithWrongAmount.Name, productWithWrongAmount.Id, invalidAmounts[0].Value, productSizeWithWrongAmount.Name, productSizeWithWrongAmount.Id, 0.001m, 999.999m);
                }
                throw new ConstraintViolationException("Invalid product '{0}' ({1}) amount '{2}'. Amount must be between {3} and {4}.",
                                                       productWithWrongAmount.Name, productWithWrongAmount.Id, invalidAmounts[0].Value, 0.001m, 999.999m);
            }
            var overdrafts = productsAndAmount.Select(pair =>
                                                      {
                                                          var productAndSize = pair.Key;
                                                          var amount = pair.Value;
                                                          // The product-wide overdraft is the requested amount
                                                          // minus the remainder stored without a size. The
                                                          // sized overdraft is computed only when a size is
                                                          // given, against that size's own remainder.
                                                          var overdraftCommon = amount - Services.StopList.GetAmount(this.GetProductSource(pair.Key.Product), null);
                                                          var overdraftSized = pair.Key.ProductSize != null
                                                                                   ? amount - Services.StopList.GetAmount(this.GetProductSource(pair.Key.Product), this.GetProductSizeSource(pair.Key.ProductSize))
                                                                                   : null;

                                                          return (productAndSize: productAndSize,
                                                                  overdraftCommon: overdraftCommon,
                                                                  overdraftSized: overdraftSized);
                                                      })
                                              .ToList();
            var overdraftsDictionary = new Dictionary<ProductAndSize, decimal>();
            // A positive sized overdraft takes precedence and is keyed with its size. Otherwise a
            // positive product-wide overdraft is keyed with a null size. For example, a request of
            // 3 with a sized remainder of 5 and a product-wide remainder of 1 records 2 under the
            // product-only key. Several sizes of one product falling back here share that key, and
            // the last one written is kept.
            foreach (var overdraft in overdrafts)
            {
                // The lifted comparison is false when overdraftSized is null, so entries without a
                // size go straight to the product-wide check.
                if (overdraft.overdraftSized > 0)
                {
                    overdraftsDictionary[overdraft.productAndSize] = overdraft.overdraftSized.Value;
                }
                else if (overdraft.overdraftCommon > 0)
                {
                    overdraftsDictionary[new ProductAndSize(overdraft.productAndSize.Product, null)] = overdraft.overdraftCommon.Value;
                }
            }
            // The outcome depends only on whether any overdraft exists, while the overdraft
            // amounts themselves are returned to the caller alongside it.
            var sellingPossibility = GetSellingPossibility(overdraftsDictionary, user);
            return new ProductsSellingRestrictions(sellingPossibility, overdraftsDictionary);
        }

        /// <summary>
        /// Overdraft amounts play no part here. Only whether the map is empty and whether the user
        /// holds CAN_EDIT_MENU decide the result.
        /// </summary>
        private static ProductsSellingPossibility GetSellingPossibility(Dictionary<ProductAndSize, decimal> overdrafts, IUser user)
        {
            // Превышения нет вообще
            if (overdrafts.Count <= 0)
            {
                return ProductsSellingPossibility.Possible;
            }
            // Превышение есть, но у юзера нет права на редактирование, отказ в продаже
            if (!user.Allowed(Permission.CAN_EDIT_MENU))
            {
                return ProductsSellingPossibility.Impossible;
            }
            // Превышение есть, но у юзера есть право на редактирование
            return ProductsSellingPossibility.PossibleWithPermission;
        }
        #endregion products selling restrictions
	}
}
