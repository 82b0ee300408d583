/*
 * Extension methods that build EAN-13 and Code 128 barcode objects for service cheques and for
 * weighed or piece goods. The EAN-13 variants read their prefix from the cafe setup held by the
 * service factory, while the Code 128 variants pass the article and amount straight through
 * without any configured prefix.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Barcodes;

namespace Brarovo.CashServer.Cheques
{
	public static class BarcodeExtensions
	{
		internal static BarcodeEan13 CreateServiceChequeBarcodeEan13(this Guid id)
		{
			// Only the last decimal digit of the configured prefix is passed (for example 27 % 10
			// gives 7), and the second argument is the Guid's 32-bit hash code rather than the
			// Guid itself.
			return BarcodeEan13.CreateInternalBarcode(ServiceFactory.Instance.Config.CafeSetup.Instance.PrefixBarcodeServiceCheques % 10, id.GetHashCode());
		}

		public static BarcodeEan13 CreateWeightProductBarcodeEan13(this string productArticle, decimal amount)
		{
			return BarcodeEan13.CreateWeightBarcodeForProduct(ServiceFactory.Instance.Config.CafeSetup.Instance.PrefixBarcodeWeightGoods % 10, productArticle, amount);
		}

		public static BarcodeEan13 CreatePieceProductBarcodeEan13(this string productArticle, int amount)
		{
			return BarcodeEan13.CreatePieceBarcodeForProduct(ServiceFactory.Instance.Config.CafeSetup.Instance.PrefixBarcodePieceGoods % 10, productArticle, amount);
		}

		public static BarcodeCode128 CreateWeightProductBarcodeEan128(this string productArticle, decimal amount, DateTime? expiryDate = null, string batchNumber = null)
		{
			return BarcodeCode128.CreateWeightBarcodeForProduct(productArticle, amount, expiryDate, batchNumber);
		}

		public static BarcodeCode128 CreatePieceProductBarcodeEan128(this string productArticle, int amount)
		{
			return BarcodeCode128.CreatePieceBarcodeForProduct(productArticle, amount);
		}
	}
}
