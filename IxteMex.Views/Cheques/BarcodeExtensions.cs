/*
 * Extension methods that create EAN-13 barcodes. Each one reads its prefix from the cafe setup
 * configuration at call time and reduces it to its last digit with % 10.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Barcodes;

namespace IxteMex.Views.Cheques
{
    public static class BarcodeExtensions
    {
        internal static BarcodeEan13 CreateServiceChequeBarcode(this Guid id)
        {
            // The numeric part comes from the Guid's hash code. A configured prefix of 23 is used
            // as 3.
            return BarcodeEan13.CreateInternalBarcode(ServiceFactory.Instance.Config.CafeSetup.Instance.PrefixBarcodeServiceCheques % 10, id.GetHashCode());
        }

        public static BarcodeEan13 CreateWeightProductBarcode(this string productArticle, decimal amount)
        {
            return BarcodeEan13.CreateWeightBarcodeForProduct(ServiceFactory.Instance.Config.CafeSetup.Instance.PrefixBarcodeWeightGoods % 10, productArticle, amount);
        }

        public static BarcodeEan13 CreatePieceProductBarcode(this string productArticle, int amount)
        {
            return BarcodeEan13.CreatePieceBarcodeForProduct(ServiceFactory.Instance.Config.CafeSetup.Instance.PrefixBarcodePieceGoods % 10, productArticle, amount);
        }
    }
}
