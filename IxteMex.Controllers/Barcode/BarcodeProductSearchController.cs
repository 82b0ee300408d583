/*
 * Routes each scanned barcode either to a product lookup or to an event for its mark type, limited
 * by the flags in SearchScope. Each instance subscribes to the global BarcodeReceived event in its
 * constructor. The handler tries barcode kinds in a fixed order, and the first path that claims
 * the scan sets e.Result to true and stops. Product lookups go through GetFilteredProducts, which
 * is called again on every lookup. Matches are passed to ViewManager.InputEvents through the UI
 * dispatcher, mostly without waiting, so a true result means the scan was claimed, not that the
 * product is already in the order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Controllers.Barcode
{
	internal sealed class BarcodeProductSearchController : Controller, IBarcodeProductSearchController, IDisposable
	{
		/// <summary>
		/// Called once per lookup rather than cached, so the filter-based constructor sees the
		/// product list as it is at scan time, while the collection-based constructor always
		/// searches the same captured collection.
		/// </summary>
		public Func<IEnumerable<IProductModel>> GetFilteredProducts { get; set; }

		public BarcodeProductSearchScope SearchScope { get; set; }

		/// <summary>
		/// Both public constructors funnel here, so the null check and the event subscription
		/// happen exactly once per instance.
		/// </summary>
		private BarcodeProductSearchController(Func<IEnumerable<IProductModel>> getFilteredProducts, BarcodeProductSearchScope searchScope)
		{
			if(getFilteredProducts == null)
				throw new ArgumentNullException(nameof(getFilteredProducts));

			GetFilteredProducts = getFilteredProducts;
			SearchScope = searchScope;

			// The subscription is to a static event, so every live instance receives every scan
			// and may claim it independently.
			IxteMex.Common.Ui.MvcFramework.Events.BarcodeReceived += Events_BarcodeReceived;
		}

		/// <summary>
		/// The lambda captures the given collection itself, so later changes to that collection are
		/// visible to lookups.
		/// </summary>
		public BarcodeProductSearchController(IReadOnlyCollection<IProductModel> products, BarcodeProductSearchScope searchScope)
			: this(() => products, searchScope) { }

		// Searches the products that the product tree filter shows.
		public BarcodeProductSearchController(IProductTreeFilter productTreeFilter, BarcodeProductSearchScope searchScope)
			: this(() => ModelFactory.AllProducts.GetAllProducts().Where(productTreeFilter.Check), searchScope) { }

		/// <summary>
		/// Checks run from the most specific barcode kind to the generic fallback. Reordering them
		/// changes which handler claims a scan. A DataMatrix mark, for example, is tried as a
		/// product first, then as an EGAIS mark, then as a tobacco mark. When nothing claims the
		/// scan, e.Result is left as it was.
		/// </summary>
		private void Events_BarcodeReceived(object sender, EventArgsWithResult<IBarcode, bool> e)
		{
			var barcode = e.Value as BarcodeEan13;
			// For an internal EAN-13, the weight path is tried before the piece path. If a path
			// returns false (zero amount or no matching article), the next path is tried, ending
			// with an exact container barcode match.
			if(barcode != null && SearchScope.HasFlag(BarcodeProductSearchScope.Ean13))
			{
				if(IsWeightBarcode(barcode) && ProcessWeightProductBarcode(barcode))
				{
					e.Result = true;
					return;
				}
				if(IsPieceBarcode(barcode) && ProcessPieceProductBarcode(barcode))
				{
					e.Result = true;
					return;
				}
				if(ProcessContainerBarcode(barcode.ToString()))
				{
					e.Result = true;
					return;
				}
			}

			var code128 = e.Value as BarcodeCode128;
			// Only internal Code128 codes take this route, and they are gated by the Ean13 scope
			// flag, the same as EAN-13. Non-internal Code128 codes fall through to the Belarus,
			// Ukraine and generic checks below.
			if(code128 != null && code128.IsInternal && SearchScope.HasFlag(BarcodeProductSearchScope.Ean13))
			{
				if(IsWeightBarcode(code128) && ProcessWeightProductBarcode(code128))
				{
					e.Result = true;
					return;
				}
				if(IsPieceBarcode(code128) && ProcessPieceProductBarcode(code128))
				{
					e.Result = true;
					return;
				}
				if(ProcessContainerBarcode(code128.ToString()))
				{
					e.Result = true;
					return;
				}
			}

			var ean8 = e.Value as BarcodeEan8;
			// EAN-8 codes are matched only against container barcodes and have no weight or piece
			// form.
			if(ean8 != null && SearchScope.HasFlag(BarcodeProductSearchScope.Ean8) && ProcessContainerBarcode(ean8.ToString()))
			{
				e.Result = true;
				return;
			}

			// нужно этот ифчик после всех, кроме ean-13, кода128 и ean8
			if(BarcodeBelarus.IsValid(e.Value.BarcodeString) && SearchScope.HasFlag(BarcodeProductSearchScope.BelarusMark))
			{
				IxteMex.Common.Ui.MvcFramework.Events.OnBelarusMarkBarcodeScanned(this, new EventArgsWithResult<IBarcode, bool>(e.Value));
				e.Result = true;
				return;
			}

			// Reached for any Code128 that was not claimed above, including an internal one whose
			// article was not found.
			var ukraineCode128 = e.Value as BarcodeCode128;
			if(ukraineCode128 != null && ukraineCode128.IsUkraineMark() && SearchScope.HasFlag(BarcodeProductSearchScope.UkraineMark))
			{
				IxteMex.Common.Ui.MvcFramework.Events.OnUkraineMarkBarcodeScanned(this, new EventArgsWithResult<IBarcode, bool>(ukraineCode128));
				e.Result = true;
				return;
			}

			// Any PDF417 is claimed as soon as the flag is set, without a product lookup.
			var pdf417 = e.Value as BarcodePdf417;
			if(pdf417 != null && SearchScope.HasFlag(BarcodeProductSearchScope.Pdf417))
			{
				IxteMex.Common.Ui.MvcFramework.Events.OnEgaisMarkBarcodeScanned(this, new EventArgsWithResult<IBarcode, bool>(pdf417));
				e.Result = true;
				return;
			}

			var dataMatrix = e.Value as BarcodeDataMatrix;
			// This branch needs both the DataMatrix and Product flags. If no product matches the
			// GTIN, the code falls through, so the same scan can still be raised as an EGAIS or
			// tobacco mark.
			if(dataMatrix != null && dataMatrix.IsMark() && SearchScope.HasFlag(BarcodeProductSearchScope.DataMatrix)
				&& SearchScope.HasFlag(BarcodeProductSearchScope.Product) && ProcessDataMatrixBarcode(dataMatrix))
			{
				e.Result = true;
				return;
			}

			if(dataMatrix != null && dataMatrix.IsEgaisMark() && SearchScope.HasFlag(BarcodeProductSearchScope.DataMatrix))
			{
				IxteMex.Common.Ui.MvcFramework.Events.OnEgaisMarkNewFormatBarcodeScanned(this, new EventArgsWithResult<IBarcode, bool>(dataMatrix));
				e.Result = true;
				return;
			}

			if(dataMatrix != null && dataMatrix.IsMark() && SearchScope.HasFlag(BarcodeProductSearchScope.TobaccoMark))
			{
				IxteMex.Common.Ui.MvcFramework.Events.OnTobaccoMarkBarcodeScanned(this, new EventArgsWithResult<IBarcode, bool>(dataMatrix));
				e.Result = true;
				return;
			}

			// ArbitraryBarcode is matched by its Value rather than by ToString().
			var arbitraryBarcode = e.Value as ArbitraryBarcode;
			if(arbitraryBarcode != null && SearchScope.HasFlag(BarcodeProductSearchScope.Arbitrary) && ProcessContainerBarcode(arbitraryBarcode.Value))
			{
				e.Result = true;
				return;
			}

			// фоллбэк на произвольный баркод
			if(ProcessCustomBarcode(e.Value.BarcodeString))
			{
				e.Result = true;
				return;
			}

			// Without the Mark flag, an unmatched scan is only logged and the user sees nothing.
			if(!SearchScope.HasFlag(BarcodeProductSearchScope.Mark))
			{
				Log.WarnFormat("No product have container with barcode = {0}", e.Value);
				return;
			}

			if(SearchScope.HasFlag(BarcodeProductSearchScope.Product))
			{
				// Strings longer than 25 characters get the EGAIS warning with a recommendation.
				// Shorter strings are shown as a container barcode that was not found.
				if(e.Value.BarcodeString.Length > 25)
					ShowEgaisMarkNotFoundWarning();
				else
					ShowContainerBarcodeNotFoundWithoutRecommendationWarning(e.Value.ToString());

				return;
			}

			// Reached with Mark set and Product unset.
			ShowEgaisMarkNotFoundWithoutRecommendationWarning();
		}

		/// <summary>
		/// Returns true as soon as a product is found. The UI event is queued on a worker task, and
		/// exceptions from it are passed back to the UI thread.
		/// </summary>
		private bool ProcessContainerBarcode(string barcodeString)
		{
			var matchProduct = TryGetProductByBarcode(barcodeString);
			if(matchProduct == null)
				return false;

			Task.Run(() => UiDispatcher.Execute(() => ViewManager.InputEvents.OnProductBarcodeScanned(
				new ModelEventArgs<IProductModel, BarcodeContainer>(matchProduct.Value.product, new BarcodeContainer(matchProduct.Value.container, barcodeString, barcodeString)))))
				.RethrowExceptionToUiThread();

			return true;
		}

		/// <summary>
		/// GTIN lookup falls back in order: the raw GTIN, then its EAN-13 form, then its EAN-8
		/// form. The stored barcode is whichever of these matched. A false return only when none
		/// match lets the handler try the mark-only events.
		/// </summary>
		private bool ProcessDataMatrixBarcode(BarcodeDataMatrix barcode)
		{
			var matchedBarcode = barcode.Gtin;
			var matchProduct = TryGetProductByBarcode(matchedBarcode);

			if(matchProduct == null && barcode.TryGetEan13FromGtin(out var gtin13))
			{
				matchedBarcode = gtin13;
				matchProduct = TryGetProductByBarcode(matchedBarcode);
			}

			if(matchProduct == null && barcode.TryGetEan8FromGtin(out var gtin8))
			{
				matchedBarcode = gtin8;
				matchProduct = TryGetProductByBarcode(matchedBarcode);
			}

			if(matchProduct == null)
				return false;

			var product = matchProduct.Value.product;
			var container = matchProduct.Value.container;

			// A found product that cannot carry a mark is added as an ordinary container scan,
			// keeping both the matched code and the original GTIN.
			if(!product.BaseProduct.CanSetMark())
			{
				Log.Info($"Product {product.BaseProduct.Name} was found by marking code, but is not marked. Product will be added without commodity mark attributes.");
				Task.Run(() => UiDispatcher.Execute(() => ViewManager.InputEvents.OnProductBarcodeScanned(
					new ModelEventArgs<IProductModel, BarcodeContainer>(product, new BarcodeContainer(container, matchedBarcode, barcode.Gtin)))));
				return true;
			}
	
			// Если введённый код весовой, а у товара отключена опция работы с весами, то выводим предупреждение.
			if(barcode.Weight != null && int.TryParse(barcode.Weight, out _) && !product.BaseProduct.UseBalanceForSell)
			{
				// Returning true claims the scan, so the warning is the only outcome and the
				// product is not added.
				Log.Warn($"Product {product.BaseProduct.Name} doesnt use balance for sell and cannot be added to order by weighted marking code.");
				Services.Messages.AddWarningMessage(String.Format(BarcodeEditorLocalResources.MarkWithWeightWarning, product.BaseProduct.Name), "velvoBex", CommonConstants.RemoveWarningMessagesInterval);
				return true;
			}

			// Only marked products reach the DataMatrix-specific event, which receives the whole
			// barcode rather than a container.
			Task.Run(() => UiDispatcher.Execute(() => ViewManager.InputEvents.OnProductDataMatrixBarcodeScanned(
				new ModelEventArgs<IProductModel, BarcodeDataMatrix>(product, barcode))));
			return true;
		}

		/// <summary>
		/// Comparison is ordinal and exact. SingleOrDefault throws if one product has two
		/// containers with this same barcode. When several products match, a warning lists their
		/// article numbers and the first in GetFilteredProducts order wins.
		/// </summary>
		private (IProductModel product, IContainer container)? TryGetProductByBarcode(string barcodeString)
		{
			var productContainerPairs = GetFilteredProducts().Select(product => (
				product,
				container: product.BaseProduct.Barcodes.Where(pair => pair.First == barcodeString).Select(pair => pair.Second).SingleOrDefault()))
				.Where(a => a.container != null)
				.Select(a => new { Product = a.product, Container = a.container })
				.ToList();

			if(productContainerPairs.Count == 0)
				return null;

			if(productContainerPairs.Count > 1)
				Log.WarnFormat("More than one product have containers with barcode = {0}. Art.No. {1}", barcodeString, productContainerPairs.Select(m => m.Product.BaseProduct.Num).Join(", "));

			return (productContainerPairs[0].Product, productContainerPairs[0].Container);
		}

		private bool ProcessCustomBarcode(string barcode)
		{
			// The CommodityMark scope flag is passed along so subscribers know whether to check a
			// commodity mark.
			var checkCommodityMark = (SearchScope & BarcodeProductSearchScope.CommodityMark)!=0;
			var args = new EventArgsWithResult<(string barcode, bool checkCommodityMark), bool>((barcode, checkCommodityMark));

			// Raised synchronously, unlike the product events, because the result is read right
			// after the call. It stays false unless a subscriber sets it.
			ViewManager.InputEvents.OnCustomBarcodeScanned(args);

			Log.DebugFormat("Processed {0} as a custom barcode", barcode);
			return args.Result;
		}

		private void ShowContainerBarcodeNotFoundWithoutRecommendationWarning(string barcodeString)
		{
			Log.WarnFormat("No product have container with barcode = {0}", barcodeString);
			// The barcode is escaped so control characters from the scanner appear as visible text
			// in the warning.
			ShowWarningMessage(string.Format(BarcodeEditorLocalResources.BarcodeNotFoundWarningFormat, ScreenBarCode(barcodeString)));
		}

		private void ShowEgaisMarkNotFoundWarning()
		{
			Log.WarnFormat($"Could not read egais mark");
			ShowWarningMessage(BarcodeEditorLocalResources.EgaisMarkNotFoundAndRecommendationWarningFormat);
		}

		private void ShowEgaisMarkNotFoundWithoutRecommendationWarning()
		{
			Log.WarnFormat($"Could not read egais mark");
			ShowWarningMessage(BarcodeEditorLocalResources.EgaisMarkNotFoundWarningFormat);
		}

		private IProductModel GetOneProductByBarcode(BarcodeEan13 barcode)
		{
			var article = barcode.ProductArticle;
			// Matches the article from the barcode to the product's Num exactly. If several match,
			// a warning is logged and the first one is used.
			var products = GetFilteredProducts().Where(product => product.BaseProduct.Num == article).ToList();

			if(products.Count == 0)
			{
				Log.WarnFormat("No product have article = {0}", article);
				return null;
			}

			if(products.Count > 1)
				Log.WarnFormat("More than one product have article = {0}", article);

			return products[0];
		}
		private bool ProcessWeightProductBarcode(BarcodeEan13 barcode)
		{
			// Only a zero weight is rejected here. Returning false lets the handler go on to the
			// piece and container paths.
			if(barcode.ProductWeight == 0)
			{
				Log.Warn($"Invalid barcode '{barcode.BarcodeString}' for product with amount {barcode.ProductWeight}. "
						 + $"Amount value must be greater than {0M} and less or equal to {99.999M}");
				return false;
			}

			var product = GetOneProductByBarcode(barcode);
			if(product == null)
				return false;

			var components = new BarcodeWithProductAmount(barcode.BarcodeString, barcode.ProductWeight);
			// The amount in the barcode travels with the product, so the UI adds that quantity
			// instead of one unit.
			Task.Run(() => UiDispatcher.Execute(() => ViewManager.InputEvents.OnProductWithAmountBarcodeScanned(
				new ModelEventArgs<IProductModel, BarcodeWithProductAmount>(product, components))));
			return true;
		}
		private bool ProcessPieceProductBarcode(BarcodeEan13 barcode)
		{
			// A zero amount returns false so the container match can still claim the scan.
			if(barcode.ProductAmount == 0)
			{
				Log.Warn($"Invalid barcode '{barcode.BarcodeString}' for product with amount {barcode.ProductAmount}. "
					     + $"Amount value must be greater than {0} and less or equal to {BarcodeEan13.ProductPieceAmountMax}");
				return false;
			}
			// An amount over ProductPieceAmountMax returns true after the warning. This claims the
			// scan, so neither the container lookup nor the fallbacks run, and no product is
			// added.
			if(barcode.ProductAmount > BarcodeEan13.ProductPieceAmountMax)
			{
				Log.Warn($"Invalid barcode '{barcode.BarcodeString}' for product with amount {barcode.ProductAmount}. "
						 + $"Amount value must be greater than {0} and less or equal to {BarcodeEan13.ProductPieceAmountMax}");
				ShowWarningMessage(string.Format(BarcodeEditorLocalResources.InvalidProductAmountForBarcodeMessageTemplate, BarcodeEan13.ProductPieceAmountMax));
				return true;
			}

			var product = GetOneProductByBarcode(barcode);
			if(product == null)
				return false;

			var components = new BarcodeWithProductAmount(barcode.BarcodeString, barcode.ProductAmount);
			// Queued with ExecuteAsync directly, without the worker Task.Run used by the weight
			// path.
			UiDispatcher.ExecuteAsync(() => ViewManager.InputEvents.OnProductWithAmountBarcodeScanned(
				new ModelEventArgs<IProductModel, BarcodeWithProductAmount>(product, components)));
			return true;
		}

		private static void ShowWarningMessage(string message)
		{
			Services.Messages.AddWarningMessage(message, "velvoBex", CommonConstants.RemoveWarningMessagesInterval);
		}

		private static bool IsWeightBarcode(BarcodeEan13 barcode)
		{
			// Only the last decimal digit of the configured prefix is compared. For example, a
			// configured prefix of 23 gives 23 % 10 = 3, so any internal code whose SecondNum is 3
			// counts as a weight code. If both prefixes end in the same digit, the weight path is
			// tried first.
			return barcode.IsInternal && barcode.SecondNum == Services.Config.CafeSetup.Instance.PrefixBarcodeWeightGoods % 10;
		}

		private static bool IsPieceBarcode(BarcodeEan13 barcode)
		{
			return barcode.IsInternal && barcode.SecondNum == Services.Config.CafeSetup.Instance.PrefixBarcodePieceGoods % 10;
		}

		/// <summary>
		/// For example, a scanned string ending in a line feed is shown with a literal backslash-n
		/// instead of breaking the message line.
		/// </summary>
		private static string ScreenBarCode(string barcode)
		{
			return barcode.Replace("\n", @"\n")
			              .Replace("\r", @"\r")
			              .Replace("\t", @"\t");
		}

		private static string CleanBarCode(BarcodeEan13 barcode)
		{
			return ScreenBarCode($"{barcode}");
		}

		// Перегрузка для Code128, чтобы не трогать Ean13
		private IProductModel GetOneProductByBarcode(BarcodeCode128 barcode)
		{
			// Leading zeros are stripped from Num before the comparison. For example, a product
			// numbered 000123 matches an article of 123.
			var article = barcode.ProductArticle;
			var products = GetFilteredProducts()
				.Where(product => product.BaseProduct.Num.TrimStart('0') == article)
				.ToList();

			if(products.Count == 0)
			{
				Log.WarnFormat("No product have article = {0}", article);
				return null;
			}

			if(products.Count > 1)
				Log.WarnFormat("More than one product have article = {0}", article);

			return products[0];
		}

		private bool ProcessWeightProductBarcode(BarcodeCode128 barcode)
		{
			var weight = barcode.ProductWeight;
			if(weight == null || weight.Value == 0)
			{
				Log.Warn($"Invalid GS1-128 barcode '{barcode.BarcodeString}' — missing or zero weight.");
				return false;
			}
			// Heavier weights are clamped rather than rejected. For example, 1200.5 becomes
			// 999.999 and the product is still added with that weight.
			if(weight.Value > 999.999M)
			{
				Log.Warn($"GS1-128 barcode '{barcode.BarcodeString}' — weight {weight} exceeds max, clamping to {999.999M}.");
				weight = 999.999M;
			}

			var product = GetOneProductByBarcode(barcode);
			if(product == null)
				return false;

			var components = new BarcodeWithProductAmount(barcode.BarcodeString, weight.Value);
			Task.Run(() => UiDispatcher.Execute(() => ViewManager.InputEvents.OnProductWithAmountBarcodeScanned(
				new ModelEventArgs<IProductModel, BarcodeWithProductAmount>(product, components))));
			return true;
		}

		private bool ProcessPieceProductBarcode(BarcodeCode128 barcode)
		{
			var amount = barcode.ProductAmount;
			if(amount == null || amount.Value == 0)
			{
				Log.Warn($"Invalid GS1-128 barcode '{barcode.BarcodeString}' — missing or zero amount.");
				return false;
			}
			// The limit is GetMaxAmount(false) cast to int, so any fractional part of the limit is
			// dropped before comparing. As with EAN-13, an amount over the limit claims the scan
			// and adds nothing.
			if(amount.Value > (int)BarcodeCode128.GetMaxAmount(false))
			{
				Log.Warn($"Invalid GS1-128 barcode '{barcode.BarcodeString}' — amount {amount} exceeds max.");
				ShowWarningMessage(string.Format(BarcodeEditorLocalResources.InvalidProductAmountForBarcodeMessageTemplate, (int)BarcodeCode128.GetMaxAmount(false)));
				return true;
			}

			var product = GetOneProductByBarcode(barcode);
			if(product == null)
				return false;

			var components = new BarcodeWithProductAmount(barcode.BarcodeString, amount.Value);
			UiDispatcher.ExecuteAsync(() => ViewManager.InputEvents.OnProductWithAmountBarcodeScanned(
				new ModelEventArgs<IProductModel, BarcodeWithProductAmount>(product, components)));
			return true;
		}

		private static bool IsWeightBarcode(BarcodeCode128 barcode)
		{
			// Weight and piece are decided by which value the code carries, not by a prefix. A
			// code carrying both is handled as a weight code first.
			return barcode.IsInternal && barcode.ProductWeight != null;
		}

		private static bool IsPieceBarcode(BarcodeCode128 barcode)
		{
			// Reached only when the weight path did not claim the scan, for example because the
			// article was not found.
			return barcode.IsInternal && barcode.ProductAmount != null;
		}
	}
}
