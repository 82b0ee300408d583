/*
 * Derives fiscal tags and a printable product name for a sale from the barcodes of its containers.
 * It uses only the first GTIN and the first NTIN barcode found.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Helpers
{
    public sealed class KzChequeSaleHelper
    {
        public static IReadOnlyList<FiscalTag> GetKzFiscalTags(IReadOnlyList<Pair<string, IContainer>> barcodes)
        {
            // Returns null, not an empty list, when there are no barcodes. With barcodes but
            // neither a GTIN nor an NTIN, it returns an empty list.
            if (barcodes == null || !barcodes.Any())
                return null;
            List<FiscalTag> tags = new List<FiscalTag>();
            var gtin = GetFirstBarcodeWithKind(barcodes, BarcodeKind.GTIN); // GTIN
            if (gtin != null)
            {
                var gtinTag = new FiscalTag
                {
                    Code = 398007,
                    Value = gtin
                };
                // The GTIN tag is added before the NTIN tag, so the list order is fixed whenever
                // both are present.
                tags.Add(gtinTag);
            }
            var nng = GetFirstBarcodeWithKind(barcodes, BarcodeKind.NTIN); // NNG
            if (nng != null)
            {
                var nngTag = new FiscalTag()
                {
                    Code = 398006,
                    Value = nng
                };
                tags.Add(nngTag);
            }
            return tags;
        }

        public static string GetKzNGtinProductName(IReadOnlyList<Pair<string, IContainer>> barcodes, string productName)
        {
            string name = productName;
            if (barcodes == null || !barcodes.Any())
                return name;
            var gtin = GetFirstBarcodeWithKind(barcodes, BarcodeKind.GTIN); // GTIN
            // Example: name "Milk" with GTIN 123 and NTIN 456 becomes "Milk :G[123] :N[456]"; a
            // missing code adds nothing.
            if (gtin != null)
                name += $" :G[{gtin}]";

            var nng = GetFirstBarcodeWithKind(barcodes, BarcodeKind.NTIN); // NNG
            if (nng != null)
                name += $" :N[{nng}]";
            return name;
        }

        /// <summary>
        /// Scans barcodes across all containers in list order. The key of the first entry of the
        /// requested kind wins, and later ones of that kind are ignored.
        /// </summary>
        static string GetFirstBarcodeWithKind(IReadOnlyList<Pair<string, IContainer>> barcodes, BarcodeKind kind)
        {
            return barcodes.SelectMany(x => x.Second.Barcodes).Where(x => x.Value == kind).Select(x => x.Key).FirstOrDefault();
        }
    }
}
