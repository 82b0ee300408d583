/*
 * Extension methods that answer point-of-sale questions about products and order entries: cooking
 * place, required modifiers that fail validation, marking rules, whether fractional amounts are
 * allowed, fiscal cheque data for several fiscal regimes, amount factors, allergen strings, unit
 * weight and product size choice. Most of them read global state through ServiceFactory.Instance
 * (license, config, product and allergen services), so their results follow the current
 * configuration and not only their arguments. The marking checks build on CanSetMark. The size
 * helpers form a chain: CoerceProductSize asks IsProductSizeAvailable and falls back to
 * GetDefaultOrFirstAvailableProductSize, and both resolve the product's scale through the products
 * service.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class ProductExtensions
	{
		/// <summary>
		/// GetGtinCode returns the first barcode whose text has exactly this many characters.
		/// </summary>
		private const int GtinCodeLength = 14;

		public static ICookingPlaceType GetCookingPlaceType(this IProduct product)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}

			var result = product.CookingPlaceType;
			if (result == null)
			{
				// A product with no cooking place type is a configuration error, and the message
				// names the product.
				throw new CookingPlaceTypeNotConfiguredException(String.Format(CommonUILocalResources.CookingPlaceTypeErrorFormat, product.Name));
			}
			return result;
		}

		public static IEnumerable<ISimpleChoiceBinding> GetRequiredInvalidSimpleChoiceBindings(this IProduct product, IProductSize productSize, IClientPriceCategory priceCategory, IPriceListDocument selectedPriceListDocumentBySchedule, bool useBasePriceListDocument)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}

			// A binding counts as required only when its MinimumAmount is above zero. Where is
			// deferred, so validity is checked against the products service each time the result
			// is enumerated, not when this method is called.
			return product.SimpleModifiers.Where(cb => cb.MinimumAmount > 0 && !ServiceFactory.Instance.Products.IsValid(cb, productSize, priceCategory, selectedPriceListDocumentBySchedule, useBasePriceListDocument));
		}

		public static IEnumerable<IGroupChoiceBinding> GetRequiredInvalidGroupChoiceBindings(this IProduct product, IProductSize productSize, IClientPriceCategory priceCategory, IPriceListDocument selectedPriceListDocumentBySchedule, bool useBasePriceListDocument)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}

			return product.GroupModifiers.Where(cb => cb.MinimumAmount > 0 && !ServiceFactory.Instance.Products.IsValid(cb, productSize, priceCategory, selectedPriceListDocumentBySchedule, useBasePriceListDocument));
		}

		public static bool IsOuter(this IProduct product)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}

			return product.Type == ProductType.OUTER;
		}

		public static bool IsVisibleForCurrentDepartment(this IProductTreeEntity product)
		{
			return ServiceFactory.Instance.Products.IsVisibleInCurrentDepartment(product);
		}

		public static bool CanSetMark(this IProduct product)
		{
			// There is no null check here, so product must be non-null. Marking needs a marked
			// nomenclature code and no modifier schema.
			return product.OuterEconomicActivityNomenclatureCode != null
				&& product.OuterEconomicActivityNomenclatureCode.IsMarked
				&& product.ModifierSchema == null;
		}

		public static bool CanSetMarkPerUnit(this IProduct product)
		{
			if (!product.CanSetMark())
			{
				return false;
			}

			// These are the same conditions as CanChangeAmountIfMarked. Per-unit marks are ruled
			// out when multi-quantity marks are licensed, when the product is sold by balance, or
			// under the Ukrainian fiscalization feature.
			var isUkraineFiscalization = ServiceFactory.Instance.License
				.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_UKRAINE_FISCALIZATION);
			return !ServiceFactory.Instance.License.IsMultiQtyMarksActive
				&& !product.UseBalanceForSell
				&& !isUkraineFiscalization;
		}

		public static bool CanChangeAmountIfMarked(this IProduct product)
		{
			if (!product.CanSetMark())
			{
				return false;
			}

			var isUkraineFiscalization = ServiceFactory.Instance.License
				.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_UKRAINE_FISCALIZATION);
			return !ServiceFactory.Instance.License.IsMultiQtyMarksActive
				&& !product.UseBalanceForSell
				&& !isUkraineFiscalization;
		}

		public static bool SupportsMultiQtyMarks(this IProduct product)
		{
			// This is the counterpart of CanSetMarkPerUnit. It needs the multi-quantity license
			// flag to be on, and a product that has containers is excluded.
			return ServiceFactory.Instance.License.IsMultiQtyMarksActive
				&& product.CanSetMark()
				&& !product.UseBalanceForSell
				&& !product.Containers.Any();
		}

		public static string GetKitchenNameOrDefault(this IProduct product)
		{
			// An empty or null kitchen name falls back to the localized menu name.
			return product.KitchenName.IsNullOrEmpty() ? product.GetLocalizedName() : product.KitchenName;
		}

		public static string GetLocalizedName(this IProduct product)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}

			// The foreign name is used only when the cafe setting is on and the product actually
			// has a non-empty FullNameEnglish.
			return ServiceFactory.Instance.Config.CafeSetup.Instance.UseForeignNameForMenuAndBills &&
			       !String.IsNullOrEmpty(product.FullNameEnglish)
				? product.FullNameEnglish
				: product.Name;
		}

		public static bool FractionAmountForbidden(this IProduct product, IUser user)
		{
			// The user's permission is checked before the config mode, so a denied user is refused
			// even in ALLOWED mode. A null user skips this check.
			if (user != null && !user.Allowed(Permission.CAN_ENTER_FRACTIONAL_PRODUCT_AMOUNT))
			{
				return true;
			}

			var fractionalProductAmountMode = ServiceFactory.Instance.Config.FractionalProductAmountMode;
			if (fractionalProductAmountMode == FractionalProductAmountMode.ALLOWED)
			{
				return false;
			}

			if (fractionalProductAmountMode == FractionalProductAmountMode.DENIED)
			{
				return true;
			}

			if (fractionalProductAmountMode == FractionalProductAmountMode.WEIGHT_ONLY)
			{
				// In WEIGHT_ONLY mode only products sold by balance may take fractional amounts.
				return !product.UseBalanceForSell;
			}

			throw new NotSupportedException();
		}

		public static IModifierSchemaAddition GetModifierSchemaAddition(
			this IReadOnlyCollection<IModifierSchemaAddition> additions, IProductGroup parentGroup, IProduct modifierProduct)
		{
			// Interface operands compare by reference here. The method returns null when no
			// addition matches both the modifier product and its parent group.
			return additions.FirstOrDefault(i => i.Product == modifierProduct && i.ProductGroup == parentGroup);
		}

		public static Ffd12ChequeSaleData GetFfd12ChequeSaleData(this IDishOrderEntry orderEntry,
			ICommodityMarkInfo commodityMark = null,
			bool isDelete = false)
		{
			// Without an explicit mark, the entry's own mark is used.
			if (commodityMark == null)
			{
				commodityMark = orderEntry.CommodityMark;
			}

			var isFractionalAmount = (commodityMark?.FractionalAmount).HasValue;
			// Unit is computed before the null check, so a line without a mark still carries its
			// unit.
			var data = new Ffd12ChequeSaleData
			{
				Unit = commodityMark.GetFfd12Unit(orderEntry.Dish.MeasuringUnit),
			};

			if (commodityMark == null)
			{
				return data;
			}

			data.MarkingCode = commodityMark.MarkBarcode;
			var packagingAmount = isFractionalAmount ? (int?)commodityMark.Container?.Amount : null;
			var fractionalAmount = isFractionalAmount ? commodityMark.FractionalAmount : null;
			// A fractional amount equal to the whole package is treated as a whole sale. For
			// example, container 10 and fractional 10 clears both and marks the line
			// non-fractional, while 3 of 10 gives numerator 3 and denominator 10.
			if (packagingAmount != null && fractionalAmount != null
				&& packagingAmount == fractionalAmount)
			{
				packagingAmount = null;
				fractionalAmount = null;
				isFractionalAmount = false;
			}

			data.AmountDenominator = packagingAmount;
			data.AmountNumerator = fractionalAmount;
			data.Status = commodityMark.GetMarkingFfd12Status(isFractionalAmount, isDelete);
			data.IsFractionalAmount = isFractionalAmount;
			return data;
		}

		public static Ffd12ChequeSaleData GetFfd12ChequeSaleData(this IProduct product,
			ICommodityMarkInfo commodityMark, bool isDelete = false)
		{
			// This is the same derivation as the order-entry overload, but the mark is passed in
			// and the unit comes from the product's measuring unit.
			var isFractionalAmount = commodityMark?.FractionalAmount != null;
			var data = new Ffd12ChequeSaleData
			{
				Unit = commodityMark.GetFfd12Unit(product.MeasuringUnit),
			};

			if (commodityMark == null)
			{
				return data;
			}

			data.MarkingCode = commodityMark.MarkBarcode;
			var packagingAmount = isFractionalAmount ? (int?)commodityMark.Container?.Amount : null;
			var fractionalAmount = isFractionalAmount ? commodityMark.FractionalAmount : null;
			if (packagingAmount != null && fractionalAmount != null
				&& packagingAmount == fractionalAmount)
			{
				packagingAmount = null;
				fractionalAmount = null;
				isFractionalAmount = false;
			}

			data.AmountDenominator = packagingAmount;
			data.AmountNumerator = fractionalAmount;
			data.Status = commodityMark.GetMarkingFfd12Status(isFractionalAmount, isDelete);
			data.IsFractionalAmount = isFractionalAmount;
			return data;
		}

		public static UkraineChequeSaleData GetUkraineChequeSaleData(this IDishOrderEntry orderEntry,
			string productBarcode)
		{
			// The list holds at most the entry's single mark barcode.
			var markingCodes = new List<string>();
			if (orderEntry.CommodityMark != null)
			{
				markingCodes.Add(orderEntry.CommodityMark.MarkBarcode);
			}

			return new UkraineChequeSaleData
			{
				MarkingCodes = markingCodes,
				ContainerBarcode = !String.IsNullOrEmpty(productBarcode) ? productBarcode : orderEntry.Dish.DefaultBarcode,
			};
		}

		public static KzChequeSaleData GetKzChequeSaleData(this IDishOrderEntry orderEntry)
		{
			return new KzChequeSaleData
			{
				Unit = CommodityMarkExtensions.GetFfdWebkassaUnit(orderEntry.Dish.MeasuringUnit),
			};
		}

		public static string TryConvertMarkToCommodityCode(this IDishOrderEntry orderEntry)
		{
			// Uses the mark stored on the entry itself.
			return TryConvertMarkToCommodityCode(orderEntry, orderEntry.CommodityMark);
		}

		public static string TryConvertMarkToCommodityCode(this IDishOrderEntry orderEntry, ICommodityMarkInfo commodityMark)
		{
			try
			{
				// Only DataMatrix barcodes yield a commodity code. Other barcode types, or no mark
				// at all, give null.
				var barcode = (commodityMark?.Barcode) as BarcodeDataMatrix;
				if (barcode == null)
				{
					return null;
				}
				return barcode.CommodityCode;
			}
			catch (Exception ex)
			{
				// Any parse failure is logged at debug level under the entry's runtime type and
				// turned into a null result instead of an exception.
				LogFactory.Instance.GetLogger(orderEntry.GetType())
					.Debug($"Failed to extract commodity code from barcode [{commodityMark?.MarkBarcode}]: {ex.Message}");
				return null;
			}
		}

		private static string ConvertToAscii(string barcode)
		{
			// Each ASCII byte becomes two uppercase hex digits, for example "AB" gives "4142".
			// Non-ASCII characters are encoded by Encoding.ASCII as '?' (3F).
			return string.Join(string.Empty, Encoding.ASCII.GetBytes(barcode).Select(c => string.Format("{0:X2}", Convert.ToInt32(c))));
		}

		private static string ConvertToHexString(string gtin)
		{
			// The text must parse as Int64 or Convert throws. The result is uppercase hex
			// left-padded to 12 characters, for example "255" gives "0000000000FF", and longer
			// values are not truncated.
			return Convert.ToInt64(gtin).ToString("X", CultureInfo.InvariantCulture).PadLeft(12, '0');
		}

		public static string GetGtinCode(this IProduct dish)
		{
			// Returns null when no barcode has GTIN length.
			return dish.Barcodes.Select(t => t.First).FirstOrDefault(i => i.Length == GtinCodeLength);
		}

		public static decimal GetAmountFactor(this IProduct product, IProductSize size, decimal amount)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}

			var factors = product.SizeFactors;
			IReadOnlyList<ProductSizeFactor> factor;
			// The default factor applies when there is no size, the product has no factor table,
			// or there is no entry for this size.
			if (size == null || factors == null || !factors.TryGetValue(size, out factor))
			{
				return ProductSizeServerConstants.INSTANCE.DefaultAmountFactor;
			}

			// Leading entries whose threshold Amount exceeds the requested amount are skipped, and
			// the first remaining factor wins. With entries ordered (10, 0.8), (5, 0.9), (0, 1.0),
			// an amount of 7 gives 0.9. If every threshold exceeds the amount, the default is
			// returned.
			return factor.SkipWhile(x => amount < x.Amount).Select(g => g.Factor).DefaultIfEmpty(
				ProductSizeServerConstants.INSTANCE.DefaultAmountFactor).First();
		}

		private static IEnumerable<IAllergenGroup> GetAllergens(this IProduct product)
		{
			return ServiceFactory.Instance.AllergenGroup.GetAllergenGroupsForProduct(product.Id);
		}

		public static string GetAllergenNamesString(this IProduct product)
		{
			return product.GetAllergens()
				.Select(a => a.Name)
				.Distinct()
				.JoinWithComma();
		}

		public static string GetAllergenCodesString(this IProduct product)
		{
			return product.GetAllergens()
				.Select(a => a.Code)
				.Distinct()
				.JoinWithComma();
		}

		private static IEnumerable<IAllergenGroup> GetAllergens(this IEnumerable<IProduct> products)
		{
			// Flattens the groups of all products, so that the string methods below list each
			// shared allergen once after Distinct.
			return products
				.SelectMany(p => ServiceFactory.Instance.AllergenGroup.GetAllergenGroupsForProduct(p.Id));
		}

		public static string GetAllergenNamesString(this IEnumerable<IProduct> products)
		{
			return products.GetAllergens()
				.Select(a => a.Name)
				.Distinct()
				.JoinWithComma();
		}

		public static string GetAllergenCodesString(this IEnumerable<IProduct> products)
		{
			return products.GetAllergens()
				.Select(a => a.Code)
				.Distinct()
				.JoinWithComma();
		}

		public static decimal? GetUnitWeight(this IProduct product, IProductSize itemProductSize, Func<decimal> getAmount)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}

			// Only dishes, modifiers, prepared products and goods have a unit weight. Other types
			// give null.
			if (!product.Type.In(ProductType.DISH, ProductType.MODIFIER, ProductType.PREPARED, ProductType.GOODS))
			{
				return null;
			}

			if (product.MeasuringUnit.Kind == MeasuringUnitKind.Piece)
			{
				// For piece-measured products the amount itself is the result. getAmount is
				// invoked only on this branch.
				return getAmount();
			}

			if (!product.IsCalculatedUnitWeight)
			{
				return product.UnitWeight;
			}

			// A calculated weight is taken from the assembly chart for the given size through the
			// cache.
			return ProductUnitWeightCache.GetUnitWeightFromAssemblyChart(product, itemProductSize);
		}

		public static IProductSize CoerceProductSize(this IProduct product, IProductSize productSize)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}

			if (!product.IsProductSizeAvailable(productSize))
			{
				// A missing or unusable size is replaced by the default one. The replacement is
				// null when the product has no scale.
				return product.GetDefaultOrFirstAvailableProductSize();
			}
			return productSize;
		}

		public static bool IsProductSizeAvailable(this IProduct product, IProductSize productSize)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}

			var productScale = ServiceFactory.Instance.Products.GetProductScale(product);
			// A product without a scale accepts only a null size. If exactly one of the two is
			// null, the size is rejected.
			if (productScale == null && productSize == null)
			{
				return true;
			}

			if (productScale == null || productSize == null)
			{
				return false;
			}

			// Otherwise the size must be live, belong to the product's scale, and not be disabled
			// for this product.
			return !productSize.Deleted
				&& productSize.Scale == productScale
				&& !product.DisabledSizes.Contains(productSize);
		}

		public static IProductSize GetDefaultOrFirstAvailableProductSize(this IProduct product)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}

			var productScale = ServiceFactory.Instance.Products.GetProductScale(product);
			if (productScale == null)
			{
				return null;
			}

			// The scale's available default size is preferred. Failing that, the available size
			// with the lowest Index is used, or null if none remain.
			var productSize =
				productScale.GetAvailableDefaultSize(product.DisabledSizes)
				?? productScale.GetAvailableSizes(product.DisabledSizes).OrderBy(size => size.Index).FirstOrDefault();
			return productSize;
		}
	}
}
